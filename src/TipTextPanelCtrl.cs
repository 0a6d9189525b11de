/*
 * Shows a tip text for a set time, then hides it with a one-off timed task. The task's id is kept
 * so a newer tip can cancel it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TipTextPanelCtrl : UIPanel
{
    //依赖引用
    private Text _W_TipText;

    //控制变量
    private int _hideTaskID = -1;

    protected override void Awake()
    {
        base.Awake();

        _W_TipText = WidgetsReferenceDictionary["_W_TipText"].GetComponent<Text>();
    }

    void Start()
    {
        HideThisPanel();
    }

    public void ShowText(string targetText, float time = 1.4f)
    {
        ShowThisPanel();

        _W_TipText.text = targetText;
        // An earlier tip's hide timer is removed, so it cannot hide this newer text early.
        if (_hideTaskID != -1)
        {
            GameManager.TimedTaskManagerInstance.RemoveSecondBasedTimeTask(_hideTaskID);
        }
        _hideTaskID = GameManager.TimedTaskManagerInstance.AddTimeTask(DelayHidePanel, time);
    }

    private void DelayHidePanel(int k)
    {
        HideThisPanel();
        // Resetting the id stops the next ShowText from removing a task that has already run.
        _hideTaskID = -1;
    }
}
