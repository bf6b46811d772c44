/*
 * Help popup with an event tab and a league info tab. Its title and tab labels switch between clan
 * league and champion league text. OnCreate picks the starting tab and the clan flag from the
 * Intent. Each tab handler reruns OnRefreshLocalization after SetTab, so the champion tab labels
 * follow the selected tab.
 */
using UnityEngine;
using DG.Tweening;

using Evdebex;
using Evdebex.StringTable;
using Evdebex.Xml;

using LocalizedStrings = Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>;

public class UILeagueHelpPopup : UITabPopup
{
	[SerializeField] UILabel titleText;
	[SerializeField] UILabel eventText;
	[SerializeField] UILabel leagueInfoText;

    bool isClanHelpPopup = false; 
	public override void OnCreate(Intent it)
	{
        base.OnCreate(it);
        
		if(it.Contains("SELECT_TAB_INDEX")) {
			SetTab((int)it["SELECT_TAB_INDEX"]);
		}
        
        // Labels are rewritten here only when the Intent carries the clan flag. Otherwise they are
        // first filled when a tab is tapped.
        if(it.Contains("IS_CLAN_HELP_POPUP"))
        {
            isClanHelpPopup = (bool)it["IS_CLAN_HELP_POPUP"];
            OnRefreshLocalization();
        }
	}

    void OnRefreshLocalization()
    {
        // Clan text is plain.
        if(isClanHelpPopup)
        {       
             titleText.text = LocalizedStrings.Instance.GetItem("Popup_ClanLeagueClass_Title");
            eventText.text = LocalizedStrings.Instance.GetItem("Popup_ClanLeagueRank_TapButton_Event");
            leagueInfoText.text = LocalizedStrings.Instance.GetItem("Popup_ClanLeagueRank_TapButton_LeagueInfo");
        
        }
        else
        {
            // For champion text, both tab labels use the same colour format, picked by whether tab
            // 0 is current: the on format for tab 0, the off format for any other tab.
            var format = (curTabIdx == 0) ? "Popup_CommonLeagueRank_TapButton_OnColor" : "Popup_CommonLeagueRank_TapButton_OffColor";
            titleText.text = LocalizedStrings.Instance.GetItem("Popup_ChampionLeagueClass_Title");
            eventText.text = LocalizedStrings.Instance.Format(format, LocalizedStrings.Instance.GetItem("Popup_ChampionLeagueRank_TapButton_Event"));
            leagueInfoText.text = LocalizedStrings.Instance.Format(format, LocalizedStrings.Instance.GetItem("Popup_ChampionLeagueRank_TapButton_LeagueInfo"));
        
        }
    }

	public void OnEventInfoTab() {
		SetTab(0);
        OnRefreshLocalization();
	}

	public void OnLeagueInfoTab() {
		SetTab(1);
        OnRefreshLocalization();
	}
}
