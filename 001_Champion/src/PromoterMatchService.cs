/*
 * Sends the start and result requests for the current promoter match. Both requests use the match
 * id that PromoterMatchManager holds, and both call the caller's callback on success and on
 * failure. A successful start refreshes the profile. A successful result puts the rewards into the
 * inventory and re-reads the match status, all before the callback runs.
 */
using System.Collections.Generic;
using Evdebex.Rewards;
using Evdebex.UserData;
using TelteRex;
using TelteRex.Core;
using TelteRex.LitJson;

/// <summary>
/// PromoterMatch/RequestGameStart and RequestGameResult for the match PromoterMatchManager holds.
/// </summary>
public static class PromoterMatchService
{
	public delegate void OnMatchStart(MaldivesResult result);
	public delegate void OnMatchResult(MaldivesResult result, List<GameItemReward> rewards, PlayerWealth wealth);

	static int MatchId
	{
		get
		{
			PromoterMatchManager m = PromoterMatchManager.instance;
			// Falls back to 0 when there is no manager or no match info, and the request is still
			// sent with that id.
			return m != null && m.matchInfo != null ? m.matchInfo.MatchId : 0;
		}
	}

	public static void RequestMatchStart(OnMatchStart callback)
	{
		JsonData request = new JsonData();
		request["MATCH_ID"] = MatchId;
		TelteRexController.Instance.SendPacket("PromoterMatch/RequestGameStart", request, (MaldivesResult result, JsonData req, JsonData ack) =>
		{
			if (result.isSuccess)
				MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);
			if (callback != null)
				callback(result);
		});
	}

	public static void RequestMatchResult(OnMatchResult callback)
	{
		JsonData request = new JsonData();
		request["MATCH_ID"] = MatchId;
		// Sends the win flag as it stands on GameManager at the moment of the call.
		request["IS_WIN"] = MonoSingleton<GameManager>.instance.isPlayerWin;
		TelteRexController.Instance.SendPacket("PromoterMatch/RequestGameResult", request, (MaldivesResult result, JsonData req, JsonData ack) =>
		{
			List<GameItemReward> rewards = null;
			PlayerWealth wealth = null;
			if (result.isSuccess)
			{
				// A missing section leaves rewards or wealth null, and ApplyReward ignores a null
				// list.
				if (ack.ContainsKey("REWARD_LIST"))
					rewards = JsonMapper.ToObject<List<GameItemReward>>(ack["REWARD_LIST"].ToJson());
				if (ack.ContainsKey("WEALTH_DATA"))
					wealth = JsonMapper.ToObject<PlayerWealth>(ack["WEALTH_DATA"].ToJson());
				RewardService.ApplyReward(rewards);
				// Re-reads the match so its new state and any changed opponent reach the
				// listeners.
				if (PromoterMatchManager.available)
					PromoterMatchManager.instance.UpdateStatus(true);
			}
			// On failure the callback still runs, with null rewards and wealth.
			if (callback != null)
				callback(result, rewards, wealth);
		});
	}
}
