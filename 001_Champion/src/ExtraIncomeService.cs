/*
 * Requests the extra-income reward from the server and passes the parsed result to an optional
 * callback. On success it decodes the reward data and reward result, applies the reward locally
 * unless its type is "C" or "G", refreshes profile and play log from the same reply, and reads the
 * next reward time. On failure the callback still runs, with null reward and DateTime.MaxValue.
 */
using Evdebex;
using Evdebex.ExtraIncome;
using Evdebex.Rewards;
using Evdebex.GameItem;
using TelteRex;
using System;
using UnityEngine;

using TelteRex.LitJson;

public class ExtraIncomeService
{
	public delegate void OnExtraIncomeReward(MaldivesResult result, ExtraIncomePriceData currentReward, DateTime nextRewardTime);

	public static void RequestExtraIncomeReward(OnExtraIncomeReward result)
	{
		TelteRexController.Instance.SendPacket("ExtraIncome/RequestExtraIncomeReward", new JsonData(), delegate (MaldivesResult download_result, JsonData req, JsonData ack)
		{
			GameItemReward rewardResult = null;
			ExtraIncomePriceData currentReward = null;
			DateTime nextRewardTime = DateTime.MaxValue;

			if (download_result.isSuccess)
			{
				currentReward = JsonMapper.ToObject<ExtraIncomePriceData>(ack["REWARD_DATA"].ToJson());
				rewardResult = JsonMapper.ToObject<GameItemReward>(ack["REWARD_RESULT"].ToJson());

				if (rewardResult.TYPE != "C" && rewardResult.TYPE != "G")
				{
					RewardService.ApplyReward(rewardResult);
				}

				MonoSingleton<PCDataManager>.instance.RefreshProfile(ack);
				MonoSingleton<PlayLogManager>.instance.RefreshPlayLog(ack);

				// NEXT_REWARD_TIME arrives as a tick count, not as a formatted date.
				nextRewardTime = new DateTime((long)ack["NEXT_REWARD_TIME"]);
			}

			if (result != null)
			{
				result(download_result, currentReward, nextRewardTime);
			}
		});
	}
}
