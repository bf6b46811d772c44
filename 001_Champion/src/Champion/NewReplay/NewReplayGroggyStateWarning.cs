/*
 * Presents the groggy warning as a stun-type buff with a fixed icon, whose bar is driven by a
 * countdown that replay data sets.
 */
using UnityEngine;
using Evdebex.Skill;

namespace Champion.NewReplay
{
    public class NewReplayGroggyStateWarning : BuffObject
    {
        float groggyTime;
        float stateActiveTime;

        public NewReplayGroggyStateWarning(Character target)
        {
            buffItemData = new BuffItemData();
            buffItemData.hasIcon = true;
            buffItemData.IconName = "PH2_Buff_ico_000";
            buffItemData.BuffType = BuffType.Stun;
            this.target = target;
            this.groggyTime = 1;
            // With both values starting at 1, RemainTimeNorm reads 0 until the first
            // UpdateGroggyState.
            this.stateActiveTime = 1;
        }

        public override float RemainTimeNorm
        {
            get
            {
                if (groggyTime == 0)
                    return 1;

                // This is the elapsed fraction: groggyTime 4 with 3 left gives 0.25, and a zero
                // groggyTime reads 1.
                return Mathf.Clamp(1 - (stateActiveTime / groggyTime), 0, 1);
            }
        }

        public void UpdateTime(float deltaTime)
        {
            // The countdown stops at 0 and stays there until UpdateGroggyState sets new values.
            if (stateActiveTime > 0)
            {
                stateActiveTime -= deltaTime;
                if (stateActiveTime <= 0)
                {
                    stateActiveTime = 0;
                }
            }
        }

        public void UpdateGroggyState(float groggyTime, float stateActiveTime)
        {
            this.groggyTime = groggyTime;
            this.stateActiveTime = stateActiveTime;
        }
    }
}
