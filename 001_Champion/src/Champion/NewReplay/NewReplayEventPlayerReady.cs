/*
 * Replays the start-of-round ready moment. It brings in the "RoundPanel", sets both fighters to
 * idle, then resets their positions through the GameManager singleton. The event holds nothing but
 * fireTime, so its record has only the type and time.
 */
using Evdebex.NewReplay;
using UnityEngine;

namespace Champion.NewReplay
{
    public class NewReplayEventPlayerReady : NewReplayEvent
    {
        public NewReplayEventPlayerReady(float fireTime)
        {
            this.fireTime = fireTime;
        }

        public NewReplayEventPlayerReady(string[] args)
        {
            try {
            } catch (System.Exception) {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            MonoSingleton<UIPanelManager>.instance.BringInPanel("RoundPanel", null, false);

            replayPlayer.player.Idle();
            replayPlayer.enemy.Idle();
            MonoSingleton<GameManager>.instance.ResetPosition();
        }

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.PlayerReady, fireTime);
        }

        /// <summary>
        /// Two ready events with exactly the same fireTime count as duplicates. Every other case
        /// falls through to the base rule.
        /// </summary>
        public override bool NeedReplace(NewReplayEvent prev)
        {
            if (prev is NewReplayEventPlayerReady) {
                var prevEvent = prev as NewReplayEventPlayerReady;
                if (fireTime == prevEvent.fireTime) {
                    return true;
                }
            }
            return base.NeedReplace(prev);
        }
    }
}
