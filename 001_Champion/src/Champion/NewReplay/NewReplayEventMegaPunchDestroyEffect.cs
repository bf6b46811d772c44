/*
 * Replays removing the Mega Punch effects from one boxer by calling DestroyEffects on that boxer's
 * megaPunchHandler, the same handler the create event uses. Only the boxer side is stored after
 * fireTime.
 */
using UnityEngine;

namespace Champion.NewReplay
{
    /// <summary>
    /// 隱藏/刪除 MegaPunch 周圍光圈 Prefab
    /// </summary>
    public class NewReplayEventMegaPunchDestroyEffect : NewReplayEvent
    {
        protected bool isPlayer;

        public NewReplayEventMegaPunchDestroyEffect(float fireTime, bool isPlayer)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
        }

        public NewReplayEventMegaPunchDestroyEffect(string[] args)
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
            NewReplayMegaPunchHandler handler = replayPlayer.characterComponents[character].megaPunchHandler;
            // No prefab name is passed, so this call is not tied to any particular create event.
            handler.DestroyEffects();
        }

        public override Evdebex.NewReplay.NewReplayRecordEvent ToRecord()
        {
            return new Evdebex.NewReplay.NewReplayRecordEvent(
                Evdebex.NewReplay.NewReplayRecordEvent.Event.MEGA_PUNCH_DESTROY_EFFECT,
                fireTime,
                BoolToInt(isPlayer)
                );
        }

        public override void SwapPlayer()
        {
            base.SwapPlayer();
            // The create and destroy events both flip isPlayer on swap, so a matched pair keeps
            // pointing at the same boxer.
            isPlayer = !isPlayer;
        }
    }
}
