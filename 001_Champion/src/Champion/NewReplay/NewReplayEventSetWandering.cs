/*
 * Replays turning wandering on or off for one fighter. isPlayer selects the character, and its
 * wander system receives the stored flag through SetWandering. ToRecord writes the side flag and
 * the wandering flag as ints, in the same order the args constructor parses them.
 */
using Evdebex.NewReplay;
using UnityEngine;

namespace Champion.NewReplay
{
    public class NewReplayEventSetWandering : NewReplayEvent
    {
        protected bool isPlayer;
        protected bool wandering;

        public NewReplayEventSetWandering(float fireTime, bool isPlayer, bool wandering)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
            this.wandering = wandering;
        }

        public NewReplayEventSetWandering(string[] args)
        {
            try {
                isPlayer = ArgToBool(args[0]);
                wandering = ArgToBool(args[1]);
            } catch (System.Exception) {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            var character = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            replayPlayer.characterComponents[character].wanderSystem.SetWandering(wandering);
        }

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.SetWandering, fireTime,
                BoolToInt(isPlayer), BoolToInt(wandering));
        }

        /// <summary>
        /// The side alone decides a match here, and fireTime is not compared. For example, an enemy
        /// event at 8.0 against an earlier enemy event at 1.5 returns true. An enemy event against
        /// a player event is passed on to the base rule.
        /// </summary>
        public override bool NeedReplace(NewReplayEvent prev)
        {
            if (prev is NewReplayEventSetWandering && (prev as NewReplayEventSetWandering).isPlayer == isPlayer) {
                return true;
            }
            return base.NeedReplace(prev);
        }

        public override void SwapPlayer()
        {
            base.SwapPlayer();
            isPlayer = !isPlayer;
        }
    }
}
