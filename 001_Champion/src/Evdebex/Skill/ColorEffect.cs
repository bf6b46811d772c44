using System;
using UnityEngine;

namespace Evdebex.Skill
{
    /// <summary>
    /// A boxer's tint (rage glow and the like): Play blends the colour from start to end over a duration and then
    /// calls back; Restore fades it back to the untinted colour. The colour is kept in current (this engine
    /// draws nothing).
    /// </summary>
    public class ColorEffect : MonoBehaviour
    {
        public static readonly Color Untinted = Color.clear;

        public Color current { get; private set; }
        public bool tintAll { get; private set; }

        private Color from, to;
        private float duration, elapsed;
        private Action finished;
        private bool running;

        void Awake()
        {
            current = Untinted;
        }

        public void Play(Color start, Color end, float time, Action onFinished, bool all = true)
        {
            tintAll = all;
            Blend(start, end, time, onFinished);
        }

        public void Restore(float fadeTime)
        {
            Blend(current, Untinted, fadeTime, null);
        }

        private void Blend(Color start, Color end, float time, Action onFinished)
        {
            from = start;
            to = end;
            duration = time;
            elapsed = 0f;
            finished = onFinished;
            running = true;
            current = start;
            // A zero-time blend with a callback ends on the next frame: a callback that plays again (the rage glow's ping-pong) would recurse.
            if (time <= 0f && onFinished == null) Finish();
        }

        void Update()
        {
            if (!running) return;
            elapsed += Time.deltaTime;
            current = Color.Lerp(from, to, Mathf.Clamp01(elapsed / duration));
            if (elapsed >= duration) Finish();
        }

        private void Finish()
        {
            running = false;
            current = to;
            Action callback = finished;
            finished = null;
            if (callback != null) callback();
        }
    }
}
