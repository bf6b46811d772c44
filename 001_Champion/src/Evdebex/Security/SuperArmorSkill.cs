using System;

namespace Evdebex.Security
{
    /// <summary>
    /// A boxer's super armor (from a mega punch, or the grace after a down): while active, hits do not stagger
    /// it. Start and End switch it and tell onChange (boxer, active, from a mega punch); a hit on it shows the
    /// armor effect and then runs the caller's follow-up (the grace armor ends at its first hit).
    /// </summary>
    public class SuperArmorSkill
    {
        private readonly Character target;

        public event Action<Character, bool, bool> onChange;

        public bool active { get; private set; }
        public bool byMegaPunch { get; private set; }

        public SuperArmorSkill(Character target)
        {
            this.target = target;
        }

        public void Start(bool megapunch)
        {
            active = true;
            byMegaPunch = megapunch;
            if (onChange != null) onChange(target, true, megapunch);
        }

        public void End(bool megapunch)
        {
            if (!active) return;
            active = false;
            if (onChange != null) onChange(target, false, megapunch);
        }

        public void ApplySuperArmorHit(Action onHit, string effectName)
        {
            if (!string.IsNullOrEmpty(effectName) && target != null)
                EffectObject.Create(target.gameObject, effectName);
            if (onHit != null) onHit();
        }
    }
}
