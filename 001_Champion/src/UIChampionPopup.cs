/*
 * Opens the champion popup with ranking, top ranking, offense record and defense record tabs.
 * OnCreate picks the opening tab and attaches the matching revenge-match log for the record tabs.
 * It also sets the league emblem from the player's current division and shows the new mark if any
 * defense entry is new. Finally it passes the intent to the base class. Backup saves the tab
 * state, which OnCreate reads back.
 */
using System.Collections.Generic;
using Evdebex.DivisionLeague;
using Evdebex.UserData;
using UnityEngine;

public class UIChampionPopup : UITabPopup
{
	[SerializeField]
	private LeagueSprites[] spriteNames;

	[SerializeField]
	private UISprite leagueGrade;

	[SerializeField]
	private UISprite leagueGradeBG;

	[SerializeField]
	private GameObject newMark;

	public override void OnCreate(Intent it)
	{
		// A saved or caller-supplied "TAB" value overrides DefaultTab.
		if (it.Contains("TAB"))
		{
			base.DefaultTab = (int)it["TAB"];
		}
		// Record tabs need their log in the intent before base.OnCreate opens them. This matches
		// what OnOffenseInfoTab and OnDefenseInfoTab pass to SetTab.
		switch (DefaultTab)
		{
		case 2:
			it["RECORD_LIST"] = MonoSingleton<RevengeMatchManager>.instance.OffenseLog;
			break;
		case 3:
			it["RECORD_LIST"] = MonoSingleton<RevengeMatchManager>.instance.DefenseLog;
			break;
		}
		if (MonoSingleton<DivisionLeagueManager>.instance.curRanking != null && MonoSingleton<DivisionLeagueManager>.instance.curRanking.Count != 0)
		{
			// DIVISION counts from 1: division 1 reads spriteNames[0], so the array needs one
			// entry for each division.
			leagueGrade.spriteName = spriteNames[((DivisionRankingItem)MonoSingleton<DivisionLeagueManager>.instance.curRanking.MyData).DIVISION - 1].EmblemName;
			leagueGradeBG.spriteName = spriteNames[((DivisionRankingItem)MonoSingleton<DivisionLeagueManager>.instance.curRanking.MyData).DIVISION - 1].BackgroundName;
			leagueGradeBG.ResetAspectRatio();
			leagueGrade.ResetAspectRatio();
		}
		newMark.SetActive(false);
		List<Evdebex.MatchRound.MatchLogItem> defenseLog = MonoSingleton<RevengeMatchManager>.instance.DefenseLog;
		// One new defense entry is enough, so the loop stops at the first match.
		if (defenseLog != null && defenseLog.Count > 0)
		{
			for (int i = 0; i < defenseLog.Count; i++)
			{
				if (MonoSingleton<RevengeMatchManager>.instance.IsNewMatchLog(defenseLog[i]))
				{
					newMark.SetActive(true);
					break;
				}
			}
		}
		base.OnCreate(it);
	}

	public void OnRankingTab()
	{
		SetTab(0);
	}

	public void OnTopRankingTab()
	{
		SetTab(1);
	}

	public void OnOffenseInfoTab()
	{
		Intent intent = new Intent();
		intent["RECORD_LIST"] = MonoSingleton<RevengeMatchManager>.instance.OffenseLog;
		SetTab(2, intent);
	}

	public void OnDefenseInfoTab()
	{
		Intent intent = new Intent();
		intent["RECORD_LIST"] = MonoSingleton<RevengeMatchManager>.instance.DefenseLog;
		SetTab(3, intent);
	}

	public override Intent Backup()
	{
		Intent intent = null;
		if (currentTab != null)
		{
			intent = currentTab.TabPanel.GetBackUpData();
		}
		if (intent == null)
		{
			intent = new Intent();
		}
		// OnCreate reads TAB back. SUB_TAB stores the panel's SelectTabIndex minus one; for
		// example, 2 is saved as 1.
		intent["TAB"] = curTabIdx;
		if (currentTab != null)
		{
			intent["SUB_TAB"] = currentTab.TabPanel.SelectTabIndex - 1;
			intent["SELECT_INDEX"] = currentTab.TabPanel.SelectItemIndex;
		}
		return intent;
	}

	[System.Serializable]
	protected class LeagueSprites
	{
		[SerializeField]
		private string emblemSpriteName;

		[SerializeField]
		private string backgroundSpriteName;

		public string EmblemName => emblemSpriteName;

		public string BackgroundName => backgroundSpriteName;
	}
}
