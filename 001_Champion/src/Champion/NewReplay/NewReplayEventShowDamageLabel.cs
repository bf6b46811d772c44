/*
 * Replays a damage number shown on the round panel for one side. The side flag, damage, attack
 * flag and ability go unchanged to roundPanel.ShowDamageLabel, so when SwapPlayer flips isPlayer
 * the label shows for the other side.
 */
using Evdebex.NewReplay;
using Evdebex.Skill;
using UnityEngine;

namespace Champion.NewReplay
{
    public class NewReplayEventShowDamageLabel : NewReplayEvent
    {
        protected bool isPlayer;
        protected int damage;
        protected AttackFlag flag;
        protected SkillAbilityType ability;

        public NewReplayEventShowDamageLabel(float fireTime, bool isPlayer, int damage, AttackFlag flag, SkillAbilityType ability)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
            this.damage = damage;
            this.flag = flag;
            this.ability = ability;
        }

        public NewReplayEventShowDamageLabel(string[] args)
        {
            try {
                isPlayer = ArgToBool(args[0]);
                // Damage text that fails to parse gives 0.
                int.TryParse(args[1], out damage);
                // Both enums are recorded as ints and cast back here. int.Parse throws on bad
                // text, the catch absorbs it, and flag and ability then keep their zero values.
                flag = (AttackFlag)int.Parse(args[2]);
                ability = (SkillAbilityType)int.Parse(args[3]);
            } catch (System.Exception) {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            replayPlayer.roundPanel.ShowDamageLabel(isPlayer, damage, flag, ability);
        }

        public override void SwapPlayer()
        {
            base.SwapPlayer();
            isPlayer = !isPlayer;
        }

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.ShowDamageLabel, fireTime,
                BoolToInt(isPlayer), damage, (int)flag, (int)ability);
        }
    }
}
