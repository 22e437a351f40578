/*
 * Second-chance item for the knife tower game, offered through a rewarded video. A click builds an
 * analytics event that carries the level being played and opens the reward dialog through
 * RewardedVideoController. When the video has been shown, the item grants the second chance, marks
 * itself unavailable and records the time through UpdateLastTime.
 */
using UnityEngine;
using Firebase.Analytics;

namespace TowerKnife
{
    /// <summary>
    /// Grants a second chance in the knife game after an ad.
    /// </summary>
    public class TowerKnife_TBI : TimeBasedItem
    {
        public override void OnVideoShown()
        {
            if (GameController.Instance != null)
            {
                GameController.Instance.ActivateSecondChance();
            }

            available = false;
            UpdateLastTime();

            // Unsubscribing here means a later rewarded video no longer calls this item.
            AdMob.OnRewardedVideoShown_Clear -= OnVideoShown;
        }

        public override void CreateAnalitycsEvent()
        {
            string eventName = Pet.AnalitycsEventType.TowerKnife.ToString();
            analitycsEvent = new Pet.AnalitycsEvent(eventName);
            analitycsEvent.AddParameter(new Parameter("TowerKnife_SecondChance_Level", GameController.Instance.playingLvlIndex));
        }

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
}
