using System;
using UnityEngine;

/// <summary>
/// Base of every timed reward item. After it pays, an item stays unavailable for cooldownSeconds
/// of real time; the time it paid is saved under "timebaseditem_" plus its index plus "_lastTime",
/// so the wait goes on while the game is closed.
/// </summary>
public abstract class TimeBasedItem : MonoBehaviour
{
    [Header("Item")]
    public int itemIndex;
    public TypeOfReward rewardType;
    public float cooldownSeconds = 300f;

    [Header("UI")]
    public UILabel timerLabel;

    [HideInInspector]
    public bool available;
    [HideInInspector]
    public Pet.AnalitycsEvent analitycsEvent;
    [HideInInspector]
    public RewardedVideoController vc;

    protected virtual void Start()
    {
        vc = RewardedVideoController.Instance;

        CheckLastTimeOnStart();
        CreateAnalitycsEvent();
    }

    void Update()
    {
        if (!available && SecondsLeft() <= 0)
        {
            available = true;
            UpdateEffect();
        }
        UpdateTimerLabel();
    }

    void OnClick()
    {
        ShowUserDialog();
    }

    public void UpdateLastTime()
    {
        PlayerPrefs.SetString("timebaseditem_" + itemIndex + "_lastTime", DateTime.Now.ToBinary().ToString());
    }

    public void CheckLastTimeOnStart()
    {
        UpdateIndicator();
    }

    /// <summary>
    /// Reads the saved time again. Works on an item that never ran Awake or OnEnable, such as one
    /// inside a window that is still closed.
    /// </summary>
    public void UpdateIndicator()
    {
        available = SecondsLeft() <= 0;
        UpdateEffect();
        UpdateTimerLabel();
    }

    /// <summary>
    /// An item that never paid has no saved time and is available.
    /// </summary>
    double SecondsLeft()
    {
        string saved = PlayerPrefs.GetString("timebaseditem_" + itemIndex + "_lastTime", string.Empty);
        if (string.IsNullOrEmpty(saved))
        {
            return 0;
        }
        DateTime lastTime = DateTime.FromBinary(long.Parse(saved));
        return cooldownSeconds - (DateTime.Now - lastTime).TotalSeconds;
    }

    void UpdateTimerLabel()
    {
        if (timerLabel != null)
        {
            TimeSpan left = TimeSpan.FromSeconds(Math.Max(0, Math.Ceiling(SecondsLeft())));
            timerLabel.text = available ? string.Empty : string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
        }
    }

    public virtual void OnVideoShown() { }

    public virtual void UpdateEffect() { }

    public virtual void CreateAnalitycsEvent() { }

    /// <summary>
    /// An available item goes to the reward dialog; an unavailable one plays the deny sound.
    /// </summary>
    public virtual void ShowUserDialog()
    {
        if (vc == null)
        {
            return;
        }
        if (available)
        {
            vc.SetTimeBasedItem(this, true);
            vc.ShowRewardDialog(rewardType, false);
        }
        else
        {
            vc.PlayDeny();
        }
    }
}
