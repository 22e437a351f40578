/*
 * Runs the shop screens, with one PaintPop_Shop_Info per item type. On Start each info restores
 * its saved selection from PlayerPrefs and applies it, and then the shop is hidden. Showing the
 * shop sets timeScale to 0 and hiding it sets timeScale back to 1. OpenShop by index shows only
 * that tab and saves it as the tab that BtnOpenShop reopens.
 */
using UnityEngine;

public class PaintPop_Shop : MonoBehaviour {
    public static PaintPop_Shop Instance;

    [Header("Shop")]
    public GameObject shopContainer;
    public UIScrollView shopScrollView;

    [Header("Shop Infos")]
    public PaintPop_Shop_Info[] shopsInfos;

    private void Awake() {
        Instance = this;
    }

    void Start() {
        Init();
        ShopSetActive(false);
    }

    /// <summary>
    /// Array position i is cast to the item type, so shopsInfos must be ordered like
    /// PaintPop_SelectItem_Type.
    /// </summary>
    private void Init() {
        for (int i = 0; i < shopsInfos.Length; i++) {
            shopsInfos[i].Init((PaintPop_SelectItem_Type)i);
        }
    }

    [ContextMenu("FixSHopItems")]
    public void FixSHopItems() {
        for (int i = 0; i < shopsInfos.Length; i++) {
            for (int j = 0; j < shopsInfos[i].items.Length; j++) {
                shopsInfos[i].items[j].itemIndex = j;
                shopsInfos[i].items[j].gameObject.name = "PaintPop_" + (PaintPop_SelectItem_Type)i + "_" + j;
            }
        }
    }

    public void SelectItem(PaintPop_SelectItem_Type type, int index) {
        // The property setter saves the index and refreshes the highlight before the type-specific
        // effect runs.
        shopsInfos[(int)type].currentItemNum = index;
        switch (type) {
            case PaintPop_SelectItem_Type.Ball:
                PaintPop_Controller.Instance.player.SetSlimeMaterial(index);
                break;
            case PaintPop_SelectItem_Type.Custom:
                break;
        }
    }

    //MENU BTNS
    public void BtnOpenShop() {
        OpenShop(PlayerPrefs.GetInt("PaintPop_Shop_LastShopIndex", 0));
    }
    //MENU BTNS
    public void OpenShop(int _index) {
        // Does nothing while the rainbow attack sound is playing.
        if (PaintPop_Controller.Instance.soundRainbowAttackActivated.isPlaying) {
            return;
        }

        OpenShop();
        for (int i = 0; i < shopsInfos.Length; i++) {
            shopsInfos[i].ShopSetActive(false);
        }
        // _index must be a valid position in shopsInfos.
        shopsInfos[_index].ShopSetActive(true);

        PlayerPrefs.SetInt("PaintPop_Shop_LastShopIndex", _index);

        ResetScrollView();
        // Resets the scroll view now and again once the frame ends; WaitForEndOfFrame still fires
        // while timeScale is 0.
        StartCoroutine(ResetScrollView_Cor());
    }

    public void ShopSetActive(bool _active) {
        shopContainer.SetActive(_active);
        Time.timeScale = (_active) ? 0f : 1f;
    }

    //OTHERS & MAIN BTNS
    public void OpenShop() {
        ShopSetActive(true);
    }

    //OTHERS & MAIN BTNS
    public void CloseShop() {
        ShopSetActive(false);
    }

    private void ResetScrollView() {
        if (shopScrollView != null) {
            shopScrollView.ResetPosition();
        }
    }

    private System.Collections.IEnumerator ResetScrollView_Cor() {
        yield return new WaitForEndOfFrame();
        ResetScrollView();
    }

    public void OpenShop_Balls() {
        OpenShop(0);
    }
}

[System.Serializable]
public class PaintPop_Shop_Info {
    public string name;

    public GameObject objectShop;

    PaintPop_SelectItem_Type type;

    public PaintPop_SelectItem[] items;

    int __currentItemNum;
    /// <summary>
    /// Each assignment is saved under a key built from name, so every tab needs a distinct name to
    /// keep its own selection.
    /// </summary>
    public int currentItemNum {
        get {
            return __currentItemNum;
        }
        set {
            __currentItemNum = value;
            PlayerPrefs.SetInt("PaintPop_Shop_" + name + "_CurrentItemNum", __currentItemNum);
            UpdateSelectedItem();
        }
    }

    public void Init(PaintPop_SelectItem_Type _type) {
        type = _type;
        // Restores the saved index (default 0); SelectItem then assigns the same index again and
        // applies it.
        currentItemNum = PlayerPrefs.GetInt("PaintPop_Shop_" + name + "_CurrentItemNum", 0);

        PaintPop_Shop.Instance.SelectItem(type, currentItemNum);
    }

    public void UpdateSelectedItem() {
        for (int i = 0; i < items.Length; i++) {
            items[i].SetIsSelected(false);
        }

        // A saved index beyond the items leaves nothing highlighted.
        if(currentItemNum < items.Length) {
            items[currentItemNum].SetIsSelected(true);
        }
    }

    public void ShopSetActive(bool _active) {
        objectShop.SetActive(_active);
    }
}
