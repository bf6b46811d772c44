/*
 * Shows one clan's details from the ClanInfo passed in the intent and lets a player without a clan
 * ask to join it. OnCreate loads the mark texture from ClanManager's mark path plus the symbol id,
 * fills the labels and shows either the auto or the manual join badge. The join button appears
 * only when the player's ClanIdx is zero or less. OnJoin checks leader score against the join
 * condition and member count against the configured maximum before calling ClanManager.
 * OnJoinResult then hands the outcome back to the main panel.
 */
using System.Collections.Generic;
using Champion.UI;
using Evdebex.Clan;
using Evdebex.GameCustomData;
using Evdebex.StringTable;
using Evdebex.UserData;
using Evdebex.Xml;
using UnityEngine;

public class UIClanInfoPopup : UIPopupActivity
{
	[SerializeField]
	private UITexture _mark;

	[SerializeField]
	private UILabelHelper _clanName;

	[SerializeField]
	private UILabelHelper _desc;

	[SerializeField]
	private UILabelHelper _memberCount;

	[SerializeField]
	private UILabelHelper _masterName;

	[SerializeField]
	private UILabelHelper _condition;

	[SerializeField]
	private GameObject _typeAuto;

	[SerializeField]
	private GameObject _typeManual;

	[SerializeField]
	private UILabelHelper _score;

	[SerializeField]
	private UILabelHelper _rank;

	[SerializeField]
	private GameObject _button;

	private long clanIdx;
	private UIClanMainPanel _mainPanel;
	private ClanInfo clanInfo;

	public override void OnCreate(Intent it)
	{
		// Unboxing with (long) requires the stored object to be exactly a boxed long; a boxed int
		// would throw here.
		clanIdx = (long)it["CLAN_IDX"];
		_mainPanel = (UIClanMainPanel)it["PARENT"];

		clanInfo = (ClanInfo)it["CLAN_INFO"];

		// The texture URL is the mark path with the symbol id appended directly, with no separator
		// added.
		string url = string.Format("{0}{1}", MonoSingleton<ClanManager>.instance.ClanMarkPath, clanInfo.SymbolMarkId);

		UITextureExtension.SetTexture(_mark, url);

		_clanName.DoRefresh(clanInfo.Name);
		_desc.DoRefresh(clanInfo.Notice);

		int maxMemberCount = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanMemberMaxCount();

		_memberCount.DoRefresh(clanInfo.MemberCount, maxMemberCount);
		_masterName.DoRefresh(clanInfo.MasterMembmerName);
		_condition.DoRefresh(clanInfo.JoinCondition);

		_typeAuto.SetActive(clanInfo.AutoJoin);
		_typeManual.SetActive(!clanInfo.AutoJoin);

		_score.DoRefresh(clanInfo.ClanPoint);
		_rank.DoRefresh(clanInfo.ClanRank);

		// The join button is hidden for anyone whose ClanIdx is above zero.
		_button.SetActive(MonoSingleton<PCDataManager>.instance.ClanIdx <= 0L);
	}

	public override void OnClose()
	{
	}

	public void OnJoin()
	{
		// A score below the condition blocks joining, while an equal score is enough: a score of
		// 1000 against a condition of 1000 passes.
		if (MonoSingleton<PCDataManager>.instance.LeaderScore < clanInfo.JoinCondition)
		{
			string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_ClanjoinUnsatisfied_Title");

			string desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_ClanjoinUnsatisfied_Desc");

			UIPopupUtil.ShowCommonPopup(title, desc);

			return;
		}

		// The clan counts as full at or above the maximum, so with a maximum of 30 a clan of 30
		// members is rejected.
		if (clanInfo.MemberCount >= BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanMemberMaxCount())
		{
			string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_TargetClanMemberFull_Title");

			string desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_TargetClanMemberFull_Desc");

			UIPopupUtil.ShowCommonPopup(title, desc);

			return;
		}

		MonoSingleton<ClanManager>.instance.JoinClanMember(clanIdx, OnJoinResult);
	}

	public void OnJoinResult(TelteRex.MaldivesResult result, int resultCode, List<PlayLog> playLogList, ClanInfo info, List<ClanMemberInfo> listMemberInfo, ClanRewardInfo rewardInfo, ClanRankInfo seasonRankInfo)
	{
		if (result.isSuccess)
		{
			// Code 1 refreshes the panel, closes the popup and calls OnSuccessJoinClan. Code 0
			// closes and calls OnSuccessJoinClanRequest without a refresh. Any other code, or a
			// failed result, leaves the popup open.
			if (resultCode == 1)
			{
				_mainPanel.OnRefresh(true);
				OnCancel();
				_mainPanel.OnSuccessJoinClan();
			}
			else if (resultCode == 0)
			{
				OnCancel();
				_mainPanel.OnSuccessJoinClanRequest();
			}
		}
	}
}
