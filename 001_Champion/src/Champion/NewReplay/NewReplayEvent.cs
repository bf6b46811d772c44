/*
 * Replay events that each apply one recorded match action at a fire time. Each event can turn
 * itself into a NewReplayRecordEvent holding a type id, the fire time and an ordered argument
 * list. Parse does the reverse: it picks the concrete class from the record's type, hands the
 * string args to that class's string[] constructor, and then sets fireTime. During playback a
 * NewReplayPlayer calls Play, which acts on the player or enemy Character, the round panel or
 * global scene objects. Events that target one side keep an isPlayer flag that SwapPlayer flips,
 * so the same replay can be shown from the other boxer's side.
 */
using Evdebex.NewReplay;
using UnityEngine;
using System;
using System.Globalization;
using DG.Tweening;

namespace Champion.NewReplay
{
    /// <summary>
    /// Base of all replay events. Each subclass needs a typed constructor for recording and a
    /// string[] constructor for Parse, and the two must agree with ToRecord on the order of the
    /// arguments.
    /// </summary>
    public abstract class NewReplayEvent
    {
        /// <summary>
        /// Set by the typed constructors. For parsed events it is set only by Parse, because no
        /// string[] constructor shown here assigns it.
        /// </summary>
        public float fireTime
        {
            get;
            protected set;
        }
        public abstract void Play(NewReplayPlayer replayPlayer);
        /// <summary>
        /// The argument order written here is the order the matching string[] constructor reads
        /// back. Bools go through BoolToInt so ArgToBool can restore them.
        /// </summary>
        public abstract NewReplayRecordEvent ToRecord();

        /// <summary>
        /// The base adds nothing. Subclasses override it to register assets the event will need, as
        /// ApplyStatusEffect does with its effect name.
        /// </summary>
        public virtual void SetPreloadData(PreloadData data)
        {
        }

        /// <summary>
        /// The base returns false, so by default an event never replaces an earlier one. Subclasses
        /// may override this.
        /// </summary>
        public virtual bool NeedReplace(NewReplayEvent prev)
        {
            return false;
        }
        /// <summary>
        /// Returns false here. BreakTimeStart overrides it to return true.
        /// </summary>
        public virtual bool PauseGame()
        {
            return false;
        }

        /// <summary>
        /// The base does nothing, so events with no side, such as BreakTimeStart or ChangeRingGirl,
        /// need no override. One-sided events flip isPlayer after calling it.
        /// </summary>
        public virtual void SwapPlayer()
        {
        }

        /// <summary>
        /// Stores flags as 1 or 0, which ArgToBool reads back.
        /// </summary>
        protected int BoolToInt(bool b)
        {
            return b ? 1 : 0;
        }
        /// <summary>
        /// Any integer above zero counts as true. For example "1" and "5" give true, while "0",
        /// "-1", "true" and empty text give false.
        /// </summary>
        protected bool ArgToBool(string arg)
        {
            int i = 0;
            // On failure TryParse leaves i at 0, so text that does not parse reads as false rather
            // than throwing.
            int.TryParse(arg, out i);
            return i > 0 ? true : false;
        }
        /// <summary>
        /// For example (1.5, 0, -2) is written as "1.5,0,-2".
        /// </summary>
        protected string Vector3ToString(Vector3 v)
        {
            // Written in the invariant number format, which ArgToVector3 parses back.
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", v.x, v.y, v.z);
        }
        /// <summary>
        /// Expects at least three comma-separated parts and ignores any beyond the third. A part
        /// that does not parse becomes 0, so "1.5,x,-2" yields (1.5, 0, -2).
        /// </summary>
        protected Vector3 ArgToVector3(string arg)
        {
            string[] temp = arg.Split(',');
            float x;
            float.TryParse(temp[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x);
            float y;
            float.TryParse(temp[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
            float z;
            float.TryParse(temp[2], NumberStyles.Float, CultureInfo.InvariantCulture, out z);

            Vector3 vec3 = new Vector3(x, y, z);
            return vec3;
        }

        /// <summary>
        /// Rebuilds an event from its stored form. It returns null for any type value not listed
        /// below, so callers must handle a null result.
        /// </summary>
        public static NewReplayEvent Parse(NewReplayRecordEvent record)
        {
            NewReplayEvent replayEvent = null;
            // The stored int is cast to the enum. A value with no case here leaves replayEvent
            // null.
            switch ((NewReplayEventType)record.type)
            {
                case NewReplayEventType.PlayAnimation:
                    replayEvent = new NewReplayEventPlayAnimation(record.args);
                    break;
                case NewReplayEventType.PlaySequence:
                    replayEvent = new NewReplayEventPlaySequence(record.args);
                    break;
                case NewReplayEventType.ResetAnimationSpeed:
                    replayEvent = new NewReplayEventResetAnimationSpeed(record.args);
                    break;
                case NewReplayEventType.ShowDamageLabel:
                    replayEvent = new NewReplayEventShowDamageLabel(record.args);
                    break;
                case NewReplayEventType.SyncHPDP:
                    replayEvent = new NewReplayEventSyncHPDP(record.args);
                    break;
                case NewReplayEventType.ApplyFaceScar:
                    replayEvent = new NewReplayEventApplyFaceScar(record.args);
                    break;
                case NewReplayEventType.UpdateRageState:
                    replayEvent = new NewReplayEventUpdateRageState(record.args);
                    break;
                case NewReplayEventType.UpdateDamageRecoveryState:
                    replayEvent = new NewReplayEventUpdateDamageRecoveryState(record.args);
                    break;
                case NewReplayEventType.EnterGroggyStateWarning:
                    replayEvent = new NewReplayEventEnterGroggyStateWarning(record.args);
                    break;
                case NewReplayEventType.UpdateGroggyStateWarning:
                    replayEvent = new NewReplayEventUpdateGroggyStateWarning(record.args);
                    break;
                case NewReplayEventType.LeaveGroggyStateWarning:
                    replayEvent = new NewReplayEventLeaveGroggyStateWarning(record.args);
                    break;
                case NewReplayEventType.EnableGroggyEffect:
                    replayEvent = new NewReplayEventEnableGroggyEffect(record.args);
                    break;
                case NewReplayEventType.RefreshGroggyAnimationSpeed:
                    replayEvent = new NewReplayEventRefreshGroggyAnimationSpeed(record.args);
                    break;
                case NewReplayEventType.RestoreBackground:
                    replayEvent = new NewReplayEventRestoreBackground(record.args);
                    break;
                case NewReplayEventType.MegaPunchCreateEffect:
                    replayEvent = new NewReplayEventMegaPunchCreateEffect(record.args);
                    break;
                case NewReplayEventType.MegaPunchDestroyEffect:
                    replayEvent = new NewReplayEventMegaPunchDestroyEffect(record.args);
                    break;
                case NewReplayEventType.ShowRoundEffect:
                    replayEvent = new NewReplayEventShowRoundEffect(record.args);
                    break;
                case NewReplayEventType.WaitForSeconds:
                    replayEvent = new NewReplayEventWaitForSeconds(record.args);
                    break;
                case NewReplayEventType.ResetPosition:
                    replayEvent = new NewReplayEventResetPosition(record.args);
                    break;
                case NewReplayEventType.PlayerReady:
                    replayEvent = new NewReplayEventPlayerReady(record.args);
                    break;
                case NewReplayEventType.BreakTimeStart:
                    replayEvent = new NewReplayEventBreakTimeStart(record.args);
                    break;
                case NewReplayEventType.Pause:
                    replayEvent = new NewReplayEventPause(record.args);
                    break;
                case NewReplayEventType.UpdateDownRecoveryState:
                    replayEvent = new NewReplayEventUpdateDownRecoveryState(record.args);
                    break;
                case NewReplayEventType.ShowEffect:
                    replayEvent = new NewReplayEventShowEffect(record.args);
                    break;
                case NewReplayEventType.SetComboCount:
                    replayEvent = new NewReplayEventSetComboCount(record.args);
                    break;
                case NewReplayEventType.StopSequenceLayer:
                    replayEvent = new NewReplayEventStopSequenceLayer(record.args);
                    break;
                case NewReplayEventType.BuffStart:
                    replayEvent = new NewReplayEventBuffStart(record.args);
                    break;
                case NewReplayEventType.BuffEnd:
                    replayEvent = new NewReplayEventBuffEnd(record.args);
                    break;
                case NewReplayEventType.SyncAnimation:
                    replayEvent = new NewReplayEventSyncAnimation(record.args);
                    break;
                case NewReplayEventType.OnRageStart:
                    replayEvent = new NewReplayEventOnRageStart(record.args);
                    break;
                case NewReplayEventType.OnRageEnd:
                    replayEvent = new NewReplayEventOnRageEnd(record.args);
                    break;
                case NewReplayEventType.SetCurrentRoundNumber:
                    replayEvent = new NewReplayEventSetCurrentRoundNumber(record.args);
                    break;
                case NewReplayEventType.SyncTime:
                    replayEvent = new NewReplayEventSyncTime(record.args);
                    break;
                case NewReplayEventType.ChangeRingGirl:
                    replayEvent = new NewReplayEventChangeRingGirl(record.args);
                    break;
                case NewReplayEventType.Move:
                    replayEvent = new NewReplayEventMove(record.args);
                    break;
                case NewReplayEventType.StartClinchMove:
                    replayEvent = new NewReplayEventStartClinchMove(record.args);
                    break;
                case NewReplayEventType.StopClinchMove:
                    replayEvent = new NewReplayEventStopClinchMove(record.args);
                    break;
                case NewReplayEventType.StopWanderSystem:
                    replayEvent = new NewReplayEventStopWanderSystem(record.args);
                    break;
                case NewReplayEventType.HitMove:
                    replayEvent = new NewReplayEventHitMove(record.args);
                    break;
                case NewReplayEventType.ReplayEnd:
                    replayEvent = new NewReplayEventReplayEnd(record.args);
                    break;
                case NewReplayEventType.SponsorBuffStart:
                    replayEvent = new NewReplayEventSponsorBuffStart(record.args);
                    break;
                case NewReplayEventType.SponsorBuffEnd:
                    replayEvent = new NewReplayEventSponsorBuffEnd(record.args);
                    break;
                case NewReplayEventType.OnMegapunchHitDown:
                    replayEvent = new NewReplayEventOnMegapunchHitDown(record.args);
                    break;
                case NewReplayEventType.OnDownRecoveryPointChange:
                    replayEvent = new NewReplayEventOnDownRecoveryPointChange(record.args);
                    break;
                case NewReplayEventType.OnPlayerDownRecoveryFinish:
                    replayEvent = new NewReplayEventOnPlayerDownRecoveryFinish(record.args);
                    break;
                case NewReplayEventType.OnPlayerDownRecovery:
                    replayEvent = new NewReplayEventOnPlayerDownRecovery(record.args);
                    break;
                case NewReplayEventType.PauseBoxers:
                    replayEvent = new NewReplayEventPauseBoxers(record.args);
                    break;
                case NewReplayEventType.ResumeBoxers:
                    replayEvent = new NewReplayEventResumeBoxers(record.args);
                    break;
                case NewReplayEventType.ApplySuperArmorHit:
                    replayEvent = new NewReplayEventApplySuperArmorHit(record.args);
                    break;
                case NewReplayEventType.PlayStatusEffect:
                    replayEvent = new NewReplayEventPlayStatusEffect(record.args);
                    break;
                case NewReplayEventType.ApplyStatusEffect:
                    replayEvent = new NewReplayEventApplyStatusEffect(record.args);
                    break;
                case NewReplayEventType.ResetStatusEffect:
                    replayEvent = new NewReplayEventResetStatusEffect(record.args);
                    break;
                case NewReplayEventType.ShowSponsorEffect:
                    replayEvent = new NewReplayEventShowSponsorEffect(record.args);
                    break;
                case NewReplayEventType.HideSponsorEffect:
                    replayEvent = new NewReplayEventHideSponsorEffect(record.args);
                    break;
                case NewReplayEventType.MegaPunchBuffStart:
                    replayEvent = new NewReplayEventMegaPunchBuffStart(record.args);
                    break;
                case NewReplayEventType.MegaPunchBuffEnd:
                    replayEvent = new NewReplayEventMegaPunchBuffEnd(record.args);
                    break;
                case NewReplayEventType.MegaPunchBuffUpdateSP:
                    replayEvent = new NewReplayEventMegaPunchBuffUpdateSP(record.args);
                    break;
                case NewReplayEventType.PlayBreakTimeSequence:
                    replayEvent = new NewReplayEventPlayBreakTimeSequence(record.args);
                    break;
                case NewReplayEventType.SetMovingHold:
                    replayEvent = new NewReplayEventSetMovingHold(record.args);
                    break;
                case NewReplayEventType.SetWandering:
                    replayEvent = new NewReplayEventSetWandering(record.args);
                    break;
                case NewReplayEventType.SetGroggyAnimation:
                    replayEvent = new NewReplayEventSetGroggyAnimation(record.args);
                    break;
            }

            // Unknown types return before any fire time is set.
            if (replayEvent == null)
            {
                return null;
            }

            // This is the only place a parsed event gets its time, since the string[] constructors
            // leave fireTime at 0.
            replayEvent.fireTime = record.fireTime;

            return replayEvent;
        }
    }

    /// <summary>
    /// Puts a face scar on one side's character. The weight is carried through recording and
    /// parsing, but Play only calls MakeScar.
    /// </summary>
    public class NewReplayEventApplyFaceScar : NewReplayEvent
    {
        protected bool isPlayer;
        protected float weight;

        public NewReplayEventApplyFaceScar(float fireTime, bool isPlayer, float weight)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
            this.weight = weight;
        }
        /// <summary>
        /// Args are [0] the side flag as 1/0 and [1] the weight. If args is too short, the
        /// exception is swallowed and the fields keep their defaults of false and 0. The weight is
        /// parsed in the current culture.
        /// </summary>
        public NewReplayEventApplyFaceScar(string[] args)
        {
            try
            {
                isPlayer = ArgToBool(args[0]);
                float.TryParse(args[1], out weight);
            }
            catch (System.Exception ex)
            {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            // A true flag means the replay's player character, and false means the enemy.
            Character target = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            target.MakeScar();
        }
        /// <summary>
        /// Flipping the flag makes the scar land on the other character when the replay is viewed
        /// from the opposite side.
        /// </summary>
        public override void SwapPlayer()
        {
            base.SwapPlayer();
            isPlayer = !isPlayer;
        }

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.ApplyFaceScar, fireTime, new object[] {
                BoolToInt(isPlayer),
                weight
            });
        }
    }

    /// <summary>
    /// Starts a status effect with an integer id and an effect asset name on one side. The work is
    /// done by that character's NewReplayStatusSystem, which ignores an id it already holds.
    /// </summary>
    public class NewReplayEventApplyStatusEffect : NewReplayEvent
    {
        protected bool isPlayer;
        protected int id;
        protected string effectName;

        public NewReplayEventApplyStatusEffect(float fireTime, bool isPlayer, int id, string effectName)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
            this.id = id;
            this.effectName = effectName;
        }
        /// <summary>
        /// Args are [0] the side flag, [1] the effect id and [2] the effect name. Any missing entry
        /// keeps its default value.
        /// </summary>
        public NewReplayEventApplyStatusEffect(string[] args)
        {
            try
            {
                isPlayer = ArgToBool(args[0]);
                int.TryParse(args[1], out id);
                effectName = args[2];
            }
            catch (System.Exception ex)
            {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            Character target = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            // characterComponents is looked up by the target Character, so it must have an entry
            // for both the player and the enemy.
            replayPlayer.characterComponents[target].statusSystem.ApplyEffect(id, effectName);
        }

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.ApplyStatusEffect, fireTime, new object[] {
                BoolToInt(isPlayer),
                id,
                effectName
            });
        }
        public override void SwapPlayer()
        {
            base.SwapPlayer();
            isPlayer = !isPlayer;
        }
        /// <summary>
        /// Registers the effect name in the preload data so the asset is listed before playback
        /// reaches this event.
        /// </summary>
        public override void SetPreloadData(PreloadData data)
        {
            base.SetPreloadData(data);

            data.AddEffect(effectName);
        }
    }

    /// <summary>
    /// Replays a super armor hit on one side. It passes null for both arguments, so the call does
    /// not depend on them.
    /// </summary>
    public class NewReplayEventApplySuperArmorHit : NewReplayEvent
    {
        protected bool isPlayer;

        public NewReplayEventApplySuperArmorHit(float fireTime, bool isPlayer)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
        }
        public NewReplayEventApplySuperArmorHit(string[] args)
        {
            try
            {
                isPlayer = ArgToBool(args[0]);
            }
            catch (System.Exception ex)
            {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            Character target = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            target.skillSystem.superArmorSkill.ApplySuperArmorHit(null, null);
        }

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.ApplySuperArmorHit, fireTime, new object[] {
                BoolToInt(isPlayer)
            });
        }
        public override void SwapPlayer()
        {
            base.SwapPlayer();
            isPlayer = !isPlayer;
        }
    }

    /// <summary>
    /// Marks the start of the break between rounds. It carries no arguments beyond its fire time.
    /// </summary>
    public class NewReplayEventBreakTimeStart : NewReplayEvent
    {
        public NewReplayEventBreakTimeStart(float fireTime)
        {
            this.fireTime = fireTime;
        }
        /// <summary>
        /// There is nothing to read, and fireTime is supplied afterwards by Parse.
        /// </summary>
        public NewReplayEventBreakTimeStart(string[] args)
        {
            try
            {
            }
            catch (System.Exception ex)
            {
            }
        }

        /// <summary>
        /// The replay clock is first snapped to this event's time and the round timer reset, and
        /// only then does the player switch into break time.
        /// </summary>
        public override void Play(NewReplayPlayer replayPlayer)
        {
            NewReplayTime.SyncTime(fireTime);
            NewReplayTime.ResetRound();
            replayPlayer.BreakTimeStart();
        }

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.BreakTimeStart, fireTime);
        }

        /// <summary>
        /// This is the only event shown here that reports it pauses the game.
        /// </summary>
        public override bool PauseGame()
        {
            return true;
        }
    }

    /// <summary>
    /// Ends a buff on one side. The constructor parameter named skillId is stored as buffId.
    /// </summary>
    public class NewReplayEventBuffEnd : NewReplayEvent
    {
        protected bool isPlayer;
        protected int buffId;

        public NewReplayEventBuffEnd(float fireTime, bool isPlayer, int skillId)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
            this.buffId = skillId;
        }
        /// <summary>
        /// Args are [0] the side flag and [1] the buff id.
        /// </summary>
        public NewReplayEventBuffEnd(string[] args)
        {
            try
            {
                isPlayer = ArgToBool(args[0]);
                int.TryParse(args[1], out buffId);
            }
            catch (System.Exception ex)
            {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            Character target = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            // PopBuff removes the buff by id from the target's buff system, and the returned buff
            // object is handed to the round panel so it can drop its display.
            var buff = replayPlayer.characterComponents[target].buffSystem.PopBuff(buffId);
            replayPlayer.roundPanel.OnRemoveBuff(buff);
        }

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.BuffEnd, fireTime, new object[] {
                BoolToInt(isPlayer),
                buffId
            });
        }
        public override void SwapPlayer()
        {
            base.SwapPlayer();
            isPlayer = !isPlayer;
        }
    }

    /// <summary>
    /// Starts a timed buff on one side. The id and duration are passed to that character's buff
    /// system.
    /// </summary>
    public class NewReplayEventBuffStart : NewReplayEvent
    {
        protected bool isPlayer;
        protected int buffId;
        protected float duration;

        public NewReplayEventBuffStart(float fireTime, bool isPlayer, int skillId, float duration)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
            this.buffId = skillId;
            this.duration = duration;
        }
        /// <summary>
        /// Args are [0] the side flag, [1] the buff id and [2] the duration in the current
        /// culture's number format.
        /// </summary>
        public NewReplayEventBuffStart(string[] args)
        {
            try
            {
                isPlayer = ArgToBool(args[0]);
                int.TryParse(args[1], out buffId);
                float.TryParse(args[2], out duration);
            }
            catch (System.Exception ex)
            {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            Character target = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            // The created buff object is shown on the round panel. A UI broadcast then follows.
            var buff = replayPlayer.characterComponents[target].buffSystem.CreateBuff(buffId, duration);

            replayPlayer.roundPanel.OnAddBuff(buff);

            // After the buff is shown, every UI receiver of "OnResumeForCutscene" is notified.
            UIRoot.Broadcast("OnResumeForCutscene");
        }

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.BuffStart, fireTime, new object[] {
                BoolToInt(isPlayer),
                buffId,
                duration
            });
        }
        public override void SwapPlayer()
        {
            base.SwapPlayer();
            isPlayer = !isPlayer;
        }
    }

    /// <summary>
    /// Swaps the ring girl to the named prefab. It is not tied to a side, so SwapPlayer is not
    /// overridden.
    /// </summary>
    public class NewReplayEventChangeRingGirl : NewReplayEvent
    {
        protected string prefabName;
        public NewReplayEventChangeRingGirl(float fireTime, string prefabName)
        {
            this.fireTime = fireTime;
            this.prefabName = prefabName;
        }
        /// <summary>
        /// Args are [0] the prefab name. With an empty array the name stays null.
        /// </summary>
        public NewReplayEventChangeRingGirl(string[] args)
        {
            try
            {
                prefabName = args[0];
            }
            catch (System.Exception ex)
            {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            RingGirl.ChangeRinggirl(prefabName);
        }

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.ChangeRingGirl, fireTime, new object[] {
                prefabName
            });
        }
    }
}
