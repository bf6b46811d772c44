/*
 * Replays pausing the animations of every character that the replay player lists, without calling
 * the replay player's own Pause. It stores no arguments and, having no boxer side, does not
 * override SwapPlayer.
 */
using UnityEngine;

namespace Champion.NewReplay
{
    /// <summary>
    /// 將拳手播放中的動畫暫停
    /// </summary>
    public class NewReplayEventPauseBoxers : NewReplayEvent
    {
        public NewReplayEventPauseBoxers(float fireTime)
        {
            this.fireTime = fireTime;
        }

        public NewReplayEventPauseBoxers(string[] args)
        {
            try
            {
            }
            catch (System.Exception) { }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            foreach (Character c in replayPlayer.characters)
            {
                AnimationHelper animHelper = c.GetComponent<AnimationHelper>();
                // Characters without an AnimationHelper are skipped, and the loop goes on to the
                // next character.
                if (animHelper != null)
                {
                    animHelper.Pause();
                }
            }
        }

        public override Evdebex.NewReplay.NewReplayRecordEvent ToRecord()
        {
            return new Evdebex.NewReplay.NewReplayRecordEvent(
                Evdebex.NewReplay.NewReplayRecordEvent.Event.PAUSE_BOXERS,
                fireTime,
                new object[] { }
                );
        }
    }
}
