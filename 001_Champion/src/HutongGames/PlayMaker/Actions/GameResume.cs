/*
 * Resumes the game, passing false, and finishes; character control input is not re-enabled here.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Tutorial Extension")]
	[Tooltip("게임을 다시 시작 합니다.")]
	public class GameResume : FsmStateAction
	{
		public override void OnEnter()
		{
			GameManager.instance.Resume(false);
			Finish();
		}
	}
}
