/*
 * Static handlers that apply a claimed daily reward by its kind. Money goes to
 * RewardedVideoController and crystals go to CustomCurrencyData; game items and custom rewards are
 * only logged. If the target instance is missing, a handler does nothing beyond the log.
 */
using UnityEngine;

namespace Pet
{
	public class DailyRewardClaimController : MonoBehaviour
	{
		public static void ClaimMoney(int value)
		{
			Debug.Log ("Money Added +" + value);

			if (RewardedVideoController.Instance)
			{
				RewardedVideoController.Instance.AddCurrency(value);
			}
		}

		public static void ClaimCrystals(int value)
		{
			Debug.Log ("Crystals Added +" + value);

			if (CustomCurrencyData.Instance)
			{
				// Uses the default achievement flag, so claimed crystals count toward the crystal
				// achievements.
				CustomCurrencyData.Instance.AddCustomCurrency(value);
			}
		}

		public static void ClaimGameItem(string rewardValue)
		{
			Debug.Log ("ClaimGameItem +" + rewardValue);
		}

		public static void ClaimCustom(string rewardValue)
		{
			Debug.Log ("ClaimCustom +" + rewardValue);
		}
	}
} // Pet Namespace
