using UnityEngine;
using HutongGames.PlayMaker;
using Evdebex.StringTable;

public class JabReviewFlow : TutorialBase
{
	/// <summary>
	/// 현재 공격 횟수.
	/// </summary>
	/// <param name="jabCount"></param>
	public void OnCurrentJabCount( int jabCount )
	{
	    // The mission target is fixed at 2 jabs.
	    MonoSingleton<IntroTutorialManager>.instance.ProgressMission(jabCount, 2);
	}
}
