/*
 * Replays a boxer entering the Dangerous warning state. On playback it looks up that boxer's
 * groggy warning object in characterComponents, sets its time window, adds it as a buff icon on
 * the round panel and broadcasts OnResumeForCutscene. The leave event later removes the same
 * per-boxer object from the panel.
 */
using UnityEngine;

namespace Champion.NewReplay
{
    /// <summary>
    /// 拳手進入 Dangerous 警告狀態
    /// </summary>
    public class NewReplayEventEnterGroggyStateWarning : NewReplayEvent
    {
        protected bool isPlayer;
        protected float groggyTime;

        public NewReplayEventEnterGroggyStateWarning(float fireTime, bool isPlayer, float groggyTime)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
            this.groggyTime = groggyTime;
        }

        public NewReplayEventEnterGroggyStateWarning(string[] args)
        {
            try
            {
                this.isPlayer = ArgToBool(args[0]);
                // If the time is missing or fails to parse, groggyTime is 0, because TryParse
                // writes 0 on failure.
                float.TryParse(args[1], out this.groggyTime);
            }
            catch (System.Exception) { }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            Character character = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            // The warning object is kept per boxer, so the player's warning and the enemy's
            // warning are tracked separately.
            NewReplayGroggyStateWarning warning = replayPlayer.characterComponents[character].groggyStateWarning;

            // 更新 GroggyState 狀態
            warning.UpdateGroggyState(groggyTime/* max time */, 0 /* min time */);

            // 加上 BuffIcon
            replayPlayer.roundPanel.OnAddBuff(warning);

            UIRoot.Broadcast("OnResumeForCutscene");
        }

        public override Evdebex.NewReplay.NewReplayRecordEvent ToRecord()
        {
            return new Evdebex.NewReplay.NewReplayRecordEvent(
                Evdebex.NewReplay.NewReplayRecordEvent.Event.ENTER_GROGGY_STATE_WARNING,
                fireTime,
                BoolToInt(isPlayer),
                groggyTime
                );
        }

        public override void SwapPlayer()
        {
            base.SwapPlayer();
            isPlayer = !isPlayer;
        }
    }
}
