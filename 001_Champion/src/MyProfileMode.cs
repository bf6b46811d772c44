/*
 * Marked obsolete; it only passes its game type to the base mode.
 */
using System;
using UnityEngine;
using Evdebex.UserData;

[Obsolete("사용하지 않습니다.")]
public class MyProfileMode : GameMode
{
	public MyProfileMode() : base(GameType.ProfileMode_Mine)
	{
	}
}
