/*
 * Rewarded-video item for the Amaze game. A click builds an analytics event carrying the current
 * level and hands this item to RewardedVideoController, which shows the reward dialog and confirms
 * it at once. When the video has been shown, the level is skipped, and the item is marked
 * unavailable with its time recorded.
 */
using UnityEngine;
using Amaze;

public class Amaze_TBI : TimeBasedItem
{
    void OnEnable() { }
    void OnDisable() { }
    void Awake() { }

    public override void OnVideoShown()
    {
        if (Amaze_MainController.Instance != null)
        {
            Amaze_MainController.Instance.SkipLevel();
        }

        available = false;
        UpdateLastTime();

        // Removing the handler here means one shown video skips only one level until the item is
        // subscribed again.
        AdMob.OnRewardedVideoShown_Clear -= OnVideoShown;
    }

    public override void UpdateEffect() { }

    public override void CreateAnalitycsEvent()
    {
        string eventName = Pet.AnalitycsEventType.GameAmaze.ToString();
        analitycsEvent = new Pet.AnalitycsEvent(eventName);
        analitycsEvent.AddParameter(new Firebase.Analytics.Parameter("Amaze_Skip_Level", Amaze_MainController.Instance.currentLevel));
    }

    void OnClick()
    {
        CreateAnalitycsEvent();
        // SetTimeBasedItem comes first so that the dialog and its confirmation act on this item.
        if (RewardedVideoController.Instance)
        {
            RewardedVideoController.Instance.SetTimeBasedItem(this, true);
            RewardedVideoController.Instance.ShowRewardDialog(rewardType, true);
            RewardedVideoController.Instance.RewardDialogYes(false);
        }
    }
}
