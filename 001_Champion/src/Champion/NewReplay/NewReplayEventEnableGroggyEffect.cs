/*
 * Replays showing or hiding the groggy danger effect over one boxer. The event is built either
 * from live values or from stored string arguments. On playback it drives the single
 * groggyStateDangerous object owned by the replay player. ToRecord writes the same fields back
 * out, and SwapPlayer flips which boxer the event targets.
 */
using UnityEngine;

namespace Champion.NewReplay
{
    /// <summary>
    /// Mega Punch 後，拳手持續顯示頭上 Q 反白 Icon 的 Event
    /// </summary>
    public class NewReplayEventEnableGroggyEffect : NewReplayEvent
    {
        protected bool isPlayer;
        protected bool enable;

        public NewReplayEventEnableGroggyEffect(float fireTime, bool isPlayer, bool enable)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
            this.enable = enable;
        }

        /// <summary>
        /// args[0] is the boxer side and args[1] is the on/off flag, the same order ToRecord writes
        /// them after fireTime. A short array is caught, and any field not yet read stays false.
        /// </summary>
        public NewReplayEventEnableGroggyEffect(string[] args)
        {
            try
            {
                this.isPlayer = ArgToBool(args[0]);
                this.enable = ArgToBool(args[1]);
            }
            catch (System.Exception) { }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            // Hiding takes no character, so the shared effect is turned off whichever boxer it was
            // shown on.
            if (enable)
            {
                Character character = isPlayer ? replayPlayer.player : replayPlayer.enemy;
                replayPlayer.groggyStateDangerous.ShowEffect(character);
            }
            else
            {
                replayPlayer.groggyStateDangerous.HideEffect();
            }
        }

        public override Evdebex.NewReplay.NewReplayRecordEvent ToRecord()
        {
            return new Evdebex.NewReplay.NewReplayRecordEvent(
                Evdebex.NewReplay.NewReplayRecordEvent.Event.ENABLE_GROGGY_EFFECT,
                fireTime,
                BoolToInt(isPlayer),
                BoolToInt(enable)
                );
        }

        public override void SwapPlayer()
        {
            base.SwapPlayer();
            isPlayer = !isPlayer;
        }
    }
}
