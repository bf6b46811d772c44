/*
 * Arms a one-shot slow-down for a megapunch when the reduction table has an entry for the attack.
 * It then applies that slow-down to the next time-scale event whose sequence name starts with the
 * miss prefix. OnMegapunch arms the flag and value, the pre-event consumes the flag, and
 * OnEndEvent clears both and restores the value to 1.
 */
using UnityEngine;

namespace JaltaVan
{
    /// <summary>
    /// 메가펀치에 miss_로 시작하는 시퀀스 타임스케일머니
    /// </summary>
    public static class SkillSequenceTimeScaleManager
    {
        private const string missSequencePrefix = "Miss_";

        private static float value = 1f;
        private static bool isApplyMissSequence = false;

        public static void OnMegapunch(int id, int attackIdx)
        {
            // The lookup key is attackIdx plus one, so attackIdx 0 queries entry 1; a missing
            // entry disarms any pending override.
            var data = Evdebex.Skill.MegapunchReductionTable.Instance.GetData(id, attackIdx + 1);
            if (data == null)
            {
                isApplyMissSequence = false;
                return;
            }

            isApplyMissSequence = true;
            // A SlowScale of 0.3 gives a scale of 0.7, and any SlowScale above 1 is clamped to 0
            // so the scale is never negative.
            value = Mathf.Max(1f - data.SlowScale, 0f);
        }

        public static void OnTimeScalePreEvent(USTimeScaleEvent2 _event)
        {
            if(_event.Sequence.name.StartsWith(missSequencePrefix) && isApplyMissSequence)
            {
                _event.scaleValue = value;

                // The flag is cleared so only the first matching sequence after one megapunch is
                // rescaled.
                isApplyMissSequence = false;
            }
        }

        public static void OnEndEvent(USTimeScaleEvent2 _event)
        {
            isApplyMissSequence = false;
            value = 1f;
        }
    }
}
