/*
 * Replays the reset of one status effect, chosen by id, on either fighter. Play resolves the
 * fighter from isPlayer, finds its components in replayPlayer.characterComponents, and calls
 * statusSystem.Reset(id). ToRecord writes the side and then the id, the same order the args
 * constructor reads them.
 */
using Evdebex.NewReplay;
using UnityEngine;

namespace Champion.NewReplay
{
    public class NewReplayEventResetStatusEffect : NewReplayEvent
    {
        protected bool isPlayer;
        protected int id;

        public NewReplayEventResetStatusEffect(float fireTime, bool isPlayer, int id)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
            this.id = id;
        }

        public NewReplayEventResetStatusEffect(string[] args)
        {
            try {
                isPlayer = ArgToBool(args[0]);
                // An id that fails to parse becomes 0.
                int.TryParse(args[1], out id);
            } catch (System.Exception) {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            var character = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            replayPlayer.characterComponents[character].statusSystem.Reset(id);
        }

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.ResetStatusEffect, fireTime,
                BoolToInt(isPlayer), id
            );
        }

        public override void SwapPlayer()
        {
            base.SwapPlayer();
            isPlayer = !isPlayer;
        }
    }
}
