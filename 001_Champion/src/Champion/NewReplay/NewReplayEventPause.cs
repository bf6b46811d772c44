/*
 * Replays a pause of the whole replay. Playback calls Pause on the replay player, and PauseGame
 * reports true for this event type.
 */
using UnityEngine;

namespace Champion.NewReplay
{
    /// <summary>
    /// 暫停
    /// </summary>
    public class NewReplayEventPause : NewReplayEvent
    {
        public NewReplayEventPause(float fireTime)
        {
            this.fireTime = fireTime;
        }

        /// <summary>
        /// No arguments are read; the array is ignored.
        /// </summary>
        public NewReplayEventPause(string[] args)
        {
            try
            {
            }
            catch (System.Exception) { }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            replayPlayer.Pause();
        }

        public override Evdebex.NewReplay.NewReplayRecordEvent ToRecord()
        {
            return new Evdebex.NewReplay.NewReplayRecordEvent(
                Evdebex.NewReplay.NewReplayRecordEvent.Event.PAUSE,
                fireTime,
                new object[] { }
                );
        }

        /// <summary>
        /// Returns true to mark this event as one that pauses. There is no SwapPlayer override
        /// because the event has no boxer side.
        /// </summary>
        public override bool PauseGame() { return true; }
    }
}
