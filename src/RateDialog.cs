using UnityEngine;

/// <summary>
/// Decides when the rate window is shown during play. It is shown until the player rates, never
/// inside a mini-game (which turns canShowInRuntime off) and never twice at once.
/// </summary>
public class RateDialog : MonoBehaviour
{
    public static RateDialog Instance;

    [Header("Settings")]
    public bool canShowInRuntime = true;

    [HideInInspector]
    public bool dialogOpened;

    /// <summary>
    /// Saved, so a player who has rated is never asked again.
    /// </summary>
    public bool isUserClickButtonRate
    {
        get { return PlayerPrefs.GetInt("RateDialog_isUserClickButtonRate", 0) == 1; }
        set { PlayerPrefs.SetInt("RateDialog_isUserClickButtonRate", value ? 1 : 0); }
    }

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Opens the rate window when it is due and says whether it did.
    /// </summary>
    public bool IsNeedShowRateDialog_InGame()
    {
        if (!canShowInRuntime || dialogOpened || isUserClickButtonRate || StarsRateController.Instance == null)
        {
            return false;
        }

        dialogOpened = true;
        StarsRateController.Instance.OpenRateWindow();
        return true;
    }
}
