/*
 * Carries one down-recovery state change for either fighter through recording and playback. It is
 * built live or from stored string values and written out by ToRecord. Play applies its state and
 * rate to the chosen character's down-recovery system.
 */
using System;
using Evdebex.NewReplay;

namespace Champion.NewReplay
{
    public class NewReplayEventUpdateDownRecoveryState : NewReplayEvent
    {
        protected bool isPlayer;
        protected NewReplayDownRecoverySystem.State state;
        protected float rate;

        public NewReplayEventUpdateDownRecoveryState(float fireTime, bool isPlayer, NewReplayDownRecoverySystem.State state, float rate)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
            this.state = state;
            this.rate = rate;
        }

        public NewReplayEventUpdateDownRecoveryState(string[] args)
        {
            try
            {
                this.isPlayer = ArgToBool(args[0]);
                this.state = (NewReplayDownRecoverySystem.State)int.Parse(args[1]);
                // args are read in the order ToRecord writes the values after the fire time; a
                // failed int.Parse or a short array lands in the empty catch and leaves the later
                // fields at their defaults.
                float.TryParse(args[2], out this.rate);
            }
            catch (System.Exception)
            {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            Character character = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            replayPlayer.characterComponents[character].downRecoverySystem.UpdateState(state, rate);
        }

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.UpdateDownRecoveryState, fireTime, BoolToInt(isPlayer), (int)state, rate);
        }

        public override void SwapPlayer()
        {
            base.SwapPlayer();
            // Flipping the side keeps the event on the same fighter once the replay's two profiles
            // have been exchanged.
            this.isPlayer = !this.isPlayer;
        }

        public override bool NeedReplace(NewReplayEvent prev)
        {
            if (prev is NewReplayEventUpdateDownRecoveryState)
            {
                NewReplayEventUpdateDownRecoveryState e = prev as NewReplayEventUpdateDownRecoveryState;
                if (this.fireTime == e.fireTime && isPlayer == e.isPlayer)
                    return true;
            }

            return base.NeedReplace(prev);
        }
    }
}
