/*
 * Makes the player or the enemy issue the chosen command once on entry, passing an empty string as
 * the second argument.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Tutorial Extension")]
	[Tooltip("특정 캐릭터가 특정 커맨드를 사용하게 합니다.")]
	public class ExecuteCommand : FsmStateAction
	{
		[RequiredField]
		public CharacterType characterType;

		[RequiredField]
		public CommandID command;

		/// <summary>
		/// With both fields reset to Invalid, no character type matches in OnEnter, so nothing is
		/// issued until configured.
		/// </summary>
		public override void Reset()
		{
			characterType = CharacterType.Invalid;
			command = CommandID.Invalid;
		}

		public override void OnEnter()
		{
			if (characterType == CharacterType.Player)
			{
				GameManager.player.Command(command, string.Empty);
			}
			else if (characterType == CharacterType.Enemy)
			{
				GameManager.enemy.Command(command, string.Empty);
			}
		}
	}
}
