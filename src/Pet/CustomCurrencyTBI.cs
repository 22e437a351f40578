/*
 * Time-based item that pays crystals for a rewarded video. Tapping it while it is available opens
 * the controller's reward dialog, which subscribes OnVideoShown to the video event. When the video
 * ends, it grants the reward, marks itself unavailable, closes the dialog (which unsubscribes it)
 * and logs its event.
 */
using UnityEngine;

namespace Pet
{
	public class CustomCurrencyTBI : TimeBasedItem 
	{
		private CustomCurrencyController ccc;

        void Start()
        {
			base.Start();

            ccc = CustomCurrencyController.Instance;

            CheckLastTimeOnStart();
            CreateAnalitycsEvent();
        }

        public override void OnVideoShown()
        {
			// The available check makes any further video callback a no-op after the first payout.
			if (available)
            {
				if (rewardType == TypeOfReward.Video && CustomCurrencyData.Instance != null)
				{
					CustomCurrencyData.Instance.GetVideoReward();
				}

				UpdateLastTime ();

				available = false;
				UpdateEffect ();

				ccc.CloseRewardDialog ();

				if (Analytics.Instance)
				{
					Analytics.Instance.AddLog(analitycsEvent);
				}
			}
        }

        public override void ShowUserDialog()
        {
			if (available) {
				ccc.ShowRewardDialog (this);

			} else {
				vc.PlaySound (vc.denySound);
			}
        }
	}
} // Pet Namespace
