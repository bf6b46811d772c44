/*
 * Wraps the staff-related server calls and applies staff data from replies. The three request
 * methods parse STAFF_INFO into a list and STAFF_COMMIONPOINT into an int, and only on success. A
 * purchase also refreshes the player profile through PCDataManager, and an ad request refreshes
 * AdManager. RefreshStaffInfo writes the same two fields from an ack obtained elsewhere into the
 * StaffManager singleton.
 */
using TelteRex;
using TelteRex.Core;
using TelteRex.LitJson;
using Evdebex.Shop;
using System.Collections.Generic;

public class StaffService
{
	public delegate void OnRequestStaffInfo(MaldivesResult result, List<StaffInfo> staffInfos, int commissionPoint, bool isUnlock);

	public static bool hasSentAdmobLog = false;

	public static void RequestStaffInfo(OnRequestStaffInfo result)
	{
		TelteRexController.Instance.SendPacket("Staff/RequestStaffInfo", null, delegate(MaldivesResult req_result, JsonData req, JsonData ack)
		{
			List<StaffInfo> staffInfos = null;
			// Stays 0 when the request fails or the key is absent, which the handler cannot tell
			// apart from a real zero.
			int commissionPoint = 0;
			if (req_result.isSuccess)
			{
				if (ack.ContainsKey("STAFF_INFO"))
				{
					staffInfos = JsonMapper.ToObject<List<StaffInfo>>(ack["STAFF_INFO"].ToJson());
				}
				if (ack.ContainsKey("STAFF_COMMIONPOINT"))
				{
					commissionPoint = (int)ack["STAFF_COMMIONPOINT"];
				}
			}
			if (result != null)
			{
				// This path has no unlock context, so isUnlock is always false here.
				result(req_result, staffInfos, commissionPoint, isUnlock: false);
			}
		});
	}

	/// <summary>
	/// isUnlock is never sent to the server; it is only echoed back to the callback so the handler
	/// knows which kind of purchase finished.
	/// </summary>
	public static void RequestStaffPurchase(int purchaseId, bool isUnlock, bool isCash, OnRequestStaffInfo result)
	{
		JsonData jsonData = new JsonData();
		jsonData["STAFF_PURCHASE_ID"] = purchaseId;
		jsonData["PRICE_IS_CASH"] = isCash;
		TelteRexController.Instance.SendPacket("Staff/RequestStaffPurchase", jsonData, delegate(MaldivesResult req_result, JsonData req, JsonData ack)
		{
			List<StaffInfo> staffInfos = null;
			int commissionPoint = 0;
			if (req_result.isSuccess)
			{
				if (ack.ContainsKey("STAFF_INFO"))
				{
					staffInfos = JsonMapper.ToObject<List<StaffInfo>>(ack["STAFF_INFO"].ToJson());
				}
				if (ack.ContainsKey("STAFF_COMMIONPOINT"))
				{
					commissionPoint = (int)ack["STAFF_COMMIONPOINT"];
				}
				// Runs after the staff fields are parsed and before the callback, so profile data
				// is already refreshed when the handler runs.
				MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);
			}
			if (result != null)
			{
				result(req_result, staffInfos, commissionPoint, isUnlock);
			}
		});
	}

	public static void RequestStaffAd(int staffId, int? adId, OnRequestStaffInfo result)
	{
		JsonData jsonData = new JsonData();
		jsonData["STAFF_PURCHASE_ID"] = staffId;
		// AdService.Set adds the ad information for adId to the same request object before it is
		// sent.
		AdService.Set(jsonData, adId);
		TelteRexController.Instance.SendPacket("Staff/RequestStaffAD", jsonData, delegate(MaldivesResult req_result, JsonData req, JsonData ack)
		{
			List<StaffInfo> staffInfos = null;
			int commissionPoint = 0;
			if (req_result.isSuccess)
			{
				if (ack.ContainsKey("STAFF_INFO"))
				{
					staffInfos = JsonMapper.ToObject<List<StaffInfo>>(ack["STAFF_INFO"].ToJson());
				}
				if (ack.ContainsKey("STAFF_COMMIONPOINT"))
				{
					commissionPoint = (int)ack["STAFF_COMMIONPOINT"];
				}
				MonoSingleton<Champion.Advertisement.AdManager>.instance.Refresh(ack);
			}
			if (result != null)
			{
				result(req_result, staffInfos, commissionPoint, isUnlock: false);
			}
		});
	}

	/// <summary>
	/// Does not check any success flag. Each key is applied only when present, so missing keys
	/// leave StaffManager's current values untouched, and a list that parses to null is skipped.
	/// </summary>
	public static void RefreshStaffInfo(JsonData ack)
	{
		if (ack.ContainsKey("STAFF_INFO"))
		{
			List<StaffInfo> list = JsonMapper.ToObject<List<StaffInfo>>(ack["STAFF_INFO"].ToJson());
			if (list != null)
			{
				MonoSingleton<StaffManager>.instance.SetPlayerStaffInfo(list);
			}
		}
		if (ack.ContainsKey("STAFF_COMMIONPOINT"))
		{
			int commissionPoint = (int)ack["STAFF_COMMIONPOINT"];
			MonoSingleton<StaffManager>.instance.SetCommissionPoint(commissionPoint);
		}
	}
}
