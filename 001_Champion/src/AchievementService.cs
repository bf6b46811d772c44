/*
 * Each request builds a JsonData body, sends it through TelteRexController.SendPacket on an
 * Achievement/ path, and in the reply handler maps sections of the ack into status objects with
 * JsonMapper before calling the caller's delegate. Claims and repeat completions also pass the
 * whole ack to RewardService.ApplyReward when the request succeeds. The delegate is called on
 * failure too, with a null status.
 */
using System.Collections.Generic;
using Evdebex.Achievement;
using Evdebex.Rewards;
using TelteRex;
using TelteRex.Core;
using TelteRex.LitJson;

/// <summary>
/// Achievement/* requests: claiming an achievement's reward and reporting repeat-mission progress.
/// </summary>
public static class AchievementService
{
	public delegate void OnAchievementComplete(MaldivesResult result, AchievementStatus status, List<GameItemReward> rewards);
	public delegate void OnRepeatAchievement(MaldivesResult result, RepeatAchievementStatus status);

	/// <summary>Claims the reward of a completed achievement; force claims it without the count check.</summary>
	public static void RequestAchievementComplete(int achievementId, bool force, OnAchievementComplete callback)
	{
		JsonData request = new JsonData();
		request["ACHIEVEMENT_ID"] = achievementId;
		request["IS_FORCE"] = force;
		TelteRexController.Instance.SendPacket("Achievement/RequestAchievementComplete", request, (MaldivesResult result, JsonData req, JsonData ack) =>
		{
			// On failure or a missing section, status stays null and rewards stays an empty list;
			// rewards is never null.
			AchievementStatus status = null;
			List<GameItemReward> rewards = new List<GameItemReward>();
			if (result.isSuccess)
			{
				if (ack.ContainsKey("ACHIEVEMENT"))
					status = JsonMapper.ToObject<AchievementStatus>(ack["ACHIEVEMENT"].ToJson());
				if (ack.ContainsKey("REWARD_LIST"))
					rewards = JsonMapper.ToObject<List<GameItemReward>>(ack["REWARD_LIST"].ToJson());
				// Rewards are applied before the callback runs, so the caller already sees the
				// updated inventory.
				RewardService.ApplyReward(ack);
			}
			if (callback != null)
				callback(result, status, rewards);
		});
	}

	public static void UpdateRepeatAchievement(int achievementId, int count, OnRepeatAchievement callback)
	{
		JsonData request = new JsonData();
		request["ACHIEVEMENT_ID"] = achievementId;
		request["STATUS_VALUE"] = count;
		TelteRexController.Instance.SendPacket("Achievement/RequestUpdateRepeatAchievement", request, (MaldivesResult result, JsonData req, JsonData ack) =>
		{
			RepeatAchievementStatus status = null;
			// A progress update applies no rewards; only the status is read back.
			if (result.isSuccess && ack.ContainsKey("REPEAT_ACHIEVEMENT"))
				status = JsonMapper.ToObject<RepeatAchievementStatus>(ack["REPEAT_ACHIEVEMENT"].ToJson());
			if (callback != null)
				callback(result, status);
		});
	}

	public static void CompleteRepeatAchievement(int achievementId, OnRepeatAchievement callback)
	{
		JsonData request = new JsonData();
		request["ACHIEVEMENT_ID"] = achievementId;
		TelteRexController.Instance.SendPacket("Achievement/RequestCompleteRepeatAchievement", request, (MaldivesResult result, JsonData req, JsonData ack) =>
		{
			RepeatAchievementStatus status = null;
			if (result.isSuccess)
			{
				if (ack.ContainsKey("REPEAT_ACHIEVEMENT"))
					status = JsonMapper.ToObject<RepeatAchievementStatus>(ack["REPEAT_ACHIEVEMENT"].ToJson());
				// Applied only on success, and before the callback runs.
				RewardService.ApplyReward(ack);
			}
			if (callback != null)
				callback(result, status);
		});
	}
}
