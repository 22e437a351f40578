/*
 * A shop entry for a ball model or a road color scheme. Its lock state and sprite color are
 * recomputed each time it is enabled. Selecting an unlocked entry stores it as the controller's
 * current ball or road choice, applies the model or road, and closes the shops. A locked entry
 * calls ShowLockText instead.
 */
using UnityEngine;

public class SlimeRoad_SelectItem : MonoBehaviour {
    [Header("Item Type")]
    public SlimeRoad_SelectItem_Type itemType;
    public SlimeRoad_ColorSettings_Type slimeRoad_ColorSettings_Type;

    [Header("For Roads")]
    public int targetModelIndex;
    public Material neonRingMaterial;

    [Header("Settings")]
    public int itemIndex = 0;
    public Color color;

    [Header("UI")]
    public Color colorUnlocked;
    public Color colorLocked;
    public UI2DSprite spriteBall;

    [Header("Unlock Settings")]
    public SlimeRoad_SelectItem_LockType type;
    bool isLocked = false;
    public float unlockValue;

    public void SelectThis() {
        if (!isLocked) {
            switch (itemType) {
                case SlimeRoad_SelectItem_Type.Ball:
                    SlimeRoad_Controller.Instance.currentSelectItem_Ball = this;
                    SlimeRoad_Ball.Instance.ChangeModel(itemIndex);
                    break;
                case SlimeRoad_SelectItem_Type.Road:
                    SlimeRoad_Controller.Instance.currentSelectItem_Road = this;
                    SlimeRoad_ColorSettings.Instance.ChangeRoad(this);
                    break;
            }
            SlimeRoad_Controller.Instance.CloseShops();
        } else {
            ShowLockText();
        }
    }

    /// <summary>
    /// Lock state is recomputed each time the entry is enabled, so a level reached since it was
    /// last shown unlocks it.
    /// </summary>
    private void OnEnable() {
        isLocked = CheckIsLock();
        spriteBall.color = isLocked ? colorLocked : colorUnlocked;
    }

    /// <summary>
    /// LevelReached stays locked until the current level reaches unlockValue; a level of 5 with
    /// unlockValue 5 is unlocked. Any other lock type counts as unlocked.
    /// </summary>
    bool CheckIsLock() {
        switch (type) {
            case SlimeRoad_SelectItem_LockType.None:
                return false;
            case SlimeRoad_SelectItem_LockType.LevelReached:
                if (SlimeRoad_Controller.Instance.currentLevel >= unlockValue) return false;
                else return true;
        }
        return false;
    }

    public void ShowLockText() {
        switch (type) {
            case SlimeRoad_SelectItem_LockType.None:
                
                break;
            case SlimeRoad_SelectItem_LockType.LevelReached:

                break;
        }
    }
}
