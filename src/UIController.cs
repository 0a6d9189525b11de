using UnityEngine;

/// <summary>
/// 挂在UIPanel的Root上，有它的时候UIPanel把Root的显示和隐藏交给它
/// </summary>
public class UIController : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
