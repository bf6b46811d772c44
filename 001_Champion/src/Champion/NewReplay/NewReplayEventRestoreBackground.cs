/*
 * Replays restoring the scene background through the static SequenceManager.RestoreBackground
 * call. The event uses nothing from the replay player and records only its type and fireTime, so
 * the args constructor parses nothing.
 */
using Evdebex.NewReplay;
using UnityEngine;

namespace Champion.NewReplay
{
    public class NewReplayEventRestoreBackground : NewReplayEvent
    {
        public NewReplayEventRestoreBackground(float fireTime)
        {
            this.fireTime = fireTime;
        }

        public NewReplayEventRestoreBackground(string[] args)
        {
            try {
            } catch (System.Exception) {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            SequenceManager.RestoreBackground();
        }

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.RestoreBackground, fireTime);
        }
    }
}
