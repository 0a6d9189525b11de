/*
 * Plays an array of dialogue lines, one per click. ShowDialogue_NormalProcess stores the array and
 * callback, resets the index to 0, shows the panel and displays the first entry. Each
 * B______ClickDialogue call advances the index and shows the next entry. After the last entry it
 * calls HideDialogue_NormalProcess, which clears the stored state, hides the panel and then runs
 * the callback. Showing an entry also invokes its extra event when flagged. A null or empty array
 * ends at once, so the callback still fires.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Sirenix.OdinInspector;

public class DialoguePanelCtrl : UIPanel
{
    //当前对话状态
    private DialogueState _currentActiveState;

    //依赖引用
    private Text _W_DialogueText;
    private Button _W_DialogueButton;
    //有需要的时候，可引用下面这个实用
    private Outline _dialogueTextOutlineReference;

    //直接对话状态，私有字段
    [ShowInInspector] private TextInEpisodeInfo[] _selfTextArray_NormalProcess;
    private UnityAction _normalProcessCallback;
    /// <summary>
    /// Index into _selfTextArray_NormalProcess of the line now on screen; 0 at the start of each
    /// dialogue.
    /// </summary>
    private int _dialogueCurrentIndex;

    protected override void Awake()
    {
        base.Awake();

        _W_DialogueText = WidgetsReferenceDictionary["_W_DialogueText"].GetComponent<Text>();
        _W_DialogueButton = WidgetsReferenceDictionary["_W_DialogueButton"].GetComponent<Button>();

        // ChangeColor writes to this Outline, so the text object needs an Outline component.
        _dialogueTextOutlineReference = _W_DialogueText.GetComponent<Outline>();
    }

    void Start()
    {
        IsPanelActive = false;

        //最开始的时候，UI藏匿
        HideThisPanel();
    }

    public void ChangeColor(Color textColor, Color outlineColor)
    {
        _W_DialogueText.color = textColor;
        _dialogueTextOutlineReference.effectColor = outlineColor;
    }

    /// <summary>
    /// 给对话系统接收文本，并且播放
    /// </summary>
    /// <param name="targetTextArray">需要播放的文本数组</param>
    public void ShowDialogue_NormalProcess(TextInEpisodeInfo[] targetTextArray, UnityAction callback = null)
    {
        //记录
        _currentActiveState = DialogueState.NormalProcess;

        Debug.Log("DPC接收信息，目标Text长度为" + targetTextArray?.Length);

        //重置
        _selfTextArray_NormalProcess = targetTextArray;
        // A new call replaces any pending callback, so an unfinished earlier dialogue's callback
        // is dropped.
        _normalProcessCallback = callback;
        _dialogueCurrentIndex = 0;

        //null的话直接跳过
        if (targetTextArray == null || targetTextArray.Length == 0)
        {
            Debug.Log("targetTextArray无效，直接跳过");
            HideDialogue_NormalProcess();
            return;
        }

        //开始更新对面，准备把
        ShowThisPanel();
        UpdateDialogue_NormalProcess();
    }

    /// <summary>
    /// 隐藏掉整个对话功能
    /// </summary>
    public void HideDialogue_NormalProcess()
    {
        Debug.Log("结束了一串Dialogue");

        //先取出回调，清理之后再调用，回调里开始的新对话不会被清理
        UnityAction callback = _normalProcessCallback;

        Debug.Log("!!!!!!!!!!!!!!!!!!!");

        //清理私有组件
        _selfTextArray_NormalProcess = null;
        _normalProcessCallback = null;
        _dialogueCurrentIndex = 0;

        //隐藏掉整个Panel
        HideThisPanel();

        callback?.Invoke();
    }

    /// <summary>
    /// 更新面对
    /// </summary>
    private void UpdateDialogue_NormalProcess()
    {
        //更新对应字体
        _W_DialogueText.text = _selfTextArray_NormalProcess[_dialogueCurrentIndex].Content;
        
        //更新关联事件
        if (_selfTextArray_NormalProcess[_dialogueCurrentIndex].HasExtraEvent)
        {
            // Because of this, each entry's event fires when its line appears: in ShowDialogue for
            // entry 0, and on each click for later entries.
            _selfTextArray_NormalProcess[_dialogueCurrentIndex].EventOfTextInEpisodeInstance.Invoke();
        }
    }


    /// <summary>
    /// 当点击的时候，播放新的内容；或者结束对话
    /// </summary>
    public void B______ClickDialogue()
    {
        // Trace with three lines: clicks take the index to 1 and then 2, showing lines two and
        // three. The third click makes it 3, which equals Length, so the dialogue ends.
        _dialogueCurrentIndex++;

        Debug.Log(_dialogueCurrentIndex + "          " + _selfTextArray_NormalProcess.Length);
        if (_dialogueCurrentIndex == _selfTextArray_NormalProcess.Length)
        {
            HideDialogue_NormalProcess();
        }
        else
        {
            UpdateDialogue_NormalProcess();
        }
    }

    private enum DialogueState
    {
        NormalProcess, ChoiceProcess
    }
}
