/*
 * Replays a recorded event list by passing its events in order to ReplayManager.OnCallFunction,
 * and realigns playback at downs, break time, results, round ends and mega punches. The read
 * position is held on ReplayManager as currentFrame and megapunchFrame. The parameterless OnSync
 * entry points return when checkOverFlow is true; round end and mega punch also clear the acting
 * character's hit queue first. Coroutines then walk from currentFrame to a target index,
 * dispatching each event and moving currentFrame past it. Before a mega punch, the attacker's
 * twist hits and the opponent's evades are queued, and HitAttackResult and HitAttackEvade consume
 * those queues. InitLoadData must run before any sync.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Evdebex.Replay;

public partial class ReplaySyncSystem: MonoBehaviour
{
    /// <summary>
    /// Replaced by reference in InitLoadData; each index is one recorded event position that
    /// currentFrame points into.
    /// </summary>
    private List<ReplayEvent> currentReplayList = new List<ReplayEvent>();
    private Queue<ReplayEvent> _evadeEvents     = new Queue<ReplayEvent>();
    private Queue<ReplayEvent> _playerEvents    = new Queue<ReplayEvent>();
    private Queue<ReplayEvent> _targetEvents    = new Queue<ReplayEvent>();

    /// <summary>
    /// Scales recorded FireTime gaps into real wait seconds during mega punch playback.
    /// </summary>
    private readonly float megapunchFrameRate = 0.7f;

    public void OnSyncDownEvent(int currentFrame)
    {
        // Down handling stops any sync coroutine still running before it starts the wake-up walk.
        this.StopAllCoroutines();
        this.StartCoroutine("SyncWakeUpEvent");
    }

    public void OnSyncBreakTime(int currentFrame)
    {
        this.StartCoroutine("SyncGameEvent", ACTION_TYPE.BREAK_TIME);
    }

    public void OnSyncGameResult(int currentFrame)
    {   
        this.StartCoroutine("SyncGameEvent", ACTION_TYPE.GAME_RESULT);
    }

    public void OnSyncRoundEnd(int currentFrame)
    {
        this.StartCoroutine("SyncGameEvent", ACTION_TYPE.ROUNDEND);
    }

    public void OnSyncMegaPunch(int currentFrame)
    {
        // The queues are filled before StopAllCoroutines while currentFrame still points at the
        // mega punch event.
        SyncMegaPunchEventSort(currentFrame);

        this.StopAllCoroutines();
        this.StartCoroutine("SyncMegaPunchEvent", ACTION_TYPE.ATTACK_MEGAPUNCH);
    }

    public void OnSyncMegaPunchEnd(int currentFrame)
    {
        this.StartCoroutine("SyncMegaPunchEndEvent", ACTION_TYPE.ATTACK_MEGAPUNCH);
    }

    private IEnumerator SyncWakeUpEvent()
    {
        int findIndex = GetCurrentReplayFrame(ACTION_TYPE.DOWN_WAKEUP, currentFrame);
        if (findIndex <= 0)
        {
            yield break;
        }

        // Example: currentFrame 3 and wake-up at 6 dispatch events 3 to 6, each after its own
        // wait, and leave currentFrame at 7.
        for (int i = currentFrame; i <= findIndex; i++)
        {
            float waitSeconds = GetSyncWakeUpWaitTime(currentReplayList[i], i);
            yield return YieldInstructionCache.WaitForSeconds(waitSeconds);

            OnEventCallFunction(currentReplayList[i]);
            currentFrame = i + 1;
        }
    }

    private IEnumerator SyncGameEvent(ACTION_TYPE actionType)
    {
        int findIndex = GetCurrentReplayFrame(actionType, currentFrame);
        if (findIndex <= 0)
        {
            yield break;
        }

        for (int i = currentFrame; i <= findIndex; i++)
        {
            OnEventCallFunction(currentReplayList[i]);
            currentFrame = i + 1;
        }
    }

    private IEnumerator SyncMegaPunchEvent(ACTION_TYPE actionType)
    {
        GameTime.ContorlRoundTime(currentReplayList[currentFrame].FireTime);

        // Looks for the same attacker's next mega punch. A result equal to currentFrame means none
        // was found, so playback runs up to the next round end instead.
        int findIndex = GetCurrentReplayFrame(actionType, currentFrame, currentReplayList[currentFrame].ActionPlayer);
        // This stores the search result before the round-end fallback is applied.
        megapunchFrame = findIndex;

        if (findIndex <= 0 || findIndex == currentFrame)
        {
            findIndex = GetCurrentReplayFrame(ACTION_TYPE.ROUNDEND, currentFrame);
        }

        yield return YieldInstructionCache.WaitForSeconds(1.0f);

        for (int i = currentFrame; i <= findIndex; i++)
        {
            // A round end inside the range ends the walk early and dispatches the target event as
            // well.
            if (CheckException(i, findIndex)) { yield break; }
            if (CheckContinue(i, findIndex)) { continue; }

            // The delay comes from the gap to the previous event, so index i - 1 must exist.
            float waitSeconds = GetSyncMegaPunchWaitTime(currentReplayList[i - 1], currentReplayList[i]);
            yield return YieldInstructionCache.WaitForSeconds(waitSeconds);

            OnEventCallFunction(currentReplayList[i]);
            currentFrame = i + 1;
        }
    }

    private IEnumerator SyncMegaPunchEndEvent(ACTION_TYPE actionType)
    {
        ReplayEvent eventData = currentReplayList[currentFrame];
        GameTime.ContorlRoundTime(eventData.FireTime);

        Character attacker = GetCharacter(eventData.ActionPlayer);
        Character target = GameManager.GetOpponent(attacker);

        if (target != null)
        {
            target.GroggyEffectHide();
        }
        yield return YieldInstructionCache.WaitForSeconds(1.0f);
        SequenceManager.RestoreBackground();

        // The index is re-read after the one-second wait, so it reflects any advance made
        // meanwhile; only a round end is dispatched here.
        var nextEvent = currentReplayList[currentFrame];
        if (nextEvent != null && nextEvent.ActionType == ACTION_TYPE.ROUNDEND)
        {
            OnEventCallFunction(currentReplayList[currentFrame]);
            currentFrame++;
        }

        // Resumes ReplayManager's update and marks that no mega punch is in progress.
        MonoSingleton<ReplayManager>.instance.updatePause = false;
        megapunchFrame = 0;
    }
    private void SyncMegaPunchEventSort(int currentFrame)
    {
        ReplayEvent replayEvent = currentReplayList[currentFrame];

        if (replayEvent == null)
        {
            return;
        }

        Queue<ReplayEvent> syncEvents = GetSyncEvents(GetCharacter(replayEvent.ActionPlayer));
        // When the attacker has no later mega punch, this returns currentFrame, so both loops
        // below add nothing.
        int findIndex = GetCurrentReplayFrame(ACTION_TYPE.ATTACK_MEGAPUNCH, currentFrame, replayEvent.ActionPlayer);

        for (int i = currentFrame + 1; i <= findIndex; ++i)
        {
            // Only the attacker's twist hits are queued. HitAttackResult later dequeues them one
            // per hit in recorded order.
            if (currentReplayList[i].ActionType != ACTION_TYPE.HIT_ATTACK_TWIST)
            {
                continue;
            }

            if (currentReplayList[i].ActionPlayer != replayEvent.ActionPlayer)
            {
                continue;
            }

            syncEvents.Enqueue(currentReplayList[i]);
        }

        _evadeEvents.Clear();

        for (int i = currentFrame + 1; i <= findIndex; ++i)
        {
            if (currentReplayList[i].ActionType != ACTION_TYPE.HIT_ATTACK_EVADE)
            {
                continue;
            }

            // Evades are queued only for the opponent. CheckContinue skips them in the main walk,
            // so they are dispatched only through HitAttackEvade.
            if (currentReplayList[i].ActionPlayer == replayEvent.ActionPlayer)
            {
                continue;
            }

            _evadeEvents.Enqueue(currentReplayList[i]);
        }
    }



    private bool CheckException(int currentIndex, int endIndex)
    {
        ReplayEvent replayEvent = currentReplayList[currentIndex];

        if (replayEvent.ActionType == ACTION_TYPE.ROUNDEND)
        {
            if (endIndex != currentIndex)
            {
                OnEventCallFunction(currentReplayList[endIndex]);
            }
            OnEventCallFunction(currentReplayList[currentIndex]);
            currentFrame = endIndex + 1;
  
            return true;
        }
        return false;
    }

    private bool CheckContinue(int currentIndex, int endIndex)
    {
        ReplayEvent replayEvent = currentReplayList[currentIndex];

        // A downed actor's events are skipped but still consumed by advancing currentFrame.
        if (GetCharacter(replayEvent.ActionPlayer).isDown)
        {
            currentFrame = currentIndex + 1;
            return true;
        }

        // A normal hit during the actor's mega punch animation is skipped without advancing
        // currentFrame; the next dispatched event moves it on.
        if (GetCharacter(replayEvent.ActionPlayer).isPlayingMegaPunch && replayEvent.ActionType == ACTION_TYPE.HIT_ATTACK_NORMAL)
        {
            return true;
        }

        if (replayEvent.ActionType == ACTION_TYPE.MOVING ||
            replayEvent.ActionType == ACTION_TYPE.GUARD ||
            replayEvent.ActionType == ACTION_TYPE.HIT_ATTACK_EVADE)
        {
            currentFrame = currentIndex + 1;
            return true;
        }

        return false;
    }

    private int GetCurrentReplayFrame(ACTION_TYPE actionType, int startIndex)
    {
        int findIndex = currentReplayList.FindIndex(startIndex, (o) => { return o.ActionType == actionType; });

        // Not found (-1), index 0 and positions at or before currentFrame all fall back to
        // startIndex. Example: currentFrame 5 with a match at 8 returns 8, while no match returns
        // 5.
        if (findIndex <= 0 || findIndex <= currentFrame)
        {
            return startIndex;
        }

        return findIndex;
    }

    private int GetCurrentReplayFrame(ACTION_TYPE actionType, int startIndex, long memberIdx)
    {
        int findIndex = currentReplayList.FindIndex(startIndex, (o) => { return o.ActionType == actionType && o.ActionPlayer == memberIdx; });

        if (findIndex <= 0 || findIndex <= currentFrame)
        {
            return startIndex;
        }

        return findIndex;
    }

    private float GetSyncWakeUpWaitTime(ReplayEvent replayEvent, int syncFrame)
    {
        if (replayEvent == null)
        {
            return 0.0f;
        }

        if (replayEvent.ActionType != ACTION_TYPE.DOWN_WAKEUP && replayEvent.ActionType != ACTION_TYPE.GAME_RESULT)
        {
            return 0.0f;
        }

        // Only wake-up and result events wait. A FireTime of 1.0 gives no wait, and longer waits
        // are capped at 9 seconds.
        float waitSeconds = (currentReplayList[syncFrame].FireTime - 1.0f) * Constants.DownRecovery.RealTimePerSec;
        return Mathf.Min(waitSeconds, 9.0f);
    }

    private float GetSyncMegaPunchWaitTime(ReplayEvent prevEvent, ReplayEvent curEvent)
    {
        if (prevEvent == null || curEvent == null)
        {
            return 0.0f;
        }

        // Example: FireTimes 10.0 and 10.5 give 0.35 seconds. Equal times are raised to the 0.05
        // floor.
        float waitSeconds = (curEvent.FireTime - prevEvent.FireTime) * megapunchFrameRate;
        return Mathf.Max(waitSeconds, 0.05f);
    }

    private float GetSyncHitBeginTime(AttackAttribute attack)
    {
        if (attack == null)
        {
            return 0;
        }

        float attackSpeed = GameLogicFunc.CalcAttackSpeed(attack);
        float beginTime = GameLogicFunc.CalcHitBeginTime(attack, attackSpeed);
        return beginTime;
    }
}

public partial class ReplaySyncSystem: MonoBehaviour
{
    /// <summary>
    /// The frame counters live on the ReplayManager singleton, so the manager and this component
    /// read the same position.
    /// </summary>
    private ReplayManager replayManager { get { return MonoSingleton<ReplayManager>.instance; } }

    public int currentFrame { 
        get { return replayManager.currentFrame; } 
        private set { replayManager.currentFrame = value; }
    }

    public int megapunchFrame
    { 
        get { return replayManager.megapunchFrame; }
        private set { replayManager.megapunchFrame = value; }
    }

    private bool checkOverFlow
    {
        get 
        {
            // True when currentFrame is past the end or points at a null entry; every
            // parameterless entry point then does nothing.
            return currentReplayList.Count <= currentFrame || currentReplayList[currentFrame] == null;
        }
    }

    public void Initialize()
    {
    }

    public void InitLoadData(List<ReplayEvent> eventList)
    {
        currentReplayList = eventList;
    }

    public void OnReset()
    {
        foreach (var boxer in GameManager.boxers)
        {
            boxer.OnReplayReset();
        }
    }

    public void OnEventCallFunction(ReplayEvent eventData)
    {
        replayManager.OnCallFunction(eventData);
    }

    public void OnWakeUpEffect(bool isPlayer)
    {
        this.StartCoroutine("WakeUpEffect", isPlayer);
    }

    private IEnumerator WakeUpEffect(bool isPlayer)
    {
        // If no RoundPanel is found, no tooltip is shown. Otherwise it stays visible for three
        // seconds.
        var roundPanel = MonoSingleton<UIPanelManager>.instance.FindPanel("RoundPanel") as UIRoundPanel;
        if (roundPanel == null)
        {
            yield break;
        }

        roundPanel.ShowToolTip(isPlayer);

        yield return YieldInstructionCache.WaitForSeconds(3.0f);

        roundPanel.HideToolTip();
    }

    private Character GetCharacter(long memberIdx)
    {
        return replayManager.GetCharacter(memberIdx);
    }

    private string[] GetStringParse(string param)
    {
        if (string.IsNullOrEmpty(param))
        {
            return null;
        }

        string[] datas = param.Split(',');
        return datas;
    }
    
    public Queue<ReplayEvent> GetSyncEvents(Character character)
    {
        // Player characters share one queue, and every other character uses the target queue.
        return GameManager.IsPlayer(character) ? _playerEvents : _targetEvents;
    }

    public void HitAttackEvade(Character hitter)
    {
        if (_evadeEvents.Count == 0 || GetSyncEvents(hitter).Count == 0)
        {
            return;
        }

        // At most one evade is dispatched per call, and only when it fires no later than the
        // hitter's next queued hit. Example: evade at 4.2 and hit at 4.5 dispatch the evade.
        if (_evadeEvents.Peek().FireTime <= GetSyncEvents(hitter).Peek().FireTime)
        {
            OnEventCallFunction(_evadeEvents.Dequeue());
        }
    }
    
    public AttackResult HitAttackResult(Character hitter, Character target)
    {
        // The hitter's queue must be non-empty, since Queue.Dequeue throws otherwise. ActionParam
        // is comma separated: [0] a result name, [1] hitter DP, [2] DP and an optional [4] flick
        // DP; [3] is not read.
        string[] datas = GetStringParse(GetSyncEvents(hitter).Dequeue().ActionParam);

        // Enum.Parse throws when the recorded name is not an AttackResultType member.
        AttackResultType attackResult = (AttackResultType)System.Enum.Parse(typeof(AttackResultType), datas[0]);
        float hitterDP = System.Convert.ToSingle(datas[1]);
        float dp = System.Convert.ToSingle(datas[2]);
        float flickDP;

        if (datas.Length > 4)
        {
            flickDP = System.Convert.ToSingle(datas[4]);
        }
        else
        {
            flickDP = dp;
        }

        // Only Flag comes from the live calculation; the other values are the recorded ones.
        AttackResult attackEvent = GameLogicFunc.CalcAttackResult(hitter, target);

        AttackResult data = new AttackResult(hitter, target, attackResult, hitterDP, dp, flickDP, attackEvent.Flag)
        {
            isDown = target.curDP <= dp
        };

        return data;
    }

    public void OnSyncDownEvent()
    {
        if (checkOverFlow) { return; }
        OnSyncDownEvent(currentFrame);
    }

    public void OnSyncBreakTime()
    {
        if (checkOverFlow) { return; }
        OnSyncBreakTime(currentFrame);
    }

    public void OnSyncGameResult()
    {
        if (checkOverFlow) { return; }
        OnSyncGameResult(currentFrame);
    }

    public void OnSyncRoundEnd()
    {
        if (checkOverFlow) { return; }

        OnSyncResetData(currentFrame);
        OnSyncRoundEnd(currentFrame);
    }

    public void OnSyncMegaPunch()
    {
        if (checkOverFlow) { return; }

        OnSyncResetData(currentFrame);
        OnSyncMegaPunch(currentFrame);
    }

    public void OnSyncMegaPunchEnd()
    {
        if (checkOverFlow) { return; }
        OnSyncMegaPunchEnd(currentFrame);
    }

    private void OnSyncResetData(int currentFrame)
    {       
        // Clears the pending twist queue of the actor at currentFrame so that the queue refilled
        // for a mega punch, or dropped at round end, starts empty.
        Character syncPerson = GetCharacter(currentReplayList[currentFrame].ActionPlayer);

        if (syncPerson == null)
        {
            return;
        }

        Queue<ReplayEvent> currEvents = GetSyncEvents(syncPerson);
        if (currEvents != null)
        {
            if (currEvents.Count > 0)
            {
                currEvents.Clear();
            }
        }
    }
}
