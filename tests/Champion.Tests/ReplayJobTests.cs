using System.IO;
using System.Linq;
using System.Reflection;
using Champion.NewReplay;
using Champion.Start;
using Evdebex.NewReplay;
using UnityEngine;
using Xunit;

namespace Champion.Tests
{
	/// <summary>
	/// Replays: the top menu's defence records list the server stand-in's match log; a record's Replay downloads its
	/// replay from the URL the server gives, the replay's wait screen (its compare titled with the opponent's name) starts
	/// it, each boxer's intro plays and the replay plays back through its events to the end it records; its cheater report
	/// reaches the server and the answer is shown.
	/// </summary>
	[Collection("Engine")]
	public class ReplayJobTests
	{
		static string Labels(string under)
		{
			GameObject root = Champion.Start.Screen.Find(under);
			return root == null ? "" : string.Join("|", root.GetComponentsInChildren<UILabel>().Where(l => !string.IsNullOrEmpty(l.text) && !l.text.Contains("[ERROR]")).Select(l => l.text));
		}

		[Fact]
		public void ADefenceRecordsReplayPlaysFromTheMainMenuAndItsCheaterReportIsReceived()
		{
			FromTheStart.ToMainMenu();
			Champion.Start.Screen.Click("DefenseRecord");
			Assert.True(FromTheStart.Run(() => Labels("DefenseRecordListItem0").Contains("IronFist")));
			// The wait screen's compare has no target detail title in its prefab: it is handed one.
			MonoSingleton<UIPanelManager>.instance.Preload("OpponentSearchPanel");
			OpponentCompare compare = MonoSingleton<UIPanelManager>.instance.FindPanel("OpponentSearchPanel").GetComponentInChildren<OpponentCompare>(true);
			UILabel targetTitle = new GameObject("TargetTitle").AddComponent<UILabel>();
			typeof(OpponentCompare).GetField("_detailTitle_Target", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(compare, targetTitle);
			Champion.Start.Screen.Click("DefenseRecordListItem0/Replay");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("OpponentSearchPanel/Replay") && !FromTheStart.Shown("DefenseRecordPopup")));
			Assert.Equal("IronFist", targetTitle.text);
			Champion.Start.Screen.Click("OpponentSearchPanel/Replay");
			// The end it records: the viewer knocked out (0), the attacker at 80, in round 1.
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("RoundPanel/KO") && Labels("RoundPanel").StartsWith("0|80|Round 1|")));

			Champion.Start.Screen.Click("Replay/Report");
			Assert.True(FromTheStart.Run(() => Labels("CommonPopup").Contains("Report this player")));
			Champion.Start.Screen.Click("CommonPopup/OkButton");
			Assert.True(FromTheStart.Run(() => Labels("CommonPopup").Contains("Your report has been received.")));
			// Its OK goes back to the replay, which the report had paused.
			Champion.Start.Screen.Click("CommonPopup/OkButton");
			Assert.True(FromTheStart.Run(() => !FromTheStart.Shown("CommonPopup") && !((NewReplayMode)MonoSingleton<GameManager>.instance.curGameMode).paused));
			EngineLoop.Clear();
		}

		[Fact]
		public void AReplayThatCannotBeDownloadedIsToldAndItsOKGoesBackToTheRecords()
		{
			FromTheStart.ToMainMenu(FromTheStart.DataFile(text => text.Replace("/res/replay/7001.json", "/res/replay/7999.json")));
			Champion.Start.Screen.Click("DefenseRecord");
			Assert.True(FromTheStart.Run(() => Labels("DefenseRecordListItem0").Contains("IronFist")));
			Champion.Start.Screen.Click("DefenseRecordListItem0/Replay");
			Assert.True(FromTheStart.Run(() => Labels("CommonPopup").Contains("This replay cannot be loaded.")));
			// Its OK closes the popup without error while the defence records' screen, no replay, is active.
			EngineLoop.errors.Clear();
			Champion.Start.Screen.Click("CommonPopup/OkButton");
			Assert.True(FromTheStart.Run(() => !FromTheStart.Shown("CommonPopup")));
			Assert.Empty(EngineLoop.errors);
			Assert.True(FromTheStart.Shown("DefenseRecordPopup"));
			EngineLoop.Clear();
		}

		[Fact]
		public void AReplayPlaysBothIntrosThenBackThroughItsEventsToTheEndItRecords()
		{
			FromTheStart.ToMainMenu();
			string err = null;
			NewReplayData data = NewReplayData.LoadReplayJson(File.ReadAllText(Path.Combine(FirstScene.RepoRoot,
				"001_Champion", "Resources", "res", "replay", "7001.json")), ref err);
			// The viewer, the player here, is the replay's enemy: the last HP the data records for each side.
			float viewerHP = LastHP(data, "0"), attackerHP = LastHP(data, "1");
			float end = data.records.Last().fireTime;
			// Each boxer's intro, the file's player's (the attacker's) and its enemy's (the viewer's).
			data.introPlayerName = "Character_Create_Outro";
			data.introNpcName = "Character_Create_Intro";

			MonoSingleton<NewReplayManager>.instance.LoadReplay(data);
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("OpponentSearchPanel/Replay")));
			Champion.Start.Screen.Click("OpponentSearchPanel/Replay");
			// The viewer's intro plays first, then the attacker's on the enemy, before the events.
			Assert.True(FromTheStart.Run(() => MonoSingleton<SequenceManager>.instance.IsPlaying("Character_Create_Intro")));
			Assert.True(FromTheStart.Run(() => MonoSingleton<SequenceManager>.instance.IsPlaying("Character_Create_Outro")));
			Assert.True(FromTheStart.Run(() => MonoSingleton<GameManager>.instance.isNewReplayPlaying && NewReplayTime.totalTime >= end));
			for (int i = 0; i < 120; i++)
				EngineLoop.Step();

			// Stopped at its end event: the replay's time stands, the boxers hold the recorded HP, the KO is shown.
			float stopped = NewReplayTime.totalTime;
			EngineLoop.Step();
			Assert.Equal(stopped, NewReplayTime.totalTime);
			Assert.Equal(viewerHP, GameManager.player.curHP);
			Assert.Equal(attackerHP, GameManager.enemy.curHP);
			Assert.True(FromTheStart.Shown("RoundPanel/KO"));
			EngineLoop.Clear();
		}

		static float LastHP(NewReplayData data, string side)
		{
			return float.Parse(data.records.Last(r => r.type == (int)NewReplayEventType.SyncHPDP && r.args[0] == side).args[1]);
		}
	}
}
