/*
 * On entry hands the achievement id, the reward-popup flag and the names of the success and
 * failure events to TutorialUI.DoAchievementComplete.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Tutorial Extension")]
	[Tooltip("특정 업적을 완료시킨다. Menual전용(Auto는 자동 Fail시키도록 한다).")]
	public class ForceAchievementComplete : FsmStateAction
	{
		[RequiredField]
		[Tooltip("완료할 업적의 ID.")]
		public FsmInt achievementID;

		[RequiredField]
		[Tooltip("보상이 있으면 팝업연출을 보여줄지 결정한다. 보상이 없으면 자동으로 연출안함.")]
		public FsmBool showRewardPopup;

		/// <summary>
		/// Events are named by string rather than as FsmEvent; the action does not finish itself.
		/// </summary>
		[Tooltip("업적완료 성공시 호출될 이벤트 이름.")]
		public FsmString finishEvent;

		[Tooltip("업적완료 실패시 호출될 이벤트 이름.")]
		public FsmString failureEvent;

		public override void OnEnter()
		{
			TutorialUI.instance.DoAchievementComplete(achievementID.Value, showRewardPopup.Value, finishEvent.Value, failureEvent.Value);
		}
	}
}
