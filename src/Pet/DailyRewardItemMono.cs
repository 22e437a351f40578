/*
 * Shows one day's tile in the daily rewards list. InitItem fills it in, and ClaimItem and
 * ActiveItem later switch its claimed and active backgrounds.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pet
{
	public class DailyRewardItemMono : MonoBehaviour
	{
		public UI2DSprite rewardIcon;
		public UILabel rewardValueLabel;
		public UILabel dayLabel;

		public GameObject claimedBg;
		public GameObject activeBg;

		public void InitItem(int dayIndex, List<Sprite> icon, bool isClaimed, bool isActive, string rewardValue = "-1")
		{
			// "-1" is the sentinel for no value: it hides the value label instead of writing text
			// into it.
			if (rewardValue == "-1")
			{
				rewardValueLabel.gameObject.SetActive (false);
			} else
			{
				rewardValueLabel.text = rewardValue;
			}

			// icon[0] is used for the active day and icon[1] otherwise. With a single icon an
			// inactive day keeps its current sprite, and null entries leave the sprite unchanged.
			if (icon.Count > 0 && isActive) {

				if (icon [0] != null) {
					rewardIcon.sprite2D = icon [0];
				}

			} else if (icon.Count > 1) {

				if (icon [1] != null) {
					rewardIcon.sprite2D = icon [1];
				}
			}

			dayLabel.text = "Day " + dayIndex;

			claimedBg.SetActive (isClaimed);
			activeBg.SetActive (isActive);
		}

		public void ClaimItem(bool value)
		{
			claimedBg.SetActive (value);
		}

		public void ActiveItem(bool value)
		{
			activeBg.SetActive (value);
		}
	}
} // Pet Namespace
