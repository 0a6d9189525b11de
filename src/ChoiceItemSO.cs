/*
 * An asset for one dialogue choice: a label, an optional tip, and a UnityEvent whose targets can
 * be this asset's own public methods. Those methods raise nervousness, show the tip, pull a named
 * puzzle fragment into a drag, fake a fragment that follows the mouse and then explodes, or play a
 * sound asset. Panel references and the main camera are cached in static fields shared by all
 * items.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "CustomSO/Choices/Choice Item", fileName = "Choice Item", order = 1)]
public class ChoiceItemSO : ScriptableObject
{
    [SerializeField] public string TextContent;

    // 是否提供该选项的提示信息
    [SerializeField]
    public bool HasTipText;
    // 在有提示的情况下，提示信息的实际String内容
    [SerializeField]
    [ShowIf("HasTipText",true)]
    public string TipTextString;
    // 显示提示信息的时长
    [SerializeField]
    [ShowIf("HasTipText",true)]
    public float TextDuration = 1.5f;


    [SerializeField] public ChoiceInternalEvent ChoiceInternalEventInstance;

    /// <summary>
    /// Not serialized, so this flag is never saved into the asset.
    /// </summary>
    [System.NonSerialized]
    public bool HasChosen;

    public void __DefaultOperation()
    {
        Debug.Log("DefaultOperation");
        HasChosen = true;
    }


    /// <summary>
    /// Looked up once from the overlay UI manager's Nervous panel and then reused by every item.
    /// </summary>
    private static NervousPanelCtrl _nervousPanelCtrlReference;

    public void AddNervous()
    {
        if (_nervousPanelCtrlReference == null)
        {
            _nervousPanelCtrlReference = OverlayUIManager.OverlayUIManagerInstance.AllUIPanelReferenceDictionary[
                OverlayUIPanelEnum.Nervous].GetComponent<NervousPanelCtrl>();
        }

        Debug.Log("焦虑增加了" + 1);
        _nervousPanelCtrlReference.AddNervous();
    }

    private static TipTextPanelCtrl _tipTextPanelCtrlReference;

    public void ShowTipText()
    {
        if (_tipTextPanelCtrlReference == null)
        {
            _tipTextPanelCtrlReference = OverlayUIManager.OverlayUIManagerInstance.AllUIPanelReferenceDictionary[
                OverlayUIPanelEnum.TipText].GetComponent<TipTextPanelCtrl>();
        }

        _tipTextPanelCtrlReference.ShowText(TipTextString, TextDuration);
    }

    public void ActiveFragment(string fragmentName)
    {
        var fragments = GameManager.Instance.GameOverallProcessHelperReference.CurrentEpisodeHelper.SelfFragments;
        for (var i = 0; i < fragments.Length; i++)
        {
            // Substring match: the first fragment whose name contains fragmentName wins, and the
            // loop stops there.
            if (fragments[i].name.Contains(fragmentName))
            {
                fragments[i].transform.parent.gameObject.SetActive(true);
                fragments[i].ManualMouseDown();
                break;
            }
        }
    }


    private static Camera _mainCamera;
    public void FakeFragment(string TargetName)
    {
        if (_mainCamera == null)
        {
            _mainCamera = Camera.main;
        }
        GameObject tmpGO = null;
        // Searches inactive children too; every matching piece is activated, but tmpGO keeps only
        // the last match.
        var fragmentgo = GameManager.Instance.GameOverallProcessHelperReference.GetComponentsInChildren<Explodable>(true);
        for (var i = 0; i < fragmentgo.Length; i++)
        {
            if (fragmentgo[i].name.Contains(TargetName))
            {
                Debug.Log("找到了，名字是" + fragmentgo[i].name);
                tmpGO = fragmentgo[i].gameObject;
                tmpGO.SetActive(true);
            }
        }

        // 1.5s内跟随鼠标
        GameManager.TimedTaskManagerInstance.AddTimeTask(arg0 =>
        {
            // These arguments pick the seconds-based AddTimeTask: firstDelay 0, one series of 30
            // levels, 0.05 s apart. That gives 30 × 0.05 = 1.5 s of moving tmpGO to the cursor.
            var temMove = _mainCamera.ScreenToWorldPoint(Input.mousePosition);
            temMove.z = tmpGO.transform.position.z;
            tmpGO.transform.position = temMove;
        },
            0, 1,0,0,30,0.05F);
        
        // 1.5s以后爆炸
        GameManager.TimedTaskManagerInstance.AddTimeTask(arg0 =>
            {
                // Fires at 1.5 s, as the follow ends. It breaks the piece apart, applies force at
                // its position through the first ExplosionForce found, then raises the current
                // episode's fragment-finished event.
                tmpGO.GetComponent<Explodable>().explode();
                GameObject.FindObjectOfType<ExplosionForce>().doExplosion(tmpGO.transform.position);
                
                GameManager.Instance.GameOverallProcessHelperReference.CurrentEpisodeHelper.OnCertainFragmentFinishedEventInstance.Invoke();
            },
            1.5F,1);
        
        // 2s以后销毁
        GameManager.TimedTaskManagerInstance.AddTimeTask(arg0 =>
            {
                // Removed half a second after the explosion.
                Destroy(tmpGO);
            },
            2F,1);
    }

    public void PlaySound(AudioClipArgumentSO clipArgumentSo)
    {
        clipArgumentSo.PlayThisSO();
    }
}
