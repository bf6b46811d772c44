/*
 * Replays setting the playback speed of one named animation on one fighter. Play picks the side
 * from isPlayer, gets that character's AnimationHelper, and calls SetSpeed with the stored name
 * and speed. ToRecord writes the side, the name and the speed in the same order the args
 * constructor parses them, so a record reads back into the same fields.
 */
using Evdebex.NewReplay;
using UnityEngine;

namespace Champion.NewReplay
{
    public class NewReplayEventResetAnimationSpeed : NewReplayEvent
    {
        protected bool isPlayer;
        protected string animName;
        protected float animSpeed;

        public NewReplayEventResetAnimationSpeed(float fireTime, bool isPlayer, string animName, float animSpeed)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
            this.animName = animName;
            this.animSpeed = animSpeed;
        }

        public NewReplayEventResetAnimationSpeed(string[] args)
        {
            try {
                isPlayer = ArgToBool(args[0]);
                animName = args[1];
                // A speed string that fails to parse leaves animSpeed at 0. The animation name is
                // taken as raw text.
                float.TryParse(args[2], out animSpeed);
            } catch (System.Exception) {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            var character = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            var ah = character.GetComponent<AnimationHelper>();
            ah.SetSpeed(animName, animSpeed);
        }

        public override void SwapPlayer()
        {
            base.SwapPlayer();
            isPlayer = !isPlayer;
        }

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.ResetAnimationSpeed, fireTime,
                BoolToInt(isPlayer), animName, animSpeed
            );
        }
    }
}
