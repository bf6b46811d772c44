// Stand-in for PlayMaker's state machine core (namespace HutongGames.PlayMaker): Fsm, FsmState, FsmStateAction,
// FsmEvent, FsmEventTarget and DelayedEvent. No editor data exists, so states, their actions and transitions are
// added by code (Fsm.AddState, FsmState.AddAction/AddTransition, Fsm.AddGlobalTransition). Entering a state calls
// OnEnter on each action; unfinished actions get OnUpdate/OnLateUpdate each frame; when every action has called
// Finish() the FSM sends "FINISHED"; an event moves along the active state's (or a global) transition.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public class FsmEvent
    {
        private static readonly Dictionary<string, FsmEvent> all = new Dictionary<string, FsmEvent>();

        public string Name { get; private set; }

        public FsmEvent(string name) { Name = name; }

        public static FsmEvent Finished { get { return GetFsmEvent("FINISHED"); } }

        public static FsmEvent GetFsmEvent(string name)
        {
            FsmEvent e;
            if (!all.TryGetValue(name, out e)) all[name] = e = new FsmEvent(name);
            return e;
        }
    }

    // Where an event goes; the stand-in always sends to the FSM that made it.
    public class FsmEventTarget { }

    public class DelayedEvent
    {
        internal FsmEvent fsmEvent;
        internal float timeLeft;
        internal bool sent;

        public static bool WasSent(DelayedEvent delayedEvent) { return delayedEvent != null && delayedEvent.sent; }
    }

    public class FsmState
    {
        internal readonly List<FsmStateAction> actions = new List<FsmStateAction>();
        internal readonly Dictionary<string, string> transitions = new Dictionary<string, string>();

        public string Name { get; private set; }
        public Fsm Fsm { get; private set; }
        public FsmStateAction[] Actions { get { return actions.ToArray(); } }

        internal FsmState(Fsm fsm, string name) { Fsm = fsm; Name = name; }

        // Adds an action; an Fsm variable field left null becomes an empty ("None") variable, as the editor would.
        public FsmState AddAction(FsmStateAction action)
        {
            // PlayMaker's editor calls Reset on an action when it is added, but this method never
            // calls it, so defaults that an action sets in Reset are not applied here; only null
            // variable fields get filled.
            foreach (FieldInfo f in action.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (typeof(NamedVariable).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract && f.GetValue(action) == null)
                {
                    NamedVariable v = (NamedVariable)Activator.CreateInstance(f.FieldType);
                    v.UseVariable = true;
                    f.SetValue(action, v);
                }
            }
            action.Fsm = Fsm;
            action.State = this;
            actions.Add(action);
            return this;
        }

        public FsmState AddTransition(string eventName, string toState)
        {
            transitions[eventName] = toState;
            return this;
        }
    }

    public abstract class FsmStateAction
    {
        public Fsm Fsm { get; internal set; }
        public FsmState State { get; internal set; }
        public GameObject Owner { get { return Fsm == null ? null : Fsm.GameObject; } }
        public bool Finished { get; internal set; }
        public bool Enabled = true;

        public void Finish() { Finished = true; }

        public virtual void Reset() { }
        public virtual void OnEnter() { }
        public virtual void OnUpdate() { }
        public virtual void OnLateUpdate() { }
        public virtual void OnExit() { }
    }

    public class Fsm
    {
        private const int MaxLoops = 1000;
        private readonly Dictionary<string, FsmState> states = new Dictionary<string, FsmState>();
        private readonly Dictionary<string, string> globalTransitions = new Dictionary<string, string>();
        private readonly List<DelayedEvent> delayed = new List<DelayedEvent>();
        private int changes, depth;

        public string Name = "FSM";
        public string StartState;
        public PlayMakerFSM Owner { get; private set; }
        public GameObject GameObject { get { return Owner == null ? null : Owner.gameObject; } }
        public FsmVariables Variables { get; private set; }
        public FsmState ActiveState { get; private set; }
        public FsmState PreviousActiveState { get; private set; }
        public string ActiveStateName { get { return ActiveState == null ? "" : ActiveState.Name; } }
        public bool Started { get; private set; }

        public Fsm() { Variables = new FsmVariables(); }

        internal Fsm(PlayMakerFSM owner) : this() { Owner = owner; }

        // Adds a state; the first one added is the start state unless StartState is set.
        public FsmState AddState(string name)
        {
            FsmState s = new FsmState(this, name);
            states[name] = s;
            if (StartState == null) StartState = name;
            return s;
        }

        public FsmState GetState(string name)
        {
            FsmState s;
            return name != null && states.TryGetValue(name, out s) ? s : null;
        }

        public void AddGlobalTransition(string eventName, string toState) { globalTransitions[eventName] = toState; }

        public void Start()
        {
            if (Started) return;
            Started = true;
            FsmState s = GetState(StartState);
            if (s != null) EnterState(s);
        }

        // Leaves the active state and starts again from the start state.
        public void Restart()
        {
            if (ActiveState != null) ExitState();
            ActiveState = null;
            Started = false;
            Start();
        }

        public void Event(string eventName)
        {
            if (!string.IsNullOrEmpty(eventName)) Event(FsmEvent.GetFsmEvent(eventName));
        }

        public void Event(FsmEvent fsmEvent)
        {
            if (fsmEvent == null || ActiveState == null) return;
            string to;
            if (!ActiveState.transitions.TryGetValue(fsmEvent.Name, out to) && !globalTransitions.TryGetValue(fsmEvent.Name, out to)) return;
            SetState(to);
        }

        public void SetState(string stateName)
        {
            FsmState target = GetState(stateName);
            if (target == null) return;
            if (depth >= MaxLoops)
            {
                Debug.LogError("PlayMaker: loop of more than " + MaxLoops + " state changes in " + Name + ", stopped");
                return;
            }
            depth++;
            try
            {
                if (ActiveState != null) ExitState();
                EnterState(target);
            }
            finally { depth--; }
        }

        public DelayedEvent DelayedEvent(FsmEventTarget eventTarget, FsmEvent fsmEvent, float delay)
        {
            DelayedEvent d = new DelayedEvent { fsmEvent = fsmEvent, timeLeft = delay };
            delayed.Add(d);
            return d;
        }

        private void ExitState()
        {
            FsmState s = ActiveState;
            delayed.Clear();
            foreach (FsmStateAction a in s.actions.ToArray())
                if (a.Enabled) a.OnExit();
            PreviousActiveState = s;
        }

        private void EnterState(FsmState s)
        {
            ActiveState = s;
            int mark = ++changes;
            foreach (FsmStateAction a in s.actions) a.Finished = false;
            foreach (FsmStateAction a in s.actions.ToArray())
            {
                if (!a.Enabled) continue;
                a.OnEnter();
                if (changes != mark) return;
            }
            CheckFinished(mark);
        }

        private void CheckFinished(int mark)
        {
            foreach (FsmStateAction a in ActiveState.actions)
                if (a.Enabled && !a.Finished) return;
            if (changes == mark) Event(FsmEvent.Finished);
        }

        // One frame: sends the delayed events that are due, then updates the unfinished actions.
        public void Update()
        {
            if (ActiveState == null) return;
            int mark = changes;
            foreach (DelayedEvent d in delayed.ToArray())
            {
                d.timeLeft -= Time.deltaTime;
                if (d.timeLeft > 0f || d.sent) continue;
                d.sent = true;
                delayed.Remove(d);
                Event(d.fsmEvent);
                if (changes != mark) return;
            }
            foreach (FsmStateAction a in ActiveState.actions.ToArray())
            {
                if (!a.Enabled || a.Finished) continue;
                a.OnUpdate();
                if (changes != mark) return;
            }
            CheckFinished(mark);
        }

        public void LateUpdate()
        {
            if (ActiveState == null) return;
            int mark = changes;
            foreach (FsmStateAction a in ActiveState.actions.ToArray())
            {
                if (!a.Enabled || a.Finished) continue;
                a.OnLateUpdate();
                if (changes != mark) return;
            }
        }
    }
}
