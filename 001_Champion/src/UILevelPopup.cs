/*
 * Displays the intent's "CONTENTS" and "LEVEL" strings in two labels; a missing key or a null
 * intent leaves that label's text unchanged.
 */
using UnityEngine;

public class UILevelPopup : UIPopupActivity
{
	[SerializeField]
	private UILabel _contents;
	[SerializeField]
	private UILabel _level;
	[SerializeField]
	private GameObject _btnOK;

	public override void OnCreate(Intent it)
	{
		if(it != null)
		{
			if(it.Contains("CONTENTS"))
				_contents.text = (string)it["CONTENTS"];
			if(it.Contains("LEVEL"))
				_level.text = (string)it["LEVEL"];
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
	}
}
