/*
 * Finishes when the player's last command equals commandID, without sending any success event.
 * When failureUse is set, it also finishes after the failureEvent scheduled in OnEnter has been
 * sent. Success therefore shows only through the action finishing.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Tutorial Extension")]
	[Tooltip("플레이어의 특정 커맨드 입력 체크에 사용된다.")]
	public class NewInputCheck : FsmStateAction
	{
		#region PlayMaker
		[Tooltip("Where to send the event.")]
		public FsmEventTarget eventTarget;

		public CommandID commandID;

		[Tooltip("특정 커맨드 입력 실패 여부를 체크할 것인지 판단한다.")]
		public FsmBool failureUse;

		[Tooltip("특정 커맨드를 입력이 실패했을 때 호출되는 이벤트")]
		public FsmEvent failureEvent;

		[HasFloatSlider(0f, 20f)]
		[Tooltip("특정 커맨드를 몇초동안 입력하지 못했을 시 실패 이벤트 발생")]
		public FsmFloat failureTimeOutDelay;

		[Tooltip("Repeat every frame. Rarely needed.")]
		public bool everyFrame;
		#endregion

		#region Variable
		/// <summary>
		/// The handle from Fsm.DelayedEvent for the failure timeout, checked with WasSent.
		/// </summary>
		DelayedEvent delayedEvent;
		#endregion Variable

		#region Overrides Method
		public override void Reset()
		{
			commandID = CommandID.Invalid;
			failureUse = null;
			failureEvent = null;
			failureTimeOutDelay = null;
			everyFrame = false;
		}

		public override void OnEnter()
		{
			if (failureUse.Value)
			{
				//현재 실패 이벤트가 체크중일 때로 판단한다.
				delayedEvent = Fsm.DelayedEvent(eventTarget, failureEvent, failureTimeOutDelay.Value);
			}
		}

		/// <summary>
		/// Sets TutorialManager.isCheckingInput only when the manager exists.
		/// </summary>
		void SetChecking(bool isChecking)
		{
			if (TutorialManager.available)
			{
				TutorialManager.instance.isCheckingInput = isChecking;
			}
		}

		public override void OnUpdate()
		{
			if (GameManager.player != null)
			{
				//지정된 커맨드가 입력되었는지 체크
				if (GameManager.player.lastCommand == commandID)
				{
					// A match only calls Finish, so whatever follows must come from the state
					// finishing.
					Finish();
				}
				//지정된 시간동안 커맨드를 입력하지 않았다면 실패이벤트 실행
				else if (!everyFrame && failureUse.Value)
				{
					if (DelayedEvent.WasSent(delayedEvent))
					{
						Finish();
					}
				}
			}
		}
		#endregion Overrides Method
	}
}
