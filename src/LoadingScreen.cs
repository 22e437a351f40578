using System.Collections;
using UnityEngine;

/// <summary>
/// Full-screen cover shown while a scene loads, with animated dots and an optional progress label.
/// </summary>
public class LoadingScreen : MonoBehaviour
{
    public static LoadingScreen Instance;

    [Header("UI")]
    public GameObject loadingScreenUI;
    public UILabel loadingLabelUI;
    public UILabel progressPercentLabelUI;

    [Header("Label Settings")]
    public string loadingText = "Loading";
    public float dotsInterval = 0.3f;

    void Awake()
    {
        Instance = this;
    }

    public void Show()
    {
        loadingScreenUI.SetActive(true);
    }

    public void Hide()
    {
        loadingScreenUI.SetActive(false);
    }

    /// <summary>
    /// Adds one dot per interval, up to three, for as long as the screen is shown.
    /// </summary>
    public IEnumerator LabelUpdate()
    {
        int dots = 0;
        while (loadingScreenUI.activeSelf)
        {
            loadingLabelUI.text = loadingText + new string('.', dots);
            dots = (dots + 1) % 4;
            yield return new WaitForSecondsRealtime(dotsInterval);
        }
    }

    public void UpdateProgress(float _progress)
    {
        progressPercentLabelUI.gameObject.SetActive(true);
        progressPercentLabelUI.text = Mathf.RoundToInt(_progress * 100f) + "%";
    }
}
