// Stand-in for the DOTween tweening library (namespace DG.Tweening): DOTween, DOVirtual, Tween/Tweener, TweenParams,
// Ease, the callback delegates and the shortcut/settings extension methods the program calls.
// Nothing is animated over time: a tween jumps to its end value at once, and a callback given to a finished tween
// (OnStart, OnComplete) runs as soon as it is given, so code waiting on a tween goes on at once.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease { Unset, Linear, OutQuad }

    public abstract class Tween
    {
        internal Action apply;
        internal TweenCallback onStart, onComplete;
        internal bool killed;
        internal float delay;
        internal Ease ease;

        // Runs the whole tween in one step: start, end value, completion.
        internal void Run()
        {
            if (killed) return;
            if (onStart != null) onStart();
            if (apply != null) apply();
            if (onComplete != null) onComplete();
        }

        public bool IsPlaying() { return false; }

        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete && onComplete != null) onComplete();
            killed = true;
        }

        public void Restart(bool includeDelay = true, float changeDelayTo = -1f)
        {
            if (changeDelayTo >= 0f) delay = changeDelayTo;
            Run();
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(Action apply)
        {
            this.apply = apply;
            if (apply != null) apply();
        }
    }

    public class TweenParams
    {
        internal float delay;
        internal Ease ease;
        internal AnimationCurve curve;
        internal TweenCallback onStart, onComplete;

        public TweenParams SetDelay(float delay) { this.delay = delay; return this; }
        public TweenParams SetEase(Ease ease) { this.ease = ease; return this; }
        public TweenParams SetEase(AnimationCurve curve) { this.curve = curve; return this; }
        public TweenParams OnStart(TweenCallback action) { onStart = action; return this; }
        public TweenParams OnComplete(TweenCallback action) { onComplete = action; return this; }
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new Tweener(() => setter(endValue));
        }

        // Restarts the DOTweenAnimation components on a target (a GameObject or a component's object), optionally only
        // those with the given id; returns how many were restarted.
        public static int Restart(object targetOrId, bool includeDelay = true, float changeDelayTo = -1f)
        {
            return Each(targetOrId, null, a => a.DORestart());
        }

        public static int Restart(object target, object id, bool includeDelay = true, float changeDelayTo = -1f)
        {
            return Each(target, id, a => a.DORestart());
        }

        // Every tween has already finished, so there is nothing left to kill or complete.
        public static int Kill(object targetOrId, bool complete = false) { return 0; }

        public static int Complete(object targetOrId, bool withCallbacks = false) { return 0; }

        private static int Each(object target, object id, Action<DOTweenAnimation> action)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).gameObject;
            if (go == null) return 0;
            int n = 0;
            foreach (DOTweenAnimation a in go.GetComponents<DOTweenAnimation>())
            {
                if (id != null && a.id != id.ToString()) continue;
                action(a);
                n++;
            }
            return n;
        }
    }

    public static class DOVirtual
    {
        public static Tweener DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            Tweener t = new Tweener(null);
            t.onComplete = callback;
            t.Run();
            return t;
        }

        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            return new Tweener(() => onVirtualUpdate(to));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            if (!t.killed && action != null) action();
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            if (!t.killed && action != null) action();
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        public static Tweener SetOptions(this Tweener t, bool snapping) { return t; }

        // Takes the settings of a TweenParams; its callbacks run at once, as the tween has finished.
        public static T SetAs<T>(this T t, TweenParams p) where T : Tween
        {
            t.delay = p.delay;
            t.ease = p.ease;
            t.onStart = p.onStart;
            t.onComplete = p.onComplete;
            if (!t.killed)
            {
                if (p.onStart != null) p.onStart();
                if (p.onComplete != null) p.onComplete();
            }
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new Tweener(() =>
            {
                Vector3 p = target.localPosition;
                p.x = endValue;
                target.localPosition = p;
            });
        }

        // No tween is ever running, so nothing is paused.
        public static int DOPause(this Component target) { return 0; }
    }
}
