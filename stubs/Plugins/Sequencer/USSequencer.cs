// Stand-in for the core of the cut-scene sequencer library, kept under the program's namespace JaltaVan (its
// built-in events are in 001_Champion/src/JaltaVan): the USSequencer component, USTimelineContainer and USEventBase.
// The events of a sequence are the USEventBase components below it; while playing, the running time advances
// each frame by Time.deltaTime times PlaybackRate, each event fires (FireEvent) when the time reaches its FireTime,
// gets ProcessEvent while within its Duration and EndEvent after; at the end the sequence stops and raises
// PlaybackFinished (or starts over when IsLopping).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JaltaVan
{
    public class USSequencer : MonoBehaviour
    {
        public delegate void PlaybackDelegate(USSequencer sequencer);

        public event PlaybackDelegate PlaybackStarted;
        public event PlaybackDelegate PlaybackStopped;
        public event PlaybackDelegate PlaybackFinished;

        [SerializeField] private float duration = 10f;
        [SerializeField] private bool isLopping;
        public float PlaybackRate = 1f;
        public bool UpdateOnFixedUpdate;

        private float runningTime;
        private int resets;
        private bool paused;

        public float Duration { get { return duration; } set { duration = value; } }
        public bool IsLopping { get { return isLopping; } set { isLopping = value; } }
        public bool IsPlaying { get; private set; }
        public USTimelineContainer[] TimelineContainers { get { return GetComponentsInChildren<USTimelineContainer>(true); } }

        public float RunningTime
        {
            get { return runningTime; }
            set { SetPlaybackTime(value); }
        }

        private USEventBase[] Events()
        {
            USEventBase[] all = GetComponentsInChildren<USEventBase>(true);
            Array.Sort(all, (a, b) => a.FireTime.CompareTo(b.FireTime));
            return all;
        }

        public void Play()
        {
            if (IsPlaying) return;
            if (runningTime >= duration) ResetEvents(false);
            bool fresh = !paused;
            IsPlaying = true;
            paused = false;
            if (fresh)
            {
                if (PlaybackStarted != null) PlaybackStarted(this);
            }
            else
            {
                foreach (USEventBase e in Events())
                    if (e.fired && !e.ended) e.ResumeEvent();
            }
        }

        public void Pause()
        {
            if (!IsPlaying) return;
            IsPlaying = false;
            paused = true;
            foreach (USEventBase e in Events())
                if (e.fired && !e.ended) e.PauseEvent();
        }

        public void Stop()
        {
            ResetEvents(true);
            IsPlaying = false;
            paused = false;
            if (PlaybackStopped != null) PlaybackStopped(this);
        }

        // Moves the running time: going back undoes the events that fired after the new time, going forward fires
        // the events up to it.
        public void SetPlaybackTime(float time)
        {
            time = Mathf.Clamp(time, 0f, duration);
            if (time < runningTime)
            {
                USEventBase[] events = Events();
                for (int i = events.Length - 1; i >= 0; i--)
                {
                    USEventBase e = events[i];
                    if (e.fired && e.FireTime > time)
                    {
                        e.UndoEvent();
                        e.fired = e.ended = false;
                    }
                    else if (e.ended && e.Duration > 0f && e.FireTime + e.Duration > time)
                    {
                        e.ended = false;
                    }
                }
            }
            runningTime = time;
            Advance();
        }

        public void SkipTimelineTo(float time) { SetPlaybackTime(time); }

        // Advances the running time by deltaTime; reaching the duration ends the sequence.
        public void UpdateSequencer(float deltaTime)
        {
            int mark = resets;
            runningTime = Mathf.Min(duration, runningTime + Mathf.Max(0f, deltaTime));
            if (!Advance() || mark != resets) return;
            if (runningTime < duration || !IsPlaying) return;
            if (isLopping)
            {
                ResetEvents(true);
                return;
            }
            IsPlaying = false;
            if (PlaybackFinished != null) PlaybackFinished(this);
        }

        // Fires, processes and ends the events at the running time; false when the sequence was stopped or reset
        // by one of them.
        private bool Advance()
        {
            int mark = resets;
            foreach (USEventBase e in Events())
            {
                if (e.ended) continue;
                if (!e.fired)
                {
                    if (e.FireTime > runningTime) break;
                    e.fired = true;
                    e.FireEvent();
                    if (mark != resets) return false;
                }
                if (e.Duration <= 0f)
                {
                    e.ended = true;
                    continue;
                }
                float local = runningTime - e.FireTime;
                e.ProcessEvent(Mathf.Min(local, e.Duration));
                if (mark != resets) return false;
                if (local >= e.Duration)
                {
                    e.ended = true;
                    e.EndEvent();
                    if (mark != resets) return false;
                }
            }
            return true;
        }

        private void ResetEvents(bool stopEvents)
        {
            resets++;
            USEventBase[] events = Events();
            for (int i = events.Length - 1; i >= 0; i--)
            {
                if (stopEvents && events[i].fired) events[i].StopEvent();
                events[i].fired = events[i].ended = false;
            }
            runningTime = 0f;
        }

        void Update()
        {
            if (IsPlaying) UpdateSequencer(Time.deltaTime * PlaybackRate);
        }
    }

    // Groups the timelines that act on one object (its AffectedObject).
    public class USTimelineContainer : MonoBehaviour
    {
        public Transform AffectedObject;
    }

    public abstract class USEventBase : MonoBehaviour
    {
        public float FireTime;
        public float Duration = -1f;
        internal bool fired, ended;

        // The object of the timeline container this event sits in.
        public GameObject AffectedObject
        {
            get
            {
                USTimelineContainer c = GetComponentInParent<USTimelineContainer>();
                return c != null && c.AffectedObject != null ? c.AffectedObject.gameObject : null;
            }
        }

        public USSequencer Sequence { get { return GetComponentInParent<USSequencer>(); } }

        public abstract void FireEvent();
        public abstract void ProcessEvent(float runningTime);
        public virtual void EndEvent() { }
        public virtual void StopEvent() { }
        public virtual void UndoEvent() { }
        public virtual void PauseEvent() { }
        public virtual void ResumeEvent() { }
    }
}
