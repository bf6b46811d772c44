/*
 * Picks and shows per-NPC guide tutorials during Normal matches. Init keeps the configured entries
 * whose npcID matches the selected NPC and resets every entry's counters. Each Show call asks the
 * matching entries in order whether they are ready and shows the first one that is.
 * TutorialComplete clears the current entry so the next Show can pick again. GuideTutorialData
 * holds one entry's trigger threshold, its repeat limit and its running counters.
 */
using System;
using UnityEngine;

/// <summary>
/// 가이드 시스템.
/// </summary>
public class GuideTutorial : MonoBehaviour
{
    [SerializeField]
    private float _lastRoundTime = 0;    // 마지막 라운드에서는 튜토리얼 X.
    [SerializeField]
    private GuideTutorialData[] _tutorials; // 튜토리얼 목록.

    private GuideTutorialData[] _applyTutorials; // 현재 튜토리얼 목록.

    private GuideTutorialData _curShowTutorial;   
    
    public bool isProgress
    {
        get { return _curShowTutorial != null; }
    }

    public bool isEmpty
    { 
        // Counts as empty if Init returned early, either because the match was not Normal or because
        // no NPC was selected, since _applyTutorials is then null.
        get { return _applyTutorials == null || _applyTutorials.Length == 0; }
    }

    public GuideTutorialData CurShowTutorial
    {
        get { return _curShowTutorial; }
    }

    public void Init()
    {
        if (MonoSingleton<GameManager>.instance.matchType != Evdebex.MatchRound.MatchType.Normal)    // 일반 경기에서만 가이드가 나와야 한다.
        {
            return;
        }
        
        _curShowTutorial = null;
        _applyTutorials = GetTutorialList();

        // All configured entries are reset here, not only the ones that match the current NPC.
        for (int i = 0; i < _tutorials.Length; ++i )
        {
            _tutorials[i].Init();
        }
    }

    public void Reset()
    {
        for (int i = 0; i < _tutorials.Length; ++i)
        {
            _tutorials[i].Reset();
        }
    }

    public void Show()
    {
        if (isEmpty == true)    // 설정된 튜토리얼 목록이 없다.
        {
            return;
        }

        // Example: with _lastRoundTime 10 and 8 seconds left in the round, 10 >= 8, so nothing is
        // shown for the rest of the round.
        if( _lastRoundTime >= GameTime.leftRoundTime )
        {
            return;
        }

        // GetTutorial raises the evade counter of each entry it checks, so every Show call counts
        // as one more step toward the threshold.
        var tutorial = GetTutorial();

        if (tutorial == null || tutorial.isActivate == true) return;

        // The entry is stored as current even if its own Show declines to start, so isProgress
        // stays true until TutorialComplete.
        _curShowTutorial = tutorial;
        _curShowTutorial.Show();
    }

    public void TutorialComplete()
    {
        if (_curShowTutorial != null)
        {
            // Reset clears the entry's evade counter and active flag but keeps its repeat count,
            // so the repeat limit carries over between shows.
            _curShowTutorial.Reset();
            _curShowTutorial = null;
        }
    }

    GuideTutorialData GetTutorial()
    {
        // Stops at the first entry that is ready; entries after it are not checked, so their
        // counters do not rise on this call.
        for (int i = 0; i < _applyTutorials.Length; ++i )
        {
            var it = _applyTutorials[i];

            if (it.CheckTutorial() == true)
            {
                return it;
            }
        }

        return null;
    }

    GuideTutorialData[] GetTutorialList()
    {
        if (MonoSingleton<Npc>.instance.selected == null)
        {
            return null;
        }

        int npcID = MonoSingleton<Npc>.instance.selected.npcID;
        // Returns an empty array, not null, when an NPC is selected but no entry has its npcID.
        return Array.FindAll(_tutorials, x => x.npcID == npcID);
    }
}

[Serializable]
public class GuideTutorialData
{
    public enum check_type
    {
        EvadeFail,        // 회피 공격 실패 유도.
    }

    [SerializeField]
    private TutorialQueue tutorial;
    [SerializeField]
    private check_type _checkType;
    [SerializeField]
    private int _npcID;       // NPC ID.
    [SerializeField]
    private int _value;       // 발동 하기 위한 횟수.
    [SerializeField]
    private int _repeat;      // 최대 반복 횟수.
    [SerializeField]
    private float _delayTime; // 튜토리얼 Delay 시간.
    [SerializeField]
    private bool _infinite;   // 무한 반복.
    
    private int _curRepeat;   // 현재 반복.
    private int _curValue;    // 현재 회피 횟수.

    public bool isActivate
    {
        get;
        set;
    }

    public float delayTime
    {
        get { return _delayTime; }
    }

    public int npcID
    {
        get { return _npcID; }
    }

    public void Init()
    {
        _curRepeat = 0;
        _curValue = 0;

        isActivate = false;
    }
    
    public void Reset()
    {
        _curValue = 0;

        isActivate = false;
    }

    public bool CheckTutorial()
    {
        // Example: with _repeat 2 and not infinite, the entry stops triggering once it has been
        // shown twice; with _repeat 0 it never triggers.
        if (_infinite == false && _repeat <= _curRepeat)
        {
            return false;
        }

        switch (_checkType)
        {
            case check_type.EvadeFail:                        
                return CheckEvade();
        }

        // Only reached for a check_type with no case above, and then the entry counts as ready
        // right away.
        return true;
    }

    bool CheckEvade()
    {
        if (GameManager.player == null)
        {
            return false;
        }

        // Example: with _value 3, the first two calls return false and the third returns true. A
        // _value of 1 or less is ready on the first call.
        ++_curValue;
	    if (_curValue < _value)
	    {
		    return false;
	    }

        return true;
    }

    public void Show()
    {
        // The entry is shown only when a queue is assigned, it is not already active, the static
        // TutorialManager.Use flag is set and no other tutorial is running.
        if ( tutorial != null && 
             isActivate == false && 
             TutorialManager.Use == true && 
             MonoSingleton<TutorialManager>.instance.isTutorial == false )
        {
            // The repeat count rises and the evade counter restarts only when ShowLocalTutorial
            // reports success; on failure the counters stay unchanged.
            if ( MonoSingleton<TutorialManager>.instance.ShowLocalTutorial( tutorial.name, false ) == true )
            {
                _curRepeat++;
                _curValue = 0;

                isActivate = true;
                return;
            }
        }
    }
}
