/*
 * On Awake, passes this object's UIGearUpgradePanel component to OutGameTutorialManager, and skips
 * the call when no manager instance exists.
 */
using UnityEngine;

public class CheckOutGameTutorialGearUpgradePanel : MonoBehaviour
{
	// Use this for initialization
	void Awake ()
	{
		if (null != MonoSingleton<OutGameTutorialManager>.instance)
		{
			MonoSingleton<OutGameTutorialManager>.instance.SetGearUpgradePanel(this.gameObject.GetComponent<UIGearUpgradePanel>());
		}
	}

}
