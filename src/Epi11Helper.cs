/*
 * Plays episode eleven: it fades out, plays the before dialogue with no follow-up, and fades
 * fragments in by name when ______FadeInFragment is called. EndThisEpisode hides the fragments,
 * shows the heart and switches between two sprites loaded from Resources. After six seconds it
 * shows the fade panel and moves to the next episode.
 */
using System;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class Epi11Helper : EpisodeHelper
{
    [SerializeField] private Transform _targetTransformReference;
    
    private Sprite _heartSprite1;
    private Sprite _heartSprite2;

    private SpriteRenderer _heartSpriteRendererReference;
    void Start()
    {
        // These paths are relative to a Resources folder. If an asset is missing, the sprite field
        // stays null.
        _heartSprite1 = Resources.Load<Sprite>("Sprites/Heart1");
        _heartSprite2 = Resources.Load<Sprite>("Sprites/Heart2");
    }

    public override void StartThisEpisode()
    {
        GameManager.Instance.GameOverallProcessHelperReference.CurrentEpisodeHelper = this;
        Debug.Log(gameObject.name + "所属的Episode正在开始");
        gameObject.SetActive(true);
        gameObject.SetActive(true);
        gameObject.SetActive(true);
        gameObject.SetActive(true);
        gameObject.SetActive(true);
        foreach (var fragment in SelfFragments)
        {
            fragment.transform.parent.gameObject.SetActive(false);
        }

        _fadePanelCtrlReference.StartFadeOut(null, 50,0.03f);
        _dialoguePanelCtrlReference.ShowDialogue_NormalProcess(before_SelfTextArray, null);
    }


    public void ______FadeInFragment(string targetName)
    {
        for (int i = 0; i < SelfFragments.Length; i++)
        {
            // This is a substring match, so one call fades in every fragment whose name contains
            // targetName.
            if (SelfFragments[i].name.Contains(targetName))
            {
                SelfFragments[i].GetComponent<FragmentFadeIn>().ActiveAndFadeIn();
            }
        }
    }

    public override void EndThisEpisode()
    {
        for (int i = 0; i < SelfFragments.Length; i++)
        {
            SelfFragments[i].transform.parent.gameObject.SetActive(false);
        }
        _heartSpriteRendererReference = _targetTransformReference.GetComponent<SpriteRenderer>();
        _targetTransformReference.parent.gameObject.SetActive(true);
        // The two sprite tasks share their last two arguments and differ only in delay, so Heart2
        // is applied 0.2 seconds after Heart1.
        GameManager.TimedTaskManagerInstance.AddTimeTask(
            (arg0) =>
            {
                _heartSpriteRendererReference.sprite = _heartSprite1;
            }, 0f, 5, 1.2f);
        GameManager.TimedTaskManagerInstance.AddTimeTask(
            (arg0) =>
            {
                _heartSpriteRendererReference.sprite = _heartSprite2;
            }, 0.2f, 5, 1.2f);
        GameManager.TimedTaskManagerInstance.AddTimeTask(
            (arg0) =>
            {
                // At six seconds the fade panel is shown before the next episode starts.
                _fadePanelCtrlReference.ShowThisPanel();
                PrepareNextEpisode();
            }, 6f);
    }
}
