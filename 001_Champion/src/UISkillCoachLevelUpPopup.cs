/*
 * Shows one integer from the intent; OK also triggers the game manager's back-button handling
 * after the base OK.
 */
using UnityEngine;

using Champion.UI;

using Evdebex;


public class UISkillCoachLevelUpPopup : UIPopupActivity
{
	[SerializeField] private UILabelHelper _value;

	public override void OnCreate(Intent it)
	{
		// A null intent or a missing VALUE key leaves the label untouched.
		if (it != null && it.Contains("VALUE"))
		{
			int value = (int)it["VALUE"];
			_value.DoRefresh(value);
		}
	}

	public override void OnClose()
	{
	}

	public override void OnUpdate()
	{
		
	}

	public override void OnOK()
	{
		base.OnOK();
		MonoSingleton<GameManager>.instance.OnBackButton();
	}
}
