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
			return root == null ? "" : string.Join("|", root.GetComponentsInChildren<UILabel>().Where(l => !string.IsNullOrEmpty(l.text) && !l.text.Contains("[ERROR]") && l.name != "Info").Select(l => l.text));
		}

		[Fact]
		public void MainMenuRankingShowsTheDivisionRankersAndTheTopRankingTab()
		{
			FromTheStart.ToMainMenu();
			Champion.Start.Screen.Click("Ranking");
			Assert.True(FromTheStart.Run(() => Labels("ChampionLeaguePopup").Contains("Slugger")));
			Assert.Equal("Bronze My rank: 2|IronFist|1,500 pts|No greeting yet|Rookie|1,200 pts|No greeting yet|Slugger|900 pts|No greeting yet|100 Gold|Challenge rankers up to 1 above or 3 below you|Ranker matches today|0 left", Labels("ChampionLeaguePopup"));

			Champion.Start.Screen.Click("TopRankingTabButton");
			Champion.Start.Screen.Click("Bronze");
			Assert.True(FromTheStart.Run(() => Labels("ChampionLeaguePopup").Contains("Champion")));
			Assert.Equal("Champion|9000|IronFist|1500", Labels("ChampionLeaguePopup"));
			EngineLoop.Clear();
		}

		[Fact]
		public void RankerMatchChargeIsRefusedOnceTodaysPurchasesAreUsedUp()
		{
			FromTheStart.ToMainMenu(FromTheStart.DataFile(s => s.Replace("\"INVENTORY_MAX_COUNT\": 50", "\"INVENTORY_MAX_COUNT\": 50, \"RANKER_MATCH_USE_COUNT\": 50")));
			Champion.Start.Screen.Click("Ranking");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("RankPointPlus")));
			Champion.Start.Screen.Click("RankPointPlus");
			Assert.True(FromTheStart.Run(() => FromTheStart.Labels("CommonPopup").Contains("50 times a day")));
			Assert.False(FromTheStart.Shown("CommonReaffirmedPopup"));
			EngineLoop.Clear();
		}
	}
}
