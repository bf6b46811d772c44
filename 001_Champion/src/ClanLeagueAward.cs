/*
 * Runs the shared award ceremony for the clan league, using ClanManager's award list copied and
 * sorted by rank. The clan master's member index stands in for the current member. Skip targets,
 * the jump to one's own rank and the visibility of the action buttons all follow the clan master
 * instead of the logged-in player. Reward popups are queued once after every ranker has been
 * shown. Exit restores the player's own equipment and resets camera, music and sequence time scale
 * before the mode is dismissed.
 */
using Evdebex.GameItem;
using System.Collections.Generic;

using Evdebex.Clan;
using Evdebex.LeagueAward;
using Evdebex.Rewards;
using Evdebex.StringTable;
using Evdebex.Xml;
using UnityEngine;

public class ClanLeagueAward : BasicAwardAction
{
	/// <summary>
	/// Set the first time reward popups are queued, so they appear only once per ceremony.
	/// </summary>
	private bool isShowRewardPopup;

	public override void Init()
	{
		_awardRankers = new List<LeagueAwardData>();
		for(int i = 0; i < MonoSingleton<ClanManager>.instance.AwardList.Count; i++)
		{
			_awardRankers.Add(MonoSingleton<ClanManager>.instance.AwardList[i]);
		}
		
		if (_awardRankers != null) {
			_awardRankers.Sort((a, b) => MonoSingleton<ClanManager>.instance.GetRank(a.MemberIdx, true).CompareTo(MonoSingleton<ClanManager>.instance.GetRank(b.MemberIdx, true)));
		}
		
		base.Init();
	}
	
	/// <summary>
	/// The award flow dressed both characters in the rankers' gloves and costumes, so the player's
	/// own equipment is applied again here before base.Exit dismisses the mode.
	/// </summary>
	public override void Exit ()
	{
		MonoSingleton<GameItemManager>.instance.ApplyMyEquipGlove();
		MonoSingleton<GameItemManager>.instance.ApplyMyEquipCostume();

		MonoSingleton<CameraExtension>.instance.awardCamera.SetActive(false);

		SingletonMonoBehaviour<AudioController>.Instance.musicEnabled = true;
		TimeEx.sequenceTimeScale = 1.0f;

		base.Exit();
	}
	
	public override void Detail ()
	{
		base.Detail();

		ClanManager.instance.ShowLastWeekPopupInfo();
	}
	
	protected override void SetExitButtonLabel()
	{
		if (_exitLabel != null) {
			_exitLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_AwardsCeremony_ClanLobby_Button");
		}
	}

	protected override void ShowRewardPopup()
	{
		List<RewardItem> rewardList = ClanManager.instance.RewardList;
		if (rewardList == null) {
			return;
		}
		
		// The division for the popup text comes from the master's previous ranking item. When no
		// such item exists, no popups are queued.
		long memberIdx = ClanManager.instance.clanInfo.MasterMemberIdx;
		
		ClanRankingItem item = ClanManager.instance.GetPrevRankingItem(memberIdx);
		if (item == null) {
			return;
		}
		
		int divisionType = item.Division;				// 현재 클랜 소유 임시 division 번호
		string gradeLevelItem = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(string.Format("Common_ClanGradeLevel_{0}", divisionType));
		string popupTitle = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_AwardsCeremony_ClanLeagueReward_Title");
		string popupDesc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_AwardsCeremony_ClanLeagueReward_Desc", gradeLevelItem);
		
		for(int i = 0; i < rewardList.Count; i++)
		{
			UIPopupUtil.InsertRewardPopup(rewardList[i], popupTitle, popupDesc);
		}
	}
	
	protected override List<InventoryItem> GetRankerCostumeList(int rank) 
	{
		if (_awardRankers == null || _awardRankers.Count < rank || rank == 0) {
			return null;
		}

		return _awardRankers[rank - 1].costumeList;
	}

	/// <summary>
	/// Podium and rotation finishes need no extra work here. At a ShowRanker finish, IsAllFinished
	/// is checked before base.FinishedPlay updates it, so the popups come on the first ShowRanker
	/// finish after it is already true.
	/// </summary>
	protected override void FinishedPlay(JaltaVan.USSequencer playedSeq = null)
	{
		if (CurrentFSMStateName.Equals("ShowPodium")) {
		}
		else if (CurrentFSMStateName.Equals("CameraRotate")) {
		}
		else if (CurrentFSMStateName.Equals("ShowRanker")) {
			if (IsAllFinished && !isShowRewardPopup) {
				// 팝업 띄워주기
				isShowRewardPopup = true;
				ShowRewardPopup();
			}
		}
		
		base.FinishedPlay(playedSeq);
	}

	/// <summary>
	/// The base class compares this value with each ranker's MemberIdx, so the clan master counts
	/// as the viewer.
	/// </summary>
	protected override long GetCurrentIdx()
	{
		return MonoSingleton<ClanManager>.instance.clanInfo.MasterMemberIdx;
	}
}
