/*
 * Fills one choice button from a ChoiceItemSO: it sets the child Text label and replaces all click
 * listeners. The first Set adds clearChoicesAndHidePanel before the item's event, and the second
 * adds the item's event before endAction, so listeners run in that order.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ChoiceHelper : MonoBehaviour
{
    public void Set(ChoiceItemSO item, UnityAction clearChoicesAndHidePanel, bool retry)
    {
        GetComponentInChildren<Text>().text = item.TextContent;

        var bt = GetComponent<Button>();
        bt.onClick.RemoveAllListeners();
            
        bt.onClick.AddListener(clearChoicesAndHidePanel);
        bt.onClick.AddListener(item.ChoiceInternalEventInstance.Invoke);
    }

    public void Set(ChoiceItemSO item, UnityAction endAction)
    {
        GetComponentInChildren<Text>().text = item.TextContent;

        var bt = GetComponent<Button>();
        bt.onClick.RemoveAllListeners();

        bt.onClick.AddListener(item.ChoiceInternalEventInstance.Invoke);
        bt.onClick.AddListener(endAction);
    }
}
