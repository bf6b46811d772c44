/*
 * Marks tutorialID complete in TutorialManager, passing null as the second argument, then finishes
 * immediately.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Tutorial Extension")]
	[Tooltip("특정 업적을 완료시킨다. Menual전용(Auto는 자동 Fail시키도록 한다).")]
	public class ForceTutorialComplete : FsmStateAction
	{
		[Tooltip("완료할 튜토리얼의 ID.")]
		public Evdebex.Tutorial.TutorialID tutorialID;

		public override void OnEnter()
		{
			TutorialManager.instance.TutorialStatComplete(tutorialID, null);
			Finish();
		}
	}
}
