/*
 * Replays the start of a boxer's Mega Punch super armor. Playback starts that boxer's
 * megaPunchBuff with the recorded duration and shield value, then lights the super armor marker in
 * the round panel. Later update events change the shield value left, and the end event switches
 * both the buff and the marker off.
 */
using UnityEngine;

namespace Champion.NewReplay
{
    /// <summary>
    /// Mega Punch 超級霸體開始
    /// </summary>
    public class NewReplayEventMegaPunchBuffStart : NewReplayEvent
    {
        protected bool isPlayer;
        protected float superArmorTime;
        protected float shieldValue;

        public NewReplayEventMegaPunchBuffStart(float fireTime, bool isPlayer, float superArmorTime, float shieldValue)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
            this.superArmorTime = superArmorTime;
            this.shieldValue = shieldValue;
        }

        /// <summary>
        /// The slots are isPlayer, superArmorTime and shieldValue, matching ToRecord. A float that
        /// fails to parse becomes 0, and the other float keeps its parsed value.
        /// </summary>
        public NewReplayEventMegaPunchBuffStart(string[] args)
        {
            try
            {
                this.isPlayer = ArgToBool(args[0]);
                float.TryParse(args[1], out this.superArmorTime);
                float.TryParse(args[2], out this.shieldValue);
            }
            catch (System.Exception) { }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            Character c = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            replayPlayer.characterComponents[c].megaPunchBuff.Start(superArmorTime, shieldValue);
            UIRoundPanel.BoxerUiSet uiSet = replayPlayer.roundPanel.GetUISet(isPlayer);
            // A null UI set only skips the marker; the buff has already started on the line above.
            if (uiSet != null)
            {
                uiSet.SetActiveSuperArmor(true);
            }
        }

        public override Evdebex.NewReplay.NewReplayRecordEvent ToRecord()
        {
            return new Evdebex.NewReplay.NewReplayRecordEvent(
                Evdebex.NewReplay.NewReplayRecordEvent.Event.MEGA_PUNCH_BUFF_START,
                fireTime,
                BoolToInt(isPlayer),
                superArmorTime,
                shieldValue
                );
        }

        public override void SwapPlayer()
        {
            base.SwapPlayer();
            isPlayer = !isPlayer;
        }
    }
}
