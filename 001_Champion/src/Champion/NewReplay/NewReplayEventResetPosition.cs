/*
 * Replays a reset of the fighters' positions by calling ResetPosition on the GameManager singleton
 * directly, not through replayPlayer. It carries only fireTime, so it is the same for either side
 * and has no SwapPlayer override.
 */
using Evdebex.NewReplay;
using UnityEngine;

namespace Champion.NewReplay
{
    public class NewReplayEventResetPosition : NewReplayEvent
    {
        public NewReplayEventResetPosition(float fireTime)
        {
            this.fireTime = fireTime;
        }

        public NewReplayEventResetPosition(string[] args)
        {
            try {
            } catch (System.Exception) {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            MonoSingleton<GameManager>.instance.ResetPosition();
        }

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.ResetPosition, fireTime);
        }

        /// <summary>
        /// Reset events with the identical fireTime are duplicates. Any other pairing is decided by
        /// the base rule.
        /// </summary>
        public override bool NeedReplace(NewReplayEvent prev)
        {
            if (prev is NewReplayEventResetPosition) {
                var prevEvent = prev as NewReplayEventResetPosition;
                if (fireTime == prevEvent.fireTime) {
                    return true;
                }
            }
            return base.NeedReplace(prev);
        }
    }
}
