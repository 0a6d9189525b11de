/*
 * Fades this Image from black to white, then reveals a retry button that reloads GameScene01.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class FadeToWhiteAndRetry : MonoBehaviour
{
    [SerializeField]
    public Button TargetButton;

    Image _selfImage;
    Color _targetColor;
    // Start is called before the first frame update
    void Start()
    {
        _selfImage = GetComponent<Image>();
        StartCoroutine(Fade());
    }

    IEnumerator Fade()
    {
        _selfImage.color = Color.black;
        _targetColor = _selfImage.color;
        // Each step adds 0.02 to r, g and b every 0.04 s, so about 50 steps, roughly two seconds,
        // pass before r reaches 0.99; alpha stays at black's 1.
        while (_selfImage.color.r < 0.99f)
        {
            yield return new WaitForSeconds(0.04f);
            _targetColor.r += 0.02f;
            _targetColor.g += 0.02f;
            _targetColor.b += 0.02f;
            _selfImage.color = _targetColor;
        }
        
        TargetButton.gameObject.SetActive(true);
        TargetButton.onClick.AddListener(() =>
        {
            SceneManager.LoadScene("GameScene01");
        });
    }
}
