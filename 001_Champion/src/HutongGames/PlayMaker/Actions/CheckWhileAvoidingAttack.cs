/*
 * Each frame, sends successEvent and finishes once the chosen character reports
 * isWhileAvoidingAttack.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Tutorial Extension")]
	[Tooltip("특정 캐릭터가 회피 후, 공격시도를 했는지 체크한다.")]
	public class CheckWhileAvoidingAttack : FsmStateAction
	{
		#region PlayMaker
		[RequiredField]
		[Tooltip("성공했을때 호출될 이벤트")]
		public FsmEvent successEvent;

		[RequiredField]
		[Tooltip("체크해야할 캐릭터 타입")]
		public CharacterType characterType;
		#endregion

		#region Unity Method
		public override void OnUpdate()
		{
			if (!Application.isPlaying)
				return;

			// Any other character type, such as Invalid, never matches, so the action keeps
			// polling.
			if (characterType == CharacterType.Player && GameManager.player.isWhileAvoidingAttack)
			{
				Fsm.Event(successEvent);
				Finish();
			}
			else if (characterType == CharacterType.Enemy && GameManager.enemy.isWhileAvoidingAttack)
			{
				Fsm.Event(successEvent);
				Finish();
			}
		}
		#endregion Unity Method
	}
}
