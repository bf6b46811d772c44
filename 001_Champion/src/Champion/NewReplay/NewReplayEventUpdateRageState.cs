/*
 * Records and replays a rage-system update for either fighter. The state, rate and gauge travel
 * together from the live constructor or the stored string values, through ToRecord, to the chosen
 * character's rage system in Play.
 */
using System;
using Evdebex.NewReplay;

namespace Champion.NewReplay
{
    public class NewReplayEventUpdateRageState : NewReplayEvent
    {
        protected bool isPlayer;
        protected NewReplayRageSystem.State state;
        protected float rate;
        protected float gauge;

        public NewReplayEventUpdateRageState(float fireTime, bool isPlayer, NewReplayRageSystem.State state, float rate, float gauge)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
            this.state = state;
            this.rate = rate;
            this.gauge = gauge;
        }

        public NewReplayEventUpdateRageState(string[] args)
        {
            try
            {
                this.isPlayer = ArgToBool(args[0]);
                // If the state fails int.Parse, the catch skips the rate and gauge too, so all
                // three keep their defaults; a bad rate or gauge on its own becomes 0.
                this.state = (NewReplayRageSystem.State)int.Parse(args[1]);
                float.TryParse(args[2], out this.rate);
                float.TryParse(args[3], out this.gauge);
            }
            catch (System.Exception)
            {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            Character character = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            replayPlayer.characterComponents[character].rageSystem.UpdateState(state, rate, gauge);
        }

        public override bool NeedReplace(NewReplayEvent prev)
        {
            if (prev is NewReplayEventUpdateRageState)
            {
                NewReplayEventUpdateRageState e = prev as NewReplayEventUpdateRageState;
                // The same side at the same fire time means this update supersedes the earlier
                // one, so compression keeps one rage update per side per instant.
                if (this.fireTime == e.fireTime && isPlayer == e.isPlayer)
                    return true;
            }

            return base.NeedReplace(prev);
        }

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.UpdateRageState, fireTime, BoolToInt(isPlayer), (int)state, rate, gauge);
        }

        public override void SwapPlayer()
        {
            // Calls the base swap first, then flips the side to match the exchanged profiles.
            base.SwapPlayer();
            this.isPlayer = !this.isPlayer;
        }
    }
}
