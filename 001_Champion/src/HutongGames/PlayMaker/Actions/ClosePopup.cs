/*
 * On entry closes the current popup when playing and UIPopupManager is available; the action never
 * calls Finish.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Tutorial Extension")]
	[Tooltip("현재 떠있는 팝업을 강제제거 합니다.")]
	public class ClosePopup : FsmStateAction
	{
		#region Unity Method
		public override void OnEnter()
		{
			if (Application.isPlaying && UIPopupManager.available)
			{
				UIPopupManager.instance.ClosePopup();
			}
		}
		#endregion Unity Method
	}
}
