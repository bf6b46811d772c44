using System.Linq;
using Screen = Champion.Start.Screen;
using UnityEngine;
using Xunit;

namespace Champion.Tests
{
	/// <summary>
	/// The match kinds from the start, as the program reaches them: the main menu's match-select hub, the ranking
	/// popup's ranker challenge and the friend list's friendly match.
	/// </summary>
	[Collection("Engine")]
	public class MatchJobTests
	{
		static void MainMenu()
		{
			FromTheStart.NewPlayer();
			Assert.True(FromTheStart.Run(() => Screen.Find("GuestLogin") != null));
			Screen.Click("GuestLogin");
			Assert.True(FromTheStart.Run(() => Screen.Find("MainPanel") != null));
		}

		static string[] Labels(string under)
		{
			GameObject root = Screen.Find(under);
			return root == null ? new string[0] : root.GetComponentsInChildren<UILabel>().Select(l => l.text).Where(t => !string.IsNullOrEmpty(t)).ToArray();
		}

		[Fact]
		public void TheMainMenuHubShowsTheLockedChampionLeagueItsSeasonEndAndNoEventLeague()
		{
			MainMenu();
			string[] hub = Labels("MainPanel");
			Assert.Equal(3, hub.Length);
			Assert.Equal("Champion league: locked", hub[0]);
			Assert.StartsWith("Season ends in ", hub[1]);
			Assert.Equal("No event league now", hub[2]);
			EngineLoop.Clear();
		}

		/// <summary>The picked opponent's wait screen (OpponentSearchPanel), then its Start: the program's stamina check
		/// refuses (the match type it reads is not the picked match's) with its toast.</summary>
		static void WaitScreenThenStartRefused(string opponent, GameType mode)
		{
			Assert.True(FromTheStart.Run(() => Labels("OpponentSearchPanel").Contains(opponent)));
			Assert.Equal(new[] { "Rookie", opponent }, Labels("OpponentSearchPanel"));
			Assert.Equal(mode, GameManager.instance.curGameMode.ModeId);
			Screen.Click("Start");
			Assert.True(FromTheStart.Run(() => Labels("toast(Clone)").Contains("Not enough gold")));
			Assert.Equal(mode, GameManager.instance.curGameMode.ModeId);
			EngineLoop.Clear();
		}

		[Fact]
		public void ARankerInThePlayersBandIsPickedFromTheRankingAndShownOnTheWaitScreen()
		{
			MainMenu();
			Screen.Click("Ranking");
			Assert.True(FromTheStart.Run(() => Screen.Find("ChampionLeagueListItem0/RankerMatch") != null));
			Assert.Null(Screen.Find("ChampionLeagueListItem1/RankerMatch"));
			Screen.Click("ChampionLeagueListItem0/RankerMatch");
			WaitScreenThenStartRefused("IronFist", GameType.RankerMatchWaitMode);
		}

		[Fact]
		public void AFriendIsPickedForAFriendlyMatchFromTheFriendListAndShownOnTheWaitScreen()
		{
			MainMenu();
			Screen.Click("Friend");
			Assert.True(FromTheStart.Run(() => Screen.Find("FriendListItem0/Match") != null));
			Screen.Click("FriendListItem0/Match");
			WaitScreenThenStartRefused("Rocky Jab", GameType.SocialMatchWaitMode);
		}
	}
}
