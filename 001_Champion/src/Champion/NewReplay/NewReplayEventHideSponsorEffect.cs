/*
 * Replays the sponsor effect disappearing from one boxer by calling HideSponsorEffect on that
 * boxer's buff system. The string constructor reads the boxer side from args[0], the slot ToRecord
 * writes after fireTime. SwapPlayer retargets the event to the other boxer.
 */
using UnityEngine;

namespace Champion.NewReplay
{
    /// <summary>
    /// 廣告特效消失
    /// </summary>
    public class NewReplayEventHideSponsorEffect : NewReplayEvent
    {
        protected bool isPlayer;

        public NewReplayEventHideSponsorEffect(float fireTime, bool isPlayer)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
        }

        public NewReplayEventHideSponsorEffect(string[] args)
        {
            try
            {
                // If args is empty, the exception is caught and isPlayer stays false, so the event
                // targets the enemy.
                this.isPlayer = ArgToBool(args[0]);
            }
            catch (System.Exception) { }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            Character character = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            replayPlayer.characterComponents[character].buffSystem.HideSponsorEffect();
        }

        public override Evdebex.NewReplay.NewReplayRecordEvent ToRecord()
        {
            return new Evdebex.NewReplay.NewReplayRecordEvent(
                Evdebex.NewReplay.NewReplayRecordEvent.Event.HIDE_SPONSOR_EFFECT,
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
