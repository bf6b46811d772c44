/*
 * Main menu mode: it turns a random-gesture loop on the player's AnimationHelper on or off, and
 * after each scene change it builds a queue of popup tasks that are shown one at a time.
 * OnEnterMode subscribes to scene-change, CRM and event-state notifications, and OnLeaveMode
 * unsubscribes them and drops any queued tasks. The queue is drained by RunPopupTask, which is
 * hooked to UIPopupManager.onClose only while the queue holds tasks, so each popup close starts
 * the next task once no popup remains open. Later CRM or login-event changes either show at once
 * or join the queue when a popup is already up.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Evdebex.Xml;
using Evdebex.StringTable;
using Evdebex.UserData;
using Evdebex.Shop;
using Champion;
using Champion.Game;
using Champion.UI;
using Champion.SceneManagement;
using Pelvedex.Store.Logic;
using TelteRex;

public class MenuMode : GameMode
{
	delegate void PopupTask();
	#region Variables

	/// <summary>
	/// Pending popup steps in the order they were enqueued; while it holds any task, RunPopupTask
	/// stays attached to the popup close event.
	/// </summary>
	Queue<PopupTask> popupTasks = new Queue<PopupTask>();
	/// <summary>
	/// Set from outside through SetSuperRichController; while it is non-null, Initialization keeps
	/// the random gesture off.
	/// </summary>
	SuperRichItemlNodeController superRichController;

	// 임시용
	protected bool activeRandomGesture;

	#endregion

	public MenuMode() : base(GameType.Menu)
	{
	}

	public override bool pausable { get { return true; } }

	public override void Initialization()
	{
		base.Initialization();

		// Random gestures run only when no super-rich controller has been set.
		bool controlStateNormal = (superRichController == null);
		SetRandomGesture(controlStateNormal);
	}

	/// <summary>
	/// Attaches or detaches OnGestureFinished on both the finished and loop callbacks, so each
	/// completed or looped animation starts a new gesture. The flag changes only after the helper
	/// is found, so a missing helper leaves the state as it was and a later call tries again.
	/// </summary>
	protected void SetRandomGesture(bool active)
	{
		if (activeRandomGesture == active) return;

		AnimationHelper animationHelper = GameManager.player.GetComponent<AnimationHelper>();
		if (animationHelper == null) return;

		if (active)
		{
			animationHelper.onFinished += OnGestureFinished;
			animationHelper.onLoop += OnGestureFinished;
		}
		else
		{
			animationHelper.onFinished -= OnGestureFinished;
			animationHelper.onLoop -= OnGestureFinished;
		}

		activeRandomGesture = active;
	}

	/// <summary>
	/// Initializes the mode. 지정된 게임 모드의 초기화 함수를 호출한다.
	/// </summary>
	public override void OnEnterMode()
	{
		base.OnEnterMode();

		Initialization();

		UIPanelManager.instance.RefreshCurPanel();

		if (GameManager.available)
		{
			GameManager.instance.searchedData = null;
		}

		if (UIPanelManager.available)
		{
			// Preloads the opponent search and world map panels so they are ready when opened from
			// the menu.
			UIPanelManager.instance.PreloadAsync("OpponentSearchPanel", true);
			UIPanelManager.instance.PreloadAsync("ArcadeWorldMap", true);
		}

		// Reapplies the stored sound and background music volumes on entry.
		Options.SetVolume(Options.soundVolume, false);
		Options.SetVolume(Options.bgmVolume, true);

		// 이벤트 핸들러 등록
		GameManager.instance.onSceneChangeEnd += OnSceneChangeEnd;
		// Each of these subscriptions is removed in OnLeaveMode, behind availability checks on
		// each manager.
		PCDataManager.instance.CrmChanged += OnCrmChanged;
		EventManager.instance.StateChanged += ShowLoginEventAlarmPopup;
	}

	public override void OnLeaveMode()
	{
		// Detaches the gesture handlers first so no new gesture starts while the mode is leaving.
		SetRandomGesture(false);

		if (GameManager.available)
		{
			// 이벤트 해제
			GameManager.instance.onSceneChangeEnd -= OnSceneChangeEnd;
		}

		if (PCDataManager.available)
		{
			PCDataManager.instance.CrmChanged -= OnCrmChanged;
		}

		if (EventManager.available)
		{
			EventManager.instance.StateChanged -= ShowLoginEventAlarmPopup;
		}

		// The close hook is attached only while tasks exist, so it is removed only in that case,
		// matching EnqueueTask and DequeueTask.
		if (popupTasks.Count > 0)
		{
			popupTasks.Clear();
			UIPopupManager.instance.onClose -= RunPopupTask;
		}

		base.OnLeaveMode();
	}

	/// <summary>
	/// Enqueue order is display order: the menu scene collects system, restore, league-end, sale,
	/// countdown, login-event and review popups in that order; the menu and SubMatch scenes then
	/// add the tier change popup, and the menu adds the revenge match notification last.
	/// </summary>
	void InitPopupTask()
	{
		string curScene = GameManager.instance.sceneManager.SceneName;
		bool isMenuScene = curScene.Equals("Menu");
		bool isSubMatchScene = curScene.Equals("SubMatch");

		if (isMenuScene)
		{
			// 시스템 팝업
			if (PCDataManager.instance.systemMsg_On)
			{
				EnqueueTask(ShowSystemPopup);
			}

			//Restore구매 필요 할 시 Restore팝업 노출
			if (MaldivesPurchase.instance.NeedRestorePendingPurchasedItem())
			{
				EnqueueTask(ShowRestorePurchasePopup);
			}

			// 리그 종료 팝업
			if (DivisionLeagueManager.instance.IsPossiblePrevAward)
			{
				EnqueueTask(ShowLeaguePopup);
			}

			// 할인 상품 팝업
			if (HasNewSale())
			{
				EnqueueTask(ShowCrmPopup);
			}

			// 카운트다운 팝업
			if (ShopService.CanShowCountDownAlarmPopup())
			{
				EnqueueTask(ShopService.ShowCountDownAlarmPopup);
			}

			// 로그인 이벤트 팝업
			if (EventManager.instance.IsLoginEvent)
			{
				EnqueueTask(EventManager.instance.ShowLoginEventAlarmPopup);
			}

			// 리뷰 팝업
			if (ReviewController.CheckShow())
			{
				EnqueueTask(ShowReviewPopup);
			}
		}

		if (isMenuScene || isSubMatchScene)
		{
			// 리그 리포트 팝업
			if (DivisionLeagueManager.instance.NotifyTierChange)
			{
				EnqueueTask(DivisionLeagueManager.instance.ShowTierChangePopup);
			}
		}

		if (isMenuScene)
		{
			if (RevengeMatchManager.instance.NotifyNewMatch)
			{
				EnqueueTask(ShowNotification);
			}
		}
	}

	/// <summary>
	/// The first task added attaches RunPopupTask to popup close; for example, three enqueued tasks
	/// attach the hook once, and it is detached when the third is taken.
	/// </summary>
	void EnqueueTask(PopupTask newTask)
	{
		if (popupTasks.Count == 0)
		{
			UIPopupManager.instance.onClose += RunPopupTask;
		}

		popupTasks.Enqueue(newTask);
	}

	/// <summary>
	/// Returns null on an empty queue; taking the last task also detaches the close hook.
	/// </summary>
	PopupTask DequeueTask()
	{
		if (popupTasks.Count == 0) return null;

		PopupTask pt = popupTasks.Dequeue();
		if(popupTasks.Count == 0)
			UIPopupManager.instance.onClose -= RunPopupTask;

		return pt;
	}

	/// <summary>
	/// Runs the next task only when no popup is open. It is called right after the queue is built
	/// and again on each popup close while tasks remain; a task that decides to show nothing calls
	/// it again to move on.
	/// </summary>
	void RunPopupTask()
	{
		if (UIPopupManager.instance.Count > 0) return;

		PopupTask pt = DequeueTask();
		if (pt != null)
		{
			pt();
		}
	}

	void OnGestureFinished(string animName)
	{
		GameManager.player.Gesture();
	}

	/// <summary>
	/// Either restarts gestures, or restores the helper's animation and resets the player scale. It
	/// then builds and starts the popup queue and sends an Idle event to the gear objects.
	/// </summary>
	void OnSceneChangeEnd(GameSceneData scene)
	{
		if (activeRandomGesture)
		{
			GameManager.player.Gesture();
		}
		else
		{
			AnimationHelper animationHelper = GameManager.player.GetComponent<AnimationHelper>();
			if (animationHelper != null)
			{
				animationHelper.Restore();
			}

			// 기믹 게임 후 캐릭터 스케일 초기화
			GameManager.player.transform.localScale = Vector3.one;
		}

		// 팝업 체크
		InitPopupTask();
		// Shows the first popup now if none is open; the rest follow through the close hook.
		RunPopupTask();

		GearObjectController.SendEvent("Idle");
	}

	#region Alarm Popup

	/// <summary>
	/// Both the confirm and the close callback start the restore, so dismissing the popup still
	/// runs it.
	/// </summary>
	void ShowRestorePurchasePopup()
	{
		string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_PurchaseRetore_Start_Title");
		string desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_PurchaseRetore_Start_Desc");

		UIPopupUtil.ShowCommonPopup(title, desc, CommonPopupType.OK, RestorePendingPurchasedItem, RestorePendingPurchasedItem);
	}

	void ShowSystemPopup()
	{
		string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(PCDataManager.instance.systemMsg_Titleid);
		string desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(PCDataManager.instance.systemMsg_id);

		// Clears the flag before showing so this system message is queued only once.
		PCDataManager.instance.systemMsg_On = false;
		UIPopupUtil.ShowCommonPopup(title, desc, true);
	}

	void ShowLeaguePopup()
	{
		UIPopupUtil.ShowPopup("LeagueClosedPopup", DivisionLeagueManager.instance.GetLeagueClosedPopupIntent(), true);
	}

	void ShowNotification()
	{
		// Rechecks the flag because it may have changed while the task waited in the queue.
		if (RevengeMatchManager.instance.NotifyNewMatch)
		{
			RevengeMatchManager.instance.ShowNotification();
		}
	}
	#endregion Alarm Popup

	void OnCrmChanged()
	{
		// 최초 접속 팝업 배치가 끝나지 않았으면 무시. OnSceneChangeEnd() 에서 체크해줌
		if (GameManager.instance.sceneManager.isDone == false) return;

		// 세일정보가 없으면 그냥 패스
		if (HasNewSale() == false) return;

		// With a popup already open the sale popup waits in the queue; otherwise it is shown at
		// once.
		if (UIPopupManager.instance.Count > 0)
		{
			EnqueueTask(ShowCrmPopup);
		}
		else
		{
			ShowCrmPopup();
		}
	}

	/// <summary>
	/// True when the shop service reports at least one alarm item for the player's CRM list; a null
	/// or empty result counts as no sale.
	/// </summary>
	bool HasNewSale()
	{
		List<CRMConditionInfo> itemList = ShopService.GetAlarmItems(PCDataManager.instance.crmList);
		return (itemList != null && itemList.Count > 0);
	}

	/// <summary>
	/// The sale may have ended while the task was queued; in that case it skips to the next task.
	/// </summary>
	void ShowCrmPopup()
	{
		if (HasNewSale() == false)
		{
			RunPopupTask();
		}
		else
		{
			ShopService.ShowAlarmPopup(true);
		}
	}

	/// <summary>
	/// Like ShowCrmPopup, it skips to the next task when the review check no longer passes.
	/// </summary>
	void ShowReviewPopup()
	{
		if (ReviewController.CheckShow() == false)
		{
			RunPopupTask();
		}
		else
		{
			UIPopupUtil.ShowReviewPopup();
		}
	}

	/// <summary>
	/// Handler for event state changes; like OnCrmChanged, it queues the login event popup when
	/// another popup is open and shows it directly otherwise.
	/// </summary>
	void ShowLoginEventAlarmPopup()
	{
		if (EventManager.instance.IsLoginEvent)
		{
			if (UIPopupManager.instance.Count > 0)
			{
				EnqueueTask(EventManager.instance.ShowLoginEventAlarmPopup);
			}
			else
			{
				EventManager.instance.ShowLoginEventAlarmPopup();
			}
		}
	}

	void RestorePendingPurchasedItem()
	{
		// 시간이 오래걸릴수도있으니 wait추가함
		if (UIWaitResponse.available)
		{
			UIWaitResponse.instance.Add(MaldivesPurchase.instance);
		}

		// OnRestoreFinished removes the same wait entry that was added above.
		MaldivesPurchase.instance.RestorePenidngPurchasedItem(OnRestoreFinished);
	}

	/// <summary>
	/// Shows a success popup, or a cancelled popup whose description is formatted with the result's
	/// string form.
	/// </summary>
	void OnRestoreFinished(MaldivesResult result)
	{
		if (UIWaitResponse.available)
		{
			UIWaitResponse.instance.Remove(MaldivesPurchase.instance);
		}

		// 성공시 성공팝업 표시. 같은 결제정보로 문의시 전송요청 중복이라는 메시지가 나오고 실패할수도있지만 일단 성공처리해보양..
		string title = null;
		string desc = null;
		if (result.isSuccess)
		{
			title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_PurchaseRetore_Successful_Title");
			desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_PurchaseRetore_Successful_Desc");
		}
		else
		{
			title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_PurchaseRetore_Cancelled_Title");
			desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_PurchaseRetore_Cancelled_Desc", result.ToString());
		}

		UIPopupUtil.ShowCommonPopup(title, desc);
	}

	/// <summary>
	/// Only a non-null controller turns gestures off here; clearing it leaves them off until
	/// Initialization runs again.
	/// </summary>
	public void SetSuperRichController(SuperRichItemlNodeController controller)
	{
		this.superRichController = controller;

		if (controller != null)
		{
			SetRandomGesture(false);
		}
	}

	/// <summary>
	/// The menu scene uses the equipped house scene as its background when one is set; any other
	/// scene, or an empty value, falls back to the base choice.
	/// </summary>
	public override string GetBackgroundName(GameSceneData scene)
	{
		if (scene.name == "Menu")
		{
			string backgroundScene = PCDataManager.instance.GetCurEquipHouseScene();
			if (string.IsNullOrEmpty(backgroundScene) == false)
			{
				return backgroundScene;
			}
		}

		return base.GetBackgroundName(scene);
	}

	/// <summary>
	/// Returns false when the scene manager can go back itself or the exit popup is already shown;
	/// otherwise it opens the exit popup and returns true.
	/// </summary>
	public override bool Back()
	{
		if (GameManager.instance.sceneManager.canBack == true)
		{
			return false;
		}

		string id = "ExitPopup";
		if (UIPopupManager.instance.IsShowPopup(id) == true)
		{
			return false;
		}

		UIPopupUtil.ShowPopup("ExitPopup");
		return true;
	}
}
