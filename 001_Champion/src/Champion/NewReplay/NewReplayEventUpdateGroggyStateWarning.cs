/*
 * Records and replays a groggy warning update for either fighter, carrying the groggy time and the
 * time the state became active. Play passes both values to that character's groggy warning
 * component. ToRecord and the string-array constructor use the same value order after the fire
 * time.
 */
using System;
using Evdebex.NewReplay;

namespace Champion.NewReplay
{
    public class NewReplayEventUpdateGroggyStateWarning : NewReplayEvent
    {
        protected bool isPlayer;
        protected float groggyTime;
        protected float stateActiveTime;

        public NewReplayEventUpdateGroggyStateWarning(float fireTime, bool isPlayer, float groggyTime, float stateActiveTime)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
            this.groggyTime = groggyTime;
            this.stateActiveTime = stateActiveTime;
        }

        public NewReplayEventUpdateGroggyStateWarning(string[] args)
        {
            // Both times use TryParse, so an unreadable one becomes 0 instead of aborting; a short
            // args array throws into the empty catch.
            try
            {
                this.isPlayer = ArgToBool(args[0]);
                float.TryParse(args[1], out this.groggyTime);
                float.TryParse(args[2], out this.stateActiveTime);
            }
            catch (System.Exception)
            {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            Character character = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            NewReplayGroggyStateWarning groggyStateWarning = replayPlayer.characterComponents[character].groggyStateWarning;

            groggyStateWarning.UpdateGroggyState(groggyTime, stateActiveTime);
        }

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.UpdateGroggyStateWarning, fireTime, BoolToInt(isPlayer), groggyTime, stateActiveTime);
        }

        public override void SwapPlayer()
        {
            base.SwapPlayer();
            this.isPlayer = !this.isPlayer;
        }

        public override bool NeedReplace(NewReplayEvent prev)
        {
            if (prev is NewReplayEventUpdateGroggyStateWarning)
            {
                NewReplayEventUpdateGroggyStateWarning e = prev as NewReplayEventUpdateGroggyStateWarning;
                // During compression, two warnings for the same side at one fire time collapse to
                // the later one; every other case falls to the base rule.
                if (this.fireTime == e.fireTime && isPlayer == e.isPlayer)
                    return true;
            }

            return base.NeedReplace(prev);
        }
    }
}
