/*
 * Replays the current round number by assigning it to currentRoundNumber on the replay player's
 * round panel. The number is stored as an int and recorded next to fireTime.
 */
using Evdebex.NewReplay;
using UnityEngine;

namespace Champion.NewReplay
{
    public class NewReplayEventSetCurrentRoundNumber : NewReplayEvent
    {
        protected int roundNumber;

        public NewReplayEventSetCurrentRoundNumber(float fireTime, int roundNumber)
        {
            this.fireTime = fireTime;
            this.roundNumber = roundNumber;
        }

        public NewReplayEventSetCurrentRoundNumber(string[] args)
        {
            try {
                // A bad or missing argument leaves roundNumber at 0.
                int.TryParse(args[0], out roundNumber);
            } catch (System.Exception) {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            replayPlayer.roundPanel.currentRoundNumber = roundNumber;
        }

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.SetCurrentRoundNumber, fireTime, roundNumber);
        }
    }
}
