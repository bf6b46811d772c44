/*
 * Replays a snapshot of one fighter's HP and DP by writing the recorded values straight onto the
 * character. This overwrites whatever values the replay held before. hp and dp are floats,
 * recorded after the side flag in the same order the args constructor reads them.
 */
using Evdebex.NewReplay;
using UnityEngine;

namespace Champion.NewReplay
{
    public class NewReplayEventSyncHPDP : NewReplayEvent
    {
        protected bool isPlayer;
        protected float hp;
        protected float dp;

        public NewReplayEventSyncHPDP(float fireTime, bool isPlayer, float hp, float dp)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
            this.hp = hp;
            this.dp = dp;
        }

        public NewReplayEventSyncHPDP(string[] args)
        {
            try {
                isPlayer = ArgToBool(args[0]);
                // Each value is parsed on its own, so a bad hp string leaves hp at 0 while dp can
                // still be read.
                float.TryParse(args[1], out hp);
                float.TryParse(args[2], out dp);
            } catch (System.Exception) {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            var character = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            
            character.curHP = hp;
            character.curDP = dp;
        }

        public override void SwapPlayer()
        {
            base.SwapPlayer();
            isPlayer = !isPlayer;
        }

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.SyncHPDP, fireTime,
                BoolToInt(isPlayer), hp, dp);
        }

        /// <summary>
        /// Two snapshots of the same fighter at the same fireTime are duplicates. Snapshots of the
        /// player and the enemy at the same time are both kept by this check.
        /// </summary>
        public override bool NeedReplace(NewReplayEvent prev)
        {
            if (prev is NewReplayEventSyncHPDP) {
                var prevEvent = prev as NewReplayEventSyncHPDP;
                if (fireTime == prevEvent.fireTime && isPlayer == prevEvent.isPlayer) {
                    return true;
                }
            }
            return base.NeedReplace(prev);
        }
    }
}
