using UnityEngine;

/// <summary>
/// Counts the seconds spent in each place of the game (menu or a mini-game). The seconds of each
/// type are saved under "TimeCounter_" plus the type's name.
/// </summary>
public class TimeCounter : MonoBehaviour
{
    public static TimeCounter Instance;

    [Header("Current")]
    public TimeCounterType currentType;

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        // Real seconds, so a paused mini-game still counts as time spent in it.
        string key = "TimeCounter_" + currentType;
        PlayerPrefs.SetFloat(key, PlayerPrefs.GetFloat(key, 0f) + Time.unscaledDeltaTime);
    }

    public void ChangeType(TimeCounterType _type)
    {
        currentType = _type;
    }
}
