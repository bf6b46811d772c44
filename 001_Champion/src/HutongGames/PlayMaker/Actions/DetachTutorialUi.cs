/*
 * A PlayMaker action that works when its state is exited, not entered. It has IntroTutorialManager
 * reset the depth of each UI position and destroy every attached tutorial object.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
 
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Tutorial Extension")]
	[Tooltip("튜토리얼 UI 타겟어 붙였던 UI를 제거 합니다.")]
	public class DetachTutorialUi : FsmStateAction
	{
		public override void OnExit()
		{
			if( null != MonoSingleton<IntroTutorialManager>.instance)
			{
				MonoSingleton<IntroTutorialManager>.instance.DetachUI();
			}
		}
	}
}
