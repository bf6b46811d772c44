/*
 * PlayMaker state actions that let a tutorial graph drive gameplay and UI. Each action reads its
 * inspector fields and forwards them to a singleton such as IntroTutorialManager, GameManager,
 * TutorialUI, TutorialManager, UIPanelManager or AchievementManager. Most of them act once in
 * OnEnter. UIStateCheck and ShowToolTip instead poll every frame until a TutorialUI widget check
 * or flag lets them fire their event. ScrollToGearItem and ShowRewardPopup hand a callback to
 * another component and react only when that callback runs.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Tutorial Extension"), Tooltip("라운드 패널의 버튼을 비활성화 시킨다..")]
	public class RoundPanelButtonEnabled : FsmStateAction
	{
		[RequiredField, Tooltip("제한 여부")]
		public bool enabled;

		public override void OnEnter()
		{
			// When no IntroTutorialManager exists, the action does nothing and the round panel
			// buttons keep their current state.
			if (IntroTutorialManager.instance != null)
				IntroTutorialManager.instance.SetRoundPanelButton(enabled);
		}
	}

	[ActionCategory("Tutorial Extension"), Tooltip("스킬 비/활성화 처리")]
	public class SkillActive : FsmStateAction
	{
		[RequiredField]
		public CharacterType characterType;

		[RequiredField]
		public FsmBool isActive;

		public override void OnEnter()
		{
			// Only Player and Enemy are handled, so any other CharacterType leaves both
			// characters' isSkillActive unchanged.
			switch (characterType)
			{
				case CharacterType.Player:
					GameManager.player.isSkillActive = isActive.Value;
					break;
				case CharacterType.Enemy:
					GameManager.enemy.isSkillActive = isActive.Value;
					break;
			}
		}
	}

	[ActionCategory("Tutorial Extension"), Tooltip("특정 캐릭터에 임시 능력치를 부여한다.")]
	public class SetTempStats : FsmStateAction
	{
		[RequiredField]
		public CharacterType targetType;
		public Evdebex.Stat.StatType statType;
		[RequiredField]
		public FsmBool isSet = null;
		public FsmInt tempValue = null;

		//=============================
		public override void Reset()
		{
			// With targetType reset to Invalid, OnEnter matches neither branch, so isSet and
			// tempValue are never read on an unconfigured action.
			targetType = CharacterType.Invalid;
			isSet = null;
			tempValue = null;
		}

		public override void OnEnter()
		{
			// Outside play mode the action returns before touching GameManager's characters.
			if (Application.isPlaying == false)
				return;

			if (targetType == CharacterType.Player)
			{
				// When isSet is true, tempValue is applied to the chosen statType. When it is
				// false, ResetTempLevel takes no stat argument, so statType and tempValue are
				// ignored on that path.
				if (isSet.Value)
					GameManager.player.stats.SetTempLevel(statType, tempValue.Value);
				else
					GameManager.player.stats.ResetTempLevel();

			}
			else if (targetType == CharacterType.Enemy)
			{
				if (isSet.Value)
					GameManager.enemy.stats.SetTempLevel(statType, tempValue.Value);
				else
					GameManager.enemy.stats.ResetTempLevel();
			}
		}
	}

	[ActionCategory("Tutorial Extension"), Tooltip("특정 UI 위젯이 활성화 되었는지 체크한다.")]
	public class UIStateCheck : FsmStateAction
	{
		[RequiredField, Tooltip("검사할 패널 이름")]
		public FsmString panelName = null;
		[Tooltip("검색된 패널에서 특정 오브젝트 하위를 검색하고 싶을때")]
		public FsmString targetObjectName = null;
		[RequiredField, Tooltip("패널내에서 검색할 위젯이름")]
		public FsmString targetWidget = null;
		[RequiredField, Tooltip("TCImageButton의 Enable상태도 체크합니다.")]
		public FsmBool checkTCImgaeButton = null;

		[RequiredField, Tooltip("검사할 패널이 활성화되었다면 호출될 이벤트")]
		public FsmEvent finishEvent;

		/// <summary>
		/// The widget check runs in OnUpdate, so the state stays here every frame until the widget
		/// reports active.
		/// </summary>
		public override void OnUpdate()
		{
			// Outside play mode the check is skipped, and the action finishes and fires
			// finishEvent at once.
			if (!Application.isPlaying)
			{
				Finish();
				Fsm.Event(finishEvent);
				return;
			}

			// While UIPanelManager.instance.isBringing is true, the widget is not tested that
			// frame. The test resumes on a later frame once the flag clears.
			if (!UIPanelManager.instance.isBringing)
			{
				if (TutorialUI.instance.IsActiveWidget(panelName.Value, targetObjectName.Value, targetWidget.Value, checkTCImgaeButton.Value) == true)
				{
					Finish();
					Fsm.Event(finishEvent);
				}
			}
		}
	}

	[ActionCategory("Tutorial Extension"), Tooltip("리사이클스크롤뷰 글러브에 대하여 타겟팅")]
	public class ScrollToGearItem : FsmStateAction
	{
		[RequiredField]
		public FsmString targetPanelName = null;
		[RequiredField]
		public FsmString targetObjectName = null;
		[RequiredField]
		public FsmInt id;
		[RequiredField]
		public FsmString targetScrollName = null;
		[RequiredField]
		public FsmEvent finish;

		//=============================
		public override void OnEnter()
		{
			// OnEnter only starts the scroll. The action stays running until TutorialUI invokes
			// OnFinished.
			TutorialUI.instance.GearItemAutoScroll(targetPanelName.Value, targetObjectName.Value, id.Value, targetScrollName.Value, OnFinished);
		}

		private void OnFinished()
		{
			// The finish event is fired only when one is assigned, but Finish runs either way so
			// the state can complete.
			if (finish != null)
			{
				Fsm.Event(finish);
			}
			Finish();
		}
	}

	[ActionCategory("Tutorial Extension"), Tooltip("ScrollViewScript의 상태를 조절합니다 enable/disable")]
	public class ScrollViewControl : FsmStateAction
	{
		[RequiredField, Tooltip("검색할 타겟 패널 이름")]
		public FsmString targetPanelName = null;
		[Tooltip("검색된 패널에서 특정 오브젝트 하위를 검색하고 싶을때")]
		public FsmString targetObjectName = null;
		[RequiredField, Tooltip("검색된 패널에서 ScrollViewScrip가 있는 오브젝트")]
		public FsmString scrollViewObjectName = null;
		[RequiredField, Tooltip("스크립트 Active여부")]
		public FsmBool EnableTarget = null;

		[Tooltip("이상없이 성공시 실행될 이벤트")]
		public FsmEvent Success = null;
		[Tooltip("무엇인가 이상이 있을경우 실패 이벤트")]
		public FsmEvent Fail = null;
		//=============================
		public override void OnEnter()
		{

			// The bool result from TutorialUI selects between the Success and Fail events.
			bool success = TutorialUI.instance.ScrollViewControl(targetPanelName.Value, targetObjectName.Value, scrollViewObjectName.Value, EnableTarget.Value);

			// If the event matching the result is unassigned, nothing is fired. Finish is not
			// called on either path.
			if (success && Success != null)
			{
				Fsm.Event(Success);
				return;
			}
			else if (!success && Fail != null)
			{
				Fsm.Event(Fail);
				return;
			}
		}
	}

	/// <summary>
	/// Holds one tooltip's placement and text. ShowToolTip passes every field of each entry to
	/// TutorialUI.ShowToolTip.
	/// </summary>
	[Serializable]
	public class ToolTipOption
	{
		[Tooltip("특정 타겟패널을 지정하여 해당 위치로 배치하고 싶을때 설정")]
		public FsmString targetPanelName = null;
		[Tooltip("검색된 패널에서 특정 오브젝트 하위를 검색하고 싶을때")]
		public FsmString targetObjectName = null;
		[Tooltip("패널의 특정 위젯을 지정")]
		public FsmString targetWidgetName = null;
		[Tooltip("특정 위젯위에서 출력될때 일정위치로 이동하고싶을때..")]
		public Vector3 targetOffset = Vector3.zero;
		[Tooltip("한쪽 방면을 고정시킵니다. 가로 혹은 세로가 고정됩니다.")]
		public FsmBool isFixedWidth = null;
		[Tooltip("고정된 곳의 사이즈")]
		public FsmInt fixedSize = null;
		[Tooltip("툴팁 내에 보여질 스트링ID")]
		public FsmString stringID = null;

	}

	[ActionCategory("Tutorial Extension"), Tooltip("툴팁으로 해당 오브젝트에 대한 설명을 합니다.")]
	public class ShowToolTip : FsmStateAction
	{
		public ToolTipOption[] options = null;

		[RequiredField]
		public FsmEvent finishEvent = null;
		public FsmEvent failureEvent = null;
		/// <summary>
		/// This defaults to 2 and is passed to ActiveTooltipTabDesc once all tooltips have been
		/// shown.
		/// </summary>
		public FsmFloat delayTabDesc = 2f;

		/// <summary>
		/// Set in OnEnter after the tooltips are shown, so OnLateUpdate ignores the skip flag until
		/// then.
		/// </summary>
		bool isCreateDone = false;

		public override void Reset()
		{
			base.Reset();
		}

		public override void OnEnter()
		{
			// A null or empty options array finishes the state without firing finishEvent or
			// failureEvent.
			if (options == null || options.Length == 0)
			{
				Finish();
				return;
			}

			bool isSuccess = true;

			// Every option is shown even after an earlier one fails. The results are ANDed, so
			// true, false, true yields false.
			for (int i = 0; i < options.Length; i++)
			{
				bool result = TutorialUI.instance.ShowToolTip(options[i].targetPanelName.Value, options[i].targetObjectName.Value, options[i].targetWidgetName.Value, options[i].isFixedWidth.Value, options[i].fixedSize.Value, options[i].targetOffset, options[i].stringID.Value);
				isSuccess = (result && isSuccess);
			}

			// Failure branches only when failureEvent is assigned. Without it, a failed tooltip
			// still continues as if it had succeeded.
			if (failureEvent != null && !isSuccess)
			{
				Fsm.Event(failureEvent);
				return;
			}

			TutorialUI.instance.ActiveTooltipTabDesc(delayTabDesc.Value);
			isCreateDone = true;
		}

		public override void OnLateUpdate()
		{
			// Polled each late update: finishEvent fires once the tooltips exist and TutorialUI
			// reports the skip button clicked.
			if (isCreateDone == true && TutorialUI.instance.isTooltipSkipClicked == true)
			{
				Fsm.Event(finishEvent);
			}
		}
	}

	//=============================
	[ActionCategory("Tutorial Extension"), Tooltip("아케이드 NPC 선택화면에서 특정 NPC를 선택한다.")]
	public class ScrollToNpc : FsmStateAction
	{
		[RequiredField]
		public FsmInt targetNpcId;

		//=============================
		public override void OnEnter()
		{
			if (GameManager.available == false)
				return;

			if (GameManager.instance.CheckGameMode(GameType.ArcadeCharacterSelect) == false)
				return;
		}

	}

	[ActionCategory("Tutorial Extension"), Tooltip("아케이드 NPC 선택화면에서 특정 NPC를 선택한다.")]
	public class SetAutoRemoveSequence : FsmStateAction
	{
		[RequiredField]
		public FsmBool isAutoRemove;

		//=============================
		public override void OnEnter()
		{
			if (TutorialManager.available == false)
				return;

			// Stores the flag on TutorialManager, and only when TutorialManager is available.
			TutorialManager.instance.isAutoRemoveSequence = isAutoRemove.Value;
		}

	}

	[ActionCategory("Tutorial Extension"), Tooltip("특정 업적의 보상팝업을 출력합니다. 팝업이 닫히면, 공통으로 FINISHED 이벤트를 받는다.")]
	public class ShowRewardPopup : FsmStateAction
	{
		[RequiredField, Tooltip("업적 보상 ID")]
		public FsmInt achievementID;

		public override void OnEnter()
		{
			base.OnEnter();

			// No popup is queued outside play mode or without a TutorialManager.
			if (Application.isPlaying == false || TutorialManager.available == false)
				return;

			Achievement achieve = AchievementManager.instance.GetAchievement(achievementID.Value);

			if (achieve != null)
			{
				// When the achievement is found, its rewards are queued as a popup. Closing the
				// popup sends "FINISHED" through TutorialManager.SendEvent. If the achievement is
				// not found, no event is sent.
				UIPopupUtil.InsertRewardPopup(achieve.data.Rewards, () =>
				{
					TutorialManager.instance.SendEvent("FINISHED");
				}, true);
			}
		}

	}

	[ActionCategory("Tutorial Extension"), Tooltip("튜토리얼 옵션타입(각종 설정)을 처리합니다.")]
	public class SetTutorialOptions : FsmStateAction
	{
		[RequiredField]
		public FsmBool rageOption;

		[RequiredField]
		public FsmBool evadeOption;

		[RequiredField]
		public FsmBool guardOption;

		[RequiredField]
		public FsmBool clinchOption;

		[RequiredField]
		public FsmBool blockBreakOption;

		[RequiredField]
		public FsmBool autoRecoveryOption;

		//=============================
		public override void Reset()
		{

		}

		public override void OnEnter()
		{
			if (TutorialManager.available == false)
				return;

			// Each of the six options is written from its own bool on every entry, so all of them
			// are overwritten together.
			TutorialManager.instance.SetTutorialOption(TutorialOptionType.Rage, rageOption.Value);
			TutorialManager.instance.SetTutorialOption(TutorialOptionType.Eavde, evadeOption.Value);
			TutorialManager.instance.SetTutorialOption(TutorialOptionType.Guard, guardOption.Value);
			TutorialManager.instance.SetTutorialOption(TutorialOptionType.Clinch, clinchOption.Value);
			TutorialManager.instance.SetTutorialOption(TutorialOptionType.BlockBreak, blockBreakOption.Value);
			TutorialManager.instance.SetTutorialOption(TutorialOptionType.AutoRecovery, autoRecoveryOption.Value);

			// After the options change, an already active RoundPanel has its OnEnter run again so
			// it is set up under the new options.
			if (UIPanelManager.available == true)
			{
				if (UIPanelManager.instance.IsPanelActive("RoundPanel") == true)
				{
					UIRoundPanel rPanelW = UIPanelManager.instance.FindPanel("RoundPanel") as UIRoundPanel;
					rPanelW.OnEnter();
				}
			}
		}

	}
}
