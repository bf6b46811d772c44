/*
 * Holds the replayed super armor time and shield values of one character's mega punch.
 */
using UnityEngine;

namespace Champion.NewReplay
{
    public class NewReplayMegaPunchBuff
    {
        Character target;

        public bool isSuperArmor { get; private set; }
        public float superArmorTime { get; private set; }
        public float superArmorLeftTime { get; private set; }
        public float shieldValue { get; private set; }
        public float shieldLeftValue { get; private set; }

        public NewReplayMegaPunchBuff(Character target)
        {
            this.target = target;
        }

        public void Start(float superArmorTime, float shieldValue)
        {
            // Totals and remaining values are filled alike, so the remaining time starts at
            // superArmorTime.
            this.isSuperArmor = true;
            this.superArmorTime = superArmorTime;
            this.shieldValue = shieldValue;
            this.superArmorLeftTime = superArmorTime;
            this.shieldLeftValue = shieldValue;
        }

        public void UpdateSP(float shieldLeftValue)
        {
            // The remaining shield is only ever set from outside; nothing in this class reduces
            // it.
            this.shieldLeftValue = shieldLeftValue;
        }

        public void End()
        {
            // Only the flag is cleared; the remaining time and shield keep their last values.
            this.isSuperArmor = false;
        }

        public void UpdateRoundTime(float deltaRoundTime)
        {
            if (isSuperArmor)
            {
                // The countdown floors at 0 and runs only while isSuperArmor is true, which stays
                // true at 0 until End is called.
                superArmorLeftTime = Mathf.Max(0f, superArmorLeftTime - deltaRoundTime);
            }
        }
    }
}
