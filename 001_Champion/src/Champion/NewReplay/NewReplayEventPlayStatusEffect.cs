/*
 * Replays a recorded status-effect toggle on one of the two fighters and turns it back into a
 * record. Play picks the player or enemy from isPlayer, looks up that character's entry in
 * replayPlayer.characterComponents, and passes the stored id and play flag to
 * statusSystem.PlayEffect. SwapPlayer flips the side, so the same event then acts on the other
 * fighter.
 */
using Evdebex.NewReplay;
using UnityEngine;

namespace Champion.NewReplay
{
    public class NewReplayEventPlayStatusEffect : NewReplayEvent
    {
        protected bool isPlayer;
        protected int id;
        protected bool play;

        public NewReplayEventPlayStatusEffect(float fireTime, bool isPlayer, int id, bool play)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
            this.id = id;
            this.play = play;
        }

        public NewReplayEventPlayStatusEffect(string[] args)
        {
            try {
                isPlayer = ArgToBool(args[0]);
                // A non-numeric id leaves id at 0. A short args array throws, the catch absorbs
                // it, and the remaining fields keep their defaults.
                int.TryParse(args[1], out id);
                play = ArgToBool(args[2]);
            } catch (System.Exception) {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            var character = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            replayPlayer.characterComponents[character].statusSystem.PlayEffect(id, play);
        }

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.PlayStatusEffect, fireTime,
                BoolToInt(isPlayer), id, BoolToInt(play)
            );
        }

        public override void SwapPlayer()
        {
            base.SwapPlayer();
            isPlayer = !isPlayer;
        }
    }
}
