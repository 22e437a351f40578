/*
 * Gates an item behind a lock of one of two kinds. A Simple lock needs a number of rewarded ads,
 * and a Shop lock needs a currency price. The unlocked flag is stored in PlayerPrefs as 1 or 0
 * under "lockitem_<itemIndex>", and the ads still owed are stored under
 * "lockitem_<itemIndex>_CountAds". InitLockItem reloads this state on enable and, when
 * useGlobalLock is set, after each rewarded video. The lock overlay is either the shared one in
 * RewardedVideoController or the item's own localLockUI.
 */
using UnityEngine;
using Pet;
using Firebase.Analytics;

public class LockItem : MonoBehaviour
{
    public TypeOfLock typeLock;
    public bool lockOnStart = false;
    public bool available = false;
    public int price = 100;
    public int itemIndex;
    public GameObject localLockUI;
    public RewardedVideoController RVC;
    [HideInInspector]
    public bool isInitialized = false;
    public UILabel priceLabel;

    [Header("UI")]
    public UI2DSprite iconTypeLock;
    public Sprite iconType_Simple;
    public Sprite iconType_Lock;
    
    [Header("Name")]
    public string categoryName;

    [Header("TypeLock Simple Settings")]
    public int currentCountAds;
    public int startCountAds = 1;
    public UILabel currentCountAdsLabelUI;

    public AnalitycsEvent analitycsEvent;

    public delegate void LockItemUnlock();
    /// <summary>
    /// Static event, raised by every item that becomes fully unlocked.
    /// </summary>
    public static event LockItemUnlock OnLockItemUnlock;

    public bool useGlobalLock = true;

    void OnEnable()
    {
        InitLockItem();
        if(useGlobalLock) AdMob.OnRewardedVideoShown += InitLockItem;
    }

    void OnDisable()
    {
        // Uses the RVC reference assigned in InitLockItem, which runs first in OnEnable.
        RVC.CloseLockUI(typeLock);
        RVC.ClearLockItem();
        if (useGlobalLock) AdMob.OnRewardedVideoShown -= InitLockItem;
    }

    public virtual void InitLockItem()
    {
        RVC = RewardedVideoController.Instance;
        available = PlayerPrefs.GetInt("lockitem_" + itemIndex, 0) == 1 ? true : false;
        // Debug mode treats every item as unlocked.
        if (RVC.debug)
        {
            available = true;
        }
        CreateAnalitycsEvent();
        if (isInitialized)
        {
            if(useGlobalLock)
            {
                RVC.SetLockItem(this);
            }
            
            if (lockOnStart && !available)
            {
                Lock();
            }
            else
            {
                Unlock();
            }
        }
        else
        {
            isInitialized = true;
            if (RVC.debug)
            {
                if (lockOnStart && !available)
                {
                    Lock();
                }
                else
                {
                    Unlock();
                }
            }
        }

        // A Simple lock shows the remaining ad counter and hides the price; a Shop lock shows the
        // price.
        if (typeLock == TypeOfLock.Simple)
        {
            priceLabel.transform.parent.gameObject.SetActive(false);
            UpdateCountAdsLabel();
        }
        else
        {
            priceLabel.transform.parent.gameObject.SetActive(true);
            priceLabel.text = price + string.Empty;
        }

        if (iconTypeLock != null)
        {
            iconTypeLock.sprite2D = typeLock == TypeOfLock.Simple ? iconType_Simple : iconType_Lock;
        }
    }

    void UpdateCountAdsLabel()
    {
       if(currentCountAdsLabelUI != null)
        {
            currentCountAds = PlayerPrefs.GetInt("lockitem_" + itemIndex + "_CountAds", startCountAds);

            // The counter is shown only while the item is locked and at least one ad is
            // configured.
            if (startCountAds >= 1 && !available)
            {
                currentCountAdsLabelUI.transform.parent.gameObject.SetActive(true);
                currentCountAdsLabelUI.text = currentCountAds + string.Empty;
            }
            else
            {
                currentCountAdsLabelUI.transform.parent.gameObject.SetActive(false);
            }
            
        }
    }

    private void CreateAnalitycsEvent()
    {
        string eventName = AnalitycsEventType.Buy.ToString();
        Parameter type = new Parameter("ShopType", typeLock.ToString());
        Parameter category;
        Parameter index = new Parameter("Index", itemIndex);
        Parameter priceParam = new Parameter("Price", price);
        analitycsEvent = new AnalitycsEvent(eventName);
        analitycsEvent.AddParameter(type);
        if (RVC != null)
        {
            category = new Parameter("Category", categoryName);
            analitycsEvent.AddParameter(category);
        }
        analitycsEvent.AddParameter(index);
        analitycsEvent.AddParameter(priceParam);
    }

    void UpdateLockUI(bool unlocked)
    {
        // The global path updates the shared lock UI for this lock type, and the local path
        // toggles this item's own overlay.
        if(useGlobalLock)
        {
            if (RVC != null)
            {
                RVC.UpdateLockUI(typeLock, unlocked);
            }
        }
        else
        {
            if (localLockUI != null)
            {
                // The local lock overlay is hidden once the item is unlocked.
                localLockUI.SetActive(!unlocked);
            }
            else
            {
                Debug.LogWarning("Item's local LockUI not found!");
            }
        }
       
    }

    /// <summary>
    /// The item registers itself with RVC before the dialog opens, so the dialog's result applies
    /// to this item. Lock types other than Simple and Shop open nothing.
    /// </summary>
    public virtual void ShowLockDialog()
    {
        if (RVC != null)
        {
            RVC.SetLockItem(this);
            if (typeLock == TypeOfLock.Simple)
            {
                RVC.ShowSimpleLockDialog();
            }
            else if (typeLock == TypeOfLock.Shop)
            {
                RVC.ShowShopLockDialog();
            }
        }
    }

    public void Unlock()
    {
        if (typeLock == TypeOfLock.Simple)
        {
            // Each call spends one ad. With startCountAds 3, the stored count goes 3→2 and then
            // 2→1, returning early each time, and on 1→0 the item unlocks.
            currentCountAds = currentCountAds - 1;
            PlayerPrefs.SetInt("lockitem_" + itemIndex + "_CountAds", currentCountAds);
            if (currentCountAds >= 1)
            {
                UpdateCountAdsLabel();
                return;
            }
            
        }
        available = true;
        PlayerPrefs.SetInt("lockitem_" + itemIndex, 1);
        UpdateLockUI(available);
        // Removes Unlock from the video event so later videos do not run it again.
        AdMob.OnRewardedVideoShown -= Unlock;
        if (OnLockItemUnlock != null)
        {
            OnLockItemUnlock();
        }
    }

    public void Lock()
    {
        available = false;
        PlayerPrefs.SetInt("lockitem_" + itemIndex, 0);
        UpdateLockUI(available);
    }

    public virtual void Buy()
    {
        if (RVC.CanBuy(price))
        {
            // The price is removed by adding its negative, and only after CanBuy has passed.
            RVC.AddCurrency(-price, true);
            Unlock();
        }
    }
}
