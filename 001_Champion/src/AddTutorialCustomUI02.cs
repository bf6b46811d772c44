using UnityEngine;

/// <summary>
/// The place for the out-game tutorial's second custom flow; UICommonMenu calls Init to hand it to
/// OutGameTutorialManager.
/// </summary>
public class AddTutorialCustomUI02 : MonoBehaviour
{
	public void Init()
	{
		MonoSingleton<OutGameTutorialManager>.instance._custom02_0 = this;
	}
}
