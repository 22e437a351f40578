using UnityEngine;

using UnityEngine.UI;

public enum Amaze_SelectItem_Type
{
	Balls
}

public class Amaze_SelectItem : MonoBehaviour
{
	public Amaze_SelectItem_Type type;
	public int itemIndex;

	[Header("UI")]
	public UISprite spriteSelected;
	public UILabel label;

	void OnClick ()
	{
		// Items whose GameObject name contains "Off" ignore clicks.
		if (!gameObject.name.Contains ("Off")) 
		{
			Amaze_Shop.Instance.SelectItem (type, itemIndex, false);
		}
	}

	public void SetIsSelected(bool isSelected)
	{
		spriteSelected.gameObject.SetActive (isSelected);
	}
}
