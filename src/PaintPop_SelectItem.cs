/*
 * One shop entry that selects its item through PaintPop_Shop when unlocked. The entry recomputes
 * its lock state on each enable and tints its ball sprite to match.
 */
using UnityEngine;

public class PaintPop_SelectItem : MonoBehaviour {
    [Header("Item Type")]
    public PaintPop_SelectItem_Type itemType;

    [Header("Settings")]
    public int itemIndex;
    public Color color;

    [Header("UI")]
    public Color colorUnlocked;
    public Color colorLocked;
    public UI2DSprite spriteBall;

    [Header("Unlock Settings")]
    public PaintPop_SelectItem_LockType type;
    /// <summary>
    /// Recomputed only in OnEnable, so a newly reached level takes effect the next time the entry
    /// is enabled.
    /// </summary>
    bool isLocked;
    public float unlockValue;

    [Header("Is Select Item Sprite")]
    public GameObject selectedObj;

    public void SetIsSelected(bool _isSelected) {
        selectedObj.SetActive(_isSelected);
    }

    public void SelectThis() {
        if (!isLocked) {
            // Selection runs before closing, so the item is applied and saved before CloseShop
            // restores timeScale.
            PaintPop_Shop.Instance.SelectItem(itemType, itemIndex);
            PaintPop_Shop.Instance.CloseShop();
        }
        else {
            ShowLockText();
        }
    }

    private void OnEnable() {
        isLocked = CheckIsLock();

        spriteBall.color = (isLocked) ? colorLocked : colorUnlocked;
    }

    /// <summary>
    /// LevelReached locks the entry while currentLevel is below unlockValue, so an unlockValue of 5
    /// unlocks it at level 5; None never locks.
    /// </summary>
    private bool CheckIsLock() {
        switch (type) {
            case PaintPop_SelectItem_LockType.None:
                break;
            case PaintPop_SelectItem_LockType.LevelReached:
                return PaintPop_Controller.Instance.currentLevel < unlockValue;
        }
        return false;
    }

    public void ShowLockText() {
        switch (type) {
            case PaintPop_SelectItem_LockType.None:
                break;
            case PaintPop_SelectItem_LockType.LevelReached:
                break;
        }
    }
}
