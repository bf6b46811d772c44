/*
 * Replays a boxer moving in a direction at a given speed for a set time, through that boxer's
 * wander system. The direction is written as a string by Vector3ToString and read back by
 * ArgToVector3. Swapping players mirrors the direction along with the boxer side.
 */
using UnityEngine;

namespace Champion.NewReplay
{
    /// <summary>
    /// 讓拳手移動的 Event
    /// </summary>
    public class NewReplayEventMove : NewReplayEvent
    {
        protected bool isPlayer;
        protected Vector3 dir;
        protected float speed;
        protected float duration;

        public NewReplayEventMove(float fireTime, bool isPlayer, Vector3 dir, float speed, float duration)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
            this.dir = dir;
            this.speed = speed;
            this.duration = duration;
        }

        public NewReplayEventMove(string[] args)
        {
            try
            {
                this.isPlayer = ArgToBool(args[0]);
                this.dir = ArgToVector3(args[1]);
                float.TryParse(args[2], out this.speed);
                // If speed or duration fails to parse, that value is 0.
                float.TryParse(args[3], out this.duration);
            }
            catch (System.Exception) { }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            Character character = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            replayPlayer.characterComponents[character].wanderSystem.Move(dir, speed, duration);
        }

        public override Evdebex.NewReplay.NewReplayRecordEvent ToRecord()
        {
            return new Evdebex.NewReplay.NewReplayRecordEvent(
                Evdebex.NewReplay.NewReplayRecordEvent.Event.MOVE,
                fireTime,
                BoolToInt(isPlayer),
                Vector3ToString(dir),
                speed,
                duration
                );
        }

        public override void SwapPlayer()
        {
            base.SwapPlayer();
            isPlayer = !isPlayer;
            // All three components are negated, so (1, 0, 0.5) becomes (-1, 0, -0.5) and the move
            // is mirrored for the other boxer.
            dir = -dir;
        }
    }
}
