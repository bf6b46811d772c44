/*
 * Tutorial action that records whether the latest attack result of the chosen side matched
 * attackResultType, ORing the outcome into isSuccessed. OnEnter registers it for
 * ChangeAttackResult events and OnExit detaches it, so OnChangeAttackResult only runs while the
 * state is active. Each event picks the player or enemy, takes its current or previous attack, and
 * filters by attack type before comparing the result.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Tutorial Extension")]
	[Tooltip("마지막 단일 공격정보를 체크한다.")]
	public class CheckSingleAttackResult : FsmStateAction, IChangeAttackResultEvent
	{

		#region PlayMaker

		[RequiredField]
		[Tooltip("체크해야할 캐릭터 타입")]
		public CharacterType characterType;

		[RequiredField]
		[Tooltip("체크해야할 공격타입")]
		public AttackType attackType;

		[RequiredField]
		[Tooltip("공격결과 체크")]
		public AttackResultType attackResultType;

		[Tooltip("성공/실패 여부를 저장한다.")]
		public FsmBool isSuccessed;

		#endregion PlayMaker

		#region Overrides Method
		public override void OnEnter()
		{
			base.OnEnter();
			MonoSingleton<EventDelegateManager>.instance.AddListener(EventExecuteID.ChangeAttackResult, this);
		}

		public override void OnExit()
		{
			base.OnExit();
			MonoSingleton<EventDelegateManager>.instance.DetachListener(EventExecuteID.ChangeAttackResult, this);
		}
		#endregion Overrides Method

		#region Event Delegate Method

		public void OnChangeAttackResult(bool isPlayer)
		{
			if (!Application.isPlaying)
				return;

			// Invalid checks both sides, as in AttackResultBoolTest.
			if (characterType != CharacterType.Invalid && isPlayer != (characterType == CharacterType.Player))
				return;

			bool bAttackTypeAllOfAttack = false;
			Character charObject = isPlayer == true ? GameManager.player : GameManager.enemy;
			// Uses curAttack when set and otherwise prevAttack, so attr is null only when both are
			// null.
			AttackAttribute attr = charObject.curAttack != null ? charObject.curAttack : charObject.prevAttack;
			if (attackType != AttackType.Invalid)
			{
				if (attr != null && attackType == attr.type)
				{
					bAttackTypeAllOfAttack = true;
				}
			}

			// AttackType.Invalid matches any attack, even when attr is null.
			if (attackType == AttackType.Invalid || bAttackTypeAllOfAttack)
			{
				// Or-assignment: once a match sets the bool true, a later mismatch in the same
				// state leaves it true.
				isSuccessed.Value |= attackResultType == charObject.lastAttackResult.type;
			}
		}
		#endregion Event Delegate Method
	}
}
