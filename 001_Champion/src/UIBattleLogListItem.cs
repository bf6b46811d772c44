/*
 * Fills one clan war battle log row with the attacking and defending clan names, the attacking and
 * defending member names, and a win or lose point text seen from the player's own clan.
 */
using Evdebex.Clan;
using Evdebex.StringTable;
using Evdebex.Xml;
using System.Collections.Generic;
using UnityEngine;

public class UIBattleLogListItem : MonoBehaviour
{
    // Serialized Fields
    [SerializeField]
    private UILabel clan1Name;
    [SerializeField]
    private UILabel clan1MemberName;
    [SerializeField]
    private UILabel clan2Name;
    [SerializeField]
    private UILabel clan2MemberName;
    [SerializeField]
    private UILabel winPointText;

    private ClanWarBattleLogInfo warBattleLogInfo;

    public void Initalization(ClanWarBattleLogInfo battleLog)
    {
        warBattleLogInfo = battleLog;

        // The log is stored before this check, but the labels stay untouched when either the log
        // or the player's clan info is missing.
        if (warBattleLogInfo == null || MonoSingleton<ClanManager>.instance.clanInfo == null)
            return;

        clan1Name.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_ClanBattleRecord_ClanID", new object[] { warBattleLogInfo.AttackerClanName });
        clan2Name.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_ClanBattleRecord_ClanID", new object[] { warBattleLogInfo.TargetClanName });
        clan1MemberName.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_ClanBattleRecord_AttackerID", new object[] { warBattleLogInfo.AttackerMemberName });
        clan2MemberName.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_ClanBattleRecord_DefenderID", new object[] { warBattleLogInfo.TargetMemberName });

        // The player's clan is matched to the attacker by clan name, so the result text is chosen
        // from the viewer's side.
        if (MonoSingleton<ClanManager>.instance.clanInfo.Name.Equals(warBattleLogInfo.AttackerClanName))
        {
            // When the player's clan attacked, IsWin true selects the win point text and false
            // selects the lose point text.
            winPointText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(warBattleLogInfo.IsWin ? "Popup_ClanBattleRecord_Winpoint" : "Popup_ClanBattleRecord_Losepoint", new object[] { warBattleLogInfo.Score });
        }
        else
        {
            // Otherwise the keys are swapped. Example: a log with IsWin true and Score 10 shows
            // the lose point text with 10.
            winPointText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(warBattleLogInfo.IsWin ? "Popup_ClanBattleRecord_Losepoint" : "Popup_ClanBattleRecord_Winpoint", new object[] { warBattleLogInfo.Score });
        }
    }
}
