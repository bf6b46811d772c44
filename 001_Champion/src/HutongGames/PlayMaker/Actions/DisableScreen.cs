/*
 * On entry forwards the four flags to TutorialUI.DisableScreen, passing null as its fourth
 * argument; the action does not finish itself.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Tutorial Extension")]
	[Tooltip("반투명 배경과 사용자 입력을 막는 스크린을 띄울지 체크한다.(기본 검정)")]
	public class DisableScreen : FsmStateAction
	{
		#region PlayMaker
		[RequiredField]
		[Tooltip("활성화 여부를 선택한다.")]
		public FsmBool disable;

		[RequiredField]
		[Tooltip("팝업의 뎁스도 체크여부를 선택한다.")]
		public FsmBool checkPopup = false;

		[Tooltip("검은색 스크린부분만 제거할것인지 판단")]
		public FsmBool onlyScreen = false;

		[Tooltip("반투명한 색을 흰색으로 할것인가.")]
		public FsmBool isWhiteColor = false;
		#endregion PlayMaker

		#region Overrides Method
		public override void OnEnter()
		{
			TutorialUI.instance.DisableScreen(disable.Value, checkPopup.Value, onlyScreen.Value, null, isWhiteColor.Value);
		}
		#endregion Overrides Method
	}
}
