/*
 * On entry calls ProcRecovery on the player or enemy with its maxHP for both arguments.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Tutorial Extension")]
	[Tooltip("캐릭터의 DP를 가득 채워 줍니다.")]
	public class FullDP : FsmStateAction
	{
		[RequiredField]
		[Tooltip("추가할 캐릭터 타입")]
		public CharacterType attackerType;

		public override void OnEnter()
		{
			// Any type other than Player or Enemy does nothing, and the action never finishes
			// itself.
			switch (attackerType)
			{
				case CharacterType.Player:
					{
						GameManager.player.ProcRecovery(GameManager.player.maxHP, GameManager.player.maxHP);
					}
					break;
				case CharacterType.Enemy:
					{
						GameManager.enemy.ProcRecovery(GameManager.enemy.maxHP, GameManager.enemy.maxHP);
					}
					break;
			}
		}
	}
}
