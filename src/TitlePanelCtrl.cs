/*
 * Drives the start screen. Start shows the panel and wires its start and quit buttons. Starting
 * hides the panel, hands control to the game process helper, then deactivates this object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 标题系统
/// </summary>
public class TitlePanelCtrl : UIPanel
{
    //依赖引用
    private Button _W_StartButton;
    private Button _W_QuitButton;

    protected override void Awake()
    {
        base.Awake();

        _W_StartButton = WidgetsReferenceDictionary["_W_StartButton"].GetComponent<Button>();
        _W_QuitButton = WidgetsReferenceDictionary["_W_QuitButton"].GetComponent<Button>();
    }

    void Start()
    {
        //最开始肯定可见
        ShowThisPanel();

        //注册方法
        _W_StartButton.onClick.AddListener(StartGame);
        // Listeners are added in Start, so they are registered once per object lifetime.
        _W_QuitButton.onClick.AddListener(QuitGame);
    }

    public void StartGame()
    {
        //隐藏Panel
        HideThisPanel();

        //开始角色表演
        GameManager.Instance.GameOverallProcessHelperReference.StartGame();

        //隐藏GameObject
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Application.Quit has no effect in the Unity Editor, only in a built player.
    /// </summary>
    public void QuitGame()
    {
        //退出游戏
        Application.Quit();
    }
}
