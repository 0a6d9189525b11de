/*
 * Builds choice buttons for a choice group, each an instance of a prefab loaded from Resources and
 * placed under the holder widget. In plain mode, every item gets a button; a click destroys all
 * buttons, hides the panel and runs the caller's endAction. In retry mode, the caller's condition
 * is checked first. While it is false, only items not yet chosen get buttons, and a click just
 * clears and hides. Once it is true, the panel closes and endAction runs. Awake must run before
 * ShowChoices, since it fetches the holder and prefab.
 */
using UnityEngine;
using UnityEngine.Events;

public class ChoicePanelCtrl : UIPanel
{
    private GameObject _W_ChoiceHolder;
    private GameObject _choicePrefab;
    public UnityAction ClearChoicesAction;

    protected override void Awake()
    {
        base.Awake();

        _W_ChoiceHolder = WidgetsReferenceDictionary["_W_ChoiceHolder"];
        // Resources.Load returns null when no asset exists at this path.
        _choicePrefab = Resources.Load<GameObject>("Prefabs/UI/ChoicePrefab");
    }

    private void Start()
    {
        // The panel starts hidden until the first ShowChoices call.
        HideThisPanel();
    }

    public void ShowChoices(ChoiceGroupSO choiceGroupSo, UnityAction endAction, EndChoicesGroupCondition endCondition = null)
    {
        ShowThisPanel();

        if (choiceGroupSo.NeedRetry)
        {
            // In retry mode endCondition is called directly, so a retry group needs a non-null
            // condition.
            if (!endCondition())
            {
                Debug.Log("不符合EndAction，需要Retry");
                // Items with HasChosen set are skipped, so each retry round offers only options
                // not yet picked. For example, with three items of which one is chosen, two
                // buttons appear.
                for (int i = 0; i < choiceGroupSo.ChoiceList.Count; i++)
                {
                    if (!choiceGroupSo.ChoiceList[i].HasChosen)
                    {
                        ShowOneChoice(choiceGroupSo.ChoiceList[i]);
                    }
                }
                return;
            }

            // Once the condition holds, no buttons are created: the panel is hidden and endAction
            // runs at once.
            HideThisPanel();
            endAction();
            return;
        }

        for (int i = 0; i < choiceGroupSo.ChoiceList.Count; i++)
        {
            ShowOneChoice(choiceGroupSo.ChoiceList[i], endAction);
        }
    }

    private void ShowOneChoice(ChoiceItemSO item)
    {
        Debug.Log("需要Retry的选项注册了，内容是" + item.TextContent);
        GameObject choiceInstance = Instantiate(_choicePrefab, _W_ChoiceHolder.transform);
        // A retry button gets only ClearChoicesAndHidePanel, not endAction. Here endAction runs
        // only from a later ShowChoices call whose condition returns true.
        choiceInstance.GetComponent<ChoiceHelper>().Set(item, ClearChoicesAndHidePanel, true);
    }

    private void ShowOneChoice(ChoiceItemSO item, UnityAction endAction)
    {
        Debug.Log("不需要Retry的选项注册了，内容是" + item.TextContent);
        GameObject choiceInstance = Instantiate(_choicePrefab, _W_ChoiceHolder.transform);
        choiceInstance.GetComponent<ChoiceHelper>().Set(item, () =>
        {
            // The buttons are cleared before endAction runs, so a next choice group that it opens
            // is not cleared with them.
            ClearChoicesAndHidePanel();
            endAction();
        });
    }

    private void ClearChoicesAndHidePanel()
    {
        // With includeInactive set to true, inactive choice buttons are found and destroyed too.
        ChoiceHelper[] allChoiceArray = GetComponentsInChildren<ChoiceHelper>(true);

        foreach (var choice in allChoiceArray)
        {
            Destroy(choice.gameObject);
        }

        HideThisPanel();
    }

    /// <summary>
    /// The retry check returns true when the group counts as finished and endAction may run.
    /// </summary>
    public delegate bool EndChoicesGroupCondition();
}
