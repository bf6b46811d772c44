// Stand-in for the engine's particle effects (UnityEngine.ParticleSystem). Nothing is emitted: the system keeps
// its settings and whether it was told to play; a system that does not loop is over once its duration has passed.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        private float startTime = -1f;
        private float elapsedTime;
        internal bool looping = true, playAwake = true;
        internal float durationSeconds = 5f, speed = 1f;
        internal MinMaxCurve delay, lifetime = 5f;

        // A setting that is a constant or a range; only constants are used here.
        public struct MinMaxCurve
        {
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float constant { get { return constantMax; } set { constantMin = constantMax = value; } }
            public MinMaxCurve(float constant) : this() { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        // A view of the system's main settings: setting through it changes the system.
        public struct MainModule
        {
            private readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public bool loop { get { return ps.looping; } set { ps.looping = value; } }
            public float duration { get { return ps.durationSeconds; } set { ps.durationSeconds = value; } }
            public bool playOnAwake { get { return ps.playAwake; } set { ps.playAwake = value; } }
            public float simulationSpeed { get { return ps.speed; } set { ps.speed = value; } }
            public MinMaxCurve startDelay { get { return ps.delay; } set { ps.delay = value; } }
            public MinMaxCurve startLifetime { get { return ps.lifetime; } set { ps.lifetime = value; } }
        }

        public MainModule main { get { return new MainModule(this); } }
        public bool isPlaying { get { return startTime >= 0f && (looping || time < durationSeconds); } }
        public float time
        {
            get { return startTime >= 0f ? elapsedTime + Time.time - startTime : elapsedTime; }
            set { elapsedTime = value; if (startTime >= 0f) startTime = Time.time; }
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            if (startTime < 0f) startTime = Time.time;
            if (withChildren) foreach (var c in GetComponentsInChildren<ParticleSystem>()) if (c != this) c.Play(false);
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            startTime = -1f; elapsedTime = 0f;
            if (withChildren) foreach (var c in GetComponentsInChildren<ParticleSystem>()) if (c != this) c.Stop(false);
        }
        public void Clear() { }
        public void Clear(bool withChildren) { }
    }
}
