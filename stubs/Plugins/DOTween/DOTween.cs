// Stand-in for the DOTween tweening library (namespace DG.Tweening): DOTween, DOVirtual, Tweener, TweenParams, Ease,
// the callback delegates and the shortcut extension methods the program calls.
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

    public class Tweener
    {
        private readonly Action apply;
        private TweenCallback onStart, onComplete;
        private bool killed;

        // Makes the tween and sets its end value at once.
        internal Tweener(Action apply)
        {
            this.apply = apply;
            if (apply != null) apply();
        }

        public bool IsPlaying() { return false; }

        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete && onComplete != null) onComplete();
            killed = true;
        }

        // Runs the whole tween again in one step: start, end value, completion.
        public void Restart(bool includeDelay = true, float changeDelayTo = -1f)
        {
            if (killed) return;
            if (onStart != null) onStart();
            if (apply != null) apply();
            if (onComplete != null) onComplete();
        }

        public Tweener OnStart(TweenCallback action)
        {
            onStart = action;
            if (!killed && action != null) action();
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            if (!killed && action != null) action();
            return this;
        }

        public Tweener SetDelay(float delay) { return this; }

        public Tweener SetEase(Ease ease) { return this; }

        public Tweener SetTarget(object target) { return this; }

        public Tweener SetOptions(bool snapping) { return this; }

        // Takes the callbacks of a TweenParams; they run at once, as the tween has finished.
        public Tweener SetAs(TweenParams p)
        {
            OnStart(p.onStart);
            return OnComplete(p.onComplete);
        }
    }

    public class TweenParams
    {
        internal TweenCallback onStart, onComplete;

        // Timing and easing do not matter: every tween finishes at once.
        public TweenParams SetDelay(float delay) { return this; }
        public TweenParams SetEase(Ease ease) { return this; }
        public TweenParams SetEase(AnimationCurve curve) { return this; }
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
            return new Tweener(null).OnComplete(callback);
        }

        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            return new Tweener(() => onVirtualUpdate(to));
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
