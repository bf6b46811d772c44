/*
 * On entry copies isActive into InputManager.IsBackInputActivation; the action does not finish
 * itself.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Tutorial Extension")]
	[Tooltip("플레이어의 특정 커맨드 입력 제한여부를 판단한다.")]
	public class InputBackKeyActivation : FsmStateAction
	{
		#region PlayMaker
		[RequiredField]
		[Tooltip("제한 여부")]
		public FsmBool isActive;
		#endregion

		#region Unity Method
		public override void OnEnter()
		{
			InputManager.instance.IsBackInputActivation = isActive.Value;
		}
		#endregion Unity Method
	}
}
