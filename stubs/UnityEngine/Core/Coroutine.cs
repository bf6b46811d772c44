// Stands in for the engine's coroutine handle and yield instructions (WaitForSeconds, WaitUntil, ...) and for
// AsyncOperation/ResourceRequest; EngineLoop decides when a coroutine waiting on each of them resumes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal float waitUntil;
        internal bool done, waitEof;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    // a yield instruction that keeps a coroutine waiting while keepWaiting is true (checked once a frame)
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    // an engine job that ends on a later frame; a coroutine yielding it resumes once isDone
    public class AsyncOperation : YieldInstruction
    {
        bool isDoneFlag;
        public bool isDone { get { return isDoneFlag; } }
        public float progress { get; internal set; }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; }
        Action<AsyncOperation> onCompleted;
        // a handler added after the end runs at once, so no caller misses it
        public event Action<AsyncOperation> completed
        {
            add { if (isDoneFlag) value(this); else onCompleted += value; }
            remove { onCompleted -= value; }
        }
        public AsyncOperation() { allowSceneActivation = true; }
        internal void Finish()
        {
            if (isDoneFlag) return;
            progress = 1f; isDoneFlag = true;
            if (onCompleted != null) onCompleted(this);
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;
        public Object asset { get { return loaded; } }
    }
}
