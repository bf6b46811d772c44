/*
 * On entry forwards the parent and sequence names, the target panel, object and widget names, and
 * the offset and rotation to TutorialUI.PlayMultiTutorialSequence. The action does not finish
 * itself.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Tutorial Extension")]
	[Tooltip("튜토리얼용 시퀀스를 재생합니다.")]
	public class PlayMultiTutorialSequence : FsmStateAction
	{
		[RequiredField]
		[Tooltip("부모로 지정할 타겟 오브젝트")]
		public FsmString parentName;

		[RequiredField]
		[Tooltip("재생할 시퀀스 이름")]
		public FsmString sequenceName;

		[Tooltip("특정 타겟패널을 지정하여 해당 위치로 배치하고 싶을때 설정")]
		public FsmString targetPanelName;

		[Tooltip("검색된 패널에서 특정 오브젝트 하위를 검색하고 싶을때")]
		public FsmString targetObjectName;

		[Tooltip("패널의 특정 위젯을 지정")]
		public FsmString targetWidgetName;

		[Tooltip("특정 위젯위에서 출력될때 일정위치로 이동하고싶을때..")]
		public Vector3 targetOffset;

		[Tooltip("특정 위젯위에서 출력될때 회전을 하고싶을때..")]
		public Vector3 targetRot;

		public override void Reset()
		{
			base.Reset();

			// Reset clears the panel and widget names and zeroes the offset and rotation;
			// parentName, sequenceName and targetObjectName keep their values.
			targetPanelName = null;
			targetWidgetName = null;
			targetOffset = Vector3.zero;
			targetRot = Vector3.zero;
		}

		public override void OnEnter()
		{
			TutorialUI.instance.PlayMultiTutorialSequence(parentName.Value, sequenceName.Value, targetPanelName.Value, targetObjectName.Value, targetWidgetName.Value, targetOffset, targetRot);
		}
	}
}
