namespace Champion.AI
{
    /// <summary>A part of an AI agent that follows the fight: updated with its agent, told of round start and end.</summary>
    public abstract class AiComponent
    {
        protected readonly AiAgent ai;

        protected AiComponent(AiAgent ai)
        {
            this.ai = ai;
        }

        public virtual void Reset() { }
        public virtual void Update() { }
        public virtual void OnRoundStart() { }
        public virtual void OnRoundEnd() { }
    }
}
