/*
 * Replays the combo counter by writing the recorded count straight into replayPlayer.comboCount.
 * Whatever value was there before is overwritten.
 */
using Evdebex.NewReplay;
using UnityEngine;

namespace Champion.NewReplay
{
    public class NewReplayEventSetComboCount : NewReplayEvent
    {
        protected int count;

        public NewReplayEventSetComboCount(float fireTime, int count)
        {
            this.fireTime = fireTime;
            this.count = count;
        }

        public NewReplayEventSetComboCount(string[] args)
        {
            try {
                // A non-numeric args[0] sets count to 0. A missing one throws, the catch absorbs
                // it, and count also stays 0.
                int.TryParse(args[0], out count);
            } catch (System.Exception) {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            replayPlayer.comboCount = count;
        }
     
        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.SetComboCount, fireTime, count);
        }
    }
}
