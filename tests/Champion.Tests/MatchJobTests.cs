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
	}
}
