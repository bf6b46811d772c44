/*
 * Tracks the timed buffs of one replayed character, keyed by buff id, along with at most one
 * sponsor buff that has its own effect. CreateBuff looks up the buff data in SkillTable and stores
 * a NewReplayBaseBuff. That buff's elapsed time advances only through UpdateRoundTime, and PopBuff
 * hands the buff back and forgets it. The sponsor buff is created once on demand and cleared by
 * PopSponsorBuff, which hides its effect first. NewReplayCharacterComponents owns one instance per
 * character and drives UpdateRoundTime with replay round time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Evdebex;
using Evdebex.Skill;
using Evdebex.Xml;
using _Object = UnityEngine.Object;

namespace Champion.NewReplay
{
    /// <summary>
    /// A buff whose clock is set from outside: its elapsed time grows only through UpdateRoundTime
    /// and is clamped to the range 0 to Duration.
    /// </summary>
    public class NewReplayBaseBuff : BuffObject
    {
        protected float _runningTime;

        public NewReplayBaseBuff(Character target, BuffItemData data, float duration)
        {
            this.target = target;
            buffItemData = data;
            this.Duration = duration;
            this._runningTime = 0f;
        }

        public float RunningTime
        {
            get { return _runningTime; }
            // Because of the clamp, with Duration 5 and 4.8 elapsed, adding 0.5 stores 5, so
            // RemainTime reads 0 rather than going negative.
            protected set { _runningTime = Mathf.Clamp(value, 0f, Duration); }
        }

        public override float RemainTime
        {
            get { return Mathf.Clamp(Duration - RunningTime, 0f, Duration); }
        }

        public override float RemainTimeNorm
        {
            get
            {
                // A zero or negative Duration is replaced by Mathf.Epsilon before the division, so
                // the getter itself writes Duration and always returns a fraction between 0 and 1.
                if (Duration <= 0f)
                    Duration = Mathf.Epsilon;

                return Mathf.Clamp(RunningTime / Duration, 0f, 1f);
            }
        }

        public void UpdateRoundTime(float deltaRoundTime)
        {
            RunningTime += deltaRoundTime;
        }
    }

    /// <summary>
    /// Replay 전용 Buff 시스템
    /// </summary>
    public class NewReplayBuffSystem
    {
        private NewReplaySponsorBuff sponsorBuff;

        private Dictionary<int, NewReplayBaseBuff> buffList = new Dictionary<int, NewReplayBaseBuff>();

        private Character target;

        public NewReplayBuffSystem(Character target)
        {
            this.target = target;
        }

        public BuffObject CreateBuff(int buffId, float duration)
        {
            var skillContainer = SkillTable.Instance;
            var buffItemData = skillContainer.GetBuffItemData(buffId);
            var buff = new NewReplayBaseBuff(target, buffItemData, duration);
            // Dictionary.Add throws ArgumentException while a buff with this id is still held, so
            // each id has to be popped before it is created again.
            buffList.Add(buffId, buff);
            return buff;
        }

        public BuffObject PopBuff(int buffId)
        {
            BuffObject buff = null;

            // An unknown id returns null; a found buff is removed, so later round updates no
            // longer advance it.
            if (buffList.ContainsKey(buffId))
            {
                buff = buffList[buffId];
                buffList.Remove(buffId);
            }

            return buff;
        }

        public BuffObject AddSponsorBuff(BuffType type, string iconName)
        {
            // Only the first call creates the sponsor buff; later calls return the existing one
            // and ignore the new type and icon name.
            if (sponsorBuff == null)
            {
                sponsorBuff = new NewReplaySponsorBuff(target, type, iconName);
            }

            return sponsorBuff;
        }

        public BuffObject PopSponsorBuff()
        {
            var sponsorBuff = this.sponsorBuff;
            // The effect has to be hidden before the field is cleared, because HideSponsorEffect
            // does nothing once sponsorBuff is null.
            HideSponsorEffect();
            this.sponsorBuff = null;

            return sponsorBuff;
        }

        public void ShowSponsorEffect(bool isSelf, string effectName)
        {
            if (sponsorBuff == null)
                return;

            sponsorBuff.ShowEffect(isSelf, effectName);
        }

        public void HideSponsorEffect()
        {
            if (sponsorBuff == null)
                return;

            sponsorBuff.HideEffect();
        }

        public void UpdateRoundTime(float deltaRoundTime)
        {
            // Only buffs held in buffList are advanced; the sponsor buff has no clock here.
            foreach (var buff in buffList.Values)
            {
                buff.UpdateRoundTime(deltaRoundTime);
            }
        }
    }
}
