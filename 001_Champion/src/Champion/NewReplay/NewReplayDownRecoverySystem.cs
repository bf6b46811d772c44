/*
 * Replays the HP and DP changes of a downed character and drives its recovery animation sequence.
 * UpdateRealTime runs every frame on real time. First, UpdateHPDP applies the current state's
 * change until that state's end condition sends it to Idle. Then, while control recovery is on, a
 * smoothed recovery point is pushed into the playback time of the player or NPC sequence.
 * UpdateState sets the HP/DP mode, OnRecoveryPointChange sets a new target point, and
 * OnControlRecoveryFinish stops the sequence updates.
 */
using UnityEngine;
using JaltaVan;
using Evdebex;

namespace Champion.NewReplay
{
    public class NewReplayDownRecoverySystem
    {
        /// <summary>
        /// Seconds it takes the eased recovery point to reach its target after each change.
        /// </summary>
        const float INTERVAL = 0.85f;

        public enum State
        {
            Idle,
            Increase,
            Decrease,
            Deduction,
            RecoveryDecrease,
            RecoveryIncrease,
        }

        string sequenceName;
        Character target;
        State state;
        float rate;

        // DP 회복상태
        float recoveryPointRollup;
        float currentRecoveryPoint;
        float recoveryTime;
        bool isControlRecovery;

        public NewReplayDownRecoverySystem(Character target)
        {
            // The sequence is chosen once, at construction, by whether the target is the player.
            this.sequenceName = GameManager.IsPlayer(target) ? SequenceManager.DownRecoverySample_PC : SequenceManager.DownRecoverySample_NPC;
            this.target = target;
            this.state = State.Idle;
            this.recoveryTime = 0;
            this.isControlRecovery = false;
        }

        public void UpdateRealTime(float deltaRealTime)
        {
            UpdateHPDP(deltaRealTime);
            if (isControlRecovery)
            {
                UpdateControlRecovery(deltaRealTime);
            }
        }

        void UpdateHPDP(float deltaRealTime)
        {
            switch (state)
            {
                case State.Increase:
                    // The rate is stretched over 1.5 times as long: rate 3 over 0.5 s adds 1
                    // through ProcRecovery's second argument, and the state ends once curDP
                    // reaches curHP.
                    float recoveryAmount = deltaRealTime * (rate / 1.5f);
                    target.ProcRecovery(0, recoveryAmount);
                    if (target.curDP >= target.curHP)
                        state = State.Idle;
                    break;
                case State.Decrease:
                    float deductionAmount = deltaRealTime * (rate / 1.5f);
                    // The same scaled amount goes negative into ProcRecovery's first argument, and
                    // the state stops once curHP reaches 0.
                    target.ProcRecovery(-deductionAmount, 0);

                    if (target.curHP <= 0)
                        state = State.Idle;
                    
                    break;
                case State.Deduction:
                    // 1. 게이지 감소량
                    float deductionDelta = deltaRealTime * (1f / MonoSingleton<Constants>.instance.HpDeducationActiveTime)* Constants.DownRecovery.RecoveryTimeScale;
                    
                    // 2. 실제 감소량
                    float hpDeductionAmount = deductionDelta * rate;
                    
                    // The gauge share for this step is elapsed time divided by Constants'
                    // HpDeducationActiveTime, times RecoveryTimeScale; multiplying that by rate
                    // gives the amount removed.
                    target.ProcRecovery(-hpDeductionAmount, 0);

                    if (target.curHP <= 0)
                        state = State.Idle;
                    
                    break;
                // Idle, RecoveryDecrease and RecoveryIncrease land here and leave HP and DP
                // unchanged.
                default:
                    break;
            }
        }
        
        void UpdateControlRecovery(float deltaRealTime)
        {
            recoveryTime += deltaRealTime;
            // The cap keeps the Lerp factor at no more than 1 once INTERVAL has passed.
            if (recoveryTime > INTERVAL)
            {
                recoveryTime = INTERVAL;
            }

            // Each Lerp starts from the value already eased, so the easing compounds. Easing from
            // 0 toward 1 in 0.085 s steps, t is 0.1 and then 0.2, giving 0.1 and then 0.28; at
            // 0.85 s, t reaches 1 and the value lands on the target.
            recoveryPointRollup = Mathf.Lerp(recoveryPointRollup, currentRecoveryPoint, recoveryTime / INTERVAL);

            var sequence = SequenceManager.instance.GetSequence(sequenceName);
            // Playback time is set only while the chosen sequence exists and is playing, but the
            // eased value keeps advancing either way.
            if (sequence != null && sequence.IsPlaying)
            {
                SequenceManager.instance.SetPlaybackTime(recoveryPointRollup);
            }
        }

        public void UpdateState(State state, float rate)
        {
            this.state = state;
            this.rate = rate;
        }
        
        public void OnRecoveryPointChange(float currentRecoveryPoint)
        {
            isControlRecovery = true;
            this.currentRecoveryPoint = currentRecoveryPoint;
            // Resetting the timer restarts the easing from the current eased point, not from the
            // previous target.
            this.recoveryTime = 0;
        }

        public void OnControlRecoveryFinish()
        {
            // The eased point is kept, so the next OnRecoveryPointChange eases on from it.
            isControlRecovery = false;
        }
    }
}
