/*
 * Acts as the daily reward claim button. A click forwards to DailyRewardsController.ClaimReward,
 * and DisableButton and EnableButton grey the button out or whiten it while turning its collider
 * off or on. Awake takes the sprite, collider and label from the button itself, replacing any
 * values set in the inspector.
 */
using UnityEngine;

namespace Pet
{
	public class ClaimButton : MonoBehaviour
	{
		public UI2DSprite buttonSprite;
		public Collider buttonCollider;
		public UILabel claimLabel;

		public bool isEnabled = true;

		private DailyRewardsController drc;

		void Awake()
		{
			buttonSprite = GetComponent<UI2DSprite>();
			buttonCollider = GetComponent<Collider>();
			claimLabel = GetComponentInChildren<UILabel>();
		}

		void Start()
		{
			drc = DailyRewardsController.Instance;

			// If the controller is missing at Start, clicks do nothing, because drc is not looked
			// up again.
			if (drc == null)
            {
				Debug.LogError("DailyRewardsController.Instance not found!");
			}
		}

	    void OnClick()
		{
			if (drc != null) {
				drc.ClaimReward();
			}
		}

		public void DisableButton()
		{
			isEnabled = false;

			buttonSprite.color = claimLabel.color = Color.gray;
			// With the collider off, NGUI sends no further clicks to this object.
			buttonCollider.enabled = false;
		}

		public void EnableButton()
		{
			isEnabled = true;

			buttonSprite.color = claimLabel.color = Color.white;
			buttonCollider.enabled = true;
		}
	}
}
