using System;
using System.IO;
using System.Reflection;
using Evdebex.AI;
using Evdebex.AI.Pattern;
using Evdebex.Constants;
using Evdebex.InGame;
using Evdebex.Skill;
using Evdebex.Stat;
using Evdebex.Xml;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

namespace Champion.Tests
{
	/// <summary>
	/// The fight through the program's own classes: two boxers (a GameObject with the components that
	/// Character needs) in a mode whose round runs, their stats and the rules' numbers from a small
	/// constant table. The engine and the boxers are static, so these cases run one after another.
	/// </summary>
	[Collection("Engine")]
	public class FightTests : IDisposable
	{
		/// <summary>The mode on screen during the fight: a friendly match whose round is running.</summary>
		class RoundMode : GameMode
		{
			public RoundMode() : base(GameType.SocialMatchFightMode) { }
			public override bool rounding { get { return true; } }
		}

		static readonly FieldInfo modeField = typeof(GameModeManager).GetField("_curGameMode", BindingFlags.Instance | BindingFlags.NonPublic);
		static GameManager gm;
		static Character player, enemy;
		object modeBefore;

		/// <summary>The fight leaves the stage as it found it: the mode before it, no boxers.</summary>
		public void Dispose()
		{
			GameModeManager modes = MonoSingleton<GameModeManager>.instance;
			foreach (Component done in new Component[] { (Component)modeField.GetValue(modes), player, enemy })
				UnityEngine.Object.Destroy(done.gameObject);
			modeField.SetValue(modes, modeBefore);
			GameManager.player = GameManager.enemy = null;
		}

		static void Build<TContainer>(IDataTable table, string xml)
		{
			string dir = Path.Combine(Path.GetTempPath(), "fight-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			string path = Path.Combine(dir, table.XmlFileName);
			File.WriteAllText(path, xml);
			string message = "";
			Assert.True(table.Build(ref message, XmlUtil.Deserialize(typeof(TContainer), path), true), message);
		}

		static Character Boxer(string name)
		{
			GameObject go = new GameObject(name);
			foreach (string bone in new[] { "Bip001", "Bip001 L Hand", "Bip001 R Hand", "Bip001 L Finger0Nub", "Bip001 R Finger0Nub" })
				new GameObject(bone).transform.parent = go.transform;
			go.AddComponent<PlayMakerFSM>();
			go.AddComponent<Animation>();
			return go.AddComponent<Character>();
		}

		/// <summary>
		/// A new fight: 100 HP each; jab levels up to 50 by training and 5 more by gloves; a jab hits for 10 × (level × 0.1 + 1); resist lowers it by the
		/// defence curve (point 0.8); a jab costs 0.3 stamina, an evade 0.1; stamina comes back at 0.5 a
		/// second after 1 second of rest, and below 0.2 a punch does 40% less.
		/// </summary>
		void Fight(int playerJab, int enemyJab)
		{
			string rows = "";
			object[] pairs = { "BaseHP", 100, "MaxPowerJab", 50, "GloveStatLevelMax_PowerJab", 5, "MaxResistJab", 50, "DefaultLv_Value_PowerJab", 10,
				"ExpressCalculationHD_Power", 0.1, "DefenceStatCalcPoint", 0.8, "STAMINA_COMMAND_ATTACK_JAB", 0.3,
				"STAMINA_COMMAND_ATTACK_EVADE", 0.1, "STAMINA_RECOVERY", 0.5, "STAMINA_RECOVERY_TIME", 1,
				"STAMINA_PENALTY_ATTACK", 0.4, "LOW_STAMINA_GAUGE", 0.2 };
			for (int i = 0; i < pairs.Length; i += 2)
				rows += string.Format("<Constant Type=\"{0}\" Value=\"{1}\" />", pairs[i], pairs[i + 1]);
			ConstantTable.Instance.Release();
			Build<ConstantContainer>(ConstantTable.Instance, "<ConstantTable><Constants>" + rows + "</Constants></ConstantTable>");

			gm = MonoSingleton<GameManager>.instance;
			modeBefore = modeField.GetValue(MonoSingleton<GameModeManager>.instance);
			modeField.SetValue(MonoSingleton<GameModeManager>.instance, new GameObject("mode").AddComponent<RoundMode>());
			GameManager.player = player = Boxer("Player");
			GameManager.enemy = enemy = Boxer("Enemy");
			player.Init();
			enemy.Init();
			player.stats.SetTrainingLevel(StatType.POWER_JAB, playerJab);
			enemy.stats.SetTrainingLevel(StatType.POWER_JAB, enemyJab);
			player.SetStats(null);
			enemy.SetStats(null);
			player.Reset();
			enemy.Reset();
		}

		/// <summary>The boxer throws a left jab (full guard and health damage rates).</summary>
		static void Jab(Character hitter)
		{
			hitter.curAttack = new AttackAttribute { _ID = "Jab_L", _Type = AttackType.Jab, _Side = SideType.Left, _DamageHp = 1f, _DamageDp = 1f };
			hitter.OnStateChange(BoxerState.Attack);
		}

		[Fact]
		public void ARoundGoesToTheBoxerWithTheHarderPunch()
		{
			Fight(10, 2);
			int punches = 0;
			while (!player.isDown && !enemy.isDown && punches < 40)
			{
				Character hitter = punches++ % 2 == 0 ? player : enemy;
				Jab(hitter);
				gm.ProcAttackResult(hitter);
				hitter.OnStateChange(BoxerState.Idle);
			}
			// The player's jabs (20) put the enemy's 100 down on the 5th; the enemy's (12) leave the player standing.
			Assert.True(enemy.isDown);
			Assert.False(player.isDown);
			Assert.Equal(9, punches);
			Assert.Same(enemy, gm.downPlayer);
			Assert.Equal(1, enemy.downRecoverySystem.downCount);
		}

		[Fact]
		public void ATutorialCheckOnThePlayersPunchesIsNotMetByTheEnemys()
		{
			Fight(10, 2);
			var check = new CheckSingleAttackResult { characterType = CharacterType.Player,
				attackType = AttackType.Jab, attackResultType = AttackResultType.Hit, isSuccessed = false };
			check.OnEnter();
			try
			{
				Jab(enemy);
				gm.ProcAttackResult(enemy);
				enemy.OnStateChange(BoxerState.Idle);
				Assert.False(check.isSuccessed.Value);
				Jab(player);
				gm.ProcAttackResult(player);
				Assert.True(check.isSuccessed.Value);
			}
			finally
			{
				check.OnExit();
			}
		}

		[Fact]
		public void AKnockOutWithNoBoxerDownMarksNoKoDown()
		{
			Fight(10, 10);
			gm.downPlayer = null;
			gm.roundSystem.KoEvent();
			Assert.False(player.gameResultAttribute.isKoDown || enemy.gameResultAttribute.isKoDown);
		}

		[Fact]
		public void AGlovesBonusHeldToTheCapAtTheTopComesBackWholeBelowIt()
		{
			Fight(50, 2);
			player.stats.AddExtraLevel(StatType.POWER_JAB, 8);
			Assert.Equal(55, player.stats.GetStatLevel(StatType.POWER_JAB));
			player.stats.SetTrainingLevel(StatType.POWER_JAB, 10);
			Assert.Equal(18, player.stats.GetStatLevel(StatType.POWER_JAB));
		}

		[Fact]
		public void AStatDownOnSeveralStatsLowersEachByTheGivenLevelsOnly()
		{
			Fight(10, 10);
			enemy.stats.SetTrainingLevel(StatType.RESIST_JAB, 10);
			enemy.stats.AddNpcStatDownLevel(StatType.POWER_JAB, 5);
			enemy.stats.AddNpcStatDownLevel(new[] { StatType.POWER_JAB, StatType.RESIST_JAB }, 1);
			Assert.Equal(4, enemy.stats.GetStatLevel(StatType.POWER_JAB));
			Assert.Equal(9, enemy.stats.GetStatLevel(StatType.RESIST_JAB));
		}

		[Fact]
		public void ABoutWithoutAKnockOutGoesOnHealthThenGuard()
		{
			Fight(10, 10);
			FightMode arcade = new GameObject("arcade").AddComponent<ArcadeFightMode>();
			try
			{
				// Even health and guard: the enemy keeps the bout.
				Assert.False(arcade.CalcPlayerWin());
				// Even health, less guard left to the enemy: the player's.
				enemy.ProcDamage(0f, 10f);
				Assert.True(arcade.CalcPlayerWin());
				// Less health outweighs more guard.
				player.ProcDamage(5f, 0f);
				Assert.False(arcade.CalcPlayerWin());
				// A knock-out goes to the boxer left standing, whatever the health.
				gm.isKO = true;
				gm.downPlayer = enemy;
				Assert.True(arcade.CalcPlayerWin());
			}
			finally
			{
				gm.isKO = false;
				gm.downPlayer = null;
				UnityEngine.Object.Destroy(arcade.gameObject);
			}
		}

		[Fact]
		public void APunchHitsForTheAttackStatLessTheDefence()
		{
			Fight(10, 2);
			Jab(player);
			AttackResult hit = GameLogicFunc.CalcAttackResult(player, enemy);
			Assert.Equal(AttackResultType.Hit, hit.type);
			Assert.Equal(20f, hit.damageDP);
			Assert.Equal(20f, hit.damageHP);
			Assert.Equal(AttackFlag.None, hit.Flag);
			player.OnStateChange(BoxerState.Idle);
			Jab(enemy);
			Assert.Equal(12f, GameLogicFunc.CalcAttackResult(enemy, player).damageDP);

			// A punch into one the target is throwing is a counter: a jab's is Damaged, and it is critical (x1.5).
			AttackResult counter = GameLogicFunc.CalcAttackResult(player, enemy);
			Assert.Equal(AttackResultType.Damaged, counter.type);
			Assert.Equal(AttackFlag.Counter | AttackFlag.Critical, counter.Flag);
			Assert.Equal(30f, counter.damageDP);

			enemy.OnStateChange(BoxerState.Idle);
			enemy.stats.SetTrainingLevel(StatType.RESIST_JAB, 3);
			AttackResult resisted = GameLogicFunc.CalcAttackResult(player, enemy);
			Assert.InRange(resisted.damageDP, 13.6f, 13.62f);
			enemy.ProcDamage(resisted.damageHP, resisted.damageDP);
			// The label shows the guard lost in whole points: 100 shown before, 87 after.
			Assert.Equal(13, GameLogicFunc.Damage.CalcDisplayDamage(enemy.curDP, resisted.damageDP));

			// A punch that takes the rest of the guard puts the target down.
			enemy.stats.SetTrainingLevel(StatType.RESIST_JAB, 0);
			enemy.ProcDamage(0f, enemy.curDP - 20f);
			Assert.Equal(AttackFlag.Down, GameLogicFunc.CalcAttackResult(player, enemy).Flag);
			enemy.ProcDamage(0f, -0.5f);
			Assert.Equal(AttackFlag.None, GameLogicFunc.CalcAttackResult(player, enemy).Flag);
		}

		[Fact]
		public void ABlockOrAnEvadeTurnsAPunchAside()
		{
			Fight(10, 2);
			Jab(player);
			// A blocked jab keeps half its guard damage and a third of its health damage.
			enemy.OnStateChange(BoxerState.Block);
			AttackResult block = GameLogicFunc.CalcAttackResult(player, enemy);
			Assert.Equal(AttackResultType.Block, block.type);
			Assert.Equal(10f, block.damageDP);
			Assert.Equal(6.6f, block.damageHP, 3);
			// Any resist to the punch makes the block perfect.
			enemy.stats.SetTrainingLevel(StatType.RESIST_JAB, 1);
			Assert.Equal(AttackResultType.PerfectBlock, GameLogicFunc.CalcAttackResult(player, enemy).type);

			// An evade away from the punch's side is a miss; into it, the punch lands.
			enemy.OnStateChange(BoxerState.Evade);
			enemy.SetSide(SideType.Right);
			AttackResult miss = GameLogicFunc.CalcAttackResult(player, enemy);
			Assert.Equal(AttackResultType.Miss, miss.type);
			Assert.Equal(0f, miss.damageDP + miss.damageHP);
			enemy.SetSide(SideType.Left);
			Assert.Equal(AttackResultType.Hit, GameLogicFunc.CalcAttackResult(player, enemy).type);
		}

		[Fact]
		public void StaminaIsSpentByCommandsAndComesBackAfterARest()
		{
			Fight(10, 10);
			player.OnCommand(CommandID.Jab_L);
			player.OnCommand(CommandID.Evade_R);
			player.OnCommand(CommandID.Idle);
			Assert.Equal(0.6f, player.staminaGauge, 4);
			player.OnCommand(CommandID.Jab_R);
			Assert.Equal(1f, player.staminaPenalty);
			player.OnCommand(CommandID.Jab_R);
			Assert.Equal(0f, player.staminaGauge);
			// A command given at 0.2 or less is weak: its punch does 40% less.
			player.OnCommand(CommandID.Jab_L);
			Assert.Equal(0.6f, player.staminaPenalty, 4);
			Jab(player);
			Assert.Equal(12f, GameLogicFunc.CalcAttackResult(player, enemy).damageDP, 3);

			// At rest the gauge waits a second, then fills at 0.5 a second up to full.
			player.OnStateChange(BoxerState.Idle);
			float[] gauge = new float[8];
			for (int i = 0; i < gauge.Length; i++)
			{
				EngineLoop.Step();
				GameTime.Update(0.5f);
				player.UpdateRoundTime();
				gauge[i] = player.staminaGauge;
			}
			Assert.Equal(new[] { 0f, 0f, 0f, 0.25f, 0.5f, 0.75f, 1f, 1f }, gauge);
		}

		/// <summary>The AI table with these AiData rows and down recovery rows (its other sections empty).</summary>
		static void BuildAi(string aiRows, string downRows)
		{
			AiTable.Instance.Release();
			Build<AiDataContainer>(AiTable.Instance, "<AiDataTable><AiDataList>" + aiRows + "</AiDataList><AiFuzzyCases /><AlternativeModules />"
				+ "<AiHandlerList /><AiFreezeList /><AiGradeList /><DelayCases /><AiEvadeChanceList /><CancelChanceList /><SmartCancelHandler />"
				+ "<BreakTimeTable /><DownRecoveryTable>" + downRows + "</DownRecoveryTable></AiDataTable>");
		}

		[Fact]
		public void TheAiGetsUpFromAsManyDownsAsItsDataSays()
		{
			Fight(10, 10);
			// Two downs to get up from, after 1 second plus half a second for each earlier down.
			BuildAi("<AiData ID=\"3\" DownRecovery=\"7\" />",
				"<Data ID=\"7\" CountMin=\"2\" CountMax=\"2\" TimeMin=\"1\" TimeMax=\"1\" TimePenalty=\"0.5\" />");
			MonoSingleton<AiManager>.instance.SelectAi(enemy, 3);
			DownRecoverySystem recovery = enemy.downRecoverySystem;
			Assert.IsType<AiDownRecoverySystem>(recovery);
			bool up = false;
			recovery.onFinish += (boxer, stood) => up = stood;
			float[] downFor = new float[3];
			for (int down = 0; down < 3; down++)
			{
				enemy.ProcDamage(0f, enemy.curDP);
				recovery.Init("", SideType.Left, AttackType.Jab);
				recovery.Start();
				up = false;
				float start = Time.time;
				while (!up && Time.time < start + 4f)
				{
					EngineLoop.Step();
					recovery.Update();
				}
				downFor[down] = up ? Time.time - start : float.MaxValue;
			}
			Assert.InRange(downFor[0], 0.99f, 1.05f);
			Assert.InRange(downFor[1], 1.49f, 1.55f);
			Assert.Equal(float.MaxValue, downFor[2]);
			Assert.Equal(3, recovery.downCount);
		}

		[Fact]
		public void TheAiPlaysThePatternsAndWeightsOfItsData()
		{
			Fight(10, 10);
			AiPatternTable.Instance.Release();
			Build<AiPatternContainer>(AiPatternTable.Instance, "<AiPatternTable><Patterns>"
				+ "<Pattern ID=\"5\" INDEX=\"2\" COMMAND=\"Jab_Right\" DURATION=\"0.5\" />"
				+ "<Pattern ID=\"5\" INDEX=\"1\" COMMAND=\"Hook_Left\" DURATION=\"0.5\" /></Patterns></AiPatternTable>");
			// Only listed patterns that the table holds are picked; their steps go by INDEX.
			Assert.Equal(new[] { CommandID.Hook_L, CommandID.Jab_R }, AiAgent.PickPattern("9, 5").ConvertAll(step => step.SelectCommand()));
			Assert.Null(AiAgent.PickPattern("9"));
			Assert.Null(AiAgent.PickPattern(""));

			// AI 4 always plays a pattern (chance 1), one step each half second, over and over; AI 6 never
			// does, and with all its random-action weight on blocking, it blocks.
			BuildAi("<AiData ID=\"4\" Patterns=\"5\" PatternChance=\"1\" />"
				+ "<AiData ID=\"6\" PatternChance=\"0\"><RandomAction BlockChance=\"1\" IdleTimeMin=\"1\" IdleTimeMax=\"1\" /></AiData>", "");
			AiManager ai = MonoSingleton<AiManager>.instance;
			enemy.OnStateChange(BoxerState.Idle);
			ai.SelectAi(enemy, 4);
			ai.EnableAgent(enemy);
			var played = new System.Collections.Generic.List<CommandID> { enemy.lastCommand };
			try
			{
				for (float end = Time.time + 1.9f; Time.time < end; EngineLoop.Step())
					if (played[played.Count - 1] != enemy.lastCommand)
						played.Add(enemy.lastCommand);
				Assert.Equal(new[] { CommandID.Invalid, CommandID.Hook_L, CommandID.Jab_R, CommandID.Hook_L, CommandID.Jab_R }, played);

				ai.SelectAi(enemy, 6);
				ai.EnableAgent(enemy);
				EngineLoop.Step();
				Assert.Equal(CommandID.Block, enemy.lastCommand);
			}
			finally
			{
				ai.DisableAgent(enemy);
			}
		}
	}
}
