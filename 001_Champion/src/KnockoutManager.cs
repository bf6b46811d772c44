/*
 * Keeps the client's copy of knockout mode state and turns it into the values the UI reads. Most
 * request methods call a KnockoutService endpoint. On success they store the returned data in the
 * private fields and auto-properties, then run the caller's callback; on failure they show a
 * server error popup instead. Player info, top rankers, match info and ranking are served from
 * cache while loaded or fresh, and ResetInformation clears that cache. A response flagged
 * NeedRefresh opens a popup whose confirm button clears cached state and returns to the Menu
 * scene. Derived properties read the knockoutPlayer list, where the entry with character_id 0 is
 * the opponent.
 */
using TelteRex;
using TelteRex.Util;
using Evdebex.GameItem;
using Evdebex.KnockOutGame;
using Evdebex.MatchBot;
using Evdebex.Rewards;
using Evdebex.StringTable;
using Evdebex.UserData;
using Evdebex.Xml;
using System;
using System.Collections.Generic;
using System.Linq;

public class KnockoutManager : MonoSingleton<KnockoutManager>
{
	/// <summary>
	/// Last week's result, built by RequestWeeklyReward: score and ranking come from the previous
	/// ranking record, while highScore and topRanking come from the player's best point and ranking
	/// values.
	/// </summary>
	public class SeasonRewardInfo
	{
		public int score;

		public int ranking;

		public int highScore;

		public int topRanking;

		public List<RewardItem> rewards;
	}

	/// <summary>
	/// Loaded on first use by GetBuffData, then reused.
	/// </summary>
	private Champion.Knockout.KnockoutBuffTable buffTable;

	/// <summary>
	/// Holds the last non-null common block from any response. ResetInformation does not clear it,
	/// so NeedRefresh and groupOff stay readable afterwards.
	/// </summary>
	private KnockoutService.CommonInfo commonInfo;

	/// <summary>
	/// Null means player info is not loaded; RequestPlayerInfo contacts the server only while it is
	/// null.
	/// </summary>
	private KnockOutPlayerInfo knockoutInfo;

	/// <summary>
	/// Holds one entry per character the player has entered in this run, plus the opponent entry
	/// whose character_id is 0.
	/// </summary>
	private List<KnockOutGameInfo> knockoutPlayer;

	private List<KnockOutRankingInfo> topRankingList;

	/// <summary>
	/// Set by StartMatch so the next RequestMatchInfo fetches a new opponent instead of reusing
	/// pickedNpcData.
	/// </summary>
	private bool needUpdateMatchInfo;

	private bool startOn;

	/// <summary>
	/// MinValue makes the first UpdateRanking call, and the first one after a reset, fetch from the
	/// server.
	/// </summary>
	private DateTime lastRankingUpdateTime = DateTime.MinValue;

	public SeasonRewardInfo weeklyRewardInfo
	{
		get;
		private set;
	}

	public List<MatchUserProfile> top3RankerProfileList
	{
		get;
		private set;
	}

	public List<KnockOutRankerInfo> top3RankerKnockoutInfoList
	{
		get;
		private set;
	}

	public List<KnockOutRankingInfo> top3RankerKnockoutDataList
	{
		get;
		private set;
	}

	public UserProfileData topRankerProfile
	{
		get;
		private set;
	}

	public KnockOutMyRankingInfo myRankingInfo
	{
		get;
		private set;
	}

	public int groupIdx
	{
		get;
		private set;
	}

	public MatchUserProfile playerProfile
	{
		get;
		private set;
	}

	public MatchUserProfile pickedNpcData
	{
		get;
		private set;
	}

	public GamePlayData enemyGamePlayData
	{
		get;
		private set;
	}

	/// <summary>
	/// Comes from RequestPlayerInfo and is cleared once RequestWeeklyReward succeeds.
	/// </summary>
	public bool isPrevReward
	{
		get;
		private set;
	}

	public int OpIdx
	{
		get
		{
			if (knockoutInfo == null)
			{
				return 0;
			}
			return knockoutInfo.current_opidx;
		}
	}

	/// <summary>
	/// A current_character_id of 0 means no character has been picked yet. Otherwise this returns
	/// the list entry with that id, or null if there is none.
	/// </summary>
	public KnockOutGameInfo CurrentCharacterInfo
	{
		get
		{
			if (knockoutPlayer == null || knockoutPlayer.Count == 0 || knockoutInfo == null || knockoutInfo.current_character_id == 0)
			{
				return null;
			}
			return knockoutPlayer.Find((KnockOutGameInfo knockOutGameInfo) => knockOutGameInfo.character_id == knockoutInfo.current_character_id);
		}
	}

	/// <summary>
	/// Returns null once the opponent entry's DP reaches 0 or below, so a defeated opponent reads
	/// the same as a missing one.
	/// </summary>
	public KnockOutGameInfo CurrentOpponentInfo
	{
		get
		{
			if (knockoutPlayer == null || knockoutPlayer.Count == 0)
			{
				return null;
			}
			KnockOutGameInfo knockOutGameInfo = knockoutPlayer.Find((KnockOutGameInfo info) => info.character_id == 0);
			if (knockOutGameInfo == null || knockOutGameInfo.current_dp <= 0)
			{
				return null;
			}
			return knockOutGameInfo;
		}
	}

	public List<KnockOutRankingInfo> CurrentTopRankingList => topRankingList;

	/// <summary>
	/// Equals the limit minus the entries with a non-zero character_id, which excludes the opponent
	/// entry. Example: limit 3, two characters plus the opponent → 3 − 2 = 1. Before the list
	/// loads, the full limit is returned.
	/// </summary>
	public int ContinueCount
	{
		get
		{
			int knockoutCharContinueLimit = MonoSingleton<Constants>.instance.KnockoutCharContinueLimit;
			if (knockoutPlayer == null)
			{
				return knockoutCharContinueLimit;
			}
			int usedCount = (from info in knockoutPlayer
			where info.character_id != 0
			select info).Count();
			return knockoutCharContinueLimit - usedCount;
		}
	}

	/// <summary>
	/// Selection is blocked when no entries remain, or while the current character still has DP
	/// left to fight with.
	/// </summary>
	public bool CharacterSelectEnabled
	{
		get
		{
			if (ContinueCount == 0)
			{
				return false;
			}
			if (CurrentCharacterInfo != null && CurrentCharacterInfo.current_dp > 0)
			{
				return false;
			}
			return true;
		}
	}

	public bool MatchEnabled
	{
		get
		{
			if (CurrentCharacterInfo == null)
			{
				return false;
			}
			if (IsCurrentCharacterKO)
			{
				return false;
			}
			// An OpIdx past KnockoutOppoGroupCount means every opponent in the run has been
			// passed, so no further match is offered.
			if (OpIdx > MonoSingleton<Constants>.instance.KnockoutOppoGroupCount)
			{
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Returns the string-table key of the toast that explains why a match can't start. Checks run
	/// in order and the first failing one wins, so a zero ContinueCount is reported before a passed
	/// OpIdx or a KO. An empty string means nothing blocks the match.
	/// </summary>
	public string MatchButtonDisableId
	{
		get
		{
			if (CurrentCharacterInfo == null)
			{
				return "Toast_Knockout_SelectCharFirst";
			}
			if (ContinueCount == 0)
			{
				return "Toast_Knockout_ExceededCount";
			}
			if (OpIdx > MonoSingleton<Constants>.instance.KnockoutOppoGroupCount)
			{
				return "Toast_Knockout_YouFailed";
			}
			if (IsCurrentCharacterKO)
			{
				return "Toast_Knockout_CharDefeated";
			}
			return string.Empty;
		}
	}

	public bool IsCurrentCharacterKO
	{
		get
		{
			if (CurrentCharacterInfo == null)
			{
				return false;
			}
			if (IsKO(CurrentCharacterInfo.character_id))
			{
				return true;
			}
			return false;
		}
	}

	public bool NeedRefresh
	{
		get
		{
			if (commonInfo != null)
			{
				return commonInfo.NeedRefresh;
			}
			return false;
		}
	}

	/// <summary>
	/// Requires startOn from player info; commonInfo.groupOff then turns the button off. Without
	/// commonInfo, startOn alone decides.
	/// </summary>
	public bool IsKnockoutButtonEnabled
	{
		get
		{
			if (startOn)
			{
				if (commonInfo != null)
				{
					return !commonInfo.groupOff;
				}
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// A value of 0 means no like has been sent yet; RankerLike only proceeds while it is 0.
	/// </summary>
	public int LikeFlag
	{
		get
		{
			if (knockoutInfo == null)
			{
				return 0;
			}
			return knockoutInfo.like_value;
		}
	}

	public string BackgroundName
	{
		get
		{
			// Looks up the stadium for the current opponent index and returns null when the table
			// has no row for it.
			KnockOutGameData koutData = KnockOutGameTable.Instance.GetKoutData(OpIdx);
			if (koutData != null)
			{
				return koutData.KnockOutStadium;
			}
			return null;
		}
	}

	/// <summary>
	/// Checks the first entry with this id; a DP of 0 or below counts as knocked out. An unknown
	/// id, or a list that hasn't loaded, gives false.
	/// </summary>
	public bool IsKO(int characterId)
	{
		if (knockoutPlayer == null)
		{
			return false;
		}
		foreach (KnockOutGameInfo item in knockoutPlayer)
		{
			if (item.character_id == characterId)
			{
				return item.current_dp <= 0;
			}
		}
		return false;
	}

	public override void Init(Intent it)
	{
		base.Init(it);
	}

	/// <summary>
	/// Clears cached data so the next requests fetch again. commonInfo, startOn, isPrevReward,
	/// enemyGamePlayData, needUpdateMatchInfo, topRankerProfile and buffTable are left as they are.
	/// </summary>
	private void ResetInformation()
	{
		knockoutInfo = null;
		knockoutPlayer = null;
		weeklyRewardInfo = null;
		top3RankerProfileList = null;
		top3RankerKnockoutInfoList = null;
		top3RankerKnockoutDataList = null;
		topRankingList = null;
		myRankingInfo = null;
		playerProfile = null;
		pickedNpcData = null;
		lastRankingUpdateTime = DateTime.MinValue;
		groupIdx = 0;
	}

	/// <summary>
	/// Checks the local K-coin balance first, so a purchase the player can't afford never reaches
	/// the server. A server error code 87011 shows the same not-enough-coin toast as the local
	/// check.
	/// </summary>
	public void RequestShopPurchase(int productId, int price, Action successCallback)
	{
		if (CheckKCoin(price))
		{
			KnockoutService.RequestShopPurchase(productId, delegate(MaldivesResult result, KnockoutService.CommonInfo commonInfo, InventoryItem wealthData)
			{
				if (result.isSuccess)
				{
					// Both the inventory and the player wealth record are refreshed, so every coin
					// display shows the new balance.
					MaldivesInventory.Instance.Refresh(wealthData);
					MonoSingleton<PCDataManager>.instance.InitPlayerWealthKCoin(wealthData);
					if (successCallback != null)
					{
						successCallback();
					}
				}
				else if (result.errorCode == 87011)
				{
					Champion.UI.Toast.Create(StringTable.Instance.GetItem("FeedbackToast_NotEnoughKCoin")).Show();
				}
				else
				{
					UIPopupShortcut.ShowErrorCode(MaldivesResult.ErrorTag.SERVER, result.errorCode, result.detailMessage);
				}
			});
		}
		else
		{
			Champion.UI.Toast.Create(StringTable.Instance.GetItem("FeedbackToast_NotEnoughKCoin")).Show();
		}
	}

	public void RequestPlayerInfo(Action callback)
	{
		// Once player info is cached, the callback runs at once without a request. This method
		// does not react to NeedRefresh, unlike the other requests.
		if (knockoutInfo != null)
		{
			if (callback != null)
			{
				callback();
			}
		}
		else
		{
			KnockoutService.RequestPlayerInfo(delegate(MaldivesResult result, KnockoutService.CommonInfo commonInfo, KnockOutPlayerInfo knockoutInfo, int groupIdx, List<KnockOutGameInfo> knockoutPlayer, bool isPrevReward, bool startOn)
			{
				if (!result.isSuccess)
				{
					UIPopupShortcut.ShowErrorCode(MaldivesResult.ErrorTag.SERVER, result.errorCode, result.detailMessage);
				}
				else
				{
					if (commonInfo != null)
					{
						// The previous commonInfo is kept when the response carries none.
						this.commonInfo = commonInfo;
					}
					this.knockoutInfo = knockoutInfo;
					this.groupIdx = groupIdx;
					this.knockoutPlayer = knockoutPlayer;
					this.isPrevReward = isPrevReward;
					this.startOn = startOn;
					if (callback != null)
					{
						callback();
					}
				}
			});
		}
	}

	public void UpdateRanking(Action callback = null)
	{
		// Fetches only when more than KnonkoutRankingResetTerm minutes have passed since the last
		// successful fetch. Example: with a term of 5 and a last fetch at 10:00, a call at 10:03
		// only runs the callback, while a call at 10:06 fetches. A failed fetch leaves the
		// timestamp alone, so the next call tries again.
		if (CommonUtil.UTCNow - lastRankingUpdateTime > TimeSpan.FromMinutes(MonoSingleton<Constants>.instance.KnonkoutRankingResetTerm))
		{
			KnockoutService.RequestRankingInfo(delegate(MaldivesResult result, KnockoutService.CommonInfo commonInfo, List<KnockOutRankingInfo> topRankingList, KnockOutMyRankingInfo myRankingInfo)
			{
				if (!result.isSuccess)
				{
					UIPopupShortcut.ShowErrorCode(MaldivesResult.ErrorTag.SERVER, result.errorCode, result.detailMessage);
				}
				else if (commonInfo != null && commonInfo.NeedRefresh)
				{
					ShowChangeKnockoutInfoPopup();
				}
				else
				{
					if (commonInfo != null)
					{
						this.commonInfo = commonInfo;
					}
					this.topRankingList = topRankingList;
					this.myRankingInfo = myRankingInfo;
					lastRankingUpdateTime = CommonUtil.UTCNow;
					if (callback != null)
					{
						callback();
					}
				}
			});
		}
		else if (callback != null)
		{
			callback();
		}
	}

	public void RequestWeeklyReward(Action callback)
	{
		// Nothing is cached here; every call asks the server.
		KnockoutService.RequestWeeklyReward(delegate(MaldivesResult result, KnockoutService.CommonInfo info, KnockOutMyRankingInfo prevKnouckInfo, int playerKoutMaxRanking, int playerkoutMaxPoint, List<RewardItem> prevReward)
		{
			if (!result.isSuccess)
			{
				UIPopupShortcut.ShowErrorCode(MaldivesResult.ErrorTag.SERVER, result.errorCode, result.detailMessage);
			}
			else
			{
				isPrevReward = false;
				weeklyRewardInfo = new SeasonRewardInfo
				{
					score = prevKnouckInfo.SCORE,
					ranking = prevKnouckInfo.TODAY_RANK,
					highScore = playerkoutMaxPoint,
					topRanking = playerKoutMaxRanking,
					rewards = prevReward
				};
				if (callback != null)
				{
					callback();
				}
			}
		});
	}

	public void UpdateTopRankerInfo(Action callback)
	{
		// Served from cache when both the profile list and the info list are loaded;
		// top3RankerKnockoutDataList is not checked.
		if (top3RankerProfileList != null && top3RankerKnockoutInfoList != null)
		{
			if (callback != null)
			{
				callback();
			}
		}
		else
		{
			KnockoutService.RequestToprankerInfo(delegate(MaldivesResult result, KnockoutService.CommonInfo commonInfo, List<MatchUserProfile> top3RankerProfileList, List<KnockOutRankerInfo> top3RankerKnockoutInfoList, List<KnockOutRankingInfo> top3RankerKnockoutDataList)
			{
				if (!result.isSuccess)
				{
					UIPopupShortcut.ShowErrorCode(MaldivesResult.ErrorTag.SERVER, result.errorCode, result.detailMessage);
				}
				else if (commonInfo != null && commonInfo.NeedRefresh)
				{
					ShowChangeKnockoutInfoPopup();
				}
				else
				{
					if (commonInfo != null)
					{
						this.commonInfo = commonInfo;
					}
					this.top3RankerProfileList = top3RankerProfileList;
					this.top3RankerKnockoutInfoList = top3RankerKnockoutInfoList;
					this.top3RankerKnockoutDataList = top3RankerKnockoutDataList;
					if (callback != null)
					{
						callback();
					}
				}
			});
		}
	}

	public void RankerLike(int like, Action callback)
	{
		// After a like has been recorded, the call returns without a request and without running
		// the callback.
		if (LikeFlag != 0)
		{
			return;
		}
		KnockoutService.RequestRankerLike(like, delegate(MaldivesResult result, KnockoutService.CommonInfo commonInfo, int likeFlag)
		{
			if (!result.isSuccess)
			{
				UIPopupShortcut.ShowErrorCode(MaldivesResult.ErrorTag.SERVER, result.errorCode, result.detailMessage);
			}
			else if (commonInfo != null && commonInfo.NeedRefresh)
			{
				ShowChangeKnockoutInfoPopup();
			}
			else
			{
				if (commonInfo != null)
				{
					this.commonInfo = commonInfo;
				}
				if (knockoutInfo != null)
				{
					knockoutInfo.like_value = likeFlag;
				}
				// Turns the sent flag (1, 2 or 4) into its top-3 slot, so the like count can be
				// raised locally without refetching the ranker info.
				int index = LikeFlagToIndex(like);
				top3RankerKnockoutInfoList[index].like_cnt++;
				if (callback != null)
				{
					callback();
				}
			}
		});
	}

	public void SelectCharacter(int characterId, int characterDP, Action callback)
	{
		KnockoutService.RequestSelectCharacter(characterId, characterDP, delegate(MaldivesResult result, KnockoutService.CommonInfo commonInfo, List<KnockOutGameInfo> knockoutPlayer)
		{
			if (!result.isSuccess)
			{
				UIPopupShortcut.ShowErrorCode(MaldivesResult.ErrorTag.SERVER, result.errorCode, result.detailMessage);
			}
			else if (commonInfo != null && commonInfo.NeedRefresh)
			{
				ShowChangeKnockoutInfoPopup();
			}
			else
			{
				if (commonInfo != null)
				{
					this.commonInfo = commonInfo;
				}
				this.knockoutPlayer = knockoutPlayer;
				// The server returns the updated list, and the current id is set here from the
				// argument so that CurrentCharacterInfo resolves against the new list.
				knockoutInfo.current_character_id = characterId;
				if (callback != null)
				{
					callback();
				}
			}
		});
	}

	public void RequestMatchInfo(Action callback)
	{
		// The picked opponent is reused until StartMatch marks it as consumed.
		if (pickedNpcData != null && !needUpdateMatchInfo)
		{
			if (callback != null)
			{
				callback();
			}
		}
		else
		{
			KnockoutService.RequestMatchInfo(delegate(MaldivesResult result, KnockoutService.CommonInfo commonInfo, MatchUserProfile pickedNpcData)
			{
				if (!result.isSuccess)
				{
					UIPopupShortcut.ShowErrorCode(MaldivesResult.ErrorTag.SERVER, result.errorCode, result.detailMessage);
				}
				else if (commonInfo != null && commonInfo.NeedRefresh)
				{
					ShowChangeKnockoutInfoPopup();
				}
				else
				{
					if (commonInfo != null)
					{
						this.commonInfo = commonInfo;
					}
					this.pickedNpcData = pickedNpcData;
					needUpdateMatchInfo = false;
					if (callback != null)
					{
						callback();
					}
				}
			});
		}
	}

	/// <summary>
	/// Stores the opponent's play data for the match and forces a new opponent fetch next time.
	/// </summary>
	public void StartMatch(GamePlayData gamePlayData)
	{
		needUpdateMatchInfo = true;
		enemyGamePlayData = gamePlayData;
	}

	public void RequestUpdateDP(int dp, int rp)
	{
		// Sends DP and RP for the current character, so player info must be loaded. Only
		// commonInfo is taken from the reply, and no callback is offered.
		KnockoutService.RequestUpdateDP(dp, rp, knockoutInfo.current_character_id, delegate(MaldivesResult result, KnockoutService.CommonInfo commonInfo)
		{
			if (commonInfo != null)
			{
				this.commonInfo = commonInfo;
			}
		});
	}

	public void RequestMatchResult(KnockOutMatchAnalytics analytics, KnockoutService.OnRequestMatchResult onRequestMatchResult)
	{
		KnockoutService.RequestMatchResult(analytics, delegate(MaldivesResult result, KnockoutService.CommonInfo commonInfo, KnockOutPlayerInfo knockoutInfo, List<KnockOutGameInfo> knockoutPlayer, List<RewardItem> knoutIntervalReward, List<RewardItem> knoutWinReward, int addKpointCount, List<PlayLog> loglist)
		{
			if (!result.isSuccess)
			{
				// A failed result submission restarts the app controller once the error popup is
				// dismissed.
				UIPopupShortcut.ShowErrorCode(MaldivesResult.ErrorTag.SERVER, result.errorCode, result.detailMessage, delegate
				{
					TelteRexController.Instance.Restart();
				});
			}
			else
			{
				if (commonInfo != null)
				{
					this.commonInfo = commonInfo;
				}
				this.knockoutInfo = knockoutInfo;
				this.knockoutPlayer = knockoutPlayer;
				// Creates a placeholder when ranking was never fetched, with rank -1 and score 0,
				// so the points below can still be added.
				if (myRankingInfo == null)
				{
					myRankingInfo = new KnockOutMyRankingInfo();
					myRankingInfo.SCORE = 0;
					myRankingInfo.TODAY_RANK = -1;
					myRankingInfo.TOTALCOUNT = 0;
				}
				// Keeps the shown score current until the next ranking fetch replaces it. Example:
				// SCORE 120 with addKpointCount 30 gives 150.
				myRankingInfo.SCORE += addKpointCount;
				if (onRequestMatchResult != null)
				{
					onRequestMatchResult(result, commonInfo, knockoutInfo, knockoutPlayer, knoutIntervalReward, knoutWinReward, addKpointCount, loglist);
				}
			}
		});
	}

	public override void OnReset()
	{
	}

	/// <summary>
	/// Builds the match profile from the replay profile and rewrites its costumes to fit the
	/// current character. Costume-type pieces become that character's own id. Parts with no
	/// dependency, or a dependency on this character, are kept. Parts tied to another character are
	/// swapped for this character's default hair, mustache or accessory. It ends by attaching the
	/// character's stat data, and the profile is null when no character is selected.
	/// </summary>
	public void MakePlayerProfile()
	{
		if (CurrentCharacterInfo == null)
		{
			playerProfile = null;
			return;
		}
		playerProfile = ReplayService.MakePlayerProfile();
		List<InventoryItem> costumes = new List<InventoryItem>();
		FaceDependencyData faceDependencyInfo = CostumeItemTable.Instance.GetFaceDependencyInfo(CurrentCharacterInfo.character_id);
		foreach (InventoryItem costume in playerProfile.Costumes)
		{
			CostumeItemData costumeItemData = CostumeItemTable.Instance.Get(costume.id);
			if (costumeItemData.costumeType == CostumeType.Costume)
			{
				if (costume.id == CurrentCharacterInfo.character_id)
				{
					costumes.Add(costume);
				}
				else
				{
					costumes.Add(new InventoryItem
					{
						id = CurrentCharacterInfo.character_id
					});
				}
			}
			else if (costumeItemData.dependencyID == 0 || costumeItemData.dependencyID == CurrentCharacterInfo.character_id)
			{
				costumes.Add(costume);
			}
			else
			{
				// Other types tied to a different character are dropped, because the switch has no
				// default branch.
				switch (costumeItemData.costumeType)
				{
				case CostumeType.HAIR:
					costumes.Add(new InventoryItem
					{
						id = faceDependencyInfo.defaultHairID
					});
					break;
				case CostumeType.MUSTACHE:
					costumes.Add(new InventoryItem
					{
						id = faceDependencyInfo.defaultMustacheID
					});
					break;
				case CostumeType.Accessory:
					costumes.Add(new InventoryItem
					{
						id = faceDependencyInfo.defaultAccID
					});
					break;
				}
			}
		}
		playerProfile.Costumes = costumes;
		playerProfile.CharacterStatData = MonoSingleton<HealthClubManager>.instance.GetStatData(CurrentCharacterInfo.character_id);
	}

	/// <summary>
	/// Computes maxHP × KnockoutDefaultDPRecovery + guard recovery × KnockoutDPRecoveryWeight.
	/// Example: maxHP 1000, ratio 0.1, guard recovery 50, weight 2 → 100 + 100 = 200.
	/// </summary>
	public static float GetDPRecovery(Character target)
	{
		float maxHP = target.maxHP;
		float guardRecoveryDP = GameLogicFunc.CalcGuardRecoveryDP(target);
		return maxHP * MonoSingleton<Constants>.instance.KnockoutDefaultDPRecovery + guardRecoveryDP * MonoSingleton<Constants>.instance.KnockoutDPRecoveryWeight;
	}

	public void ShowChangeKnockoutInfoPopup()
	{
		// Closes the open popup first so the season-end popup appears alone. Confirming it clears
		// cached state and moves to the Menu scene.
		MonoSingleton<UIPopupManager>.instance.ClosePopup();
		string title = StringTable.Instance.GetItem("Popup_knockoutEnd_Title");
		string description = StringTable.Instance.GetItem("Popup_knockoutEnd_Desc");
		// The flag (ignoreDuplicationCheck) lets this popup show even when several requests detect the season
		// end at the same time.
		UIPopupUtil.ShowCommonPopup(title, description, true, delegate
		{
			ResetInformation();
			MonoSingleton<GameManager>.instance.Goto("Menu");
		});
	}

	/// <summary>
	/// The buff depends on groupIdx from player info as well as the character, so it reflects the
	/// player's current group.
	/// </summary>
	public Champion.Knockout.KnockoutBuffData GetBuffData(int characterId)
	{
		if (buffTable == null)
		{
			buffTable = Champion.Knockout.KnockoutBuffTable.Load();
		}
		return buffTable.GetBuff(groupIdx, characterId);
	}

	/// <summary>
	/// Maps the single-bit flags 1, 2 and 4 to slots 0, 1 and 2; any other value gives -1.
	/// </summary>
	public int LikeFlagToIndex(int likeFlag)
	{
		switch (likeFlag)
		{
		default:
			return -1;
		case 1:
			return 0;
		case 2:
			return 1;
		case 4:
			return 2;
		}
	}

	/// <summary>
	/// The inverse of LikeFlagToIndex: index 2 gives 1 &lt;&lt; 2 = 4.
	/// </summary>
	public int IndexToLikeFlag(int index)
	{
		return 1 << index;
	}

	public void RequestTopRankerProfile(long targetMemberIdx, KnockoutService.OnRequestTopRankerProfile onResult)
	{
		// Caches one profile, keyed by member index. A different target clears the cache first, so
		// a failed fetch passes null to onResult, and onResult runs on success and failure alike.
		if (topRankerProfile != null && topRankerProfile.userprofiledata.MemberIdx == targetMemberIdx)
		{
			if (onResult != null)
			{
				onResult(topRankerProfile);
			}
		}
		else
		{
			topRankerProfile = null;
			UserDataService.RequestUserProfileData(targetMemberIdx, delegate(MaldivesResult req_result, UserProfileData profile)
			{
				if (req_result.isSuccess)
				{
					topRankerProfile = profile;
				}
				if (onResult != null)
				{
					onResult(topRankerProfile);
				}
			});
		}
	}

	public bool CheckKCoin(int priceValue)
	{
		// A balance equal to the price passes: 50 coins cover a price of 50.
		if (MaldivesInventory.GetItemCount(ConsumeItemTable.Instance.GetKOutCoinItemID()) < priceValue)
		{
			return false;
		}
		return true;
	}
}
