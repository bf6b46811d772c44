/*
 * Replays a time checkpoint by passing the recorded fireTime to NewReplayTime.SyncTime. The event
 * carries no other data, so the args constructor reads nothing and the record holds only the type
 * and time.
 */
using Evdebex.NewReplay;
using UnityEngine;

namespace Champion.NewReplay
{
    public class NewReplayEventSyncTime : NewReplayEvent
    {
        public NewReplayEventSyncTime(float fireTime)
        {
            this.fireTime = fireTime;
        }

        public NewReplayEventSyncTime(string[] args)
        {
            try {
            } catch (System.Exception) {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            NewReplayTime.SyncTime(fireTime);
        }

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.SyncTime, fireTime);
        }
    }
}
