/*
 * Rewarded-video item for the HG game, whose effect is set by the inspector field type. A Hint
 * adds one hint to the controller and shows it, and IncreaseReward triples the reward through
 * IncreaseReward_x3. After any shown video the item becomes unavailable and its time is recorded.
 * A click first builds a type-specific analytics event and then hands the item to
 * RewardedVideoController.
 */
using UnityEngine;

public class HG_TBI : TimeBasedItem
{
    [Header("!!! HG_TBI_Type !!!")]
    public HG_TBI_Type type;


    void OnEnable() { }
    void OnDisable() { }
    void Awake() { }

    public override void OnVideoShown()
    {
        switch (type)
        {
            case HG_TBI_Type.Hint:
                if (HG_Controller.Instance != null)
                {
                    HG_Controller.Instance.countHints++;
                    HG_Controller.Instance.ShowHint();
                }
                break;
            case HG_TBI_Type.IncreaseReward:
                if (HG_Controller.Instance != null)
                {
                    HG_Controller.Instance.IncreaseReward_x3();
                }
                break;
            // Any other type value grants nothing, but the item is still consumed below.
            default:
                break;
        }

        available = false;
        UpdateLastTime();

        AdMob.OnRewardedVideoShown_Clear -= OnVideoShown;
    }

    public override void UpdateEffect() { }

    public override void CreateAnalitycsEvent()
    {
        switch (type)
        {
            case HG_TBI_Type.Hint:
                // The level is appended to the event name itself, for example "GameHG
                // HG_Hint_Level 4", rather than passed as a parameter.
                analitycsEvent = new Pet.AnalitycsEvent(Pet.AnalitycsEventType.GameHG.ToString() + " " + "HG_Hint_Level " + HG_Controller.Instance.currentLevel);
                break;
            case HG_TBI_Type.IncreaseReward:
                analitycsEvent = new Pet.AnalitycsEvent(Pet.AnalitycsEventType.GameHG.ToString() + " " + "HG_IncreaseReward_Level " + HG_Controller.Instance.currentLevel);
                break;
            // For other types analitycsEvent keeps whatever value it held before.
            default:
                break;
        }
    }

    void OnClick()
    {
        // The event is rebuilt on every click so it carries the level at that moment.
        CreateAnalitycsEvent();
        if (RewardedVideoController.Instance)
        {
            RewardedVideoController.Instance.SetTimeBasedItem(this, true);
            RewardedVideoController.Instance.ShowRewardDialog(rewardType, true);
            RewardedVideoController.Instance.RewardDialogYes(false);
        }
    }
}
