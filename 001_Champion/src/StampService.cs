/*
 * Sends two attendance-stamp requests and turns each reply into typed values for an optional
 * callback. Stamp/Event returns the scheduled stamp info, and Stamp/Attend records an attendance
 * and returns its reward, count and date. In both cases the callback runs whether or not the
 * request succeeded. On failure it receives defaults (null, 0, DateTime.MinValue), so callers must
 * check the result before using the values.
 */
using System;
using Evdebex;

using TelteRex.LitJson;
using TelteRex;
using UnityEngine;
using Evdebex.Stamp;

/// <summary>
/// 출첵 서비스를 제공하는 클래스
/// </summary>
public class StampService
{
	public delegate void OnReceiveAttendData(MaldivesResult result, StampItemInfo stampInfo);

	/// <summary>
	/// 출첵 예정된 정보를 요청합니다.
	/// </summary>
	/// <param name="result">콜백 메서드</param>
	public static void RequestStampData(OnReceiveAttendData result)
	{
		TelteRexController.Instance.SendPacket("Stamp/Event", new JsonData(), delegate (MaldivesResult request_result, JsonData req, JsonData ack)
		{
			StampItemInfo itemInfo = null;
			if (request_result.isSuccess)
			{
				itemInfo = JsonMapper.ToObject<StampItemInfo>(ack["STAMP_ITEM_INFO"].ToJson());
			}

			if (result != null)
			{
				result(request_result, itemInfo);
			}
		});
	}

	public delegate void OnReceiveAttend(MaldivesResult result, StampRewardItemInfo reward, byte attendIdx, DateTime lastAttendDate);

	/// <summary>
	/// 출첵을 요청하는 함수입니다.
	/// </summary>
	/// <param name="result">콜백 메서드</param>
	public static void RequestStamp(OnReceiveAttend result)
	{
		JsonData reqData = new JsonData();

		TelteRexController.Instance.SendPacket("Stamp/Attend", reqData, delegate (MaldivesResult attend_result, JsonData req, JsonData ack)
		{
			StampRewardItemInfo attendReward = null;
			byte attendCount = 0;
			DateTime lastAttendDate = DateTime.MinValue;

			if (attend_result.isSuccess)
			{
				attendReward = JsonMapper.ToObject<StampRewardItemInfo>(ack["ATTEND_REWARD"].ToJson());
				// The count is read as an int and then narrowed to byte for the callback.
				attendCount = (byte)(int)ack["ATTEND_COUNT"];
				// ATTEND_DATE is a tick count, not a formatted date string.
				lastAttendDate = new DateTime((long)ack["ATTEND_DATE"]);
			}

			if (result != null)
			{
				result(attend_result, attendReward, attendCount, lastAttendDate);
			}
		});
	}
}
