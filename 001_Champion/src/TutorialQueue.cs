using UnityEngine;

/// <summary>
/// The root of a tutorial prefab (loaded by TutorialManager by its name): the tutorial's steps are
/// the FSMs on it and its children, which it passes events and variables to.
/// </summary>
public class TutorialQueue : MonoBehaviour
{
	public void SendEvent(string eventName)
	{
		foreach (PlayMakerFSM fsm in GetComponentsInChildren<PlayMakerFSM>(true))
			fsm.SendEvent(eventName);
	}

	public void SetVariable(string variableName, object value)
	{
		foreach (PlayMakerFSM fsm in GetComponentsInChildren<PlayMakerFSM>(true))
			PlayMakerUtils.SetVariable(fsm, variableName, value);
	}
}
