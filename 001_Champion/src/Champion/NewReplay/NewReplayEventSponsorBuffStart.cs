/*
 * Replays the start of a sponsor buff on one fighter. The fighter's buff system builds a buff
 * object from the recorded type and icon name, the round panel is given that object, and then
 * "OnResumeForCutscene" is broadcast through UIRoot.
 */
using Evdebex.NewReplay;
using Evdebex.Skill;
using UnityEngine;

namespace Champion.NewReplay
{
    public class NewReplayEventSponsorBuffStart : NewReplayEvent
    {
        protected bool isPlayer;
        protected BuffType buffType;
        protected string iconName;

        public NewReplayEventSponsorBuffStart(float fireTime, bool isPlayer, BuffType buffType, string iconName)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
            this.buffType = buffType;
            this.iconName = iconName;
        }

        public NewReplayEventSponsorBuffStart(string[] args)
        {
            try {
                isPlayer = ArgToBool(args[0]);
                // BuffType is recorded as its int value and cast back. Text that fails to parse
                // throws, the catch absorbs it, and buffType keeps its zero value while iconName
                // stays unset.
                buffType = (BuffType)int.Parse(args[1]);
                iconName = args[2];
            } catch (System.Exception) {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            var character = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            var buffObject = replayPlayer.characterComponents[character].buffSystem.AddSponsorBuff(buffType, iconName);
            replayPlayer.roundPanel.OnAddBuff(buffObject);
            
            // The broadcast comes after OnAddBuff, so the panel already holds the new buff when
            // listeners react.
            UIRoot.Broadcast("OnResumeForCutscene");
        }           

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.SponsorBuffStart, fireTime,
                BoolToInt(isPlayer), (int)buffType, iconName);
        }

        public override void SwapPlayer()
        {
            base.SwapPlayer();
            isPlayer = !isPlayer;
        }
    }
}
