/*
 * Fills a profile's costume tab from the costume inventory passed in the panel's Parcel, using one
 * serialized slot widget per costume type. OnEnterPanel reads the Parcel, Initialization resets
 * the labels and loads the default accessory IDs once, and RefreshProfileCostumes gives each slot
 * its matching costume and preselects the HEAD one. OnSelectedCostume highlights the chosen slot
 * and writes its localized name and description.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Evdebex;
using Evdebex.CostumeSet;
using Evdebex.GameItem;
using Evdebex.Constants;
using Loca = Evdebex.StringTable.StringTable;

public class UIProfileCostumeTabPanel : UITabActivity
{
	[SerializeField]
	private UILabel _costumeName;
	[SerializeField]
	private UILabel _costumeDesc;
	[SerializeField]
	private GameObject _costumeBtnObj;
	[SerializeField]
	private List<uiCostumeData> uiCostumeDataList = new List<uiCostumeData>();

	// MyDatas
	private List<CostumeItemData> myCostumeItemDataList;
	/// <summary>
	/// Default item ID per costume type, read from the constant table as doubles and kept across
	/// entries; lookups happen only for accessory items.
	/// </summary>
	private Dictionary<CostumeType, double> defaultCostumeIds = new Dictionary<CostumeType, double>();
	private CostumeItemData _currentSelectedItem;
	private CostumeSetInfoExt _costumeSetInfoExt;
	private bool _isMyProfile = false;
	
	public override void OnEnterPanel()
	{
		// If the key is missing or the list is null or empty, the list from an earlier entry is
		// kept.
		if (Parcel.Contains("COSTUMES")) {
			var costume = (List<InventoryItem>)Parcel["COSTUMES"];
			if (costume != null && costume.Count > 0) {
				myCostumeItemDataList = GameItemManager.GetCostumeItemData(costume);
			}
		}

		if(Parcel.Contains("IS_MY_PROFILE"))
		{
			_isMyProfile = (bool)Parcel ["IS_MY_PROFILE"];
		}

		// Without the key, the value from an earlier entry is reused.
		_costumeBtnObj.gameObject.SetActive(_isMyProfile);

		Initialization();
	    RefreshProfileCostumes();
	}

	void Initialization()
	{
		_costumeName.text = Loca.Instance.GetItem("Scene_Costum_Base_Description");
		_costumeDesc.text = string.Empty;

		_currentSelectedItem = null;

		// The Count guard stops a re-entry from calling Add with keys already present, which
		// Dictionary rejects.
		if (ConstantTable.Instance != null && defaultCostumeIds.Count == 0) {
			defaultCostumeIds.Add(CostumeType.HEAD, ConstantTable.Instance.Get(ConstantsType.COSTUMESET_HEADDEFAULT));
			defaultCostumeIds.Add(CostumeType.FACE, ConstantTable.Instance.Get(ConstantsType.COSTUMESET_FACEDEFAULT));
			defaultCostumeIds.Add(CostumeType.Body, ConstantTable.Instance.Get(ConstantsType.COSTUMESET_BODYDEFAULT));
			defaultCostumeIds.Add(CostumeType.Arms, ConstantTable.Instance.Get(ConstantsType.COSTUMESET_ARMDEFAULT));
			defaultCostumeIds.Add(CostumeType.Rack, ConstantTable.Instance.Get(ConstantsType.COSTUMESET_RACKDEFAULT));

			defaultCostumeIds.Add(CostumeType.Accessory, ConstantTable.Instance.Get(ConstantsType.COSTUMESET_HEADACC_ACC1DEFAULT));
			defaultCostumeIds.Add(CostumeType.Accessory1, ConstantTable.Instance.Get(ConstantsType.COSTUMESET_BODYACC_ACC1DEFAULT));
			defaultCostumeIds.Add(CostumeType.Accessory2, ConstantTable.Instance.Get(ConstantsType.COSTUMESET_BODYACC_ACC2DEFAULT));
		}
	}
	
	void RefreshProfileCostumes ()
	{
		if (myCostumeItemDataList == null || myCostumeItemDataList.Count <= 0)
			return;
		for(int i = 0; i < uiCostumeDataList.Count; i++)
		{
			uiCostumeData uiData = uiCostumeDataList [i];
			if(uiData == null)
				continue;

			// Find returns the first costume of this slot's type, or null, which leaves the slot
			// as it was.
			var costumeItemData = myCostumeItemDataList.Find(x => x.costumeType == uiData.type);

			if (costumeItemData == null)
				continue;

			uiData.item.Initialization(costumeItemData, isDefaultCostume(uiData, costumeItemData), this);

			if (uiData.type == CostumeType.HEAD)
			{
				OnSelectedCostume(costumeItemData);
			}
		}
	}

	private bool isDefaultCostume(uiCostumeData uiData, CostumeItemData itemData)
	{
		if (itemData.costumeType == CostumeType.Accessory1 ||
			itemData.costumeType == CostumeType.Accessory2 ||
			itemData.costumeType == CostumeType.Accessory)
		{
			// The double constant is truncated to int, and the key is the slot's type, which in
			// both callers matches the item's type.
			return	(int)defaultCostumeIds[uiData.type] == itemData.itemID;
		}
		return false;
	}

	public void OnSelectedCostume(CostumeItemData selectedItem)
	{
		if (selectedItem == null) return;

		uiCostumeData uiCostumeData = null;

		_currentSelectedItem = selectedItem;

		foreach(uiCostumeData data in uiCostumeDataList)
		{
			// Reference equality, so only the slot holding this exact CostumeItemData instance is
			// highlighted.
			data.item.SetHighlight(data.item.costumeItemData == selectedItem);
			if(data.type == selectedItem.costumeType)
			{
				uiCostumeData = data;
			}
		}

		// Default accessories hide both labels, though their text is still rewritten below.
		_costumeName.cachedGameObject.SetActive( !isDefaultCostume(uiCostumeData, selectedItem));
		_costumeDesc.cachedGameObject.SetActive(!isDefaultCostume(uiCostumeData, selectedItem));

		// Keys come from the enum name and ID: a HEAD item with itemID 1001 reads
		// Common_Costume_HEAD and Common_HEAD_Des_1001.
		_costumeName.text = Loca.Instance.Format("Scene_Profile_CostumeTap_SelectCostumeName_Color", Loca.Instance.GetItem(string.Format("Common_Costume_{0}", selectedItem.costumeType.ToString()))
			, Loca.Instance.GetItem(selectedItem.nameID));
		_costumeDesc.text = Loca.Instance.Format("Scene_Profile_CostumeTap_SelectCostumeDesc_Color",
			Loca.Instance.GetItem(string.Format("Common_{0}_Des_{1}", selectedItem.costumeType.ToString(), selectedItem.itemID )));
	}

	public override void OnLeavePanel ()
	{
	}

	public override void OnClose ()
	{
	}

	[System.Serializable]
	public class uiCostumeData
	{
		public CostumeType type;
		public UIProfileCostumeItem item;
	}
}
