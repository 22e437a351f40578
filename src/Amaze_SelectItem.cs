/*
 * A shop entry for a ball item. Each time it is enabled, it works out whether the item is locked
 * by comparing the main controller's current level with unlockValue, and it tints the ball sprite
 * to match. A click on an object whose name does not contain "Off" forwards the item's type and
 * index to Amaze_Shop, but only when the item is unlocked.
 */
using UnityEngine;

public class Amaze_SelectItem : MonoBehaviour
{
    [Header("Item Type")]
    public Amaze_SelectItem_Type itemType;

    [Header("Settings")]
    public int itemIndex;
    public Color color;

    [Header("UI")]
    public Color colorUnlocked;
    public Color colorLocked;
    public UI2DSprite spriteBall;

    [Header("Unlock Settings")]
    public Amaze_SelectItem_LockType type;
    public float unlockValue;
    /// <summary>
    /// Computed only in OnEnable, so it stays stale until the object is enabled again.
    /// </summary>
    private bool isLocked;

    [Header("Is Select Item Sprite")]
    public GameObject selectedObj;
    public UISprite spriteSelected;
    public UILabel label;

    public void SetIsSelected(bool _isSelected)
    {
        if (selectedObj != null)
            selectedObj.SetActive(_isSelected);
        if (spriteSelected != null)
            spriteSelected.gameObject.SetActive(_isSelected);
    }

    void OnClick()
    {
        // Objects whose name contains "Off" ignore clicks.
        if (!gameObject.name.Contains("Off"))
        {
            SelectThis();
        }
    }

    public void SelectThis()
    {
        if (isLocked == false)
        {
            Amaze_Shop.Instance.SelectItem(itemType, itemIndex, false);
        }
        else
        {
            ShowLockText();
        }
    }

    private void OnEnable()
    {
        isLocked = CheckIsLock();
        spriteBall.color = isLocked ? colorLocked : colorUnlocked;
    }

    /// <summary>
    /// LevelReached items are locked while the current level is below unlockValue. Example: with
    /// unlockValue 5, levels 1 to 4 are locked. None and unlisted types are never locked.
    /// </summary>
    bool CheckIsLock()
    {
        switch (type)
        {
            case Amaze_SelectItem_LockType.None:            
                break;

            case Amaze_SelectItem_LockType.LevelReached:            
                return Amaze.Amaze_MainController.Instance.currentLevel < unlockValue;
        }



        return false;
    }

    public void ShowLockText()
    { 
        switch (type)
        {
            case Amaze_SelectItem_LockType.None:
                
                break;

            case Amaze_SelectItem_LockType.LevelReached:
                
                break;
        }
    }
}
