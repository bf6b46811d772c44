/*
 * Replay playback mode that drives a NewReplayPlayer from the replay data held by
 * NewReplayManager. On entry it sets up both characters from stored profiles, initialises the
 * player and the intro ring girl, and waits for the scene change to end. That one-shot handler
 * starts the Preload coroutine, which preloads effects, then each boxer, then the sequences,
 * before starting the replay. Update advances rounding unless paused, and OnLeaveMode resumes
 * time, stops playback and resets game, sound, ring girl and manager state.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Champion;
using Champion.Game;
using Champion.NewReplay;
using Champion.SceneManagement;
using Evdebex.MatchRound;
using Evdebex.NewReplay;
using UnityEngine;

public class NewReplayMode : GameMode
{
	#region Propeties

	public bool paused { get; private set; }
	public bool isLoading { get; private set; }
	/// <summary>
	/// False while no replay player exists.
	/// </summary>
	public bool isPlaying { get { return (replayPlayer == null ? false : replayPlayer.isPlaying); } }

	public override bool rounding { get { return false; } }

	#endregion Properties

	#region Variables

	NewReplayPlayer replayPlayer;
	NewReplayData replayData;

	#endregion Variables

	public NewReplayMode() : base(GameType.NewReplayMode)
	{
	}

	/// <summary>
	/// Background priority: the tournament ring scene, then this mode's replay data, then the
	/// manager's replay data, then the base choice.
	/// </summary>
	public override string GetBackgroundName(GameSceneData scene)
	{
		if (!String.IsNullOrEmpty(TournamentManager.instance.ringScene))
			return TournamentManager.instance.ringScene;
		else if (replayData != null)
			return replayData.backgroundName;
		else if (NewReplayManager.instance.replayData != null)
			return NewReplayManager.instance.replayData.backgroundName;
		else
			return base.GetBackgroundName(scene);
	}

	public override bool Back()
	{
		return GameManager.instance.sceneManager.Back(null);
	}

	#region Mode

	public override void OnEnterMode()
	{
		base.OnEnterMode();

		replayData = NewReplayManager.instance.replayData;

		ReplayService.InitCharacter(GameManager.player, NewReplayManager.instance.playerProfile);
		ReplayService.InitCharacter(GameManager.enemy, NewReplayManager.instance.enemyProfile);

		GameManager.instance.ResetCharacter();

		// The player object is reused across entries and re-initialised with the current data.
		if (replayPlayer == null)
		{
			replayPlayer = new NewReplayPlayer();
		}

		replayPlayer.Init(replayData);
		SetIntroRinggirl();

		// The handler removes itself after the first scene change.
		GameManager.instance.onSceneChangeEnd += OnSceneChangeEnd;
	}

	public override void OnLeaveMode()
	{
		// Resumes first so the time scale and sequences are not left paused after leaving.
		Resume();

		if (replayPlayer != null)
		{
			replayPlayer.StopReplay();
		}

		base.OnLeaveMode();

		// Restores the normal speed that SetGameSpeedBoost may have changed.
		TimeEx.gameSpeedBoostScale = TimeEx.DefaultTimeScale;

		StopAllCoroutines();

		SequenceManager.instance.RemoveRuntimeSequence();
		SequenceManager.Reset();

		GameManager.instance.QuitGame();
		GameManager.instance.ResetCharacter();
		GameManager.instance.ResetEffects();
		GameManager.instance.ResetOpponentData();

		SoundManager.OnGameEnd();

		RingGirl.RestoreDefaultRinggirl();

		NewReplayManager.instance.OnEndReplay();

		replayPlayer = null;
		replayData = null;

		// Cleared so a later replay without a tournament ring falls back to the replay data
		// background.
		TournamentManager.instance.ringScene = string.Empty;
	}

	void OnSceneChangeEnd(GameSceneData scene)
	{
		// Detaches at once so preloading starts only once per entry.
		GameManager.instance.onSceneChangeEnd -= OnSceneChangeEnd;

		StartCoroutine(Preload());
	}

	void SetIntroRinggirl()
	{
		if (String.IsNullOrEmpty(replayData.introRinggirlName))
			RingGirl.RestoreDefaultRinggirl();
		else
			RingGirl.ChangeRinggirl(replayData.introRinggirlName);
	}

	#endregion Mode

	#region Preload

	/// <summary>
	/// Boxers preload one after another, each awaited through WaitUntil before the next, then the
	/// sequence manager; only after all report done does OnPreloadingDone start the replay.
	/// </summary>
	IEnumerator Preload()
	{
		PreloadOnLoading();

		PoolExtension.instance.InitPools();

		var data = new PreloadData();

		// The same PreloadData object goes to the replay player, every boxer and the sequence
		// manager.
		replayPlayer.SetPreloadData(data);

		foreach (var boxer in GameManager.boxers)
		{
			boxer.Preload(data);

			yield return new WaitUntil(() => boxer.isDone);
		}

		SequenceManager.instance.Preload(data);
		yield return new WaitUntil(() => SequenceManager.instance.isDone);

		OnPreloadingDone();
	}

	void OnPreDamageLabelLoading(string prefabName)
	{
		// 데미지 표기기는 현재 라운드에서는 게임화면을 가리기 때문에 디스플레이 상에서 할당되지 않는 쪽에 로드 시킨다
		var effect = UIPanelManager.instance.ShowEffect(prefabName, string.Empty, PoolExtension.PoolName.DamageEffect);
		if (effect == null)
			return;

		effect.transform.position = new Vector3(3000, 500, 0);
		// Calls Init with 0 through SendMessage; an effect with no Init receiver is left as is.
		effect.SendMessage("Init", 0, SendMessageOptions.DontRequireReceiver);
	}
	#endregion Preload

	#region Preload Virtual

	/// <summary>
	/// Marks loading, unloads memory, pre-renders hit, flash and damage label effects, and sets the
	/// target frame rate to 60; it is virtual so subclasses can change the loading work.
	/// </summary>
	protected virtual void PreloadOnLoading()
	{
		isLoading = true;

		MemoryManager.UnloadAll(true);

		PoolExtension.instance.PreRendering(this, "HitEffect");
		PoolExtension.instance.PreRendering(this, "FlashEffect");

		OnPreEffectLoading();

		GameManager.instance.OnFakeFunctionCall();

		Application.targetFrameRate = 60;
	}

	void OnPreEffectLoading()
	{
		OnPreDamageLabelLoading(UIRoundPanel.DamageLabelPrefabName1);
		OnPreDamageLabelLoading(UIRoundPanel.DamageLabelPrefabName2);
		OnPreDamageLabelLoading(UIRoundPanel.DamageLabelPrefabName3);
		OnPreDamageLabelLoading(UIRoundPanel.DamageLabelPrefabName4);
	}

	/// <summary>
	/// Clears the loading flag, resets the characters again after preloading and starts playback.
	/// </summary>
	protected virtual void OnPreloadingDone()
	{
		isLoading = false;

		GameManager.instance.ResetCharacter();

		replayPlayer.StartReplay();
	}

	#endregion Preload Virtual

	/// <summary>
	/// Advances round logic on every call unless paused.
	/// </summary>
	void Update()
	{
		if (paused == true)
			return;

		if (replayPlayer != null)
			replayPlayer.UpdateRounding();
	}

	public void SkipIntro()
	{
		if (replayPlayer != null)
		{
			replayPlayer.SkipIntro();
		}
	}

	/// <summary>
	/// Cycles the speed index through the replay speed table: with 3 entries the index goes 0 → 1 →
	/// 2 → 0, the last index wrapping to zero. The enable argument is only passed on to the base.
	/// </summary>
	public override void SetGameSpeedBoost(bool enable)
	{
		base.SetGameSpeedBoost(enable);

		// 배속 을 인덱스에 따라 올리고 ,값을 넘지 않도록한다.
		if (NewReplayManager.instance.currentAccessTime >= Constants.instance._replayGameSpeed.Length - 1)
		{
			NewReplayManager.instance.currentAccessTime = 0;
		}
		else
		{
			NewReplayManager.instance.currentAccessTime += 1;
		}

		TimeEx.gameSpeedBoostScale = NewReplayManager.instance.GetGameSpeed();
	}

	/// <summary>
	/// Reads the rage gauge from the replay player's components for that boxer.
	/// </summary>
	public float GetRageGauge(Character boxer)
	{
		return replayPlayer.characterComponents[boxer].rageSystem.gauge;
	}

	public NewReplayMegaPunchBuff GetMegaPunchBuff(Character boxer)
	{
		return replayPlayer.characterComponents[boxer].megaPunchBuff;
	}

	public int GetComboCount()
	{
		return replayPlayer.comboCount;
	}

	public void ResumeEvent()
	{
		if (replayPlayer != null)
			replayPlayer.Resume();
	}

	#region Attack Event

	/// <summary>
	/// Forwards collisions to the boxer's wander system; ignored while no replay player exists.
	/// </summary>
	public void CollisionEnter(Character target, Collision collision)
	{
		if (replayPlayer == null)
			return;

		replayPlayer.characterComponents[target].wanderSystem.OnCollisionEnter(collision);
	}

	public void CollisionExit(Character target, Collision collision)
	{
		if (replayPlayer == null)
			return;

		replayPlayer.characterComponents[target].wanderSystem.OnCollisionExit(collision);
	}

	#endregion Attack Event

	#region Pause / Resume

	/// <summary>
	/// Pause freezes sequences and sets the game manager time scale to 0, and Resume undoes both;
	/// the paused flag makes repeated calls do nothing.
	/// </summary>
	public void Pause()
	{
		if (paused == true)
			return;

		SequenceManager.instance.Pause();

		TimeEx.gameManagerTimeScale = 0f;

		paused = true;
	}

	public void Resume()
	{
		if (paused == false)
			return;

		SequenceManager.instance.Resume();

		TimeEx.gameManagerTimeScale = 1f;

		paused = false;
	}

	#endregion Pause / Resume
}
