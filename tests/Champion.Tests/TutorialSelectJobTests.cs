using System.Linq;
using Evdebex.MatchRound;
using UnityEngine;
using Xunit;

namespace Champion.Tests
{
	/// <summary>
	/// The practice tutorials from the start: the main menu's Tutorial button opens the tutorial list, the training group
	/// of ArcadeNpcTable; picking the second shows its name and mission, and Start asks the server to start it as a tutorial,
	/// whose bout starts and ends with the result.
	/// </summary>
	[Collection("Engine")]
	public class TutorialSelectJobTests
	{
		[Fact]
		public void MainMenuTutorialListsThePracticeTutorialsAndThePickedOnesBoutStartsAndEnds()
		{
			FromTheStart.ToMainMenu();
			Champion.Start.Screen.Click("Tutorial");
			Assert.True(FromTheStart.Run(() => FromTheStart.Labels("TutorialSelectPanel").Contains("Coach Rita")));
			Assert.Equal("Practice|Sparring Sam|Coach Rita|Sparring Sam|Win the bout", FromTheStart.Labels("TutorialSelectPanel"));

			Champion.Start.Screen.Click("Npc1");
			Assert.Equal("Practice|Sparring Sam|Coach Rita|Coach Rita|Win the bout", FromTheStart.Labels("TutorialSelectPanel"));
			Champion.Start.Screen.Click("Start");
			Assert.True(FromTheStart.Run(() => GameManager.instance.matchType == MatchType.TUTORIAL));
			Assert.Equal(2, Npc.instance.selected.npcID);

			// Its tutorial (Tutorial/InGame3Tutorial, TutorialRoundStart) starts the bout, whose rounds run out by the clock; the result follows.
			Assert.True(FromTheStart.Run(() => GameManager.instance.CheckRoundState(RoundState.Rounding)));
			Assert.True(FromTheStart.Run(() => GameManager.instance.currentRoundCount == 3));
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("MatchResultPanel") != null));
			EngineLoop.Clear();
		}
	}
}
