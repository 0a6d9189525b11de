/*
 * The base for overlay UI panels. Awake takes the first child as the panel root, finds an optional
 * UIController on it, and records whether the root is active. It also indexes every UISubManager
 * by type and every UIWidget's GameObject by name, inactive ones included. Showing and hiding go
 * through the controller when one is present; without one, the root is toggled directly.
 * Subclasses can override Awake, ShowThisPanel, HideThisPanel and UpdateTick.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    [SerializeField]
    public OverlayUIPanelEnum SelfUIPanelEnum;
    
    //存储该UIPanel下带有的UnitySubManager的引用,必须手动初始化
    protected Dictionary<Type, UISubManager> SubManagerReferenceDictionary = new Dictionary<Type, UISubManager>();
    
    // 存储该Panel中的UIWidget（比如显示Nervous的两条条）,这个容器与它里面的数据必须手动初始化
    protected Dictionary<string, GameObject> WidgetsReferenceDictionary = new Dictionary<string, GameObject>();

    // 用来检查UIPanel是否在活跃状态
    public bool IsPanelActive;
    
    // UIPanel的根GameObject，一般是这个UIPanel gameObject下的第一个GameObject
    protected GameObject RootGameObject;

    // UIPanel的根GameObject身上的UIController引用
    protected UIController SelfUIController;

    // 检查该UIPanel是否含有一个UIController
    protected bool hasUIC;

    protected static string rootStr = "Root";


    protected virtual void Awake()
    {
        // 找到该UIPanel的根GameObject（一般UIPanel下面只有一个GameObject）
        RootGameObject = transform.GetChild(0).gameObject;
        
        // 拿到UIController的引用
        SelfUIController = RootGameObject.GetComponent<UIController>();

        // 判断UIPanel是否包含UIController
        hasUIC = SelfUIController != null;
        
        // 检查该UIPanel的活跃状态
        IsPanelActive = RootGameObject.activeInHierarchy;

        // 刷新
        RefreshReferenceDictionary();
    }

    // 该方法用于完成SubManagerReferenceDictionary的初始化工作
    // 同时完成对Widget类的初始化相关工作
    private void RefreshReferenceDictionary()
    {
        // Only the sub-manager map is cleared, so a second call would hit duplicate keys in
        // WidgetsReferenceDictionary and throw.
        SubManagerReferenceDictionary.Clear();
        
       var UISubManagers = GetComponentsInChildren<UISubManager>(true);

       for (var i = 0; i < UISubManagers.Length; i++)
       {
           // Keyed by concrete type, so two sub-managers of the same type under one panel make Add
           // throw.
           SubManagerReferenceDictionary.Add(UISubManagers[i].GetType(), UISubManagers[i]);
       }

       var UIWidgets = GetComponentsInChildren<UIWidget>(true);

       for (var i = 0; i < UIWidgets.Length; i++)
       {
           WidgetsReferenceDictionary.Add(UIWidgets[i].name,UIWidgets[i].gameObject);
           // Destroys only the UIWidget component and keeps its GameObject in the map; two widgets
           // with the same name make the Add above throw.
           GameObject.Destroy(UIWidgets[i]);
       }
    }

    // 显示该UIPanel
    public virtual void ShowThisPanel()
    {
        
        RootGameObject.SetActive(true); 
        RootGameObject.SetActive(true); 
        RootGameObject.SetActive(true); 
        
        if (hasUIC)
        {
            SelfUIController.Show();
        }

        IsPanelActive = true;
        
    }

    // 隐藏该UIPanel
    public virtual void HideThisPanel()
    {
        IsPanelActive = false;

        if (hasUIC)
        {
            // With a controller, hiding is left to it, and the root's active state isn't changed
            // here.
            SelfUIController.Hide();
        }
        // 否则，直接隐藏
        else
        {
            RootGameObject.SetActive(false);
        }

    }
    
    // 方便UIPanel根据Game方法进行传递执行
    public virtual void UpdateTick(float currentTime, int currentFrameCount)
    {
        
    }
}
