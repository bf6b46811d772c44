/*
 * Shows the super-rich item shop, a tabbed catalogue with three categories: house, vehicle and
 * staff. A category's list holds the table items that are active or already owned. The recycling
 * scroll view calls OnScrolling to bind each visible row, and clicking a row makes it the current
 * item shown in the detail area. The action button buys the current item if it is not owned and
 * equips it if it is. Each request goes to the server, and success rebuilds the list. The current
 * item, the current list and the current category are shared state that every refresh reads.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using Evdebex.SuperRich;
using Evdebex.Xml;
using Evdebex.StringTable;
using TelteRex;
using TelteRex.LitJson;
using TelteRex.Core;
using TelteRex.Core.MaldivesWWW;

public class UISuperRichPanel : UITabPanelActivity {

	[SerializeField]
	private UILabelHelper _itemTitle;

	[SerializeField]
	private UILabelHelper _itemDesc;

	[SerializeField]
	private UITexture _itemTexture;

	[SerializeField]
	private UILabelHelper _itemNumText;

	[SerializeField]
	private UILabelHelper _itemBuffDesc;

	[SerializeField]
	private UILabelHelper _itemPriceLabel;

	[SerializeField]
	private GameObject _itemBuyButton;

	[SerializeField]
	private GameObject _itemEquipButton;

	[SerializeField]
	private GameObject _itemEquipedButton;

	[SerializeField]
	private GameObject[] _buffIcons;

	[SerializeField]
	private UILabelHelper _itemBuffDescHouse;

	[SerializeField]
	private UILabelHelper _itemRewardValue;

	[SerializeField]
	private GameObject _infoHouse;

	[SerializeField]
	private GameObject _infoNormal;

	[SerializeField]
	private UIRecyclingScrollView _scrollview;

	private SuperRichData _currentItem;

	private UISuperRichListItem _currentListItem;

	private List<SuperRichData> _curItemList;

	private eSuperRichType _currentType = eSuperRichType.HOUSE;

	private int _requestItemID;

	private int _prevTab;

	private SuperRichData currentItem
	{
		get { return _currentItem; }
		set { _currentItem = value; }
	}

	/// <summary>
	/// Linear search of the current list by id, with 0 as the fallback. For ids [11,12,13], id 12
	/// gives 1 and id 99 gives 0, the first row.
	/// </summary>
	private int GetItemIndex(int itemId)
	{
		if (_curItemList != null) {

			for (int i = 0; i < _curItemList.Count; i++) {
				if (_curItemList [i].Id == itemId) {
					return i;
				}
			}
		}

		return 0;
	}

	public override void OnEnter()
	{
		base.OnEnter();

		// Tab 0 is set first; the category handler below then sets the tab that matches the chosen
		// category.
		SetTab (0);

		_currentType = eSuperRichType.HOUSE;

		// A caller can preselect a category with a "SuperRichType" intent value; otherwise house
		// is used.
		Intent intent = GameManager.instance.GetContext();

		if (intent != null && intent.Contains("SuperRichType")) {
			_currentType = intent.GetValue<eSuperRichType>("SuperRichType");
		}

		switch(_currentType){
		case eSuperRichType.VEHICLE:
			// Entering on the vehicle or staff tab goes through the click handlers, so their
			// tutorial checks run here too.
			OnClickVehicle (gameObject);
			break;
		case eSuperRichType.STAFF:
			OnClickStaff (gameObject);
			break;
		default:
			OnClickHouse (gameObject);
			break;
		}

		_scrollview.ResetPosition ();   // to top
	}

	/// <summary>
	/// Fills the detail area from currentItem. The count label shows owned items of the category
	/// over the list length. Exactly one of the buy, equip and equipped buttons is shown: equipped
	/// wins over owned, and owned wins over not owned.
	/// </summary>
	private void SetCurrentItemInfo()
	{
		if (currentItem == null) {
			return;
		}

		_itemTitle.DoRefresh (StringTable.Instance.GetItem(currentItem.Name));
		_itemDesc.DoRefresh (StringTable.Instance.GetItem(currentItem.Desc));
		_itemTexture.mainTexture = TextureExtensions.GetResourceImage(currentItem);

		_itemPriceLabel.DoRefresh (currentItem.PriceValue);
		// Needs _curItemList to be built, which OnRefreshItems does before calling this.
		_itemNumText.DoRefresh(PCDataManager.instance.GetRetainCount(_currentType), _curItemList.Count);

		if (PCDataManager.instance.IsEquipSuperRich(currentItem.Id)) {
			_itemBuyButton.SetActive (false);
			_itemEquipButton.SetActive (false);
			_itemEquipedButton.SetActive (true);
		} else if (PCDataManager.instance.IsOwnSuperRich(currentItem.Id)) {
			_itemBuyButton.SetActive (false);
			_itemEquipButton.SetActive (true);
			_itemEquipedButton.SetActive (false);   
		} else {
			_itemBuyButton.SetActive (true);
			_itemEquipButton.SetActive (false);
			_itemEquipedButton.SetActive (false);
		}

		// The reward value label belongs to the house info section, so it is updated only for
		// houses.
		if (currentItem.Category == eSuperRichType.HOUSE) {
			_itemRewardValue.DoRefresh (currentItem.RewardValue);
		}
	}

	/// <summary>
	/// Rebuilds the list for a category and scrolls to the current item, then refreshes the
	/// category info and the detail area. Callers set currentItem first so that its index can be
	/// found.
	/// </summary>
	private void OnRefreshItems(eSuperRichType menu = eSuperRichType.HOUSE)
	{
		// Inactive items stay listed only while the player owns them.
		_curItemList = SuperRichTable.Instance.GetSuperRichData(menu)
			.Where(t => t.IsActive || PCDataManager.instance.IsOwnSuperRich(t.Id)).ToList();

		_scrollview.Initialization(_curItemList.Count, OnScrolling);

		int idx = 0;

		if (currentItem != null) {
			idx = GetItemIndex (currentItem.Id);
		}

		_scrollview.MoveTo (0);     // 강제로 인포를 업데이트 해주기 위해서
		// Moving to both ends before the target makes the scroll view bind rows across the whole
		// range.
		_scrollview.MoveTo (_curItemList.Count-1);
		_scrollview.MoveTo (idx);	// 진짜 스크롤 뷰 이동

		// The category is stored before SetCurrentItemInfo, which reads it for the owned count.
		_currentType = menu;

		UpdateInfo(menu);
		SetCurrentItemInfo ();
	}

	/// <summary>
	/// Icons are indexed by the category's numeric enum value, so the array order must follow the
	/// enum and hold an entry for each category.
	/// </summary>
	private void SetBuffIcon(eSuperRichType menu)
	{
		for (int i = 0; i < _buffIcons.Length; i++) {
			_buffIcons[i].SetActive(false);
		}

		_buffIcons[(int)menu].SetActive(true);
	}

	private void UpdateInfo(eSuperRichType menu)
	{
		SetBuffIcon (menu);

		// House uses its own info block and description label; other categories share the normal
		// ones.
		if (menu == eSuperRichType.HOUSE) {
			_infoHouse.SetActive (true);
			_infoNormal.SetActive (false);
			_itemBuffDescHouse.DoRefresh(GetBuffDescString(menu));
		} else {
			_infoHouse.SetActive (false);
			_infoNormal.SetActive (true);
			_itemBuffDesc.DoRefresh(GetBuffDescString(menu));
		}
	}

	private string GetBuffDescString(eSuperRichType menu)
	{
		switch(menu)
		{
		case eSuperRichType.HOUSE:
			return StringTable.Instance.GetItem("Scene_SuperRich_House_Bonus");
		case eSuperRichType.VEHICLE:
			// Only the vehicle text is formatted, using the configured reduce-time constant.
			return StringTable.Instance.Format("Scene_SuperRich_Vehicle_Bonus", Constants.instance.SuperRich_Vehicle_ReduceTime);
		case eSuperRichType.STAFF:
			return StringTable.Instance.GetItem("Scene_SuperRich_Staff_Bonus");
		}

		// Categories outside the three cases get an empty description.
		return string.Empty;
	}

	/// <summary>
	/// Called by the recycling view whenever a row is shown or reused. It binds the row to the list
	/// entry at that index, recomputing the equipped, owned and selected flags from the current
	/// player data each time.
	/// </summary>
	private void OnScrolling(UIRecyclingListItem item, int index)
	{
		if (item == null || item.target == null) {
			return;
		}

		UISuperRichListItem richItem = item.GetComponent<UISuperRichListItem>();

		if (richItem == null) {
			return;
		}

		SuperRichData itemData = _curItemList[index];

		bool bEquip = PCDataManager.instance.IsEquipSuperRich(itemData.Id);
		bool bPurchase = PCDataManager.instance.IsOwnSuperRich(itemData.Id);
		bool bSelect = currentItem != null && currentItem.Id == itemData.Id;

		richItem.init(itemData, bEquip, bPurchase, OnListItemClick);
		richItem.SetDragScrollView ();
		richItem.Select(bSelect);
	}

	/// <summary>
	/// Makes the clicked row's data current and clears the selection mark on every row. The clicked
	/// row then marks itself selected after this returns.
	/// </summary>
	public void OnListItemClick(UISuperRichListItem clickObject)
	{
		if (clickObject == null) {
			return;
		}

		_currentListItem = clickObject;
		currentItem = clickObject._itemData;

		foreach (UIRecyclingListItem item in _scrollview.Items) {
			
			var richItem = item.GetComponent<UISuperRichListItem>();
			richItem.Select(false);
		}

		SetCurrentItemInfo ();
	}

	/// <summary>
	/// The server takes all three equipped slots at once. The item's category slot is replaced and
	/// the other two are kept from the current equip data, 0 when there is none. With house 5,
	/// vehicle 7 and staff 0 equipped, equipping vehicle 9 sends 5, 9, 0.
	/// </summary>
	private void RequestItemEquip(SuperRichData item)
	{
		SuperRichSlot equipedSuperRich = PCDataManager.instance.GetEquipData();

		JsonData data = new JsonData ();

		int house_id = equipedSuperRich != null ? equipedSuperRich.equipped_house_item_id : 0;
		int vehicle_id = equipedSuperRich != null ? equipedSuperRich.equipped_vehicle_item_id : 0;
		int staff_id = equipedSuperRich != null ? equipedSuperRich.equipped_staff_item_id : 0;

		data ["EQUIP_HOUSE_ID"] 	= item.Category == eSuperRichType.HOUSE ? item.Id : house_id;
		data ["EQUIP_VEHICLE_ID"]	= item.Category == eSuperRichType.VEHICLE ? item.Id : vehicle_id;
		data ["EQUIP_STAFF_ID"] 	= item.Category == eSuperRichType.STAFF ? item.Id : staff_id;

		TelteRexController.Instance.SendPacket("SuperRich/RequestEquipSuperRichItem", data,
			(MaldivesResult request_result, JsonData req, JsonData ack) => {

				if (request_result.isSuccess) {
					// The returned slot set replaces the local equip info before the list refresh,
					// so the rows and buttons show the new state.
					PCDataManager.instance.SetEquipInfo(JsonMapper.ToObject<SuperRichSlot>(ack["SUPERRICH_SLOT"].ToJson()));
					OnRefreshItems(_currentType);
				} else {
					if(request_result != null){
						UIPopupShortcut.CreateServerRequestFailed(request_result);
					}
				}
			});
	}

	private void RequestBuyItem(int itemID)
	{
		SuperRichSlot equipedSuperRich = PCDataManager.instance.GetEquipData();

		JsonData data = new JsonData ();

		data ["BUY_ITEMID"] = itemID;

		// Kept in a field for the response handler.
		_requestItemID = itemID;

		TelteRexController.Instance.SendPacket("SuperRich/RequestButSuperRichItem", data,
			(MaldivesResult request_result, JsonData req, JsonData ack) => {

				if (request_result.isSuccess) {
					// Owned items are replaced from the response before the refresh, so the bought
					// item shows as owned.
					PCDataManager.instance.InitSuperRich(JsonMapper.ToObject<List<SuperRichInfo>>(ack["SUPERRICH_INFO"].ToJson()));

					OnRefreshItems(_currentType);

					PCDataManager.instance.RefreshProfile (ack);

					PCDataManager.instance.SetPurchaseData(_requestItemID);

					Intent intent = new Intent();
	
					SuperRichItemlNodeController.isDirty = true;

					// The purchase screen reads this id from the intent to request its share
					// reward.
					intent.AddIntentData<int>("SUPERRICH_ID", itemID);
	
					GameManager.instance.Goto("SuperrichPurchaseMode", intent); // do purchase flow

					// After navigating away, the bought item is also equipped by a follow-up
					// request.
					SuperRichData itemData = SuperRichTable.Instance.Get(itemID);

					if(itemData != null)
					{
						// equip selected item
						RequestItemEquip(itemData); 
					}
				} else {
					UIPopupShortcut.CreateServerRequestFailed(request_result);
				}
			});
	}

	/// <summary>
	/// Returns the equipped item of the category, or else the first item that passes the list
	/// filter. It is null when the category has no listed items. The filter matches OnRefreshItems,
	/// so a non-null result is always in the list it builds.
	/// </summary>
	private SuperRichData GetDefaulItem(eSuperRichType type)
	{
		// 데이타가 입고 있는 정보가 없을 경우 => 첫번째 구입하고 있는 아이템
		SuperRichData item = PCDataManager.instance.GetEquipSuperRich (type); 

		if(item == null)
		{
			List<SuperRichData> itemList = SuperRichTable.Instance.GetSuperRichData(type)
				.Where(t => t.IsActive || PCDataManager.instance.IsOwnSuperRich(t.Id)).ToList();

			if(itemList != null && itemList.Count > 0)
			{
				item = itemList[0];
			}
		}

		return item;
	}

	private void Select(eSuperRichType category)
	{
		// The tab index is the category's numeric enum value.
		SetTab((int)category);   

		currentItem = GetDefaulItem(category);

		OnRefreshItems (category);
	}

	public void OnClickHouse(GameObject obj)
	{
		Select(eSuperRichType.HOUSE);
	}

	public void OnClickVehicle(GameObject obj)
	{
		Select(eSuperRichType.VEHICLE);

		OutGameTutorialManager.instance.PlayTutotial(Evdebex.Tutorial.CheckTimingType.SuperRichSecondTabGuide); 
	}

	public void OnClickStaff(GameObject obj)
	{
		Select(eSuperRichType.STAFF);

		OutGameTutorialManager.instance.PlayTutotial(Evdebex.Tutorial.CheckTimingType.SuperRichThirdTabGuide); 
	}

	/// <summary>
	/// Owned items are equipped. Unowned items are bought only when the coin check passes for the
	/// item's price.
	/// </summary>
	public void OnResponsiveButton()
	{
		if(currentItem == null)
			return;

		if(PCDataManager.instance.IsOwnSuperRich(currentItem.Id)) {
			//장착
			RequestItemEquip(currentItem);
		}else {
			//구매
			if(UIPopupShortcut.CheckSCoin(currentItem.PriceValue)) {
				RequestBuyItem(currentItem.Id);
			}
		}
	}
}
