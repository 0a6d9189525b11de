/*
 * Plays episode eight as a chain of callbacks. The chain runs: the before dialogue, a fade-out,
 * the first choice group, the mid dialogue, then the second choice group. After that come the
 * after dialogue and PrepareNextEpisode. Each step starts the next from its completion callback.
 * Finishing any fragment also shows the second choice group again.
 */
using UnityEngine;
using UnityEngine.Events;
using Sirenix.OdinInspector;

[InfoBox("Epi08，已覆写\n" +
         "StartThisEpisode --- before的dialogue，回调为开启Part1的选项\n" +
         "ShowEpi8Choice_PartI === 2选1的选项，选择即结束，结束回调为 开启Epi8的MidDialogue_Part1\n" +
         "ShowEpi8_MidDialogue_Part1 === 2段对话，（\"但死亡...\"    ")]
public class Epi08Helper : EpisodeHelper
{
    private ChoicePanelCtrl _choicePanelCtrlReference;

    [Header("选项第一部分，只有两个选项那个")] [SerializeField]
    private ChoiceGroupSO _choiceGroup_Part1;
    
    [Header("选项第二部分，有五个选项还要拼图的那个")] [SerializeField]
    private ChoiceGroupSO _choiceGroup_Part2;
    

    [SerializeField] private TextInEpisodeInfo[] mid1_SelfTextArray;


    protected override void Awake()
    {
        // Awake does not call base.Awake. It collects the fragments, including inactive ones, and
        // gives each of them the event itself.
        SelfFragments = GetComponentsInChildren<FragmentDrag>(true);
        for (int i = 0; i < SelfFragments.Length; i++)
        {
            SelfFragments[i].InitialByEpisodeHelper(OnCertainFragmentFinishedEventInstance);
        }
        if (_dialoguePanelCtrlReference == null)
        {
            _dialoguePanelCtrlReference =
                OverlayUIManager.OverlayUIManagerInstance.AllUIPanelReferenceDictionary[OverlayUIPanelEnum.Dialogue]
                    .GetComponent<DialoguePanelCtrl>();
        }
        if (_fadePanelCtrlReference == null)
        {
            _fadePanelCtrlReference = OverlayUIManager.OverlayUIManagerInstance
                .AllUIPanelReferenceDictionary[OverlayUIPanelEnum.Fade].GetComponent<FadePanelCtrl>();
        }

        // The object stays inactive until StartThisEpisode. Start therefore runs only after that,
        // which is still before the choice panel is first needed.
        gameObject.SetActive(false);
        OnCertainFragmentFinishedEventInstance.AddListener(ShowEpi8_Choice_Part2);
    }

    private void Start()
    {
        _choicePanelCtrlReference = OverlayUIManager.OverlayUIManagerInstance
            .AllUIPanelReferenceDictionary[OverlayUIPanelEnum.Choice].GetComponent<ChoicePanelCtrl>();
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
            // Each fragment's parent is hidden at the start, so fragments are not visible before
            // the choices.
            fragment.transform.parent.gameObject.SetActive(false);
        }

        _dialoguePanelCtrlReference.ShowDialogue_NormalProcess(before_SelfTextArray, ShowEpi8Choice_PartI);
    }

    private void ShowEpi8Choice_PartI()
    {
        Debug.Log("ShowEpi8Choice_PartI");
        _fadePanelCtrlReference.StartFadeOut(() =>
        {
            _choicePanelCtrlReference.ShowChoices(_choiceGroup_Part1,
                ShowEpi8_MidDialogue_Part1);
        }, 50, 0.03f);

    }

    private void ShowEpi8_MidDialogue_Part1()
    {
        _dialoguePanelCtrlReference.ShowDialogue_NormalProcess(mid1_SelfTextArray, ShowEpi8_Choice_Part2);
    }
    

    private void ShowEpi8_Choice_Part2()
    {
        // IsFragmentsAllClear is passed in as the third argument and returns true only when every
        // fragment is finished.
        _choicePanelCtrlReference.ShowChoices(_choiceGroup_Part2, EndThisEpisode, IsFragmentsAllClear);
    }

    private bool IsFragmentsAllClear()
    {
        for (int i = 0; i < SelfFragments.Length; i++)
        {
            if(!SelfFragments[i].isFinish)
            {
                return false;
            }
        }

        return true;
    }

    public override void EndThisEpisode()
    {
        Debug.Log(name + "的拼图结束了，开始显示After部分的dialogue");
        _dialoguePanelCtrlReference.ShowDialogue_NormalProcess(after_SelfTextArray,
            () => { PrepareNextEpisode();});
    }
}
