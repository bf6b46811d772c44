/*
 * Fills an end-of-season ranking card for one clan: profile labels, mark, rank digits, a league
 * change message and a reward list. UpdateInfo drives it by looking up award data, the previous
 * ranking entry and the rank for the given index; if either lookup fails, it stops before filling
 * any of the card. The ranking entry and rank are kept in fields that the profile, grade, league
 * and reward methods then read, so they must be set first.
 */
using System;
using System.Collections.Generic;
using static Assets.Scripts.Maldives_PH2.ClanService;
using Evdebex;
using Evdebex.Clan;
using Evdebex.Rewards;
using Evdebex.StringTable;
using Evdebex.Xml;
using UnityEngine;

/// <summary>
///  최종 시즌 랭킹 정보.
/// </summary>
public class UIClanRankerInfo : UIBasicInfo
{
    [SerializeField] private UISprite _trophyIcon;
    [SerializeField] private UILabel _clanLevel;
    [SerializeField] private UILabel _clanRecord;
    [SerializeField] private UIClanMarkFinishedItem _clanMark;
    [SerializeField] private Transform _effectParent;
    [SerializeField] private GameObject[] EffectList;
    [SerializeField] private GameObject _bgEffect;
    [SerializeField] private UIRewardInfo[] _rewards;
    [SerializeField] private UIGrid _rewardGrid;
    [SerializeField] private UIGrid _gradeGrid;
    [SerializeField] private GameObject _emptyRewardLabel;

    /// <summary>
    /// Rank from ClanManager.GetRank. Ranks 1 to 3 get colored digit sprites, a back sprite and, in
    /// OnEffect, a dedicated effect.
    /// </summary>
    private int _currentRank = 0;
    
    private ClanLeagueAwardData _awardData = null;

    private ClanRankingItem _rankingItem = null;

    private GameObject _effect = null;
    
    protected override void UpdateInfo(Int64 masteridx, bool isAllFinished)
    {
        // The root UI is shown before the lookups, so after a failed lookup it stays visible with
        // whatever it showed before.
        _UI.SetActive(true);

        if (MonoSingleton<ClanManager>.instance.FindAwardData(masteridx, out _awardData) == false)
        {
            return;
        }

        _rankingItem = MonoSingleton<ClanManager>.instance.GetPrevRankingItem(masteridx);
        if (_rankingItem == null)
            return;
        _currentRank = MonoSingleton<ClanManager>.instance.GetRank(masteridx, true);
        
        InitProfile();
        RefreshGradeSprite(isEffecOn: true);
        _bgEffect.SetActive(true);
        _leagueState.text = GetDivisionChangeStateString();
        
        UpdateRewards(masteridx, isAllFinished);

        // An effect created by OnEffect on an earlier call is removed at the end, so a stale
        // effect does not stay on the refreshed card.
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
        // When the ranked clan's master matches the player's clan master, the rewards actually
        // granted, held in ClanManager.RewardList, are shown. Any other clan gets the table
        // rewards for the previous week, its division and this rank.
        if (_rankingItem != null)
        {
            // 클랜 수령보상과 랭킹 보상이 다르다!(UIClanTitle 에서 정지된 보상표시)
            // 클랜 관련 랭킹 정보 가져오기
            if (_rankingItem.MasterMemberIdx ==
                MonoSingleton<ClanManager>.instance.clanInfo.MasterMemberIdx)
            {
                rewards = MonoSingleton<ClanManager>.instance.RewardList;
            }
            else
            {
                // 정해진 보상 수량만큼 출력.
                // 랭킹 정보에서 가져오기 
                rewards = ClanLeagueTable.Instance.GetRewardItem(
                    MonoSingleton<ClanManager>.instance.PrevWeekIdx, 
                    _rankingItem.Division, _currentRank, 1);
            }
        }
        
        // 보상 정보 최신화.
        for (int i = 0; i < _rewards.Length; ++i)
        {
            // All slots are hidden first so that slots left over from a previous, longer list
            // don't stay visible.
            if (_rewards[i] == null)
            {
                continue;
            }

            _rewards[i].gameObject.SetActive(false);
        }

        if (rewards != null && rewards.Count > 0)
        {
            // 전시 보상 아이템 수 제한 해제 요청..(슬라이딩 처리)
            int index = 0;
            // index advances only for non-null rewards, so rewards pack into the first slots.
            // Example: [A, null, B] fills slots 0 and 1; rewards past the last slot are dropped
            // because GetRewardInfo returns null.
            for (int i = 0; i < rewards.Count; i++)
            {
                RewardItem rewardInfo = rewards[i];
                if (rewardInfo == null)
                {
                    continue;
                }

                var reward = GetRewardInfo(index++);
                if (reward != null)
                {
                    reward.Init(new CommonReward(rewardInfo));
                    reward.gameObject.SetActive(true);
                }
            }
        }

        // The empty label follows the list, not the filled slots, so a list holding only null
        // entries still hides it.
        if (_emptyRewardLabel != null)
        {
            // 기존 리워드 존재 체크 및 activate 설정.
            _emptyRewardLabel.SetActive(rewards == null || rewards.Count == 0);
        }

        _rewardGrid.Reposition();
    }

    private void OnEffect()
    {
        _bgEffect.SetActive(true);
        // 1,2,3등이 아니면 이펙트,차례 출력 안함.
        if (_currentRank < 4 && EffectList.Length >= (_currentRank - 1))
        {
            // The effect prefab index is rank minus one, so rank 1 uses EffectList[0]. The
            // instance is centered on its parent and kept in _effect for later removal.
            _effect = GameObjectUtils.AttatchObject(_effectParent, EffectList[_currentRank - 1]);
            _effect.transform.localPosition = Vector3.zero;
            
            // 1,2,3 등수는 기존 이펙트가 종료되는 시점에 맞게 배치
            Invoke("OnGradeSprite", 0.4f);
        }
    }

    private void InitProfile()
    {
        string name = string.Empty;
        string comment = string.Empty;
        long Score = 0;
        if (_rankingItem != null)
        {
            name = _rankingItem.Name;
            comment = _rankingItem.Introduction;
            Score = _rankingItem.Score;
        }

        _clanMark.Initialization(_rankingItem.SymbolMarkId);

        _name.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance
            .Format("Scene_AwardsCeremony_AwardsCeremonyFlow_NickName", name);
        _reply.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance
            .Format("Scene_Profile_StatsTap_Greeting_Color", comment);
        _score.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(
            "Scene_AwardsCeremony_AwardsCeremonyFlow_Trophy_Value", Score);

        _clanLevel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(
            "Scene_Clan_Level", _rankingItem.Level);
        _clanRecord.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(
            "Scene_Clan_CurrentMatchRecord_Value",
            _rankingItem.WinCount, _rankingItem.DrawCount, _rankingItem.LoseCount);

        // The trophy icon is fixed, not chosen by rank.
        _trophyIcon.spriteName = "TCH_ClanGUI_ico_Trophy";
    }

    private void RefreshGradeSprite(bool isEffecOn)
    {
        string format = null;
        // Each rank picks a sprite name pattern whose {0} is later replaced by one digit. Ranks 1
        // to 3 draw gold, silver and bronze digits, and any other rank draws the plain set.
        switch (_currentRank)
        {
            case 1:
                format = "TCH_CommonGUI_txt_Rank_{0}_Gold";
                break;
            case 2:
                format = "TCH_CommonGUI_txt_Rank_{0}_Silver";
                break;
            case 3:
                format = "TCH_CommonGUI_txt_Rank_{0}_bronze";
                break;
            default:
                format = "TCH_CommonGUI_txt_Rank_{0}";
                break;
        }

        _gradeGrid.gameObject.SetActive(true);
        
        // Slot 0 holds the ones digit, slot 1 the tens and slot 2 the hundreds. Example rank 123:
        // slot 2 gets 1, slot 1 gets 12 - 1*10 = 2 and slot 0 gets 3, all shown. Rank 45 shows
        // slots 1 and 0 as 4 and 5, and rank 7 shows only slot 0.
        _gradeCount[2].cachedGameObject.SetActive((_currentRank / 100) > 0);
        _gradeCount[1].cachedGameObject.SetActive((_currentRank / 10) > 0 || (_currentRank / 100) > 0);

        _gradeCount[0].spriteName = string.Format(format, (_currentRank % 10));
        _gradeCount[0].ResetAspectRatio();
        _gradeCount[1].spriteName =
            string.Format(format, ((_currentRank / 100) <= 0 ? (_currentRank / 10) : ((_currentRank / 10) - (_currentRank / 100) * 10)));
        _gradeCount[1].ResetAspectRatio();
        _gradeCount[2].spriteName = string.Format(format, (_currentRank / 100));
        _gradeCount[2].ResetAspectRatio();

        _gradeGrid.Reposition();

        // Only ranks below 4 get a back sprite, whose name DivisionLeagueManager picks for that
        // rank.
        _gradeBackSprite.cachedGameObject.SetActive((_currentRank < 4));
        if (_currentRank < 4)
        {
            _gradeBackSprite.spriteName = MonoSingleton<DivisionLeagueManager>.instance.GetRankBackSpriteName(_currentRank);
            _gradeBackSprite.ResetAspectRatio();
        }
    }

    private string GetDivisionChangeStateString()
    {
        if (_rankingItem == null)
            return String.Empty;
        
        int division = _rankingItem.Division;
        // The grade comes from the score, truncated to int, via the league table. It names the
        // tier whose text is used unless the league was reset.
        int rankGrade = BaseTable<int, ClanLeagueGrade, ClanLeagueContainer, ClanLeagueTable>.Instance.GetDivisionGrade((int)(_rankingItem.Score)).DivisionGrade;
        var szDivisionName = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(string.Format("Common_ClanGradeLevel_{0}", rankGrade));
        // On a league reset, the message names the entry's recorded division and ignores the
        // score-derived grade.
        if (MonoSingleton<DivisionLeagueManager>.instance.IsLeagueReset)
        {
            szDivisionName = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(string.Format("Common_ClanGradeLevel_{0}", division));
            return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_AwardsCeremony_AwardsCeremonyFlow_ClanLeagueGradeChange_NewSeason", szDivisionName);
        }

        // Otherwise the recorded division is compared with the grade from the score. Example:
        // division 3 with grade 2 gives the Drop text, division 1 with grade 2 gives the Elevation
        // text, and equal values give the Maintain text, each naming the grade's tier.
        if (division > rankGrade)
        {
            return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_AwardsCeremony_AwardsCeremonyFlow_ClanLeagueGradeChange_Drop", szDivisionName);
        }
        else if (division < rankGrade)
        {
            return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_AwardsCeremony_AwardsCeremonyFlow_ClanLeagueGradeChange_Elevation", szDivisionName);
        }
        else
        {
            return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_AwardsCeremony_AwardsCeremonyFlow_ClanLeagueGradeChange_Maintain", szDivisionName);
        }
    }

    private UIRewardInfo GetRewardInfo(int index)
    {
        // Returns null for a missing array or an index outside it, which UpdateRewards treats as
        // no slot and skips.
        if (_rewards == null || index < 0 || index >= _rewards.Length)
            return null;

        return _rewards[index];
    }
}
