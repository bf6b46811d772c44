/*
 * Replays the moment a Mega Punch knocks a boxer down. It calls OnMegaPunchHitDown directly on the
 * chosen Character, not through one of the per-boxer systems in characterComponents. Only the
 * boxer side is recorded after fireTime.
 */
using UnityEngine;

namespace Champion.NewReplay
{
    /// <summary>
    /// 拳手應該從 OnMegaPunch 狀態中變成趴倒中 (Dizzy)，而且不知道怎麼還要觸發一次 OnBecomeDown；總之，讓這個事件來完成
    /// </summary>
    public class NewReplayEventOnMegapunchHitDown : NewReplayEvent
    {
        protected bool isPlayer;

        public NewReplayEventOnMegapunchHitDown(float fireTime, bool isPlayer)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
        }

        public NewReplayEventOnMegapunchHitDown(string[] args)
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
            // The event passes no extra data; what this call changes is left to Character.
            character.OnMegaPunchHitDown();
        }

        public override Evdebex.NewReplay.NewReplayRecordEvent ToRecord()
        {
            return new Evdebex.NewReplay.NewReplayRecordEvent(
                Evdebex.NewReplay.NewReplayRecordEvent.Event.ON_MEGAPUNCH_HIT_DOWN,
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
