/*
 * Replays stopping the wander system of one fighter. Play resolves the character from isPlayer and
 * calls wanderSystem.Stop. The record holds the side flag and fireTime, and SwapPlayer flips the
 * side.
 */
using Evdebex.NewReplay;
using UnityEngine;

namespace Champion.NewReplay
{
    public class NewReplayEventStopWanderSystem : NewReplayEvent
    {
        protected bool isPlayer;

        public NewReplayEventStopWanderSystem(float fireTime, bool isPlayer)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
        }

        public NewReplayEventStopWanderSystem(string[] args)
        {
            try {
                // With no argument, isPlayer keeps its default false, so the enemy's wander system
                // is the one stopped.
                isPlayer = ArgToBool(args[0]);
            } catch (System.Exception) {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            var character = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            replayPlayer.characterComponents[character].wanderSystem.Stop();
        }

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.StopWanderSystem, fireTime, BoolToInt(isPlayer));
        }

        public override void SwapPlayer()
        {
            base.SwapPlayer();
            isPlayer = !isPlayer;
        }
    }
}
