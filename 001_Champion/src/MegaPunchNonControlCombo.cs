/*
 * Runs a non-control combo mega-punch. Start gives the target super armor and a rage colour loop.
 * OnAttackResult tells the target's own attack results apart from hits taken by the target: the
 * first hit that lands sets isSuccess, and later results advance and put the opponent into a
 * groggy state. OnAttackHitEnd advances after a success, or after a miss skips ahead to the next
 * action production. The sequence callbacks report to GameManager and record replay events.
 * OnHitDown swaps to the knock-down sequence and ends the run.
 */
using UnityEngine;
using System.Collections.Generic;
using JaltaVan;

public class MegaPunchNonControlCombo : MegaPunchHandler
{
    /// <summary>
    /// True from Start until the first OnSeqFinished. While it is set, both sequence callbacks
    /// treat the sequence as a hit case, and DelayedPostSeq records a pause.
    /// </summary>
    bool _IsStartSequence = false;
    /// <summary>
    /// Turned on by Start. Turned off when the target's own attack result arrives and no action
    /// productions are left.
    /// </summary>
    bool _IsSuperArmor = false;

    /// <summary>
    /// Set by OnHitDown, so a hit result that arrives afterwards skips ProcGetHit.
    /// </summary>
    bool _IsDown = false;

    public MegaPunchNonControlCombo(Character boxer)
        : base(boxer)
    {
        isNcc = true;
    }

    public override bool isSuperArmor
    {
        get
        {
            return _IsSuperArmor;
        }
    }

    protected bool isAttackLeft
    {
        get
        {
            // True when Find returns an Action or RandomAction production for
            // currentProductionIndex, meaning attacks remain.
            return this.Find(MegaPunchProductionType.Action, currentProductionIndex) != null || this.Find(MegaPunchProductionType.RandomAction, currentProductionIndex) != null;
        }
    }

    public override bool dontRestoreBackground
    {
        get
        {
            // Keeps the background darkened while attacks remain.
            return isAttackLeft;
        }
    }

    /// <summary>
    /// Moves the index to the next Action or RandomAction production, or to a null entry, or to the
    /// end, and then calls Next. For example, types [Message, Damage, Action] starting at 0 stop at
    /// index 2.
    /// </summary>
    protected void Skip()
    {
        if (productions == null) return;
        var max = productions.Length;
        while (currentProductionIndex < max)
        {
            var production = productions[currentProductionIndex];
            if (production == null) break;
            if (production.type == MegaPunchProductionType.Action || production.type == MegaPunchProductionType.RandomAction) break;
            currentProductionIndex++;
        }
        Next();
    }

    public override void Start()
    {
        // Set before base.Start, so it already holds for anything base.Start triggers.
        _IsStartSequence = true;
        base.Start();

        _IsSuperArmor = true;
        _IsDown = false;
        PlayColorAnim();
    }

    public override void End()
    {
        // Guards against a second End, since both OnHitDown and OnSeqFinished can call it.
        if (!isPlaying) return;

        base.End();
        StopColorAnim();

        // isProcessingHit is cleared only when a hit actually landed.
        if (isSuccess)
        {
            isProcessingHit = false;
        }

        isSuccess = false;
    }

    public override void Stop()
    {
        base.Stop();
        StopColorAnim();
    }

    public override void OnAttackResult(AttackResult result)
    {
        if (megapunch == null) return;

        // The target is not the hitter here, so the target is the one being struck.
        if (IsHitter(result) == false)
        {
            if (result.type == AttackResultType.SuperArmor)
            {
                target.OnSuperArmorHit();
                return;
            }
            else if (result.isHit || result.isClinch)
            {
                // A normal hit or a clinch on the target breaks off the mega-punch.
                Stop();
                return;
            }

            return;
        }

        if (!isAttackLeft)
        {
            _IsSuperArmor = false;
        }

        // Post-increment: the first result reports attack index 0, the next reports 1.
        SkillSequenceTimeScaleManager.OnMegapunch(megapunch.skillId, currentAttackIndex++);

        if (result.isHit)
        {
            // Only the first landed hit marks success and resets the camera.
            if (!isSuccess)
            {
                isSuccess = true;
                isProcessingHit = true;
                GameCamera.instance.Reset();
            }

            Next();

            // After OnHitDown the opponent is already in the down sequence, so no further hit
            // reaction is applied.
            if (_IsDown)
                return;

            ProcGetHit();
            return;
        }

        if (result.type == AttackResultType.MegaArmor)
        {
            target.OnMegaArmor();
            return;
        }

        // A miss on the last attack clears the background, effects and colour.
        if (!isAttackLeft)
        {
            StopEffects();
        }
    }

    void StopEffects()
    {
        RestoreBackground(false);
        DestroyEffects();
        StopColorAnim();
        // Effect 전체 제거
    }

    protected void ProcGetHit()
    {
        var opponent = GameManager.GetOpponent(target);
        // More attacks left: the opponent is held groggy and the replay records groggy on. On the
        // last attack the opponent takes a timed block, groggy stops, and the replay records
        // groggy off.
        if (isAttackLeft)
        {
            opponent.GetHit(target, false);
            opponent.GroggyForce();

            NewReplayManager.instance.Record(new Champion.NewReplay.NewReplayEventSetGroggyAnimation(
                GameTime.totalTime, GameManager.IsPlayer(opponent), true));
        }
        else
        {
            // For example, attackEndTime 10.4 and Time.time 10.1 give 0.3 s. A time already passed
            // clamps to 0.
            float blockingDuration = Mathf.Max(0, target.attackEndTime - Time.time);
            opponent.GetHit(target, false, blockingDuration);
            opponent.GroggyStop();

            NewReplayManager.instance.Record(new Champion.NewReplay.NewReplayEventSetGroggyAnimation(
                GameTime.totalTime, GameManager.IsPlayer(opponent), false));
        }
    }

    public override void OnHitDown(Character downer)
    {
        // Ignores a down caused by the target itself.
        if (downer == target) return;
        _IsDown = true;

        string seq = megapunch.downSeqName;

        NewReplayManager.instance.Record(new Champion.NewReplay.NewReplayEventSetGroggyAnimation(
            GameTime.totalTime, GameManager.IsPlayer(downer), false));

        // Stops the running sequence first so the down sequence can play, and only then ends the
        // handler.
        SequenceManager.instance.Stop();
        SequenceManager.instance.Play(seq, target, GameManager.GetOpponent(target), null);
        End();
    }

    protected override System.Collections.IEnumerator DelayedPostSeq()
    {
        // Waits one frame end before recording. A success records the last attack's duration. The
        // opening sequence marks the last sequence as resuming, then syncs and pauses. Any other
        // case only syncs the time.
        yield return new WaitForEndOfFrame();

        if (isSuccess)
        {
            NewReplayManager.instance.Record(new Champion.NewReplay.NewReplayEventWaitForSeconds(
                GameTime.totalTime, target.lastAttackEndDuration));
        }
        else if (_IsStartSequence)
        {
            NewReplayManager.instance.ChangeLastSequenceResume(true);
            NewReplayManager.instance.Record(new Champion.NewReplay.NewReplayEventSyncTime(GameTime.totalTime));
            NewReplayManager.instance.Record(new Champion.NewReplay.NewReplayEventPause(GameTime.totalTime));
        }
        else
        {
            NewReplayManager.instance.Record(new Champion.NewReplay.NewReplayEventSyncTime(GameTime.totalTime));
        }
    }

    public override void OnPreSeqStart()
    {
        var isHitCase = isSuccess;

        if (_IsStartSequence)
        {
            // The opening sequence always counts as a hit case.
            isHitCase = true;
        }

        GameManager.instance.OnPreMegaPunchSeqStart(target, isHitCase);
    }

    public override void OnSeqFinished(USSequencer seq)
    {
        if (!isPlaying) return;
        if (isPlayingSkippableSequence) OnSkippableSequenceFinished();

        var opponent = GameManager.GetOpponent(target);
        if (opponent.isGroggy)
        {
            opponent.GroggyResume();
        }

        var seqState = isSuccess && isFinished;

        if (_IsStartSequence)
        {
            // The opening sequence reports as finished and clears its flag, so later sequences use
            // isSuccess && isFinished.
            seqState = true;
            _IsStartSequence = false;
        }

        GameManager.instance.OnMegaPunchSeqEnd(target, true, seqState);

        if (isFinished)
        {
            End();
            return;
        }

        // A successful, unfinished run does not advance here. OnAttackHitEnd does that.
        if (!isSuccess)
        {
            Next();
        }
    }

    protected override void PlayAction(string actionName)
    {
        isAttacking = true;

        target.SystemCommand(CommandID.CustomAttack, actionName);

        GameManager.OnMegaPunchCloseHitCheck(target);

        // Records a wait of hitBeginDelay for the replay, except while GameManager.rounding is
        // set.
        if (!GameManager.rounding)
        {
            NewReplayManager.instance.Record(new Champion.NewReplay.NewReplayEventWaitForSeconds(
                GameTime.totalTime, target.hitBeginDelay));
        }
    }

    public override void OnAttackHitEnd()
    {
        if (!isPlaying) return;

        if (isSuccess)
        {
            if (isFinished) return;

            Next();
        }
        else
        {
            // After a miss, skips the remaining non-action productions.
            Skip();
        }
    }

    public override void OnAttackEnd()
    {
        if (!isPlaying) return;

        base.OnAttackEnd();

        // Once the last hit of a successful run ends, the sequence still playing is cut short.
        if (isSuccess && isFinished)
        {
            SkipCurrentSequence();
        }
    }

    void SkipCurrentSequence()
    {
        if (SequenceManager.instance.IsPlaying(playingSequenceName))
        {
            // Calls the finish handler directly. OnSeqFinished never reads its seq argument, so
            // null works here.
            OnSeqFinished(null);
        }
    }

    #region Rage color effect

    void PlayColorAnim()
    {
        // OnFinishColorAnim is passed as the callback, which restarts the tween each time it
        // completes.
        target.colorEffect.Play(
            Constants.instance._RageColorStart,
            Constants.instance._RageColorEnd, Constants.instance._RageColorDuration,
            OnFinishColorAnim,
            false
            );
    }

    void StopColorAnim()
    {
        target.colorEffect.Restore(Constants.instance._RageColorFadeout);
    }

    void OnFinishColorAnim()
    {
        var start = Constants.instance._RageColorStart;
        var end = Constants.instance._RageColorEnd;
        var duration = Constants.instance._RageColorDuration;

        // reversing
        if (end == target.colorEffect.current)
        {
            var temp = end;
            end = start;
            start = temp;
        }

        target.colorEffect.Play(start, end, duration,
            OnFinishColorAnim,
            false
            );
    }

    #endregion
}
