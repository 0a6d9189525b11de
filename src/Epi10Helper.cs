/*
 * Plays episode ten as a short bridge: it hides the fade panel, waits half a second and plays the
 * after dialogue. It then stops the nervous effect and moves to the next episode. The before
 * dialogue and fragments are not used; every fragment's parent is hidden.
 */
using UnityEngine;
using Sirenix.OdinInspector;

[TypeInfoBox("已覆写Episode10，Start直接播放After，After结束直接进入Epi11")]
public class Epi10Helper : EpisodeHelper
{
    protected override void Awake()
    {
        base.Awake();
    }
    void Start()
    {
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
        // The fade panel is fetched here each time the episode starts rather than relying on an
        // earlier lookup.
        _fadePanelCtrlReference = OverlayUIManager.OverlayUIManagerInstance
            .AllUIPanelReferenceDictionary[OverlayUIPanelEnum.Fade].GetComponent<FadePanelCtrl>();
        _fadePanelCtrlReference.HideThisPanel();
        foreach (var fragment in SelfFragments)
        {
            fragment.transform.parent.gameObject.SetActive(false);
        }

        if (_dialoguePanelCtrlReference == null)
        {
            _dialoguePanelCtrlReference =
                OverlayUIManager.OverlayUIManagerInstance.AllUIPanelReferenceDictionary[OverlayUIPanelEnum.Dialogue]
                    .GetComponent<DialoguePanelCtrl>();
        }
        GameManager.TimedTaskManagerInstance.AddTimeTask((arg0) =>
        {
            // The half-second delay separates the hidden fade panel from the dialogue starting.
            _dialoguePanelCtrlReference.ShowDialogue_NormalProcess(after_SelfTextArray, EndThisEpisode);
        }, 0.5f);
        
    }

    public override void EndThisEpisode()
    {
        OverlayUIManager.OverlayUIManagerInstance.AllUIPanelReferenceDictionary[OverlayUIPanelEnum.Nervous]
            .GetComponent<NervousPanelCtrl>().StopNervous();
        PrepareNextEpisode();
    }
}
