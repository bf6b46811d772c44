/*
 * Replays the end of a boxer's rage by passing that Character to the round panel's OnRageEnd. The
 * boxer side is the only stored argument after fireTime. It pairs with the rage start event, which
 * uses the same panel.
 */
using UnityEngine;

namespace Champion.NewReplay
{
    /// <summary>
    /// 回合面板通知狂暴結束
    /// </summary>
    public class NewReplayEventOnRageEnd : NewReplayEvent
    {
        protected bool isPlayer;

        public NewReplayEventOnRageEnd(float fireTime, bool isPlayer)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
        }

        public NewReplayEventOnRageEnd(string[] args)
        {
            try
            {
                // If args is empty, isPlayer stays false, so the enemy's rage end is shown.
                this.isPlayer = ArgToBool(args[0]);
            }
            catch (System.Exception) { }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            Character c = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            replayPlayer.roundPanel.OnRageEnd(c);
        }

        public override Evdebex.NewReplay.NewReplayRecordEvent ToRecord()
        {
            return new Evdebex.NewReplay.NewReplayRecordEvent(
                Evdebex.NewReplay.NewReplayRecordEvent.Event.ON_RAGE_END,
                fireTime,
                BoolToInt(isPlayer)
                );
        }

        public override void SwapPlayer()
        {
            base.SwapPlayer();
            isPlayer = !isPlayer;
        }
    }
}
