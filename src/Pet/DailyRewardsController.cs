using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pet
{
	/// <summary>
	/// One reward a day, in turn through the period's days. The next day to claim is saved under
	/// "DailyRewardsController_Day" and the date of the last claim under
	/// "DailyRewardsController_LastClaim", so a second claim the same day is refused.
	/// </summary>
	public class DailyRewardsController : MonoBehaviour
	{
		public static DailyRewardsController Instance;

		[Header("Rewards")]
		public DailyRewardsPeriod period = DailyRewardsPeriod.Week;
		public DailyReward[] rewards;

		[Header("UI")]
		public DailyRewardItemMono[] items;
		public ClaimButton claimButton;

		private const string dayPrefKey = "DailyRewardsController_Day";
		private const string lastClaimPrefKey = "DailyRewardsController_LastClaim";

		void Awake()
		{
			Instance = this;
		}

		/// <summary>
		/// Shows the days claimed so far, today's reward while it is still to claim, and the claim
		/// button enabled only then.
		/// </summary>
		public void OpenRewardsWindow()
		{
			int day = PlayerPrefs.GetInt(dayPrefKey, 0);
			bool canClaim = CanClaim();

			for (int i = 0; i < (int)period; i++)
			{
				items[i].InitItem(i + 1, rewards[i].icons, i < day, i == day && canClaim, rewards[i].value);
			}

			if (canClaim)
			{
				claimButton.EnableButton();
			}
			else
			{
				claimButton.DisableButton();
			}
		}

		public void ClaimReward()
		{
			if (!CanClaim())
			{
				return;
			}

			int day = PlayerPrefs.GetInt(dayPrefKey, 0);
			DailyReward reward = rewards[day];

			switch (reward.type)
			{
				case DailyRewardType.Money:
					DailyRewardClaimController.ClaimMoney(int.Parse(reward.value));
					break;
				case DailyRewardType.Crystals:
					DailyRewardClaimController.ClaimCrystals(int.Parse(reward.value));
					break;
				case DailyRewardType.GameItem:
					DailyRewardClaimController.ClaimGameItem(reward.value);
					break;
				default:
					DailyRewardClaimController.ClaimCustom(reward.value);
					break;
			}

			// After the period's last day the rewards start again from the first.
			PlayerPrefs.SetInt(dayPrefKey, (day + 1) % (int)period);
			PlayerPrefs.SetString(lastClaimPrefKey, Today());

			items[day].ClaimItem(true);
			items[day].ActiveItem(false);
			claimButton.DisableButton();
		}

		bool CanClaim()
		{
			return PlayerPrefs.GetString(lastClaimPrefKey, string.Empty) != Today();
		}

		static string Today()
		{
			return DateTime.Today.ToString("yyyy-MM-dd");
		}
	}

	/// <summary>
	/// A day's reward: an amount of money or crystals, or the name of a game item or custom reward.
	/// </summary>
	[Serializable]
	public class DailyReward
	{
		public DailyRewardType type;
		public string value = "-1";
		public List<Sprite> icons = new List<Sprite>();
	}
} // Pet Namespace
