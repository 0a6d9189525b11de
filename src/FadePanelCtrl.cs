/*
 * Fades a full-screen overlay image between clear and opaque black, then runs a callback. Each
 * fade resets the shared _imageColor to its start colour. It then schedules a timed task, passing
 * levelCount and levelInterval, whose step changes alpha by 1/levelCount and writes the colour to
 * the image.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class FadePanelCtrl : UIPanel
{
    private Image _W_OverlayImage;//实际展示的图片

    protected override void Awake()
    {
        base.Awake();
        _W_OverlayImage = WidgetsReferenceDictionary["_W_OverlayImage"].GetComponent<Image>();
    }

    private void Start()
    {
        ShowThisPanel();
    }


    private Color _defaultStartColor = new Color(0, 0, 0, 0);
    private Color _defaultEndColor = new Color(0, 0, 0, 1);
    /// <summary>
    /// Shared by both fades; starting either one resets it.
    /// </summary>
    private Color _imageColor;

    public void StartFadeIn(UnityAction callback, int levelCount = 50, float levelInterval = 0.03f)
    {
        _imageColor = _defaultStartColor;

        GameManager.TimedTaskManagerInstance.AddTimeTask(times =>
        {
            // Example with levelCount 50: each step adds 0.02, so alpha goes from 0 to 1 over 50
            // steps.
            _imageColor.a += (1f / levelCount);
            _W_OverlayImage.color = _imageColor;

            // times counts levels from 1, so the callback fires on the last step, levelCount, when
            // alpha has just reached 1.
            if (times == levelCount)
            {
                // This call has no null check, unlike StartFadeOut, so StartFadeIn needs a
                // non-null callback.
                callback();
            }
        }, 0f, 1, 0, 0, levelCount, levelInterval);
    }
    public void StartFadeOut(UnityAction callback, int levelCount = 50, float levelInterval = 0.03f)
    {
        _imageColor = _defaultEndColor;

        GameManager.TimedTaskManagerInstance.AddTimeTask(times =>
        {
            _imageColor.a -= (1f / levelCount);
            _W_OverlayImage.color = _imageColor;

            if (times == levelCount)
            {
                callback?.Invoke();
            }
        }, 0, 1, 0, 0, levelCount, levelInterval);
    }
}
