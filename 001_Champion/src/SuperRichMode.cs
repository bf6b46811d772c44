/*
 * Game mode whose overrides only call the base; entering runs base.OnEnterMode and then
 * Initialization.
 */
using UnityEngine;

using Champion.SceneManagement;
using Evdebex.GameItem;
using Evdebex.SuperRich;
using JaltaVan;

/// <summary>
/// Super rich mode.
/// </summary>
public class SuperRichMode : GameMode 
{
	/// <summary>
	/// Static, so it is shared by all instances and kept across mode changes.
	/// </summary>
	public static long memberIdx;

    public SuperRichMode() : base(GameType.SuperRichMode) { }

	public override void PreProcessor()
    {
        base.PreProcessor();
    }

	/// <summary>
	/// 화이팅 연출.
	/// </summary>
    public override void Initialization()
    {
        base.Initialization();
    }

    public override void OnEnterMode()
    {
        base.OnEnterMode();
        Initialization();
    }

    public override void OnLeaveMode()
    {        
        base.OnLeaveMode();
    }
}
