/*
 * Fills one entry of the league update screen from a member's award data: thumbnail, name, trophy
 * score, rank digits, division change message and reward slots. Init receives the parent
 * UILeagueUpdatePanel with the award data and caches the rank and profile in fields. The grade,
 * message and reward steps then read those fields in order. Button clicks go back to that panel,
 * and a PlayMaker FSM on the object can be driven through SendFsmEvent. For ranks 1 to 3 with
 * effects on, the digits stay hidden until OnEffect schedules OnGradeSprite.
 */
using Evdebex;
using Evdebex.DivisionLeague;
using Evdebex.Rewards;
using Evdebex.Xml;
using System.Collections.Generic;
using UnityEngine;
using Evdebex.StringTable;

public class UILeagueUpdateInfos : MonoBehaviour
{
    [SerializeField]
    UITexture _thumbnail;

    [SerializeField]
    UILabel _userName;

    [SerializeField]
    UILabel _userStatLevel;

    [SerializeField]
    UILabel _userGreeting;

    [SerializeField]
    UISprite[] _gradeCount;

    [SerializeField]
    UIGrid _gradeGrid;

    [SerializeField]
    UISprite _gradeBackSprite;

    [SerializeField]
    UILabel _leaguePoint;

    [SerializeField]
    UILabel _leagueState;

    [SerializeField]
    UIGrid _rewardGrid;

    [SerializeField]
    UIRewardInfo[] _rewards;

    [SerializeField]
    GameObject _buttons;

    [SerializeField]
    Transform _effectParent;

    [SerializeField]
    GameObject[] EffectList;

    [SerializeField]
    GameObject _bgEffect;

    [SerializeField]
    PlayMakerFSM _FSM;

    /// <summary>
    /// Rank for this entry. It picks the digit sprite set, the back sprite, the effect prefab and
    /// the reward row.
    /// </summary>
    int _ranking;
    DivisionLeagueAwardData _awardData = null;
    DivisionRankingProfileData _userPrevProfileData;
    GameObject _effect;

    /// <summary>
    /// Target of the detail and next clicks; while it is null those clicks do nothing.
    /// </summary>
    UILeagueUpdatePanel _parentScript = null;
    private void Awake()
    {
        // Falls back to the first PlayMakerFSM on this object or its children when none is
        // assigned in the inspector.
        if (_FSM == null)
            _FSM = GetComponentInChildren<PlayMakerFSM>();
    }

    public void SendFsmEvent(string eventName)
    {
        // Without an FSM the event is dropped silently.
        if (_FSM == null) return;
        _FSM.SendEvent(eventName);
    }

    public void Init(UILeagueUpdatePanel script, DivisionLeagueAwardData awardData, int ranking, bool buttonActive, bool isEffecOn)
    {
        _parentScript = script;

        _buttons.SetActive(buttonActive);

        _awardData = awardData;
        _ranking = ranking;

        // The profile is looked up by the award's MemberIdx. Null award data leaves it null, which
        // blanks the profile, the change message and the rewards.
        _userPrevProfileData = awardData != null ? MonoSingleton<DivisionLeagueManager>.instance.GetProfileData(_awardData.MemberIdx) : null;
        int totalStatPoint = awardData != null ? awardData.TotalStatPoint : 0;

        InitProfile(_userPrevProfileData);
        UpdateStatLevelText(totalStatPoint);
        RefreshGradeSprite(isEffecOn);

        _leagueState.text = GetDivisionChangeStateString();
        SettingRewards();

        // The background effect starts visible only when no effect sequence is requested;
        // otherwise OnEffect turns it on.
        _bgEffect.SetActive(!isEffecOn);

        // Any effect object created for a previous entry is destroyed, so a reused view does not
        // stack effects.
        if (_effect != null)
        {
            _effect.SetActive(false);
            Destroy(_effect);
            _effect = null;
        }
    }

    void InitProfile(DivisionRankingProfileData profile)
    {
        string userName = string.Empty;
        string greeting = string.Empty;
        // With no profile, the name and score fall back to empty and 0 and the thumbnail stays
        // cleared.
        long score = 0;
        if (profile != null)
        {
            userName = profile.USER_NAME;
            score = profile.SCORE;
        }

        // Clearing first keeps the previous member's picture from showing while the new one
        // downloads.
        _thumbnail.mainTexture = null;
        if (profile != null)
            _thumbnail.DownloadTextureEncrypt(this, profile.THUMBNAIL_URL);
        _userName.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_AwardsCeremony_AwardsCeremonyFlow_NickName", userName);
        _userGreeting.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Profile_StatsTap_Greeting_Color", greeting);
        _leaguePoint.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_AwardsCeremony_AwardsCeremonyFlow_Trophy_Value", score);
    }

    void UpdateStatLevelText(int totalStatPoint)
    {
        if (_userStatLevel == null)
            return;
    }

    void RefreshGradeSprite(bool isEffecOn)
    {
        string format = null;
        // Ranks 1 to 3 use the gold, silver and bronze digit sprite sets; any other rank, 0
        // included, uses the plain set.
        switch (_ranking)
        {
            case 1: format = "TCH_CommonGUI_txt_Rank_{0}_Gold"; break;
            case 2: format = "TCH_CommonGUI_txt_Rank_{0}_Silver"; break;
            case 3: format = "TCH_CommonGUI_txt_Rank_{0}_bronze"; break;
            default: format = "TCH_CommonGUI_txt_Rank_{0}"; break;
        }

        _gradeGrid.gameObject.SetActive(true);
        // Slots hold the ones digit in [0], the tens in [1] and the hundreds in [2]. The tens slot
        // appears from rank 10 and the hundreds slot from 100.
        _gradeCount[2].cachedGameObject.SetActive(_ranking / 100 > 0);
        _gradeCount[1].cachedGameObject.SetActive((_ranking / 10 > 0) || (_ranking / 100 > 0));

        _gradeCount[0].spriteName = string.Format(format, _ranking % 10);
        _gradeCount[0].ResetAspectRatio();
        // Tens digit: rank 207 gives 20 - 2*10 = 0, so a 0 shows between the 2 and the 7. Rank 58
        // gives 58/10 = 5.
        _gradeCount[1].spriteName = string.Format(format, ((_ranking / 100 <= 0) ? _ranking / 10 : (_ranking / 10 - (_ranking / 100) * 10)));
        _gradeCount[1].ResetAspectRatio();
        _gradeCount[2].spriteName = string.Format(format, _ranking / 100);
        _gradeCount[2].ResetAspectRatio();
        _gradeGrid.Reposition();
        // With effects on, ranks 1 to 3 hide the digits here; OnGradeSprite shows them again 0.4
        // seconds after OnEffect. Ranks above 3 always show them.
        _gradeGrid.gameObject.SetActive((!isEffecOn) || (_ranking > 3));

        // The back sprite appears for every rank below 4, including 0.
        _gradeBackSprite.cachedGameObject.SetActive(_ranking < 4);
        if (_ranking < 4)
        {
            _gradeBackSprite.spriteName = MonoSingleton<DivisionLeagueManager>.instance.GetRankBackSpriteName(_ranking);
            _gradeBackSprite.ResetAspectRatio();
        }
    }

    string GetDivisionChangeStateString()
    {
        if (_userPrevProfileData == null)
            return string.Empty;

        int division = _userPrevProfileData.DIVISION;
        // The grade the score maps to in the division league table is compared with the stored
        // DIVISION to choose the message.
        Evdebex.DivisionLeague.DivisionLeagueGrade divisionLeagueGrade =
        Evdebex.Xml.BaseTable<int, Evdebex.DivisionLeague.DivisionLeagueGrade, DivisionLeagueContainer, DivisionLeagueTable>.Instance.GetDivisionGrade(
        	(int)_userPrevProfileData.SCORE);
        int divisionGrade = divisionLeagueGrade.DivisionGrade;
        string divisionGradeString = Evdebex.Xml.BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(
        	string.Format("Common_ChampionGradeLevel_{0}", divisionGrade));
        // After a league reset, the stored division is named with the new-season text and no
        // comparison is made.
        if (MonoSingleton<DivisionLeagueManager>.instance.IsLeagueReset)
        {
            divisionGradeString = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(
            	string.Format("Common_ChampionGradeLevel_{0}", division));
            return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(
            	"Scene_AwardsCeremony_AwardsCeremonyFlow_LeagueGradeChange_NewSeason", divisionGradeString);
        }

        // A stored division above the score grade gives the drop text, below it elevation, and
        // equal maintain. For example, division 2 with grade 4 gives elevation.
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

    void SettingRewards()
    {
        List<RewardItem> rewards = null;
        // Rewards for the previous week, the stored division and the rank. With no profile the
        // list stays null and all slots end hidden.
        if (_userPrevProfileData != null)
            rewards = Evdebex.Xml.BaseTable<int, Evdebex.DivisionLeague.DivisionLeagueGrade, DivisionLeagueContainer, DivisionLeagueTable>.Instance.GetRewardItem(MonoSingleton<DivisionLeagueManager>.instance.PrevWeekIdx, _userPrevProfileData.DIVISION, _ranking, 0, false);

		// Every slot is hidden first, so a list shorter than the last one leaves no stale slots.
		for (int i = 0; i < _rewards.Length; i++)
            if (_rewards[i] == null) continue;
            else _rewards[i].gameObject.SetActive(false);

        if (rewards != null && rewards.Count > 0)
        {
            int viewIndex = 0;
            // Null items are skipped without using a slot. Once slots run out, GetRewardInfo
            // returns null and the remaining items are dropped.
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
        // Laid out again so the visible slots close ranks after the visibility changes.
        _rewardGrid.Reposition();
    }

    UIRewardInfo GetRewardInfo(int index)
    {
        if (_rewards == null || index < 0 || index >= _rewards.Length) return null;
        return _rewards[index];
    }

    public void OnButton(bool isActive)
    {
        _buttons.SetActive(isActive);
    }

    public void ClickDetail()
    {
        if (_parentScript == null)
            return;
        _parentScript.ClickDetailButton();
    }

    public void ClickNextButton()
    {
        if (_parentScript == null)
            return;
        _parentScript.ClickNextButton();
    }

    /// <summary>
    /// Switches the collider on each reward slot, skipping empty entries, so all reward taps turn
    /// off or on together.
    /// </summary>
    public void ActiveColliders(bool isActive)
    {
        for (int i = 0; i < _rewards.Length; i++)
        {
            if (_rewards[i] == null)
                continue;
            _rewards[i].OnActiveCollier(isActive);
        }
    }

    void OnEffect()
    {
        _bgEffect.SetActive(true);
        // Only ranks 1 to 3 get an effect, taken from EffectList[rank - 1] when the list is long
        // enough. It is placed at the local origin of _effectParent, and Init destroys it on the
        // next call.
        if (_ranking > 0 && _ranking < 4 && EffectList.Length >= _ranking)
        {
            _effect = GameObjectUtils.AttatchObject(_effectParent, EffectList[_ranking - 1]);
            _effect.transform.localPosition = Vector3.zero;
            // Invoke uses the method name string, so OnGradeSprite must keep that name.
            Invoke("OnGradeSprite", 0.4f);
        }
    }

    void OnGradeSprite()
    {
        _gradeGrid.gameObject.SetActive(true);
    }

    public void OnProfile()
    {
        if (_userPrevProfileData == null)
            return;
        // Opens the profile panel for the member shown; nothing happens when no profile was found.
        UIPanelManager.ShowProfilePanel(_userPrevProfileData.MEMBER_IDX);
    }
}
