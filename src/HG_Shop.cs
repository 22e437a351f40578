/*
 * Runs the item shop: one HG_Shop_Info per category, each holding selectable items. On Start,
 * every category restores its saved item index and applies it through SelectItem, which pushes the
 * choice to the glasses, the water colours or the line colour. Opening the shop pauses time,
 * remembers whether the controller was running and drawing was on, and then stops both. Closing
 * restores them. OpenShop shows one category, saves which one was last used and resets the scroll
 * view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HG_Shop : MonoBehaviour
{
    public static HG_Shop Instance;

    [Header("Shop")]
    public GameObject shopContainer;
    public UIScrollView shopScrollView;

    [Header("Shop Infos")]
    public HG_Shop_Info[] shopsInfos;

    /// <summary>
    /// These start true, so the ShopSetActive(false) call in Start sets the controller's isStart
    /// and drawing to on.
    /// </summary>
    bool isActiveController = true;
    bool isActiveDraw = true;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    { 
        Init();
        ShopSetActive(false);
    }

    void Init() // Инит магазина
    {
        // Array position is cast to the item type, so shopsInfos must be ordered to match
        // HG_SelectItem_Type.
        for (int i = 0; i < shopsInfos.Length; i++)
            shopsInfos[i].Init((HG_SelectItem_Type)i);
    }

    [ContextMenu("FixSHopItems")]
    public void FixSHopItems()
    {
        for (int i = 0; i < shopsInfos.Length; i++)
        {
            for (int j = 0; j < shopsInfos[i].items.Length; j++)
            {
                // Renumbers items by their array position and names them "HG_" plus the type name,
                // "_" and the index, since SelectItem and the saved index both rely on itemIndex
                // matching the position.
                shopsInfos[i].items[j].itemIndex = j;
                shopsInfos[i].items[j].gameObject.name = "HG_" + (HG_SelectItem_Type)i + "_" + j;
            }
        }
    }

    public void SelectItem(HG_SelectItem _item)
    {
        // The setter saves the index and moves the selection highlight before the choice is
        // applied below.
        shopsInfos[(int)_item.itemType].currentItemNum = _item.itemIndex; 
        switch (_item.itemType)
        {
            case HG_SelectItem_Type.GlassSkin:
                HG_Controller.Instance.glass.SetSkin(_item.itemIndex); // выставить скин  
                HG_Controller.Instance.glass2.SetSkin(_item.itemIndex); // выставить скин 
                // The controller type doubles as the jar sprite index, and only the Neon type
                // fades the jar in.
                HG_Controller.Instance.glass.SetJar((int)_item.hg_Controller_Type, _item.hg_Controller_Type == HG_Controller_Type.Neon); // выставить пробирку   
                HG_Controller.Instance.glass2.SetJar((int)_item.hg_Controller_Type, _item.hg_Controller_Type == HG_Controller_Type.Neon); // выставить пробирку 
                HG_Controller.Instance.SetType(_item.hg_Controller_Type); // выставить тип (строительство или неон)
                break;
            case HG_SelectItem_Type.ColorDrop:
                HG_WaterController.Instance.SetColor(_item); // выставить цвета
                break;
            case HG_SelectItem_Type.ColorLine:
                HG_Draw.Instance.SetColor(_item.itemIndex); // выставить цвет
                break;
        }
    }

    public void BtnOpenShop()
    {
        ShopSetActive(true); // открыть магазин
        OpenShop(PlayerPrefs.GetInt("HG_Shop_LastShopIndex", 0)); // выбираем последнее выбраный магазин
    }

    public void OpenShop(int _index)
    {
        for (int i = 0; i < shopsInfos.Length; i++)
            shopsInfos[i].ShopSetActive(false); // закрыть все других магазинов

        shopsInfos[_index].ShopSetActive(true); // открыть нужный магазин
        PlayerPrefs.SetInt("HG_Shop_LastShopIndex", _index); // сохранить магазин
        ResetScrollView();
        // The scroll view is reset now and again at the end of the frame; WaitForEndOfFrame still
        // completes while timeScale is 0.
        StartCoroutine(ResetScrollView_Cor());
    }

    public void ShopSetActive(bool _active)
    {
        shopContainer.SetActive(_active); // контейнер с магазином 

        Time.timeScale = _active ? 0f : 1f; // таймскейл 

        if (_active)
        {
            // State is captured on every open, so opening twice without closing would record the
            // already-stopped values and a close would leave the controller and drawing off.
            isActiveController = HG_Controller.Instance.isStart;
            isActiveDraw = HG_Draw.Instance.isDrawEnabled;
            HG_Controller.Instance.isStart = false;
            HG_Draw.Instance.DrawSetEnable(false);
        }
        else
        { 
            HG_Controller.Instance.isStart = isActiveController;
            HG_Draw.Instance.DrawSetEnable(isActiveDraw);
        }
    }

    public void OpenShop()
    {
        ShopSetActive(true); // открыть магазин
    }

    public void CloseShop()
    {
        ShopSetActive(false); // Закрыть магазин
    }

    private void ResetScrollView()
    {
        if (shopScrollView != null)
            shopScrollView.ResetPosition();
    }

    private IEnumerator ResetScrollView_Cor()
    {
        yield return new WaitForEndOfFrame();
        ResetScrollView();
    }

    public void OpenShop_GlassSkin()
    {
        OpenShop(0); // Открыть магазин со скинами пробирок
    }

    public void OpenShop_ColorDrop()
    {
        OpenShop(1); // Открыть магазин с цветами капель
    }

    public void OpenShop_ColorLine()
    {
        OpenShop(2); // Открыть магазин с цветом линий
    }
}

[System.Serializable]
public class HG_Shop_Info
{
    public string name;
    public GameObject objectShop;
    public Tab tab;

    HG_SelectItem_Type type;
    public HG_SelectItem[] items;
    int __currentItemNum;

    public int currentItemNum
    {
        get { return __currentItemNum; }
        set
        {
            __currentItemNum = value;
            PlayerPrefs.SetInt("HG_Shop_" + name + "_CurrentItemNum", __currentItemNum);
            UpdateSelectedItem();
        }
    } 

    public void Init(HG_SelectItem_Type _type)
    {
        type = _type;

        currentItemNum = PlayerPrefs.GetInt("HG_Shop_" + name + "_CurrentItemNum", 0);
        // Applies the restored item at once, so the saved selection takes effect on startup and
        // not just on the next purchase.
        HG_Shop.Instance.SelectItem(items[currentItemNum]);
    }

    public void UpdateSelectedItem()
    {
        for (int i = 0; i < items.Length; i++)
            items[i].SetIsSelected(false);

        // Every item is unhighlighted first; an index outside the array leaves none selected.
        if (currentItemNum < items.Length)
            items[currentItemNum].SetIsSelected(true);
    }

    public void ShopSetActive(bool _active)
    {
        objectShop.SetActive(_active);
        tab.TabSetActive(_active);
    }
}
