/*
 * Checks the current game mode on entry and every frame, sending ReturnEvent whenever the mode is
 * not one of the listed fight modes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Tutorial Extension")]
	[Tooltip("인게임 모드인지 체크")]
	public class InGameCheck : FsmStateAction
	{
		[RequiredField]
		[Tooltip("인게임이 아닐경우 리턴")]
		public FsmEvent ReturnEvent;
		#region Unity Method

		public override void OnEnter()
		{
			CheckMode();
		}

		public override void OnUpdate()
		{
			CheckMode();
		}
		#endregion
		#region Method
		void CheckMode()
		{
			switch (GameModeManager.instance.curGameMode.ModeId)
			{
				// Fight modes fall through to break and send nothing, so the action keeps running
				// while in a fight.
				case GameType.ArcadeFightMode:
				case GameType.LeagueFight:
				case GameType.RevengeFightMode:
				case GameType.RankerMatchFightMode:
				case GameType.SurvivalFightMode:
				case GameType.EventFightMode:
					break;
				default:
					// A null ReturnEvent means modes outside a fight are ignored.
					if (ReturnEvent != null)
					{
						Fsm.Event(ReturnEvent);
					}
					break;
			}
		}
		#endregion 
	}
}
