/*
 * Sends VIP achievement and equip requests to the server and passes each callback the full VipInfo
 * list from the reply.
 */
using System.Collections.Generic;

using TelteRex;
using TelteRex.Core.MaldivesWWW;
using TelteRex.LitJson;

using Evdebex;
using Evdebex.Vip;

public class VipService
{
	// =========================================================
	// Delegates
	// =========================================================

	public delegate void OnRequestComplateSet(MaldivesResult result, List<VipInfo> vipInfo);
	public delegate void OnRequestEquip(MaldivesResult result, List<VipInfo> vipInfo);

	// =========================================================
	// Static Variable
	// =========================================================
	
	public static void RequestComplete(int vip_id, int achiv_id, OnRequestComplateSet result)
	{
		JsonData input = new JsonData();
		input["VIPID"] = vip_id;
		input["ACHIEVEMENT_ID"] = achiv_id;
		
		TelteRexController.Instance.SendPacket("Vip/RequestAchieveVip", input, (packet_result,req, ack) =>
		{
			List<VipInfo> info = null;

			// On success the reply's whole VIP_INFO_LIST is parsed, so callers get every VIP
			// entry, not only the one changed. On failure the list is null, and the callback
			// itself may be null.
			if (packet_result.isSuccess)				
				info = JsonMapper.ToObject<List<VipInfo>>(ack["VIP_INFO_LIST"].ToJson());

			if (result != null)
				result(packet_result, info);
		});
	}

	public static void RequestEquip(int vip_id, OnRequestEquip result)
	{
		JsonData input = new JsonData();
		input["VIPID"] = vip_id;
		
		// Handles the reply the same way as RequestComplete; only the endpoint differs, and no
		// achievement id is sent.
		TelteRexController.Instance.SendPacket("Vip/RequestEquipVip", input, (packet_result,req, ack) => 
		{
			List<VipInfo> info = null;

			if (packet_result.isSuccess)				
				info = JsonMapper.ToObject<List<VipInfo>>(ack["VIP_INFO_LIST"].ToJson());

			if (result != null)
				result(packet_result, info);
		});
	}
}
