/*
 * Keeps a label showing the crystal balance. While enabled it listens to the static change event,
 * writes each new value and replays a scale tween when the change is flagged as counting toward
 * achievements. Start finds the data instance and any missing label or tween, then writes the
 * current balance.
 */
using UnityEngine;

namespace Pet
{
	public class CustomCurrencyLabelUpdater : MonoBehaviour 
	{
		public UILabel currencyLabel;

		public TweenScale scaleTween;

		private CustomCurrencyData ccd;

		void OnEnable()
		{
			// Subscribed only while enabled, so the amount is read again on enabling (Start reads it
			// the first time).
			CustomCurrencyData.OnCustomCurrencyChange += UpdateCurrencyLabel;
			CustomCurrencyData.OnCustomCurrencyChange += PlayEffect;
			if (ccd && currencyLabel)
				UpdateCurrencyLabel (ccd.currentValue);
		}

		void OnDisable()
		{
			CustomCurrencyData.OnCustomCurrencyChange -= UpdateCurrencyLabel;
			CustomCurrencyData.OnCustomCurrencyChange -= PlayEffect;
		}

		void Start()
		{
			ccd = CustomCurrencyData.Instance;

			if (currencyLabel == null)
			{
				currencyLabel = GetComponentInChildren<UILabel> ();
			}

			if (scaleTween == null)
            {
				// A tween found here starts disabled, so it plays only on a change.
				scaleTween = GetComponentInChildren<TweenScale>();
				if (scaleTween)
					scaleTween.enabled = false;
			}

			if (ccd && currencyLabel)
			{
				UpdateCurrencyLabel (ccd.currentValue);
			}
		}

		void UpdateCurrencyLabel(int value, bool isAddAchievement = true)
		{
			if (currencyLabel)
			{
				currencyLabel.text = value.ToString ();
			}
		}

		void PlayEffect(int value, bool isAddAchievement = true)
		{
			// Deductions such as a purchase pass the default true, so they pulse the label as
			// well; only changes made with false leave it still.
			if (isAddAchievement && scaleTween)
			{
				scaleTween.ResetToBeginning ();
				scaleTween.PlayForward ();
			}
		}
	}
} // Pet Namespace
