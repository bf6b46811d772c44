/*
 * Marks the end of a replay. Playing it calls Pause on the replay player, and PauseGame returns
 * true for this event type. Only fireTime is stored and written to the record, so the args
 * constructor reads nothing.
 */
using Evdebex.NewReplay;
using UnityEngine;

namespace Champion.NewReplay
{
    public class NewReplayEventReplayEnd : NewReplayEvent
    {
        public NewReplayEventReplayEnd(float fireTime)
        {
            this.fireTime = fireTime;
        }

        public NewReplayEventReplayEnd(string[] args)
        {
            try {
            } catch (System.Exception) {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            replayPlayer.Pause();
        }

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.ReplayEnd, fireTime);
        }

        public override bool PauseGame()
        {
            return true;
        }
    }
}
