/*
 * Plays the final episode: it fades out, plays the before dialogue and fades in one fragment. A
 * second later it plays the closing lines, then fades in, plays the after dialogue and quits the
 * application.
 */
using UnityEngine;
using UnityEngine.Events;

public class Epi12Helper : EpisodeHelper
{
    [SerializeField] private TextInEpisodeInfo[] _lastTextInfoArray;
    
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

        _fadePanelCtrlReference.StartFadeOut(
            () =>
            {
                _dialoguePanelCtrlReference.ShowDialogue_NormalProcess(before_SelfTextArray,
                    ShowFragments);
            },50,0.03f);
        
    }
    protected override void ShowFragments()
    {
        // Only the first FragmentFadeIn found among the children, inactive ones included, is faded
        // in.
        GetComponentInChildren<FragmentFadeIn>(true).ActiveAndFadeIn();
        GameManager.TimedTaskManagerInstance.AddTimeTask((arg0) =>
        {
            _dialoguePanelCtrlReference.ShowDialogue_NormalProcess(_lastTextInfoArray,
                EndGame);
        } ,1f);
    }

    private void EndGame()
    {
        _fadePanelCtrlReference.StartFadeIn(() =>
        {
            _dialoguePanelCtrlReference.ShowDialogue_NormalProcess(after_SelfTextArray, () =>
            {
                // Application.Quit has no effect when running inside the Unity editor.
                Application.Quit();
            });
        },50,0.03f);
        
    }
}
