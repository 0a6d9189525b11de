/*
 * Shows a nervousness overlay with a looping two-frame animation whose sprites depend on a
 * counter. Each AddNervous call shows the panel, increments PlayerNervousCount and restarts the
 * animation for that level. A count of 1 plays the level-1 sprites; 2 or more plays the level-2
 * sprites. The coroutines keep looping only while IsPanelActive stays true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

public class NervousPanelCtrl : UIPanel
{
    private Image _W_TargetImage;
    /// <summary>
    /// The waits are cached and reused on every loop, so no new WaitForSeconds is made per yield.
    /// </summary>
    private WaitForSeconds _selfWFS_03 = new WaitForSeconds(0.3f);
    private WaitForSeconds _selfWFS_12 = new WaitForSeconds(1.2f);
    public int PlayerNervousCount;
    private Sprite _nervous1_1;
    private Sprite _nervous1_2;
    private Sprite _nervous2_1;
    private Sprite _nervous2_2;

    protected override void Awake()
    {
        base.Awake();

        _W_TargetImage = WidgetsReferenceDictionary["_W_TargetImage"].GetComponent<Image>();

        _nervous1_1 = Resources.Load<Sprite>("Sprites/UI/Nervous1_1");
        _nervous1_2 = Resources.Load<Sprite>("Sprites/UI/Nervous1_2");
        _nervous2_1 = Resources.Load<Sprite>("Sprites/UI/Nervous2_1");
        _nervous2_2 = Resources.Load<Sprite>("Sprites/UI/Nervous2_2");
    }

    void Start()
    {
        HideThisPanel();
    }

    public void AddNervous()
    {
        ShowThisPanel();
        // The count only grows; values above 2 keep level 2 and restart its loop after StopNervous.
        PlayerNervousCount++;
        PlayNervous();
    }

    public void StopNervous()
    {
        HideThisPanel();
    }

    private void PlayNervous()
    {
        switch (PlayerNervousCount)
        {
            case 0:
                break;
            case 1:
                // Stopping all coroutines first keeps a single animation loop running. Going from
                // level 1 to level 2 replaces the old loop instead of running both.
                StopAllCoroutines();
                StartCoroutine(PlayNervousLevel1());
                break;
            case 2:
            default:
                StopAllCoroutines();
                StartCoroutine(PlayNervousLevel2());
                break;
        }
    }

    IEnumerator PlayNervousLevel1()
    {
        // Each cycle waits 1.2 s, shows frame one, waits 0.3 s and shows frame two: a 1.5 s
        // period.
        while (IsPanelActive)
        {
            yield return _selfWFS_12;

            _W_TargetImage.sprite = _nervous1_1;

            yield return _selfWFS_03;

            _W_TargetImage.sprite = _nervous1_2;
        }
    }
    
    IEnumerator PlayNervousLevel2()
    {
        while (IsPanelActive)
        {
            yield return _selfWFS_12;

            _W_TargetImage.sprite = _nervous2_1;

            yield return _selfWFS_03;

            _W_TargetImage.sprite = _nervous2_2;
        }
    }
}
