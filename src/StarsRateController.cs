/*
 * Owns the rating window. It builds the window from a Resources prefab on first open and passes
 * one rating per opening to the window's StarRate_Pref. It also informs RateDialog and logs the
 * rating, and it removes itself at start when no android URL is set.
 */
using UnityEngine;

public class StarsRateController : MonoBehaviour 
{
    public static StarsRateController Instance;

    [Header("UI")]
    public GameObject rateWindow;

    [Header("Prefab")]
    public Transform prefabParent;
    public string prefabPath;

    [Header("URLs")]
    public string andoidURL;
    public string iosURL;

    [Header("Settings")]
    public int minValue_OpenUrl = 5;

    bool isRated = false;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        if (string.IsNullOrEmpty(andoidURL))
        {
            // After this, Unity's overloaded null check makes Instance compare equal to null, so
            // callers that test it skip their work.
            Destroy(gameObject);
        }
    }

    [ContextMenu("OpenRateWindow")]
    public void OpenRateWindow()
    {
        if (rateWindow == null)
        {
            rateWindow = GameObject.Instantiate(Resources.Load<GameObject>(prefabPath), prefabParent);
            // Anchors the window's panel to prefabParent with zero offsets on every side, so it
            // fills that parent.
            rateWindow.GetComponent<UIPanel>().SetAnchor(prefabParent.gameObject, 0, 0, 0, 0);
        }
        rateWindow.SetActive(true);
        // Reopening allows one new rating.
        isRated = false;
    }

    public void CloseRateWindow()
    {
        if (rateWindow != null)
        {
            rateWindow.SetActive(false);
        }
    }

    public void DestroyRateWindow()
    {
        if (rateWindow != null)
        {
            rateWindow.SetActive(false);
            // Hiding first makes the window vanish at once, since Destroy takes effect only at the
            // end of the frame; afterwards rateWindow compares equal to null, so the next open
            // rebuilds it.
            Destroy(rateWindow);
        }
    }

    public void Rate(int value)
    {
		if (isRated) {
			return;
		}
        if (rateWindow != null)
        {
            rateWindow.GetComponent<StarRate_Pref>().Rate(value, minValue_OpenUrl);
        }

        if (RateDialog.Instance != null)
        {
            RateDialog.Instance.dialogOpened = false;
            RateDialog.Instance.isUserClickButtonRate = true;
        }
        isRated = true;
        if(Pet.Analytics.Instance != null) {
            // The event name joins the enum name and the value, for example "RateStar : 4".
            Pet.AnalitycsEvent eventLog = new Pet.AnalitycsEvent(Pet.AnalitycsEventType.RateStar + " : " + value);
            Pet.Analytics.Instance.AddLog(eventLog);
        }
    }

    public void OpenUrl()
    {
        Application.OpenURL(andoidURL);
    }
}
