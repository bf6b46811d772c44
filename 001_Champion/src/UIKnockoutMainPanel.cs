/*
 * Main knockout panel. On enter it shows the time left until the next week, requests the player's
 * info and then any previous weekly reward, the ranking and the button state, and fills up to
 * three top ranker cards. It also brings in the top ranker scene as a background. If that scene is
 * not already active, LoadTopRankers waits until the scene change has ended and the cards are
 * initialized before it loads the scene. OnExit stops that coroutine and the ranker scene.
 */
using Champion;
using Champion.SceneManagement;
using Champion.UI;
using Evdebex;
using Evdebex.KnockOutGame;
using Evdebex.MatchBot;
using Evdebex.Xml;
using TelteRex.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIKnockoutMainPanel : UIPanelActivity
{
	[SerializeField]
	private UIRemainTime leftTime;

	[SerializeField]
	private UIKnockoutTopRankerInfo[] topRankerInfos;

	[SerializeField]
	private UIButton knockoutButton;

	[SerializeField]
	private GameObject disableObject;

	private bool isSceneChangeEnd;

	private bool isTopRankerInitialized;

	private KnockoutTopRanker knockoutTopRanker;

	public override void OnEnter()
	{
		base.OnEnter();
		isSceneChangeEnd = false;
		isTopRankerInitialized = false;
		// Once the stored next-week time has passed, the panel shows the change popup and skips
		// every request below.
		if (CommonUtil.IsExpired(Constants.NextWeekDateTime))
		{
			MonoSingleton<KnockoutManager>.instance.ShowChangeKnockoutInfoPopup();
			return;
		}
		leftTime.Set(Constants.NextWeekDateTime);
		// Runs after the player info arrives. The season reward popup opens only once the weekly
		// reward request itself completes.
		MonoSingleton<KnockoutManager>.instance.RequestPlayerInfo(delegate
		{
			if (MonoSingleton<KnockoutManager>.instance.isPrevReward)
			{
				MonoSingleton<KnockoutManager>.instance.RequestWeeklyReward(delegate
				{
					UIPopupUtil.ShowPopup("KnockoutSeasonRewardPopup");
				});
			}
			MonoSingleton<KnockoutManager>.instance.UpdateRanking();
			knockoutButton.isEnabled = MonoSingleton<KnockoutManager>.instance.IsKnockoutButtonEnabled;
		});
		MonoSingleton<KnockoutManager>.instance.UpdateTopRankerInfo(InitTopRankerInfo);
		// When the ranker scene is already active it is re-initialized rather than loaded again.
		// Otherwise both flags reset above must become true before LoadTopRankers continues, and
		// the scene-change handler unsubscribes itself after one call.
		if (IsTopRankerSceneActive())
		{
			if (knockoutTopRanker != null)
			{
				knockoutTopRanker.Init();
			}
		}
		else
		{
			MonoSingleton<GameManager>.instance.onSceneChangeEnd += OnSceneChangeEnd;
			StartCoroutine(LoadTopRankers());
		}
	}

	public override void OnExit()
	{
		StopAllCoroutines();
		if (knockoutTopRanker != null)
		{
			knockoutTopRanker.Stop();
		}
		base.OnExit();
	}

	private void OnSceneChangeEnd(GameSceneData gameSceneData)
	{
		MonoSingleton<GameManager>.instance.onSceneChangeEnd -= OnSceneChangeEnd;
		isSceneChangeEnd = true;
	}

	public void OnClickNextButton()
	{
		MonoSingleton<GameManager>.instance.Goto("KnockoutInfoMode");
	}

	public void OnClickShopButton()
	{
		MonoSingleton<GameManager>.instance.Goto("KnockoutShopMode");
	}

	private void InitTopRankerInfo()
	{
		if (disableObject != null)
		{
			disableObject.SetActive(false);
		}
		List<KnockOutRankerInfo> top3RankerKnockoutInfoList = MonoSingleton<KnockoutManager>.instance.top3RankerKnockoutInfoList;
		List<MatchUserProfile> top3RankerProfileList = MonoSingleton<KnockoutManager>.instance.top3RankerProfileList;
		List<KnockOutRankingInfo> top3RankerKnockoutDataList = MonoSingleton<KnockoutManager>.instance.top3RankerKnockoutDataList;
		// Without profile or ranking data, all cards are hidden and the disable object is shown.
		// The flag is still set so that loading the background scene is not held up.
		if (top3RankerProfileList == null || top3RankerKnockoutDataList == null)
		{
			foreach (UIKnockoutTopRankerInfo topRankerInfo in topRankerInfos)
			{
				topRankerInfo.gameObject.SetActive(false);
			}
			if (disableObject != null)
			{
				disableObject.SetActive(true);
			}
			isTopRankerInitialized = true;
			return;
		}
		for (int j = 0; j < topRankerInfos.Length; j++)
		{
			// Stops at the first index that lacks profile or ranking data. With 2 entries and 3
			// cards, cards 0 and 1 are filled and card 2 is hidden with the disable object shown.
			if (top3RankerProfileList.Count <= j || top3RankerKnockoutDataList.Count <= j)
			{
				topRankerInfos[j].gameObject.SetActive(false);
				if (disableObject != null)
				{
					disableObject.SetActive(true);
				}
				break;
			}
			int likeFlag = MonoSingleton<KnockoutManager>.instance.IndexToLikeFlag(j);
			topRankerInfos[j].gameObject.SetActive(true);
			// The like count comes from the info entry whose member index matches. With no match,
			// the info is null and the card shows zero likes.
			KnockOutRankerInfo rankerInfo = (top3RankerKnockoutInfoList != null) ? top3RankerKnockoutInfoList.Find((KnockOutRankerInfo info) => info.member_idx == top3RankerProfileList[j].MemberIdx) : null;
			topRankerInfos[j].SetInfo(rankerInfo, top3RankerProfileList[j], top3RankerKnockoutDataList[j], likeFlag, RefreshTopRankerInfo);
		}
		// With the default empty parameter, no card's effect is turned on.
		OnTopRankerFxOn();
		RefreshTopRankerInfo();
		isTopRankerInitialized = true;
	}

	/// <summary>
	/// Passed to each card as its callback. It reapplies the manager's like flags and like counts,
	/// and pairs cards with the info list by position, not by member index.
	/// </summary>
	private void RefreshTopRankerInfo()
	{
		List<KnockOutRankerInfo> top3RankerKnockoutInfoList = MonoSingleton<KnockoutManager>.instance.top3RankerKnockoutInfoList;
		if (top3RankerKnockoutInfoList == null)
		{
			return;
		}
		for (int i = 0; i < topRankerInfos.Length; i++)
		{
			if (top3RankerKnockoutInfoList.Count > i)
			{
				topRankerInfos[i].Refresh(MonoSingleton<KnockoutManager>.instance.LikeFlag, top3RankerKnockoutInfoList[i]);
			}
		}
	}

	public void OnClickLeaderBoardButton()
	{
		Intent intent = new Intent();
		intent.AddIntentData("ActiveTab", UILeaderBoard.TabID.Knockout_Tab);
		MonoSingleton<GameManager>.instance.Goto("LeaderBoardMode", intent);
	}

	private IEnumerator LoadTopRankers()
	{
		// OnEnter resets both flags, so each enter waits again.
		yield return new WaitUntil(() => isSceneChangeEnd && isTopRankerInitialized);
		MonoSingleton<GameManager>.instance.sceneManager.AddBackground(KnockoutTopRanker.SCENE_NAME, OnAddBackground);
	}

	private bool IsTopRankerSceneActive()
	{
		return SceneManager.GetActiveScene().name == KnockoutTopRanker.SCENE_NAME;
	}

	/// <summary>
	/// Makes the loaded scene active and switches cameras before looking up its KnockoutTopRanker,
	/// which may not be found.
	/// </summary>
	private void OnAddBackground(Scene scene)
	{
		SceneManager.SetActiveScene(scene);
		MonoSingleton<GameManager>.instance.sceneManager.ChangeCamera();
		knockoutTopRanker = UnityEngine.Object.FindObjectOfType<KnockoutTopRanker>();
		if (knockoutTopRanker != null)
		{
			knockoutTopRanker.Init();
		}
	}

	/// <summary>
	/// The parameter is a 1-based rank, so "2" turns on only card index 1's effect. A string that
	/// does not parse gives 0, which turns every effect off.
	/// </summary>
	public void OnTopRankerFxOn(string param = "")
	{
		int.TryParse(param, out int result);
		for (int i = 0; i < topRankerInfos.Length; i++)
		{
			topRankerInfos[i].SetFx(i + 1 == result);
		}
	}
}
