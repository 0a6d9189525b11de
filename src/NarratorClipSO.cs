/*
 * An asset pairing a narration clip with a volume. PlayThisNarratorSO hands both to the audio
 * manager reached through GameManager.Instance.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "CustomSO/#Narrator Clip Asset#",fileName = "Narrator Clip Asset",order = 1)]
public class NarratorClipSO : ScriptableObject
{
    [Multiline,SerializeField]
    public string Description;
    
    [SerializeField] public AudioClip AudioClipReference;

    // 该音效的音量
    [SerializeField] public float Volume = 1;
    
    public void PlayThisNarratorSO()
    {
        GameManager.Instance.AudioManagerReference.PlayNarrativeClip(AudioClipReference, Volume);
    }
}
