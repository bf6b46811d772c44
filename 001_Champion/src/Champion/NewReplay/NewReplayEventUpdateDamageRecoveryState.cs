/*
 * Carries one damage-recovery state change for either fighter through recording and playback. The
 * first constructor captures the change live, and the string-array constructor rebuilds it from
 * stored values. ToRecord writes it back, and Play hands the state and rate to the chosen
 * character's component.
 */
using System;
using Evdebex.NewReplay;

namespace Champion.NewReplay
{
    public class NewReplayEventUpdateDamageRecoveryState : NewReplayEvent
    {
        protected bool isPlayer;
        protected NewReplayDamageRecovery.State state;
        protected float rate;

        public NewReplayEventUpdateDamageRecoveryState(float fireTime, bool isPlayer, NewReplayDamageRecovery.State state, float rate)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
            this.state = state;
            this.rate = rate;
        }

        public NewReplayEventUpdateDamageRecoveryState(string[] args)
        {
            // A missing or malformed arg throws into the empty catch, so any field not yet read
            // keeps its default; a bad rate on its own becomes 0 through TryParse.
            try
            {
                this.isPlayer = ArgToBool(args[0]);
                this.state = (NewReplayDamageRecovery.State)int.Parse(args[1]);
                float.TryParse(args[2], out this.rate);
            }
            catch (System.Exception)
            {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            Character character = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            replayPlayer.characterComponents[character].damageRecovery.UpdateState(state, rate);
        }

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.UpdateDamageRecoveryState, fireTime, BoolToInt(isPlayer), (int)state, rate);
        }

        public override void SwapPlayer()
        {
            base.SwapPlayer();
            this.isPlayer = !this.isPlayer;
        }

        public override bool NeedReplace(NewReplayEvent prev)
        {
            if (prev is NewReplayEventUpdateDamageRecoveryState)
            {
                NewReplayEventUpdateDamageRecoveryState e = prev as NewReplayEventUpdateDamageRecoveryState;
                // A later update for the same side at the same fire time supersedes the earlier
                // one, so compression keeps only the last state per side per instant.
                if (this.fireTime == e.fireTime && isPlayer == e.isPlayer)
                    return true;
            }

            return base.NeedReplace(prev);
        }
    }
}
