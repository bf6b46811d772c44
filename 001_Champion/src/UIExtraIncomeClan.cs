/*
 * Builds a looping reel of extra-income rewards for the clan's level and reports the selected one.
 * Init takes the selection from the intent on every call, but creates items and title texts only
 * while the cache is empty, so later calls reuse the same objects. OnIncomeScrolling recycles the
 * first item below the last to keep the reel endless. CheckRewardItem tells whether an item equals
 * the selection.
 */
using Evdebex;
using Evdebex.BlackGoldIncome;
using Evdebex.Rewards;
using Evdebex.Xml;
using Evdebex.StringTable;
using System.Collections.Generic;
using System;
using UnityEngine;

public class UIExtraIncomeClan : MonoBehaviour, IExtraIncome
{
	[SerializeField] private UILabel _incomeTitle;
	[SerializeField] private UILabel _incomeGuide;
	[SerializeField] private UILabel _buttonDesc;
	[SerializeField] private UIGrid _itemGrid;

	[SerializeField] private UIExtraIncomeItem _itemPrefab;

	private BlackGoldIncomePriceData _selectItemData;
	private List<UIExtraIncomeItem> _cacheItems = new List<UIExtraIncomeItem>();

	public UIGrid GetItemGrid()
	{
		return _itemGrid;
	}

	public void Init(Intent it)
	{
		_selectItemData = it["SELECTED_ITEM_DATA"] as BlackGoldIncomePriceData;
		// The selection is refreshed before this check, so a reused reel still matches the new
		// pick.
		if (_cacheItems.Count > 0)
			return;
			
		InitCreate();
		InitUIData();
	}

	public void InitCreate()
	{
		BlackGoldIncomeLevelData levelData = BaseTable<int, BlackGoldIncomeLevelData, BlackGoldIncomeContainer, BlackGoldIncomeTable>.Instance.GetBlackGoldIncome((int)ClanManager.instance.clanInfo.Level);

		if (levelData == null)
			return;

		// Each price entry is created three times in order: 4 entries give 12 items, with entries
		// 0 to 3 repeated.
		for(int i = 0; i < 3; i++)
		{
			for (int j = 0; j < levelData.PriceData.Count; j++)
			{
				var priceData = levelData.PriceData[j];

				Intent it = new Intent();
				it["REWARD_NAME"] = priceData.StringID;
				it["REWARD_TYPE"] = priceData.RewardType;
				it["REWARD_ID"] = priceData.RewardID;
				it["REWARD_VALUE"] = priceData.RewardValue;

				var item = GameObjectUtils.AttatchObject<UIExtraIncomeItem>(_itemGrid.transform, _itemPrefab.gameObject);
				item.OnCreate(it);
				_cacheItems.Add(item);
			}
		}

		_itemGrid.Reposition();
	}

	private void InitUIData()
	{
		if (_incomeTitle != null)
		{
			_incomeTitle.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("BlackGoldIncome_PopUp_Title");
		}

		if (_incomeGuide != null)
		{
			_incomeGuide.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("BlackGoldIncome_PopUp_Desc01");
		}
	}

	public void SetData(out UIGrid itemGrid)
	{
		itemGrid = _itemGrid;
	}

	public bool CheckRewardItem(UIExtraIncomeItem incomeItem)
	{
		if (incomeItem == null || _selectItemData == null)
			return false;

		// An item matches only if its value, type, id and name string all equal the selection's.
		return incomeItem.itemValue == _selectItemData.RewardValue
		&& incomeItem.itemType == _selectItemData.RewardType
		&& incomeItem.itemID == _selectItemData.RewardID
		&& incomeItem.itemName.Equals(_selectItemData.StringID);
	}

	public bool CheckEmpty()
	{
		return _cacheItems == null || _cacheItems.Count == 0;
	}

	public void OnIncomeResult()
	{
		if (_incomeGuide != null)
		{
			_incomeGuide.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("BlackGoldIncome_PopUp_Desc02", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(_selectItemData.StringID), MarlboroExtension.GetRewardText(_selectItemData.Reward, true));
		}
	}

	public void OnIncomeScrolling(Vector3[] corners)
	{
		// Corners 0 and 2 are opposite, so their average is the center. Once the first item is
		// more than 2 units from it, that item is placed one cell below the last and moved to the
		// end of the list, keeping list order equal to screen order.
		Vector3 centerCorner = (corners[2] + corners[0]) * 0.5f;
		float distance = Vector3.Distance(_cacheItems[0].transform.position, centerCorner);

		if (distance > 2f)
		{
			Vector3 pos = _cacheItems[_cacheItems.Count - 1].transform.localPosition;
			pos.y -= _itemGrid.cellHeight;
			_cacheItems[0].transform.localPosition = pos;
			_cacheItems.Add(_cacheItems[0]);
			_cacheItems.Remove(_cacheItems[0]);
		}
	}

	public void OnIncomeClick()
	{

	}
}
