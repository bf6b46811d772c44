/*
 * Base behaviour for parts of an effect: each gets the effect's target, plays and stops with it,
 * and reports when its preload is done.
 */
using UnityEngine;
using Champion;

public class EffectElement : MonoBehaviour, IPreload
{
	public virtual void Init( GameObject target) {}
	public virtual bool isDone { get; protected set; }
	public virtual void Preload ( PreloadData data )
	{
		this.isDone = true;
	}
	/// <summary>
	/// Outside gameplay, a direction parsed from the current animation name replaces curSide when
	/// it is valid.
	/// </summary>
	public virtual SideType GetCurrentSide( Character target )
	{
		SideType resideType = target.curSide;
		if( !GameManager.playing )
		{
			SideType stateDir = GameManager.ParseDirectionFromTypeName(target.curAnimName);
			if( stateDir != SideType.Invalid )
				resideType = stateDir;
		}
		return resideType;
	}
	public virtual void Play(){}
	public virtual void Stop(){}
}
