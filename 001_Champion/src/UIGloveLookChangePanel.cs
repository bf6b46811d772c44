/*
 * Panel activity whose entry step only defers to the base class.
 */
using UnityEngine;

using TelteRex;


using Firebase.Analytics;

using Evdebex.Xml;
using Evdebex.StringTable;
using Evdebex.GameItem;
using Evdebex.Common;



public class UIGloveLookChangePanel : UIPanelActivity
{
	public override void OnEnter()
	{
		base.OnEnter();
	}
}
