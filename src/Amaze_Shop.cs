/*
 * Runs the shop screen as a singleton. Each Amaze_Shop_Info entry is one tab, and its array index
 * doubles as its Amaze_SelectItem_Type value. Start restores each tab's saved selection, which
 * calls back into SelectItem to apply the ball setting, and then hides the shop. Opening the shop
 * shows one tab, remembers it in PlayerPrefs, pauses time and hides the ball; closing it restores
 * time and the ball.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Amaze;

public class Amaze_Shop : MonoBehaviour
{
	/// <summary>
	/// Set in Awake so that Amaze_Shop_Info.Init, which runs from Start, can reach it.
	/// </summary>
	public static Amaze_Shop Instance;

	[Header("Shop")]
	public GameObject shopContainer;
	public UIScrollView shopScrollView;

	[Header("Shop Infos")]
	public Amaze_Shop_Info[] shopsInfos;

	private void Awake ()
	{
		Instance = this;
	}

	void Start ()
	{
		Init();

		ShopSetActive (false);
	}

	void Init()
	{
		for (int i = 0; i < shopsInfos.Length; i++)
		{
			// The cast relies on the order of shopsInfos matching the order of the enum values.
			shopsInfos [i].Init ((Amaze_SelectItem_Type)i);
		}
	}

	/// <summary>
	/// Editor menu action that renumbers each tab's items by their position. Each item is renamed
	/// from its tab's enum name and its index, so item 2 of a tab ends in "_2".
	/// </summary>
	[ContextMenu("FixSHopItems")]
	public void FixSHopItems()
	{
		for (int i = 0; i < shopsInfos.Length; i++) 
		{
			Amaze_Shop_Info shopInfo = shopsInfos [i];

			for (int j = 0; j < shopInfo.items.Length; j++) 
			{
				Amaze_SelectItem si = shopInfo.items [j];

				si.itemIndex = j;
				si.gameObject.name = "Amaze_" + (Amaze_SelectItem_Type)i + "_" + j;
			}
		}
	}

	public void SelectItem(Amaze_SelectItem_Type type, int index, bool isStartInit)
	{
		// The property setter also saves the index and refreshes the tab's highlight.
		shopsInfos [(int)type].currentItemNum = index;

		if (type == Amaze_SelectItem_Type.Balls) 
		{
			Amaze_MainController.Instance.ballSettings.SetCurIndexSetting (index);

			// The live ball and the level colours are refreshed only for selections made after
			// startup, not for the restore done at startup.
			if (!isStartInit) 
			{
				Amaze_MainController.Instance.ball.UpdateBallSetting ();
                Amaze_MainController.Instance.levelController.UpdateColors(false);
            }
		} 
	}

	public void BtnOpenShop()
	{
		ShopSetActive (true);

		// Reopens the last tab shown, or tab 0 the first time.
		OpenShop (PlayerPrefs.GetInt("Amaze_Shop_LastShopIndex", 0));
	}

	public void OpenShop(int _index)
	{
		for (int i = 0; i < shopsInfos.Length; i++) 
		{
			shopsInfos [i].ShopSetActive (false);
		}

		shopsInfos [_index].ShopSetActive (true);

		PlayerPrefs.SetInt ("Amaze_Shop_LastShopIndex", _index);

		// The scroll view is reset now and once more at the end of the frame, after the newly
		// activated tab has been drawn. WaitForEndOfFrame still runs while timeScale is 0.
		ResetScrollView ();
		StartCoroutine (ResetScrollView_Cor ());
	}

	public void ShopSetActive(bool _active)
	{
		shopContainer.SetActive (_active);

		// A timeScale of 0 pauses time-scaled game updates while the shop is open.
		Time.timeScale = (_active) ? (0) : (1);

		if (_active) {
			Amaze_MainController.Instance.isStart = false;

			Amaze_MainController.Instance.ball.gameObject.SetActive (false);
			Amaze_MainController.Instance.ball.soundMove.Pause();
        }
        else {
			// A won level stays over until the next one starts.
			Amaze_MainController.Instance.isStart = !Amaze_MainController.Instance.gameOverWindowWin.activeSelf;

			Amaze_MainController.Instance.ball.gameObject.SetActive (true);
		}
	}

	public void OpenShop()
	{
		ShopSetActive (true);
	}

	public void CloseShop()
	{
		ShopSetActive (false);
	}

	void ResetScrollView()
	{
		if (shopScrollView != null)
		{
			shopScrollView.ResetPosition ();
		}
	}

	IEnumerator ResetScrollView_Cor()
	{
		yield return new WaitForEndOfFrame ();

		ResetScrollView ();
	}

	public void OpenShop_Balls()
	{
		OpenShop (0);
	}
}

[System.Serializable]
public class Amaze_Shop_Info
{
	public string name;

	public GameObject objectShop;

    private Amaze_SelectItem_Type type;
    public Amaze_SelectItem[] items;

    /// <summary>
    /// Holds -1 until Init assigns the saved value.
    /// </summary>
    private int __currentItemNum = -1;
    public int currentItemNum {
        set {
            __currentItemNum = value;
            // The key is built from the tab name; for example, a tab named "Balls" uses
            // "Amaze_Shop_Balls_CurrentItemNum". Tabs with the same name would share a key.
            PlayerPrefs.SetInt("Amaze_Shop_" + name + "_CurrentItemNum", __currentItemNum);

            UpdateSelectedItem();
        }
        get {
            return __currentItemNum;
        }
    }

    public void Init (Amaze_SelectItem_Type _type)
    {
        type = _type;

        // The setter saves and highlights here, then SelectItem sets the same value again with
        // isStartInit true.
        currentItemNum = PlayerPrefs.GetInt("Amaze_Shop_" + name + "_CurrentItemNum", 0);

        Amaze_Shop.Instance.SelectItem(type, currentItemNum, true);
    }

    public void UpdateSelectedItem()
    {
        for (int i = 0; i < items.Length; i++)
        {
            items [i].SetIsSelected (false);
        }

        // An index at or past the end of items leaves no item highlighted.
        if (currentItemNum < items.Length) {
            items [currentItemNum].SetIsSelected (true);
        }
    }

    public void ShopSetActive(bool _active)
    {
		objectShop.SetActive (_active);
    }
}
