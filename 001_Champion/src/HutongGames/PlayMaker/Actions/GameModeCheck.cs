/*
 * On entry compares the current mode id with checkGameType, sends successEvent or failureEvent,
 * then finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Tutorial Extension")]
	[Tooltip("현재 게임모드를 체크한다.")]
	public class GameModeCheck : FsmStateAction
	{
		[RequiredField]
		public GameType checkGameType;

		[RequiredField]
		public FsmEvent successEvent;

		[RequiredField]
		public FsmEvent failureEvent;

		public override void OnEnter()
		{
			// Without a GameModeManager, no event fires and the action stays unfinished.
			if (GameModeManager.available)
			{
				if (GameModeManager.instance.curGameMode.ModeId == checkGameType)
				{
					Fsm.Event(successEvent);
				}
				else
				{
					Fsm.Event(failureEvent);
				}
				Finish();
			}
		}
	}
}
