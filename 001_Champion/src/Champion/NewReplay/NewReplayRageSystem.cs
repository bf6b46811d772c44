/*
 * Moves a rage gauge linearly over replay round time between recorded state updates.
 */
namespace Champion.NewReplay
{
    public class NewReplayRageSystem
    {
        public enum State
        {
            Idle,
            Increase,
            Decrease,
        }

        State state;
        float rate;

        public float gauge { get; private set; }

        public NewReplayRageSystem()
        {
            state = State.Idle;
            rate = 0;
            gauge = 0;
        }

        public void UpdateRoundTime(float deltaRoundTime)
        {
            switch (state)
            {
                case State.Increase:
                    // There is no clamp: rate 20 over 0.5 s adds 10, and Decrease can take the
                    // gauge below 0.
                    gauge += rate * deltaRoundTime;
                    break;
                case State.Decrease:
                    gauge -= rate * deltaRoundTime;
                    break;
            }
        }

        public void UpdateState(State state, float rate, float gauge)
        {
            this.state = state;
            this.rate = rate;
            // The gauge is overwritten on every state change, which resyncs it with the recorded
            // value.
            this.gauge = gauge;
        }
    }
}
