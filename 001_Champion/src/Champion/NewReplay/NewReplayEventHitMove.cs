/*
 * Replays the movement a boxer makes on a hit by passing the hitter flag and the distance to that
 * boxer's wander system. Fields are written in the order isPlayer, isHitter, hitMoveDist, and the
 * string constructor reads them back by that index.
 */
using System;
using UnityEngine;

namespace Champion.NewReplay
{
    public class NewReplayEventHitMove : NewReplayEvent
    {
        protected bool isPlayer;
        protected bool isHitter;
        protected float hitMoveDist;

        public NewReplayEventHitMove(float fireTime, bool isPlayer, bool isHitter, float hitMoveDist)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
            this.isHitter = isHitter;
            this.hitMoveDist = hitMoveDist;
        }

        public NewReplayEventHitMove(string[] args)
        {
            try
            {
                this.isPlayer = ArgToBool(args[0]);
                this.isHitter = ArgToBool(args[1]);
                // A distance that fails to parse becomes 0, and HitMove is still called with that
                // zero distance.
                float.TryParse(args[2], out this.hitMoveDist);
            }
            catch (Exception) { }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            Character character = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            replayPlayer.characterComponents[character].wanderSystem.HitMove(isHitter, hitMoveDist);
        }

        public override Evdebex.NewReplay.NewReplayRecordEvent ToRecord()
        {
            return new Evdebex.NewReplay.NewReplayRecordEvent(
                Evdebex.NewReplay.NewReplayRecordEvent.Event.HIT_MOVE,
                fireTime,
                BoolToInt(isPlayer),
                BoolToInt(isHitter),
                hitMoveDist
                );
        }

        public override void SwapPlayer()
        {
            // Only the boxer side flips. isHitter is left as it is, so the same role in the hit
            // moves to the other boxer.
            base.SwapPlayer();
            isPlayer = !isPlayer;
        }
    }
}
