/*
 * Registers this object's BoxCollider, if it has one, with IntroTutorialManager so round panel
 * buttons can be toggled together.
 */
using UnityEngine;

public class AddTutorialUIButton : MonoBehaviour 
{
	private void Awake()
	{
		BoxCollider b = this.GetComponent<BoxCollider>();
		if (null != b)
		{
			MonoSingleton<IntroTutorialManager>.instance.AddTutorialRoundPanelButton(b);	
		}
	}	
}
