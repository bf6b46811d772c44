/*
 * Replays a change in the shield value left during a boxer's Mega Punch super armor by passing it
 * to that boxer's megaPunchBuff.UpdateSP. Each event carries one value, read from args[1], after
 * the boxer side in args[0].
 */
using UnityEngine;

namespace Champion.NewReplay
{
    /// <summary>
    /// Mega Punch 超級霸體狀態中，超級霸體值更新 (體力受到攻發時會更新超級霸體值)
    /// </summary>
    public class NewReplayEventMegaPunchBuffUpdateSP : NewReplayEvent
    {
        protected bool isPlayer;
        protected float shieldLeftValue;

        public NewReplayEventMegaPunchBuffUpdateSP(float fireTime, bool isPlayer, float shieldLeftValue)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
            this.shieldLeftValue = shieldLeftValue;
        }

        public NewReplayEventMegaPunchBuffUpdateSP(string[] args)
        {
            try
            {
                this.isPlayer = ArgToBool(args[0]);
                // A failed parse sends 0 as the remaining shield, so a malformed record still
                // calls UpdateSP.
                float.TryParse(args[1], out this.shieldLeftValue);
            }
            catch (System.Exception) { }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            Character c = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            // This acts on the buff started by the start event. The round panel UI set is not
            // touched here.
            replayPlayer.characterComponents[c].megaPunchBuff.UpdateSP(shieldLeftValue);
        }

        public override Evdebex.NewReplay.NewReplayRecordEvent ToRecord()
        {
            return new Evdebex.NewReplay.NewReplayRecordEvent(
                Evdebex.NewReplay.NewReplayRecordEvent.Event.MEGA_PUNCH_BUFF_UPDATE_SP,
                fireTime,
                BoolToInt(isPlayer),
                shieldLeftValue
                );
        }

        public override void SwapPlayer()
        {
            base.SwapPlayer();
            isPlayer = !isPlayer;
        }
    }
}
