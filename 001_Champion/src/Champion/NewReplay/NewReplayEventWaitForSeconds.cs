/*
 * Pauses replay playback for a recorded duration, shortened by whatever time has already passed
 * since the event's fire time.
 */
using System;
using Evdebex.NewReplay;

namespace Champion.NewReplay
{
    public class NewReplayEventWaitForSeconds : NewReplayEvent
    {
        protected float seconds;

        public NewReplayEventWaitForSeconds(float fireTime, float seconds)
        {
            this.fireTime = fireTime;
            this.seconds = seconds;
        }

        public NewReplayEventWaitForSeconds(string[] args)
        {
            try
            {
                float.TryParse(args[0], out seconds);
            }
            catch (System.Exception)
            {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            // Example: seconds 3, fireTime 10 and NewReplayTime.totalTime 11.5 give a wait of 1.5
            // seconds.
            float realSeconds = this.seconds - (NewReplayTime.totalTime - this.fireTime);
            replayPlayer.WaitForSeconds(realSeconds);
        }

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.WaitForSeconds, fireTime, seconds);
        }

        /// <summary>
        /// Returning true makes ConvertAndCompressRecords flush its buffered events at this event
        /// instead of merging past it.
        /// </summary>
        public override bool PauseGame()
        {
            return true;
        }
    }
}
