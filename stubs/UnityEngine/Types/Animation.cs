// Stand-in for the engine's animation objects (UnityEngine.Animation, AnimationState, AnimationClip, Animator and
// their enums). Nothing animates: Play records which clip was asked for, no time passes in a clip, and so nothing
// is ever reported as still playing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1 }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
        // Posing an object needs curves; a clip here has none, so the object is left as it is.
        public void SampleAnimation(GameObject go, float time) { }
    }

    [Serializable]
    public sealed class AnimationState
    {
        internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; }

        public AnimationClip clip { get; private set; }
        public string name { get; set; }
        public bool enabled { get; set; }
        public float weight { get; set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip != null ? clip.length : 0f; } }
        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        // not readonly: Instantiate copies the clip list to the new object
        private List<AnimationState> states = new List<AnimationState>();

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public AnimationCullingType cullingType { get; set; }
        public bool isPlaying { get { return false; } }
        // The clip most recently asked for by Play, CrossFade or PlayQueued.
        internal string lastPlayed { get; private set; }

        public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }
        public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }
        public int GetClipCount() { return states.Count; }

        public AnimationClip GetClip(string name)
        {
            var s = this[name];
            return s == null ? null : s.clip;
        }
        public void AddClip(AnimationClip clip, string newName)
        {
            RemoveClip(newName);
            states.Add(new AnimationState(clip, newName) { wrapMode = clip != null ? clip.wrapMode : WrapMode.Default });
        }
        public void RemoveClip(string clipName) { states.RemoveAll(s => s.name == clipName); }
        public void RemoveClip(AnimationClip clip) { states.RemoveAll(s => s.clip == clip); }

        public bool Play() { return Play(clip != null ? clip.name : null, PlayMode.StopSameLayer); }
        public bool Play(PlayMode mode) { return Play(clip != null ? clip.name : null, mode); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(string animation, PlayMode mode)
        {
            var s = animation == null ? null : this[animation];
            if (s == null && (clip == null || clip.name != animation)) return false;
            lastPlayed = animation;
            if (s != null) s.time = 0f;
            return true;
        }
        /// <summary>
        /// This switches to the clip at once with no fade, where Unity blends it in over a default
        /// 0.3 seconds.
        /// </summary>
        public void CrossFade(string animation) { Play(animation); }
        /// <summary>
        /// This plays at once and returns the clip's own state, or null if there is none, whereas
        /// Unity queues a copy of the state to start after the others and returns that copy.
        /// </summary>
        public AnimationState PlayQueued(string animation, QueueMode queue)
        {
            Play(animation);
            return this[animation];
        }
        public bool IsPlaying(string name) { return false; }
        public void Stop() { }
        public void Stop(string name) { }
        public void Rewind() { foreach (var s in states) s.time = 0f; }
        public void Rewind(string name) { var s = this[name]; if (s != null) s.time = 0f; }
        public void Sample() { }
    }

    public struct AnimatorStateInfo
    {
        public bool loop { get; set; }
        public float length { get; set; }
        public float normalizedTime { get; set; }
    }

    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;
        /// <summary>
        /// Every layer gives an empty state info here (not looping, length and normalizedTime 0),
        /// whereas Unity reports the state the layer is in.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
    }
}
