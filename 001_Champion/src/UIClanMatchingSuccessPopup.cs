/*
 * Shows the two clans of the current clan war side by side after matching, with the player's clan
 * on the left and the opponent on the right. The clan war record stores the clans in fixed slots 1
 * and 2, so isMyClanByClan1 decides which slot's mark, name and division rank go to each side.
 * Clan marks are built lazily under their parent objects, and the sequencer plays once the labels
 * are filled.
 */
using System.Collections.Generic;
using Evdebex;
using Evdebex.Clan;
using UnityEngine;

/// <summary>
/// Clan 대전 상대 정보 팝업
/// </summary>
public class UIClanMatchingSuccessPopup : UIPopupActivity
{
	[SerializeField] private GameObject myClanMarkParent;
	[SerializeField] private UILabel myClanName;
	[SerializeField] private UILabel myClanRank;
	[SerializeField] private GameObject opponentClanMarkParent;
	[SerializeField] private UILabel opponentClanName;
	[SerializeField] private UILabel opponentClanRank;
	[SerializeField] private JaltaVan.USSequencer sequencer;

	private UIClanMarkFinishedItem leftClanMarkFinishedItem;
	private UIClanMarkFinishedItem rightClanMarkFinishedItem;

	/// <summary>
	/// 클랜워 정보의 Clan1/Clan2의 왼쪽/오른쪽 정보.
	/// 나와 상대의 Clan1, Clan2 위치가 다르다.
	/// </summary>
	private bool isMyClanByClan1
	{
		// Returns false when there is no clan war info, which would put slot 2 on the player's
		// side; OnCreate closes the popup before that case is reached.
		get
		{
			if (MonoSingleton<ClanManager>.instance.clanWarInfo == null)
				return false;
			
			return (MonoSingleton<ClanManager>.instance.ClanIdx
				== MonoSingleton<ClanManager>.instance.clanWarInfo.ClanIdx1);
		}
	}

	public override void OnCreate(Intent it)
	{
		if (MonoSingleton<ClanManager>.instance.clanWarInfo == null)
		{
			// Without clan war info there is nothing to show, so the popup is closed before any
			// mark or label is set.
			OnCancel();
			return;
		}

		OnCreateClanMark(ref leftClanMarkFinishedItem, myClanMarkParent,
			isMyClanByClan1
				? MonoSingleton<ClanManager>.instance.clanWarInfo.SymbolMarkId1
				: MonoSingleton<ClanManager>.instance.clanWarInfo.SymbolMarkId2
			);

		OnCreateClanMark(ref rightClanMarkFinishedItem, opponentClanMarkParent,
			isMyClanByClan1
				? MonoSingleton<ClanManager>.instance.clanWarInfo.SymbolMarkId2
				: MonoSingleton<ClanManager>.instance.clanWarInfo.SymbolMarkId1
		);

		myClanName.text = Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.Format("Scene_Clan_Profile_ClanName",
			isMyClanByClan1
				? MonoSingleton<ClanManager>.instance.clanWarInfo.ClanName1
				: MonoSingleton<ClanManager>.instance.clanWarInfo.ClanName2
			);
		
		opponentClanName.text =
			Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.Format("Scene_Clan_Profile_ClanName",
				isMyClanByClan1
					? MonoSingleton<ClanManager>.instance.clanWarInfo.ClanName2
					: MonoSingleton<ClanManager>.instance.clanWarInfo.ClanName1
			);

		myClanRank.text = isMyClanByClan1
			? GetRankInfo(MonoSingleton<ClanManager>.instance.clanWarInfo.ClanDivision1,
				MonoSingleton<ClanManager>.instance.clanWarInfo.ClanDivisionRank1)
			: GetRankInfo(MonoSingleton<ClanManager>.instance.clanWarInfo.ClanDivision2,
				MonoSingleton<ClanManager>.instance.clanWarInfo.ClanDivisionRank2);

		opponentClanRank.text = isMyClanByClan1
			? GetRankInfo(MonoSingleton<ClanManager>.instance.clanWarInfo.ClanDivision2,
				MonoSingleton<ClanManager>.instance.clanWarInfo.ClanDivisionRank2)
			: GetRankInfo(MonoSingleton<ClanManager>.instance.clanWarInfo.ClanDivision1,
				MonoSingleton<ClanManager>.instance.clanWarInfo.ClanDivisionRank1);

		if (sequencer != null)
		{
			sequencer.Play();
		}
	}

	private string GetRankInfo(int division, int divisionRank)
	{
		// The division is raised to at least 1 before lookup. Example: division 0 and rank 5 give
		// the league text for division 1, a space, then the rank-5 text.
		int checkDivision = Mathf.Max(division, 1);

		return string.Format("{0} {1}",
			Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>
				.Instance.Format("Popup_ClanMatching_PresentLeague",
					ClanExtensions.GetClanDivision(checkDivision)),
			Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>
				.Instance.Format("Popup_ClanMatching_PresentRank", divisionRank));
	}

	public override void OnClose()
	{
	}

	private void OnCreateClanMark(ref UIClanMarkFinishedItem targetItem, GameObject targetParent,
		string symbolMarkId)
	{
		// The item is passed by ref, so the first call instantiates the prefab under the parent
		// and stores it in the field. Later calls reuse that item and only reinitialize the mark.
		if (targetItem == null)
		{
			targetItem = GameObjectUtils.AttatchObject<UIClanMarkFinishedItem>(targetParent.transform,
				MonoSingleton<Constants>.instance.GetPrefabPath(
					eUISourceType.UIITEM, "ClanMarkFinishedItem"));
		}

		targetItem.Initialization(symbolMarkId);
		// Called after Initialization, so depths are computed for the item's initialized widgets
		// relative to this popup's GameObject.
		targetItem.AutoCalculateNextDepth(this.gameObject);
		
	}
}
