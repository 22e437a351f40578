/*
 * Rewarded-video item that grants a second chance in the Helix game. A click records the level and
 * the number of floors passed in an analytics event, then hands the item to
 * RewardedVideoController. Once the video is shown, HelixGame activates the second chance, and the
 * item is marked unavailable with its time recorded.
 */
using UnityEngine;
using Firebase.Analytics;

public class HelixSecondChanceTBI : TimeBasedItem
{
    void OnEnable() { }
    void OnDisable() { }
    void Awake() { }

    public override void OnVideoShown()
    {
        // When no HelixGame instance exists, the item is still consumed.
        if (HelixGame.Instance != null)
        {
            HelixGame.Instance.ActivateSecondChance();
        }

        available = false;
        UpdateLastTime();

        // Unsubscribes from the _Clear event, to which RewardedVideoController subscribed it.
        AdMob.OnRewardedVideoShown_Clear -= OnVideoShown;
    }

    public override void UpdateEffect() { }

    public override void CreateAnalitycsEvent()
    {
        string eventName = Pet.AnalitycsEventType.HelixGame.ToString();
        analitycsEvent = new Pet.AnalitycsEvent(eventName);
        analitycsEvent.AddParameter(new Parameter("HelixGame_SecondChance_Level", HelixGame.Instance.currentLevel));
        analitycsEvent.AddParameter(new Parameter("HelixGame_SecondChance_FloorsWasPassed", HelixGame.Instance.blocksWasPassed));
    }

    void OnClick()
    {
        // The event is built before the dialog, so it holds the floors passed at the moment of the
        // click.
        CreateAnalitycsEvent();
        if (RewardedVideoController.Instance)
        {
            RewardedVideoController.Instance.SetTimeBasedItem(this, true);
            RewardedVideoController.Instance.ShowRewardDialog(rewardType, true);
            RewardedVideoController.Instance.RewardDialogYes(false);
        }
    }
}
