using Evdebex.MatchRound;
using UnityEngine;
using Xunit;

namespace Champion.Tests
{
	/// <summary>
	/// The player's own commands in an arcade bout, through the program's InputManager (the engine's named buttons and
	/// back key, as the start's press command gives them): a boxer whose Jab Power is trained to level 30 knocks the
	/// computer's boxer out with jabs and wins; the back key opens the quit popup, and giving up ends the bout as a
	/// surrender.
	/// </summary>
	[Collection("Engine")]
	public class FightInputJobTests
	{
		static void ToBout(string data)
		{
			FromTheStart.ToArcadeBout(data);
			Assert.True(FromTheStart.Run(() => GameManager.rounding && InputManager.instance.IsCharControlInputActivation));
		}

		[Fact]
		public void ThePlayersJabsWinAnArcadeBoutByKnockOut()
		{
			ToBout(FromTheStart.DataFile(t => t.Replace("\"POWER_JAB\", \"STAT_LEVEL\": 1", "\"POWER_JAB\", \"STAT_LEVEL\": 30")));
			for (int i = 0; i < 60 && !GameManager.instance.isKO; i++)
			{
				Input.Press("Jab", 0f, false);
				EngineLoop.RunFrames(10);
			}
			Assert.True(GameManager.instance.isKO);
			Assert.Same(GameManager.enemy, GameManager.instance.downPlayer);
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("MatchResultPanel/Next") != null));
			Assert.True(GameManager.instance.isPlayerWin);
			Assert.Contains("KO win in round 1", FromTheStart.Labels("MatchResultPanel"));
			Champion.Start.Screen.Click("Next");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("MainPanel") != null));
			EngineLoop.Clear();
		}

		[Fact]
		public void TheBackKeyPausesTheBoutAndGivingUpEndsItAsASurrender()
		{
			ToBout(null);
			Input.PressKey(KeyCode.Escape);
			EngineLoop.RunFrames(2);
			Assert.True(GameManager.paused);
			Assert.Contains("Give up the bout?", FromTheStart.Labels("CommonPopup"));
			Champion.Start.Screen.Click("OkButton");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("MatchResultPanel/Next") != null));
			Assert.False(GameManager.instance.isPlayerWin);
			Assert.True(GameManager.player.gameResultAttribute.isSurrender);
			Assert.Contains("Gave up in round 1", FromTheStart.Labels("MatchResultPanel"));
			EngineLoop.Clear();
		}
	}
}
