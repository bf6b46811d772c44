/*
 * Result screen that handles Back itself by returning true.
 */
using Evdebex;
using UnityEngine;

public class GearResultMode : MenuMode
{
	/// <summary>
	/// MenuMode is built without an id here, so the id is assigned directly.
	/// </summary>
	public GearResultMode() { _modeId = GameType.GearResultMode; }

	public override bool Back()
	{
		return true;
	}
}
