/*
 * Wraps the game-item server requests (gear slots, upgrades, combining, selling, costumes, shop
 * purchases, item consumption and clan donations) as static methods that each take a completion
 * delegate. Every method builds a JsonData request, sends it through
 * TelteRexController.Instance.SendPacket to a route, and in the reply handler parses the ack
 * fields only when the result reports success. After success, most handlers bring client-side
 * caches up to date before calling back: the player profile in PCDataManager, MaldivesInventory,
 * GameItemManager, play logs and achievement checks. The caller's delegate then gets the server
 * result plus the parsed payload, which stays null when the request failed.
 */
using System.Collections.Generic;
using TelteRex;
using TelteRex.Core.MaldivesWWW;
using TelteRex.LitJson;
using Evdebex.Clan;
using Evdebex.Experience;
using Evdebex.GameItem;
using Evdebex.Level;
using Evdebex.Rewards;
using Evdebex.Stat;
using Evdebex.UserData;

/// <summary>
/// Stateless wrapper: holds no fields, so calls do not depend on one another except through the
/// shared singletons they update.
/// </summary>
public class GameItemService
{
	/// <summary>
	/// Each delegate takes the server result first, then whatever the matching request parses from
	/// the ack; callers should check result.isSuccess before trusting the payload.
	/// </summary>
	public delegate void OnDownloadUserInventory(MaldivesResult result, List<InventoryItem> inven);
	public delegate void OnLoadGloves(MaldivesResult result, List<GearItem> gloveList);
	public delegate void OnEquipItem(MaldivesResult result, GameItem item);
	public delegate void OnEquipItems(MaldivesResult result);
	public delegate void OnGlovelevelUp(MaldivesResult result, GearItem resultGlove);
	public delegate void OnGearExchange(MaldivesResult result, GloveCombineResult combineResult, GearItem resultGlove);
	public delegate void OnGearGradeUp(MaldivesResult result, GearItem resultGlove);
	public delegate void OnGearSell(MaldivesResult result);
	public delegate void OnGearDecomposition(MaldivesResult result);
	public delegate void OnRequestPurchasedCostume(MaldivesResult result, List<InventoryItem> purchased);
	public delegate void OnDownloadGameItemInfo(MaldivesResult result, List<GameItemInfo> infoList);
	public delegate void OnDownloadGameshopProduct(MaldivesResult result, List<GameShopProduct> productList);
	public delegate void OnConsumeGameItem(MaldivesResult result, InventoryItem inven);
	public delegate void OnConsumeClanItem(MaldivesResult result, bool useSuccess);
	public delegate void OnGloveDonate(MaldivesResult result, RewardItem rewardInfo, ClanExpChangeInfo expInfo, ClanInfo clanInfo);
	public delegate void OnDeleteExpiredItem(MaldivesResult result);
	public delegate void OnExchangeGoldByCash(MaldivesResult result);
	public delegate void OnDownloadAllInventory(MaldivesResult result, List<InventoryItem> items, List<GearItem> gloves, List<ExperienceData> purchasedGloves);
	public delegate void OnChangeGearOption(MaldivesResult result, GearItem resultGlove);
	public delegate void OnEquipGearSlot(MaldivesResult result, GearSlotItem chagedSlot);
	public delegate void OnReleaseGloveSlot(MaldivesResult result, GearSlotItem changedSlot);
	public delegate void OnPurchaseStatReset(MaldivesResult result, StatData stat);
	public delegate void OnPurchaseGameshopProduct(MaldivesResult result, InventoryItem inven, long? blackGold, ClanExpChangeInfo clanExpInfo);
	public delegate void OnGetPurchasedGloves(MaldivesResult result, List<int> gloveIds);
	public delegate void OnPurchaseGloveSelect(MaldivesResult result, GameItemReward reward);
	public delegate void OnSelectOmegaSet(MaldivesResult result);

	/// <summary>
	/// 장갑 슬롯에 장착
	/// </summary>
	/// <param name="slotIdx"></param>
	/// <param name="gloveSn"></param>
	/// <param name="result"></param>
	public static void EquipGearSlot(byte slotIdx, long gloveSn, OnEquipGearSlot result)
	{
		// Slot index and gear serial go as-is; the reply carries the updated slot but no profile
		// data, so unlike ReleaseGloveSlot no profile refresh happens here.
		JsonData jsonData = new JsonData();
		jsonData["SLOT_IDX"]		= slotIdx;
		jsonData["GEAR_SN"]			= gloveSn;
		TelteRexController.Instance.SendPacket("GameItem/requestUpdateGearSlot", jsonData, delegate(MaldivesResult update_result, JsonData req, JsonData ack)
		{
			// Stays null on failure, so the callback always runs and the caller sees a null slot
			// whenever the request failed.
			GearSlotItem changed_slot = null;
			if(update_result.isSuccess)
			{
				changed_slot = JsonMapper.ToObject<GearSlotItem>(ack["CHANGED_GEAR_SLOT"].ToJson());
			}
			if (result != null)
			{
				result(update_result, changed_slot);
			}
		});
	}
	/// <summary>
	/// 장갑 슬롯에서 해제
	/// </summary>
	/// <param name="slotIdx"></param>
	/// <param name="result"></param>
	public static void ReleaseGloveSlot(byte slotIdx, OnReleaseGloveSlot result)
	{
		JsonData jsonData = new JsonData();
		jsonData["SLOT_IDX"]			= slotIdx;
		TelteRexController.Instance.SendPacket("GameItem/requestReleaseGearSlot", jsonData, delegate(MaldivesResult release_result, JsonData req, JsonData ack)
		{
			GearSlotItem changed_slot = null;
			if(release_result.isSuccess)
			{
				// The profile is refreshed from the full ack before the changed slot is parsed, so
				// the profile is already up to date when the caller's delegate runs.
				PCDataManager.instance.RefreshProfile(ack, true);
				changed_slot = JsonMapper.ToObject<GearSlotItem>(ack["CHANGED_GEAR_SLOT"].ToJson());
			}
			if (result != null)
			{
				result(release_result, changed_slot);
			}
		});
	}
	/// <summary>
	/// 장갑 옵션 변경
	/// </summary>
	/// <param name="gloveSn"></param>
	/// <param name="listOptionID"></param>
	/// <param name="cash"></param>
	/// <param name="onlyValue"></param>
	/// <param name="result"></param>
	public static void ChangeGearOption(long gloveSn, List<int> listOptionID, bool cash, bool onlyValue, OnChangeGearOption result)
	{
		JsonData jsonData = new JsonData();
		jsonData["CHANGE_GEAR_SN"]		= gloveSn;
		jsonData["PRICE_IS_CASH"]		= cash;
		jsonData["ONLY_VALUE"]			= onlyValue;
		// DeclareArray fixes the JSON type, so an empty listOptionID still goes out as an empty
		// array rather than an untyped value; listOptionID itself must not be null because its
		// Count is read.
		JsonData listJSON = new JsonData();
		listJSON.DeclareArray();
		for(int i=0 ; i<listOptionID.Count ; ++i )
		{
			listJSON.Add(listOptionID[i]);
		}
		jsonData["FIX_OPTION_SLOT"] = listJSON;

		TelteRexController.Instance.SendPacket("GameItem/requestChangeGearOption", jsonData, delegate(MaldivesResult change_result, JsonData req, JsonData ack)
		{
			GearItem resultGlove = null;
			if(change_result.isSuccess)
			{
				resultGlove = JsonMapper.ToObject<GearItem>(ack["CHANGED_GEAR"].ToJson());

				// Both the changed gear and the consumed item (the CONSUME_RESULT entry) are
				// written back into the inventory, then the profile is refreshed from the same
				// ack, all before the callback.
				MaldivesInventory.Instance.Refresh(resultGlove);

				var consumeItem = JsonMapper.ToObject<InventoryItem>(ack["CONSUME_RESULT"].ToJson());
				MaldivesInventory.Instance.Refresh(consumeItem);

				PCDataManager.instance.RefreshProfile(ack, true);
			}
			if (result != null)
			{
				result(change_result, resultGlove);
			}
		});
	}
	/// <summary>
	/// 장비 장착 (대표 장비 이외에 사용)
	/// </summary>
	/// <param name="item_sn"></param>
	/// <param name="costume_type"></param>
	/// <param name="result"></param>
	public static void RequestItemEquip(long item_sn, short costume_type, OnEquipItem result)
    {
		JsonData jsonData = new JsonData();
		jsonData["ITEM_SN"] = item_sn;
		jsonData["COSTUME_TYPE"] = costume_type;
		TelteRexController.Instance.SendPacket("GameItem/requestItemEquip", jsonData, delegate(MaldivesResult update_result, JsonData req, JsonData ack)
		{
            // The delegate runs only on success; on a failed request no callback is made at all,
            // so callers must not wait on it to clear UI state after a failure.
            if(update_result.isSuccess)
            {
                // Unlike the gear requests, nothing is cached here; the equipped item parsed from
                // RESULT_ITEM is handed straight to the caller.
                GameItem equipped = JsonMapper.ToObject<GameItem>(ack["RESULT_ITEM"].ToJson());
				if(result != null)
				{
					result(update_result, equipped);
				}
            }
        });
	}
	/// <summary>
	/// 장비 한번에 모두 장착 (대표 장비 포함)
	/// </summary>
	public static void RequestItemEquipAll(List<KeyValuePair<long, short>> requestItems, OnEquipItems resultAction)
	{
		// Each pair is (item serial, costume type as short); the short is cast to CostumeType for
		// EquipmentItemData, e.g. (1001, 2) becomes itemsn 1001 with the CostumeType whose value
		// is 2.
		var jsonData = new JsonData();
		var jsonItemList = new List<EquipmentItemData>();

		foreach (var pair in requestItems) {
			var item = new EquipmentItemData
			{
				itemsn = pair.Key,
				itemType = (CostumeType)pair.Value
			};

			jsonItemList.Add(item);
		}

		// The list is serialized to a JSON string and parsed back into JsonData so it can be
		// embedded as the EQUIP_LIST array inside the request object.
		jsonData["EQUIP_LIST"] = JsonMapper.ToObject(JsonMapper.ToJson(jsonItemList));
		TelteRexController.Instance.SendPacket("GameItem/requestItemEquipAll", jsonData, delegate(MaldivesResult update_result, JsonData req, JsonData ack)
		{
			// resultAction is invoked without a null check, so callers must always supply one, and
			// it gets only the result with no payload.
			resultAction(update_result);
		});
	}

    public static void RequestGloves(OnLoadGloves result)
	{
		TelteRexController.Instance.SendPacket("GameItem/requestGears", new JsonData(), delegate(MaldivesResult load_result, JsonData req, JsonData ack)
		{
			// The gear list comes back even when the inventory is unavailable; only the cache
			// updates are skipped in that case.
			List<GearItem> gearList = null;
			if(load_result.isSuccess)
			{
				gearList = JsonMapper.ToObject<List<GearItem>>(ack["MY_GEARS"].ToJson());
				// Each gear is refreshed into the inventory one by one, and UpdateSlot runs only
				// once after the whole list has been applied.
				if (MaldivesInventory.Available && gearList != null)
				{
					for (int i = 0; i < gearList.Count; i++)
					{
						MaldivesInventory.Instance.Refresh(gearList[i]);
					}
					GameItemManager.instance.UpdateSlot();
				}
			}
			if(result != null)
			{
				result(load_result, gearList);
			}
		});
	}

	/// <summary>
	/// 장갑 강화
	/// </summary>
	/// <param name="targetItemSn"></param>
	/// <param name="materialItemSn"></param>
	/// <param name="priceType"></param>
	/// <param name="result"></param>
	public static void RequestGearUpgrade(long targetItemSn, List<long> materialItemSn, string priceType, OnGlovelevelUp result)
	{
		JsonData jsonData = new JsonData();
		jsonData["TARGET_ITEM_SN"] = targetItemSn;
		JsonData jsonmaterial = new JsonData();
		jsonmaterial.DeclareArray();
		for(int i=0 ; i<materialItemSn.Count ; ++i )
		{
			jsonmaterial.Add(materialItemSn[i]);
		}
		jsonData["MATERIAL_ITEM_SN"] = jsonmaterial;
		jsonData["PRICE_TYPE"]     = priceType;
		// PRICE_IS_CASH is derived from priceType: "C" sends true and any other code, including
		// null, sends false, while PRICE_TYPE still carries the raw string.
		jsonData["PRICE_IS_CASH"]  = (priceType == "C");

		GearItem before = GameItemManager.instance.GetGearItemFromSn(targetItemSn);

		TelteRexController.Instance.SendPacket("GameItem/requestGearLevelup", jsonData, delegate(MaldivesResult up_result, JsonData req, JsonData ack)
		{
			GearItem resultGlove = null;
			if(up_result.isSuccess)
			{
				// On success the ack carries several sections that are applied in turn: profile,
				// period shop products, then the PLAY_LOG_LIST array, which this handler reads
				// without checking that it exists.
				PCDataManager.instance.RefreshProfile(ack, true);
				ShopService.RefreshPeriodProduct(ack);

				PlayLogManager.instance.RefreshPlayLog(ack["PLAY_LOG_LIST"].ParseArray<PlayLog>());

				resultGlove = JsonMapper.ToObject<GearItem>(ack["RESULT_GEAR"].ToJson());

				if (MaldivesInventory.Available)
				{
					// The consumed material gears are removed by serial before the upgraded gear
					// is refreshed; this uses the caller's materialItemSn list, not anything
					// returned by the server.
					for(int i=0 ; i<materialItemSn.Count ; ++i)
					{
						MaldivesInventory.Instance.Remove(GameItemCategory.GEAR, materialItemSn[i]);
					}
					MaldivesInventory.Instance.Refresh(resultGlove);
				}

                // Achievement checks run only after the inventory reflects the upgrade, so they
                // see the new item state.
                AchievementManager.OnRefreshItem();
                AchievementManager.OnAlways();
            }
			if (result != null)
			{
				result(up_result, resultGlove);
			}
		});
	}

	public static void RequestGearExchange(long targetItemSn, long materialItemSn, OnGearExchange result)
	{
		JsonData jsonData = new JsonData();
		jsonData["TARGET_ITEM_SN"] = targetItemSn;
		jsonData["MATERIAL_ITEM_SN"] = materialItemSn;
		TelteRexController.Instance.SendPacket("GameItem/requestGearCombine", jsonData, delegate(MaldivesResult combine_result, JsonData req, JsonData ack)
		{
			GloveCombineResult combine = null;
			if(combine_result.isSuccess)
			{
				PCDataManager.instance.RefreshProfile(ack, true);

				// Play logs are optional in this reply, so they are applied only when the key is
				// present.
				if (JsonExtension.ContainsKey(ack, "PLAY_LOG_LIST")) {
					PlayLogManager.instance.RefreshPlayLog(ack["PLAY_LOG_LIST"].ParseArray<PlayLog>());
				}

				combine = JsonMapper.ToObject<GloveCombineResult>(ack["RESULT_DATA"].ToJson());

                Intent intent = new Intent();
				if (MaldivesInventory.Available)
				{
					// Both input gears are removed and the combined result is added as a new
					// entry; needRefreshGloves is then set even when the inventory cache was
					// unavailable, so the glove list can be rebuilt later.
					MaldivesInventory.Instance.Remove(GameItemCategory.GEAR, targetItemSn);
					MaldivesInventory.Instance.Remove(GameItemCategory.GEAR, materialItemSn);
					MaldivesInventory.Instance.Add(combine.resultGlove);
				}
				GameItemManager.instance.needRefreshGloves = true;
                AchievementManager.OnRefreshItem();
                AchievementManager.OnAlways();
			}
            if (result != null)
			{
				// The result glove is taken from the combine data, so a failed request passes null
				// for both the combine result and the glove.
				result(combine_result, combine, combine != null ? combine.resultGlove : null);
			}
		});
    }

    public static void RequestGearGradeUp(long targetItemSn, OnGearGradeUp callback)
    {
        JsonData jsonData = new JsonData();
        jsonData["GRADEUP_ITEM_SN"] = targetItemSn;
        TelteRexController.Instance.SendPacket("GameItem/requestGearGradeUp", jsonData, delegate (MaldivesResult result, JsonData req, JsonData ack)
        {
            GearItem resultGlove = null;
            if (result.isSuccess)
            {
                PCDataManager.instance.RefreshProfile(ack, true);

                if (JsonExtension.ContainsKey(ack, "PLAY_LOG_LIST")) {
					PlayLogManager.instance.RefreshPlayLog(ack["PLAY_LOG_LIST"].ParseArray<PlayLog>());
				}

                // The grade-up reply is guarded against a null RESULT_DATA; in that case no caches
                // change and the callback gets a null glove even though the request succeeded.
                GearGradeUpResult combine = JsonMapper.ToObject<GearGradeUpResult>(ack["RESULT_DATA"].ToJson());
                if (combine != null)
                {
                    resultGlove = combine.resultGear;
                    if (MaldivesInventory.Available)
                    {
                        // The upgraded gear replaces the original entry by serial, then each
                        // material listed in the reply overwrites its count in the inventory, e.g.
                        // materialID 5 with materialCount 3 sets that material's count to 3.
                        MaldivesInventory.Instance.Remove(GameItemCategory.GEAR, targetItemSn);
                        MaldivesInventory.Instance.Add(combine.resultGear);
                        List<GearGradeUpResultMaterial> mat = combine.materialList;
                        if (mat != null)
                        {
                            foreach (GearGradeUpResultMaterial m in mat)
                            {
                                MaldivesInventory.Instance.RefreshMaterialCount(m.materialID, m.materialCount);
                            }
                        }
                    }
                    GameItemManager.instance.needRefreshGloves = true;

                    AchievementManager.OnRefreshItem();
                    AchievementManager.OnAlways();
                }
            }
            if (callback != null)
            {
                callback(result, resultGlove);
            }
        });
    }

	/// <summary>
	/// 장비 변경 전후 로그
	/// 게임장비의 변화가 있을 경우 호출.
	/// </summary>
	/// <param name="before"></param>
	/// <param name="after"></param>
	public static void RequestEquipGloveLog(GearItem before, GearItem after)
	{
		// Sends a log only, with no callback; before and after must both be non-null since their
		// id and level are read directly.
		JsonData jsonData = new JsonData();
		jsonData["USER_LEVEL"]				= PCDataManager.instance.level;
		jsonData["BEFORE_GLOVE_ID"]			= before.id;
		// Levels are cast to int before being stored in the request.
		jsonData["BEFORE_GLOVE_LEVEL"]		= (int)before.level;
		jsonData["AFTER_GLOVE_ID"]			= after.id;
		jsonData["AFTER_GLOVE_LEVEL"]		= (int)after.level;
		TelteRexController.Instance.SendPacket("Character/RequestLogChangeGlove", jsonData, null);
	}

    /// <summary>
    /// Sell Glove
    /// </summary>
    /// <param name="gloveSnList"></param>
    /// <param name="result"></param>
    public static void GearSell(List<long> gloveSnList, OnGearSell result)
	{
        // Serials are sent as a GEAR_SN_LIST array; after a successful sale the same serials are
        // removed locally, since the reply is used only for the profile refresh.
        JsonData jsonData = new JsonData();
		JsonData listJSON = new JsonData();
		listJSON.DeclareArray();
		foreach(long gear_sn in gloveSnList)
		{
			 listJSON.Add(gear_sn);
		}
		jsonData["GEAR_SN_LIST"] = listJSON;
		TelteRexController.Instance.SendPacket("GameItem/requestGearSell", jsonData, delegate(MaldivesResult update_result, JsonData req, JsonData ack)
		{
			if(update_result.isSuccess)
			{
				PCDataManager.instance.RefreshProfile(ack, true);
				if (MaldivesInventory.Available)
				{
					for(int i=0 ; i<gloveSnList.Count ; ++i)
					{
						MaldivesInventory.Instance.Remove(GameItemCategory.GEAR, gloveSnList[i]);
					}
				}
			}
			if(result != null)
			{
				result(update_result);
			}
		});
	}

    public static void GearDecomposition(List<long> gloveSnList, OnGearDecomposition result)
	{
        JsonData jsonData = new JsonData();
		JsonData listJSON = new JsonData();
		listJSON.DeclareArray();
		foreach(long gear_sn in gloveSnList)
		{
			 listJSON.Add(gear_sn);
		}
		jsonData["GEAR_SN_LIST"] = listJSON;
		TelteRexController.Instance.SendPacket("GameItem/requestDismantleGear", jsonData, delegate(MaldivesResult update_result, JsonData req, JsonData ack)
		{
			if(update_result.isSuccess)
			{
				// The material gained from dismantling arrives as CONSUME_RESULT and is refreshed
				// into the inventory first; the dismantled gears are then removed by serial, with
				// only the removal loop gated on the inventory being available.
				InventoryItem profitMaterial = JsonMapper.ToObject<InventoryItem>(ack["CONSUME_RESULT"].ToJson());
                MaldivesInventory.Instance.Refresh(profitMaterial);
				PCDataManager.instance.RefreshProfile(ack, true);
				if (MaldivesInventory.Available)
				{
					for(int i=0 ; i<gloveSnList.Count ; ++i)
					{
						MaldivesInventory.Instance.Remove(GameItemCategory.GEAR, gloveSnList[i]);
					}
				}
			}
			if(result != null)
			{
				result(update_result);
			}
		});
	}

	public static void RequestPurchasedCostume(CostumeType type, OnRequestPurchasedCostume result)
	{
		JsonData jsonData = new JsonData();
		// The costume type is narrowed to a byte for the request.
		jsonData["COSTUME_TYPE"] = (byte)type;
		TelteRexController.Instance.SendPacket("/GameItem/requestPurchaseCostume", jsonData, delegate(MaldivesResult req_result, JsonData req, JsonData ack)
		{
			List<InventoryItem> purchased = null;
			if(req_result.isSuccess)
			{
				// Each purchased costume is refreshed into the inventory individually; a missing
				// or null list simply skips the loop and returns null to the caller.
				purchased = JsonMapper.ToObject<List<InventoryItem>>(ack["PURCHASED_COSTUMES"].ToJson());
				if(purchased != null)
				{
					for(int i=0 ; i<purchased.Count ; ++i)
					{
						MaldivesInventory.Instance.Refresh(purchased[i]);
					}
				}
			}
			if(result != null)
			{
				result(req_result, purchased);
			}
		});
	}

	public static void RequestDownloadGameItemInfo(OnDownloadGameItemInfo result)
	{
		TelteRexController.Instance.SendPacket("Gameitem/DownloadGameitemInfo", new JsonData(), delegate(MaldivesResult download_result, JsonData req, JsonData ack)
		{
			List<GameItemInfo> infoList = null;
			if(download_result.isSuccess)
			{
				// Item info is handed back to the caller without touching any cache.
				infoList = JsonMapper.ToObject<List<GameItemInfo>>(ack["ITEM_INFO"].ToJson());
			}
			if(result != null)
			{
				result(download_result, infoList);
			}
		});
	}

	public static void RequestDownloadGameshopProduct(int productGroup, OnDownloadGameshopProduct result)
	{
		JsonData jsonData = new JsonData();
		jsonData["PRODUCT_GROUP"] = productGroup;
		TelteRexController.Instance.SendPacket("Gameitem/DownloadGameshopProduct", jsonData, delegate(MaldivesResult download_result, JsonData req, JsonData ack)
		{
			List<GameShopProduct> productList = null;
			if(download_result.isSuccess)
			{
				// Products are returned as parsed; this request does not update any local state.
				productList = JsonMapper.ToObject<List<GameShopProduct>>(ack["SHOP_PRODUCT"].ToJson());
			}
			if(result != null)
			{
				result(download_result, productList);
			}
		});
	}

	public static void RequestPurchaseGameshopProduct(int productId, OnPurchaseGameshopProduct result)
	{
		JsonData jsonData = new JsonData();
		jsonData["PRODUCT_ID"] = productId;
		TelteRexController.Instance.SendPacket("Gameitem/PurchaseGameshopProduct", jsonData, delegate(MaldivesResult purchase_result, JsonData req, JsonData ack)
		{
			long? blackGold = null;
			InventoryItem item = null;
			ClanExpChangeInfo clanExpChange = null;
			if(purchase_result.isSuccess)
			{
				// Each of the three reply sections is optional and stays null when absent, so the
				// callback may receive any mix of item, black gold and clan experience.
				if(JsonExtension.ContainsKey(ack, "INVENTORY_ITEM"))
					item = JsonMapper.ToObject<InventoryItem>(ack["INVENTORY_ITEM"].ToJson());
				if(JsonExtension.ContainsKey(ack, "CLAN_EXP_INFO"))
					clanExpChange = JsonMapper.ToObject<ClanExpChangeInfo>(ack["CLAN_EXP_INFO"].ToJson());
				if(JsonExtension.ContainsKey(ack, "SHARE_CASH_RESULT"))
					blackGold = (long)ack["SHARE_CASH_RESULT"];

				PCDataManager.instance.RefreshProfile(ack, true);

				MaldivesInventory.Instance.Refresh(item);

				// The clan inventory is marked for refresh after any successful purchase, whether
				// or not the reply contained clan experience.
				ClanManager.instance.isNeedRefreshClanInventory = true;
			}
			if(result != null)
			{
				result(purchase_result, item, blackGold, clanExpChange);
			}
		});
	}

	public static void RequestConsumeGameItem(long itemSn, int count, OnConsumeGameItem result)
	{
		JsonData jsonData = new JsonData();
		jsonData["ITEM_SN"] = itemSn;
		jsonData["CONSUME_COUNT"] = count;
		// With no GameManager instance the match type is sent as 0, so consumption outside a match
		// still produces a valid request.
		jsonData["MATCH_TYPE"] = (GameManager.instance == null) ? 0 : (int)GameManager.instance.matchType;
		TelteRexController.Instance.SendPacket("Gameitem/ConsumeGameitem", jsonData, delegate(MaldivesResult consume_result, JsonData req, JsonData ack)
		{
			InventoryItem inven = null;
			if(consume_result.isSuccess)
			{
				// CONSUME_RESULT is required here and read without checking; it is applied to the
				// inventory after the profile refresh, and play logs are then refreshed from the
				// whole ack.
				inven = JsonMapper.ToObject<InventoryItem>(ack["CONSUME_RESULT"].ToJson());
				PCDataManager.instance.RefreshProfile(ack, true);
				MaldivesInventory.Instance.Refresh(inven);

				PlayLogManager.instance.RefreshPlayLog(ack);

				AchievementManager.OnRefreshItem();
				AchievementManager.OnAlways();
			}
			if(result != null)
			{
				result(consume_result, inven);
			}
		});
	}

	public static void RequestUseItemByCash(int productId, int consumeCount, OnConsumeGameItem result)
	{
		JsonData jsonData = new JsonData();
		// This goes to the same consume route as RequestConsumeGameItem but identifies the item by
		// PRODUCT_ID instead of ITEM_SN, and always sends a CONSUME_COUNT of 1.
		jsonData["PRODUCT_ID"] = productId;
		jsonData["CONSUME_COUNT"] = 1;
		jsonData["MATCH_TYPE"] = (GameManager.instance == null) ? 0 : (int)GameManager.instance.matchType;
		
		TelteRexController.Instance.SendPacket("Gameitem/ConsumeGameitem", jsonData, delegate(MaldivesResult consume_result, JsonData req, JsonData ack)
		{
			InventoryItem inven = null;
			if(consume_result.isSuccess)
			{
				// Unlike RequestConsumeGameItem, CONSUME_RESULT is treated as optional here, so
				// inven can be null even on success.
				if(JsonExtension.ContainsKey(ack, "CONSUME_RESULT"))
				{
					inven = JsonMapper.ToObject<InventoryItem>(ack["CONSUME_RESULT"].ToJson());
					MaldivesInventory.Instance.Refresh(inven);
				}
				PCDataManager.instance.RefreshProfile(ack, true);

				PlayLogManager.instance.RefreshPlayLog(ack);

				AchievementManager.OnRefreshItem();
				AchievementManager.OnAlways();
			}
			if(result != null)
			{
				result(consume_result, inven);
			}
		});
	}

	public static void RequestConsumeClanItem(long clanIdx, long memberIdx, byte slotNo, eIAPGoodsType goodsType, OnConsumeClanItem result)
	{
		JsonData jsonData = new JsonData();
		jsonData["CLAN_IDX"] = clanIdx;
		jsonData["MEMBER_IDX"] = memberIdx;
		// The goods type enum and the slot byte are both widened to int for the request.
		jsonData["GOODS_TYPE"] = (int)goodsType;
		jsonData["SLOT_NO"] = (int)slotNo;

		TelteRexController.Instance.SendPacket("Gameitem/ConsumeClanitem", jsonData, delegate(MaldivesResult consume_result, JsonData req, JsonData ack)
		{
			bool useSuccess = false;
			if(consume_result.isSuccess)
			{
				// CONSUME_RESULT is read as a bool here; it stays false on failure, so the caller
				// should check both the result and this flag.
				useSuccess = (bool)ack["CONSUME_RESULT"];
			}
			if(result != null)
			{
				result(consume_result, useSuccess);
			}
		});
	}

	public static void GloveDonate(long clanIdx, List<long> gloveSnList, OnGloveDonate result)
	{
		JsonData jsonData = new JsonData();
		JsonData listJSON = new JsonData();
		listJSON.DeclareArray();
		foreach(long gear_sn in gloveSnList)
		{
			 listJSON.Add(gear_sn);
		}
		jsonData["CLAN_IDX"] = clanIdx;
		jsonData["GEAR_SN_LIST"] = listJSON;
		TelteRexController.Instance.SendPacket("GameItem/requestGearDonate", jsonData, delegate(MaldivesResult update_result, JsonData req, JsonData ack)
		{
			RewardItem rewardInfo = null;
			ClanExpChangeInfo expInfo = null;
			ClanInfo clanInfo = null;
			if(update_result.isSuccess)
			{
				// REWARD_INFO and EXP_INFO are read unconditionally on success, while CLAN_INFO is
				// optional and may reach the callback as null.
				rewardInfo = JsonMapper.ToObject<RewardItem>(ack["REWARD_INFO"].ToJson());
				expInfo = JsonMapper.ToObject<ClanExpChangeInfo>(ack["EXP_INFO"].ToJson());
				if(JsonExtension.ContainsKey(ack, "CLAN_INFO"))
					clanInfo = JsonMapper.ToObject<ClanInfo>(ack["CLAN_INFO"].ToJson());
				PCDataManager.instance.RefreshProfile(ack, true);
				if (MaldivesInventory.Available)
				{
					// Donated gears are removed locally by the serials the caller passed in.
					for(int i=0 ; i<gloveSnList.Count ; ++i)
					{
						MaldivesInventory.Instance.Remove(GameItemCategory.GEAR, gloveSnList[i]);
					}
				}
			}
			if(result != null)
			{
				result(update_result, rewardInfo, expInfo, clanInfo);
			}
		});
	}

	public static void RequestDeleteExpiredItem(OnDeleteExpiredItem result, InventoryItem gameItem)
	{
		JsonData jsonData = new JsonData();
		// gameItem must be non-null since its serial is read before the request is sent.
		jsonData["DELETE_EXPIRED_ITEM_SN"] = gameItem.sn;
		TelteRexController.Instance.SendPacket("GameItem/DeleteExpiredGameitem", jsonData, delegate(MaldivesResult delete_result, JsonData req, JsonData ack)
		{
			// All reply handling, including the re-equip below, happens only when a delegate was
			// passed; with a null delegate the server reply is ignored.
			if(result != null)
			{
				if(delete_result.isSuccess)
				{
					if(JsonExtension.ContainsKey(ack, "RESULT_ITEM"))
					{
						var result_item = JsonMapper.ToObject<GameItem>(ack["RESULT_ITEM"].ToJson());
						if(result_item != null)
						{
							// If the server returns a replacement item and its table entry is a
							// CostumeItemData, that item is equipped into its costume slot; any
							// other item type is not equipped.
							var item = GameItemTable.Instance.GetItemData(result_item.id) as CostumeItemData;
							if(item != null)
								GameItemManager.instance.EquipItem(result_item, (short)item.costumeType);
						}
					}
				}
				result(delete_result);
			}
		});
	}

	public static void RequestExchangeGoldByCash(int gold, OnExchangeGoldByCash result)
	{
		JsonData jsonData = new JsonData();
		jsonData["EXCHANGE_GOLD"] = gold;
		// The gold amount is sent as-is; the new balances reach the client only through the
		// profile refresh.
		TelteRexController.Instance.SendPacket("Gameitem/ExchangeGoldByCash", jsonData, delegate(MaldivesResult exchange_result, JsonData req, JsonData ack)
		{
			if(exchange_result.isSuccess)
			{
				PCDataManager.instance.RefreshProfile(ack, true);
			}
			if(result != null)
			{
				result(exchange_result);
			}
		});
	}

	public static void RequestPurchaseInventory(bool isShopPurchase, MaldivesInventory.OnActionResult result)
	{
		JsonData jsonData = new JsonData();
		// The flag is passed straight through, and a successful reply only refreshes the profile.
		jsonData["IS_SHOP_PURCHASED"]= isShopPurchase;
		TelteRexController.Instance.SendPacket("GameItem/PurchaseInventory", jsonData, delegate(MaldivesResult inven_result, JsonData req, JsonData ack)
		{
			if(inven_result.isSuccess)
			{
				PCDataManager.instance.RefreshProfile(ack, true);
			}
			if(result != null)
			{
				result(inven_result);
			}
		});
	}

	/// <summary>
	/// 장갑 교체 재료사용 여부
	/// </summary>
	public static void RequestGearNotMaterial(long gear_sn, bool not_material, OnChangeGearOption result)
	{
		JsonData jsonData = new JsonData();
		jsonData["GEAR_SN"]					= gear_sn;
		jsonData["NOT_MATERIAL"]			= not_material;
		TelteRexController.Instance.SendPacket("GameItem/requestChangeGearNotMaterial", jsonData, delegate(MaldivesResult change_result, JsonData req, JsonData ack)
		{
			GearItem resultGlove = null;
			if(change_result.isSuccess)
			{
				// The changed gear updates both the inventory cache and GameItemManager's copy, so
				// the two stay in step after the flag change.
				resultGlove = JsonMapper.ToObject<GearItem>(ack["CHANGED_GEAR"].ToJson());

				MaldivesInventory.Instance.Refresh(resultGlove);
				GameItemManager.instance.RefreshGearItem(resultGlove);
			}
			if (result != null)
			{
				result(change_result, resultGlove);
			}
		});
	}

	/// <summary>
	/// 장갑 구매
	/// </summary>
	public static void PurchaseGloveSelect(int productId, int glovesId, OnPurchaseGloveSelect result)
	{
		JsonData jsonData = new JsonData();
		jsonData["PRODUCT_ID"]	= productId;
		jsonData["GEAR_ID"]		= glovesId;
		TelteRexController.Instance.SendPacket("GameItem/PurchaseGloveSelect", jsonData, delegate(MaldivesResult purchase_result, JsonData req, JsonData ack)
		{
			GameItemReward reward = null;
			if(purchase_result.isSuccess)
			{
				// The profile is refreshed from the USER_DATA subtree instead of the whole ack,
				// unlike the other handlers, and the reward is then applied through RewardService.
				PCDataManager.instance.RefreshProfile(ack["USER_DATA"], true);

				reward = JsonMapper.ToObject<GameItemReward>(ack["REWARD_INFO"].ToJson());
				RewardService.ApplyReward(reward);
			}
			if (result != null)
			{
				result(purchase_result, reward);
			}
		});
	}
	
	public static void SelectOmegaSet(int setId, OnSelectOmegaSet result)
	{
		JsonData jsonData = new JsonData();
		jsonData["SET_ID"] = setId;

		TelteRexController.Instance.SendPacket("GameItem/requestSelectOmegaSet", jsonData, delegate (MaldivesResult request_result, JsonData req, JsonData ack) {
			if (request_result.isSuccess) {
				// A successful reply updates only the omega set data in PCDataManager; the caller
				// gets the result with no payload.
				PCDataManager.instance.RefreshOmegaSetData(ack);
			}
			if (result != null) {
				result(request_result);
			}
		});
	}
}
