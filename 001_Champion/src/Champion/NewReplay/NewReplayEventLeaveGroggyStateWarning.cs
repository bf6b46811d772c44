/*
 * Replays a boxer leaving the Dangerous warning state by taking that boxer's groggy warning object
 * off the round panel's buff icons. It pairs with the enter event, which added the same per-boxer
 * object. It stores only the boxer side after fireTime.
 */
using UnityEngine;

namespace Champion.NewReplay
{
    /// <summary>
    /// 拳手離開 Dangerous 警告狀態
    /// </summary>
    public class NewReplayEventLeaveGroggyStateWarning : NewReplayEvent
    {
        protected bool isPlayer;

        public NewReplayEventLeaveGroggyStateWarning(float fireTime, bool isPlayer)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
        }

        public NewReplayEventLeaveGroggyStateWarning(string[] args)
        {
            try
            {
                this.isPlayer = ArgToBool(args[0]);
            }
            catch (System.Exception) { }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            Character character = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            // Only the icon is removed here. The time values that the enter event gave the warning
            // are not reset.
            NewReplayGroggyStateWarning warning = replayPlayer.characterComponents[character].groggyStateWarning;

            // 移除 BuffIcon
            replayPlayer.roundPanel.OnRemoveBuff(warning);
        }

        public override Evdebex.NewReplay.NewReplayRecordEvent ToRecord()
        {
            return new Evdebex.NewReplay.NewReplayRecordEvent(
                Evdebex.NewReplay.NewReplayRecordEvent.Event.LEAVE_GROGGY_STATE_WARNING,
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
