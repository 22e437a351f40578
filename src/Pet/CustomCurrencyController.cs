/*
 * Drives the crystal dialogs. A time-based item opens the reward dialog and, while it is set, is
 * subscribed to AdMob.OnRewardedVideoShown, so a finished video calls its OnVideoShown. A
 * crystal-priced lock item opens the buy dialog if the balance covers the price, or the
 * no-crystals dialog if it does not. Buying deducts the price, unlocks the item, logs its event
 * and closes the dialog. SpinRoulette charges for a spin against the same balance.
 */
using UnityEngine;

namespace Pet
{
	public class CustomCurrencyController : MonoBehaviour
	{
		public static CustomCurrencyController Instance;

		[Header("Reward UI")]
		public GameObject rewardDialogUI;
		public UILabel rewardRewardLabel;

		[Header("No Crystals UI")]
		public GameObject noCrystalsDialogUI;

		[Header("Buy UI")]
		public GameObject buyDialogUI;
		public UILabel buyPriceLabel;

		[Header("Currency Icons")]
		public Sprite defaultCurrencyIconSprite;
		public Sprite customCurrencyIconSprite;

		[HideInInspector]
		public CustomCurrencyLI currentLI;
		[HideInInspector]
		public CustomCurrencyTBI currentTBI;

		private CustomCurrencyData ccd;

		void OnEnable()
		{
			AdMob.OnRewardedVideoShown += CloseNoCrystalsDialog;
		}

		void OnDisable()
		{
			AdMob.OnRewardedVideoShown -= CloseNoCrystalsDialog;
		}

		void Awake()
		{
			Instance = this;

			Init_Awake ();
		}

		void Init_Awake()
		{}

		void Start()
		{
			Init_Start ();
		}

		void Init_Start()
		{
			ccd = CustomCurrencyData.Instance;
		}

		void ShowVideoBanner()
		{
			if (AdMob.Instance)
			{
				AdMob.Instance.ShowVideoBanner();

			} else
            {
				Debug.Log("Video Show");
			}
		}

		void SetTimeBasedItem(CustomCurrencyTBI item)
		{
			currentTBI = item;

			AdMob.OnRewardedVideoShown += currentTBI.OnVideoShown;
		}

		void ClearTimeBasedItem()
		{
			if (currentTBI != null)
			{
				AdMob.OnRewardedVideoShown -= currentTBI.OnVideoShown;

				currentTBI = null;
			}
		}

		void SetLockItem(CustomCurrencyLI LI)
		{
			currentLI = LI;

			// While the item is set, a finished rewarded video also calls its Unlock.
			AdMob.OnRewardedVideoShown += currentLI.Unlock;
		}

		void ClearLockItem()
		{
			if (currentLI != null)
			{
				AdMob.OnRewardedVideoShown -= currentLI.Unlock;

				currentLI = null;
			}
		}

		/// <summary>
		/// Equality passes: a price of 100 with a balance of 100 returns true. Returns false when
		/// no data instance has been found.
		/// </summary>
		bool CanBuyForCrystals(int price)
		{
			if (ccd && price <= ccd.currentValue) {
				return true;
			}

			return false;
		}

		public void ShowRewardDialog(CustomCurrencyTBI customTBI)
		{
			if (ccd)
			{
				rewardRewardLabel.text = ccd.videoRewardAmount.ToString ();
			}

			SetTimeBasedItem (customTBI);

			rewardDialogUI.SetActive(true);
		}

		public void CloseRewardDialog()
		{
			ClearTimeBasedItem ();

			rewardDialogUI.SetActive(false);
		}

		public void RewardDialogYes()
		{
			ShowVideoBanner();
		}

		public void ShowBuyDialog(CustomCurrencyLI LI)
		{
			if (CanBuyForCrystals (LI.price)) {

				buyPriceLabel.text = LI.price.ToString ();

				// Clearing first removes any earlier item's handler, so only one Unlock
				// subscription exists at a time.
				ClearLockItem ();
				SetLockItem (LI);

				OpenBuyDialog ();

			} else {
				OpenNoCrystalsDialog ();
			}
		}

		public void OpenBuyDialog ()
		{
			buyDialogUI.SetActive (true);
		}

		public void CloseBuyDialog()
		{
			ClearLockItem ();

			buyDialogUI.SetActive(false);
		}

		/// <summary>
		/// Order matters: the price and the event are read from currentLI before CloseBuyDialog
		/// unsubscribes it and sets it to null.
		/// </summary>
		public void BuyDialogYes()
		{
			if (ccd)
			{
				ccd.AddCustomCurrency (-currentLI.price);
			}

			currentLI.Unlock();

			if (Analytics.Instance)
			{
				Analytics.Instance.AddLog(currentLI.analitycsEvent);
			}

			CloseBuyDialog ();
		} 

		public void OpenNoCrystalsDialog()
		{
			noCrystalsDialogUI.SetActive (true);
		}

		public void CloseNoCrystalsDialog()
		{
			noCrystalsDialogUI.SetActive (false);
		}

		public bool SpinRoulette(int spinPrice)
		{
			// Returns whether the spin was paid for; with a price of 50 and a balance of 30 it
			// returns false and deducts nothing.
			if (ccd && CanBuyForCrystals (spinPrice)) {
				
				ccd.AddCustomCurrency (-spinPrice);

				return true;
			}

			return false;
		}
	}
} // Pet Namespace
