/*
 * Replays a change to the animation speed of the groggy state for one fighter. isPlayer picks the
 * character, and that character and the recorded speed go to
 * replayPlayer.groggyStateDangerous.RefreshAnimSpeed. The record stores the side flag and then the
 * speed, the same order the args constructor reads them.
 */
using Evdebex.NewReplay;
using UnityEngine;

namespace Champion.NewReplay
{
    public class NewReplayEventRefreshGroggyAnimationSpeed : NewReplayEvent
    {
        protected bool isPlayer;
        protected float animSpeed;

        public NewReplayEventRefreshGroggyAnimationSpeed(float fireTime, bool isPlayer, float animSpeed)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
            this.animSpeed = animSpeed;
        }

        public NewReplayEventRefreshGroggyAnimationSpeed(string[] args)
        {
            try {
                isPlayer = ArgToBool(args[0]);
                // If args[1] is not a valid float, animSpeed stays 0.
                float.TryParse(args[1], out animSpeed);
            } catch (System.Exception) {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            var character = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            replayPlayer.groggyStateDangerous.RefreshAnimSpeed(character, animSpeed);
        }

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.RefreshGroggyAnimationSpeed, fireTime, BoolToInt(isPlayer), animSpeed);
        }

        public override void SwapPlayer()
        {
            base.SwapPlayer();
            isPlayer = !isPlayer;
        }

        /// <summary>
        /// A duplicate needs the same fireTime and the same side. For example, a player event at
        /// 3.2 against a player event at 3.2 returns true. A player event against an enemy event at
        /// 3.2 falls through to the base rule, so both are kept by this test.
        /// </summary>
        public override bool NeedReplace(NewReplayEvent prev)
        {
            if (prev is NewReplayEventRefreshGroggyAnimationSpeed) {
                var prevEvent = prev as NewReplayEventRefreshGroggyAnimationSpeed;
                if (fireTime == prevEvent.fireTime && isPlayer == prevEvent.isPlayer) {
                    return true;
                }
            }
            return base.NeedReplace(prev);
        }
    }
}
