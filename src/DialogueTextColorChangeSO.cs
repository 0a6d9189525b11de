/*
 * An asset that recolours dialogue text: ApplyThisSO sends its text and outline colours to the
 * dialogue panel. That panel is found once through the overlay UI manager and cached in a static
 * field shared by every such asset.
 */
using System;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "CustomSO/#Dialogue Color Change#", fileName = "ChangeToColor", order = 0)]
public class DialogueTextColorChangeSO : ScriptableObject
{
    [SerializeField] public Color TargetTextColor;
    [SerializeField] public Color TargetOutlineColor;

    private static DialoguePanelCtrl _dialoguePanelCtrlReference;

    public void ApplyThisSO()
    {
        if (_dialoguePanelCtrlReference == null)
        {
            _dialoguePanelCtrlReference = OverlayUIManager.OverlayUIManagerInstance.AllUIPanelReferenceDictionary[
                OverlayUIPanelEnum.Dialogue].GetComponent<DialoguePanelCtrl>();
        }

        _dialoguePanelCtrlReference.ChangeColor(TargetTextColor, TargetOutlineColor);
    }
}
