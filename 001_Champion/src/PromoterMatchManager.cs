using System;
using Champion.Advertisement;
using Evdebex.Advertisement;
using Evdebex.MatchBot;
using Evdebex.PromoterMatch;
using TelteRex;
using TelteRex.Core;
using TelteRex.LitJson;
using TelteRex.Util;

/// <summary>
/// The promoter match offered to the player (PromoterMatch/RequestPromoterMatchInfo) and its
/// opponent (PromoterMatch/RequestPromoterMatchEnemyInfo), kept on the game manager's object.
/// </summary>
public class PromoterMatchManager : Champion.Game.GameManagerComponent<PromoterMatchManager>
{
	public event Action StateChanged;
	public event Action OpponentChanged;

	public PromoterMatchInfo matchInfo { get; private set; }
	public PcCharacterData OpponentData { get; private set; }

	/// <summary>The player may take promoter matches (the server sent one).</summary>
	public bool Unlocked { get { return matchInfo != null; } }
	public MatchState State { get { return matchInfo != null ? matchInfo.State : MatchState.None; } }
	public bool isPromoterComplete { get { return State == MatchState.Complete; } }

	public override void Init(Intent it)
	{
		UpdateStatus(true);
	}

	/// <summary>Whether the match can be fought now: waiting, in time, past the rematch wait.</summary>
	public bool CheckPlayable()
	{
		DateTime now = CommonUtil.UTCNow;
		return State == MatchState.Wait && now < matchInfo.MatchLimitTime && matchInfo.RematchWaitTime <= now;
	}

	/// <summary>Reads the match again (and its opponent when it changed).</summary>
	public void UpdateStatus(bool refresh)
	{
		if (!refresh && matchInfo != null)
			return;
		TelteRexController.Instance.SendPacket("PromoterMatch/RequestPromoterMatchInfo", new JsonData(), (MaldivesResult result, JsonData req, JsonData ack) =>
		{
			if (!result.isSuccess)
				return;
			long enemy = matchInfo != null ? matchInfo.EnemyMemberIdx : 0;
			matchInfo = ack.ContainsKey("PROMOTER_MATCH_INFO") ? JsonMapper.ToObject<PromoterMatchInfo>(ack["PROMOTER_MATCH_INFO"].ToJson()) : null;
			if (StateChanged != null)
				StateChanged();
			if (matchInfo != null && matchInfo.EnemyMemberIdx != 0 && (matchInfo.EnemyMemberIdx != enemy || OpponentData == null))
				RequestEnemyInfo();
		});
	}

	void RequestEnemyInfo()
	{
		JsonData request = new JsonData();
		request["ENEMY_MEMBER_IDX"] = matchInfo.EnemyMemberIdx;
		TelteRexController.Instance.SendPacket("PromoterMatch/RequestPromoterMatchEnemyInfo", request, (MaldivesResult result, JsonData req, JsonData ack) =>
		{
			if (!result.isSuccess || !ack.ContainsKey("ENEMY_INFO"))
				return;
			OpponentData = ClanExtensions.MakeCharacterData(JsonMapper.ToObject<MatchUserProfile>(ack["ENEMY_INFO"].ToJson()));
			if (OpponentChanged != null)
				OpponentChanged();
		});
	}

	public bool IsAdReady()
	{
		AdUnitData ad = AdTable.Instance.Get(AdManager.Name.PromoterBonus);
		return ad != null && AdManager.available && AdManager.instance.IsReady(ad.ID);
	}

	/// <summary>Claims the ad bonus of the last promoter match.</summary>
	public void RequestAdBonus(Action<bool> callback)
	{
		JsonData request = new JsonData();
		AdUnitData ad = AdTable.Instance.Get(AdManager.Name.PromoterBonus);
		if (ad != null)
			AdService.Set(request, ad.ID);
		TelteRexController.Instance.SendPacket("PromoterMatch/RequestAdBonus", request, (MaldivesResult result, JsonData req, JsonData ack) =>
		{
			if (result.isSuccess)
				MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);
			if (callback != null)
				callback(result.isSuccess);
		});
	}
}
