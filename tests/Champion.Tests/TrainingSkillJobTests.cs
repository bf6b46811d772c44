using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Champion.Start;
using UnityEngine;
using Xunit;

namespace Champion.Tests
{
	/// <summary>
	/// The main menu's Training and Skill buttons as a player uses them: a hired coach's stats, a started
	/// training, its finish refused and its cancel, a level bought at once, a coach hired, a finished
	/// training collected; the skill tree, a
	/// skill too dear for the player's skill points, one bought and equipped, a slot
	/// opened and the Jab points reset; a skill previewed; the skill coach, reached short of points, training at once.
	/// </summary>
	[Collection("Engine")]
	public class TrainingSkillJobTests
	{
		static string[] Labels()
		{
			return UnityEngine.Object.FindObjectsOfType<UILabel>().Select(l => l.text).ToArray();
		}

		static bool SlotOpen(int slotIndex)
		{
			return UnityEngine.Object.FindObjectsOfType<UISkillTreeSlot>().Any(s => s.slotIndex == slotIndex && !s.isLock);
		}

		[Fact]
		public void TrainingShowsTheCoachsStatsAndStartsATraining()
		{
			FromTheStart.ToMainMenu();
			Champion.Start.Screen.Click("Training");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("TrainingPanel") && Labels().Contains("Jab Power")));
			Assert.Contains("Hook Power", Labels());
			Assert.Contains("Mickey", Labels());
			Champion.Start.Screen.Click("Gold");
			Assert.True(FromTheStart.Run(() => Labels().Contains("In training")));
			Champion.Start.Screen.Click("FinishNow"); // millions of Stars for a training that ends in 2099
			Assert.True(FromTheStart.Run(() => Labels().Contains("Not enough Stars")));
			Champion.Start.Screen.Click("CommonRequireResourcePopup/Close");
			Champion.Start.Screen.Click("Cancel");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("TrainingInstantCompletePopup")));
			Champion.Start.Screen.Click("OkButton");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("TrainingListItme_POWER_JAB") && !FromTheStart.Shown("Working")));
			Champion.Start.Screen.Click("TrainingListItme_POWER_JAB/Star"); // the level bought now, for 2 Stars
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("TrainingResultPopup")));
			Assert.Contains("Jab Power trained", Labels());
			Assert.Contains("Lv 2", Labels());
			EngineLoop.Clear();
		}

		[Fact]
		public void TrainingHiresACoachForGoldAndCollectsAFinishedTraining()
		{
			FromTheStart.ToMainMenu();
			Champion.Start.Screen.Click("Training");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("TrainingPanel")));
			Champion.Start.Screen.Click("HealthTab");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("EmployButton") && Labels().Contains("Doc")));
			Champion.Start.Screen.Click("EmployButton");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("StatAvailablePopup")));
			Assert.Contains("Let's get to work!", Labels());
			Assert.True(FromTheStart.Shown("TrainingListItme_HEALTH") && !FromTheStart.Shown("EmployButton"));
			Champion.Start.Screen.Click("Training");
			Champion.Start.Screen.Click("ResistTab"); // Rocco's training of Jab Resistance is done
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("Reward") && Labels().Contains("Take your reward.")));
			Champion.Start.Screen.Click("Reward");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("TrainingResultPopup")));
			Assert.Contains("Jab Resistance trained", Labels());
			Assert.Contains("Tougher already!", Labels());
			EngineLoop.Clear();
		}

		[Fact]
		public void ATrainingResultOpenedWithoutACoachStatusStillOpens()
		{
			FromTheStart.ToMainMenu();
			Intent intent = new Intent();
			intent["TRAIN_PREV_STAT"] = PCDataManager.instance.stats[Evdebex.Stat.StatType.POWER_JAB];
			UIPopupUtil.ShowPopup("TrainingResultPopup", intent);
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("TrainingResultPopup")));
			EngineLoop.Clear();
		}

		[Fact]
		public void SkillShopRefusesADearSkillBuysOneEquipsItOpensASlotAndResets()
		{
			FromTheStart.ToMainMenu();
			Champion.Start.Screen.Click("Skill");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("SkillShopPanel")));
			Assert.True(FromTheStart.Shown("Skill101") && FromTheStart.Shown("Skill102")); // the Jab tab's (Skill201 is on the Hook tab)
			for (int i = 0; i < 5; i++)
				EngineLoop.Step(); // the tree items take their clicks from their Start
			Champion.Start.Screen.Click("Skill102");
			Assert.True(FromTheStart.Run(() => Labels().Contains("5 SP")));
			Champion.Start.Screen.Click("PurchaseButton");
			Assert.True(FromTheStart.Run(() => Labels().Contains("Not enough skill points")));
			Champion.Start.Screen.Click("CloseButton");
			Assert.True(FromTheStart.Run(() => !FromTheStart.Shown("CommonPopup")));
			Champion.Start.Screen.Click("Skill101");
			Assert.True(FromTheStart.Run(() => Labels().Contains("2 SP")));
			Champion.Start.Screen.Click("PurchaseButton");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("SkillAcquiredPopup")));
			Assert.Contains("Active Quick Jab", Labels());
			Champion.Start.Screen.Click("SkillAcquiredPopup/OK");
			Champion.Start.Screen.Click("Skill101"); // owned now: its detail page equips it
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("EquipButton") && Labels().Contains("Equip")));
			Champion.Start.Screen.Click("EquipButton");
			Assert.True(FromTheStart.Run(() => Labels().Contains("Unequip") && FromTheStart.Shown("Equipped")));
			Champion.Start.Screen.Click("Lock"); // the second slot, 50 Stars
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("SkillSlotPurchasePopup")));
			Champion.Start.Screen.Click("Buy");
			Assert.True(FromTheStart.Run(() => !FromTheStart.Shown("SkillSlotPurchasePopup") && SlotOpen(3)));
			Champion.Start.Screen.Click("JabReset");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("CommonCostPopup")));
			Champion.Start.Screen.Click("Pay");
			Assert.True(FromTheStart.Run(() => !FromTheStart.Shown("CommonCostPopup") && !SlotOpen(3))); // the answer's slots: one
			Champion.Start.Screen.Click("Skill101"); // no longer owned: its purchase page again
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("Purchase") && Labels().Contains("2 SP")));
			EngineLoop.Clear();
		}

		[Fact]
		public void SkillAbilityLevelsAreRefusedShortOfPointsAndBoughtWithinThem()
		{
			FromTheStart.ToMainMenu(FromTheStart.DataFile(text => text.Replace("\"PURCHASED_SKILLS\": []",
				"\"PURCHASED_SKILLS\": [ { \"Skill_ID\": 501, \"AbilityLevel_1\": 0, \"AbilityLevel_2\": 0, \"AbilityLevel_3\": 0 } ]")));
			Champion.Start.Screen.Click("Skill");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("StanceTab")));
			Champion.Start.Screen.Click("StanceTab");
			for (int i = 0; i < 5; i++)
				EngineLoop.Step();
			Champion.Start.Screen.Click("Skill501");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("Detail/Abilities/Ability1/Buy")));
			Champion.Start.Screen.Click("Buy");
			Champion.Start.Screen.Click("Buy"); // two levels planned: 1 + 3 SP against the player's 3
			Assert.Equal("4", FromTheStart.Labels("Detail/Upgrade").Trim());
			Champion.Start.Screen.Click("Upgrade");
			Assert.True(FromTheStart.Run(() => Labels().Contains("Not enough skill points")));
			Champion.Start.Screen.Click("CloseButton");
			Champion.Start.Screen.Click("CancelLevels");
			Champion.Start.Screen.Click("Buy"); // one level, 1 SP
			Champion.Start.Screen.Click("Upgrade");
			Assert.True(FromTheStart.Run(() => Labels().Contains("Lv 2") && Labels().Contains("3 SP")));
			EngineLoop.Clear();
		}

		/// <summary>The skill shop's page of Skill101 and its PreviewButton, from the start.</summary>
		static void ToSkillPreview()
		{
			FromTheStart.ToMainMenu();
			Champion.Start.Screen.Click("Skill");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("SkillShopPanel")));
			for (int i = 0; i < 5; i++)
				EngineLoop.Step();
			Champion.Start.Screen.Click("Skill101");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("PreviewButton")));
			Champion.Start.Screen.Click("PreviewButton");
		}

		[Fact]
		public void SkillPreviewShowsTheSkillPlaysItAndGoesBack()
		{
			ToSkillPreview();
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("SkillPreviewPanel") && Labels().Contains("Quick Jab")));
			Assert.Contains("A fast jab.", Labels());
			Assert.True(FromTheStart.Run(() => GameManager.player.curAttack != null)); // the boxer throws the Quick Jab
			Champion.Start.Screen.Click("SkillPreviewPanel/Back");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("SkillShopPanel") && !FromTheStart.Shown("SkillPreviewPanel")));
			EngineLoop.Clear();
		}

		[Fact]
		public void LeavingTheSkillPreviewWhileAPunchIsDueThrowsNoPunchInTheShop()
		{
			ToSkillPreview();
			GameMode preview = null;
			Assert.True(FromTheStart.Run(() => (preview = MonoSingleton<GameModeManager>.instance.GetGameModeOfType(GameType.SkillPreview)) != null
				&& preview.IsInvoking("Play"))); // the next Quick Jab is due in 0.5 to 1 s
			Champion.Start.Screen.Click("SkillPreviewPanel/Back");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("SkillShopPanel") && !FromTheStart.Shown("SkillPreviewPanel")));
			Assert.True(FromTheStart.Run(() => GameManager.player.curAttack == null));
			for (int i = 0; i < 45; i++)
			{
				EngineLoop.Step();
				Assert.Null(GameManager.player.curAttack);
			}
			EngineLoop.Clear();
		}

		/// <summary>The skill coach, reached as the program reaches it: Skill102 short of skill points, and the popup's OK.</summary>
		static void ToSkillCoach(string data = null)
		{
			FromTheStart.ToMainMenu(data);
			Champion.Start.Screen.Click("Skill");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("SkillShopPanel")));
			for (int i = 0; i < 5; i++)
				EngineLoop.Step();
			Champion.Start.Screen.Click("Skill102");
			Champion.Start.Screen.Click("PurchaseButton");
			Assert.True(FromTheStart.Run(() => Labels().Contains("Not enough skill points")));
			Champion.Start.Screen.Click("OkButton"); // go and train
		}

		[Fact]
		public void SkillCoachIsReachedShortOfPointsAndTrainsAtOnce()
		{
			ToSkillCoach();
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("SkillCoachPanel") && Labels().Contains("3 trainings left")));
			Champion.Start.Screen.Click("TrainNow");
			Assert.True(FromTheStart.Run(() => Labels().Contains("Training done: 10 SP earned")));
			Champion.Start.Screen.Click("Complete");
			Assert.True(FromTheStart.Run(() => Labels().Contains("2 trainings left") && FromTheStart.Shown("Wait")));
			Assert.Equal(13, MonoSingleton<PCDataManager>.instance.SkillPoint);
			EngineLoop.Clear();
		}

		[Fact]
		public void SkillCoachPastTheLastTrainingShowsItsMasterView()
		{
			ToSkillCoach(FromTheStart.DataFile(text => text.Replace(
				"{ \"Coach_ID\": 0, \"TaskState\": 1, \"TaskValue\": -1, \"CurrentLevel\": 1, \"reservedTrainExp\": 0, \"currentTrainingID\": 0 }",
				"{ \"Coach_ID\": 0, \"TaskState\": 1, \"TaskValue\": -1, \"CurrentLevel\": 1, \"reservedTrainExp\": 0, \"currentTrainingID\": 3 }")));
			// Its three trainings done, no next coach level: no training is left to give.
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("SkillCoachPanel/Master") && Labels().Contains("0 trainings left")));
			EngineLoop.Clear();
		}

		[Fact]
		public void AnAchievementCompletedWithTheSkillCoachAtALevelWithNoRowThrowsNothing()
		{
			// The skill coach idle at level 2, which the coach table has no row for.
			FromTheStart.ToMainMenu(FromTheStart.DataFile(text => text.Replace(
				"{ \"Coach_ID\": 0, \"TaskState\": 1, \"TaskValue\": -1, \"CurrentLevel\": 1,",
				"{ \"Coach_ID\": 0, \"TaskState\": 0, \"TaskValue\": -1, \"CurrentLevel\": 2,")));
			Assert.Equal(2, MonoSingleton<TrainingManager>.instance.GetCoachStatus().CurrentLevel);
			Assert.Null(Record.Exception(() => Champion.Game.NotificationExtension.CompleteAchievement(103)));
			EngineLoop.Clear();
		}
	}
}
