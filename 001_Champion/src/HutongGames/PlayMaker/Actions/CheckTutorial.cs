/*
 * On entry sends completeEvent if the tutorial id is cleared, and notCompleteEvent otherwise.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Tutorial Extension")]
	[Tooltip("특정 업적의 진행상태를 파악합니다.")]
	public class CheckTutorial : FsmStateAction
	{
		[RequiredField]
		[Tooltip("검사할 업적 보상 ID")]
		public Evdebex.Tutorial.TutorialID id;

		[Tooltip("완료되지 않은 업적")]
		public FsmEvent notCompleteEvent;

		[Tooltip("완료된 업적")]
		public FsmEvent completeEvent;

		public override void OnEnter()
		{
			if (!Application.isPlaying)
				return;
			// Without the achievement manager, neither event is sent and the action does not
			// finish.
			if (AchievementManager.available == false)
				return;

			if (TutorialManager.instance.IsTutorialClear(id))
			{	//완료된 경우
				Fsm.Event(completeEvent);
			}
			else
			{
				Fsm.Event(notCompleteEvent);
			}
		}
	}
}
