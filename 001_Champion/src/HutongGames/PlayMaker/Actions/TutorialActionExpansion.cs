/*
 * PlayMaker actions that drive tutorial presentation. They play and stop tutorial sequences, show
 * bottom description text, and toggle or restrict UI on a named panel, all through the TutorialUI
 * singleton. They can also force-stop the tutorial or restore the player's character data.
 * Description text is resolved through the StringTableBase alias before it reaches TutorialUI.
 * TutorialDescription and UIRestrictions keep running after OnEnter and poll
 * TutorialUI.isNextButtonClicked or TutorialUI.restrictionsCount to decide when to fire their
 * finish events. UIRestoreRestrictions calls TutorialUI.RestoreDepth to lift restrictions without
 * waiting for a click.
 */
using System;
using UnityEngine;
using StringTableBase = Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>;

namespace HutongGames.PlayMaker.Actions
{
	#region Playmaker

	[ActionCategory("Tutorial Extension"), Tooltip("튜토리얼용 시퀀스를 재생합니다.")]
	public class PlayTutorialSequence : FsmStateAction
	{
		[RequiredField, Tooltip("부모로 지정할 타겟 오브젝트")]
		public FsmString parentName;

		[RequiredField, Tooltip("재생할 시퀀스 이름")]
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

		[Tooltip("특정 위젯위에서 출력될때 크기조절을 하고싶을때..")]
		public Vector3 targetScale;

		/// <summary>
		/// Reset restores identity placement: zero offset, zero rotation and unit scale.
		/// </summary>
		public override void Reset()
		{
			base.Reset();
			targetPanelName = null;
			targetWidgetName = null;
			targetOffset = Vector3.zero;
			targetRot = Vector3.zero;
			targetScale = Vector3.one;
		}

		public override void OnEnter()
		{
			// Every placement field is passed straight to TutorialUI. The action never calls
			// Finish itself.
			TutorialUI.instance.PlayTutorialSequence(parentName.Value, sequenceName.Value, targetPanelName.Value, targetObjectName.Value, targetWidgetName.Value, targetOffset, targetRot, targetScale);
		}
	}

	[ActionCategory("Tutorial Extension"), Tooltip("다음 튜토리얼을 예약을 합니다.")]
	public class ReservationTutorial : FsmStateAction
	{
		[RequiredField, Tooltip("예약 할 튜토리얼이름")]
		public FsmString tutorialName;

		[RequiredField, Tooltip("예약이 된 후 호출될 이벤트")]
		public FsmEvent finishEvent;

		public override void OnEnter()
		{
			// finishEvent fires as soon as the state is entered.
			Fsm.Event(finishEvent);
		}
	}

	[ActionCategory("Tutorial Extension"), Tooltip("컷씬에 대해 초기화를 합니다.")]
	public class ResetCutSceneKey : FsmStateAction
	{
		[RequiredField, Tooltip("제거할 컷씬 모드")]
		public eCutSceneMode mode;

		public override void OnEnter()
		{
		}
	}

	[ActionCategory("Tutorial Extension"), Tooltip("NPC 데이터를 적용한 플레이어의 정보를 복구시킵니다.")]
	public class RestorePlayerData : FsmStateAction
	{
		public override void OnEnter()
		{
			// Outside play mode the action finishes without touching PCDataManager.
			if (!Application.isPlaying)
			{
				Finish();
				return;
			}

			PCDataManager.instance.ResetCharacter();
		}
	}

	[ActionCategory("Tutorial Extension"), Tooltip("튜토리얼용 시퀀스를 정지합니다.")]
	public class StopTutorialSequence : FsmStateAction
	{
		[Tooltip("지울 시퀀스 지정. 지정하지 않으면 모두 제거")]
		public FsmString removeSeqName;

		public override void Reset()
		{
			base.Reset();
			removeSeqName = null;
		}

		public override void OnEnter()
		{
			TutorialUI.instance.StopTutorialSequence(removeSeqName.Value);
		}
	}

	[ActionCategory("Tutorial Extension"), Tooltip("현재 튜토리얼을 강제 종료합니다.")]
	public class StopTutorialItem : FsmStateAction
	{
		public override void OnEnter()
		{
			TutorialManager.instance.Stop();
		}
	}

	[ActionCategory("Tutorial Extension"), Tooltip("설명을 출력합니다. 출력위치는 하단입니다.")]
	public class TutorialDescription : FsmStateAction
	{
		/// <summary>
		/// Selects which bottom area the action drives. Only Control and Progress have their own
		/// show or hide call.
		/// </summary>
		public enum PositionType
		{
			Control,
			Description,
			Progress,
		}

		[RequiredField, Tooltip("어느 타입을 활성화 할것인지 체크")]
		public PositionType activeType;

		[RequiredField, Tooltip("설명 활성화 여부를 선택한다.")]
		public FsmBool isActive;

		[Tooltip("설명에 사용될 로컬라이징 키")]
		public FsmString message;
		public FsmString[] messageParam;

		[Tooltip("설명에 필요한 이미지리소스를 로드하고싶을때 리소스 이름")]
		public FsmString textureResourceName;

		[Tooltip("코치이미지를 다른것으로 교체하고 싶을경우(인,아웃게임은 기본값이 지정되있음)")]
		public FsmString coachTextureName;

		[RequiredField, Tooltip("다음 튜토리얼로 넘어갈수 있는 시간")]
		public FsmFloat time;

		[RequiredField, Tooltip("중간에 튜토리얼을 중단가능한지 판단")]
		public FsmBool isExit;

		public FsmEvent finishEvent;

		public override void Reset()
		{
			finishEvent = null;
			isExit = null;
		}

		public override void OnEnter()
		{
			// Without a TutorialUI, the action fires finishEvent when it is set and finishes, so
			// the flow still moves on.
			if (TutorialUI.instance == null)
			{
				if (finishEvent != null)
				{
					Fsm.Event(finishEvent);
				}
				Finish();
				return;
			}

			// Description has no show or hide call here. isActive toggles only the Control and
			// Progress areas.
			switch (activeType)
			{
				case PositionType.Control:
					TutorialUI.instance.ControlInfoActive(isActive.Value);
					break;

				case PositionType.Progress:
					TutorialUI.instance.ProgressInfoActive(isActive.Value);
					break;

			}



			// Text is built only when the area is being shown and a message key is set, not None.
			if (isActive.Value && !message.IsNone)
			{
				string info = string.Empty;

				// With parameters, each parameter is itself a key that is resolved through the
				// table and then formatted into the message key. Without parameters, the message
				// key is looked up directly.
				if(messageParam != null && messageParam.Length > 0)
				{
					string[] parames = new string[messageParam.Length];
					for(int i = 0; i < messageParam.Length; i++)
					{
						parames[i] = StringTableBase.Instance.GetItem(messageParam[i].Value);
					}

					info = StringTableBase.Instance.Format(message.Value, parames);
				}
				else
				{
					info = StringTableBase.Instance.GetItem(message.Value);
				}


				// A failed lookup returns "[ERROR]", so the raw key is shown with a marker
				// instead: key "A" becomes "[X] A".
				if (info.Equals("[ERROR]"))
				{
					info = string.Format("[X] {0}", message.Value);
				}


				switch (activeType)
				{
					case PositionType.Control:
						TutorialUI.instance.ControlInfo(info);
						break;


					case PositionType.Description:
						// Description receives the message key itself, not the resolved info text.
						TutorialUI.instance.Description(message.Value, textureResourceName.Value, coachTextureName.Value);
						break;


					case PositionType.Progress:
						TutorialUI.instance.ProgressInfo(info);
						break;
				}

			}

			// A time of zero or below ends the state immediately. A positive or None time waits
			// for the next button in OnUpdate.
			if (!time.IsNone && time.Value <= 0f)
			{
				Fsm.Event(finishEvent);
				Finish();
				return;
			}
		}

		/// <summary>
		/// 다음버튼을 누르면 탈출하게끔 하기위해서 Update를 사용한다.
		/// </summary>
		public override void OnUpdate()
		{
			if (TutorialUI.instance == null)
			{
				return;
			}

			// The flag is cleared before finishing, so one click advances only one description.
			if (TutorialUI.instance.isNextButtonClicked)
			{
				TutorialUI.instance.isNextButtonClicked = false;

				if (finishEvent != null)
				{
					Fsm.Event(finishEvent);
				}

				Finish();
			}

		}
	}

	/// <summary>
	/// 제한된 UI가 있으면 강제로 해제합니다.
	/// </summary>
	[ActionCategory("Tutorial Extension"), Tooltip("제한된 UI가 있으면 강제로 해제합니다.")]
	public class UIRestoreRestrictions : FsmStateAction
	{
		public override void OnEnter()
		{
			TutorialUI.instance.RestoreDepth();
		}
	}

	[ActionCategory("Tutorial Extension"), Tooltip("특정 타겟패널의 UI를 비/활성화 처리합니다.")]
	public class UIChangeState : FsmStateAction
	{
		[RequiredField, Tooltip("검색할 타겟 패널 이름")]
		public FsmString targetPanelName = null;

		[RequiredField, Tooltip("검색된 패널에서 처리할 UI들")]
		public FsmString[] searchUINames = null;

		[Tooltip("UI들을 Eanble / Disable 할것인지 체크")]
		public FsmBool isEnable = null;

		[Tooltip("UI들을 Active / Deactive 할것인지 체크")]
		public FsmBool isActive = null;

		[Tooltip("Repeat every frame. Rarely needed.")]
		public bool everyFrame;

		/// <summary>
		/// When this is true, the state change is applied only to UI objects that are already
		/// active.
		/// </summary>
		[Tooltip("활성화 되여있는 UI만 상태를 적용할것인지 체크")]
		public FsmBool isActiveSelf = false;

		public override void Reset()
		{
			// Reset defaults to enabled and active for the listed UIs, running once rather than
			// every frame.
			isEnable = true;
			isActive = true;
			isActiveSelf = false;
			everyFrame = false;
		}

		public override void OnEnter()
		{
			OnUIChangeState();
		}

		public override void OnUpdate()
		{
			// With everyFrame set, the state is re-applied on every update after the first
			// application in OnEnter.
			if (everyFrame)
			{
				OnUIChangeState();
			}
		}

		void OnUIChangeState()
		{
			// Copies the current FsmString values into a plain array each time, so variable
			// changes are picked up on every call.
			string[] targets = new string[searchUINames.Length];
			for (int i = 0; i < searchUINames.Length; i++)
			{
				targets[i] = searchUINames[i].Value;
			}

			TutorialUI.instance.UIChangeState(targetPanelName.Value, targets, isEnable.Value, isActive.Value, isActiveSelf.Value);
		}
	}

	[ActionCategory("Tutorial Extension"), Tooltip("UI를 제한합니다. 선택된 특정 UI만을 활성화 합니다.")]
	public class UIRestrictions : FsmStateAction
	{
		[RequiredField, Tooltip("검색할 타겟 패널 이름")]
		public FsmString targetPanelName = null;

		[Tooltip("검색된 패널에서 특정 오브젝트 하위를 검색하고 싶을때")]
		public FsmString targetObjectName = null;

		[RequiredField, Tooltip("검색된 패널에서 활성화할 타켓들")]
		public FsmString[] enableUINames = null;

		[RequiredField, Tooltip("검색된 패널에서 무시할 타켓들")]
		public FsmString[] ignoreUINames = null;

		[RequiredField, Tooltip("자동으로 클릭시 복구해줄것인지 체크")]
		public FsmBool autoRestore = null;

		[Tooltip("버튼 클릭을 지정할 경우, 클릭 트리거 설정")]
		public CheckButtonClick.Trigger trigger;

		[Tooltip("팝업이 출력될 경우 뎁스를 재조정할지 체크")]
		public FsmBool refreshDepth = null;

		public FsmEvent finishEvent;
		public FsmEvent failureEvent;

		/// <summary>
		/// isActionCheckStart records that restrictionsCount has risen above zero.
		/// isRestrictionSuccessed holds the result of the Restrictions call.
		/// </summary>
		private bool isActionCheckStart = false;
		private bool isRestrictionSuccessed = false;

		[Tooltip("스크롤뷰가 있을시 켜두어야 할지 체크")]
		public FsmBool scrollViewEnable = false;

		[Tooltip("해당 오브젝트가 Active상태가 아닐때 Active시킬것지 체크")]
		public FsmBool activeObject = true;		

		public override void Reset()
		{
			finishEvent = null;
			failureEvent = null;
			isActionCheckStart = false;
			isRestrictionSuccessed = false;
			autoRestore = null;
			targetObjectName = null;
			trigger = CheckButtonClick.Trigger.OnPress;
			activeObject = true;
		}

		public override void OnEnter()
		{
			isActionCheckStart = false;
			string[] enables = null;
			// A null or empty list is passed to TutorialUI as null rather than as an empty array.
			if (enableUINames != null && enableUINames.Length > 0)
			{
				enables = new string[enableUINames.Length];
				for (int i = 0; i < enableUINames.Length; i++)
				{
					enables[i] = enableUINames[i].Value;
				}
			}

			string[] ignores = null;
			if(ignoreUINames != null && ignoreUINames.Length > 0)
			{
				ignores = new string[ignoreUINames.Length];

				for (int i = 0; i < ignoreUINames.Length; i++)
				{
					ignores[i] = ignoreUINames[i].Value;
				}
			}


			// An unset (None) autoRestore is treated as true.
			isRestrictionSuccessed = TutorialUI.instance.Restrictions(targetPanelName.Value, targetObjectName.Value, enables, ignores, !autoRestore.IsNone ? autoRestore.Value : true, trigger, refreshDepth.Value, scrollViewEnable.Value, activeObject.Value);
		}

		public override void OnLateUpdate()
		{
			if (TutorialUI.instance == null)
			{
				return;
			}

			// If Restrictions failed and failureEvent is assigned, that event fires instead of
			// waiting for clicks.
			if (!isRestrictionSuccessed && failureEvent != null)
			{
				Fsm.Event(failureEvent);
				return;
			}

			// A two-phase wait: the check arms only after restrictionsCount goes above zero, then
			// finishes when it drops back to zero or below. For example, 0 then 2 arms it, and a
			// later 0 fires finishEvent. This keeps a count still at 0 on the first frame from
			// finishing early.
			if ((TutorialUI.instance.restrictionsCount > 0) && !isActionCheckStart)
			{
				isActionCheckStart = true;
			}

			if (isActionCheckStart && (TutorialUI.instance.restrictionsCount <= 0))
			{
				if (finishEvent != null)
				{
					Fsm.Event(finishEvent);
				}
			}
		}
	}
	#endregion

}
