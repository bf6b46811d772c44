// Stand-in for PlayMaker's components and helpers: the PlayMakerFSM component (global namespace) that runs one Fsm
// on the engine's frame loop, PlayMakerGlobals (global variables), the PlayMakerUtils add-on (set/get variables by
// name), FsmTemplate (a saved FSM), and HutongGames.PlayMaker.ActionHelpers.
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    private Fsm fsm;

    public Fsm Fsm { get { return fsm ?? (fsm = new Fsm(this)); } }
    public string FsmName { get { return Fsm.Name; } set { Fsm.Name = value; } }
    public FsmVariables FsmVariables { get { return Fsm.Variables; } }
    public string ActiveStateName { get { return Fsm.ActiveStateName; } }

    public void SendEvent(string eventName)
    {
        Fsm.Start();
        Fsm.Event(eventName);
    }

    public void SetState(string stateName) { Fsm.SetState(stateName); }

    // As in PlayMaker, an FSM that is enabled again starts over from its start state.
    void OnEnable()
    {
        if (Fsm.Started) Fsm.Restart();
    }

    void Start() { Fsm.Start(); }

    void Update() { Fsm.Update(); }

    void LateUpdate() { Fsm.LateUpdate(); }
}

public class PlayMakerGlobals
{
    private static PlayMakerGlobals instance;
    private readonly FsmVariables variables = new FsmVariables();

    public static PlayMakerGlobals Instance { get { return instance ?? (instance = new PlayMakerGlobals()); } }
    public FsmVariables Variables { get { return variables; } }
}

public static class PlayMakerUtils
{
    public static bool SetVariable(PlayMakerFSM fsm, string name, object value)
    {
        if (fsm == null || string.IsNullOrEmpty(name)) return false;
        fsm.FsmVariables.Set(name, value);
        return true;
    }

    public static bool GetVariable<T>(PlayMakerFSM fsm, string name, out T value)
    {
        value = default(T);
        NamedVariable v = fsm == null ? null : fsm.FsmVariables.GetVariable(name);
        if (v == null || !(v.RawValue is T)) return false;
        value = (T)v.RawValue;
        return true;
    }

    public static bool SetGlobalVariable(string name, object value)
    {
        if (string.IsNullOrEmpty(name)) return false;
        PlayMakerGlobals.Instance.Variables.Set(name, value);
        return true;
    }
}

// A saved FSM that components can share.
public class FsmTemplate : ScriptableObject
{
    public Fsm fsm = new Fsm();
}

namespace HutongGames.PlayMaker
{
    public static class ActionHelpers
    {
        private static Texture2D white;

        public static Texture2D WhiteTexture
        {
            get
            {
                if (white == null)
                {
                    white = new Texture2D(1, 1);
                    white.SetPixel(0, 0, Color.white);
                    white.Apply();
                }
                return white;
            }
        }
    }
}
