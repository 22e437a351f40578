/*
 * Rewarded-video item that grants a second chance in the PaintPop game. A click records the
 * current level in an analytics event and hands the item to RewardedVideoController. Once the
 * video is shown, the controller activates the second chance, and the item is marked unavailable
 * with its time recorded.
 */
using UnityEngine;
using Firebase.Analytics;

public class PaintPop_TBI : TimeBasedItem
{
    void OnEnable() { }
    void OnDisable() { }
    void Awake() { }

    public override void OnVideoShown()
    {
        if (PaintPop_Controller.Instance != null)
        {
            PaintPop_Controller.Instance.ActivateSecondChance();
        }

        available = false;
        UpdateLastTime();

        // Removing the handler keeps one video from granting a second second chance.
        AdMob.OnRewardedVideoShown_Clear -= OnVideoShown;
    }

    public override void UpdateEffect() { }

    public override void CreateAnalitycsEvent()
    {
        string eventName = Pet.AnalitycsEventType.PaintPopGame.ToString();
        analitycsEvent = new Pet.AnalitycsEvent(eventName);
        analitycsEvent.AddParameter(new Parameter("PaintPop_SecondChance_Level", PaintPop_Controller.Instance.currentLevel));
    }

    void OnClick()
    {
        // The event is rebuilt on each click, so the level it records is current.
        CreateAnalitycsEvent();
        if (RewardedVideoController.Instance)
        {
            RewardedVideoController.Instance.SetTimeBasedItem(this, true);
            RewardedVideoController.Instance.ShowRewardDialog(rewardType, true);
            RewardedVideoController.Instance.RewardDialogYes(false);
        }
    }
}
