/*
 * Client-side cache of gacha data: price items and sale details per gacha index, user ticket
 * holdings per ticket id, and active discounts. Init fills it from the Intent, LoadGachaShop and
 * LoadGachaTicket replace parts of it from GachaService, and PurchaseGachaItem applies rewards and
 * folds the returned ticket amount and discount into the cache before forwarding the result to the
 * caller. Caches are replaced only on successful responses, so a failed call leaves the old data.
 * Find is a static lookup that returns null when the singleton is not available.
 */
using System.Collections.Generic;
using Facebook.Unity;
using Evdebex.Gacha;
using Evdebex.GameAuth;
using Evdebex.Rewards;
using Evdebex.UserData;
using Evdebex.Xml;
using TelteRex.Util;
using UnityEngine;

namespace TelteRex
{
    public class IxbenixsGacha : MaldivesBase<IxbenixsGacha>
    {
        /// <summary>
        /// Keyed by TicketId; built in Init from a list, replaced whole by LoadGachaTicket and
        /// updated per entry by RefreshTIcket.
        /// </summary>
        private Dictionary<int, GachaTicketHoldingAmount> _gachaTicketHoldings;
        /// <summary>
        /// Keyed by gacha item index; each value lists that item's price options.
        /// </summary>
        private Dictionary<int, List<GachaPriceItem>> _gachaShop;
        private Dictionary<int, List<GachaItemSaleInfo>> _gachaShopDetail;
        /// <summary>
        /// Discounts are matched by GachaIdx together with SalesCount; RefreshDiscountDataList
        /// drops expired ones.
        /// </summary>
        private List<GachaDiscountData> _gachaDiscountList;

        public Dictionary<int, GachaTicketHoldingAmount> GachaTickets
        {
            get { return _gachaTicketHoldings; }
        }

        public Dictionary<int, List<GachaPriceItem>> GachaShops
        {
            get { return _gachaShop; }
        }

        public Dictionary<int, List<GachaItemSaleInfo>> GachaShopDetailInfo
        {
            get { return _gachaShopDetail; }
        }

        public List<GachaDiscountData> GachaDiscountList
        {
            get { return _gachaDiscountList; }
        }

        public override void Init(Intent it)
        {
            // The shop, detail and discount entries are read with as-casts, so a missing or
            // differently typed value leaves that field null.
            _gachaShop = it["GACHAITEM_LIST"] as Dictionary<int, List<GachaPriceItem>>;
            _gachaShopDetail = it["GACHAITEM_DETAIL_LIST"] as Dictionary<int, List<GachaItemSaleInfo>>;
            _gachaDiscountList = it["GACHA_DISCOUNT_LIST"] as List<GachaDiscountData>;
            List<GachaTicketHoldingAmount> list = it["GACHA_TICKET_HOLDINGS"] as List<GachaTicketHoldingAmount>;

            _gachaTicketHoldings = new Dictionary<int, GachaTicketHoldingAmount>();

            // The ticket list is copied into the dictionary; Dictionary.Add throws on a repeated
            // TicketId, and a null list throws in the foreach.
            foreach (GachaTicketHoldingAmount item in list)
            {
                _gachaTicketHoldings.Add(item.TicketId, item);
            }

            // base.Init runs last, after every cache field is set.
            base.Init(it);
        }


        //compulsorily reloading
        public void LoadGachaShop(OnActionResult result)
        {
            // The shop and detail tables are replaced together, and only on success; discounts and
            // tickets are left alone. The caller's callback, if any, gets the raw result either
            // way.
            GachaService.DownloadGachaInfo(
                delegate(MaldivesResult download_result, Dictionary<int, List<GachaPriceItem>> shopInfo,
                    Dictionary<int, List<GachaItemSaleInfo>> gachaTable)
                {
                    if (download_result.isSuccess)
                    {
                        _gachaShop = shopInfo;
                        _gachaShopDetail = gachaTable;
                    }

                    if (result != null)
                        result(download_result);
                });
        }

        public void LoadGachaTicket(OnActionResult result)
        {
            GachaService.GetUserTicketHoldings(
                delegate(MaldivesResult load_result, Dictionary<int, GachaTicketHoldingAmount> ticketList)
                {
                    // The whole ticket dictionary is replaced on success, not merged.
                    if (load_result.isSuccess)
                        _gachaTicketHoldings = ticketList;

                    if (result != null)
                        result(load_result);
                });
        }

        public void PurchaseGachaItem(int gachaitemIdx, int gachaSaleIdx,
            GachaService.OnBuyGachaItem result)
        {
            GachaService.BuyGachaItem(gachaitemIdx, gachaSaleIdx,
                delegate(MaldivesResult buy_result,
                    List<GameItemReward> rewardList,
                    ProfileData profile,
                    GachaTicketHoldingAmount ticketRemainAmount,
                    GachaDiscountData discountData,
                    GachaItemSaleInfo bonus_item)
                {
                    // On success the rewards are applied and the cache updated before the caller's
                    // callback runs, so the callback already sees the new ticket count and
                    // discount; all six values are passed on even on failure.
                    if (buy_result.isSuccess)
                    {
                        RewardService.ApplyReward(rewardList);
                        RefreshTIcket(ticketRemainAmount);
                        RefreshDiscountData(discountData);
                    }

                    if (result != null)
                        result(buy_result, rewardList, profile, ticketRemainAmount, discountData, bonus_item);
                });
        }

        public void RefreshDiscountData(GachaDiscountData discountData)
        {
            // Null input changes nothing. Otherwise expired discounts are pruned first, then the
            // entry with the same GachaIdx and SalesCount is replaced or the new one appended, and
            // a null list becomes a one-element list. Example: with (5, 1) and (5, 2) stored, an
            // update for (5, 2) replaces the second and one for (5, 3) is appended.
            if (discountData == null) return;
            RefreshDiscountDataList();

            if (_gachaDiscountList == null)
            {
                _gachaDiscountList = new List<GachaDiscountData>();
                _gachaDiscountList.Add(discountData);
                return;
            }

            for (int i = 0; i < _gachaDiscountList.Count; i++)
            {
                if (_gachaDiscountList[i].GachaIdx == discountData.GachaIdx &&
                    _gachaDiscountList[i].SalesCount == discountData.SalesCount)
                {
                    _gachaDiscountList[i] = discountData;
                    return;
                }
            }

            _gachaDiscountList.Add(discountData);
        }

        public void RefreshTIcket(GachaTicketHoldingAmount amount)
        {
            // Ignored for null input or before holdings exist. A known TicketId only gets its
            // TicketHoldingAmount copied into the stored object; an unknown one stores the passed
            // object itself.
            if (amount == null) return;
            if(_gachaTicketHoldings == null) return;
            if (_gachaTicketHoldings.ContainsKey(amount.TicketId))
                _gachaTicketHoldings[amount.TicketId].TicketHoldingAmount = amount.TicketHoldingAmount;
            else
                _gachaTicketHoldings.Add(amount.TicketId, amount);
        }

        public static List<GachaPriceItem> Find(int gachaItemIdx)
        {
            // Returns null when the singleton is unavailable or the index has no entry, since
            // TryGetValue leaves find null on a miss.
            if (!Available) return null;
            List<GachaPriceItem> find = null;
            Instance.GachaShops.TryGetValue(gachaItemIdx, out find);
            return find;
        }

        public GachaDiscountData FindDiscountData(int gachaIdx,int salesCount)
        {
            // Returns the first discount matching both keys, or null if none does.
            return _gachaDiscountList.Find(o => o.GachaIdx == gachaIdx && o.SalesCount == salesCount);
        }

        public void RefreshDiscountDataList()
        {
            if (_gachaDiscountList == null) return;
            // Keeps only discounts whose DiscountExpireDate is later than CommonUtil.UTCNow, in a
            // new list; an entry expiring exactly now is dropped.
            List<GachaDiscountData> newDataList =
                _gachaDiscountList.FindAll(o => o.DiscountExpireDate > CommonUtil.UTCNow);

            _gachaDiscountList = newDataList;
        }
    }
}
