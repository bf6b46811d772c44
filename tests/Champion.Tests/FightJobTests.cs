using System.Linq;
using Evdebex.MatchRound;
using UnityEngine;
using Xunit;

namespace Champion.Tests
{
	/// <summary>
	/// An arcade bout from the main menu: the world map's first opponent, the exhibition's Start (the server starts the
	/// match), the fight mode's rounds on the round panel while the computer's boxer punches the player who gives no
	/// command, the knock-out, and the result screen with the winner and the experience of the server's answer.
	/// </summary>
	[Collection("Engine")]
	public class FightJobTests
	{
		[Fact]
		public void AnArcadeBoutIsFoughtToItsResultScreen()
		{
			FromTheStart.ToArcadeBout();

			Assert.True(FromTheStart.Run(() => FromTheStart.Labels("RoundPanel").Contains("100")));
			Assert.Equal(MatchType.ARCADE, GameManager.instance.matchType);
			Assert.True(FromTheStart.Run(() => GameManager.instance.isKO) || FromTheStart.Run(() => GameManager.instance.isKO));
			Assert.Same(GameManager.player, GameManager.instance.downPlayer);
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("MatchResultPanel/Next") != null));
			Assert.False(GameManager.instance.isPlayerWin);
			Assert.StartsWith("LOSE|WIN|KO loss in round ", FromTheStart.Labels("MatchResultPanel"));
			Assert.Contains("+30 EXP", FromTheStart.Labels("MatchResultPanel"));

			Champion.Start.Screen.Click("Next");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("MainPanel") != null));
			EngineLoop.Clear();
		}

		[Fact]
		public void AnArcadeResultWithoutALevelUpPartStillShowsTheExperience()
		{
			// the server's answer gives the experience but no LEVELUP_RESULT
			FromTheStart.ToArcadeBout(FromTheStart.DataFile(text => text.Replace("\"ACQUIRE_EXP\": 30, \"LEVELUP_RESULT\": { \"PREV_LEVEL\": 1, "
				+ "\"PREV_CEXP\": 0, \"CURRENT_LEVEL\": 1, \"CURRENT_CEXP\": 30 }", "\"ACQUIRE_EXP\": 30")));
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("MatchResultPanel/Next") != null)
				|| FromTheStart.Run(() => Champion.Start.Screen.Find("MatchResultPanel/Next") != null));
			Assert.Contains("+30 EXP", FromTheStart.Labels("MatchResultPanel"));
			EngineLoop.Clear();
		}
	}
}
