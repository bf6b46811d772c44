/*
 * Replays resuming every boxer's animation at once. Only fireTime is stored, so the event has no
 * side and no SwapPlayer override.
 */
using Evdebex.NewReplay;

namespace Champion.NewReplay
{
    public class NewReplayEventResumeBoxers : NewReplayEvent
    {
        public NewReplayEventResumeBoxers(float fireTime)
        {
            this.fireTime = fireTime;
        }

        public NewReplayEventResumeBoxers(string[] args)
        {
            try {
            } catch (System.Exception) {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            // Every entry in replayPlayer.characters is visited. A character without an
            // AnimationHelper gets null from GetComponent and is skipped by the check below.
            foreach (var character in replayPlayer.characters) {
                var ah = character.GetComponent<AnimationHelper>();
                if (ah != null) {
                    ah.Resume();
                }
            }
        }

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.ResumeBoxers, fireTime);
        }
    }
}
