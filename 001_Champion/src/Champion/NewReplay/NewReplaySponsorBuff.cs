/*
 * A sponsor buff for replay display, built from a buff type and an icon name, with an optional
 * visual effect on its target or on that target's opponent. ShowEffect creates and plays at most
 * one effect until HideEffect destroys it and clears the slot.
 */
using Evdebex.Skill;

namespace Champion.NewReplay
{
    public class NewReplaySponsorBuff : BuffObject
    {
        private EffectObject buffEffect;

        /// <summary>
        /// The buff data is created fresh with an icon enabled, so the round panel can show the
        /// given icon.
        /// </summary>
        public NewReplaySponsorBuff(Character target, BuffType type, string iconName)
        {
            this.target = target;
            buffItemData = new BuffItemData();
            buffItemData.BuffType = type;
            buffItemData.hasIcon = true;
            buffItemData.IconName = iconName;
        }

        /// <summary>
        /// Always reports the same tiny normalized remaining time, so the buff does not count down
        /// from real time.
        /// </summary>
        public override float RemainTimeNorm
        {
            get
            {
                return 0.0001f;
            }
        }

        /// <summary>
        /// Does nothing while an effect is already held. When isSelf is false, the effect is
        /// attached to the opponent of the buff's target.
        /// </summary>
        public void ShowEffect(bool isSelf, string effectName)
        {
            if (buffEffect != null)
            {
                return;
            }

            Character pChar = isSelf ? base.target : GameManager.GetOpponent(base.target);

            buffEffect = EffectObject.Create(pChar.gameObject, effectName);

            if (buffEffect != null)
            {
                buffEffect.Play();
            }
        }

        public void HideEffect()
        {
            if (EffectObject.IsUsing(buffEffect))
            {
                buffEffect.Destroy();
            }

            // Cleared even if the effect was no longer in use, so a later ShowEffect can create a
            // new one.
            buffEffect = null;
        }   
    }
}
