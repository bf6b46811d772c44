/*
 * Polls each frame until the chosen character's last command equals commandID and, when
 * attackState is set, its attack state also matches; it then sends successEvent and finishes.
 * OnEnter clears lastCommand, so a command issued before the state began cannot pass the check.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Tutorial Extension")]
	[Tooltip("특정 캐릭터의 단일 커맨드 상태를 체크합니다.")]
	public class CheckSingleCommandState : FsmStateAction
	{
		#region PlayMaker
		[Tooltip("성공했을때 호출될 이벤트")]
		public FsmEvent successEvent;

		[RequiredField]
		[Tooltip("체크해야할 캐릭터 타입")]
		public CharacterType characterType;

		[RequiredField]
		[Tooltip("체크할 커맨드 타입")]
		public CommandID commandID;

		[RequiredField]
		[Tooltip("체크할 공격 타입")]
		public AttackState attackState;
		#endregion

		/// <summary>
		/// With attackState Invalid, only the command is compared.
		/// </summary>
		public override void Reset()
		{
			attackState = AttackState.Invalid;
		}

		#region Unity Method
		public override void OnEnter()
		{
			Character character = characterType == CharacterType.Player ? GameManager.player : GameManager.enemy;
			if (character != null)
			{
				character.lastCommand = CommandID.Invalid;
			}
		}

		public override void OnUpdate()
		{
			if (!Application.isPlaying)
				return;

			// An Invalid character type finishes at once without sending successEvent.
			if (characterType == CharacterType.Invalid)
			{
				Finish();
				return;
			}

			Character character = characterType == CharacterType.Player ? GameManager.player : GameManager.enemy;
			if (character != null)
			{
				// If commandID is Invalid, bClear stays false and the action never succeeds.
				bool bClear = false;

				//커맨드가 셋팅된경우
				if (commandID != CommandID.Invalid)
				{
					//마지막 커맨드가 설정된 커맨드와 같은지
					if (character.lastCommand == commandID)
					{
						bClear = true;
					}
				}

				//공격상태가 셋팅 된경우
				if (bClear && attackState != AttackState.Invalid)
				{
					//공격상태가 설정된 공격상태와 같은지
					if (character.attackState != attackState)
					{
						bClear = false;
					}
				}

				if (bClear)
				{
					Fsm.Event(successEvent);
					Finish();
				}
			}
		}
		#endregion
	}
}
