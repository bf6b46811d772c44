/*
 * A tab activity whose panel-enter, panel-leave and close hooks do nothing.
 */
using UnityEngine;

using Evdebex.SuperRich;

public class UISuperRichTabActivity : UITabActivity
{
	public override void OnEnterPanel()
	{

	}

	public override void OnLeavePanel()
	{

	}

	public override void OnClose()
	{

	}
}
