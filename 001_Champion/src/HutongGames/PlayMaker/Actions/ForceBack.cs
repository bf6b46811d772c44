/*
 * On entry switches to gameModeType through GameManager.ChangeGameMode.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Tutorial Extension")]
	[Tooltip("특정 모드로 강제 이동시킵니다.")]
	public class ForceBack : FsmStateAction
	{
		[RequiredField]
		public GameType gameModeType;
		

		public override void OnEnter()
		{
			GameManager.instance.ChangeGameMode(gameModeType);
		}
	}
}
