/*
 * On entry turns character control input on or off. Turning it off also clears the player's queued
 * commands.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Tutorial Extension")]
	[Tooltip("플레이어의 특정 커맨드 입력 제한여부를 판단한다.")]
	public class InputActivation : FsmStateAction
	{
		#region PlayMaker
		[RequiredField]
		[Tooltip("제한 여부")]
		public FsmBool isActive;
		#endregion

		#region Unity Method
		public override void OnEnter()
		{
			InputManager.instance.IsCharControlInputActivation = isActive.Value;
			if (!isActive.Value && GameManager.player != null)
			{
				GameManager.player.ClearQueuedCommands();
			}
		}
		#endregion Unity Method
	}
}
