using UnityEngine;

public class HG_SelectItem : MonoBehaviour
{
    public HG_SelectItem_Type itemType;
    public int itemIndex;
    public HG_Controller_Type hg_Controller_Type;

    public void SetIsSelected(bool _isSelected) { }
}
