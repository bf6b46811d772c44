/*
 * Shows one clan war battle record with a replay button. Initialization copies what it needs from
 * a ClanWarBattleInfo into the labels and sprites and keeps that info so OnReplayClick can load
 * its replay later. The clan mark child is created on first use and reused when the item is filled
 * again.
 */
using UnityEngine;
using System.Collections.Generic;
using TelteRex;
using Evdebex;
using Evdebex.Xml;
using Evdebex.Clan;
using Evdebex.StringTable;
using Evdebex.MatchRound;

/// <summary>
/// 클랜 - 전장 - 배틀로그 - 리플레이 ListItme
/// </summary>
public class UIClanBattleReplayListItem : MonoBehaviour
{
    [SerializeField]
    private UILabel indexText;

    [SerializeField]
    private UITexture profileImage;

    [SerializeField]
    private UISprite nationality;

    [SerializeField]
    private GameObject clanMarkParent;

    [SerializeField]
    private UILabel targetName;

    [SerializeField]
    private UISprite battlePointSprite;

    [SerializeField]
    private UISprite matchResultSprite;

    [SerializeField]
    private UILabel roundTimeText;

    [SerializeField]
    private UILabel roundText;

    [SerializeField]
    private UILabel gameEndTimer;

    [SerializeField]
    private UILabel winPointText;

    private UIPopupActivity _popupPanel;
    private int _selectIndex = 0;
    private ClanWarBattleInfo clanWarBattleInfo;
    private UIClanMarkFinishedItem clanMarkFinishedItem;

    public void Initialization(int index, ClanWarBattleInfo warBattleInfo, UIPopupActivity popupPanel)
    {
        clanWarBattleInfo = warBattleInfo;
        // With null info the method stops before touching any widget, so the labels keep what they
        // showed before and OnReplayClick does nothing.
        if (clanWarBattleInfo == null)
            return;

        _popupPanel = popupPanel;
        _selectIndex = index;

        // The zero-based index is shown one-based, so index 0 displays "1".
        indexText.text = (_selectIndex + 1).ToString();

        profileImage.DownloadTextureEncrypt(this, clanWarBattleInfo.ThumbnailUrl);
        nationality.SetFlagImage(clanWarBattleInfo.Country);
        targetName.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Main_NickName_Color", clanWarBattleInfo.MemberName);
        // Elapsed time since LogDate, measured against Constants.UTCNow.
        gameEndTimer.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_NewsDefense_RecordList_ResultGuide_TimeNoteColor"
                                                                                                                       , BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetDoubleRemainTimeString((Constants.UTCNow - clanWarBattleInfo.LogDate)));

        // Score is drawn as repeated copies of the atlas sprite's width: a 20-pixel sprite with
        // Score 3 gives a 60-pixel bar.
        battlePointSprite.width = battlePointSprite.GetAtlasSprite().width * clanWarBattleInfo.Score;
        matchResultSprite.spriteName = (clanWarBattleInfo.IsWin ? "TCH_LeagueGUI_img_VictoryBG" : "TCH_LeagueGUI_img_DefeatBG");
        // Both the round and the second within it derive from PlayTime and roundTime. With
        // roundTime 60 and PlayTime 130, the round is 130/60+1 = 3 and the seconds label shows
        // 130%60 = 10.
        roundText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_NewsDefense_RecordList_ResultGuide_GameEndRound_Color", ((clanWarBattleInfo.PlayTime / (int)Constants.instance.roundTime) + 1));
        roundTimeText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_NewsDefense_RecordList_ResultGuide_GameEndSecond_Color", 
                                                                                                                          BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Common_TimeExpressWay_Second", clanWarBattleInfo.PlayTime % Constants.instance.roundTime));

        // The win point label shows Score out of the table's maximum, e.g. 3 of 5.
        int maxPoint = BaseTable<int, Evdebex.GameCustomData.GameCustomData, Evdebex.GameCustomData.GameCustomContainer, Evdebex.GameCustomData.GameCustomTable>.Instance.GetClanWarWinpointMax();
        winPointText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_BattleMap_IndividualWinPoint", clanWarBattleInfo.Score, maxPoint);

        if (clanMarkFinishedItem == null)
        {
            clanMarkFinishedItem = GameObjectUtils.AttatchObject<UIClanMarkFinishedItem>(clanMarkParent.transform, Constants.instance.GetPrefabPath(eUISourceType.UIITEM, "ClanMarkFinishedItem"));
        }

        // Depths are recalculated from this item each time it is filled, so the mark's three
        // layers are placed at the next depths under this object.
        clanMarkFinishedItem.Initialization(clanWarBattleInfo.SymbolMarkId);
        clanMarkFinishedItem.AutoCalculateNextDepth(this.gameObject);
    }

    /// <summary>
    /// 리플레이 버튼 Click
    /// </summary>
    public void OnReplayClick()
    {
        if (clanWarBattleInfo == null)
            return;

        // ClosePopup is called only when the load succeeds; on failure nothing happens here.
        ReplayManager.instance.LoadReplayData(clanWarBattleInfo, eModeType.RM_CLANWAR, (result, video) =>
            {
                if (result.isSuccess)
                    MonoSingleton<UIPopupManager>.instance.ClosePopup();
            });
    }

}
