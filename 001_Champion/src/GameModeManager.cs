/*
 * Singleton that resolves a GameType to one GameMode instance and switches the current mode when a
 * scene changes. Lookups first follow JoinedModes aliases. They then use the inspector list
 * _gameModes, indexed lazily into _modeTable, and otherwise create a child object from
 * GameModeComponents. Update, Back, Backup, Restore and background names are forwarded to the
 * current mode. Change calls OnLeaveMode on the old mode and then OnEnterMode on the new one.
 */
using Champion;
using Champion.SceneManagement;
using System.Collections.Generic;
using UnityEngine;

public class GameModeManager : MonoSingleton<GameModeManager>, Champion.IBackable, Champion.IBackupable, IGameSceneHandler
{
	/// <summary>
	/// Modes placed in the scene; FindModeByType indexes them by ModeId on its first call.
	/// </summary>
	public GameMode[] _gameModes;
	private GameMode _curGameMode;
	private Dictionary<GameType, GameMode> _modeTable;

	/// <summary>
	/// Types that are not among _gameModes are built on demand from this table by Create.
	/// </summary>
	private static Dictionary<GameType, System.Type> GameModeComponents = new Dictionary<GameType, System.Type>
	{
		{ GameType.CharacterCreateMode, typeof(CharacterCreateMode) },
		{ GameType.PromoterMatchPreviewMode, typeof(PromoterMatchPreviewMode) },
		{ GameType.MegaPunchPreview, typeof(Champion.Game.Mode.MegaPunchPreviewMode) },
		{ GameType.GroupMatchSelect, typeof(GroupMatchSelectMode) },
		{ GameType.GroupMatchFight, typeof(GroupMatchFightMode) },
		{ GameType.Shop, typeof(NewShopMode) },
		{ GameType.CutsceneMode, typeof(CutsceneMode) },
		{ GameType.TournamentWait, typeof(Champion.Game.Mode.TournamentWaitMode) },
		{ GameType.NewReplayMode, typeof(NewReplayMode) },
		{ GameType.KnockoutMode, typeof(KnockoutMode) },
		{ GameType.KnockoutInfoMode, typeof(KnockoutInfoMode) },
		{ GameType.KnockoutWaitMode, typeof(KnockoutWaitMode) },
		{ GameType.ArcadeWorldMap, typeof(ArcadeWorldMapMode) },
		{ GameType.ArcadeFightMode, typeof(ArcadeFightMode) },
		{ GameType.SponsorManage, typeof(SponsorManageMode) },
		{ GameType.SocialMode, typeof(SocialMode) },
	};

	/// <summary>Screens that run in another screen's mode: the gear screens in gear management, the
	/// sponsor screens in sponsor management, the coach's level-up in the coach, ...</summary>
	private static Dictionary<GameType, GameType> JoinedModes = new Dictionary<GameType, GameType>
	{
		{ GameType.GearEnterMode, GameType.GearManagementMode }, { GameType.GearUpgradeMode, GameType.GearManagementMode },
		{ GameType.GearExchangeMode, GameType.GearManagementMode }, { GameType.GearGradeUpMode, GameType.GearManagementMode },
		{ GameType.GearGradeUpEffectMode, GameType.GearManagementMode }, { GameType.SkillCoachLevelUpMode, GameType.SkillCoachMode },
		{ GameType.SponsorInfo, GameType.SponsorManage }, { GameType.VipUpgradeMode, GameType.SponsorManage },
		{ GameType.UserProfileMode, GameType.ProfileMode }, { GameType.GloveLimitUpgrade, GameType.GloveUpgrade },
		{ GameType.Revenge, GameType.RevengeWaitMode }, { GameType.SocialMatch, GameType.SocialMatchWaitMode },
		{ GameType.ClassLeagueRank, GameType.LeaderBoardMode }, { GameType.TutorialIntro01, GameType.IntroTutorialMode },
		{ GameType.TutorialIntro02, GameType.IntroTutorialMode }, { GameType.TutorialIntro03, GameType.IntroTutorialMode },
		{ GameType.TutorialIntro04, GameType.IntroTutorialMode },
	};

	/// <summary>
	/// Fetched with GetComponent on every access; null when this object has no CameraMode.
	/// </summary>
	public CameraMode cameraMode { get { return GetComponent<CameraMode>(); } }
	public GameMode curGameMode
	{
		get
		{
			return _curGameMode;
		}
		private set
		{
			_curGameMode = value;
		}
	}

	/// <summary>
	/// Adds the mapped component to a new child GameObject named after the type. Returns null for
	/// types missing from GameModeComponents.
	/// </summary>
	private GameMode Create(GameType type)
	{
		GameMode result = null;

		System.Type gameModeComponent = null;
		GameModeComponents.TryGetValue(type, out gameModeComponent);

		if (gameModeComponent != null)
		{
			GameObject go = new GameObject(type.ToString());

			go.transform.SetParent(transform, false);
			result = go.AddComponent(gameModeComponent) as GameMode;
		}

		return result;
	}

	/// <summary>
	/// Reads the cache only: it follows no JoinedModes alias and creates nothing.
	/// </summary>
	public GameMode GetGameModeOfType(GameType type)
	{
		GameMode result = null;
		_modeTable.TryGetValue(type, out result);

		return result;
	}

	public override void OnReset()
	{
	}

	public void ApplyCameraMode(string modeName = null)
	{
		// An empty or null name falls back to the current mode's preset, so that case needs a
		// current mode.
		string mode_name = string.IsNullOrEmpty(modeName) ? _curGameMode.cameraModeName : modeName;

		CameraMode mode = cameraMode;
		if (mode != null)
			mode.ApplyCameraMode(mode_name);
	}

	/// <summary>
	/// Resolves aliases recursively, e.g. GearUpgradeMode becomes GearManagementMode, so joined
	/// screens share one instance.
	/// </summary>
	public GameMode FindModeByType(GameType type)
	{
		GameType joined;
		if (JoinedModes.TryGetValue(type, out joined))
			return FindModeByType(joined);
		if (_modeTable == null)
		{
			_modeTable = new Dictionary<GameType, GameMode>();
			for (int n = 0; n < _gameModes.Length; ++n)
			{
				GameMode obj = _gameModes[n];
				if (obj == null)
					continue;

				// When two listed modes share a ModeId, the later one wins.
				_modeTable[obj.ModeId] = obj;
			}
		}

		GameMode result = null;
		if (!_modeTable.TryGetValue(type, out result))
		{
			// A null result from Create is cached too, so later lookups of that type return null
			// without trying again.
			result = Create(type);
			_modeTable[type] = result;
		}

		return result;
	}

	public bool CheckGameMode(GameType type)
	{		
		return curGameMode != null && curGameMode.ModeId == type;
	}

	private void Update()
	{
		if (_curGameMode != null)
			_curGameMode.OnUpdate();
	}

	public void Change(GameSceneData scene)
	{
		Change(scene.gameMode);
	}

	private void Change(string modeName)
	{
		// Names that do not parse as a GameType become Invalid, which the next overload ignores.
		GameType type = GameType.Invalid;

		var enumInstance = EnumUtil<GameType>.Instance;
		if (enumInstance.IsDefined(modeName))
			type = enumInstance.Parse(modeName);

		Change(type);
	}

	private void Change(GameType type)
	{
		if (type == GameType.Invalid)
			return;

		if (curGameMode != null && curGameMode.ModeId == type)
			return;

		GameMode next_mode = FindModeByType(type);
		// Also covers joined types: moving from GearManagementMode to GearUpgradeMode resolves to
		// the same instance, so the mode is not left and re-entered.
		if (next_mode == null || next_mode == curGameMode)
			return;

		GameMode old = curGameMode;
		// The new mode becomes current before the old one's OnLeaveMode runs, so code in
		// OnLeaveMode already sees the new mode as current.
		curGameMode = next_mode;

		if (old != null)
			old.OnLeaveMode();

		if (curGameMode != null)
			curGameMode.OnEnterMode();
	}

	public GameMode Get(string modeName)
	{
		GameType type = GameType.Invalid;

		var enumInstance = EnumUtil<GameType>.Instance;
		if (enumInstance.IsDefined(modeName))
			type = enumInstance.Parse(modeName);

		return FindModeByType(type);
	}

	public bool Back()
	{
		if (curGameMode == null)
			return false;

		return curGameMode.Back();
	}

	public string GetBackgroundName(GameSceneData scene)
	{
		// Get yields null when the scene names no resolvable mode; the current mode then supplies
		// the background.
		GameMode gameMode = Get(scene.gameMode);

		if (gameMode == null)
			gameMode = curGameMode;

		return gameMode.GetBackgroundName(scene);
	}

	public Champion.IBackup Backup()
	{
		// Forwards to the current mode, so one must be set.
		return curGameMode.Backup();
	}

	public void Restore(Champion.IBackup backup)
	{
		curGameMode.Restore(backup);
	}

	private void Start()
	{
		// Registers this manager as a listener on MarketingToolManager when the component starts.
		MarketingToolManager.instance.AddListener(this);
	}
}
