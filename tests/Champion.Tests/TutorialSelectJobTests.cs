using System.Linq;
using Evdebex.MatchRound;
using UnityEngine;
using Xunit;

namespace Champion.Tests
{
	/// <summary>
	/// The practice tutorials from the start: the main menu's Tutorial button opens the tutorial list, the training group
	/// of ArcadeNpcTable; picking the second shows its name and mission, and Start asks the server to start it as a tutorial.
	/// </summary>
	[Collection("Engine")]
	public class TutorialSelectJobTests
	{
		[Fact]
		public void MainMenuTutorialListsThePracticeTutorialsAndStartsThePickedOne()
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
			EngineLoop.Clear();
		}
	}
}
