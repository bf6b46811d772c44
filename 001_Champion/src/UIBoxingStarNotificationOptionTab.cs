/*
 * Shows the notification settings: a master toggle, per-type toggles and an optional night toggle.
 * It reads their state from NotificationHelper when the tab is entered and writes changes back to
 * it. OnEnterPanel maps each toggle to its notification type and fills in the toggles, and it sets
 * isInitialized only after one fixed update, so the change handlers ignore anything fired during
 * setup. Switching the master toggle sets every child to match, and child toggles cannot be
 * switched on while the master is off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Evdebex.Notification;
using TelteRex;

public class UIBoxingStarNotificationOptionTab : UITabActivity
{
	[SerializeField]
	protected UIToggle toggleNotification;
	[SerializeField]
	protected UIToggle toggleSkillTraining;
	[SerializeField]
	protected UIToggle toggleDefenceResult;
	[SerializeField]
	protected UIToggle toggleSpecialBox;
	[SerializeField]
	protected UIToggle toggleChampionLeagueShield;
	[SerializeField]
	protected UIToggle toggleNightNotification;
	[SerializeField]
	protected GameObject nightNotificationObj;
	[SerializeField]
	protected UIReceiveEmail receiveEmail;

	/// <summary>
	/// Includes the master toggle, mapped to ALL; the night toggle is not in this map and is
	/// handled separately by Apply.
	/// </summary>
	private Dictionary<UIToggle, NotificationTypes> toggles;
	private bool isInitialized = false;

	private bool isNotificationEnabled = true;

	private void UpdateToggles(bool all = true)
	{
		isNotificationEnabled = NotificationHelper.allow;
		toggleNotification.value = isNotificationEnabled;

		if (all)
		{
			foreach (var kv in toggles)
			{
				// Children show their stored per-type setting only while notifications are allowed
				// overall; otherwise they show off.
				kv.Key.value = isNotificationEnabled ? NotificationHelper.GetAllow(toggles[kv.Key]) : false;
			}
		}
		
		if (nightNotificationObj != null)
		{
			toggleNightNotification.value = isNotificationEnabled && NotificationHelper.allowNight;
		}
	}

	public override void OnEnterPanel()
	{
		// The night option is kept only in domestic builds; elsewhere its object is destroyed, and
		// the null checks below then skip all night handling.
		if (nightNotificationObj != null && !MaldivesNative.IsDomestic())
		{
			GameObjectUtils.SafeDestroy(nightNotificationObj);
			nightNotificationObj = null;
		}
		
		isInitialized = false;

		toggles = new Dictionary<UIToggle, NotificationTypes>();
		toggles[toggleNotification] = NotificationTypes.ALL;
		toggles[toggleSkillTraining] = NotificationTypes.SKILL_TRAIN_DONE;
		toggles[toggleDefenceResult] = NotificationTypes.DEFENCE_RESULT;
		toggles[toggleSpecialBox] = NotificationTypes.CHAMPION_SPECIALBOX;
		toggles[toggleChampionLeagueShield] = NotificationTypes.CHAMPIONLEAGUE_SHIELD;
		UpdateToggles();

		if (receiveEmail != null)
			receiveEmail.Refresh();

		StartCoroutine(DelayedInitialize());
	}

	IEnumerator DelayedInitialize()
	{
		yield return YieldInstructionCache.WaitForFixedUpdate;
		isInitialized = true;
	}

	private void Apply(UIToggle toggle)
	{
		if (toggle == toggleNightNotification)
		{
			NotificationHelper.AllowNight(toggle.value);
		}
		else
		{
			NotificationTypes ntype;
			// A toggle with no mapped type is ignored.
			if (!toggles.TryGetValue(toggle, out ntype))
				return;

			NotificationHelper.Allow(ntype, toggle.value);
		}
	}

	public void OnNotificationChanged()
	{
		if (!isInitialized)
			return;

		SetNotification();
	}

	private void SetNotification()
	{
		isNotificationEnabled = toggleNotification.value;

		Apply(toggleNotification);
		if (nightNotificationObj != null)
		{
			// Night notifications follow the master toggle whenever it changes.
			toggleNightNotification.value = isNotificationEnabled;
			Apply(toggleNightNotification);
		}

		foreach (var kv in toggles)
		{
			// Skips the master toggle itself, which was already applied above.
			if (kv.Value == NotificationTypes.ALL)
				continue;

			kv.Key.value = isNotificationEnabled;
			Apply(kv.Key);
		}
	}

	public void OnSkillTrainingChanged()
	{
		if (!isInitialized)
			return;

		// While the master is off, the toggle is forced back to false and nothing is stored.
		if (isNotificationEnabled)
			Apply(toggleSkillTraining);
		else
			toggleSkillTraining.value = false;
	}

	public void OnDefenceResultChanged()
	{
		if (!isInitialized)
			return;

		if (isNotificationEnabled)
			Apply(toggleDefenceResult);
		else
			toggleDefenceResult.value = false;
	}

	public void OnSpecialBoxChanged()
	{
		if (!isInitialized)
			return;

		if (isNotificationEnabled)
			Apply(toggleSpecialBox);
		else
			toggleSpecialBox.value = false;
	}

	public void OnChampionLeagueShieldChanged()
	{
		if (!isInitialized)
			return;

		if (isNotificationEnabled)
			Apply(toggleChampionLeagueShield);
		else
			toggleChampionLeagueShield.value = false;
	}

	public void OnNightNotificationChanged()
	{
		if (!isInitialized)
			return;

		if (isNotificationEnabled)
			Apply(toggleNightNotification);
		else
			toggleNightNotification.value = false;
	}

	public override void OnLeavePanel()
	{
	}

	public override void OnClose()
	{
	}
}
