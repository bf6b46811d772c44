/*
 * A list cell for one gear item, set up in one of four modes: an owned gear (init with a
 * GearItem), a catalog entry (init with GearItemData, or initDictionary), an inventory-expansion
 * button, or an empty dummy slot. Each setup fills the item fields, picks which root object is
 * visible through ShowRoot, and renames the GameObject. On a click, OnItemClick sends the cell to
 * onClick or, when no listener is set, to the target panel. Equip-mark state comes from
 * GameItemManager and is refreshed after an owned-gear init.
 */
using System;
using UnityEngine;
using Evdebex.GameItem;

public class UIGearListItem : MonoBehaviour
{
  [SerializeField]
  private UITexture icon = null;
  [SerializeField]
  private UIGearOverlayMark overlay = null;
  [SerializeField]
  private GameObject selectmark = null;
  [SerializeField]
  private UIGearSlotData _uiGearData = null;
  [SerializeField]
  private GameObject _gearRoot = null;
  [SerializeField]
  private GameObject _dummyRoot = null;
  [SerializeField]
  private GameObject _inventroyRoot = null;  
  [SerializeField]
  private UILabel _inventoryPrice = null;
  [SerializeField]
  private GameObject _equipMark = null;

  // 카탈로그에서 쓰이는 딕셔너리
  private GearItemData dicGearItem = null;

  // 가방에서 쓰이는 기어
  private GearItem curGear = null;

  private GameObject targetPanelObject = null;

  private bool isPurchased = false;

  private GameObject AchiCompleteEffect = null;
  private GameObject lockImage = null;

  UIRecyclingDragScrollView _dragScrollView;

  public Action<UIGearListItem> onClick;

  /// <summary>
  /// Null in catalog, expansion and dummy modes, since only the owned-gear init assigns curGear.
  /// </summary>
  public GearItem currentGearItem
  {
    get { return curGear; }
  }

  public GearItemData currentGearItemData
  {
    get { return dicGearItem; }
  }

  /// <summary>
  /// Reads false when no equip-mark object is assigned; setting it then has no effect.
  /// </summary>
  public bool showEquipMark
  {
    get { return _equipMark != null ? _equipMark.activeSelf : false; }
    set { if (_equipMark != null) _equipMark.SetActive(value); }
  }
	
  /// <summary>
  /// 기어를 보유하고 있을 때 해당 기어의 레어테그에 따른 프리팹 이름 리턴 (가방 정렬됨) 
  /// </summary>
  static public string GetNameFromItem(Evdebex.GameItem.GearItem item)
  {
    var itemData = GameItemTable.Instance.GetItemData(item.id) as Evdebex.GameItem.GearItemData;
    if (itemData != null)
    {
      // Subtracting from 100 makes ordinal name order put higher rarity, then higher level, first:
      // rarity 3, level 5, id 1234 gives "97_95_1234".
      return string.Format("{0:00}_{1:00}_{2}", 100 - itemData.rarity, 100 - item.level, item.id);
    }
    else
    {
      // Without table data the rarity part is dropped, so the name is level then id.
      return string.Format("{0:00}_{1}", 100 - item.level, item.id);
    }
  }

  /// <summary>
  /// 기어를 보유하고 있지 않을 때 해당 기어의 레어테그에 따른 프리팹 이름 리턴 (가방 정렬됨) 
  /// </summary>
  static public string GetNameFromItem(Evdebex.GameItem.GearItemData itemData)
  {
    // Rarity 2 and itemID 55 give "102_55".
    return string.Format("{0}_{1}", 100 + itemData.rarity, itemData.itemID);
  }

  public GearItem Item
  {
    get { return curGear; }
  }

  public void init(Evdebex.GameItem.GearItem item, GameObject target
      , bool isShowNotOwn
      , decimal addRate = 0, bool bRefreshEquipMark = true)
  {
    GearItemData gearItemData = GameItemTable.Instance.GetItemData(item.id) as GearItemData;
    // Unknown ids leave every field and the visible root as they were.
    if (gearItemData == null) return;
    dicGearItem = gearItemData;

    ShowRoot(_gearRoot);

    curGear = item;
    targetPanelObject = target;
    name = GetNameFromItem(item);

    // Passing false skips both the overlay setup and the equip-mark refresh.
    if (bRefreshEquipMark)
    {
      overlay.Init(item, addRate, false);
    }

    InitGloveData(gearItemData, item);

    SetSelectMark(false);

    if (bRefreshEquipMark)
    {
      RefreshEquipMark();
    }
  }

  public void init(Evdebex.GameItem.GearItem item, GameObject target, Action<UIGearListItem> click_listener, decimal addRate = 0)
  {
    // The listener is assigned after the base init, so it replaces whatever onClick held before.
    init(item, target, true, addRate);
    this.onClick = click_listener;
  }

  public void init(Evdebex.GameItem.GearItemData itemData)
  {
    if (itemData == null) return;
    dicGearItem = itemData;

    ShowRoot(_gearRoot);

    InitGearData(itemData);

    SetSelectMark(false);
  }
  public void initForInventoryExpansion(int price, Action<UIGearListItem> click_listener)
  {
    name = "Expansion";
    onClick = click_listener;

    // Clearing curGear and targetPanelObject means a click reaches only onClick and skips the
    // hand-gear animation.
    curGear = null;
    
    ShowRoot(_inventroyRoot);    
    _inventoryPrice.text = price.ToString();

    targetPanelObject = null;
  }

  public void initForDummySlot()
  {
    name = "GearListItem(Clone)";
    // With no listener and no target panel, a click on this slot only reaches the overlay, if one
    // is assigned.
    onClick = null;

    curGear = null;

    ShowRoot(_dummyRoot);

    selectmark.SetActive(false);

    targetPanelObject = null;
  }

  private void ShowRoot(GameObject showObj)
  {
    if (_dummyRoot != null)   _dummyRoot.SetActive(_dummyRoot == showObj);

    if (_gearRoot != null) _gearRoot.SetActive(_gearRoot == showObj);

    // The equip mark follows the gear root here; RefreshEquipMark can hide it again afterwards.
    if (_equipMark != null) _equipMark.SetActive(_gearRoot == showObj);

    if (_inventroyRoot != null) _inventroyRoot.SetActive(_inventroyRoot == showObj);
  }

  public void SetDragScrollView()
  {
    // Repeated calls reuse the cached component; otherwise an existing one is found before a new
    // one is added.
    if (_dragScrollView != null) return;
    
    _dragScrollView = gameObject.GetComponent<UIRecyclingDragScrollView>();
    if( _dragScrollView == null )
    {
      _dragScrollView = gameObject.AddComponent<UIRecyclingDragScrollView>();
    }
  }

  public void initDictionary(GearItemData item, GameObject target)
  {
    dicGearItem = item;
    targetPanelObject = target;
    name = GetNameFromItem(item);

    overlay.Init(null, 1, false);
    InitGearData(item);

    // ShowRoot is not called here, so the gear root and equip mark keep their current state.
    if (_dummyRoot != null) _dummyRoot.SetActive(false);
    if (_inventroyRoot != null) _inventroyRoot.SetActive(false);

    SetSelectMark(false);
  }


  private void InitGloveData(GearItemData itemData, GearItem item)
  {
    if (_uiGearData != null)
    {
      _uiGearData.Init(itemData, item);
    }
  }

  private void InitGearData(GearItemData itemData)
  {
    if (_uiGearData == null) return;

    _uiGearData.Init(itemData, null);
  }

  public void SetSelectMark(bool active)
  {
    if (selectmark != null)
    {
      selectmark.SetActive(active);
    }
  }


  private void OnItemClick()
  {
    if (overlay != null)
    {
      overlay.ClickItem();
    }

    if (onClick != null)
    {
      onClick(this);
    }
    else if (targetPanelObject != null)
    {
      targetPanelObject.SendMessage("OnListItemClick", this.gameObject, SendMessageOptions.DontRequireReceiver);
    }

    if (AchiCompleteEffect != null) { GameObject.Destroy(AchiCompleteEffect); }

    // Hand gear restarts the player's shop idle animations and then queues the default idle.
    if (currentGearItem != null && currentGearItem.GearType == GearItemType.HAND)
    {
      GameManager.player.animationHelper.Play("Idle", true);
      GameManager.player.animationHelper.Play("Shop_Idle_gear", true);
      GameManager.player.animationHelper.PlayQueue(GameManager.player.defaultIdleAnimName);
    }
  }

  private void LockImageReset()
  {
    icon.cachedGameObject.SetActive(true);
    icon.mainTexture = TextureExtensions.GetResourceIcon(dicGearItem);
    if (lockImage != null) { lockImage.SetActive(false); }
  }

  public void OnRefreshGearItem(GearItem newItem)
  {
    // A refresh applies only to the same gear, matched by serial number.
    if (newItem == null || curGear == null) return;
    if (newItem.sn != curGear.sn) return;
    curGear = newItem;
  }

  public void RefreshEquipMark()
  {
    bool equip = (MonoSingleton<GameItemManager>.instance.IsEquip(curGear));

    if (equip && targetPanelObject != null)
    {
      UIGloveDetailPopup detail = targetPanelObject.GetComponent<UIGloveDetailPopup>();
      // Inside a panel that has a UIGloveDetailPopup, a gear with sn -1 never shows the equip
      // mark.
      if (detail != null && curGear.sn == -1)
      {
        equip = false;
      }
    }

    showEquipMark = equip;
  }
}
