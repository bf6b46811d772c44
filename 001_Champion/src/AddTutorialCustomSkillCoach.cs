using UnityEngine;

public class AddTutorialCustomSkillCoach : MonoBehaviour 
{
	// Use this for initialization
	public void Awake () 
	{
		// Registers this component with the out-game tutorial manager in Awake, so the manager can
		// reach it before any Start runs.
		MonoSingleton<OutGameTutorialManager>.instance._custom02_0 = this;
	}
}
