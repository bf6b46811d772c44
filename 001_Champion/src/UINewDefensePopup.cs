/*
 * Summarizes the newest defense matches from the intent's "NEWEST_REVENGE_LIST": wins and losses,
 * total leader score and total looted gold, each written through a string-table format.
 */
using Evdebex.MatchRound;
using Evdebex.StringTable;

using UnityEngine;

using System.Collections.Generic;

public class UINewDefensePopup : UIPopupActivity
{
	#region Private members
	private List<MatchLogItem> logItems = new List<MatchLogItem>();
	[SerializeField]
	private UILabel _totalScore;
	[SerializeField]
	private UILabel _trophy;
	[SerializeField]
	private UILabel _coin;
	#endregion
	#region Public methods
	public override void OnCreate(Intent it)
	{
		logItems = it["NEWEST_REVENGE_LIST"] as List<MatchLogItem>;
		List<MatchLogItem> winlog = logItems.FindAll((MatchLogItem o) => {
			return o.WIN == true;
		});
		int winCount = winlog.Count;
		// Losses are every entry not flagged WIN, so 5 entries with 3 wins give 2 losses.
		int loseCount = logItems.Count - winCount;
		int totalTroophy = 0;
		int totalLootedCount = 0;
		// Leader score and looted gold are summed over all entries, whether won or lost.
		for(int i = 0; i < logItems.Count; i++) {
			totalLootedCount += logItems[i].LOOTED_GOLD;
			totalTroophy += logItems[i].LEADER_SCORE;
		}

		_totalScore.text = string.Format(StringTable.Instance.GetItem("Popup_GoodsPurchaseGuide_Title")
			, winCount, loseCount);
		_trophy.text = string.Format(StringTable.Instance.GetItem("Popup_NewDefenseRecordGuide_TrophyColor")
			, totalTroophy);
		_coin.text = string.Format(StringTable.Instance.GetItem("Popup_NewDefenseRecordGuide_CoinColor")
			, totalLootedCount);
	}

	public override void OnClose()
	{
	}

	public void OnDefenseRecord()
	{
	}
	#endregion
}
