/*
 * Shows one member's champion league award result: name, trophy score and thumbnail, the rank as
 * digit sprites, a division change message, and the reward items for that rank. UpdateInfo looks
 * up the award data and profile through DivisionLeagueManager and caches the rank and profile in
 * fields. It then drives the other methods in order, because the grade sprites, the state text and
 * the rewards all read _currentRank and _userPrevProfileData instead of taking arguments. Any
 * effect object left from an earlier call is destroyed at the end.
 */
using Evdebex;
using Evdebex.DivisionLeague;
using Evdebex.LeagueAward;
using Evdebex.Rewards;
using Evdebex.Xml;
using System.Collections.Generic;
using UnityEngine;
using Evdebex.StringTable;

public class UIChampionRankerInfo : UIBasicInfo
{
    #region UI Comp
    [SerializeField]
    UILabel _totalStat;
    [SerializeField]
    UITexture _thumbnail;
    [SerializeField]
    Transform _effectParent;

    [SerializeField]
    GameObject[] EffectList;

    [SerializeField]
    GameObject _bgEffect;

    [SerializeField]
    GameObject _buttons;

    [SerializeField]
    UIRewardInfo[] _rewards;

    [SerializeField]
    UIGrid _rewardGrid;

    [SerializeField]
    UIGrid _gradeGrid;
    #endregion

    /// <summary>
    /// Rank from GetRank(idx, true). It picks the digit sprite format, the back sprite, the effect
    /// prefab and the reward row.
    /// </summary>
    int _currentRank;

    /// <summary>
    /// Filled by FindAwardData; its MemberIdx decides whose profile is shown.
    /// </summary>
    DivisionLeagueAwardData _awardData = null;
    DivisionRankingProfileData _userPrevProfileData = null;
    GameObject _effect;

    UILeagueUpdatePanel _parentScript = null;

    protected override void UpdateInfo(long idx, bool isAllFinished)
    {
        _UI.SetActive(true);
        // The buttons appear only for the local player's own entry, and only once isAllFinished is
        // true.
        _buttons.SetActive(MonoSingleton<PCDataManager>.instance.MEMBER_IDX == idx && isAllFinished);
        // When no award data exists for idx, the method returns here. The UI stays active, and
        // every label, sprite and reward slot still shows the previous member.
        if (!MonoSingleton<DivisionLeagueManager>.instance.FindAwardData(idx, out _awardData)) return;
        _userPrevProfileData = MonoSingleton<DivisionLeagueManager>.instance.GetProfileData(idx);
        _currentRank = MonoSingleton<DivisionLeagueManager>.instance.GetRank(idx, true);
        // Replaces the profile fetched by idx above with the one for the award's own MemberIdx.
        // This second value is the one every later step reads.
        _userPrevProfileData = _awardData != null ? MonoSingleton<DivisionLeagueManager>.instance.GetProfileData(_awardData.MemberIdx) : null;

        int totalStatPoint = _awardData != null ? _awardData.TotalStatPoint : 0;

        InitProfile(_userPrevProfileData);
        UpdateStatLevelText(totalStatPoint);
        RefreshGradeSprite(true);

        _bgEffect.SetActive(true);
        _leagueState.text = GetDivisionChangeStateString();

        // Rewards are filled here, and Refresh in the base class calls UpdateRewards again. Each
        // pass first hides all slots, so a repeat rebuilds the same list instead of adding to it.
        UpdateRewards(idx, isAllFinished);

        // An effect created for a previous member is removed so it does not carry over to this
        // one.
        if (_effect != null)
        {
            _effect.SetActive(false);
            Destroy(_effect);
            _effect = null;
        }
    }
    protected override void UpdateRewards(long idx, bool isAllFinished)
    {
        List<RewardItem> rewards = null;
        // Rewards come from the division league table for the previous week, the stored division
        // and the rank. With no profile the list stays null and every slot ends hidden.
        if (_userPrevProfileData != null)
            rewards = Evdebex.Xml.BaseTable<int, Evdebex.DivisionLeague.DivisionLeagueGrade, DivisionLeagueContainer, DivisionLeagueTable>.Instance.GetRewardItem(MonoSingleton<DivisionLeagueManager>.instance.PrevWeekIdx,
            	_userPrevProfileData.DIVISION, _currentRank, 0, false);
        
		// All slots are hidden before filling, so slots left from a longer earlier list do not
		// stay visible.
		for (int i = 0; i < _rewards.Length; i++)
            if (_rewards[i] == null) continue;
            else _rewards[i].gameObject.SetActive(false);

        if (rewards != null && rewards.Count > 0)
        {
            int viewIndex = 0;
            // Null entries are skipped without using a slot. Items past the last slot are dropped
            // because GetRewardInfo returns null. For example, five items with one null and three
            // slots show the first three non-null items.
            for (int i = 0; i < rewards.Count; i++)
            {
                RewardItem item = rewards[i];
                if (item == null)
                    continue;
                UIRewardInfo info = GetRewardInfo(viewIndex++);
                if (info != null)
                {
                    info.Init(new CommonReward(item));
                    info.gameObject.SetActive(true);
                }
            }
        }
        // The grid is laid out again after the visibility changes so the shown slots sit together.
        _rewardGrid.Reposition();
    }
    private void OnEffect()
    {
        _bgEffect.SetActive(true);
        // Only ranks 1 to 3 get an effect, taken from EffectList[rank - 1] when the list is that
        // long. It is placed at the local origin of _effectParent.
        if (_currentRank > 0 && _currentRank < 4 && EffectList.Length >= _currentRank)
        {
            _effect = GameObjectUtils.AttatchObject(_effectParent, EffectList[_currentRank - 1]);
            _effect.transform.localPosition = Vector3.zero;
            // Invoke calls by method name string after 0.4 seconds, so the name must match a
            // method on this component.
            Invoke("OnGradeSprite", 0.4f);
        }
    }

    void InitProfile(DivisionRankingProfileData profile)
    {
        string userName = string.Empty;
        string greeting = string.Empty;
        long score = 0;
        // With a null profile, the name and score fall back to empty and 0, and the thumbnail is
        // only cleared.
        if (profile != null)
        {
            userName = profile.USER_NAME;
            score = profile.SCORE;
        }

        // The texture is cleared first, so a previous member's picture does not show while the new
        // one downloads or when there is no profile.
        _thumbnail.mainTexture = null;
        if (profile != null)
            _thumbnail.DownloadTextureEncrypt(this, profile.THUMBNAIL_URL);
        _name.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_AwardsCeremony_AwardsCeremonyFlow_NickName", 
        	userName);
        _reply.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Profile_StatsTap_Greeting_Color", 
        	greeting);
        _score.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_AwardsCeremony_AwardsCeremonyFlow_Trophy_Value", 
        	score);
    }

    void UpdateStatLevelText(int totalStatPoint)
    {
        if (_totalStat == null)
            return;
    }

    void RefreshGradeSprite(bool isEffecOn)
    {
        string format = null;
        // Ranks 1, 2 and 3 use the gold, silver and bronze digit sprites. Every other rank, 0
        // included, uses the plain set.
        switch (_currentRank)
        {
            case 1: format = "TCH_CommonGUI_txt_Rank_{0}_Gold"; break;
            case 2: format = "TCH_CommonGUI_txt_Rank_{0}_Silver"; break;
            case 3: format = "TCH_CommonGUI_txt_Rank_{0}_bronze"; break;
            default: format = "TCH_CommonGUI_txt_Rank_{0}"; break;
        }

        _gradeGrid.gameObject.SetActive(true);
        // _gradeCount[0] holds the ones digit, [1] the tens and [2] the hundreds. The hundreds
        // slot shows from rank 100 and the tens slot from rank 10.
        _gradeCount[2].cachedGameObject.SetActive(_currentRank / 100 > 0);
        _gradeCount[1].cachedGameObject.SetActive((_currentRank / 10 > 0) || (_currentRank / 100 > 0));

        _gradeCount[0].spriteName = string.Format(format, _currentRank % 10);
        _gradeCount[0].ResetAspectRatio();
        // Tens digit: for rank 123, 123/100 is 1, so 12 - 10 gives 2. For rank 45 it is simply
        // 45/10 = 4. Rank 123 thus reads 1, 2, 3 across [2], [1], [0].
        _gradeCount[1].spriteName = string.Format(format, ((_currentRank / 100 <= 0) ? _currentRank / 10 : (_currentRank / 10 - (_currentRank / 100) * 10)));
        _gradeCount[1].ResetAspectRatio();
        _gradeCount[2].spriteName = string.Format(format, _currentRank / 100);
        _gradeCount[2].ResetAspectRatio();
        _gradeGrid.Reposition();

        // The back sprite shows for every rank below 4, including 0, with its name supplied by
        // DivisionLeagueManager for that rank.
        _gradeBackSprite.cachedGameObject.SetActive(_currentRank < 4);
        if (_currentRank < 4)
        {
            _gradeBackSprite.spriteName = MonoSingleton<DivisionLeagueManager>.instance.GetRankBackSpriteName(_currentRank);
            _gradeBackSprite.ResetAspectRatio();
        }
    }

    string GetDivisionChangeStateString()
    {
        if (_userPrevProfileData == null)
            return string.Empty;

        int division = _userPrevProfileData.DIVISION;
        // The grade that the score maps to in the division league table is compared with the
        // stored DIVISION to pick the change message.
        Evdebex.DivisionLeague.DivisionLeagueGrade divisionLeagueGrade = Evdebex.Xml.BaseTable<int, Evdebex.DivisionLeague.DivisionLeagueGrade,
        DivisionLeagueContainer, DivisionLeagueTable>.Instance.GetDivisionGrade((int)_userPrevProfileData.SCORE);
        int divisionGrade = divisionLeagueGrade.DivisionGrade;
        string divisionGradeString = Evdebex.Xml.BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(
        	string.Format("Common_ChampionGradeLevel_{0}", divisionGrade));
        // After a league reset, the message names the stored division instead of the score grade
        // and uses the new-season text, skipping the comparison.
        if (MonoSingleton<DivisionLeagueManager>.instance.IsLeagueReset)
        {
            divisionGradeString = BaseTable<LangId, Dictionary<string, string>, StringContainer, 
            	StringTable>.Instance.GetItem(string.Format("Common_ChampionGradeLevel_{0}", division));
            return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(
            	"Scene_AwardsCeremony_AwardsCeremonyFlow_LeagueGradeChange_NewSeason", divisionGradeString);
        }

        // A stored division above the score's grade gives the drop text, below it the elevation
        // text, and equal to it the maintain text. For example, division 3 with grade 2 gives the
        // drop text.
        if (division > divisionGrade)
            return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(
            	"Scene_AwardsCeremony_AwardsCeremonyFlow_LeagueGradeChange_Drop", divisionGradeString);
        else if (division < divisionGrade)
            return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(
            	"Scene_AwardsCeremony_AwardsCeremonyFlow_LeagueGradeChange_Elevation", divisionGradeString);
        else
            return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(
            	"Scene_AwardsCeremony_AwardsCeremonyFlow_LeagueGradeChange_Maintain", divisionGradeString);
    }

    UIRewardInfo GetRewardInfo(int index)
    {
        // Returns null for a missing array or an out-of-range index, which UpdateRewards relies on
        // to stop filling once slots run out.
        if (_rewards == null || index < 0 || index >= _rewards.Length) return null;
        return _rewards[index];
    }
}
