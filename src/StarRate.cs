/*
 * Represents one star of the rating window: lighting it restarts its fade-in, and a click sends
 * its value to StarsRateController.
 */
using UnityEngine;

public class StarRate : MonoBehaviour {

    public GameObject activeStar;

    public int value;

    public TweenAlpha tweenAlpha;

    public void SetActiveStar(bool _active)
    {
        activeStar.SetActive(_active);
        if (_active)
        {
            tweenAlpha.ResetToBeginning();
            tweenAlpha.PlayForward();
        }
    }

    public void OnClick()
    {
        if (StarsRateController.Instance != null)
        {
            StarsRateController.Instance.Rate(value);
        }
    }
}
