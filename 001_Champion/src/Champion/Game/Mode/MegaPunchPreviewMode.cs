/*
 * Loops a mega punch skill preview in which the player performs the skill against a silhouetted
 * enemy whose AI is disabled. CreateContext packs the skill and an optional glove parts name into
 * an Intent. OnEnterMode reads that Intent to set up the handler, swap the glove, hook player,
 * enemy and scene events, and start Preload. Preload compiles what the preview needs and waits for
 * loading and the scene change, and then RandomPlay starts the handler after a short random delay.
 * Each Finished from the handler loops back to RandomPlay, or, for Buff skills, first has the
 * enemy throw three answering attacks. Back and OnLeaveMode stop the loop and undo the setup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Evdebex.Skill;
using Evdebex.Xml;
using Champion.Game.Skill;
using Champion.UI;

namespace Champion.Game.Mode
{
	public class MegaPunchPreviewMode : GameMode
	{
		private SkillItemData skill;
		/// <summary>
		/// Created once and kept for later entries, so Finished is added again on every OnEnterMode
		/// and has to be removed on leave or Back to avoid duplicate calls.
		/// </summary>
		private MegaPunchPreviewHandler handler;

		/// <summary>
		/// Enemy attacks for Buff previews, rebuilt on each entry as right jab, left jab, right
		/// uppercut and thrown in that order.
		/// </summary>
		private List<AttackAttribute> attacks = new List<AttackAttribute>();
		/// <summary>
		/// Glove parts name worn before the preview swapped gloves; OnLeaveMode re-equips it and
		/// clears it, and it stays null when no glove name was passed in.
		/// </summary>
		private string backupPartsName;
		/// <summary>
		/// Index into attacks of the next enemy attack; reaching attacks.Count resets it to 0 and
		/// restarts the player's skill.
		/// </summary>
		private int enemyAttackIndex;

		/// <summary>
		/// Set only when onSceneChangeEnd fires; gates both rounding and the end of Preload.
		/// </summary>
		private bool sceneChanged;
		/// <summary>
		/// Set by Back so RandomPlay and Play ignore delayed calls still pending.
		/// </summary>
		private bool leaving = false;
		public MegaPunchPreviewMode() : base (GameType.MegaPunchPreview) { }

		/// <summary>
		/// Returns null when the skill id is not in the skill table; otherwise the Intent carries
		/// SKILL and, only for a non-empty parts name, GLOVE_PARTS_NAME, the keys OnEnterMode
		/// reads.
		/// </summary>
		public static new Intent CreateContext(int skill, string parts = null)
		{
			var skillData = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.Get(skill);
			if(skillData == null)
				return null;
			Intent intent = new Intent();
			if(skillData != null)
				intent.AddIntentData("SKILL", skillData);
			if(!string.IsNullOrEmpty(parts))
				intent.AddIntentData("GLOVE_PARTS_NAME", parts);
			return intent;
		}

		public override bool rounding
		{
			get
			{
				return sceneChanged;
			}
		}

		public override void OnEnterMode ()
		{
			// Per-entry state is reset before anything else so nothing from a previous entry of
			// this instance carries over.
			sceneChanged = false;
			leaving = false;
			attacks.Clear();
			enemyAttackIndex = 0;

			base.OnEnterMode ();

			if(handler == null)
				handler = new MegaPunchPreviewHandler(GameManager.player);

			Intent intent = GameManager.instance.sceneManager.GetContext();
			if(intent != null)
			{
				skill = intent.GetValue<SkillItemData>("SKILL");
				MegaPunchAttribute attribute =  AttackAttributeTable.instance.GetMegaPunchAttribute(skill.Skill_ID);
				handler.Init(attribute);
				handler.Finished += OnPreviewFinished;

				if(intent.Contains("GLOVE_PARTS_NAME"))
				{
					string partsName = intent.GetValue<string>("GLOVE_PARTS_NAME");
					// The current glove is saved before Equip replaces it so OnLeaveMode can put
					// it back.
					backupPartsName = GameManager.player.GetPartsName(Evdebex.GameItem.CostumeType.Glove);
					Equip(partsName);
				}

				if(attribute.megaPunchType == MegaPunchType.Buff)
				{
					AttackAttribute attack;
					attack = AttackAttributeTable.GetAttack("Jab", SideType.Right);
					attacks.Add(attack);
					attack = AttackAttributeTable.GetAttack("Jab", SideType.Left);
					attacks.Add(attack);
					attack = AttackAttributeTable.GetAttack("Uppercut", SideType.Right);
					attacks.Add(attack);
					// Only Buff previews listen to the enemy's attack results; OnLeaveMode removes
					// this handler under the same Buff check.
					GameManager.enemy.onAttackResult += OnSuperArmorPreviewAttackResult;
				}
			}

			// OnSceneChanged unsubscribes itself, so sceneChanged flips once per entry.
			GameManager.instance.onSceneChangeEnd += OnSceneChanged;
			GameManager.player.onAttackResult += OnPreviewAttackResult;
			GameManager.player.onAttackHitEnd += OnPreviewAttackHitEnd;
			AiManager.instance.DisableAgent(GameManager.enemy);

			InitEnemy();
			ApplyWaitMotion();
			SetActiveWandering(false);
			// Started by name, so the string must match the Preload method; StopAllCoroutines in
			// OnLeaveMode ends it.
			StartCoroutine("Preload");
		}

		/// <summary>
		/// Takes the boxer's full parts list, replaces only the glove slot and re-equips the whole
		/// set; a null or empty name leaves the boxer untouched.
		/// </summary>
		void Equip(string partsName)
		{
			if(string.IsNullOrEmpty(partsName))
				return;
			var boxer = GameManager.player;
			var partsNames = boxer.GetPartsNames();
			PartsAsset.SetPartsName(ref partsNames, Evdebex.GameItem.CostumeType.Glove, partsName);
			boxer.Equip(partsNames);
		}

		/// <summary>
		/// For Buff skills each call throws the next enemy attack, whose result comes back through
		/// OnSuperArmorPreviewAttackResult and calls this again 0.5 s later. With three attacks,
		/// calls one to three use indexes 0, 1 and 2, and the fourth call resets to 0 and waits 1 s
		/// before RandomPlay. Other types go straight to RandomPlay.
		/// </summary>
		void OnPreviewFinished()
		{
			if(handler.megapunchType == MegaPunchType.Buff)
			{
				if(enemyAttackIndex >= attacks.Count)
				{
					enemyAttackIndex = 0;
					float delayTime = 1f;
					DOVirtual.DelayedCall(delayTime, RandomPlay);
				}
				else
				{
					var attack = attacks[enemyAttackIndex];
					GameManager.enemy.Attack(attack);
					enemyAttackIndex++;
				}
			}
			else
			{
				RandomPlay();
			}
		}


		/// <summary>
		/// Restyles the enemy with silhouette materials, strips all its skills and puts it back in
		/// stance, so it only reacts during the preview.
		/// </summary>
		void InitEnemy()
		{
			GameItemManager.ApplyConanCostumes(GameManager.enemy);
			var silhouette = new CharacterSilhouette(GameManager.enemy, GameItemManager.SilhouetteMaterial);
			silhouette.SetMaterialChange();
			GameManager.enemy.skillSystem.RemoveAll();
			GameManager.enemy.ApplyStance ();
		}

		public override void OnLeaveMode ()
		{		
			base.OnLeaveMode ();

			if(handler != null)
				handler.Finished -= OnPreviewFinished;		

			EffectObject.DespawnAll();
			ApplyWaitMotion();
			SetActiveWandering(true);
			GameManager.player.onAttackResult -= OnPreviewAttackResult;
			GameManager.player.onAttackHitEnd -= OnPreviewAttackHitEnd;
			if(handler.megapunchType == MegaPunchType.Buff)
			{
				GameManager.enemy.onAttackResult -= OnSuperArmorPreviewAttackResult;
			}
			if(!string.IsNullOrEmpty(backupPartsName))
			{
				Equip(backupPartsName);
				backupPartsName = null;
			}
			StopAllCoroutines();
			UIOverrideInput.SetActive(false);
		}

		IEnumerator Preload()
		{
			Character boxer = GameManager.player;
			PreloadData data = new PreloadData();
			SideType[] sides = EnumUtil<SideType>.Instance.EnumValues;

			handler.megapunch.Compile(boxer.gameObject, data);

			if(handler.megapunch != null && handler.megapunch.productionInfos != null)
			{
				foreach(var productionInfo in handler.megapunch.productionInfos)
				{
					switch(productionInfo.type)
					{
						// Action entries name one attack; RandomAction entries give a base name
						// that is compiled once per valid side as name_sideName, so either side is
						// ready at play time.
						case MegaPunchProductionType.Action:
						{
							AttackAttribute attack = AttackAttributeTable.GetAttack(productionInfo.productionName);
							if(attack != null)
							{
								attack.Compile(true, true, data);
							}
						}
						break;
						case MegaPunchProductionType.RandomAction:
						{
							foreach(SideType side in sides)
							{
								if(SideType.Invalid == side)
									continue;
								string attackKey = string.Format("{0}_{1}", productionInfo.productionName, GameManager.GetSideName(side)); //좌우 구분.
								AttackAttribute attack = AttackAttributeTable.GetAttack(attackKey);
								if(attack != null)
								{
									attack.Compile(true, true, data);
								}
							}
						}
						break;
					}
				}
			}

			boxer.Preload(data);
			SequenceManager.instance.Preload(data);

			if(handler.megapunchType == MegaPunchType.Buff)
			{
				// The enemy's Buff attacks get their own PreloadData and are compiled with the
				// second flag false, so each boxer preloads only its own set.
				PreloadData previewData2 = new PreloadData();
				for(int i = 0;i<attacks.Count;i++)
				{
					attacks[i].Compile(true, false, previewData2);
				}
				GameManager.enemy.Preload(previewData2);
				SequenceManager.instance.Preload(previewData2);
			}

			// Waits in order for the player, the enemy (Buff only), the sequence manager and then
			// the scene change, so the first play cannot start while the scene is still changing.
			yield return new WaitUntil(()=>boxer.isDone);
			if(handler.megapunchType == MegaPunchType.Buff)
			{
				yield return new WaitUntil(()=>GameManager.enemy.isDone);
			}

			yield return new WaitUntil(()=>SequenceManager.instance.isDone);
			yield return new WaitUntil(()=>sceneChanged); // 씬로드가 걸리면 스테이지연출이 있으면 끝나기 전에 시퀀스 플레이가 됨

			OnPreloadDone();
		}

		void OnPreloadDone()
		{
			RandomPlay();
		}

		void RandomPlay()
		{
			if(leaving)
				return;

			// Random start delay between 0.5 and 1 s; Play checks leaving again because Back may
			// run during the wait.
			float delayTime = UnityEngine.Random.Range(0.5f, 1f);
			DOVirtual.DelayedCall(delayTime, Play);
		}

		void Play()
		{
			if(leaving)
				return;

			handler.Start();
		}

		void OnSceneChanged(Champion.SceneManagement.GameSceneData scene)
		{
			GameManager.instance.onSceneChangeEnd -= OnSceneChanged;
			sceneChanged = true;
		}

		/// <summary>
		/// leaving is set first and Finished is removed before Stop, so neither pending delayed
		/// calls nor a Finished raised during Stop restart the preview.
		/// </summary>
		public override bool Back ()
		{
			leaving = true;
			if(handler != null)
			{
				handler.Finished -= OnPreviewFinished;
				handler.Stop();
			}
			SequenceManager.instance.Stop();
			EffectObject.DespawnAll();
			ApplyWaitMotion();
			AudioController.StopAll();

			return base.Back ();
		}

		protected override void ApplyWaitMotion()
		{
			foreach(Character boxer in GameManager.boxers)
			{
				boxer.Stop();
				boxer.Idle();
			}
		}

		protected void SetActiveWandering(bool active)
		{
			foreach(Character boxer in GameManager.boxers)
			{
				var wanderSystem = boxer.GetCharacterComponent<WanderSystem>() as WanderSystem;
				if(wanderSystem != null)
					wanderSystem.SetActive(active);
			}
		}

		/// <summary>
		/// Every player hit is reported to the handler as a counter mega punch with zero values;
		/// NonControlCombo skills report a plain Hit and every other type reports MegaPunch.
		/// </summary>
		void OnPreviewAttackResult(Character hitter)
		{

			AttackResultType resultType = AttackResultType.Hit;
			AttackFlag flag = AttackFlag.Counter | AttackFlag.MegaPunch;

			switch(handler.megapunchType)
			{
			case MegaPunchType.NonControlCombo:
				resultType = AttackResultType.Hit;
				break;
			default:
				resultType = AttackResultType.MegaPunch;
				break;
			}


			AttackResult ar = new AttackResult(GameManager.player, GameManager.enemy, resultType, 0, 0, 0, flag, 0);
			handler.OnAttackResult(ar);
		}

		void OnPreviewAttackHitEnd(Character hitter)
		{		
			handler.OnAttackHitEnd();
		}

		void OnSuperArmorPreviewAttackResult(Character hitter)
		{
			// The hitter here is the enemy, so the opponent is the player; its super armor, if
			// present, takes the hit, and the Buff sequence moves on 0.5 s later.
			Character opponent = GameManager.GetOpponent(hitter);
			if(opponent.superArmorSkill != null)
			{
				opponent.superArmorSkill.ApplySuperArmorHit(null, null);
			}

			float delayTime = 0.5f;
			DOVirtual.DelayedCall(delayTime, OnPreviewFinished);
		}
	}

}
