/*
 * Runs inside the rate window. After a rating, it swaps the prompt for a thank-you text and lights
 * the stars one by one. It then either opens the store link or waits, and finally asks the
 * controller to destroy the window.
 */
using UnityEngine;
using System.Collections;

public class StarRate_Pref : MonoBehaviour 
{
    [Header("UI")]
    public UILabel textRate;
    public UILabel textAfterRate;

    [Header("Stars")]
    public StarRate[] stars;
    public Transform starsParent;

    [Header("Setting")]
    public float deltaEnableStar;

    
    void Start()
    {
		if (LanguageTexts.Instance != null) {
			textRate.text = LanguageTexts.Instance.GetText("RateText");
		}
    }

    public void Rate(int value, int minValue)
    {
        // With minValue 5, a rating of 5 opens the link and a rating of 4 does not.
        if (value >= minValue)
		{
			StartCoroutine(SetActiveStars(value, true));
        }
		else
		{
			StartCoroutine(SetActiveStars(value, false));
        }
    }

    IEnumerator SetActiveStars(int count, bool isShowUrl)
    {
        ShowThanks();

        // A count of 3 with deltaEnableStar 0.2 lights stars at 0, 0.2 and 0.4 s; the count is
        // capped at stars.Length.
        for (int i = 0; i < Mathf.Min(count, stars.Length); i++)
        {
            stars[i].SetActiveStar(true);
            yield return new WaitForSeconds(deltaEnableStar);
        }

		if (isShowUrl) {
			if (StarsRateController.Instance != null) {
				StarsRateController.Instance.OpenUrl ();
				// The window is this object, so destroying it ends this coroutine and the 2 s wait
				// below is not reached.
				StarsRateController.Instance.DestroyRateWindow ();
			}
        }

		yield return new WaitForSeconds (2f);

		if (StarsRateController.Instance != null) {
			StarsRateController.Instance.DestroyRateWindow();
		}
    }

    public void ShowThanks()
    {
		if (LanguageTexts.Instance != null) {
			textAfterRate.text = LanguageTexts.Instance.GetText("RateThanks");
		}

        textAfterRate.gameObject.SetActive(true);
        textRate.gameObject.SetActive(false);
    }
}
