using UnityEngine;
using Pet;

/// <summary>
/// Holds the coin balance (saved under "RewardedVideoController_Coins") and hands lock items and
/// timed items over to the rewarded video: a lock item's Unlock runs after any shown video, a timed
/// item's OnVideoShown after the next one.
/// </summary>
public class RewardedVideoController : MonoBehaviour
{
    public static RewardedVideoController Instance;

    [Header("Debug: every lock item counts as unlocked")]
    public bool debug;

    [Header("Coins")]
    public int startCoins;
    public UILabel[] coinsLabelsUI;

    [Header("Reward Dialog")]
    public GameObject rewardDialogUI;
    public GameObject rewardFreeUI;
    public GameObject rewardVideoUI;

    [Header("Lock Dialogs")]
    public GameObject simpleLockDialogUI;
    public GameObject shopLockDialogUI;
    public UILabel shopLockPriceLabel;

    [Header("Lock UI")]
    public GameObject simpleLockUI;
    public GameObject shopLockUI;

    [Header("Sounds")]
    public AudioSource audioSource;
    public AudioClip denySound;

    [HideInInspector]
    public LockItem currentLockItem;
    [HideInInspector]
    public TimeBasedItem currentTimeBasedItem;

    private TypeOfReward currentRewardType;
    private int coins;

    void Awake()
    {
        Instance = this;
        coins = PlayerPrefs.GetInt("RewardedVideoController_Coins", startCoins);
    }

    void Start()
    {
        UpdateCoinsUI();
    }

    public void AddCurrency(int _amount, bool _updateUI = true)
    {
        coins += _amount;
        PlayerPrefs.SetInt("RewardedVideoController_Coins", coins);
        if (_updateUI)
        {
            UpdateCoinsUI();
        }
    }

    /// <summary>
    /// A price equal to the balance can be paid.
    /// </summary>
    public bool CanBuy(int _price)
    {
        return _price <= coins;
    }

    void UpdateCoinsUI()
    {
        foreach (UILabel label in coinsLabelsUI)
        {
            label.text = coins.ToString();
        }
    }

    #region Lock Items

    public void SetLockItem(LockItem _item)
    {
        // Only the latest item's Unlock is subscribed to the video event.
        ClearLockItem();
        currentLockItem = _item;
        AdMob.OnRewardedVideoShown += currentLockItem.Unlock;
    }

    public void ClearLockItem()
    {
        if (currentLockItem != null)
        {
            AdMob.OnRewardedVideoShown -= currentLockItem.Unlock;
            currentLockItem = null;
        }
    }

    public void ShowSimpleLockDialog()
    {
        simpleLockDialogUI.SetActive(true);
    }

    public void ShowShopLockDialog()
    {
        shopLockPriceLabel.text = currentLockItem.price.ToString();
        shopLockDialogUI.SetActive(true);
    }

    /// <summary>
    /// The simple dialog's yes shows a video, after which the item's Unlock runs.
    /// </summary>
    public void SimpleLockDialogYes()
    {
        ShowVideoBanner();
        simpleLockDialogUI.SetActive(false);
    }

    /// <summary>
    /// The shop dialog's yes buys the item with coins, or plays the deny sound when they are short.
    /// </summary>
    public void ShopLockDialogYes()
    {
        if (CanBuy(currentLockItem.price))
        {
            currentLockItem.Buy();
            if (Analytics.Instance)
            {
                Analytics.Instance.AddLog(currentLockItem.analitycsEvent);
            }
            shopLockDialogUI.SetActive(false);
        }
        else
        {
            PlayDeny();
        }
    }

    /// <summary>
    /// The lock UI of the item's type shows while the item is not unlocked.
    /// </summary>
    public void UpdateLockUI(TypeOfLock _type, bool _unlocked)
    {
        LockUI(_type).SetActive(!_unlocked);
    }

    public void CloseLockUI(TypeOfLock _type)
    {
        LockUI(_type).SetActive(false);
    }

    GameObject LockUI(TypeOfLock _type)
    {
        return _type == TypeOfLock.Simple ? simpleLockUI : shopLockUI;
    }

    #endregion

    #region Time Based Items

    public void SetTimeBasedItem(TimeBasedItem _item, bool _subscribe)
    {
        if (currentTimeBasedItem != null)
        {
            AdMob.OnRewardedVideoShown_Clear -= currentTimeBasedItem.OnVideoShown;
        }
        AdMob.OnRewardedVideoShown_Clear -= LogTimeBasedItem;

        currentTimeBasedItem = _item;
        if (_subscribe)
        {
            AdMob.OnRewardedVideoShown_Clear += currentTimeBasedItem.OnVideoShown;
            AdMob.OnRewardedVideoShown_Clear += LogTimeBasedItem;
        }
    }

    /// <summary>
    /// With _hideDialog the dialog stays closed and the item waits for RewardDialogYes.
    /// </summary>
    public void ShowRewardDialog(TypeOfReward _rewardType, bool _hideDialog)
    {
        currentRewardType = _rewardType;
        if (!_hideDialog)
        {
            rewardFreeUI.SetActive(_rewardType == TypeOfReward.Free);
            rewardVideoUI.SetActive(_rewardType == TypeOfReward.Video);
            rewardDialogUI.SetActive(true);
        }
    }

    /// <summary>
    /// A free reward pays at once; a video reward pays after the video is shown.
    /// </summary>
    public void RewardDialogYes(bool _closeDialog)
    {
        if (_closeDialog)
        {
            rewardDialogUI.SetActive(false);
        }
        if (currentTimeBasedItem == null)
        {
            return;
        }

        if (currentRewardType == TypeOfReward.Free)
        {
            AdMob.OnRewardedVideoShown_Clear -= currentTimeBasedItem.OnVideoShown;
            currentTimeBasedItem.OnVideoShown();
            LogTimeBasedItem();
        }
        else
        {
            ShowVideoBanner();
        }
    }

    void LogTimeBasedItem()
    {
        AdMob.OnRewardedVideoShown_Clear -= LogTimeBasedItem;
        if (Analytics.Instance && currentTimeBasedItem != null && currentTimeBasedItem.analitycsEvent != null)
        {
            Analytics.Instance.AddLog(currentTimeBasedItem.analitycsEvent);
        }
    }

    #endregion

    void ShowVideoBanner()
    {
        if (AdMob.Instance)
        {
            AdMob.Instance.ShowVideoBanner();
        }
        else
        {
            Debug.Log("Video Show");
        }
    }

    public void PlayDeny()
    {
        PlaySound(denySound);
    }

    public void PlaySound(AudioClip _clip)
    {
        if (audioSource != null && _clip != null)
        {
            audioSource.PlayOneShot(_clip);
        }
    }
}
