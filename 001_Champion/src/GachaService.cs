/*
 * Gacha requests to "Gachapon/..." paths, each sent through
 * TelteRexController.Instance.SendPacket, whose ack is parsed with JsonMapper only when the result
 * succeeds. On failure the callback still runs, with null data. BuyGachaItem also updates shared
 * client state first: it refreshes the profile in PCDataManager, adds won gear to
 * MaldivesInventory and refreshes PlayLogManager. Then it passes the parsed results on. The test
 * methods issue live requests with null callbacks, so replies are parsed and then dropped.
 */
using System.Collections.Generic;

using TelteRex;
using TelteRex.Core;
using TelteRex.Util;
using TelteRex.LitJson;

using Evdebex.Xml;
using Evdebex.Rewards;
using Evdebex.Gacha;
using Evdebex.GameItem;
using Evdebex.UserData;

public class GachaService
{
	#region Call back delegate
	public delegate void OnDownloadGachaInfo( MaldivesResult result, Dictionary<int, List<GachaPriceItem>> shopInfo, Dictionary<int, List<GachaItemSaleInfo>> gachaTable );
	public delegate void OnBuyGachaItem( MaldivesResult result, List<GameItemReward> rewardList, ProfileData profile, GachaTicketHoldingAmount ticketRemainAmount, GachaDiscountData discountData, GachaItemSaleInfo bonusItem );
	public delegate void OnDownloadGachaTicketHoldings( MaldivesResult result, Dictionary<int, GachaTicketHoldingAmount> ticketList);

	#endregion

	/// <summary>
	/// Sends a real request; with a null callback the parsed data is discarded.
	/// </summary>
	[TestMethod]
	public void DownloadGachaInfoTest( )
	{
		DownloadGachaInfo( null );
	}

	[TestMethod]
	public void BuyGachaItemTest()
	{
		BuyGachaItem( 1000, 1000, null );
	}

	[TestMethod]
	public void GetUserTicketHoldingsTest()
	{
		GetUserTicketHoldings( null );
	}

	/// <summary>
	/// On success both GACHA_SHOP_INFO and GACHA_TABLE_INFO are read; on failure both dictionaries
	/// stay null. A call with only a callback binds here rather than to the params overload.
	/// </summary>
	public static void DownloadGachaInfo( OnDownloadGachaInfo result )
	{
		TelteRexController.Instance.SendPacket("Gachapon/DownloadGachaInfo", new TelteRex.LitJson.JsonData(),
			delegate(MaldivesResult download_result, TelteRex.LitJson.JsonData req, TelteRex.LitJson.JsonData ack)
		{
			Dictionary<int, List<GachaPriceItem>>		gachaShopInfo	= null;
			Dictionary<int, List<GachaItemSaleInfo>>	gachaTable		= null;
			if( download_result.isSuccess )
			{
				gachaShopInfo	= JsonMapper.ToObject< Dictionary<int, List<GachaPriceItem>> >(ack["GACHA_SHOP_INFO"].ToJson());
				gachaTable		= JsonMapper.ToObject< Dictionary<int, List<GachaItemSaleInfo>> >(ack["GACHA_TABLE_INFO"].ToJson());
			}
			if( result != null )
			{
				result(download_result, gachaShopInfo, gachaTable);
			}
		});
	}

	/// <summary>
	/// Sends the chosen indices as IDX_LIST. Example: DownloadGachaInfo(cb, 3, 5) sends [3,5] and
	/// returns shop and table data in the same shape as the full download.
	/// </summary>
	public static void DownloadGachaInfo( OnDownloadGachaInfo result, params int[] idx )
	{
		JsonData reqBody = new JsonData();

		JsonData idxs = new JsonData();
		// Marks the value as an array so the loop can append to it.
		idxs.DeclareArray();
		for( int i = 0 ; i < idx.Length ; ++i )
		{
			idxs.Add( idx[i] );
		}
		reqBody["IDX_LIST"] = idxs;

		TelteRexController.Instance.SendPacket("Gachapon/DownloadGachaInfoByIdx", reqBody,
			delegate(MaldivesResult download_result, TelteRex.LitJson.JsonData req, TelteRex.LitJson.JsonData ack)
		{
			Dictionary<int, List<GachaPriceItem>>		gachaShopInfo	= null;
			Dictionary<int, List<GachaItemSaleInfo>>	gachaTable		= null;
			if( download_result.isSuccess )
			{
				gachaShopInfo	= JsonMapper.ToObject< Dictionary<int, List<GachaPriceItem>> >(ack["GACHA_SHOP_INFO"].ToJson());
				gachaTable		= JsonMapper.ToObject< Dictionary<int, List<GachaItemSaleInfo>> >(ack["GACHA_TABLE_INFO"].ToJson());
			}
			if( result != null )
			{
				result(download_result, gachaShopInfo, gachaTable);
			}
		});
	}

	public static void BuyGachaItem( int gachaItemIdx, int gachaSaleIdx, OnBuyGachaItem result)
	{
		JsonData reqBody = new JsonData();
		reqBody["GACHAITEM_IDX"]	= gachaItemIdx;
		reqBody["GACHA_SALE_IDX"]	= gachaSaleIdx;
		
		TelteRexController.Instance.SendPacket("Gachapon/BuyGachaItem", reqBody, delegate(MaldivesResult buy_result, JsonData req, JsonData ack)
		{
			List<GameItemReward>	rewardList		= null;
			ProfileData				profile			= null;
			GachaTicketHoldingAmount ticketRemainAmount = null;
			GachaDiscountData		discountData	= null;
			GachaItemSaleInfo		bonusItem		= null;
			List<GearItem>			gearItems		= null;
			if( buy_result.isSuccess )
			{
				// Refreshes the player profile from the ack before the rewards are parsed, so the
				// stored profile reflects the purchase when the callback runs.
				MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);
				rewardList			= JsonMapper.ToObject< List<GameItemReward> >(ack["REWARD_LIST"].ToJson());
				if(ack.ContainsKey("GACHAGEARITEMLIST"))
				{
					// Gear items are added to the inventory only when the ack carries
					// GACHAGEARITEMLIST.
					gearItems = JsonMapper.ToObject<List<GearItem>>(ack["GACHAGEARITEMLIST"].ToJson());
					
					// inventory 추가.
					MaldivesInventory.Instance.Add(gearItems);
				}

				//플레이로그
				if( ack.ContainsKey("PLAY_LOG_LIST") )
				{
					// Play logs in the ack are parsed as an array and handed to PlayLogManager.
					MonoSingleton<PlayLogManager>.instance.RefreshPlayLog(ack["PLAY_LOG_LIST"].ParseArray<PlayLog>());
				}

				// Each optional block stays null when its key is absent, so callers must handle
				// null even on success.
				if( ack.ContainsKey("GACHA_TICKET_REMAIN_INFO") )
				{
					ticketRemainAmount	= JsonMapper.ToObject<GachaTicketHoldingAmount>(ack["GACHA_TICKET_REMAIN_INFO"].ToJson());
				}
				if( ack.ContainsKey("GACHA_DISCOUNT_DATA") )
				{
					discountData		= JsonMapper.ToObject<GachaDiscountData>(ack["GACHA_DISCOUNT_DATA"].ToJson());
				}
				if( ack.ContainsKey("BONUS_GACHA_ITEM") )
				{
					bonusItem			= JsonMapper.ToObject<GachaItemSaleInfo>(ack["BONUS_GACHA_ITEM"].ToJson());
				}
			}
			if( result != null )
			{
				result(buy_result, rewardList, profile, ticketRemainAmount, discountData, bonusItem );
			}
		});
	}

	public static void GetUserTicketHoldings( OnDownloadGachaTicketHoldings result)
	{
		TelteRexController.Instance.SendPacket("Gachapon/UserTicketHoldings", new TelteRex.LitJson.JsonData(),
			delegate(MaldivesResult download_result, TelteRex.LitJson.JsonData req, TelteRex.LitJson.JsonData ack)
		{
			List<GachaTicketHoldingAmount>			ticketHoldingList			= null;
			Dictionary<int, GachaTicketHoldingAmount>		holdingAmountDictList	= null;
			if( download_result.isSuccess )
			{
				ticketHoldingList			= JsonMapper.ToObject< List<GachaTicketHoldingAmount> >(ack["GACHA_TICKET_HOLDINGS"].ToJson());
				holdingAmountDictList		= new Dictionary<int,GachaTicketHoldingAmount>();
				foreach( GachaTicketHoldingAmount amount_info in ticketHoldingList )
				{
					// Dictionary.Add throws on a repeated TicketId, so each ticket must appear
					// once in GACHA_TICKET_HOLDINGS.
					holdingAmountDictList.Add(amount_info.TicketId, amount_info );
				}
			}
			if( result != null )
			{
				result(download_result, holdingAmountDictList);
			}
		});
	}

}
