/*
 * Glove selection list. OnCreate sorts the player's gear items and fills a recycling scroll view.
 * Each row gets an equip mark if its glove sits in a slot and an outline if it is the selected
 * item. Clicking a row selects it; equipping is allowed only for a glove that is neither the main
 * glove nor already in a slot. Equipping closes the popup, logs the change and requests the equip
 * with GloveRevert as its callback. GloveRevert is also the cancel handler and re-applies the
 * player's equipped gloves.
 */
using System;
using System.Collections.Generic;
using TelteRex;
using Evdebex;
using Evdebex.GameItem;
using Evdebex.Xml;
using UnityEngine;
using StringTable = Evdebex.StringTable;

[Obsolete("사용하지 않는것 같으니 제거합시다")]
public class UIGloveChangePopup : UIPopupActivity
{
	[SerializeField]
	private UIRecyclingScrollView scrollView;

	[SerializeField]
	private TCImageButton detailButton;

	[SerializeField]
	private TCImageButton equipButton;

	[SerializeField]
	private UILabel equipLabel;

	[SerializeField]
	private GameObject gloveOutlinePrefab;

	private GearItem currentItem;

	/// <summary>
	/// Holds one reusable equip mark per slot index, sized for the default sub-slot count plus one.
	/// Marks are moved between rows rather than created for each row.
	/// </summary>
	private GameObject[] equipObjs;

	/// <summary>
	/// A single outline object that is moved onto whichever row shows the selected glove.
	/// </summary>
	private GameObject outLineObj;

	public override void OnCreate(Intent it)
	{
		detailButton.isEnabled = false;
		equipButton.isEnabled = false;
		equipLabel.text = BaseTable<StringTable.LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance.GetItem("Scene_GlovesSupervise_Button_Equip");
		equipObjs = new GameObject[GameItemManager.defaultSubGloveSlotCount + 1];
		List<GameItem> items = MaldivesInventory.GetItems(GameItemCategory.GEAR);
		if (items != null)
		{
			items.Sort(GameItemManager.SortGlove);
			// The callback runs whenever the recycling view binds a row object to an index. Rows
			// are reused, so marks and the outline must be cleared from rows that no longer
			// qualify.
			scrollView.Initialization(items.Count, delegate(UIRecyclingListItem item, int index)
			{
				if (item != null && item.target != null)
				{
					UIGloveShopListItem component = item.target.GetComponent<UIGloveShopListItem>();
					GearItem gearItem = items[index] as GearItem;
					component.init(gearItem, base.gameObject, false);
					// The drag component is added only once per reused row object.
					if (component.gameObject.GetComponent<UIRecyclingDragScrollView>() == null)
					{
						component.gameObject.AddComponent<UIRecyclingDragScrollView>();
					}
					long sn = gearItem.sn;
					GearSlotItem gearSlotItemFromSn = MonoSingleton<GameItemManager>.instance.GetGearSlotItemFromSn(sn);
					if (gearSlotItemFromSn != null)
					{
						RefreshEquipObject(component.transform, gearSlotItemFromSn.SlotIdx);
					}
					else
					{
						SetDeactiveEquipMark(component.transform);
					}
					if (currentItem != null && currentItem.sn == items[index].sn)
					{
						RefreshOutLineObject(component.transform);
					}
					else if (outLineObj != null && component.transform.Equals(outLineObj.transform.parent))
					{
						outLineObj.SetActive(false);
					}
				}
			});
		}
		_onCancel = GloveRevert;
	}

	/// <summary>
	/// Hides every equip mark currently parented to the given row.
	/// </summary>
	private void SetDeactiveEquipMark(Transform targetObj)
	{
		if (equipObjs == null || equipObjs.Length <= 0)
		{
			return;
		}
		foreach (GameObject equipObj in equipObjs)
		{
			if (equipObj != null && equipObj.transform.parent.Equals(targetObj))
			{
				equipObj.SetActive(false);
			}
		}
	}

	public override void OnClose()
	{
	}

	private void GloveRevert()
	{
		MonoSingleton<GameItemManager>.instance.ApplyMyEquipGlove();
	}

	/// <summary>
	/// Reuses the mark for this slot by reparenting it to the row and centring it there. Otherwise
	/// it creates one from the GloveEquipMark prefab at 0.75 scale.
	/// </summary>
	private void RefreshEquipObject(Transform parent, int slotIdx)
	{
		if (equipObjs != null && equipObjs.Length > slotIdx && equipObjs[slotIdx] != null)
		{
			equipObjs[slotIdx].SetActive(true);
			equipObjs[slotIdx].transform.parent = parent;
			equipObjs[slotIdx].transform.localPosition = Vector3.zero;
		}
		else
		{
			string prefabPath = MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "GloveEquipMark");
			equipObjs[slotIdx] = GameObjectUtils.AttatchObject(parent, prefabPath);
			equipObjs[slotIdx].transform.localScale = Vector3.one * 0.75f;
			equipObjs[slotIdx].GetComponent<UIGloveEquipMark>().Init(slotIdx, -1L);
		}
	}

	/// <summary>
	/// Same reuse pattern as the equip marks, but for the single outline, created from
	/// gloveOutlinePrefab at 0.75 scale.
	/// </summary>
	private void RefreshOutLineObject(Transform parent)
	{
		if (outLineObj != null)
		{
			outLineObj.SetActive(true);
			outLineObj.transform.parent = parent;
			outLineObj.transform.localPosition = Vector3.zero;
		}
		else
		{
			outLineObj = GameObjectUtils.AttatchObject(parent, gloveOutlinePrefab);
			outLineObj.transform.localScale = Vector3.one * 0.75f;
		}
	}

	/// <summary>
	/// Clicking the already selected glove does nothing. Otherwise the outline and selection move,
	/// and the label shows the already-equipped text when equipping is not allowed.
	/// </summary>
	public void OnListItemClick(GameObject clickObject)
	{
		if (currentItem != null && clickObject.GetComponent<UIGloveShopListItem>().Item.sn == currentItem.sn)
		{
			return;
		}
		RefreshOutLineObject(clickObject.transform);
		currentItem = clickObject.GetComponent<UIGloveShopListItem>().Item;
		detailButton.isEnabled = true;
		equipButton.isEnabled = CheckEquip();
		equipLabel.text = ((!equipButton.isEnabled) ? BaseTable<StringTable.LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance.GetItem("Scene_GlovesSupervise_Button_OfEquip") : BaseTable<StringTable.LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance.GetItem("Scene_GlovesSupervise_Button_Equip"));
	}

	public void OnEquipItemClick()
	{
		// Equipping also requires the glove cost check to pass, and checks equipability again at
		// the moment of the click.
		if (CheckEquip() && MonoSingleton<GameItemManager>.instance.CheckGloveCost(currentItem.sn, 2))
		{
			MonoSingleton<UIPopupManager>.instance.ClosePopup();
			MonoSingleton<GameItemManager>.instance.RequestEquipGloveLog(MonoSingleton<GameItemManager>.instance.GetMainGlove(), currentItem);
			MonoSingleton<GameItemManager>.instance.RequestItemEquip(currentItem.sn, 1, GloveRevert);
			equipButton.isEnabled = false;
			equipLabel.text = BaseTable<StringTable.LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance.GetItem("Scene_GlovesSupervise_Button_OfEquip");
		}
	}

	/// <summary>
	/// Requires currentItem to be set. Returns false for the main glove and for any glove found in
	/// a slot.
	/// </summary>
	protected bool CheckEquip()
	{
		if (currentItem.sn == MonoSingleton<GameItemManager>.instance.GetMainGlove().sn)
		{
			return false;
		}
		if (MonoSingleton<GameItemManager>.instance.GetGearSlotItemFromSn(currentItem.sn) != null)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Opens the detail popup with the selected item, its table data and IS_PLAYER set to true.
	/// </summary>
	public void OnShowDetailPopup()
	{
		GearItemData itemData = GameItemTable.Instance.GetItemData(currentItem.id) as GearItemData;
		Intent intent = new Intent();
		intent.AddIntentData("ITEM_DATA", itemData);
		intent.AddIntentData("ITEM", currentItem);
		intent.AddIntentData("IS_PLAYER", true);
		UIPopupUtil.ShowPopup("UIGloveDetailPopup", intent);
	}
}
