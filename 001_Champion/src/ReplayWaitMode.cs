/*
 * Runs the screen shown before a replay plays. Initialization sets both characters from the replay
 * profiles, makes the camera static, sets the Replay_V2 match type and starts idle motions.
 * OnFight switches to NewReplayMode, the background comes from the loaded replay data, and
 * dismissing without watching clears the found opponent and restores the user profile.
 */
using SceneManagement = Champion.SceneManagement;
using Evdebex.MatchRound;
using UnityEngine;
using Evdebex.NewReplay;

using Evdebex;
using Evdebex.Xml;

public class ReplayWaitMode : GameMode
{
	///변경 시 
	/// 1. NewReplayManager
	/// 2. ReplayList_Item
	/// 3. NewReplayTable_Container
	private Transform _player;
	/// <summary>
	/// Cached on entry, after Initialization has set up both characters.
	/// </summary>
	private Transform _enemy;
	private bool _isChanging;

	public ReplayWaitMode() : base(GameType.ReplayWaitMode) { }
	public override bool pausable => true;
	public override bool isShowEnemy => true;
	public override bool useVibrateInGame => false;

	private bool isPrevClanGameMode
	{
		// True when the previous game type is any of the seven clan modes listed below.
		get
		{
			GameType prev = MonoSingleton<ReplayManager>.instance.PreGameType;

			return (prev == GameType.ClanDefenseGloveMode
				|| prev == GameType.ClanDefenseSkillMode
				|| prev == GameType.ClanExhibitionMode
				|| prev == GameType.ClanFightMode
				|| prev == GameType.ClanMemberMode
				|| prev == GameType.ClanProfileMode
				|| prev == GameType.ClanWaitMode);
		}
	}

	public override void Initialization()
	{
		base.Initialization();

		ReplayService.InitCharacter(GameManager.player, MonoSingleton<NewReplayManager>.instance.playerProfile);
		ReplayService.InitCharacter(GameManager.enemy, MonoSingleton<NewReplayManager>.instance.enemyProfile);

		MonoSingleton<GameManager>.instance.gameCamera.isFollowing = false;

		
		MonoSingleton<GameManager>.instance.SetMatchType(MatchType.Replay_V2);
		
		ApplyWaitMotion();
	}

	//게임 모드에 들어와서 초기화를 하고 UI 패널을 갱신해준다.
	public override void OnEnterMode()
	{
		// Characters are set up before base.OnEnterMode, and the panel refresh follows it.
		Initialization();
		base.OnEnterMode();

		//Please, Left. Don't comment this line.
		MonoSingleton<UIPanelManager>.instance.RefreshCurPanel();

		_player = GameManager.player.transform;
		_enemy = GameManager.enemy.transform;
	}

	public override void OnLeaveMode()
	{
		ApplyDefaultIdle();
		base.OnLeaveMode();
	}

	public void OnFight()
	{
		AudioController.Stop("BGM_Main");
		AudioController.Play("Referee_Fight");

		// The audio changes even when GameManager is missing; only the mode switch needs it.
		if (MonoSingleton<GameManager>.available)
		{
			MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.NewReplayMode);

		}
	}

	public override string GetBackgroundName(SceneManagement.GameSceneData scene)
	{
		NewReplayData data = MonoSingleton<NewReplayManager>.instance.replayData;

		if (data != null)
		{
			return data.backgroundName;
		}

		return base.GetBackgroundName(scene);
	}

	///영상 안보고 나갈 경우 - true
	public override bool DismissMode()
	{
		// Without GameManager there is nothing to clear, so the dismissal counts as done without
		// restoring the profile.
		if (MonoSingleton<GameManager>.available == false)
			return true;

		MonoSingleton<GameManager>.instance.searchedData = null;
		ReplayService.RestoreUserProfile();

		return true;
	}
}
