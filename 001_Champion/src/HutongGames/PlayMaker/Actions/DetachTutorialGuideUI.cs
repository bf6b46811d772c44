/*
 * A PlayMaker action that, when its state is entered, asks IntroTutorialManager to destroy the
 * attached guide image, and does nothing when no manager instance exists.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
 
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Tutorial Extension")]
	[Tooltip("튜토리얼 UI 타겟어 붙였던 UI를 제거 합니다.")]
	public class DetachTutorialGuideUI : FsmStateAction
	{
		public override void OnEnter()
		{
			if( null != MonoSingleton<IntroTutorialManager>.instance)
			{
				MonoSingleton<IntroTutorialManager>.instance.DetachGuideUI();
			}
		}
	}
}
