/*
 * Wraps the DailyMission server requests. Each public method builds a JsonData body and hands it
 * to Send, which posts it. On success, Send maps the ack's MISSION_DATA to a DailyMissionStatus
 * and applies the ack's rewards, then runs the callback.
 */
using Evdebex.DailyMission;
using TelteRex;
using TelteRex.Core;
using TelteRex.LitJson;

/// <summary>
/// DailyMission/* requests: today's mission values, progress reports and reward claims.
/// </summary>
public static class DailyMissionService
{
	public delegate void OnDailyMission(MaldivesResult result, DailyMissionStatus status);

	public static void RequestGetDailyMission(OnDailyMission callback)
	{
		Send("DailyMission/RequestGetDailyMission", new JsonData(), callback);
	}

	public static void RequestUpdateDailyMission(int missionId, int count, OnDailyMission callback)
	{
		JsonData request = new JsonData();
		request["MISSION_ID"] = missionId;
		request["MISSION_VALUE"] = count;
		Send("DailyMission/RequestUpdateDailyMission", request, callback);
	}

	/// <summary>Claims the rewards of the given completed missions.</summary>
	public static void RequestCompletedDailyMission(int[] missionIds, OnDailyMission callback)
	{
		JsonData request = new JsonData();
		JsonData ids = new JsonData();
		// The id list is typed as an array before anything is added, so MISSION_ID_LIST goes out
		// as a JSON array; missionIds must not be null.
		ids.SetJsonType(JsonType.Array);
		foreach (int id in missionIds)
			ids.Add(id);
		request["MISSION_ID_LIST"] = ids;
		Send("DailyMission/RequestCompletedDailyMission", request, callback);
	}

	static void Send(string path, JsonData request, OnDailyMission callback)
	{
		TelteRexController.Instance.SendPacket(path, request, (MaldivesResult result, JsonData req, JsonData ack) =>
		{
			// The status stays null on failure or when the ack has no MISSION_DATA, so callbacks
			// must allow a null status.
			DailyMissionStatus status = null;
			if (result.isSuccess)
			{
				if (ack.ContainsKey("MISSION_DATA"))
					status = JsonMapper.ToObject<DailyMissionStatus>(ack["MISSION_DATA"].ToJson());
				// The rewards are handed to RewardService before the callback runs, and only on
				// success.
				RewardService.ApplyReward(ack);
			}
			if (callback != null)
				callback(result, status);
		});
	}
}
