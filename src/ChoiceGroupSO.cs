/*
 * An asset holding a list of choice items, whether the group should be retried, and the retry
 * delay. Odin's ShowIf shows RetryDelay only while NeedRetry is ticked.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "CustomSO/Choices/Choice Group", fileName = "Choice Group", order = 0)]
public class ChoiceGroupSO  : ScriptableObject
{
    [SerializeField] public List<ChoiceItemSO> ChoiceList;

    //判断这组选项是否需要重试
    [SerializeField]
    public bool NeedRetry;
    
    //如果这组选项需要重试，则定义Retry延迟时间
    [SerializeField]
    [ShowIf("NeedRetry",true)]
    public float RetryDelay = 1.5f;
}
