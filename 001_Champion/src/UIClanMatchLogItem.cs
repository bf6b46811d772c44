/*
 * Fills one row of a clan war history list from a ClanWarLogInfo: the clan mark, several text
 * labels and a result banner. OnCreate stores the log entry, then runs InitClanMark, InitLabel and
 * InitResult, and each of these reads only that stored entry. The clan mark child is created on
 * the first call and reused afterwards.
 */
using Evdebex.StringTable;
using Evdebex.Xml;
using Evdebex;
using Evdebex.Clan;
using System.Collections.Generic;
using UnityEngine;

public class UIClanMatchLogItem : MonoBehaviour
{
    [SerializeField]
    private GameObject _clanMarkParent;
    [SerializeField]
    private UILabel _clanName;
    [SerializeField]
    private UILabel _clanIntro;
    [SerializeField]
    private UILabel _clanGold;
    [SerializeField]
    private UILabel _clanScore;
    [SerializeField]
    private UILabel _clanMode;
    [SerializeField]
    private UILabel _clanTimer;
    [SerializeField]
    private UILabel _clanResult;
    [SerializeField]
    private UISprite _clanResultImage;
    private UIClanMarkFinishedItem _clanMark;
    private ClanWarLogInfo _rankItem;
    public void OnCreate(int ranking, ClanWarLogInfo rankingItem)
    {
        if (rankingItem == null)
        {
            // A null entry leaves the row untouched.
            return;
        }
        _rankItem = rankingItem;
        InitClanMark();
        InitLabel();
        InitResult();
    }
    private void InitClanMark()
    {
        if (_clanMark == null)
        {
            string prefabPath = MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "ClanMarkFinishedItem");
            // Created once under _clanMarkParent; later calls only re-initialise it with the new
            // symbol.
            _clanMark = GameObjectUtils.AttatchObject<UIClanMarkFinishedItem>(_clanMarkParent.transform, prefabPath);
        }
        _clanMark.Initialization(_rankItem.SymbolMarkId);
        _clanMark.AutoCalculateNextDepth(base.gameObject);
    }
    private void InitLabel()
    {
        StringFormat(ref _clanName, "Scene_Clan_Profile_ClanName", _rankItem.Name);
        StringFormat(ref _clanGold, "Popup_Clan_Record_BlackGold_Value", _rankItem.ShareCash);
        // The sign picks the string key and the magnitude is passed as the value. A score of -30
        // uses the minus key with 30, a score of 25 uses the value key with 25, and a score of 0
        // also takes the minus key.
        string key = (_rankItem.Score > 0) ? "Popup_Clan_Record_Trophy_Value" : "Popup_Clan_Record_Trophy_MinusValue";
        StringFormat(ref _clanScore, key, Mathf.Abs((float)_rankItem.Score));
        // The mode byte becomes a member count through the game custom data table, and that count
        // fills both placeholders of the mode string.
        int memberCount = GetMemerberCount(_rankItem.Mode);
        StringFormat(ref _clanMode, "Popup_Clan_Record_Mode_Value", memberCount, memberCount);
        StringFormat(ref _clanIntro, "Popup_Clan_Ranking_Greeting_Desc", _rankItem.Introduction);
        // Time elapsed since the war ended (current UTC minus EndDate) is formatted by the string
        // table and written through the plain-text overload.
        StringFormat(ref _clanTimer, BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetDoubleRemainTimeString(Constants.UTCNow - _rankItem.EndDate));
    }
    private void InitResult()
    {
        if (_clanResultImage == null)
        {
            return;
        }
        // Result 1, 2 and 3 choose the victory, defeat and draw backgrounds; any other value
        // leaves the sprite unchanged.
        switch (_rankItem.Result)
        {
            case 1:
                _clanResultImage.spriteName = "TCH_LeagueGUI_img_VictoryBG";
                break;
            case 2:
                _clanResultImage.spriteName = "TCH_LeagueGUI_img_DefeatBG";
                break;
            case 3:
                _clanResultImage.spriteName = "TCH_LeagueGUI_img_DrawBG";
                break;
        }
    }
    private void StringFormat(ref UILabel label, string text)
    {
        if (label == null)
        {
            return;
        }
        label.text = text;
        label.cachedGameObject.SetActive(true);
    }
    private void StringFormat(ref UILabel label, string key, params object[] args)
    {
        if (label == null)
        {
            return;
        }
        label.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(key, args);
        label.cachedGameObject.SetActive(true);
    }
    /// <summary>
    /// Maps a war mode to its member count through the game custom data table.
    /// </summary>
    private int GetMemerberCount(byte mode)
    {
        return BaseTable<int, Evdebex.GameCustomData.GameCustomData, Evdebex.GameCustomData.GameCustomContainer, Evdebex.GameCustomData.GameCustomTable>.Instance.GetClanWarMemberCount(mode);
    }
}
