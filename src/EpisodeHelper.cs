/*
 * Runs one episode of the puzzle flow: a dialogue before, a set of draggable fragments to place, a
 * dialogue after, then a fade into the next episode. Awake gathers the child FragmentDrag
 * components and hands each the shared per-fragment event. Each fragment completion re-checks the
 * whole set and raises the all-finished event once none is left unfinished. StartThisEpisode
 * begins the chain, which goes on through ShowFragments, EndThisEpisode and PrepareNextEpisode;
 * the last of these calls StartThisEpisode on the next helper.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;


[TypeInfoBox("这是给一整个Episode用的Helper")]
public class EpisodeHelper : MonoBehaviour
{
    /// <summary>
    /// Shared by every EpisodeHelper and filled on first need from OverlayUIManager, in Start or
    /// StartThisEpisode, whichever runs first, so one lookup serves all episodes.
    /// </summary>
    protected static DialoguePanelCtrl _dialoguePanelCtrlReference;
    protected static FadePanelCtrl _fadePanelCtrlReference;
    
    public OnAllFragmentFinishedEvent OnAllFragmentFinishedEventInstance = new OnAllFragmentFinishedEvent();
    public OnCertainFragmentFinishedEvent OnCertainFragmentFinishedEventInstance = new OnCertainFragmentFinishedEvent();
    
    
    
    [NonSerialized]
    public FragmentDrag[] SelfFragments;
    [SerializeField] protected EpisodeHelper nextEpisodeGameObjectReference;
    
    [SerializeField] protected TextInEpisodeInfo[] before_SelfTextArray;
    [SerializeField] protected TextInEpisodeInfo[] after_SelfTextArray;
    
    protected FullImageHolder _fullImage;

    protected virtual void Awake()
    {
        OnCertainFragmentFinishedEventInstance.AddListener(OnCertainFragmentFinishedCallback);
        
        
        // The true argument includes inactive children, which matters because fragment parents are
        // switched off while the before-dialogue plays.
        SelfFragments = GetComponentsInChildren<FragmentDrag>(true);
        foreach (var fragmentDrag in SelfFragments)
        {
            fragmentDrag.InitialByEpisodeHelper(OnCertainFragmentFinishedEventInstance);
        }
        
        // Every episode starts hidden; only StartThisEpisode turns it back on.
        gameObject.SetActive(false);

        _fullImage = GetComponentInChildren<FullImageHolder>(true);
        if (_fullImage != null) _fullImage.gameObject.SetActive(false);
    }

    protected virtual void Start()
    {
        if (_dialoguePanelCtrlReference == null)
        {
            _dialoguePanelCtrlReference = OverlayUIManager.OverlayUIManagerInstance.AllUIPanelReferenceDictionary[OverlayUIPanelEnum.Dialogue].GetComponent<DialoguePanelCtrl>();
        }
        if (_fadePanelCtrlReference == null)
        {
            _fadePanelCtrlReference = OverlayUIManager.OverlayUIManagerInstance.AllUIPanelReferenceDictionary[OverlayUIPanelEnum.Fade].GetComponent<FadePanelCtrl>();
        }
        
    }


    /// <summary>
    /// Any unfinished fragment ends the check, so the all-finished event fires only on the
    /// completion that leaves none unfinished; with three fragments it fires on the third.
    /// </summary>
    protected virtual void OnCertainFragmentFinishedCallback()
    {
        foreach (var fragmentDrag in SelfFragments)
        {
            if (fragmentDrag.isFinish == false) return;
        }
        
        OnAllFragmentFinishedEventInstance.Invoke();
    }

    public virtual void StartThisEpisode()
    {
        GameManager.Instance.GameOverallProcessHelperReference.CurrentEpisodeHelper = this;
        
        Debug.Log($"{gameObject.name}所属的Episode正在开始");
        gameObject.SetActive(true);
        
        gameObject.SetActive(true);
        gameObject.SetActive(true);
        gameObject.SetActive(true);
        gameObject.SetActive(true);
        
        
        
        // Awake deactivated this object, and Unity runs Start only before the first Update after
        // it is enabled, so Start may not have run yet; the references are fetched here too.
        if (_dialoguePanelCtrlReference == null)
        {
            _dialoguePanelCtrlReference = OverlayUIManager.OverlayUIManagerInstance.AllUIPanelReferenceDictionary[OverlayUIPanelEnum.Dialogue].GetComponent<DialoguePanelCtrl>();
        }
        if (_fadePanelCtrlReference == null)
        {
            _fadePanelCtrlReference = OverlayUIManager.OverlayUIManagerInstance.AllUIPanelReferenceDictionary[OverlayUIPanelEnum.Fade].GetComponent<FadePanelCtrl>();
        }


        // Each fragment's parent is its snap target, since FragmentDrag measures finish in local
        // space, so hiding the parent hides fragment and slot together until the dialogue ends.
        foreach (var fragment in SelfFragments)
        {
            fragment.transform.parent.gameObject.SetActive(false);
        }

        _dialoguePanelCtrlReference.ShowDialogue_NormalProcess(before_SelfTextArray, ShowFragments);
    }

    protected virtual void ShowFragments()
    {
        foreach (var fragment in SelfFragments)
        {
            fragment.transform.parent.gameObject.SetActive(true);
        }

        // With no fragments nothing would ever raise the all-finished event, so the fade-out
        // completion raises it instead.
        if (SelfFragments.Length == 0)
        {
            _fadePanelCtrlReference.StartFadeOut(OnAllFragmentFinishedEventInstance.Invoke);
        }
        else
        {
            _fadePanelCtrlReference.StartFadeOut(null);
        }
    }


    public virtual void EndThisEpisode()
    {
        Debug.Log($"{name}的拼图结束了，开始显示After部分的dialogue");
        
        if (_fullImage != null)
        {
            _fullImage.gameObject.SetActive(true);
            _fullImage.gameObject.SetActive(true);
            _fullImage.gameObject.SetActive(true);
            _fullImage.gameObject.SetActive(true);
            _fullImage.gameObject.SetActive(true);
        }

        _dialoguePanelCtrlReference.ShowDialogue_NormalProcess(after_SelfTextArray, () => { PrepareNextEpisode(); });
    }


    protected virtual void PrepareNextEpisode()
    {
        Debug.Log($"{name}的After部分结束了，渐隐，准备下一个Episode");
        // When the fade-in completes this episode is hidden and the next one started;
        // nextEpisodeGameObjectReference must be assigned or that callback throws.
        _fadePanelCtrlReference.StartFadeIn(() =>
        {
            gameObject.SetActive(false);
            nextEpisodeGameObjectReference.StartThisEpisode();
        }, 50, 0.03f);
    }
    
    
    
    public void ______DefaultOperations()
    {
        EndThisEpisode();
    }


    public void ______Audio_StopAllSE()
    {
        GameManager.Instance.AudioManagerReference.StopAllSE();
    }


    public void ______Text__ChangeColor(Color color)
    {
        
    }


    public void _Debug__Log(string message)
    {
        Debug.Log(message);
    }
}
