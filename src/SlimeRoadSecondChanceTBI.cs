/*
 * Pays a second chance in the slime road game after a rewarded video. A click builds the level's
 * analytics event and opens the reward dialog, and OnVideoShown grants the chance and starts the
 * cooldown.
 */
using UnityEngine;
using Firebase.Analytics;

/// <summary>
/// Grants a second chance in the slime road game after an ad.
/// </summary>
public class SlimeRoadSecondChanceTBI : TimeBasedItem
{
    void OnEnable() { }
    void OnDisable() { }
    void Awake() { }

    public override void OnVideoShown()
    {
        if (SlimeRoad_Controller.Instance != null)
        {
            SlimeRoad_Controller.Instance.ActivateSecondChance();
        }

        // Marking the item spent and saving the time keeps the base Update from making it
        // available again until cooldownSeconds have passed.
        available = false;
        UpdateLastTime();

        AdMob.OnRewardedVideoShown_Clear -= OnVideoShown;
    }

    public override void UpdateEffect() { }

    public override void CreateAnalitycsEvent()
    {
        string eventName = Pet.AnalitycsEventType.SlimeRoadGame.ToString();
        analitycsEvent = new Pet.AnalitycsEvent(eventName);
        analitycsEvent.AddParameter(new Parameter("SlimeRoadGame_SecondChance_Level", SlimeRoad_Controller.Instance.currentLevel));
    }

    /// <summary>
    /// Unlike the base ShowUserDialog, this does not check available before opening the dialog.
    /// </summary>
    void OnClick()
    {
        CreateAnalitycsEvent();
        if (RewardedVideoController.Instance)
        {
            RewardedVideoController.Instance.SetTimeBasedItem(this, true);
            RewardedVideoController.Instance.ShowRewardDialog(rewardType, true);
            RewardedVideoController.Instance.RewardDialogYes(false);
        }
    }
}
