/*
 * Fills one row of a clan ranking list from a ClanRankingItem. OnCreate is the only entry point.
 * It hides both rank widgets and stores the data and the 1-based rank. Then it builds the clan
 * mark, the rank display, the text labels and the row background, in that order. The clan mark
 * child is created once and kept, so calling OnCreate again on the same row refreshes it in place.
 */
using Evdebex.StringTable;
using Champion.UI;
using Evdebex.Xml;
using Evdebex;
using Evdebex.Clan;
using System.Collections.Generic;
using UnityEngine;

public class UIClanLeagueRankingItem : MonoBehaviour
{
    [SerializeField]
    private GameObject _clanMarkParent;
    [SerializeField]
    private UISprite _clanRankIcon;
    [SerializeField]
    private UILabel _clanRank;
    [SerializeField]
    private UILabel _clanName;
    [SerializeField]
    private UILabel _clanIntro;
    [SerializeField]
    private UILabel _clanScore;
    [SerializeField]
    private UILabel _clanLevel;
    [SerializeField]
    private UILabel _clanMemberCount;
    [SerializeField]
    private UISprite _clanBackground;
    /// <summary>
    /// Created on the first InitClanMark call under _clanMarkParent, then reused on later calls.
    /// </summary>
    private UIClanMarkFinishedItem _clanMark;
    private ClanRankingItem _rankItem;
    /// <summary>
    /// The 1-based rank shown on the row; nullable so InitRankData can skip drawing when no rank
    /// was set.
    /// </summary>
    private int? _ranking;
    public void OnCreate(int ranking, ClanRankingItem rankingItem)
    {
        // A null item leaves the row exactly as it was, without even the reset.
        if (rankingItem == null)
        {
            return;
        }
        // Both rank widgets are hidden first because InitRankData switches only one of them back
        // on; without this a reused row could show an old icon next to a new number.
        OnReset();
        _rankItem = rankingItem;
        // The caller passes a zero-based list index, so index 0 is shown as rank 1.
        _ranking = ranking + 1;
        InitClanMark();
        InitRankData();
        InitLabel();
        InitBackground();
    }
    private void OnReset()
    {
        if (_clanRank != null)
        {
            _clanRank.cachedGameObject.SetActive(false);
        }
        if (_clanRankIcon != null)
        {
            _clanRankIcon.cachedGameObject.SetActive(false);
        }
    }
    private void InitClanMark()
    {
        if (_clanMark == null)
        {
            string prefabPath = MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "ClanMarkFinishedItem");
            _clanMark = GameObjectUtils.AttatchObject<UIClanMarkFinishedItem>(_clanMarkParent.transform, prefabPath);
        }
        _clanMark.Initialization(_rankItem.SymbolMarkId);
        _clanMark.AutoCalculateNextDepth(base.gameObject);
    }
    private void InitRankData()
    {
        if (!_ranking.HasValue)
        {
            return;
        }
        string rankingIconName = Constants.GetRankingIconName(_ranking.Value);
        // The normal icon name means this rank has no special icon, so the number goes into the
        // label; any other name is shown as a sprite instead.
        if (rankingIconName.Equals("TCH_rank_ico_normal"))
        {
            StringFormat(ref _clanRank, _ranking.ToString());
        }
        else
        {
            SpriteImage(ref _clanRankIcon, rankingIconName);
        }
    }
    private void InitBackground()
    {
        if (_clanBackground == null)
        {
            return;
        }
        // The row of the player's own clan, matched by ClanIdx, gets the highlighted frame; every
        // other clan gets the plain list frame.
        _clanBackground.spriteName = (_rankItem.ClanIdx == MonoSingleton<PCDataManager>.instance.ClanIdx) ? "TCH_CommonGUI_btn_frm_MyList_on" : "TCH_CommonGUI_btn_frm_UserList_on";
    }
    private void InitLabel()
    {
        StringFormat(ref _clanName, "Scene_Clan_Profile_ClanName", _rankItem.Name);
        StringFormat(ref _clanLevel, "Scene_Clan_Profile_Level_Value", _rankItem.Level);
        StringFormat(ref _clanIntro, "Popup_Clan_Ranking_Greeting_Desc", _rankItem.Introduction);
        // Current member count is shown against the maximum allowed for the clan's level.
        StringFormat(ref _clanMemberCount, "Scene_Clan_NumberofPeople", _rankItem.MemberCount, _rankItem.Level.GetMaxMemberCount());
        StringFormat(ref _clanScore, "Scene_Clan_Profile_AllContribute_Value", _rankItem.Score);
    }
    private void SpriteImage(ref UISprite sprite, string name)
    {
        if (sprite == null)
        {
            return;
        }
        sprite.spriteName = name;
        sprite.cachedGameObject.SetActive(true);
    }
    /// <summary>
    /// Writes the text as given and shows the label; a label not assigned in the prefab is skipped
    /// without error.
    /// </summary>
    private void StringFormat(ref UILabel label, string text)
    {
        if (label == null)
        {
            return;
        }
        label.text = text;
        label.cachedGameObject.SetActive(true);
    }
    /// <summary>
    /// Same as the plain overload, but the text is the string-table entry for key formatted with
    /// args.
    /// </summary>
    private void StringFormat(ref UILabel label, string key, params object[] args)
    {
        if (label == null)
        {
            return;
        }
        label.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(key, args);
        label.cachedGameObject.SetActive(true);
    }
}
