using System.Linq;
using UnityEngine;
using Xunit;

namespace Champion.Tests
{
	/// <summary>
	/// The ranking job from the start: the main menu's Ranking button opens the league popup, whose division ranking
	/// (the boot's DivisionLeague calls to the server stand-in) lists the rankers and the player's own rank; the top
	/// ranking tab's division button lists the top rankers.
	/// </summary>
	[Collection("Engine")]
	public class RankingJobTests
	{
		static string Labels(string under)
		{
			GameObject root = Champion.Start.Screen.Find(under);
			return root == null ? "" : string.Join("|", root.GetComponentsInChildren<UILabel>().Where(l => !string.IsNullOrEmpty(l.text) && l.name != "Info").Select(l => l.text));
		}

		[Fact]
		public void MainMenuRankingShowsTheDivisionRankersAndTheTopRankingTab()
		{
			FromTheStart.ToMainMenu();
			Champion.Start.Screen.Click("Ranking");
			Assert.True(FromTheStart.Run(() => Labels("ChampionLeaguePopup").Contains("Slugger")));
			Assert.Equal("Bronze My rank: 2|IronFist|1,500 pts|No message yet.|Rookie|1,200 pts|No message yet.|Slugger|900 pts|No message yet.|100 Gold|Challenge ranks 1 to 3|Ranker match points|0", Labels("ChampionLeaguePopup"));

			Champion.Start.Screen.Click("TopRankingTabButton");
			Champion.Start.Screen.Click("Bronze");
			Assert.True(FromTheStart.Run(() => Labels("ChampionLeaguePopup").Contains("Champion")));
			Assert.Equal("Champion|9000|IronFist|1500", Labels("ChampionLeaguePopup"));
			EngineLoop.Clear();
		}
	}
}
