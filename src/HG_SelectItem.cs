using UnityEngine;

/// <summary>
/// A shop item; a click selects it through HG_Shop.SelectItem.
/// </summary>
public class HG_SelectItem : MonoBehaviour
{
    [Header("Item Type")]
    public HG_SelectItem_Type itemType;
    public HG_Controller_Type hg_Controller_Type;

    [Header("Settings")]
    public int itemIndex;

    [Header("Is Select Item Sprite")]
    public GameObject selectedObj;

    public void SetIsSelected(bool _isSelected)
    {
        selectedObj.SetActive(_isSelected);
    }

    void OnClick()
    {
        HG_Shop.Instance.SelectItem(this);
    }
}
