using UnityEngine;

/// <summary>
/// The layer behind the custom places, where the out-game tutorial's dimmed background is attached;
/// UICommonMenu calls Init to hand it to OutGameTutorialManager.
/// </summary>
public class AddTutorialCustomUIBack : MonoBehaviour
{
	public void Init()
	{
		MonoSingleton<OutGameTutorialManager>.instance._custom01_Back = this;
	}
}
