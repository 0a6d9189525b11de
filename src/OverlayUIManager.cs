/*
 * Keeps the first instance as a static singleton, and collects each UIPanel under its object into
 * a dictionary keyed by the panel's own enum value. It also forwards per-frame ticks to every
 * collected panel. The dictionary is filled in Start, so reads from other objects' Awake find it
 * empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class OverlayUIManager : MonoBehaviour
{
    //单例模式
    public static OverlayUIManager OverlayUIManagerInstance;

    //记录场景内的所有UI的引用
    public Dictionary<OverlayUIPanelEnum, UIPanel> AllUIPanelReferenceDictionary = new Dictionary<OverlayUIPanelEnum, UIPanel>();

    //Singleton
    private void Awake()
    {
        if (OverlayUIManagerInstance == null)
        {
            OverlayUIManagerInstance = this;
        }
        else
        {
            // This destroys the whole duplicate GameObject, including any panels under it.
            Destroy(this.gameObject);
        }
    }

    //Specific Function
    private void Start()
    {
        RefreshUIReferenceDictionary();
    }

    /// <summary>
    /// 获取OverlayUIRoot下所有的Panel，并且记录下来
    /// </summary>
    public void RefreshUIReferenceDictionary()
    {
        AllUIPanelReferenceDictionary.Clear();

        // Without includeInactive, panels on inactive objects are left out.
        UIPanel[] various_UIPanelArray = GetComponentsInChildren<UIPanel>();
        foreach (UIPanel target in various_UIPanelArray)
        {
            // Dictionary.Add throws on a repeated key, so every panel needs a distinct
            // SelfUIPanelEnum.
            AllUIPanelReferenceDictionary.Add(target.SelfUIPanelEnum, target);
        }
    }

    /// <summary>
    /// 用来执行所有Panel类中的每帧函数方法
    /// </summary>
    public void UpdateTick(float currentTime, int currentFrame)
    {
        foreach (var item in AllUIPanelReferenceDictionary)
        {
            item.Value.UpdateTick(currentTime, currentFrame);
        }
    }
}
