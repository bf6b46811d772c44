/*
 * Pauses the game and turns off character control input only while the intro tutorial is in use,
 * then finishes in every case.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Tutorial Extension")]
	[Tooltip("게임을 일시정시 시킵니다.")]
	public class GamePause : FsmStateAction
	{
		public override void OnEnter()
		{
			if (GameManager.available == true
				&& IntroTutorialManager.instance.use)
			{
				GameManager.instance.Pause();
				InputManager.instance.IsCharControlInputActivation = false;
			}

			Finish();
		}
	}
}
