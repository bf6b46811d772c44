/*
 * Replays the end of a sponsor buff on one fighter, paired with the sponsor-buff-start event that
 * adds one. Only the side and fireTime are stored.
 */
using Evdebex.NewReplay;
using UnityEngine;

namespace Champion.NewReplay
{
    public class NewReplayEventSponsorBuffEnd : NewReplayEvent
    {
        protected bool isPlayer;

        public NewReplayEventSponsorBuffEnd(float fireTime, bool isPlayer)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
        }

        public NewReplayEventSponsorBuffEnd(string[] args)
        {
            try {
                isPlayer = ArgToBool(args[0]);
            } catch (System.Exception) {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            var character = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            // The object returned by PopSponsorBuff goes to roundPanel.OnRemoveBuff, so the panel
            // is told exactly which buff object to drop.
            var buffObject = replayPlayer.characterComponents[character].buffSystem.PopSponsorBuff();
            replayPlayer.roundPanel.OnRemoveBuff(buffObject);
        }

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.SponsorBuffEnd, fireTime, 
                BoolToInt(isPlayer));
        }

        public override void SwapPlayer()
        {
            base.SwapPlayer();
            isPlayer = !isPlayer;
        }
    }
}
