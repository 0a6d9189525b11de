/*
 * A ScriptableObject asset that bundles an audio clip with its play options. PlayThisSO passes the
 * clip, the stop-all flag, the volume and the BGM flag to the game manager's audio manager.
 */
using System;
using UnityEngine;

/// <summary>
/// 可用于播放音效
/// </summary>
[System.Serializable]
[CreateAssetMenu(menuName = "CustomSO/#Audio Clip Asset#", fileName = "Audio Clip Asset", order = 0)]
public class AudioClipArgumentSO : ScriptableObject
{
    [Multiline, SerializeField]
    public string Description;

    [SerializeField] public AudioClip AudioClipReference;

    // 播放音效时是否要先将其他音效停止，有序播放
    [SerializeField] public bool StopAll;
    
    // 该音效的音量
    [SerializeField] public float Volume = 1;

    // 判断该音乐是否是BGM
    [SerializeField]
    public bool IsBGM;
    // 封装了一个播放音乐的函数，只需要调用即可
    public void PlayThisSO()
    {
        // GameManager.Instance and its audio manager must already exist when this runs, for
        // example when it is called from a UnityEvent during play.
        GameManager.Instance.AudioManagerReference.PlaySoundByClip(AudioClipReference,StopAll,Volume,IsBGM);
    }
}
