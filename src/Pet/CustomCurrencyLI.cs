/*
 * Lock item that can be priced in money or in crystals. On Start it takes its icon sprite from
 * CustomCurrencyController and shows or hides the icon. When the lock dialog is requested, money
 * items go to RVC's simple or shop dialog according to their lock type, and crystal items go to
 * the controller's buy dialog.
 */
using UnityEngine;

namespace Pet
{
	public class CustomCurrencyLI : LockItem
	{
		public CurrencyType currencyType;

		public UI2DSprite currencyIcon;

		private CustomCurrencyController ccc;

		public bool useCurrecnyIcon = true;

		void Start()
		{
			InitLockItem ();
		}

		public override void InitLockItem()
		{
			base.InitLockItem ();

			ccc = CustomCurrencyController.Instance;

			if (currencyIcon == null)
            {
				// Falls back to a fixed child path when no icon was assigned in the inspector.
				currencyIcon = transform.Find ("cc_LockUI/cc_CurrencyContainer/cc_CurrencyIcon").GetComponent<UI2DSprite>();
			}

			if (currencyIcon)
            {
				if (currencyType == CurrencyType.Money) {
					currencyIcon.sprite2D = ccc.defaultCurrencyIconSprite;

				} else if (currencyType == CurrencyType.Crystals) {
					currencyIcon.sprite2D = ccc.customCurrencyIconSprite;
				}
			}


            if (currencyIcon)
            {
                // The sprite is still set even when useCurrecnyIcon hides the icon.
                if (useCurrecnyIcon == false) {
                    currencyIcon.gameObject.SetActive(false);
                }
                else {
                    currencyIcon.gameObject.SetActive(true);
                }
            }

		}

		public override void ShowLockDialog()
		{
			if (currencyType == CurrencyType.Money)
			{
				if (RVC != null)
				{
					// RVC is given this item before its dialog opens, so the dialog acts on this
					// item.
					RVC.SetLockItem (this);

					if (typeLock == TypeOfLock.Simple) 
					{
						RVC.ShowSimpleLockDialog ();

					} 
					else if (typeLock == TypeOfLock.Shop) 
					{
						RVC.ShowShopLockDialog ();
					}
				}

			} else if (currencyType == CurrencyType.Crystals)
			{
				if (ccc != null)
				{
					ccc.ShowBuyDialog (this);
				}
			}
		}
	}
} // Pet Namespace
