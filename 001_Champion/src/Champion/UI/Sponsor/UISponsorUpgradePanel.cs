/*
 * Drives the sponsor upgrade screen. On entry it reads the sponsor id from the game context, fills
 * the info, tabs and background, and selects the next grade when it is unlockable, otherwise the
 * current grade. Choosing a grade rebuilds a recycling list of sponsor sets; items that have an
 * effect to show are queued by their list index. Once scene loading ends, the queued effects play
 * one at a time, then the progress bar plays, and then an upgrade is requested if the conditions
 * hold. An upgrade first completes the grade's unlock achievement if it is not yet rewarded, then
 * upgrades the sponsor and shows a popup. A wait overlay stays up while effects or requests run.
 */
namespace Champion.UI.Sponsor
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using Champion.SceneManagement;
	using Evdebex;
	using Evdebex.Achievement;
	using Evdebex.Rewards;
	using Evdebex.StringTable;
	using Evdebex.Vip;
	using Evdebex.Xml;
	using TelteRex;

	public class UISponsorUpgradePanel : UIPanelActivity, ISerializationCallbackReceiver, IResponse
	{
		[SerializeField] private UISponsorInfo uiSponsorInfo = null;
		[SerializeField] private UISponsorProgress progressInfo = null;
		[SerializeField] private UILabelHelper sponsorLevel = null;
		[SerializeField] private GradeGroup[] gradeGroups = null;
		[SerializeField] private UIWidgetStyleController backgroundStyles = null;
		[SerializeField] private UIRecyclingScrollView viewSets = null;
		
		[Header("Option Desc")]
		[SerializeField] private UILabelHelper labelOptionValue;
		[SerializeField] private string formatIdOptionLock;
		[SerializeField] private string formatIdOptionUnlock;

		private List<SponsorSetData> sponsorSets = null;
		/// <summary>
		/// Keyed by scroll index so effects play in list order: Values[0] is always the lowest
		/// index still waiting.
		/// </summary>
		private SortedList<int, IPlayable> playings = new SortedList<int, IPlayable>();
		/// <summary>
		/// Built in OnAfterDeserialize from gradeGroups, and read by Select, Set(grade) and
		/// RefreshNewIconOnTab.
		/// </summary>
		private Dictionary<VipGradeType, GradeGroup> gradeGroupTable = null;

		[System.Serializable]
		private class GradeGroup
		{
			public VipGradeType grade;
			public UIToggle toggleTab;
			public UINotificationIcon newIcon;

			public bool Selected
			{
				get { return toggleTab != null && toggleTab.value; }
			}

			public void Select()
			{
				if (toggleTab != null)
				{
					toggleTab.value = true;
				}
			}

			public void Show(bool show)
			{
				if (toggleTab != null)
				{
					toggleTab.gameObject.SetActive(show);
				}
			}
		}

		#region Properties

		private VipInfo SponsorInfo { get; set; }
		private VipGradeType SelectedGrade { get; set; }

		#endregion Properties

		#region Live Cycle

		public override void OnEnter()
		{
			base.OnEnter();

			// The effect pool loaded here is destroyed again in OnExit.
			PoolExtension.LoadPool(PoolExtension.PoolName.Sponsor, "prefabs/effects/sponsoreffectpool", false);

			Intent intent = GameManager.instance.GetContext();

			if (intent != null)
			{
				int sponsorId = intent.GetValue<int>("SPONSOR_ID");
				VipInfo info = VipManager.instance.GetVipInfo(sponsorId);

				if (info != null)
				{
					Set(info);
				}
			}

			// Jab is used when no sponsor info could be read. Otherwise the grade one above the
			// current one is tried, and it falls back to the current grade when that next grade is
			// not unlockable.
			VipGradeType grade = VipGradeType.Jab;

			if (SponsorInfo != null)
			{
				grade = SponsorInfo.Current + 1;

				if (VipManager.instance.IsUnlockable(SponsorInfo.Vip_ID, grade) == false)
				{
					grade = SponsorInfo.Current;
				}
			}

			// Set(grade) runs here only when that grade's tab is already on; otherwise only the
			// toggle is turned on.
			Select(grade);

			// Chooses the brand label from the sponsor's brand type. None clears the label, and a
			// value not listed leaves the label as it was.
			switch((VipType)MonoSingleton<VipManager>.instance.GetBrandType(SponsorInfo.Vip_ID))
			{
				case VipType.None:
					sponsorLevel.DoRefresh(string.Empty);
					break;
				case VipType.Jabber:
					sponsorLevel.DoRefresh(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_BoxBrandName_Jab"));
					break;
				case VipType.Hooker:
					sponsorLevel.DoRefresh(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_BoxBrandName_Hook"));
					break;
				case VipType.Upper:
					sponsorLevel.DoRefresh(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_BoxBrandName_Uppercut"));
					break;
				case VipType.Mega:
					sponsorLevel.DoRefresh(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_BoxBrandName_Mega"));
					break;
			}

			// Removed again inside OnSceneChangeEnd, so Play runs once per entry.
			GameManager.instance.onSceneChangeEnd += OnSceneChangeEnd;
		}

		public override void OnExit()
		{
			base.OnExit();

			PoolExtension.DestroyPool(PoolExtension.PoolName.Sponsor);
		}

		#endregion Live Cycle

		#region Backup Restore

		/// <summary>
		/// Returns null when no sponsor is set, which makes Restore do nothing.
		/// </summary>
		public override IBackup Backup()
		{
			BackupData backupData = null;

			if (SponsorInfo != null)
			{
				backupData = new BackupData();
				backupData.sponsorId = SponsorInfo.Vip_ID;
				backupData.grade = SelectedGrade;
			}

			return backupData;
		}

		public override void Restore(IBackup backup)
		{
			BackupData backupData = backup as BackupData;

			if (backupData != null)
			{
				VipInfo info = VipManager.instance.GetVipInfo(backupData.sponsorId);

				if (info != null)
				{
					Set(info);
				}

				Select(backupData.grade);
			}
		}

		private class BackupData : IBackup
		{
			public int sponsorId;
			public VipGradeType grade;
		}
		#endregion Backup Restore

		// 후원사의 현재 정보를 ui에 반영합니다.
		private void Set(VipInfo sponsorInfo)
		{
			if (sponsorInfo == null)
			{
				return;
			}

			SponsorInfo = sponsorInfo;

			if (uiSponsorInfo != null)
			{
				uiSponsorInfo.Set(SponsorInfo);
			}

			if (gradeGroups != null)
			{
				for (int i = 0; i < gradeGroups.Length; i++)
				{
					GradeGroup group = gradeGroups[i];

					if (group == null) { continue; }

					bool show = VipManager.instance.IsUnlockable(SponsorInfo.Vip_ID, group.grade);

					group.Show(show);

					if (show == false) { continue; }

					if (group.newIcon != null)
					{
						group.newIcon.Format(SponsorInfo.Vip_ID, group.grade);
						group.newIcon.Refresh();
					}
				}
			}

			if (backgroundStyles != null)
			{
				// The background style is chosen by the sponsor id as text, so id 3 selects the
				// style group named "3".
				backgroundStyles.Select(SponsorInfo.Vip_ID.ToString());
			}
		}

		// 선택된 후원사 등급을 ui에 반영합니다.
		private void Set(VipGradeType grade)
		{
			// Requires SponsorInfo to be set already. It reloads the set list for this sponsor and
			// grade, and every later step reads that list or SelectedGrade.
			SelectedGrade = grade;

			sponsorSets = BaseTable<int, VipData, VipContainer, VipTable>.Instance.GetSetList(SponsorInfo.Vip_ID, SelectedGrade);

			if (uiSponsorInfo != null)
			{
				// 후원사 세트 개수 정보를 반영
				uiSponsorInfo.SetGrade(SelectedGrade);
			}

			if (progressInfo != null)
			{
				// 업그레이드 필요 수량을 반영
				progressInfo.Set(SponsorInfo, SelectedGrade);
            }

            if (viewSets != null)
			{
				// A null set list initializes the scroll view with zero items.
				int count = sponsorSets != null ? sponsorSets.Count : 0;

				viewSets.Initialization(count, OnScrollingSponsorSet);
			}

			GradeGroup currentGrade = null;
			gradeGroupTable.TryGetValue(grade, out currentGrade);
			if (currentGrade != null && currentGrade.newIcon != null)
			{
				currentGrade.newIcon.Refresh();
			}

			if (labelOptionValue != null)
			{
				VipOptionData optionData = SponsorInfo.data.GetOptionData(grade);

				int executionChance = optionData != null ? optionData.executionChance : 0;

				// The unlock or lock format is chosen by whether this grade is already unlocked.
				// Execution chance is 0 when the grade has no option data.
				string format = SponsorInfo.IsUnlock(grade) ? formatIdOptionUnlock : formatIdOptionLock;

				labelOptionValue.SetTextWithId(format, executionChance, VipManager.instance.GetBrandName(SponsorInfo.Vip_ID));
			}
		}

		private void RefreshNewIconOnTab()
		{
			foreach (GradeGroup group in gradeGroupTable.Values)
			{
				if (group != null && group.newIcon != null)
				{
					group.newIcon.Refresh();
				}
			}
		}

		private void OnScrollingSponsorSet(UIRecyclingListItem item, int index)
		{
			// Called by the scroll view for each item it fills. Out-of-range indexes and items
			// without a UISponsorSet are skipped.
			if (item == null || sponsorSets == null || index < 0 || index >= sponsorSets.Count) { return; }

			UISponsorSet ui = item.GetComponent<UISponsorSet>();

			if (ui == null) { return; }

			SponsorSetData data = sponsorSets[index];

			ui.Set(data);

			// Items are recycled, so the handler is removed before it is added to keep one
			// subscription per item.
			ui.onSetClick -= OnSetClick;
			ui.onSetClick += OnSetClick;

			ui.onCollectionClick -= OnCollectionClick;
			ui.onCollectionClick += OnCollectionClick;

			IPlayable playable = ui;

			// Only items with something to play are queued. Refilling the same index replaces the
			// earlier entry.
			if (playable != null && playable.Count > 0)
			{
				playings[index] = playable;
			}
		}

		private void OnSetClick(GameObject obj)
		{
			// The coroutine waits one frame, so the tab icons are refreshed after the rest of that
			// frame's click handling.
			StartCoroutine(RefreshNewIconWithDelay());
		}

		private void OnCollectionClick(GameObject obj)
		{
			StartCoroutine(RefreshNewIconWithDelay());
		}

		private IEnumerator RefreshNewIconWithDelay()
		{
			yield return null;

			RefreshNewIconOnTab();
		}

		private IEnumerator PlayEffectWithDelay()
		{
			yield return null;

			PlayEffect();
		}

		// 씬 로딩이 모두 끝난 뒤 이벤트 호출됩니다.
		// 연출 시작은 이 함수가 호출된 다음에 이뤄져야 합니다.
		private void OnSceneChangeEnd(GameSceneData scene)
		{
			GameManager.instance.onSceneChangeEnd -= OnSceneChangeEnd;

			// Effects must not start before this point, so playback begins only after scene
			// loading has finished.
			Play();
		}

		/// <summary>
		/// With queued effects, the effect chain runs first and ends in the upgrade check inside
		/// OnProgressPlayFinished. Without them, the upgrade check happens here straight away.
		/// </summary>
		private void Play()
		{
			if (playings.Count > 0)
			{
				// 승급이 이루어졌으면서 새롭게 획득한 수집품 목록이 있는 경우 == 재진입
				// 최초 UI 오픈의 경우에도 여기를 지나감.
				//필요시 재생.
				PlayEffect();
				return;
			}

			bool canUpgrade = VipManager.instance.CanUpgrade(SponsorInfo.Vip_ID, SelectedGrade);

			//승급시도.
			if (canUpgrade)
			{
				RequestUpgrade();
			}
		}

		private void PlayEffect()
		{
			if (playings.Count == 0)
			{
				return;
			}

			// The wait overlay stays up through the whole effect chain. It is released in
			// OnProgressPlayFinished or by the upgrade callbacks.
			Wait(true);

			IPlayable playable = playings.Values[0];

			if (playable != null)
			{
				playable.Play(OnEffectPlayFinished);
			}
		}

		private void PlayProgress()
		{
			IPlayable playable = progressInfo;

			if (playable == null)
			{
				return;
			}

			playable.Play(OnProgressPlayFinished);
		}

		/// <summary>
		/// Removes the finished item and plays the next one. When the queue empties, the progress
		/// bar plays next.
		/// </summary>
		private void OnEffectPlayFinished(IPlayable target)
		{
			if (playings.ContainsValue(target))
			{
				int index = playings.IndexOfValue(target);
				playings.RemoveAt(index);
			}

			if (playings.Count == 0)
			{
				PlayProgress();
				return;
			}

			PlayEffect();
		}

		/// <summary>
		/// After the progress animation, an upgrade is requested when allowed; otherwise the wait
		/// overlay is released.
		/// </summary>
		private void OnProgressPlayFinished(IPlayable target)
		{
			VipOptionData optionData = SponsorInfo.data.GetOptionData(SelectedGrade);

			//승급가능여부확인.
			bool canUpgrade = VipManager.instance.CanUpgrade(SponsorInfo.Vip_ID, SelectedGrade);

			//승급조건을 만족하면 승급요청.
			if (canUpgrade)
			{
				RequestUpgrade();
			}
			//승급조건이 아직 충족되지 않은 경우.
			else
			{
				Wait(false);
			}
		}

		private void Wait(bool wait)
		{
			if (wait)
			{
				UIWaitResponse.instance.Add(this, true);
			}
			else
			{
				UIWaitResponse.instance.Remove(this);
			}
		}

		//후원사 업데이트(승급) 요청.
		private void RequestUpgrade()
		{
			VipOptionData optionData = SponsorInfo.data.GetOptionData(SelectedGrade);

			if (optionData == null)
			{
				Wait(false);
				return;
			}

			Wait(true);

			if (AchievementManager.instance.IsRewarded(optionData.unlockId) == false)
			{
				AchievementManager.instance.RequestComplete(optionData.unlockId,
				                                            (MaldivesResult result, AchievementStatus achievement, List<GameItemReward> rewards) =>
				                                            {
					if (result.isSuccess)
					{
						RequestUpgrade();
					}
					else
					{
						OnRequestUpgradeError(result);
					}
				});
				return;
			}

			VipManager.instance.Upgrade(SponsorInfo.Vip_ID, SelectedGrade, (MaldivesResult result, List<VipInfo> list) =>
			                            {
				Wait(false);

				//승급요청이 성공한 경우.
				if (result.isSuccess)
				{
					// Reloaded so that Current and the unlock state reflect the new grade before
					// the popup and tab icons read them.
					SponsorInfo = VipManager.instance.GetVipInfo(SponsorInfo.Vip_ID);

					//해당 승급으로 인해 개방된 옵션에 대한 팝업 노출.
					ShowUpgradePopup();

					RefreshNewIconOnTab();
				}
				else
				{
					OnRequestUpgradeError(result);
				}
			});
		}

		private void OnRequestUpgradeError(MaldivesResult result)
		{
			Wait(false);

			// The server-failure popup is given the controller's Restart as its callback.
			UIPopupShortcut.CreateServerRequestFailed(result, TelteRexController.Instance.Restart);
		}

		private void Select(VipGradeType grade)
		{
			GradeGroup group = null;
			gradeGroupTable.TryGetValue(grade, out group);
			if (group != null)
			{
				if (group.Selected)
				{
					Set(grade);
				}
				else
				{
					group.Select();
				}
			}
		}

		public void OnAfterDeserialize()
		{
			gradeGroupTable = new Dictionary<VipGradeType, GradeGroup>();

			if (gradeGroups != null)
			{
				foreach (GradeGroup group in gradeGroups)
				{
					// A later entry with the same grade replaces an earlier one.
					gradeGroupTable[group.grade] = group;
				}
			}
		}

		public void OnBeforeSerialize()
		{}

		[ContextMenu("Upgrade Popup")]
		private void ShowUpgradePopup()
		{
			Intent it = new Intent();
			it.AddIntentData<int>("SponsorId", SponsorInfo.Vip_ID);
			it.AddIntentData<VipGradeType>("SponsorGrade", SelectedGrade);

			UIPopupUtil.ShowPopup("SponsorUpgradePopup", it, true);
		}

		/// <summary>
		/// Reads the grade from the first tab that is on; it stays 0 when none is on, and then only
		/// Play runs. When the grade changes, pooled effects are despawned and notification icons
		/// reset before the new grade is set. Play is called in every case.
		/// </summary>
		public void OnChangeTab()
		{
			VipGradeType grade = 0;

			foreach (GradeGroup group in gradeGroups)
			{
				if (group.Selected)
				{
					grade = group.grade;
					break;
				}
			}

			if (grade != 0)
			{
				if (SelectedGrade != grade)
				{
					EffectObject.DespawnAll(PoolExtension.PoolName.Sponsor);
					PoolExtension.DespawnAll(PoolExtension.PoolName.Sponsor);
                    UINotificationIcon.ResetAll();
                    RefreshNewIconOnTab();
				}

				Set(grade);
			}

			Play();
		}
    }
}
