/*
 * Keeps the client-side gym state: a list of sporting goods, a map of equipment slots with their
 * unlock state, and stat data for each character. Init(Intent) seeds defaults from the gym table
 * and from the intent's character stats. Each OnRequest method calls HealthClubService and, only
 * on success, merges the returned data into these collections before running the caller's
 * callback. Getters read the same collections and find the current character through the equipped
 * costume. TryTraining checks gym points before training and otherwise routes to the gym point
 * shop, whose static handlers buy through ShopService.
 */
using Assets.Scripts.Maldives_PH2;
using TelteRex;
using Evdebex.Common;
using Evdebex.GympointProduct;
using Evdebex.Gym;
using Evdebex.MatchRound;
using Evdebex.Shop;
using Evdebex.Stat;
using Evdebex.StringTable;
using Evdebex.Xml;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Init(Intent) fills these from the slot table, and SetListSlotData only ever sets IsUnlock to
/// true.
/// </summary>
public class HealthClubSlotData
{
    public bool IsUnlock;
    public int UnlockPrice;
}

public class HealthClubManager : MonoSingleton<HealthClubManager>
{
    #region Private Fields

    public bool isTutorial = false;
    public bool isTutorialEnd = false;
    public List<int> tutorialValues;

    public int storyTellingIndex = 0;

    /// <summary>
    /// Init(Intent) sets this to false, and only a successful gym info response sets it to true,
    /// just before that response's data is merged.
    /// </summary>
    public bool init = false;

	private List<SportingGoods> _listSportingGoods = null;
    private Dictionary<int, HealthClubSlotData> _dicOpenSlot = null;
    private Dictionary<int, StatData> _dicCharStats = null;

    public SportingGoods curPopupData;

    private List<StatItem> _listBeforeStat = new List<StatItem>();
    private List<StatItem> _listCurStat = new List<StatItem>();
	#endregion

	#region Properties
	public List<SportingGoods> listSportingGoods
    {
        get => _listSportingGoods;
        set => _listSportingGoods = value;
    }
    public Dictionary<int, HealthClubSlotData> dicOpenSlot
    {
        get => _dicOpenSlot;
        set => _dicOpenSlot = value;
    }
    public Dictionary<int, StatData> dicCharStats
    {
        get => _dicCharStats;
        set => _dicCharStats = value;
    }
    public List<StatItem> listBeforeStat  {  get => _listBeforeStat;  }
    public List<StatItem> listCurStat { get => _listCurStat; }
    #endregion

    #region Init
    public override void Init()
    {
        
    }

    /// <summary>
    /// Builds a default entry at level 0 with durability 0 for each training goods key and one slot
    /// record for each slot table row. A duplicate SlotIdx makes Dictionary.Add throw. The intent
    /// must carry a Dictionary&lt;int, StatData&gt; under "CHARACTER_STAT_LIST".
    /// </summary>
    public override void Init(Intent it)
    {
        init = false;

        _listSportingGoods = new List<SportingGoods>();

        var goodsIndex = 0;
        foreach (int index in BaseTable<int, TrainingCharcterData, GymContainer, GymTable>.Instance.TrainingGoodsList.Keys)
        {
            _listSportingGoods.Add(new SportingGoods());
            // goodsIndex always equals the index of the entry just added, so these assignments
            // target the new object.
            _listSportingGoods[goodsIndex].goods_id = index;
            _listSportingGoods[goodsIndex].goods_level = 0;
            _listSportingGoods[goodsIndex].durability = 0;
            _listSportingGoods[goodsIndex].repair_time = new DateTime();
            goodsIndex++;
        }

        _dicOpenSlot = new Dictionary<int, HealthClubSlotData>();

        foreach (SportsGoodsSlotData goodsSlot in BaseTable<int, TrainingCharcterData, GymContainer, GymTable>.Instance.SportsGoodsSlot.Values)
        {
            var newSlot = new HealthClubSlotData();
            newSlot.IsUnlock = goodsSlot.InitialUnlock;
            newSlot.UnlockPrice = goodsSlot.UnlockPrice;
            _dicOpenSlot.Add(goodsSlot.SlotIdx, newSlot);
        }

        _dicCharStats = new Dictionary<int, StatData>();
        // Each intent entry is stored as a fresh StatData filled by SetStatData rather than as the
        // intent's own instance.
        SetCharStats(it["CHARACTER_STAT_LIST"] as Dictionary<int, StatData>);

    }



    #endregion

    #region Reset
    public override void OnReset()
    {

    }
    #endregion

    /// <summary>
    /// An unknown faceid yields a new StatData(0) that is not stored, so changes made to it are
    /// lost.
    /// </summary>
    public StatData GetStatData(int faceid)
    {
        StatData _data;
        _dicCharStats.TryGetValue(faceid, out _data);

        if (_data == null)
            return new StatData(0);

        return _data;
    }

	public StatData GetCurCharStat()
	{
		// Returns the stored instance when a stored character is equipped, so changes by the caller affect the cache.
		int faceid = GetCurEquipFaceID();
		return GetStatData(faceid);
	}

	/// <summary>
	/// A faceid of 0 means no stored character has an equipped costume, and 0 is returned. Any
	/// other id comes from the dictionary's keys, so the indexer finds it.
	/// </summary>
	public int GetCurCharStatLevel(StatType type)
	{
		var faceid = GetCurEquipFaceID();
		if (faceid == 0)
		{
			return 0;
		}

		return _dicCharStats[faceid][type].STAT_LEVEL;
	}

	/// <summary>
	/// Unlike the overload above, a nonzero faceid that is not stored makes the indexer throw
	/// KeyNotFoundException.
	/// </summary>
	public int GetCurCharStatLevel(StatType type, int faceid)
    {
        if (faceid == 0)
        {
            return 0;
        }

        return _dicCharStats[faceid][type].STAT_LEVEL;
    }

    /// <summary>
    /// Returns the first stored key, in enumeration order, whose costume GameItemManager reports as
    /// equipped, or 0 when none is.
    /// </summary>
    public int GetCurEquipFaceID()
    {
        foreach (int key in _dicCharStats.Keys)
        {
            if (GameItemManager.instance.IsEquipCostume(key))
                return key;
        }

        return 0;
    }

    #region Set Data

    /// <summary>
    /// Merges by goods_id into the existing objects in place, so references returned earlier by
    /// GetGoods see the new values. Incoming ids with no local entry are ignored, and local entries
    /// not in the list keep their values.
    /// </summary>
    private void SetListSportingGoods(List<SportingGoods> list)
    {
        foreach (SportingGoods goods in list)
        {
            for (int i = 0; i < _listSportingGoods.Count; i++)
            {
                if (_listSportingGoods[i].goods_id == goods.goods_id)
                {
                    _listSportingGoods[i].goods_id = goods.goods_id;
                    _listSportingGoods[i].durability = goods.durability;
                    _listSportingGoods[i].goods_level = goods.goods_level;
                    _listSportingGoods[i].repair_time = goods.repair_time;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Treats the list as slot numbers to unlock: unknown numbers are skipped and slots missing
    /// from the list are not relocked.
    /// </summary>
    private void SetListSlotData(List<int> list)
    {
        int slotNo = 0;

        for (int i = 0; i < list.Count; i++)
        {
            slotNo = list[i];

            if (_dicOpenSlot.ContainsKey(slotNo))
            {
                _dicOpenSlot[slotNo].IsUnlock = true;
            }
        }
    }

    /// <summary>
    /// An existing key is updated in place with stat as given, even null. A new key gets a fresh
    /// StatData(0) filled from stat, or from an empty StatData(0) when stat is null.
    /// </summary>
    public void SetCharStats(int key, StatData stat = null)
    {
        if (_dicCharStats.ContainsKey(key))
        {
            _dicCharStats[key].SetStatData(stat);
        }
        else
        {
            if(stat == null)
            {
                stat = new StatData(0);
            }

            var newData = new StatData(0);
            newData.SetStatData(stat);
            _dicCharStats[key] = newData;
        }


    }

    /// <summary>
    /// Same merge as the single-key overload, applied to every key in dicChar, with no null
    /// substitution for the values.
    /// </summary>
    public void SetCharStats(Dictionary<int, StatData> dicChar)
    {
        foreach (int key in dicChar.Keys)
        {
            if (_dicCharStats.ContainsKey(key))
            {
                _dicCharStats[key].SetStatData(dicChar[key]);
            }
            else
            {
                var newData = new StatData(0);
                newData.SetStatData(dicChar[key]);
                _dicCharStats[key] = newData;
            }
        }
    }
    #endregion

    #region Get Data
    /// <summary>
    /// Throws KeyNotFoundException when charID is not stored.
    /// </summary>
    public StatItem GetCharStat(int charID, StatType type)
    {
        return _dicCharStats[charID][type];
    }

    public int GetGoodsLevel(StatType type)
    {
        TrainingGoodsData goods;
        var gymContainer = BaseTable<int, TrainingCharcterData, GymContainer, GymTable>.Instance;
        foreach (SportingGoods sGoods in _listSportingGoods)
        {
            // Goods at level 0 are looked up with level 1, so their stat list can still be
            // matched.
            goods = gymContainer.GetTrainingGoodsData(sGoods.goods_id, sGoods.goods_level == 0 ? 1 : sGoods.goods_level);

            // Returns the level of the first goods whose table stats include the type. That level
            // is 0 for goods still at level 0, the same value returned when no goods match.
            foreach (StatType statType in goods.GoodsStats)
            {
                if (type == statType)
                    return sGoods.goods_level;
            }
        }

        return 0;
    }

    public int GetGoodsLevel(int goodsId)
    {
        foreach (SportingGoods sGoods in _listSportingGoods)
        {
            if (sGoods.goods_id == goodsId)
                return sGoods.goods_level;
        }

        return 0;
    }

    /// <summary>
    /// Returns the live list element, not a copy, so edits by the caller change the cached state.
    /// </summary>
    public SportingGoods GetGoods(int goodsid)
    {
        foreach (SportingGoods sGoodf in _listSportingGoods)
        {
            if (sGoodf.goods_id == goodsid)
            {
                return sGoodf;
            }
        }
        return null;
    }

	/// <summary>
	/// Sets durability to 100 only in the local list, for every entry with the id, without any
	/// server request.
	/// </summary>
	public void ResetDurability(int goodsId)
	{
		foreach (SportingGoods sGood in _listSportingGoods)
		{
			if (sGood.goods_id == goodsId)
			{
				sGood.durability = 100;
			}
		}
	}

	#endregion

	#region request api 

	/// <summary>
	/// On failure nothing is merged and success is never invoked, and the methods below follow the
	/// same pattern.
	/// </summary>
	public void OnRequestGymInfo(Action success)
	{
		HealthClubService.RequestGymInfo((result, result_listSporting, result_listOpenSlot, result_dicCharStats) =>
		{
			if (result.isSuccess)
			{
                init = true;
                SetListSportingGoods(result_listSporting);
				SetListSlotData(result_listOpenSlot);
				SetCharStats(result_dicCharStats);
				success.Invoke();
			}
		});
	}

	public void OnRequestBuyGoods(int goodsID, bool isCash, Action success)
	{
		HealthClubService.RequestInstall(goodsID, isCash, (result, result_listSporting) =>
		{
			if(result.isSuccess)
			{
				SetListSportingGoods(result_listSporting);
				success.Invoke();
			}
		});
	}

	public void OnRequestGradeUp(int goodsID, bool isCash, Action success)
	{
		HealthClubService.RequestGoodsLevelUp(goodsID, isCash, (result, result_listSporting) =>
		{
			if (result.isSuccess)
			{
				SetListSportingGoods(result_listSporting);
				success.Invoke();
			}
		});
	}

	/// <summary>
	/// The single-goods repair always sends isAd as false, while the list overload below forwards
	/// the caller's flag.
	/// </summary>
	public void OnRequestRepair(int goodsID, Action success)
	{
		HealthClubService.RequestRepairGoods(new List<int> {goodsID}, (result, result_listSporting) =>
		{
			if (result.isSuccess)
			{
				SetListSportingGoods(result_listSporting);
				success.Invoke();
			}
		}, false);
	}

    public void OnRequestRepair(List<int> listGoods, Action success, bool isAd = false)
    {
        HealthClubService.RequestRepairGoods(listGoods, (result, result_listSporting) =>
        {
            if (result.isSuccess)
            {
                SetListSportingGoods(result_listSporting);
                success.Invoke();
            }
        }, isAd);
    }
    

	/// <summary>
	/// The server response decides which slot opens, and GetCurSlotPrice gives the price expected
	/// for it.
	/// </summary>
	public void OnRequestUnlockSlot(Action success)
	{
		HealthClubService.RequestUnlockSlot((result, result_listSlot) =>
		{
			if (result.isSuccess)
			{
				SetListSlotData(result_listSlot);
				success.Invoke();
			}
		});
	}

	/// <summary>
	/// The affordability check only compares against PCDataManager's GymPoint and deducts nothing.
	/// When points fall short, remaining purchases are max(0, BuyCount - bought). With BuyCount 5
	/// and 3 bought, 2 remain, and a yes/no popup leads to the gym point shop popup. With 5 bought,
	/// only the plain "not enough" popup appears. If the first GYMPOINT product is not a
	/// ShopProductData, nothing is shown.
	/// </summary>
	public void TryTraining(int _useGymPoint, List<int> _slots, List<int> _stats, int _curCharId, Action _OnTrainingSuccess)
	{
		if (_useGymPoint <= PCDataManager.instance.GymPoint)
		{
			OnRequestTraining(_slots, _stats, _curCharId, _OnTrainingSuccess);			
		}
		else
		{
			var products = ShopService.GetShopProductList(ShopCategory.GYMPOINT);
			if (products[0] is ShopProductData productData)
			{
				GympointProduct gymPoint = BaseTable<int, GympointProduct, GympointProductContainer, GympointProductTable>.Instance.Get(productData.productId);
                var maxBuyCount = gymPoint.BuyCount;
                var buyCount = Mathf.Max(0, maxBuyCount - productData.buyCount);

                if (buyCount > 0)
                {
                    string titleStr = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_NotEnoughGympoint_Title");
                    string descStr = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_NotEnoughGympoint_Desc");

                    UIPopupUtil.ShowCommonPopup(titleStr, descStr, CommonPopupType.YES_NO,
                        () =>
                        {
                            UIPopupShortcut.ShowGymPointPopup(productData, OnClickBuyItem, OnClickBuyBundleItem);
                        });
                }
                else 
				{
                    string titleStr = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_NotEnoughGympoint2_Title");
                    string descStr = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_NotEnoughGympoint2_Desc");

                    UIPopupUtil.ShowCommonPopup(titleStr, descStr);
                }
            }			
		}
	}


    /// <summary>
    /// A package buys every remaining purchase (BuyCount 5 with 2 bought gives 3), and a single buy
    /// is always 1.
    /// </summary>
    static int GetProductCount(ShopProductData productData, bool gymPackage = false)
    {
        var gymPoint = BaseTable<int, GympointProduct, GympointProductContainer, GympointProductTable>.Instance.Get(productData.productId);
        var maxBuyCount = gymPoint.BuyCount;
       
		if (gymPackage)
		{
            return maxBuyCount - productData.buyCount;
        }

        return 1;
    }

    /// <summary>
    /// These static handlers re-read the GYMPOINT product list when clicked instead of reusing the
    /// product shown in the popup.
    /// </summary>
    static public void OnClickBuyItem()
    {
        var products = ShopService.GetShopProductList(ShopCategory.GYMPOINT);

        if (products[0] is ShopProductData productData )
        {
            BuyItem(productData);
        }
    }

    static public void OnClickBuyBundleItem()
    {
        var products = ShopService.GetShopProductList(ShopCategory.GYMPOINT);

        if (products[0] is ShopProductData productData)
        {
            BuyItem(productData, true);
        }
    }

    /// <summary>
    /// Acts only for products absent from the in-app purchase table. For a single buy the price
    /// comes from GetGymPointPrice with a count of 1. For a package it uses the remaining count,
    /// clamped at 0. The chosen price goes to ResourceShortage.CheckHardCurrency with a callback
    /// that requests productCount units.
    /// </summary>
    static void BuyItem( ShopProductData productData, bool gymPointPackage= false)
    {
        var productCount = GetProductCount(productData, gymPointPackage);

        var inAppPurchase = BaseTable<int, InAppPurchaseData, InAppPurchaseContainer, InAppPurchaseTable>.Instance.Exists(productData.productId);


        if (!inAppPurchase)
        {
            GympointProduct gymPoint = BaseTable<int, GympointProduct, GympointProductContainer, GympointProductTable>.Instance.Get(productData.productId);

            var gymPointPrice = CommonLogicFunc.GetGymPointPrice(gymPoint.priceAmount, productData.buyCount, 1);

            var maxBuyCount = gymPoint.BuyCount;
            var buyCount = Mathf.Max(0, maxBuyCount - productData.buyCount);
            int price = CommonLogicFunc.GetGymPointPrice(gymPoint.priceAmount, productData.buyCount, buyCount);


            ResourceShortage.CheckHardCurrency(gymPointPackage? price: gymPointPrice, () =>
            {
                ShopService.RequestPurchaseShopProduct(productData.productId, null, 0, productCount, false);

            });
        }
    }

    public void OnRequestTraining(List<int> goodsSlots, List<int> goodsStatIndex, int charId, Action success)
    {
        HealthClubService.RequestTraining(goodsSlots, goodsStatIndex, charId,
            (result, beforeGoods, afterGoods, afterStatData, expList, grtSuccess, durability) =>
        {
            if (result.isSuccess)
            {
                // The snapshot must be cloned before SetCharStats, because that call overwrites
                // the cached StatData in place. charId must already be stored or the indexer
                // throws.
                StatData beforeStatData = new StatData();
                foreach (var stat in dicCharStats[charId])
                {
                    beforeStatData.Add(stat.Key, stat.Value.Clone());
                }

                SetCharStats(charId, afterStatData);
                SetListSportingGoods(afterGoods);

                Intent info = new Intent();
                info.AddIntentData("EXP_LIST", expList);
                info.AddIntentData("GOODS_SLOTS", goodsSlots);
                info.AddIntentData("GOODS_STATS", goodsStatIndex);
                info.AddIntentData("BEFORE_GOODS", beforeGoods);
                info.AddIntentData("AFTER_GOODS", afterGoods);
                info.AddIntentData("GREAT_SUCCESS", grtSuccess);
                info.AddIntentData("BEFORE_STATS", beforeStatData);
                info.AddIntentData("AFTER_STATS", afterStatData);
                info.AddIntentData("CHAR_ID", charId);
                info.AddIntentData("DURABILITY", durability);
                info.AddIntentData("ACTION", success);
                // The caller's success action is not run here. It travels in the intent under
                // "ACTION" to the result scene.
                GameManager.instance.Goto("HealthClubResult1", info);
            }
        });
    }
    #endregion
    public int GetRequiredEXP(int statLv)
    {
        // Indexes the level-to-experience table directly by stat level.
        return BaseTable<int, TrainingCharcterData, GymContainer, GymTable>.Instance.TrainingStatsLevelExp[statLv];
    }

    /// <summary>
    /// Takes the last unlocked key met during enumeration, adds one, and returns that slot's table
    /// price, or 0 when no such slot exists. Example: slots 1 and 2 unlocked gives slot 3's price.
    /// </summary>
    public int GetCurSlotPrice()
    {
        int curOpenSlot = 0;

        HealthClubSlotData data;
        foreach (int key in dicOpenSlot.Keys)
        {
            dicOpenSlot.TryGetValue(key, out data);
            if (data != null && data.IsUnlock)
                curOpenSlot = key;
        }

        curOpenSlot += 1;

        SportsGoodsSlotData slotData;
        BaseTable<int, TrainingCharcterData, GymContainer, GymTable>.Instance.SportsGoodsSlot.TryGetValue(curOpenSlot, out slotData);

        int price = 0;
        if (slotData != null)
        {
            price = slotData.UnlockPrice;
        }

        return price;
    }

    /// <summary>
    /// Counts training characters whose EquipFaceID costume is owned, which can include characters
    /// with no stored stats.
    /// </summary>
    public int GetMyCharCount()
    {
        var goodsList = BaseTable<int, TrainingCharcterData, GymContainer, GymTable>.Instance.GetTrainingCharacterData();

        int count = 0;
        for (int i = 0; i < goodsList.Count; i++)
        {
            if (GameItemManager.instance.IsOwnCostume(goodsList[i].EquipFaceID))
                count++;
        }

        return count;
    }
}
