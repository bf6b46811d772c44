/*
 * Polls each frame and sends finishEvent while the chosen character is raging, can use the mega
 * punch, is not groggy and the round is in Rounding. The round state is captured on entry. If the
 * state began at RoundEnd, pooled round effects are despawned before the event is sent.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Tutorial Extension")]
	[Tooltip("현재 메가펀치를 사용가능한 상태인지를 체크")]
	public class CheckUsableMegaPunch : FsmStateAction
	{
		#region PlayMaker
		[RequiredField]
		[Tooltip("검사할 캐릭터 타입")]
		public CharacterType checkCharacterType;

		[RequiredField]
		[Tooltip("검사할 패널이 활성화되었다면 호출될 이벤트")]
		public FsmEvent finishEvent;
		#endregion

		#region Variable
		RoundState prevRoundState;
		#endregion Variable

		#region Unity Method
		public override void OnEnter()
		{
			base.OnEnter();
			prevRoundState = GameManager.instance.roundSystem.roundState;
		}

		public override void OnUpdate()
		{
			// When the game is not playing, or the character is missing, the action finishes
			// without an event.
			if (!Application.isPlaying)
			{
				Finish();
				return;
			}

			Character character = checkCharacterType == CharacterType.Player ? GameManager.player : GameManager.enemy;
			if (character == null)
			{
				Finish();
				return;
			}

			if (character.isRage
				&& character.canUseMegaPunch == true
				&& GameManager.instance.roundSystem.CheckState(RoundState.Rounding)
				&& !character.isGroggy)
			{
				if (prevRoundState == RoundState.RoundEnd)
				{
					if (PoolExtension.available)
						PoolExtension.DespawnAll(PoolExtension.PoolName.RoundEffect);
				}
				// Finish is not called here, so the event repeats each frame that the conditions
				// hold until the state changes.
				Fsm.Event(finishEvent);
			}
		}
		#endregion Unity Method
	}
}
