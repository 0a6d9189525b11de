/*
 * Plays episode nine as a callback chain like episode eight. After the second choice group, it
 * fades in and checks the nervous count. A count of exactly two plays the failure dialogue and
 * loads "FailedScene". Any other count hides the nervous panel, plays the after dialogue and
 * activates the next episode directly.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Sirenix.OdinInspector;
using UnityEngine.Events;

[TypeInfoBox("Epi09，已覆写\n" +
             "正常开幕 - 回忆的火烛  *4\n" +
             "2选1，加焦虑 \n" +
             "血肉的双耳…… \n" +
             "4选3拼图 \n" +
             "判定结局")]
public class Epi09Helper : EpisodeHelper
{
    private ChoicePanelCtrl _choicePanelCtrlReference;

    private NervousPanelCtrl _nervousPanelCtrlReference;

    [Header("选项第一部分，2选1加焦虑那个")] [SerializeField]
    private ChoiceGroupSO _choiceGroup_Part1;

    [Header("选项第二部分，4选3拼图那个")] [SerializeField]
    private ChoiceGroupSO _choiceGroup_Part2;

    [Header("只有一句话那个")]
    [SerializeField]
    private TextInEpisodeInfo[] mid1_SelfTextArray;

    [Header("失败结局")]
    [SerializeField]
    private TextInEpisodeInfo[] failed_SelfTextArray;


    protected override void Awake()
    {
        // The listener is added before the fragments get the event, so every invocation from any
        // fragment shows the second choice group again.
        SelfFragments = GetComponentsInChildren<FragmentDrag>(true);
        OnCertainFragmentFinishedEventInstance.AddListener(ShowEpi9_Choice_Part2);
        for (int i = 0; i < SelfFragments.Length; i++)
        {
            Debug.Log("注入事件引用");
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

        // The nervous panel is looked up once here and later read by Epi9_CheckForEndGame.
        _nervousPanelCtrlReference =
            OverlayUIManager.OverlayUIManagerInstance.AllUIPanelReferenceDictionary[OverlayUIPanelEnum.Nervous]
                .GetComponent<NervousPanelCtrl>();
        // Deactivating here delays Start, and with it the choice panel lookup, until
        // StartThisEpisode activates the object.
        gameObject.SetActive(false);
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
            fragment.transform.parent.gameObject.SetActive(false);
        }

        _dialoguePanelCtrlReference.ShowDialogue_NormalProcess(before_SelfTextArray, ShowEpi9Choice_PartI);
    }

    private void ShowEpi9Choice_PartI()
    {
        Debug.Log("ShowEpi8Choice_PartI");
        _fadePanelCtrlReference.StartFadeOut(() =>
        {
            _choicePanelCtrlReference.ShowChoices(_choiceGroup_Part1,
                ShowEpi9_MidDialogue_Part1);
        }, 50, 0.03f);
    }

    private void ShowEpi9_MidDialogue_Part1()
    {
        _dialoguePanelCtrlReference.ShowDialogue_NormalProcess(mid1_SelfTextArray, ShowEpi9_Choice_Part2);
    }


    private void ShowEpi9_Choice_Part2()
    {
        Debug.Log("!@#!@#!@#!@#!@#!@#"); 
        _choicePanelCtrlReference.ShowChoices(_choiceGroup_Part2, 
            () =>
            {
                // The end check runs only after the fade-in has finished.
                _fadePanelCtrlReference.StartFadeIn(Epi9_CheckForEndGame, 50,0.03f);
            }, IsFragmentsAllClear);
    }

    private bool IsFragmentsAllClear()
    {
        Debug.Log("判断是否全部完成");
        for (int i = 0; i < SelfFragments.Length; i++)
        {
            if (!SelfFragments[i].isFinish)
            {
                return false;
            }
        }

        return true;
    }

    private void Epi9_CheckForEndGame()
    {
        // Only a count of exactly 2 fails. A count of 1, or 3, continues to EndThisEpisode.
        if (_nervousPanelCtrlReference.PlayerNervousCount == 2)
        {
            _dialoguePanelCtrlReference.ShowDialogue_NormalProcess(failed_SelfTextArray,
                () => { SceneManager.LoadScene("FailedScene");});
            return;
        }

        EndThisEpisode();
    }

    public override void EndThisEpisode()
    {
        _nervousPanelCtrlReference.HideThisPanel();
        Debug.Log(name + "的拼图结束了，开始显示After部分的dialogue");
        _dialoguePanelCtrlReference.ShowDialogue_NormalProcess(after_SelfTextArray,
            () => { PrepareNextEpisode();});
        
    }

    /// <summary>
    /// This override deactivates this episode and starts nextEpisodeGameObjectReference itself,
    /// without any other step.
    /// </summary>
    protected override void PrepareNextEpisode()
    {
        gameObject.SetActive(false);
        nextEpisodeGameObjectReference.StartThisEpisode();
    }
    
}
