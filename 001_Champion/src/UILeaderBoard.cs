/*
 * Shows the leaderboard with three tabs: division ranking, total ranking and knockout ranking.
 * OnEnter backs up the replay profile and requests the division and knockout rankings; each result
 * callback fills its recycling scroll view, and the OnChangeIndex callbacks bind one row per
 * index. The knockout callback then selects the tab remembered from the intent or the last click,
 * or the division tab otherwise. Clicking a tab scrolls to a remembered member or to your own rank
 * and, after a short delay, loads the top ranker's profile. Profile widgets are backed up before
 * they are filled and restored when the tab changes or the panel is left. selectedMemberIdx keeps
 * a member chosen in a row across a trip to the profile panel and back.
 */
using UnityEngine;
using System.Collections.Generic;
using Evdebex;
using Champion.SceneManagement;
using Champion.UI;
using Evdebex.Xml;
using Evdebex.DivisionLeague;
using Evdebex.Constants;
using Evdebex.StringTable;
using System;
using TelteRex;
using Evdebex.Rewards;
using Evdebex.KnockOutGame;
using Evdebex.UserData;
using Evdebex.GameAuth;
using Evdebex.MatchRound;

public class UILeaderBoard : UIPanelActivity
{
	public enum TabID
	{
		Division_Tab = 0,
		Total_Tab = 1,
		Knockout_Tab = 2
	}

	/// <summary>
	/// Key into topRanking for the total ranking list.
	/// </summary>
	private readonly int TOTAL_RANK = 1;
	/// <summary>
	/// The tab GameObject to select next, set from the intent in HandleContext and on every tab
	/// click.
	/// </summary>
	private GameObject preTabObject;

	[SerializeField]
	private List<GameObject> disableObj = new List<GameObject>();
	private DivisionRanking curRanking;
	private Dictionary<int, DivisionTopRanking> topRanking;

	/// <summary>
	/// First and last rank (1-based, inclusive) that can be challenged, set in InitRankingData.
	/// </summary>
	private int rankerMatchMaxUp;
	private int rankerMatchMaxDown;

	[SerializeField]
	private UITabButton divisionTabButton;
	[SerializeField]
	private UITabButton totalTabButton;
	[SerializeField]
	private UITabButton knockoutTabButton;

	//자신의 UI
	[SerializeField]
	private UISprite championSprite;
	[SerializeField]
	private UILabelHelper divisionExpireTime;
	[SerializeField]
	private UILabelHelper divisionRanking;
	[SerializeField]
	private UILabelHelper tipLable;

	//랭킹판 UI
	//탭별 랭킹 스크롤뷰
	[SerializeField]
	private UIRecyclingScrollView divisionScrollView;
	[SerializeField]
	private UIRecyclingScrollView TotalScrollView;
	[SerializeField]
	private UIRecyclingScrollView knockoutScrollView;
	//자신의 리스트  아이템
	[SerializeField]
	private UILeaderBoardListItem myListItem;
	[SerializeField]
	private UILeaderBoardListItem knockoutMyListItem;
	[SerializeField]
	private GameObject noneObject;

	[SerializeField]
	private Transform spawnTarget;
	[SerializeField]
	private GameObject spawnPrefab;

	//스크롤뷰에 리스트에 아이템이 있으면 최상위을 프로필 UI로 사용
	//아이템이 없으면 고정 Default 이미지와 떠 안타어로 대체
	//string, 이미지 2개 필요.																	
	[SerializeField]
	private UITopRankerProfile topRankerProfile;
	[SerializeField]
	private UITopRankerProfile knockoutTopRankerProfile;
	[SerializeField]
	private GameObject notAvailable;
	[SerializeField]
	private GameObject notAvailable_knockout;

	private UICommonRewardIcon rewardItem;

	/// <summary>
	/// Member picked in a list row. It is -1 when unset, and the Reposition methods clear it after
	/// scrolling to that member once.
	/// </summary>
	private long selectedMemberIdx;

	public const string INTENT_ACTIVE_TAB = "ActiveTab";

	private UITabButton defaultTabButton;

	private int boxerLayer = 9;

	/// <summary>
	/// The last tab whose top-ranker profile was filled. It decides which profile widget is
	/// restored on tab change and on exit.
	/// </summary>
	private TabID lastProfileTabID;

	private bool isRankingData
	{
		// Division data counts only when the list is non-empty and contains the player's own
		// entry.
		get { return curRanking != null && curRanking.Count > 0 && curRanking.MyData != null; }
	}

	private bool isTotalRankingData
	{
		get { return topRanking != null && topRanking.Count > 0; }
	}

	private bool isKnockoutRankingData
    {
        get { return MonoSingleton<KnockoutManager>.instance.CurrentTopRankingList != null && MonoSingleton<KnockoutManager>.instance.CurrentTopRankingList.Count > 0; }
    }

	//SR 매치 재도전 제한 시간
	private double LOGOUT_EXPIRED_TIEM
	{
		get
		{
			double duration = 0;
			// Falls back to 0 minutes when the constant is missing, because TryGetValue leaves
			// duration at its default.
			ConstantTable.Items.TryGetValue(ConstantsType.LOGOUT_PROTECT_TIME, out duration);
			return duration;
		}
	}

	//SR 매치 (1회 당 리소스)
	private short MATCHE_REQUIRE_COST
	{
		get
		{
			double power = 0;
			ConstantTable.Items.TryGetValue(ConstantsType.DIVISION_MATCH_COST, out power);
			return (short)power;
		}
	}

	//SR 매치 (승리 시 점수 감소 방지 핸들러 값)
	private long DECREASE_PROTECT_HANDLER
	{
		get
		{
			double handler = 0;
			// handler is never assigned, so this is always 0. In row binding, only opponents with
			// a score of 0 or less are blocked by this check.
			return (long)handler;
		}
	}

	public override void HandleContext(Intent it)
	{
		base.HandleContext(it);

		if (it.Contains(INTENT_ACTIVE_TAB))
		{
			// The intent value is cast to TabID. Values outside the three cases leave preTabObject
			// unchanged.
			switch ((TabID)it[INTENT_ACTIVE_TAB])
			{
			case TabID.Division_Tab:
				preTabObject = divisionTabButton.gameObject;
				break;
			case TabID.Total_Tab:
				preTabObject = totalTabButton.gameObject;
				break;
			case TabID.Knockout_Tab:
				preTabObject = knockoutTabButton.gameObject;
				break;
			}
		}
	}
		
	public override void OnEnter()
	{
		defaultTabButton = divisionTabButton;
		// The player's layer is read each time the panel is entered.
		boxerLayer = GameManager.player.gameObject.layer;

		//선수교체 화면 이상무 Back 버튼으로 뒤로가기 인지 확인
		Intent nowContext = MonoSingleton<GameManager>.instance.sceneManager.GetContext();
		if (nowContext == null || !nowContext.Contains("IS_BACK"))
		{
			// selectedMemberIdx survives only when coming back with IS_BACK, so the list can
			// scroll back to the member whose profile was opened.
			selectedMemberIdx = -1;
		}

		//부모.OnEnter
		base.OnEnter();

		//임시 처리
		notAvailable.SetActive(true);
		// Placeholders stay visible until the top-ranker profile request succeeds in
		// SetTotalRankProfile or SetKnockoutProfile.
		topRankerProfile.gameObject.SetActive(false);

		notAvailable_knockout.gameObject.SetActive(true);
		knockoutTopRankerProfile.gameObject.SetActive(false);

		//리플레이 seed 값 임시 백업
		ReplayService.BackUpUserProfile();

		//디비전 랭킹 얻어오기
		MonoSingleton<DivisionLeagueManager>.instance.LoadRanking(OnResultDivisionLeague);

		//노크아웃 랭킹
		MonoSingleton<KnockoutManager>.instance.UpdateRanking(OnResultUpdateKnockoutRanking);
    }

	public override void OnExit()
	{
		// The last tab's backed-up top-ranker profile is restored, then the replay backup taken in
		// OnEnter is restored.
		switch (lastProfileTabID)
		{
		case TabID.Total_Tab:
			topRankerProfile.Restore();
			break;

		case TabID.Knockout_Tab:
			knockoutTopRankerProfile.Restore();
			break;

		default:
			break;
		}
		ReplayService.RestoreUserProfile();
		// Reset so that a later entry does not restore a profile from this visit.
		lastProfileTabID = TabID.Division_Tab;

		//부모.OnExit
		base.OnExit();
	}

	private void SetTotalRankProfile()
	{
		DivisionTopRanking totalRank = null;

		if (topRanking != null && topRanking.TryGetValue(TOTAL_RANK, out totalRank) && totalRank != null && totalRank.Count > 0)
		{
			long topRankerId = totalRank[0].MEMBER_IDX;

			// Restore, then Backup, returns the widget to its saved state and saves it again
			// before it is filled with another player's data.
			topRankerProfile.Restore();
			topRankerProfile.Backup();

			DivisionLeagueService.GetTopRankerProfile(
				topRankerId,
				(UserProfileData profile) =>
			{
				//1등 플레이어 정보가 있으면..
				if (profile == null)
				{
					return;
				}
				// The placeholder is swapped for the profile only when the request returns a
				// profile; with null, the placeholder stays.
				notAvailable.SetActive(false);
				topRankerProfile.gameObject.SetActive(true);
				topRankerProfile.SetUserData(topRankerId, profile);

			});
		}
		else
		{
			notAvailable.SetActive(true);
			topRankerProfile.gameObject.SetActive(false);
		}
	}

	private void SetKnockoutProfile()
	{
		// The rank 1 entry of the knockout list is at index 0, and that player's profile is
		// requested.
		if (MonoSingleton<KnockoutManager>.instance.CurrentTopRankingList.Count > 0)
        {
		  	//현재 랭킹의 1위 유저의 데이터를 요청하여 설정합니다.
		 	long topRankerId = MonoSingleton<KnockoutManager>.instance.CurrentTopRankingList[0].MEMBER_IDX;
		  	knockoutTopRankerProfile.Restore();
		  	knockoutTopRankerProfile.Backup();

		  	DivisionLeagueService.GetTopRankerProfile(topRankerId, (UserProfileData profile) => {
		   	  // 1등 플레이어 정보가 있으면..
		   	  if (profile == null)
		   	  {
		     	return;
		   	  }

		   	  notAvailable_knockout.gameObject.SetActive(false);
		   	  knockoutTopRankerProfile.gameObject.SetActive(true);
		   	  knockoutTopRankerProfile.SetUserData(topRankerId, profile);
		 	});
		}
		else
		{
            notAvailable_knockout.gameObject.SetActive(true);
            knockoutTopRankerProfile.gameObject.SetActive(false);
        }
	}

	private void SetNextTapButton()
	{
		// This reopens the remembered tab, or the division tab when none is remembered.
		if(preTabObject != null)
		{
			OnClickTabButton(preTabObject);
		}
		else
		{
			OnClickTabButton(defaultTabButton.gameObject);
		}
	}

	private void OnResultDivisionLeague(MaldivesResult result)
	{
		if (result.isSuccess == false)
		{
			// 서버 점검 등의 사유로 처리할 수 없음
			UIPopupShortcut.CreateServerRequestFailed(result);
			return;
		}

		//랭킹정보가 있는지 여부에 따른 처리
		if(InitRankingData())
		{
			//자신의 정보와 보상을 수령할 수 있는지 여부를 텍스트로 
			SetRewardItem();
			
			//자신의 정보를 텍스트로 
			SetDivisionRankingInfo();
			
			//디비전 스크롤 리스트 초기화
			SetDivisionScrollList();
			
			//토탈 스크롤 리스트 초기화
			SetTotalScrollList();
		}
		else
		{
			// With no ranking data, every object in disableObj is hidden and the empty-state
			// object is shown in their place.
			foreach (GameObject obj in disableObj)
			{
				obj.gameObject.SetActive(false);
			}
			noneObject.SetActive(true);

			//리그가 리셋되고 랭킹 정보가 갱신되지 않았을때.
			string warningStr = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("FeedbackToast_NotEnoughResources");
			Toast warning = Toast.Create(warningStr);
			warning.Show();
		}

		// The one-second countdown starts whether or not ranking data was found.
		InvokeRepeating("UpdateTime", 0f, 1f);
	}

	private void OnResultUpdateKnockoutRanking()
    {
        if (knockoutScrollView != null && MonoSingleton<KnockoutManager>.instance.CurrentTopRankingList.Count != 0)
        {
			// The scroll view is set up only when the knockout list is non-empty, but your own
			// knockout row is filled either way.
			knockoutScrollView.Initialization(MonoSingleton<KnockoutManager>.instance.CurrentTopRankingList.Count, OnChangeIndexKnockoutRanking);
        }

        knockoutMyListItem.InitListItem(MonoSingleton<KnockoutManager>.instance.myRankingInfo, this);
        
		SetNextTapButton();
    }

	/// <summary>
	/// 모든 탭의 남은 시간을 업데이트해줍니다.
	/// </summary>
	private void UpdateTime()
    {
        // Called every second by InvokeRepeating from OnResultDivisionLeague.
        TimeSpan remainTime = MonoSingleton<DivisionLeagueManager>.instance.NextRankingRemainTime;

        if (remainTime > TimeSpan.Zero)
        {
            divisionExpireTime.DoRefresh(remainTime.ToString(2));
        }
        else
        {
            // When the time has run out, the repeating call stops and the label switches to the
            // league restart guide text.
            CancelInvoke("UpdateTime");

            divisionExpireTime.DoRefresh(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_LeagueRestartReadyGuide"));
        }
    }

	/// <summary>
	/// 디비전 리그 랭킹 정보 초기화
	/// </summary>
	/// <returns>랭킹정보가 있는지 여부</returns>
	private bool InitRankingData()
	{
		curRanking = MonoSingleton<DivisionLeagueManager>.instance.curRanking;
		topRanking = MonoSingleton<DivisionLeagueManager>.instance.curTopRanking;

		if (isRankingData == false)
		{
			return false;
		}

		// Example: MyRank 10, RANGE_UP 3, RANGE_DOWN 3, Count 12 gives up = 7 and down = 13, which
		// is clamped to 12. MyRank 2 with RANGE_UP 3 gives -1, which is raised to 1.
		rankerMatchMaxUp = curRanking.MyRank - (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.DIVISION_MATCH_RANGE_UP);
		rankerMatchMaxUp = rankerMatchMaxUp > 0 ? rankerMatchMaxUp : 1;

		rankerMatchMaxDown = curRanking.MyRank + (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.DIVISION_MATCH_RANGE_DOWN);
		rankerMatchMaxDown = rankerMatchMaxDown > curRanking.Count ? curRanking.Count : rankerMatchMaxDown;

		tipLable.DoRefresh(rankerMatchMaxUp, rankerMatchMaxDown);
		

		return true;
	}

	/// <summary>
	/// 자신의 보상 항목을 생성후 설정 합니다.
	/// </summary>
	private void SetRewardItem()
	{
		// The reward icon is spawned under spawnTarget only once and reused on later loads. If
		// spawning fails, nothing is shown.
		if (rewardItem == null)
		{
			rewardItem = GameObjectUtils.AttatchObject<UICommonRewardIcon>(
				spawnTarget,
				spawnPrefab
			);
			if (rewardItem == null)
			{
				return;
			}
		}

		//순위별 보상, 출석 보상
		List<RewardItem> rewardItems = BaseTable<int, DivisionLeagueGrade, DivisionLeagueContainer, DivisionLeagueTable>.Instance.GetRewardItem((int)Constants.CurWeekIdx, curRanking.MyData.DIVISION, curRanking.MyRank, 0, false);
		if(rewardItems == null || rewardItems.Count == 0)
		{
			//보상정보가 이상하면 그냥 리턴..
			return;
		}
			
		//보상을 설정 합니다.
		rewardItem.Init(rewardItems);

	}

	/// <summary>
	/// 자신의 랭킹 정보를 설정 합니다.
	/// </summary>
	private void SetDivisionRankingInfo()
	{
		if (divisionRanking == null || divisionExpireTime == null)
		{
			return;
		}

		divisionRanking.DoRefresh(curRanking.MyRank);
	}

	/// <summary>
	/// 디비전 순위 초기화
	/// </summary>
	private void SetDivisionScrollList()
	{
		if (divisionScrollView != null)
		{
			// One row per division entry; each row is bound in OnChangeIndexDivisionRanking.
			divisionScrollView.Initialization(curRanking.Count, OnChangeIndexDivisionRanking);
		}
	}

	private void SetTotalScrollList()
	{
		if (TotalScrollView != null && topRanking != null)
		{
			// This reads the TOTAL_RANK entry of topRanking directly.
			DivisionTopRanking totalRank = topRanking[TOTAL_RANK];

			TotalScrollView.Initialization(totalRank.Count, OnChangeIndexTotalRanking);

			DivisionTopRankingProfileData myHistory = MonoSingleton<DivisionLeagueManager>.instance.myTopRanking;
			if(myHistory != null)
			{
			  // Your own row in the total tab uses yesterday's and today's rank to pick its change
			  // sprite. Without history, 0 and 0 are used.
			  myListItem.SetChangeRankSprite(myHistory.YESTERDAY_RANK, myHistory.TODAY_RANK, MonoSingleton<DivisionLeagueManager>.instance.TopRankCount);
			  myListItem.InitListItem(this, myHistory);
			}
			else
			{
			  myListItem.SetChangeRankSprite(0, 0, MonoSingleton<DivisionLeagueManager>.instance.TopRankCount);
			  myListItem.InitListItem(this, myHistory);
			}
		}
		else
		{
			string warningStr = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_ChampionLeagueRank_TotalRank_RankingNoneGuide");
			Toast warning = Toast.Create(warningStr);
			warning.Show();
		}
	}

	private void OnChangeIndexDivisionRanking(UIRecyclingListItem item, int index)
	{
		if (item == null || item.target == null)
		{
			return;
		}

		UILeaderBoardListItem listItem = item.target.GetComponent<UILeaderBoardListItem>();
		// Index 0 is rank 1, so the rank is index + 1.
		TCRankingProfile itemData = DivisionLeagueManager.TranslateRankingProfile(index + 1, curRanking[index]);

		bool isCanChangeMatch = false;
		bool isCantTargetMatch = false;

		if(curRanking.MyRank != itemData.Rank)
		{
			listItem.MyListItem(false);

			// Only rows whose rank lies within the challenge range from InitRankingData can be
			// challenged.
			if(rankerMatchMaxUp <= itemData.Rank && itemData.Rank <= rankerMatchMaxDown)
			{
				isCanChangeMatch = true;

				DivisionRankingProfileData targetRacord = curRanking[index];

				//공격 불가능 예외처리
				if (DateTime.UtcNow < targetRacord.LastSessionUpdateTime.AddMinutes(LOGOUT_EXPIRED_TIEM) || //무조건 무시하고 상대방이 방금 공격한 상대라면
					DateTime.UtcNow < targetRacord.ExpireSuperProtect || //상대방이 승점하락보호 상태라면
					targetRacord.SCORE <= DECREASE_PROTECT_HANDLER || // 상대방 점수가 승리 시 점수 차감 보호 핸들러 이하라면
					MonoSingleton<RevengeMatchManager>.instance.isTodayAttacked(targetRacord.MEMBER_IDX, eModeType.eMODE_DIVISION)) //오늘 이미 공격한 상대라면..
				{
					isCantTargetMatch = true;
				}
			}
		}
		else
		{
			listItem.MyListItem(true);
		}
		
		// Rows outside the range, and your own row, pass false for both flags.
		listItem.InitListItem(itemData, this, isCanChangeMatch, isCantTargetMatch);
	}

	private void OnChangeIndexTotalRanking(UIRecyclingListItem item, int index)
	{
		if (item == null || item.target == null || isTotalRankingData == false)
		{
			return;
		}

		UILeaderBoardListItem listItem = item.target.GetComponent<UILeaderBoardListItem>();

		DivisionTopRanking totalRank = topRanking[TOTAL_RANK];
		if (totalRank == null || listItem == null)
		{
			return;
		}

		// Your own row is found by comparing MEMBER_IDX with the list's MyData.
		if (totalRank.MyData != null && totalRank[index].MEMBER_IDX == totalRank.MyData.MEMBER_IDX)
		{
			listItem.MyListItem(true);
		}
		else
		{
			listItem.MyListItem(false);
		}

		listItem.InitListItem(this, totalRank[index]);
		listItem.SetChangeRankSprite(totalRank[index].YESTERDAY_RANK, totalRank[index].TODAY_RANK, MonoSingleton<DivisionLeagueManager>.instance.TopRankCount);
	}

	private void OnChangeIndexKnockoutRanking(UIRecyclingListItem item, int index)
	{
        if (item == null || item.target == null)
        {
            return;
        }

        //Load Item - 대전 상대 리스트 로드
        UILeaderBoardListItem listItem = item.target.GetComponent<UILeaderBoardListItem>();

        KnockOutRankingInfo itemData = MonoSingleton<KnockoutManager>.instance.CurrentTopRankingList[index];

        //UI : 대전 상대 리스트 설정
        listItem.InitListItem(itemData, itemData.TOTALCOUNT, this);

        //플레이어가 본인인지 아닌지 체크
        PCDataManager pcDataMgr = MonoSingleton<PCDataManager>.instance;

        // In the knockout list, your own row is found by matching the player data manager's
        // MEMBER_IDX.
        bool isMyInfo = itemData.MEMBER_IDX == pcDataMgr.MEMBER_IDX;
        listItem.MyListItem(isMyInfo);
    }

	private int GetSelectIndex()
	{
		if (selectedMemberIdx > 0)
		{
			for (int i = 0; i < curRanking.Count; i++)
			{
				if (curRanking[i].MEMBER_IDX == selectedMemberIdx)
				{
					// Returns the row above the selected member, so the selected member sits one
					// row below the top of the view.
					return i - 1;
				}
			}
		}

		// MyRank is 1-based, so its row index is MyRank - 1. Subtracting one more puts your row
		// second from the top. Example: MyRank 5 gives index 3.
		return curRanking.MyRank - 2;
	}

	private void RepositionDivisionListItem()
	{
		if (selectedMemberIdx > 0)
		{
			int selectIndex = GetSelectIndex();
			// A selected member in the first row gives -1, which is clamped to 0.
			if (selectIndex < 0)
			{
				selectIndex = 0;
			}

			divisionScrollView.AutoScroll(selectIndex, float.MaxValue, delegate
			{
				divisionScrollView.RestrictWithinBounds(true);
			});

			// The selection is used only once per return from a profile.
			selectedMemberIdx = -1;
		}
		else if (curRanking.MyRank == 1)
		{
			// Rank 1 just resets the view, because no row is above it.
			divisionScrollView.ResetPosition();
		}
		else if (curRanking.MyRank == 2)
		{
			divisionScrollView.AutoScroll(0, float.MaxValue, delegate
			{
				divisionScrollView.RestrictWithinBounds(true);
			});
		}
		//하단 영역에 탭 버튼이 가려져서,..
		//2등 들어왔을 때 한 단계 위로 보냅니다.맨 위로 보내면,..1등이 탭에 가려짐
		else
		{
			divisionScrollView.AutoScroll(GetSelectIndex(), float.MaxValue, delegate
			{
				divisionScrollView.RestrictWithinBounds(true);
			});
		}
	}
	
	private void RepositionTotalListItem()
	{
		DivisionTopRanking totalRank = topRanking[TOTAL_RANK];

		if (selectedMemberIdx > 0)
		{
			int selectIndex = 0;
			if (selectedMemberIdx > 0)
			{
				// The loop does not break, so the last match wins. A member who is not found
				// leaves the index at 0, which scrolls to the top row.
				for (int i = 0; i < totalRank.Count; i++)
				{
					if (totalRank[i].MEMBER_IDX == selectedMemberIdx)
					{
						selectIndex = i - 1;
					}
				}
			}

			if (selectIndex < 0)
			{
				// A selected member in the first row gives -1, and the view is reset instead of
				// scrolled.
				TotalScrollView.ResetPosition();
			}
			else
			{
				TotalScrollView.AutoScroll(selectIndex, float.MaxValue, delegate
				{
					TotalScrollView.RestrictWithinBounds(true);
				});
			}

			selectedMemberIdx = -1;
		}
		else
		{
			TotalScrollView.ResetPosition();
		}
	}

		private void RepositionKnockoutListItem()
    {
        if (selectedMemberIdx > 0)
        {
            int selectIndex = 0;
            if (selectedMemberIdx > 0)
            {
                // Same search as in the total tab, run over the knockout list.
                for (int i = 0; i < MonoSingleton<KnockoutManager>.instance.CurrentTopRankingList.Count; i++)
                {
                    if (MonoSingleton<KnockoutManager>.instance.CurrentTopRankingList[i].MEMBER_IDX == selectedMemberIdx)
                    {
                        selectIndex = i - 1;
                    }
                }
            }

            if (selectIndex < 0)
            {
                knockoutScrollView.ResetPosition();
            }
            else
            {
                knockoutScrollView.AutoScroll(selectIndex, float.MaxValue, delegate
                {
                    knockoutScrollView.RestrictWithinBounds(true);
                });
            }

            selectedMemberIdx = -1;
        }
        else
        {
            knockoutScrollView.ResetPosition();
        }
    }

	public void OnClickTabButton(object value)
	{
		GameObject tabItem = value as GameObject;
		UITabButton tabButton = tabItem.GetComponent<UITabButton>();
		if (tabButton == null)
		{
			return;
		}

		// All three tabs are unchecked first, so the clicked tab always ends up checked.
		divisionTabButton.isChecked = false;
		totalTabButton.isChecked = false;
        knockoutTabButton.isChecked = false;
		tabButton.isChecked = !tabButton.isChecked;
		// This is remembered so that SetNextTapButton reopens this tab later.
		preTabObject = value as GameObject;

		switch ((TabID)tabButton.tabID)
		{
		case TabID.Division_Tab:
			if (isRankingData == true)
			{
				RepositionDivisionListItem();
			}
			break;

		case TabID.Total_Tab:
			//직전에 노크아웃 탭이었다면 프로필 복구
			if (lastProfileTabID == TabID.Knockout_Tab)
			{
				knockoutTopRankerProfile.Restore();
			}
			lastProfileTabID = (TabID)tabButton.tabID;

			if (isTotalRankingData == true)
			{
				RepositionTotalListItem();
			}
			
			// The profile is loaded after a 0.02 second delay, even when the total list is empty;
			// in that case SetTotalRankProfile shows the placeholder.
			Invoke("SetTotalRankProfile", 0.02f);
			break;

		case TabID.Knockout_Tab:
			//직전에 토탈탭 이었다면 프로필 복구
			if (lastProfileTabID == TabID.Total_Tab)
			{
				topRankerProfile.Restore();
			}

			lastProfileTabID = (TabID)tabButton.tabID;

			// Unlike the other tabs, the knockout tab repositions without a data check.
			RepositionKnockoutListItem();
			Invoke("SetKnockoutProfile", 0.02f);
			break;
		}
	}

	/// <summary>
	/// 주간보상 팝업 열기
	/// </summary>
	public void OnClickWeeklyRewardBtn()
	{
		MonoSingleton<UIPopupManager>.instance.ShowPopup(new PopupInfo("WeeklyRewardPopup", null, true));
	}

	public void OnClickHome(long memberIdx)
	{
		// -1 means no member, and no profile panel opens. Otherwise the member is remembered so
		// the list can scroll back to it on return.
		if (memberIdx != -1)
		{
			selectedMemberIdx = memberIdx;
			UIPanelManager.ShowProfilePanel(memberIdx);
		}
	}
}
