/*
 * Replays a correction to one fighter's animation clock so that playback catches up with the
 * recorded animation. animTime is the animation time captured at fireTime. Play adds the replay
 * time that has passed since fireTime, scaled by the helper's current speed, and only ever moves
 * the clock forward.
 */
using Evdebex.NewReplay;
using UnityEngine;

namespace Champion.NewReplay
{
    public class NewReplayEventSyncAnimation : NewReplayEvent
    {
        protected bool isPlayer;
        protected float animTime;

        public NewReplayEventSyncAnimation(float fireTime, bool isPlayer, float animTime)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
            this.animTime = animTime;
        }

        public NewReplayEventSyncAnimation(string[] args)
        {
            try {
                isPlayer = ArgToBool(args[0]);
                float.TryParse(args[1], out animTime);
            } catch (System.Exception) {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            var character = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            var ah = character.GetComponent<AnimationHelper>();
            // delta is how late this event runs compared with its recorded time, so an event
            // played exactly on time adds nothing.
            var delta = NewReplayTime.totalTime - fireTime;
            var newAnimTime = animTime + delta * ah.animSpeed;
            // For example, animTime 0.5, fireTime 10.0, totalTime 10.2 and animSpeed 1.5 give 0.5
            // + 0.2 × 1.5 = 0.8. A helper at 0.7 jumps to 0.8, while one at 0.9 is left alone.
            if (ah.animTime < newAnimTime) {
                ah.animTime = newAnimTime;
            }
        }

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.SyncAnimation, fireTime, BoolToInt(isPlayer), animTime);
        }

        public override void SwapPlayer()
        {
            base.SwapPlayer();
            isPlayer = !isPlayer;
        }

        /// <summary>
        /// The same fireTime and the same side count as duplicates.
        /// </summary>
        public override bool NeedReplace(NewReplayEvent prev)
        {
            if (prev is NewReplayEventSyncAnimation) {
                var prevEvent = prev as NewReplayEventSyncAnimation;
                if (fireTime == prevEvent.fireTime && isPlayer == prevEvent.isPlayer) {
                    return true;
                }
            }
            return base.NeedReplace(prev);
        }
    }
}
