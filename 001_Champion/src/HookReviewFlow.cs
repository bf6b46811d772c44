using UnityEngine;
using HutongGames.PlayMaker;
using Evdebex.StringTable;

public class HookReviewFlow : TutorialBase
{
	/// <summary>
	/// 현재 공격 횟수.
	/// </summary>
	/// <param name="count"></param>
	public void OnCurrentHookCount( int count )
	{
	    // The mission target is fixed at 2 hooks.
	    MonoSingleton<IntroTutorialManager>.instance.ProgressMission( count, 2 );
	}
}
