/*
 * Builds a looping reel of extra-income rewards for the player's level and reports the selected
 * one. Init stores the selection from the intent every time, yet creates items and texts only
 * while the cache is empty. OnIncomeScrolling recycles the first item below the last, and
 * CheckRewardItem compares an item with the selection. OnIncomeClick sends
 * RefreshExtraIncomeRemainTime to the main panel.
 */
using Evdebex;
using Evdebex.ExtraIncome;
using Evdebex.Rewards;
using Evdebex.Xml;
using Evdebex.StringTable;
using System.Collections.Generic;
using UnityEngine;

public class UIExtraIncomeGold : MonoBehaviour, IExtraIncome
{
	[SerializeField] private UILabel _incomeTitle;
	[SerializeField] private UILabel _incomeGuide;
	[SerializeField] private UILabel _buttonDesc;
	[SerializeField] private UIGrid _itemGrid;

	[SerializeField] private UIExtraIncomeItem _itemPrefab;

	private ExtraIncomePriceData _selectItemData;
	private List<UIExtraIncomeItem> _cacheItems = new List<UIExtraIncomeItem>();

	public UIGrid GetItemGrid()
	{
		return _itemGrid;
	}

	public void Init(Intent it)
	{
		_selectItemData = it["SELECTED_ITEM_DATA"] as ExtraIncomePriceData;
		// Returning only after the selection is set lets a reused reel compare against the new
		// pick.
		if (_cacheItems.Count > 0)
			return;

		InitCreate();
		InitUIData();
	}

	public void InitCreate()
	{
		ExtraIncomeLevelData levelData = BaseTable<int, ExtraIncomeLevelData, ExtraIncomeContainer, ExtraIncomeTable>.Instance.GetExtraIncome(MonoSingleton<PCDataManager>.instance.level);

		if (levelData == null)
			return;

		// Three passes over the price entries give three copies: with 5 entries, 15 items are
		// created, in order 0 to 4, three times.
		for (int i = 0; i < 3; i++)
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
			_incomeTitle.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("ExtraIncome_PopUp_Title");
		}

		if (_incomeGuide != null)
		{
			_incomeGuide.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("ExtraIncome_PopUp_Desc01");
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

		// Value, type and id must all equal the selection's; unlike the clan reel, the name string
		// is not compared.
		return incomeItem.itemValue == _selectItemData.RewardValue
			&& incomeItem.itemType == _selectItemData.RewardType
			&& incomeItem.itemID == _selectItemData.RewardID;
	}


	public bool CheckEmpty()
	{
		return _cacheItems == null || _cacheItems.Count == 0;
	}

	public void OnIncomeResult()
	{
		if (_incomeGuide != null)
		{
			// Formats the guide with the selected item's localized name and its reward text.
			_incomeGuide.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("ExtraIncome_PopUp_Desc02", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(_selectItemData.StringID), MarlboroExtension.GetRewardText(_selectItemData.Reward, true));
		}
	}

	public void OnIncomeScrolling(Vector3[] corners)
	{
		// The midpoint of opposite corners is the view center. When the first item drifts more
		// than 2 units from it, it goes one cell height below the last item and to the end of the
		// list, so index 0 is always the next item to recycle.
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
		MonoSingleton<UIPanelManager>.instance.BroadcastToPanel("MainPanel", "RefreshExtraIncomeRemainTime", null);
	}
}
