/*
 * Applies a continuous recovery to a character while it is switched on, scaled by a rate set from
 * replay data.
 */
using UnityEngine;
using Evdebex;

namespace Champion.NewReplay
{
    public class NewReplayDamageRecovery
    {
        public enum State
        {
            Inactive,
            Active,
        }

        Character target;
        State state;
        float rate;

        public NewReplayDamageRecovery(Character target)
        {
            this.target = target;
            this.state = State.Inactive;
            this.rate = 0;
        }

        public void UpdateRoundTime(float deltaRoundTime)
        {
            switch (state)
            {
                case State.Active:
                    // Recovery for this step is rate times elapsed round time, floored at 0, and
                    // is passed as ProcRecovery's second argument; for example, rate 10 over 0.1 s
                    // gives 1.
                    float damageRatePerOneSec = Mathf.Max(0, deltaRoundTime * rate);
                    target.ProcRecovery(0, damageRatePerOneSec);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// State and rate are replaced together; switching to Inactive stops recovery on the next
        /// update.
        /// </summary>
        public void UpdateState(State state, float rate)
        {
            this.state = state;
            this.rate = rate;
        }
    }
}
