/*
 * Passes panel, object and widget names plus an enable flag to TutorialUI.TryDisableCollider, then
 * finishes at once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Tutorial Extension")]
	[Tooltip("UIPressButtonMessage스크립트를 껏다 키는 작업을 수행합니다.")]
	public class DisableCollider : FsmStateAction
	{
		#region PlayMaker
		[Tooltip("특정 타겟패널을 지정하여 해당 위치로 배치하고 싶을때 설정")]
		public FsmString targetPanelName;

		[Tooltip("검색된 패널에서 특정 오브젝트 하위를 검색하고 싶을때")]
		public FsmString targetObjectName;

		[Tooltip("패널의 특정 위젯을 지정")]
		public FsmString targetWidgetName;

		[Tooltip("해당 스크립트를 On/Off시킬지 지정")]
		public FsmBool isEnable;
		#endregion

		#region Override Method
		public override void OnEnter()
		{
			// The three name strings are passed unchanged; how empty names are handled depends on
			// TutorialUI.
			TutorialUI.instance.TryDisableCollider(targetPanelName.Value, targetObjectName.Value, targetWidgetName.Value, isEnable.Value);
			Finish();
		}
		#endregion Override Method
	}
}
