/*
 * Shows a popup that summarizes matches logged while the player was away. The list passed in the
 * intent is sorted, counted into wins and losses, bound row by row to a recycling scroll view, and
 * reflected in the player's character, which loops a victory or defeat animation. OnCreate must
 * run InitData before InitCharacter, because the animation chosen from the win count decides
 * whether the character gets a scar and a crying face. The animation loop is a single coroutine
 * held in _curCoroutine: StartPlayAnimation replaces it and OnClose stops it.
 */
using MatchRound = Evdebex.MatchRound;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Evdebex;
using Evdebex.StringTable;

public class UIAbsenceReportPopup : UIPopupActivity
{
    [SerializeField]
    UIRecyclingScrollView _scrollView;

    [SerializeField]
    private UILabelHelper _totalScore;

    [SerializeField]
    Character _character;

    [SerializeField]
    GameObject _impactIcon;

    [SerializeField]
    int _maxItemCount = 10;

    [SerializeField]
    private UILabel _buttonLabel;

    [SerializeField]
    string _defaultIdle = "Shop_Idle";

    [SerializeField]
    string _winerAni = "Victory";

    [SerializeField]
    string _loserAni = "Defeat_TKO_02";

    /// <summary>
    /// Replaced in OnCreate by the intent's list itself, so the in-place sorts there also reorder
    /// the list object the caller passed.
    /// </summary>
    List<MatchRound.MatchLogItem> logItems = new List<MatchRound.MatchLogItem>();

    Coroutine _curCoroutine;

    /// <summary>
    /// Chosen by InitData as either _winerAni or _loserAni, then read by InitCharacter and
    /// PlayAnimation.
    /// </summary>
    string _playAnimation = string.Empty;

    public override void OnCreate(Intent it)
    {
        logItems = it["NEWEST_REVENGE_LIST"] as List<MatchRound.MatchLogItem>;
        // With no logs nothing is initialized, so the scroll view, labels and character keep their
        // prefab state.
        if (logItems == null || logItems.Count <= 0)
            return;

        logItems.Sort(LogItemDataSort);
        // Both sorts work in place; LogItemSort runs last and sets the order in which rows are
        // shown.
        logItems.Sort(LogItemSort);

        InitData();
        InitListItem();
        InitCharacter();
    }

    public override void OnClose()
    {
        // Ends the animation loop together with the popup, then tells the revenge manager, if
        // present, OnCheckNewestMatch(false).
        if (_curCoroutine != null)
            StopCoroutine(_curCoroutine);

        if (RevengeMatchManager.available)
            RevengeMatchManager.instance.OnCheckNewestMatch(false);
    }

    void InitData()
    {
        List<MatchRound.MatchLogItem> winers = logItems.FindAll(o => true == o.WIN);
        int winLogItem = winers.Count;
        int loseLogItem = logItems.Count - winLogItem;

        if(_totalScore != null)
        {
            _totalScore.DoRefresh(logItems.Count, winLogItem, loseLogItem);
        }

        // A tie counts as a loss: 2 wins and 2 losses give isWin false, so the defeat animation
        // plays and the impact icon is shown.
        bool isWin = winLogItem > loseLogItem;
        _playAnimation = isWin ? _winerAni : _loserAni;

        if(_buttonLabel != null)
        {
            // 승리, 패배에 따라 버튼 텍스트 다름
            string langId = isWin ? "Popup_NewsDefence_RecordList_WinExitButton" :
                                    "Popup_NewsDefence_RecordList_ExitButton";
            _buttonLabel.text = StringTable.Instance.GetItem(langId);
        }

        if (_impactIcon != null)
        {
            _impactIcon.SetActive(!isWin);
        }
    }

    void InitListItem()
    {
        if (_scrollView == null)
            return;

        // Caps the row count. For example, 15 logs with _maxItemCount 10 give 10 rows, which are
        // the first ten of the sorted list.
        int length = logItems.Count > _maxItemCount ? _maxItemCount : logItems.Count;
        // Scrolling is called back with each visible row and its index to bind that row's log.
        _scrollView.Initialization(length, Scrolling);
        _scrollView.ResetPosition();
    }

    void InitCharacter()
    {
        Character myCharacter = GameManager.player;
        if (_character == null || myCharacter == null)
            return;

        _character.Init();
        _character.Equip(myCharacter.GetPartsNames());

        // Relies on InitData having set _playAnimation; on a loss the character is scarred and set
        // to cry before the loop starts.
        if (_playAnimation.Equals(_loserAni))
        {
            _character.MakeScar();
            _character.Expression(ExpressionType.Cry, 0f);
        }

        StartPlayAnimation();
    }

    void Scrolling(UIRecyclingListItem item, int index)
    {
        UIAbsenceMatchListItem LogCell = item.GetComponent<UIAbsenceMatchListItem>();
        // Skips rows without the list-item component, and indexes that are past the list end or
        // hold null.
        if (LogCell == null || logItems.Count <= index || logItems[index] == null)
            return;

        LogCell.Init(this, logItems[index]);
    }

    /// <summary>
    /// True once an index reaches the row cap, e.g. index 10 with _maxItemCount 10.
    /// </summary>
    bool IsOverflow(int index) { return _maxItemCount <= index; }

    IEnumerator PlayAnimation()
    {
        if (_character == null || string.IsNullOrEmpty(_playAnimation))
            yield break;

        _character.Idle(_playAnimation);

        // If the Animation component has no state with this name, there is no wait and the default
        // idle follows at once.
        AnimationState animState = _character.GetComponent<Animation>()[_playAnimation];
        if (animState != null)
            yield return new WaitForSeconds(animState.length);

        _character.Idle(_defaultIdle);

        yield return new WaitForSeconds(3f);

        // After three seconds in the default idle the loop restarts itself, so the result
        // animation repeats until the coroutine is stopped.
        StartPlayAnimation();
    }

    private void StartPlayAnimation()
    {
        if (_curCoroutine != null)
        {
            // Stopping the previous run first keeps a single loop alive, since PlayAnimation
            // restarts itself through this method.
            this.StopCoroutine(_curCoroutine);
            _curCoroutine = null;
        }

        // Started by name; the returned handle is what StopCoroutine receives here and in OnClose.
        _curCoroutine = StartCoroutine("PlayAnimation");
    }

    // 오름차순 정방향
    int LogItemSort(MatchRound.MatchLogItem o1, MatchRound.MatchLogItem o2)
    {
        bool isLooted = o1.LOOTED_GOLD == o2.LOOTED_GOLD;
        bool isScoreLooted = o1.LEADER_SCORE == o2.LEADER_SCORE;

        // Ascending by LOOTED_GOLD, then by LEADER_SCORE when gold ties, then by PLAYED_ROUND_TIME
        // when both tie. For example, gold 100 against 200 returns a negative value, so the
        // 100-gold log comes first.
        if (isLooted && isScoreLooted)
        {
            // 재전 시간
            return o1.PLAYED_ROUND_TIME.CompareTo(o2.PLAYED_ROUND_TIME);
        }
        else if (isLooted)
        {
            // 획득 점수
            return o1.LEADER_SCORE.CompareTo(o2.LEADER_SCORE);
        }
        else
        {
            // 획득 골드
            return o1.LOOTED_GOLD.CompareTo(o2.LOOTED_GOLD);
        }
    }

    /// <summary>
    /// Ascending by MATCH_DATE; OnCreate applies it before LogItemSort.
    /// </summary>
    int LogItemDataSort(MatchRound.MatchLogItem o1, MatchRound.MatchLogItem o2)
    {
        return o1.MATCH_DATE.CompareTo(o2.MATCH_DATE);
    }

    public void OnReportBtnClick()
    {
        MonoSingleton<UIPopupManager>.instance.ClosePopup();
        // The current popup closes before the rank info popup opens with argument 3.
        UIPopupShortcut.ShowRankInfoPopup(3);
    }

    public void OnLobbyBtnClick()
    {
        MonoSingleton<UIPopupManager>.instance.ClosePopup();
    }

    public void ShowCharacter()
    {
        CharacterActive(true);
    }

    public void HideCharacter()
    {
        CharacterActive(false);
    }

    private void CharacterActive(bool active)
    {
        if(_character != null && _character.cachedGameObject != null)
            _character.cachedGameObject.SetActive(active);

        // Showing the character restarts the loop from the result animation; hiding it leaves the
        // coroutine running as it is.
        if (active)
        {
            StartPlayAnimation();
        }
    }
}
