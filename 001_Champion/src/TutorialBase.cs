using UnityEngine;

/// <summary>
/// One step of the in-game tutorial, turned on and off by IntroTutorialManager: OnEnter runs when
/// the step's object is turned on, OnExit when it is turned off. _fsm is the step's own FSM (if any),
/// which SendEvent drives.
/// </summary>
public class TutorialBase : MonoBehaviour
{
	protected PlayMakerFSM _fsm;

	protected virtual void Awake()
	{
		_fsm = GetComponent<PlayMakerFSM>();
	}

	void OnEnable() { OnEnter(); }

	void OnDisable() { OnExit(); }

	public virtual void OnEnter() { }

	public virtual void OnExit() { }

	public void SendEvent(string eventName)
	{
		if (_fsm != null) _fsm.SendEvent(eventName);
	}
}
