using System.Linq;
using Evdebex.MatchRound;
using Screen = Champion.Start.Screen;
using UnityEngine;
using Xunit;

namespace Champion.Tests
{
	/// <summary>
	/// The match kinds from the start, as the program reaches them: the main menu's match-select hub, the ranking
	/// popup's ranker challenge, the friend list's friendly match and the defence record's revenge, each fought to its
	/// result screen, and the leaderboard the revenge's wait screen opens.
	/// </summary>
	[Collection("Engine")]
	public class MatchJobTests
	{
		static string[] Labels(string under)
		{
			GameObject root = Screen.Find(under);
			return root == null ? new string[0] : root.GetComponentsInChildren<UILabel>().Select(l => l.text).Where(t => !string.IsNullOrEmpty(t)).ToArray();
		}

		[Fact]
		public void TheMainMenuHubShowsTheLockedChampionLeagueItsSeasonEndAndNoEventLeague()
		{
			FromTheStart.ToMainMenu();
			string[] hub = Labels("MainPanel");
			Assert.Equal(3, hub.Length);
			Assert.Equal("Champion league: locked", hub[0]);
			Assert.StartsWith("Season ends in ", hub[1]);
			Assert.Equal("No event league now", hub[2]);
			EngineLoop.Clear();
		}

		[Fact]
		public void TheChampionLeagueIsUnlockedOnTheHubByItsAchievementOfContentsUnlockTable()
		{
			// achievement 102 rewarded: ContentsUnlockTable's LeaguePlayerSearch row opens the champion league
			string data = FromTheStart.DataFile(text => text
				.Replace("\"AchievementID\": 103,", "\"AchievementID\": 102, \"StatusValue\": 5, \"IsRewarded\": true }, { \"AchievementID\": 103,"));
			FromTheStart.ToMainMenu(data);
			Assert.True(Champion.Game.ContentsUnlock.IsUnlock("LeaguePlayerSearch"));
			Assert.False(Champion.Game.ContentsUnlock.IsUnlock("EventDifficultySelectMode"));
			// back at the hub (the ranking has come meanwhile) it shows the player's grade
			Screen.Click("Profile");
			Assert.True(FromTheStart.Run(() => Screen.Find("ProfilePanel") != null));
			Screen.Click("Back");
			Assert.True(FromTheStart.Run(() => Labels("MainPanel").Contains("Champion league: Bronze")));
			EngineLoop.Clear();
		}

		[Fact]
		public void LastWeeksLeagueResultIsShownByTheMenusPopupQueue()
		{
			// the server has last week's ranking and reward (DivisionLeague/RequestPrevReward)
			string data = FromTheStart.DataFile(text => text
				.Replace("\"ACKS\": {", "\"ACKS\": { \"DivisionLeague/RequestPrevReward\": { \"USER_DATA\": {}, \"PREV_WEEK_IDX\": 1, "
					+ "\"PREV_REWARD\": [ { \"REWARD_ITEM_TYPE\": \"G\", \"REWARD_ITEM_ID\": 0, \"REWARD_AMOUNT\": 1000 } ], \"PREV_RANKING\": [ "
					+ "{ \"MEMBER_IDX\": 100002, \"DIVISION\": 1, \"SCORE\": 1400, \"USER_NAME\": \"IronFist\" }, "
					+ "{ \"MEMBER_IDX\": 100001, \"DIVISION\": 1, \"SCORE\": 1100, \"USER_NAME\": \"Rookie\" } ] },"));
			FromTheStart.ToMainMenu(data);
			// back at the menu (the answer has come meanwhile) the queue shows the league's closing
			Screen.Click("Profile");
			Assert.True(FromTheStart.Run(() => Screen.Find("ProfilePanel") != null));
			Screen.Click("Back");
			Assert.True(FromTheStart.Run(() => Screen.Find("LeagueClosedPopup") != null));
			Assert.Equal(new[] { "Last week: Bronze", "IronFist", "1400", "[Rookie]", "1100", "100 Gold" }, Labels("LeagueClosedPopup"));
			Screen.Click("LeagueClosedPopup/OK");
			Assert.True(FromTheStart.Run(() => Screen.Find("LeagueClosedPopup") == null));
			Assert.False(MonoSingleton<DivisionLeagueManager>.instance.IsPossiblePrevAward);
			EngineLoop.Clear();
		}

		/// <summary>The picked opponent's wait screen (OpponentSearchPanel), then its Start: the program's stamina check
		/// passes for the match type the wait mode set, the server starts the match, the fight mode's rounds run to the
		/// knock-out (the player gives no command) and the result screen shows how it ended.</summary>
		static void WaitScreenThenBoutToItsResult(string opponent, GameType mode, MatchType type, double exp)
		{
			Assert.True(FromTheStart.Run(() => Labels("OpponentSearchPanel").Contains(opponent)));
			Assert.Equal(new[] { "Rookie", opponent }, Labels("OpponentSearchPanel").Take(2));
			Assert.Equal(mode, GameManager.instance.curGameMode.ModeId);
			Assert.Equal(type, GameManager.instance.matchType);
			Screen.Click("Start");
			Assert.True(FromTheStart.Run(() => Screen.Find("RoundPanel") != null));
			Assert.True(FromTheStart.Run(() => Screen.Find("MatchResultPanel/Next") != null) || FromTheStart.Run(() => Screen.Find("MatchResultPanel/Next") != null));
			Assert.StartsWith("LOSE", Labels("MatchResultPanel")[0]);
			Assert.Contains(Labels("MatchResultPanel"), l => l.StartsWith("KO loss in round "));
			Assert.Equal(exp, GameManager.instance.matchResult.ACQUIRE_EXP);
			EngineLoop.Clear();
		}

		[Fact]
		public void ARankerInThePlayersBandIsPickedFromTheRankingAndFoughtToTheResult()
		{
			FromTheStart.ToMainMenu();
			Screen.Click("Ranking");
			Assert.True(FromTheStart.Run(() => Screen.Find("ChampionLeagueListItem0/RankerMatch") != null));
			Assert.Null(Screen.Find("ChampionLeagueListItem1/RankerMatch"));
			Screen.Click("ChampionLeagueListItem0/RankerMatch");
			WaitScreenThenBoutToItsResult("IronFist", GameType.RankerMatchWaitMode, MatchType.RANKER, 20);
		}

		[Fact]
		public void ARankerTheLogShowsAttackedTodayCannotBeChallengedAgain()
		{
			// the match log also holds a ranker match (MODE_TYPE 10, an offence) on IronFist an hour ago
			string now = System.DateTime.UtcNow.AddMinutes(-System.Math.Min(60, System.DateTime.UtcNow.TimeOfDay.TotalMinutes)).ToString("yyyy-MM-ddTHH:mm:ss");
			string data = FromTheStart.DataFile(text => text.Replace("\"MATCH_LOG_DATA\": [",
				"\"MATCH_LOG_DATA\": [ { \"MATCH_SN\": 7002, \"TARGET_MEMBER_IDX\": 100002, \"MATCH_DATE\": \"" + now
				+ "\", \"MODE_TYPE\": 10, \"MATCH_TYPE\": 3, \"WIN\": true, \"PLAYED_ROUND_TIME\": 60, \"LEADER_SCORE\": 12, \"MEMBER_NAME\": \"IronFist\" },"));
			FromTheStart.ToMainMenu(data);
			Screen.Click("Ranking");
			Assert.True(FromTheStart.Run(() => Screen.Find("ChampionLeagueListItem0/RankerMatch") != null));
			Assert.False(Screen.Find("ChampionLeagueListItem0/RankerMatch").GetComponent<TCImageButton>().isEnabled);
			EngineLoop.Clear();
		}

		[Fact]
		public void AFriendIsPickedForAFriendlyMatchFromTheFriendListAndFoughtToTheResult()
		{
			FromTheStart.ToMainMenu();
			Screen.Click("Friend");
			Assert.True(FromTheStart.Run(() => Screen.Find("FriendListItem0/Match") != null));
			Screen.Click("FriendListItem0/Match");
			WaitScreenThenBoutToItsResult("Rocky Jab", GameType.SocialMatchWaitMode, MatchType.SOCIAL, 10);
		}

		[Fact]
		public void AnAttackerInTheDefenceRecordIsPickedForRevengeAndFoughtToTheResult()
		{
			FromTheStart.ToMainMenu();
			Screen.Click("DefenseRecord");
			Assert.True(FromTheStart.Run(() => Labels("DefenseRecordListItem0/Revenge").Contains("Revenge")));
			Screen.Click("DefenseRecordListItem0/Revenge");
			WaitScreenThenBoutToItsResult("IronFist", GameType.RevengeWaitMode, MatchType.REVENGE, 25);
		}

		[Fact]
		public void TheRevengeWaitScreensLeaderboardListsTheDivisionTheTopRankersAndTheKnockoutRanking()
		{
			FromTheStart.ToMainMenu();
			Screen.Click("DefenseRecord");
			Assert.True(FromTheStart.Run(() => Screen.Find("DefenseRecordListItem0/Revenge") != null));
			Screen.Click("DefenseRecordListItem0/Revenge");
			Assert.True(FromTheStart.Run(() => Screen.Find("RevengeMatch/LeaderBoard") != null));
			Screen.Click("DefenseRecordPopup/Close");
			Screen.Click("RevengeMatch/LeaderBoard");
			Assert.True(FromTheStart.Run(() => Labels("KnockoutList").Contains("Knockout King")));
			Assert.Equal(GameType.LeaderBoardMode, GameManager.instance.curGameMode.ModeId);
			Assert.Equal(new[] { "IronFist", "1500", "Rookie", "1200", "Slugger", "900" }, Labels("DivisionList"));
			Assert.Equal(new[] { "Champion", "9000", "IronFist", "1500" }, Labels("TotalList"));
			EngineLoop.Clear();
		}
	}
}
