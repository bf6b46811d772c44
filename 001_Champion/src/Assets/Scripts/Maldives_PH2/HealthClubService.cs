/*
 * Static request helpers for the gym feature, each sending one "Gym/..." request through
 * TelteRexController.SendPacket and handing the parsed response to a caller-supplied delegate.
 * Every method follows the same path: build a JsonData body, send it, and in the response
 * callback, only when result.isSuccess, deserialize the named ack fields and refresh the player
 * profile through PCDataManager. The delegate is then invoked whether or not the request
 * succeeded, so any value whose field was absent, or whose request failed, arrives as null. Init
 * caches the "GymGoodsRepair" ad unit that RequestRepairGoods attaches to ad-backed repairs, so
 * Init has to run before those requests.
 */
using UnityEngine;
using System.Collections.Generic;
using TelteRex;
using TelteRex.LitJson;
using Evdebex.Advertisement;
using Evdebex.Gym;
using Evdebex.Stat;
using Evdebex.Xml;

namespace Assets.Scripts.Maldives_PH2
{
    public static class HealthClubService
    {
        /// <summary>
        /// Receives the equipped goods, the open slot numbers and the per-character stats keyed by
        /// int; any of the three may be null.
        /// </summary>
        public delegate void OnGymInfo(MaldivesResult result, List<SportingGoods> listSporting, List<int> listOpenSlot, Dictionary<int, StatData> charStats);
        /// <summary>
        /// The before list comes from LAST_SPORTING_GOODS_LIST and the after list from
        /// SPORTING_GOODS_LIST; the three trailing lists are parsed independently and may each be
        /// null.
        /// </summary>
        public delegate void OnTraining(MaldivesResult result, List<SportingGoods> beforeListSporting, List<SportingGoods> afterListSporting, StatData charStats, List<int> expList, List<float> grtList, List<int> durabilityList);
        public delegate void OnRepairGoods(MaldivesResult result, List<SportingGoods> listSporting);
        public delegate void OnInstallGoods(MaldivesResult result, List<SportingGoods> listSporting);
        public delegate void OnSlotUnlock(MaldivesResult result, List<int> listSlots);
        public delegate void OnLevelUpGoods(MaldivesResult result, List<SportingGoods> listSporting);

        /// <summary>
        /// Stays null until Init runs, and also stays null if the ad table has no "GymGoodsRepair"
        /// entry.
        /// </summary>
        public static AdUnitData adGymGoodsRepair;
        /// <summary>
        /// Holds ParamCondition as an int, for example "3" becomes 3; it stays null when
        /// ParamCondition does not parse as an integer.
        /// </summary>
        public static int? adConditionadGymGoodsRepair;

        public static void Init()
        {
            adGymGoodsRepair = BaseTable<int, AdUnitData, AdContainer, AdTable>.Instance.Get("GymGoodsRepair");
			if (adGymGoodsRepair != null)
			{
				int count = 0;
				// TryParse leaves the cached condition untouched on a non-numeric value instead of
				// throwing.
				if (int.TryParse(adGymGoodsRepair.ParamCondition, out count))
				{
					adConditionadGymGoodsRepair = count;
				}
			}
        }

        public static void RequestGymInfo(OnGymInfo OnGymInfo)
        {
            // The request body is an empty object because this request sends no parameters.
            var jsonData = new JsonData();

            List<SportingGoods> listSporting = null;
			List<int> listOpenSlot = null;
            Dictionary<int,StatData> dicCharStats = null;

            TelteRexController.Instance.SendPacket("Gym/RequestGymInfo", jsonData, delegate (MaldivesResult result, JsonData req, JsonData ack) {
                if (result.isSuccess)
                {
                    if (ack.ContainsKey("SPORTING_GOODS_LIST"))
                    {
                        listSporting = JsonMapper.ToObject<List<SportingGoods>>(ack["SPORTING_GOODS_LIST"].ToJson());
                    }

					if (ack.ContainsKey("OPEN_SLOT"))
					{
						listOpenSlot = JsonMapper.ToObject<List<int>>(ack["OPEN_SLOT"].ToJson());
					}
                    
                    if(ack.ContainsKey("CHARACTER_STAT_LIST"))
                    {
                        dicCharStats = JsonMapper.ToObject<Dictionary<int, StatData>>(ack["CHARACTER_STAT_LIST"].ToJson());
                    }

					// The whole ack is passed to RefreshProfile, and only when a gym point balance
					// is present in it.
					if (ack.ContainsKey("WEALTH_GYM_POINT"))
					{
                        var pcDataManager = PCDataManager.instance;
                        pcDataManager.RefreshProfile(ack, true);
					}
                }

                // Runs on failure too, so the caller must check result before trusting the null
                // arguments.
                if (OnGymInfo != null)
                {
                    OnGymInfo(result, listSporting, listOpenSlot, dicCharStats);
                }
            });
        }

        public static void RequestTraining(List<int> slots, List<int> stats, int char_id, OnTraining onTraining)
        {
            var jsonData = new JsonData();

            List<SportingGoods> listSporting = null;
            List<SportingGoods> before_listSporting = null;
			StatData charStats = null;
            List<int> expList = null;
            List<int> durabilityList = null;
            List<float> grtList = null;
			
            // Slots and stats are sent as two separate JSON arrays, each copied element by element
            // in the caller's order; empty lists produce empty arrays.
            JsonData json_slots = new JsonData();
			json_slots.DeclareArray();
			foreach (var slot in slots)
			{
				json_slots.Add(slot);
			}
			jsonData["GOODS_SLOT"] = json_slots;

			JsonData json_stats = new JsonData();
			json_stats.DeclareArray();
			foreach (var stat in stats)
			{
				json_stats.Add(stat);
			}
			jsonData["GOODS_STAT"] = json_stats;

			// The character ID is sent as a plain number next to the two arrays.
			jsonData["CHARACTER_ID"] = char_id;

			TelteRexController.Instance.SendPacket("Gym/RequestTraining", jsonData, delegate (MaldivesResult result, JsonData req, JsonData ack) {
				if (result.isSuccess)
				{
					if (ack.ContainsKey("SPORTING_GOODS_LIST"))
					{
						listSporting = JsonMapper.ToObject<List<SportingGoods>>(ack["SPORTING_GOODS_LIST"].ToJson());
					}
					if (ack.ContainsKey("LAST_SPORTING_GOODS_LIST"))
					{
                        before_listSporting = JsonMapper.ToObject<List<SportingGoods>>(ack["LAST_SPORTING_GOODS_LIST"].ToJson());
					}
                    if (ack.ContainsKey("CHARACTER_STAT"))
					{
						charStats = JsonMapper.ToObject<StatData>(ack["CHARACTER_STAT"].ToJson());
					}

					// The profile refresh is skipped when no gym point balance comes back.
					if (ack.ContainsKey("WEALTH_GYM_POINT"))
                    {
                        var pcDataManager = PCDataManager.instance;
                        pcDataManager.RefreshProfile(ack, true);
					}

                    if (ack.ContainsKey("DURABILITY_LIST"))
					{
						durabilityList = JsonMapper.ToObject<List<int>>(ack["DURABILITY_LIST"].ToJson());
					}

                    // Parsed as floats, unlike the experience and durability lists, which are
                    // parsed as ints.
                    if (ack.ContainsKey("GREAT_SUCCESS"))
                    {
                        grtList = JsonMapper.ToObject<List<float>>(ack["GREAT_SUCCESS"].ToJson());
                    }

                    if (ack.ContainsKey("EXP_LIST"))
                    {
                        expList = JsonMapper.ToObject<List<int>>(ack["EXP_LIST"].ToJson());
                    }
				}

				if (onTraining != null)
				{
					// The argument order is before-list first, then after-list, which is the
					// reverse of how the locals are declared.
					onTraining(result, before_listSporting, listSporting, charStats, expList, grtList, durabilityList);
				}
			});
        }

        public static void RequestRepairGoods(List<int> listGoods, OnRepairGoods onRepairGoods, bool isAd = false)
        {
            var jsonData = new JsonData();
			
			List<SportingGoods> listSporting = null;

			JsonData jsonGoodsList = new JsonData();
			jsonGoodsList.DeclareArray();
			// Each goods ID is added in order; an empty list is sent as an empty array.
			foreach (var goodsID in listGoods)
			{
				jsonGoodsList.Add(goodsID);
			}
			jsonData["GOODS_LIST"] = jsonGoodsList;

			// The ad ID is attached only when the caller asks for an ad repair and Init has found
			// the ad unit; otherwise a plain repair request is sent.
			if (isAd && adGymGoodsRepair != null)
			{
				AdService.Set(jsonData, adGymGoodsRepair.ID);
			}
			
			TelteRexController.Instance.SendPacket("Gym/RequestRepairSportingGoods", jsonData, delegate (MaldivesResult result, JsonData req, JsonData ack) {
				if (result.isSuccess)
				{
                    var adManager = Champion.Advertisement.AdManager.instance;
                    // The ad manager is refreshed from the ack before the goods list is parsed.
                    adManager.Refresh(ack);

					if (ack.ContainsKey("SPORTING_GOODS_LIST"))
					{
						listSporting = JsonMapper.ToObject<List<SportingGoods>>(ack["SPORTING_GOODS_LIST"].ToJson());
					}

					// Unlike RequestGymInfo, this passes the USER_DATA sub-object rather than the
					// whole ack, with no presence check.
					PCDataManager.instance.RefreshProfile(ack["USER_DATA"], true);
				}

				if (onRepairGoods != null)
				{
					onRepairGoods(result, listSporting);
				}
			});
        }

        public static void RequestInstall(int goods_id, bool isCash, OnInstallGoods onInstall)
        {
            var jsonData = new JsonData();

            List<SportingGoods> listSporting = null;

			jsonData["GOODS_ID"] = goods_id;
			// The cash flag is sent as given, alongside the goods ID.
			jsonData["PRICE_IS_CASH"] = isCash;

			TelteRexController.Instance.SendPacket("Gym/RequestInstallSportingGoods", jsonData, delegate (MaldivesResult result, JsonData req, JsonData ack) {
				if (result.isSuccess)
				{
					if (ack.ContainsKey("SPORTING_GOODS_LIST"))
					{
						listSporting = JsonMapper.ToObject<List<SportingGoods>>(ack["SPORTING_GOODS_LIST"].ToJson());
					}

					PCDataManager.instance.RefreshProfile(ack["USER_DATA"], true);
				}

				if (onInstall != null)
				{
					onInstall(result, listSporting);
				}
			});
        }

        /// <summary>
        /// Same request and response shape as RequestInstall, sent to the level-up service.
        /// </summary>
        public static void RequestGoodsLevelUp(int goods_id, bool isCash, OnLevelUpGoods onLevelUp)
        {
			var jsonData = new JsonData();

			List<SportingGoods> listSporting = null;

			jsonData["GOODS_ID"] = goods_id;
			jsonData["PRICE_IS_CASH"] = isCash;

			TelteRexController.Instance.SendPacket("Gym/RequestLevelupSportingGoods", jsonData, delegate (MaldivesResult result, JsonData req, JsonData ack) {
				if (result.isSuccess)
				{
					if (ack.ContainsKey("SPORTING_GOODS_LIST"))
					{
						listSporting = JsonMapper.ToObject<List<SportingGoods>>(ack["SPORTING_GOODS_LIST"].ToJson());
					}

					PCDataManager.instance.RefreshProfile(ack["USER_DATA"], true);
				}

				if (onLevelUp != null)
				{
					onLevelUp(result, listSporting);
				}
			});
        }

        /// <summary>
        /// Takes no parameters; the callback receives the updated list of open slot numbers.
        /// </summary>
        public static void RequestUnlockSlot(OnSlotUnlock onSlotUnlock)
        {
			var jsonData = new JsonData();

			List<int> listSlots = null;

			TelteRexController.Instance.SendPacket("Gym/RequestUnlockSlot", jsonData, delegate (MaldivesResult result, JsonData req, JsonData ack) {
				if (result.isSuccess)
				{
					if (ack.ContainsKey("OPEN_SLOT"))
					{
						listSlots = JsonMapper.ToObject<List<int>>(ack["OPEN_SLOT"].ToJson());
					}

					PCDataManager.instance.RefreshProfile(ack["USER_DATA"], true);
				}

				if (onSlotUnlock != null)
				{
					onSlotUnlock(result, listSlots);
				}
			});   
        }
    }
}
