using System;
using Evdebex.Advertisement;
using Evdebex.Mail;
using Evdebex.Rewards;
using TelteRex;
using TelteRex.Core;
using TelteRex.LitJson;

/// <summary>
/// Mail/* requests on one mail: read it (taking its reward), delete it, or take the item chosen
/// from a glove/gear selection mail.
/// </summary>
public static class MailService
{
	public delegate void OnReadMail(MaldivesResult result, MailReadResult data);
	public delegate void OnDeleteMail(MaldivesResult result);
	public delegate void OnSelectMail(MaldivesResult result, long mailIdx, GameItemReward reward);

	/// <summary>Reads a mail; ad is the ad watched to double its reward (null for none).</summary>
	public static void ReadMail(MailData mail, AdUnitData ad, OnReadMail callback)
	{
		JsonData request = new JsonData();
		request["MAIL_IDX"] = mail.MailIdx;
		if (ad != null)
			AdService.Set(request, ad.ID);
		TelteRexController.Instance.SendPacket("Mail/ReadMail", request, (MaldivesResult result, JsonData req, JsonData ack) =>
		{
			MailReadResult data = null;
			if (result.isSuccess)
			{
				data = JsonMapper.ToObject<MailReadResult>(ack.ToJson());
				if (data.mail == null)
					data.mail = mail;
				RewardService.ApplyReward(data.rewards);
				RewardService.ApplyReward(ack);
				if (MaldivesMailPost.Available)
					MaldivesMailPost.Instance.Remove(mail.MailIdx);
			}
			if (callback != null)
				callback(result, data);
		});
	}

	public static void DeleteMail(MailData mail, OnDeleteMail callback)
	{
		JsonData request = new JsonData();
		request["MAIL_IDX"] = mail.MailIdx;
		TelteRexController.Instance.SendPacket("Mail/DeleteMail", request, (MaldivesResult result, JsonData req, JsonData ack) =>
		{
			if (result.isSuccess && MaldivesMailPost.Available)
				MaldivesMailPost.Instance.Remove(mail.MailIdx);
			if (callback != null)
				callback(result);
		});
	}

	/// <summary>Takes the item the player chose from a selection mail.</summary>
	public static void ReadGloveSelectMail(long mailIdx, int itemId, OnSelectMail callback)
	{
		JsonData request = new JsonData();
		request["MAIL_IDX"] = mailIdx;
		request["ITEM_ID"] = itemId;
		TelteRexController.Instance.SendPacket("Mail/ReadGloveSelectMail", request, (MaldivesResult result, JsonData req, JsonData ack) =>
		{
			GameItemReward reward = null;
			if (result.isSuccess)
			{
				if (ack.ContainsKey("REWARD_INFO"))
					reward = JsonMapper.ToObject<GameItemReward>(ack["REWARD_INFO"].ToJson());
				RewardService.ApplyReward(reward);
				RewardService.ApplyReward(ack);
				if (MaldivesMailPost.Available)
					MaldivesMailPost.Instance.Remove(mailIdx);
			}
			if (callback != null)
				callback(result, mailIdx, reward);
		});
	}

	/// <summary>The gear catalogue's choice: the same request; the reward is handed on on success.</summary>
	public static void DeliveryGearSelectItem(long mailIdx, int itemId, Action<GameItemReward> onReward)
	{
		ReadGloveSelectMail(mailIdx, itemId, (result, idx, reward) =>
		{
			if (!result.isSuccess)
				UIPopupShortcut.CreateServerRequestFailed(result);
			else if (onReward != null)
				onReward(reward);
		});
	}
}
