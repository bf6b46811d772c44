/*
 * Fills one row of a member ranking list within a clan league: picture, flag, rank, score labels
 * and reward slots. OnCreate hides the rank widgets and all reward slots. It then stores the
 * member entry, the 1-based rank and the division info, and fills user info, rank, labels and
 * rewards in that order. The reward lookup combines this row's rank, the division data passed in,
 * and the player clan's division rank held by ClanManager.
 */
using Evdebex.StringTable;
using Champion.UI;
using Evdebex.Xml;
using Evdebex;
using Evdebex.Clan;
using Evdebex.Rewards;
using System.Collections.Generic;
using UnityEngine;

public class UIClanUserRankingItem : MonoBehaviour
{
    [SerializeField]
    private UITexture _userPicture;
    [SerializeField]
    private UISprite _userFlag;
    [SerializeField]
    private UISprite _userRankIcon;
    [SerializeField]
    private UILabel _userRank;
    [SerializeField]
    private UILabel _userName;
    [SerializeField]
    private UILabel _userContribution;
    [SerializeField]
    private UILabel _userTotalScore;
    /// <summary>
    /// Reward slots wired in the inspector; a slot is shown only when a reward exists at its
    /// position.
    /// </summary>
    [SerializeField]
    private List<ClanRewardItem> _rewardItems = new List<ClanRewardItem>();
    private ClanWinPointRankingItem _rankItem;
    private int? _ranking;
    private ClanDivisionInfo _divisionInfo;
    public void OnCreate(int ranking, ClanWinPointRankingItem rankingItem, ClanDivisionInfo divisionInfo)
    {
        if (rankingItem == null)
        {
            // A null entry leaves the row untouched, without the reset.
            return;
        }
        OnReset();
        // The caller passes a zero-based index, so index 0 is shown as rank 1.
        _ranking = ranking + 1;
        _rankItem = rankingItem;
        _divisionInfo = divisionInfo;
        InitUserInfo();
        InitRankData();
        InitUILabel();
        InitUIItem();
    }
    private void OnReset()
    {
        if (_userRank != null)
        {
            _userRank.cachedGameObject.SetActive(false);
        }
        if (_userRankIcon != null)
        {
            _userRankIcon.cachedGameObject.SetActive(false);
        }
        // All slots start hidden, so a reused row with fewer rewards than before shows no
        // leftovers.
        for (int i = 0; i < _rewardItems.Count; i++)
        {
            _rewardItems[i].SetActive(false);
        }
    }
    private void InitUserInfo()
    {
        if (_userPicture != null)
        {
            // Passes this component and the member's profile image URL to the texture download
            // helper.
            _userPicture.DownloadTextureEncrypt(this, _rankItem.ProfileImgUrl);
        }
        if (_userFlag != null)
        {
            _userFlag.SetFlagImage(_rankItem.Country);
        }
    }
    private void InitRankData()
    {
        if (!_ranking.HasValue)
        {
            return;
        }
        string rankingIconName = Constants.GetRankingIconName(_ranking.Value);
        // The normal icon name means no special icon exists for this rank, so the number goes into
        // the label; any other name is shown as a sprite.
        if (rankingIconName.Equals("TCH_rank_ico_normal"))
        {
            StringFormat(ref _userRank, _ranking.ToString());
        }
        else
        {
            SpriteImage(ref _userRankIcon, rankingIconName);
        }
    }
    private void InitUILabel()
    {
        StringFormat(ref _userName, "Scene_Main_NickName_Color", _rankItem.Name);
        StringFormat(ref _userContribution, "Scene_ClanMember_Contribute", _rankItem.PrivateExp);
        StringFormat(ref _userTotalScore, "Popup_Clan_Record_TotalWinPoint", _rankItem.Score);
    }
    private void InitUIItem()
    {
        // Rewards depend on the league week and division, the rank of the player's clan in that
        // division, and this member's 1-based rank.
        List<RewardItem> rewards = BaseTable<int, ClanLeagueGrade, ClanLeagueContainer, ClanLeagueTable>.Instance.GetRewardItem((int)_divisionInfo.WeekIdx, _divisionInfo.Division, MonoSingleton<ClanManager>.instance.divisionRank, _ranking.Value);
        if (rewards == null || rewards.Count <= 0)
        {
            return;
        }
        // Slot i shows reward i; slots past the end of the list stay hidden from OnReset.
        for (int i = 0; i < rewards.Count; i++)
        {
            _rewardItems[i].SetActive(true);
            UITexture itemImage = _rewardItems[i].itemImage;
            // The label is copied to a local because the list indexer returns a copy of the
            // struct, and a field of that copy cannot be passed by ref. The label is a reference,
            // so the text still lands on the real widget.
            UILabel itemCount = _rewardItems[i].itemCount;
            itemImage.Set(rewards[i]);
            StringFormat(ref itemCount, "Popup_Clan_Record_IndividualReward_Value", rewards[i].VALUE);
        }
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
    /// Serializable so that Unity shows the slots in the inspector; gameObject is the root of the
    /// slot that SetActive toggles.
    /// </summary>
    [System.Serializable]
    private struct ClanRewardItem
    {
        public GameObject gameObject;
        public UITexture itemImage;
        public UILabel itemCount;
        public void SetActive(bool active)
        {
            // A slot with no root assigned is skipped.
            if (gameObject != null)
            {
                gameObject.SetActive(active);
            }
        }
    }
}
