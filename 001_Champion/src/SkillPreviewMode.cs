/*
 * Loops a skill demonstration in which the player repeatedly attacks a silhouetted, AI-disabled
 * enemy with a random side of the skill's attack. OnEnterMode reads the skill from the scene
 * context, hooks events and starts Preload, which compiles both sides for each boxer and waits for
 * the scene change to end. RandomPlay picks a side, preloads that attack's sequence and invokes
 * Play after 0.5 to 1 s. The hit result makes the enemy take the hit and plays the sequence, and
 * the sequence's finish calls RandomPlay again.
 */
using UnityEngine;
using System.Collections;

using JaltaVan;
using Evdebex.Skill;
using Evdebex.Constants;

/// <summary>
/// Skill preview mode.
/// </summary>
public class SkillPreviewMode : GameMode
{
	private SkillItemData skill;
	private AttackAttribute curAttack;
	/// <summary>
	/// A counter hit with zero values, built once per entry and used to pick each attack's sequence
	/// name.
	/// </summary>
	private AttackResult fakeResult;
	private string sequenceName;

	/// <summary>
	/// Set when onSceneChangeEnd fires; gates both rounding and the end of Preload.
	/// </summary>
	private bool sceneChanged;
	
	public SkillPreviewMode () : base (GameType.SkillPreview) {}

	public override bool rounding
	{
		get
		{
			return sceneChanged;
		}
	}

	AttackAttribute GetRandomAttack()
	{
		// Even odds between left and right.
		SideType side = RandomExtensions.RandomPercent(50) ? SideType.Left : SideType.Right;
		return GetAttack(side);
	}

	AttackAttribute GetAttack(SideType side)
	{
		// Skill_Param is the attack key, looked up together with the side.
		string attribute = skill.Skill_Param;
		return AttackAttributeTable.GetAttack(attribute, side);
	}

	public override void OnEnterMode ()
	{
		sceneChanged = false;

		base.OnEnterMode ();

		// 게임 데이터
		Intent intent = GameManager.instance.sceneManager.GetContext();
		if(intent != null)
		{
			skill = intent.GetValue<SkillItemData>("SKILL");
		}

		GameManager.instance.onSceneChangeEnd += OnSceneChanged;
		GameManager.player.onAttackResult += OnPreviewAttackResult;
		AiManager.instance.DisableAgent(GameManager.enemy);
		
		InitEnemy();
		ApplyWaitMotion();
		SetActiveWandering(false);

		fakeResult = new AttackResult(GameManager.player, GameManager.enemy, AttackResultType.Hit, 0, 0, 0, AttackFlag.Counter, 0);
		StartCoroutine("Preload");
	}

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

		EffectObject.DespawnAll();
		ApplyWaitMotion();
		SetActiveWandering(true);
		GameManager.player.onAttackResult -= OnPreviewAttackResult;
		StopAllCoroutines();
		CancelInvoke("Play");
	}
	
	IEnumerator Preload()
	{
		SideType[] sides = EnumUtil<SideType>.Instance.EnumValues;
		foreach(SideType side in sides)
		{
			if(SideType.Invalid == side)
				continue;

			// Each boxer gets its own PreloadData compiled from its own player and self flags, for
			// every side that has an attack.
			AttackAttribute attribute = GetAttack(side);
			if (attribute != null)
			{
				foreach (Character boxer in GameManager.boxers)
				{
					PreloadData data = new PreloadData ();
					Character opponent = GameManager.GetOpponent(boxer);
					bool isPlayer = (boxer == GameManager.player);
					bool isSelf = GameManager.IsPlayer(boxer);
					attribute.Compile (isPlayer, isSelf, data);

					boxer.Preload (data);
				}
			}
		}
		// Waits for the scene change to end so the first attack does not start while the scene is
		// still changing.
		yield return new WaitUntil(()=>sceneChanged);

		OnPreloadDone();
	}

	void OnPreloadDone()
	{
		RandomPlay();
	}

	void RandomPlay()
	{
		curAttack = GetRandomAttack();
		// If the random side has no attack, Left and then Right are tried. A skill with only a
		// right attack that rolls Left falls through to Right.
		if(curAttack == null)
			curAttack = GetAttack(SideType.Left) ?? GetAttack(SideType.Right);

		sequenceName = curAttack.GetSequenceName(fakeResult);
		SequenceManager.instance.Preload(sequenceName);
		float delayTime = Random.Range(0.5f, 1f);
		// Invoked by name; OnLeaveMode cancels it with CancelInvoke("Play").
		Invoke("Play", delayTime);
	}

	void Play()
	{
		if(curAttack != null)
			GameManager.player.Attack(curAttack);
	}

	void OnSceneChanged(Champion.SceneManagement.GameSceneData scene)
	{
		GameManager.instance.onSceneChangeEnd -= OnSceneChanged;
		sceneChanged = true;
	}
	
	void OnPreviewAttackResult(Character hitter)
	{		
		// The enemy takes the hit before the sequence starts, and the sequence's finish drives the
		// next loop.
		GameManager.enemy.GetHit(GameManager.player, true);

		SequenceManager.instance.Play(sequenceName, GameManager.player, GameManager.enemy, OnPreviewSequenceFinished);
	}

	void OnPreviewSequenceFinished(USSequencer sequencer)
	{
		RandomPlay();
	}

	public override bool Back ()
	{
		// Stops the running sequence and idles both boxers; the Invoke-driven loop is cancelled in
		// OnLeaveMode.
		SequenceManager.instance.Stop();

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
}
