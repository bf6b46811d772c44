/*
 * Runs the in-round HUD for a two-boxer match. Each side has its own BoxerUiSet, picked by
 * GameManager.IsPlayer. OnEnter sets up the panel for the current game mode, break state and
 * mission, and subscribes to each boxer's super-armor event; OnExit clears pooled damage labels
 * and buff icons and unsubscribes. While the game is playing, FixedUpdate redraws the HP, DP, rage
 * and super-armor gauges, the round timer and the delayed damage trail. The down-recovery flow
 * pauses the game, then goes through a popup, a money check or an ad before a server request, and
 * its callbacks call Resume.
 */
using Evdebex.InGame;
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using DG.Tweening;
using Evdebex;
using Evdebex.Xml;
using Evdebex.StringTable;
using Evdebex.Constants;
using Evdebex.Common;
using Evdebex.Npc;
using Evdebex.GameItem;
using Evdebex.Skill;
using Evdebex.MatchRound;
using Champion.NewReplay;
using Champion.UI;
using Champion.Advertisement;

// 라운드 플레이패널
public class UIRoundPanel : UIPanelActivity {
	
	/// <summary>
	/// Maps a boxer to its widget set: the player gets _PlayerUI, and any other character gets
	/// _EnemyUI.
	/// </summary>
	private BoxerUiSet GetUiSet(Character boxer) {
		return GetUiSet(GameManager.IsPlayer(boxer));
	}

	private BoxerUiSet GetUiSet(bool player) {
		return (player ? _PlayerUI : _EnemyUI);
	}
	
	/// <summary>
	/// Public twin of the private bool overload, for callers outside this panel that need a side's
	/// widgets.
	/// </summary>
	public BoxerUiSet GetUISet(bool player) {
		return player ? _PlayerUI : _EnemyUI;
	}
	
	// 라운드 버튼들 변경
	private void ShowHideRoundButtons(bool show) {
		// Showing the round buttons also hides every recovery touch button and the recovery
		// button, which hides the ad button too. Hiding them only hides the clinch button. The
		// system message backdrop, arcade mission restrictions and super-rich mission panel then
		// follow the same flag.
		ShowRoundButton(show);
		
		if (show) {
			foreach (UIButton touchButton in _recoveryTouchButton) {
				touchButton.gameObject.SetActive(false);
			}
			showRecoeryButton = false;
		} else {
			_clinchButton.gameObject.SetActive(false);
		}
		SetSystemMessageBack(show);
		ApplyArcadeMissionUI();
		ShowSuperRichMissionUI(show);
	}

	/// <summary>
	/// Toggles the replay and spectator controls as one group. InitGameModeUI first turns them all
	/// off, and ApplyInGameReplayUI turns the relevant ones back on.
	/// </summary>
	private void ShowControlButton(bool show) {
		showGameSpeedButton = show;
		showCaptureButton = show;
		showReplayVideo = show;
		showGuideMessage = show;
		showAutoMode = show;
		showReportButton = show;
	}
	
	// 라운드버튼 보일/숨기기 제어
	private void ShowRoundButton(bool show) {
		// In a Replay_Repeat match the round toggle is forced off whatever the caller asked for.
		show = show && !IsException;
		if (toggleRounding != null) {
		  toggleRounding.value = show;
		}
	}

	//  라운드 플레이패널

	public UIBreakTimeButtonEvent breakTimeObject {
		get {
			if (_BreakTimeObject != null) {
				return _BreakTimeObject;
			}
			return null;
		}
	}
	
	/// <summary>
	/// Prefab names ShowDamageLabel picks from, in rising priority: normal, critical, skill, then
	/// skill invalidation.
	/// </summary>
	public static readonly string DamageLabelPrefabName1 = "DamageLabelNormal";
	public static readonly string DamageLabelPrefabName2 = "DamageLabelCritical";
	public static readonly string DamageLabelPrefabName3 = "DamageLabelSkill";
	public static readonly string DamageLabelPrefabName4 = "DamageLabelSkillInvalidation";
	/// <summary>
	/// String table key for the description shown on a skill-invalidation damage label.
	/// </summary>
	public static readonly string DamageDescSkillInvalidation = "Damage_Desc_SkillInvalidation";
	
	/// <summary>
	/// Index 0 is the player's recovery effect and index 1 the enemy's. OnActivateRecovery toggles
	/// them, and while active UpdateHpBars moves each one to the end of its side's DP bar.
	/// </summary>
	[SerializeField]
	private GameObject[] _ThumFX_Pos;

	#region BoxerUISet
	/// <summary>
	/// Serializable bundle of one side's HUD widgets, filled in the inspector. Its setters
	/// null-check each widget, so a set with missing parts only skips those parts.
	/// </summary>
	[Serializable]
	public class BoxerUiSet {
		/// <summary>
		/// Null means no warning state has been applied yet, so the first CheckHPWarning call
		/// always writes the effect; after that it writes only on a change.
		/// </summary>
		public bool? WarnFlag { get; set; }
		/// <summary>
		/// Written by SetActiveSuperArmor and reset to null by InitRageEffect at panel entry.
		/// </summary>
		public bool? SuperArmorFlag { get; set; }

		public GameObject info { get { return _Info; } }

		[SerializeField]
		private GameObject _Info;
		[SerializeField]
		private UITexture _ProfileImg;
		[SerializeField]
		private UISprite _Flag;
		[SerializeField]
		private GameObject _SuperArmorEffectPos;
		[SerializeField]
		private UISlider _SliderRage;
		[SerializeField]
		private UISlider _SliderRage_Effect;
		[SerializeField]
		private GameObject _SliderRage_In_Effect;
		
		public UITexture profileImg { get { return _ProfileImg; } }
		public UISprite flag { get { return _Flag; } }
		public UISlider sliderRage { get { return _SliderRage; } }
		public UISlider sliderRageEffect { get { return _SliderRage_Effect; } }
		[SerializeField]
		private GameObject _WarningGlowEffect;
		
		[SerializeField]
		private UISlider _SliderHP;
		public UISlider sliderHP { get { return _SliderHP; } }
		
		[SerializeField]
		private UILabel _HpLabel;
		public UILabel hpLabel { get { return _HpLabel; } }

		[SerializeField]
		private UISlider _SliderDamage;
		public UISlider sliderDamage { get { return _SliderDamage; } }
		
		[SerializeField]
		private UISlider _SliderDP;
		public UISlider sliderDP { get { return _SliderDP; } }
		
		[SerializeField]
		private UISlider _SliderSP;
		public UISlider sliderSP { get { return _SliderSP; } }
		
		[SerializeField]
		private UILabel _LabelHP;
		
		[SerializeField]
		private GameObject _SuperArmor;
		public GameObject superArmor { get { return _SuperArmor; } }
		[SerializeField]
		private UISprite _SuperArmorEffect;
		public UISprite superArmorEffect { get { return _SuperArmorEffect; } }
		[SerializeField]
		private GameObject _SuperArmorDecreaseFX;
		public GameObject superArmorDecreaseFX { get { return _SuperArmorDecreaseFX; } }
		[SerializeField]
		private UIStamina stamina;
		
		[SerializeField]
		private GameObject _staminaLow;
		[SerializeField]
		private GameObject _staminaNormal;
		[SerializeField]
		private GameObject _staminaStatus;

		[SerializeField]
		private Transform _buffItemGrid;
		
		[SerializeField] 
		private UILabel _SpLabel;
		public UILabel spLabel { get { return _SpLabel; } }
		
		[SerializeField] 
		private GameObject _shieldCountObject;
		public GameObject shieldCountObject { get { return _shieldCountObject; } }
		
		[SerializeField] 
		private UILabel _shieldCountLabel;
		public UILabel shieldCountLabel { get { return _shieldCountLabel; } }
		
		[SerializeField] 
		private UISprite _shieldCountGauge;
		public UISprite shieldCountGauge { get { return _shieldCountGauge; } }
		
		public UILabel labelHP { get { return _LabelHP; } }
		public GameObject warnGlowEffect { get { return _WarningGlowEffect; } }
		/// <summary>
		/// Yields null when no effect slider is assigned, so SetActiveRageEffect can skip it.
		/// </summary>
		public GameObject rageGaugeColorEffect { get { return _SliderRage_Effect != null ? _SliderRage_Effect.gameObject : null; } }
		public GameObject rageGageInEffect { get { return _SliderRage_In_Effect; } }
		public GameObject superArmorEffectPos { get { return _SuperArmorEffectPos; } }

		/// <summary>
		/// Hands the boxer to the stamina widget, if one is assigned; OnEnter calls this once per
		/// boxer.
		/// </summary>
		public void SetTarget(Character target) {
			if (stamina != null) {
				stamina.SetTarget(target);
			}
		}

		/// <summary>
		/// Records the state in SuperArmorFlag even when the super-armor object is missing.
		/// </summary>
		public void SetActiveSuperArmor(bool active) {
			SuperArmorFlag = active;
			if (_SuperArmor != null) _SuperArmor.SetActive(active);
		}

		/// <summary>
		/// Turns both rage overlays on or off together: the colored effect slider and the inner
		/// effect object.
		/// </summary>
		public void SetActiveRageEffect(bool active) {
			if (rageGaugeColorEffect != null) rageGaugeColorEffect.SetActive(active);
			if (_SliderRage_In_Effect != null) _SliderRage_In_Effect.SetActive(active);
		}

		public void SetActiveWarnffect(bool active) {
			if (_WarningGlowEffect != null) _WarningGlowEffect.SetActive(active);
		}
	}
	#endregion

	/// <summary>
	/// Per-side widget sets; every per-boxer update in this panel resolves to one of these two.
	/// </summary>
	[SerializeField]
	protected BoxerUiSet _PlayerUI = new BoxerUiSet();
	[SerializeField]
	protected BoxerUiSet _EnemyUI = new BoxerUiSet();
	
	[SerializeField]
	protected UIButton _leftEvadeButton;
	[SerializeField]
	protected UIButton _rightEvadeButton;
	[SerializeField]
	protected UIButton _leftGuardButton;
	[SerializeField]
	protected UIButton _pauseButton;
	[SerializeField]
	protected UIButton _clinchButton;
	
	[SerializeField]
	protected UIToggle toggleRounding;
	
	[SerializeField]
	protected UITexture _megaPunchPC;
	[SerializeField]
	protected UITexture _megaPunchNPC;
	[SerializeField]
	protected UIButton _megaPunchButton;
	[SerializeField]
	protected UIButton _megaPunchButton_enemy;
	[SerializeField]
	protected GameObject _megaPunchGlow;
	
	[Header("Recovery")]
	[SerializeField]
	protected UIButton _recoveryButton;
	[SerializeField]
	protected UIButton recoveryAdButton;
	[SerializeField]
	protected GameObject recoveryAdGuide;
	[SerializeField]
	protected UITable tableRecoveryButtons;
	/// <summary>
	/// Shown by SetRecoveryUI while the player is groggy or clinched. Tapping one goes to
	/// OnRecoveryTouchClick.
	/// </summary>
	[SerializeField]
	protected UIButton[] _recoveryTouchButton;
	
	[SerializeField]
	protected UISprite recoveryMoneySprite;
	[SerializeField]
	protected UILabel recoveryMoneyText;
	/// <summary>
	/// Shown and hidden together with the recovery button; SetDownUI fills it with the number of
	/// instant recoveries left.
	/// </summary>
	[SerializeField]
	protected UILabelHelper recoveryRemainText;
	
	[SerializeField]
	protected GameObject _SystemMessageBack;
	/// <summary>
	/// Index 0 holds the player's buff icons and index 1 the enemy's.
	/// </summary>
	[SerializeField]
	protected UIGrid[] _BuffGrids;
	[SerializeField]
	protected string buffPrefabName;
	/// <summary>
	/// Seconds the ad-recovery guide stays up before OnAdGuideComplete hides it and resumes the
	/// game.
	/// </summary>
	[SerializeField]
	protected float recoverAdGuideDuration = 2f;
	
	[SerializeField]
	protected UILabel _roundCountLabel;		// 라운드 값, 무시한 라운드도 포함
	
	[SerializeField]
	private UILabel labelRoundTime;
	
	[SerializeField]
	protected UIBreakTimeButtonEvent _BreakTimeObject;
	/// <summary>
	/// Active buff icons per side. Removed icons go into emptyBuffQueue, which both sides share, so
	/// a pooled icon can be reparented to the other grid when reused.
	/// </summary>
	protected List<UIBuffItem> playerBuffList = new List<UIBuffItem>();
	protected List<UIBuffItem> enemyBuffList = new List<UIBuffItem>();
	protected Queue<UIBuffItem> emptyBuffQueue = new Queue<UIBuffItem>();

	[SerializeField]
	private GameObject skillSlotObj;
	
	// 라운드버튼 보일/숨기기 제어용
	private bool _isShowRoundButtons = false;
	/// <summary>
	/// Counts guard presses that have not been released yet. Only the first two send a Block
	/// command, and the block ends only when releases bring the count back to 0. Awake and
	/// OnDisable reset it.
	/// </summary>
	private int guardPressCount = 0;
	
	[SerializeField]
	private GameObject _roundToolTip;
	
	[SerializeField]
	private UISprite _tooltipMoneySprite;
	[SerializeField]
	private UISprite _tooltipDrinkSprite;
	
	[SerializeField]
	private UIButton _captureButton;
	[SerializeField]
	private GameObject _replayObject;
	[SerializeField]
	private UIButton _reportButton;
	[SerializeField]
	private UIButton _reportButton_Exit;
	[SerializeField]
	private UIButton _exitButton;
	[SerializeField]
	private UIButton _exitButton_Exit;
	[SerializeField]
	private UIButton _replayButton;
	[SerializeField]
	private UIButton _gameSpeedButton;
	[SerializeField]
	private UILabel _gameSpeedLabel;
	[SerializeField]
	private GameObject _speedx1;
	[SerializeField]
	private GameObject _speedx2;
	[SerializeField]
	private UILabel _gameSpeedTitle;

	[SerializeField]
	private GameObject[] _hideObject;
	[SerializeField]
	private GameObject _exitReplayUIObject;
	
	/// <summary>
	/// Recovery effect timers per side. OnBoxerRecovery raises them to 0.5, and UpdateRecoveryFX
	/// counts them down while the HP and DP bars still differ.
	/// </summary>
	private float _playerRecoveryFX = 0.0f;
	private float _enemyRecoveryFX = 0.0f;

	[SerializeField]
	private UIInGameAutoMode autoMode;
	[SerializeField]
	private UILabel _guideMessageLabel;
	
	[SerializeField]
	private float _DamageProcTime;		// 데미지 통나무 소요시간
	/// <summary>
	/// Cached by InitGameModeUI. OnEnter reads it right after that call, and OnReReplayClick treats
	/// the enum default as "not set up yet".
	/// </summary>
	private GameType _curGameMode;
	
	[SerializeField]
	private EffectObject _superArmorFx;
	
	[SerializeField]
	private GameObject _superRichMission;
	[SerializeField]
	private UIInGameSuperrichMissionTooltip _superRichMissionNormal;
	[SerializeField]
	private UIInGameSuperrichMissionTooltip _superRichMissionCount;
	
	/// <summary>
	/// Set by InitMissionUI only for an active super-rich mission in a league fight;
	/// ShowSuperRichMissionUI shows the panel only when this is true.
	/// </summary>
	private bool _isShowSuperRichMission;

	private bool ShowStaminaSignal;
	protected Coroutine guideMessageCoroutine;

	#region CaptureUI
	[SerializeField]
	private GameObject captureUI;
	#endregion

	/// <summary>
	/// Write-only. It fills the round label, stores the number for the match result screen and
	/// records a replay event stamped with GameTime.totalTime, so replays show the same label. For
	/// example, currentRoundCount 2 gives "round 3".
	/// </summary>
	public int currentRoundNumber {
		set {
			if (_roundCountLabel != null) {
				_roundCountLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>
					.Instance.Format("InGame_Round_Normal_Desc", value);
			}

			UIMatchResult.savedCurrentRound = value;
			NewReplayManager.instance.Record(new NewReplayEventSetCurrentRoundNumber(GameTime.totalTime, value));
		}
	}

	/// <summary>
	/// True for a Replay_Repeat match. Recovery, clinch, mega punch and round-button methods return
	/// early on it, so the input UI stays off.
	/// </summary>
	private bool IsException => MonoSingleton<GameManager>.instance.matchType == MatchType.Replay_Repeat;

	/// <summary>
	/// Break time is read live from the GameManager round state (RoundEnd), not stored in this
	/// panel.
	/// </summary>
	public bool isBreakTime {
		get {
			return MonoSingleton<GameManager>.instance.CheckRoundState(RoundState.RoundEnd);
		}
	}

	/// <summary>
	/// The setter applies the UI change before it stores the flag, so ShowHideRoundButtons runs on
	/// every assignment, even when the value does not change.
	/// </summary>
	public bool isShowRoundButtons {
		get { return _isShowRoundButtons; }
		set {
			ShowHideRoundButtons(value);
			_isShowRoundButtons = value;
		}
	}

	#region UI essentials

	/// <summary>
	/// Each show* property below reports the widget's activeSelf and returns false when the widget
	/// is not assigned; each setter does nothing when the widget is missing.
	/// </summary>
	private bool showRoundTime {
		get {
			return labelRoundTime != null ? labelRoundTime.gameObject.activeSelf : false;
		}

		set {
			if (labelRoundTime != null) {
				labelRoundTime.gameObject.SetActive(value);
			}
		}
	}

	private bool showGuideMessage {
		get {
			return _guideMessageLabel != null ? _guideMessageLabel.gameObject.activeSelf : false;
		}

		set {
			if (_guideMessageLabel != null) {
				_guideMessageLabel.gameObject.SetActive(value);
			}
		}
	}
	
	private bool showClinchButton {
		get {
			return _clinchButton != null ? _clinchButton.gameObject.activeSelf : false;
		}

		set {
			if (_clinchButton != null) {
				_clinchButton.gameObject.SetActive(value);
			}
		}
	}

	private bool showGameSpeedButton {
		get {
			return _gameSpeedButton != null ? _gameSpeedButton.gameObject.activeSelf : false;
		}

		set {
			if (_gameSpeedButton != null) {
				_gameSpeedButton.gameObject.SetActive(value);
			}
		}
	}

	private bool showAutoMode {
		get {
			return autoMode != null ? autoMode.show : false;
		}

		set {
			if (autoMode != null) {
				autoMode.show = value;
			}
		}
	}
	
	private bool showCaptureButton {
		get {
			return _captureButton != null ? _captureButton.gameObject.activeSelf : false;
		}
		set {
			if (_captureButton != null) {
				_captureButton.gameObject.SetActive(value);
			}
		}
	}

	private bool showReplayVideo {
		get {
			return _replayObject != null ? _replayObject.activeSelf : false;
		}

		set {
			if (_replayObject != null) {
				_replayObject.SetActive(value);
			}
		}
	}

	/// <summary>
	/// The report button and the exit button always share visibility.
	/// </summary>
	private bool showReportButton {
		get {
			return _reportButton != null ? _reportButton.gameObject.activeSelf : false;
		}

		set {
			if (_reportButton != null) {
				_reportButton.gameObject.SetActive(value);
			}

			if (_exitButton != null) {
				_exitButton.gameObject.SetActive(value);
			}
		}
	}

	private bool showCaptureUI {
		get {
			return captureUI != null && captureUI.activeSelf;
		}
		set {
			if (captureUI != null) {
				captureUI.SetActive(value);
			}
		}
	}
	
	/// <summary>
	/// Hiding the recovery button also hides the ad-recovery button, because that button may only
	/// show beside it.
	/// </summary>
	private bool showRecoeryButton {
		get {
			return _recoveryButton != null && _recoveryButton.gameObject.activeSelf;
		}
		set {
			if (_recoveryButton != null) {
				_recoveryButton.gameObject.SetActive(value);
			}

			if (recoveryRemainText != null) {
				recoveryRemainText.gameObject.SetActive(value);
			}

			if (value == false) {
				showRecoveryAdButton = false;
			}
		}
	}

	private bool showRecoveryAdButton {
		get {
			return recoveryAdButton != null && recoveryAdButton.gameObject.activeSelf;
		}

		set {
			// The ad button shows only when the recovery button is already visible, so the
			// recovery button has to be set first, as SetDownUI does. Every time it becomes
			// visible, an ad-show action is logged and the current ad name is set.
			var showRecoveryAdBtn = showRecoeryButton && value;
			if (recoveryAdButton != null) {
				recoveryAdButton.gameObject.SetActive(showRecoveryAdBtn);
				if (showRecoveryAdBtn) {
					LogManager.instance.UserAction(LogBase.ActionName.ADMOB_FUNCTION_SHOW, "InstantRecovery");
					AdManager.instance.curAdName = "InstantRecovery";
				}
			}
		}
	}

	#endregion

	private bool showAdGuide {
		get {
			return recoveryAdGuide != null && recoveryAdGuide.activeSelf;
		}
		set {
			if (recoveryAdGuide != null) {
				recoveryAdGuide.SetActive(value);
			}
		}
	}

	public bool IsClanMode {
		get {
			return MonoSingleton<GameManager>.instance.curGameMode.ModeId == GameType.ClanFightMode;
		}
	}
	
	/// <summary>
	/// Starts with round buttons marked hidden and the capture UI, guide message and ad guide off;
	/// the guard counter starts from zero.
	/// </summary>
	void Awake() {
		_isShowRoundButtons = false;
		showCaptureUI = false;
		showGuideMessage = false;
		showAdGuide = false;

		guardPressCount = 0;
	}

	// 언제나 UI가 업데이트 되는거 아닌데
	public void RefreshActionButtonStates() {
		// Mirrors the player's canEvade and canGuard onto the evade and guard buttons; does
		// nothing before a player exists.
		if(GameManager.player == null) return;

		_leftEvadeButton.isEnabled = GameManager.player.canEvade;
		_rightEvadeButton.isEnabled = GameManager.player.canEvade;
		_leftGuardButton.isEnabled = GameManager.player.canGuard;
	}
	
	/// <summary>
	/// Order matters here. Stamina targets and the player profile come first, then break-time or
	/// round layout, then rage effects and action states, then mode-specific and mission UI, which
	/// may hide what was just shown. The super-armor subscription comes last.
	/// </summary>
	public override void OnEnter() {
		base.OnEnter();
		
		// Binds each boxer's stamina widget to that boxer.
		foreach (Character boxer in GameManager.boxers) {
			bool player = GameManager.IsPlayer(boxer);
			BoxerUiSet ui = GetUiSet(player);
			if (ui != null) {
				ui.SetTarget(boxer);
			}
		}

		SetProfileImage(true, PCDataManager.instance.ThumbnailUrl);
		SetFlagImage(true, PCDataManager.instance.Country);

		// Re-entering during a break shows the break object and hides the timer and round buttons;
		// otherwise the normal round layout is shown.
		if (isBreakTime) {
			ShowBreakTimeObject();
			showRoundTime = false;
			isShowRoundButtons = false;
		} else {
			HideBreakTimeObject();
			showRoundTime = true;
			isShowRoundButtons = true;
		}

		InitRageEffect(true);
		InitRageEffect(false);

		RefreshActionButtonStates();

		// 게임모드별로 on/off되어야하는것
		InitGameModeUI();
		// Turns on the system message backdrop and sets up the super-rich mission panel for this
		// match.
		InitMissionUI();

		ClearDamageEffect();
		CheckLowHpWarning();

		UpdateGameSpeedLabel();
		
		if (autoMode != null) {
			autoMode.Init();
		}

		if (_megaPunchGlow != null) {
			_megaPunchGlow.SetActive(false);
		}

		// The skill slot is always hidden on entry.
		skillSlotObj.SetActive(false);
		
		// _curGameMode was just set by InitGameModeUI. The classic replay mode resets the capture
		// and exit state through SwitchReplayUI(false); other modes only hide the exit-replay
		// overlay.
		if (_curGameMode == GameType.ReplayFightMode) {
			SwitchReplayUI(false);
		} else {
			_exitReplayUIObject.SetActive(false);
		}
		
		// Paired with SetBoxerEventListener(false) in OnExit, so each entry adds one handler and
		// each exit removes it.
		SetBoxerEventListener(true);
	}

	/// <summary>
	/// Adds or removes OnSuperArmor on each boxer's skill system, skipping null boxers and boxers
	/// without a skill system.
	/// </summary>
	private void SetBoxerEventListener(bool attach) {
		foreach (Character b in GameManager.boxers) {
			if (b == null) {
				continue;
			}
			
			if (attach) {
				if (b.skillSystem != null) {
					b.skillSystem.onSuperArmor += OnSuperArmor;
				}
			} else {
				if (b.skillSystem != null) {
					b.skillSystem.onSuperArmor -= OnSuperArmor;
				}
			}
		}
	}

	/// <summary>
	/// Starts from all replay controls off, then turns features back on per mode. Auto mode shows
	/// only when the current mode is a FightMode that allows it.
	/// </summary>
	private void InitGameModeUI() {
		ShowControlButton(false);

		_curGameMode = MonoSingleton<GameManager>.instance.curGameMode.ModeId;

		FightMode activeFightMode = MonoSingleton<GameManager>.instance.curGameMode as FightMode;
		if (activeFightMode != null) {
			showAutoMode = activeFightMode.CanAutoMode();
		}

		SetFlagImage(true, PCDataManager.instance.Country);

		switch (_curGameMode) {
			case GameType.TutorialFightMode:
				ApplyInGameTutorialUI();
				break;
			case GameType.ReplayFightMode:
			case GameType.NewReplayMode:
				ApplyInGameReplayUI();
				break;
			// In a photo match the player's picture and flag are cleared unless the player uses
			// their own character, and the opponent's are always cleared.
			case GameType.PhotoMatchFightMode:
				if (!PhotoMatchManager.instance.isPlayerUseMyCharacter) {
					SetProfileImage(true, string.Empty);
					SetFlagImage(true, string.Empty);
				}

				SetProfileImage(false, string.Empty);
				SetFlagImage(false, string.Empty);

				ApplyArcadeMissionUI();
				break;
			// Any other mode loads the opponent's picture and country from the sources checked in
			// GetOpponentProfileImage and GetOpponentCountry.
			default:
				SetProfileImage(false, GetOpponentProfileImage());
				SetFlagImage(false, GetOpponentCountry());
				ApplyArcadeMissionUI();
				break;
		}
	}

	/// <summary>
	/// Checked in this order: replay-repeat profile, new-replay data, picked knockout NPC, then
	/// searched opponent data. The first match wins, and empty string means none.
	/// </summary>
	private string GetOpponentProfileImage() {
		if (MonoSingleton<GameManager>.instance.matchType == MatchType.Replay_Repeat) {
			return NewReplayManager.instance.enemyProfile.ProfileImgUrl;
		}

		if (MonoSingleton<GameManager>.instance.CheckGameMode(GameType.NewReplayMode)) {
			return NewReplayManager.instance.replayData.enemyProfile.ProfileImgUrl;
		}
		
		if (MonoSingleton<GameManager>.instance.CheckGameMode(GameType.KnockoutFightMode)) {
			return KnockoutManager.instance.pickedNpcData.ProfileImgUrl;
		}
		
		if (MonoSingleton<GameManager>.instance.searchedData != null) {
			return MonoSingleton<GameManager>.instance.searchedData.Thumbnail_Url;
		}

		return string.Empty;
	}

	/// <summary>
	/// Same order as the profile lookup, with one more fallback to the selected NPC's country
	/// before empty string.
	/// </summary>
	private string GetOpponentCountry() {
		if (MonoSingleton<GameManager>.instance.matchType == MatchType.Replay_Repeat) {
			return NewReplayManager.instance.enemyProfile.Country;
		}
		
		if (MonoSingleton<GameManager>.instance.CheckGameMode(GameType.NewReplayMode)) {
			return NewReplayManager.instance.replayData.enemyProfile.Country;
		}
		
		if (MonoSingleton<GameManager>.instance.CheckGameMode(GameType.KnockoutFightMode)) {
			return KnockoutManager.instance.pickedNpcData.Country;
		}
		
		if (MonoSingleton<GameManager>.instance.searchedData != null) {
			return MonoSingleton<GameManager>.instance.searchedData.Country;
		}

		if (Npc.instance.selected != null) {
			return Npc.instance.selected.Country;
		}

		return string.Empty;
	}

	/// <summary>
	/// During the intro tutorial the player's picture is left as it is.
	/// </summary>
	private void SetProfileImage(bool player, string url) {
		var ui = GetUiSet(player);
		if (ui == null || ui.flag == null) {
			return;
		}

		if (player && IntroTutorialManager.instance.use) {
			return;
		}
		
		this.SetThumbnailImage(ui.profileImg, url);
	}

	/// <summary>
	/// During the intro tutorial the player's flag always uses the tutorial's country code instead
	/// of the one passed in.
	/// </summary>
	private void SetFlagImage(bool player, string country) {
		var ui = GetUiSet(player);
		if (ui == null || ui.flag == null) {
			return;
		}

		if (player && IntroTutorialManager.instance.use) {
			country = IntroTutorialManager.instance.countryCode;
		}
		
		ui.flag.SetFlagImage(country);
	}

	#region Mission_
	/// <summary>
	/// The super-rich mission shows only in a league fight with an active mission. Count missions
	/// and normal missions use separate tooltips: the chosen one is filled and handed to the
	/// mission manager, and the other is hidden.
	/// </summary>
	private void InitMissionUI() {
		SetSystemMessageBack(true);
		
		if (SuperrichMissionManager.instance.isMissionActive && _curGameMode == GameType.LeagueFight) {
			_isShowSuperRichMission = true;

			if (SuperrichMissionManager.instance.IsCountMission) {
				_superRichMissionCount.gameObject.SetActive(true);
				_superRichMissionCount.InitMission(SuperrichMissionManager.instance.MissionName,
					SuperrichMissionManager.instance.MissionValue);
				SuperrichMissionManager.instance.SetIngameTooltip(_superRichMissionCount);

				_superRichMissionNormal.gameObject.SetActive(false);
			}
			else {
				_superRichMissionCount.gameObject.SetActive(false);

				_superRichMissionNormal.gameObject.SetActive(true);
				_superRichMissionNormal.InitMission(SuperrichMissionManager.instance.MissionName,
					SuperrichMissionManager.instance.MissionValue);
				SuperrichMissionManager.instance.SetIngameTooltip(_superRichMissionNormal);
			}
		}
		else {
			_isShowSuperRichMission = false;
		}

		ShowSuperRichMissionUI(true);
	}

	/// <summary>
	/// The panel shows only when the caller asks for it and InitMissionUI enabled it for this
	/// match.
	/// </summary>
	private void ShowSuperRichMissionUI(bool show) {
		if (show && _isShowSuperRichMission) {
			_superRichMission.SetActive(true);
		}
		else {
			_superRichMission.SetActive(false);
		}
	}
	#endregion

	#region BreakTmie
	/// <summary>
	/// Shows the break-time controls and swaps the round label to the break-time text; it does
	/// nothing if no break object is assigned.
	/// </summary>
	private void ShowBreakTimeObject() {
		if (_BreakTimeObject == null) {
			return;
		}

		_BreakTimeObject.Show();
		if (_roundCountLabel != null) {
			_roundCountLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("InGame_Round_BreakTime_Desc");
		}
	}

	/// <summary>
	/// Hides the break object and blanks the round label until the next round number is written.
	/// </summary>
	private void HideBreakTimeObject() {
		if (_BreakTimeObject != null) {
			_BreakTimeObject.Hide();
		}

		if (_roundCountLabel != null) {
			_roundCountLabel.text = string.Empty;
		}
	}
	#endregion

	#region EnemyBuffUI
	/// <summary>
	/// Rebuilds one side's gauge overlays from the boxer's live state. Rage wins over super armor:
	/// an enraged boxer shows only the rage effect, a super-armored one only the armor, and any
	/// other boxer shows neither.
	/// </summary>
	public void InitRageEffect(bool isPlayer) {
		Character boxer = isPlayer ? GameManager.player : GameManager.enemy;
		BoxerUiSet vo = isPlayer ? _PlayerUI : _EnemyUI;
		vo.SuperArmorFlag = null;

		if (boxer.isRage) {
			vo.SetActiveSuperArmor(false);
			vo.SetActiveRageEffect(boxer.isRage);
		}
		else if (boxer.isSuperArmor) {
			vo.SetActiveRageEffect(false);
			vo.SetActiveSuperArmor(boxer.isSuperArmor);
		}
		else {
			vo.SetActiveRageEffect(false);
			vo.SetActiveSuperArmor(false);
		}
	}
	
	/// <summary>
	/// Adds one icon per buff to the target side's grid. It reuses a pooled icon when one is queued
	/// and instantiates the prefab otherwise, and skips buffs already shown.
	/// </summary>
	public void OnAddBuff(BuffObject buffData) {
		bool player = GameManager.IsPlayer(buffData.target);
		UIGrid targetGrid = player ? _BuffGrids[0] : _BuffGrids[1];
		List<UIBuffItem> targetList = player ? playerBuffList : enemyBuffList;

		GameObject empty = null;

		// Duplicates are found with the buff's Equals, so adding the same buff twice leaves a
		// single icon.
		bool isExist = targetList.Exists(x => (x.baseBuff != null) &&  x.baseBuff.Equals(buffData));
		if (isExist) {
			return;
		}

		// Pool empty: a new icon is created under the target grid from the configured prefab path.
		if (emptyBuffQueue.Count == 0) {
			empty = GameObjectUtils.AttatchObject(targetGrid.transform, MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, buffPrefabName));
		}
		else {
			UIBuffItem buff = emptyBuffQueue.Dequeue();
			// A null entry in the pool drops this add entirely.
			if (buff == null) {
				return;
			}
			
			buff.Reset();
			empty = buff.gameObject;
			empty.transform.parent = targetGrid.transform;
			// Deactivates and then reactivates the reused icon, so it always goes through a fresh
			// activation after Reset.
			if (empty.activeSelf) {
				empty.SetActive(false);
			}
			empty.SetActive(true);
		}

		if (empty == null) {
			return;
		}
		UIBuffItem item = empty.GetComponent<UIBuffItem>();
		item.Initialization(buffData);
		targetList.Add(item);
		// Outside a live round, and when no new replay is playing, the icon is created hidden;
		// OnActiveBuff(true) shows it later.
		if (empty != null && !GameManager.rounding && !MonoSingleton<GameManager>.instance.isNewReplayPlaying) {
			empty.SetActive(false);
		}
		if (targetGrid != null) {
			targetGrid.Reposition();
		}
	}

	/// <summary>
	/// Finds the icon by buff equality, resets and hides it, then queues it for reuse. An unknown
	/// buff is ignored.
	/// </summary>
	public void OnRemoveBuff(BuffObject buffData) {
		bool player = GameManager.IsPlayer(buffData.target);
		UIGrid targetGrid = player ? _BuffGrids[0] : _BuffGrids[1];
		List<UIBuffItem> targetList = player ? playerBuffList : enemyBuffList;

		UIBuffItem item = targetList.Find(x => (x.baseBuff != null) && x.baseBuff.Equals(buffData));
		if (item == null) {
			return;
		}
		targetList.Remove(item);
		item.Reset();
		item.gameObject.SetActive(false);
		emptyBuffQueue.Enqueue(item);
		if (targetGrid != null) {
			targetGrid.Reposition();
		}
	}

	/// <summary>
	/// Returns every icon on both sides to the pool, hidden and reset. OnExit calls it so the next
	/// entry starts with empty grids.
	/// </summary>
	private void ClearBuffItem() {
		for(int i = 0; i < playerBuffList.Count; ++i) {
			emptyBuffQueue.Enqueue(playerBuffList[i]);
			playerBuffList[i].gameObject.SetActive(false);
			playerBuffList[i].Reset();
		}
		playerBuffList.Clear();

		for(int i = 0; i < enemyBuffList.Count; ++i) {
			emptyBuffQueue.Enqueue(enemyBuffList[i]);
			enemyBuffList[i].gameObject.SetActive(false);
			enemyBuffList[i].Reset();
		}
		enemyBuffList.Clear();
	}

	/// <summary>
	/// Shows or hides all current buff icons at once, for example icons that OnAddBuff created
	/// hidden between rounds.
	/// </summary>
	public void OnActiveBuff(bool active) {
		for(int i = 0; i < playerBuffList.Count; ++i) {
			playerBuffList[i].gameObject.SetActive(active);
		}

		for(int i = 0; i < enemyBuffList.Count; ++i) {
			enemyBuffList[i].gameObject.SetActive(active);
		}
	}
	#endregion

	// 튜토리얼 미션 보이기
	public void ApplyInGameTutorialUI() {
		// Tutorial layout: evade and guard visible, pause and clinch hidden, no round timer, label
		// or system backdrop. The mega punch glow follows whether the player can use it now.
		showGuideMessage = false;
		
		var npcInfo = Npc.available ? Npc.instance.selected : null;
		if (npcInfo != null) {
			SetProfileImage(false, null);
			SetFlagImage(false, npcInfo.Country);
		}

		var showMegaPunch = true;
		OnMegaPunchButtonEnable(showMegaPunch && GameManager.player.canUseMegaPunch);

		var showAction = true;
		_leftEvadeButton.gameObject.SetActive(showAction);
		_rightEvadeButton.gameObject.SetActive(showAction);

		var showGuard = true;
		_leftGuardButton.gameObject.SetActive(showGuard);

		_pauseButton.gameObject.SetActive(false);

		var showClinch = false;
		if (!showClinch) {
			_clinchButton.gameObject.SetActive(showClinch);
		}

		SetSystemMessageBack(false);
		
		showRoundTime = false;
		
		_roundCountLabel.text = string.Empty;
	}

	/// <summary>
	/// Replay layout: speed, capture, replay video and report/exit controls on. The capture overlay
	/// follows capture mode, round buttons are off, and both flags plus the opponent's picture come
	/// from replay data.
	/// </summary>
	public void ApplyInGameReplayUI() {
		showGameSpeedButton = true;
		showCaptureButton = true;
		showReplayVideo = true;
		showReportButton = true;
		showCaptureUI = NewReplayManager.isCaptureMode;

		ShowRoundButton(false);
		
		SetProfileImage(false, GetOpponentProfileImage());

		SetFlagImage(true, MonoSingleton<NewReplayManager>.instance.playerProfile.Country);
		SetFlagImage(false, GetOpponentCountry());
	}
	
	public override void OnExit() {
		// 히트이펙트 클리어
		MonoSingleton<UIPanelManager>.instance.HideEffect();

		// Despawns damage labels still alive in the pool, so none carry over to the next entry.
		ClearDamageEffect();

		// 버프아이콘 클리어
		ClearBuffItem();
		
		// 캡쳐UI처리
		OnCaptureClear();

		SetBoxerEventListener(false);
		
		base.OnExit();
	}

	// 대미지 관련 효과 클리어
	public void ClearDamageEffect() {
		// Despawns every pooled object in the DamageEffect pool, which is where ShowDamageLabel
		// spawns its labels.
		PoolExtension.DespawnAll(PoolExtension.PoolName.DamageEffect);
	}

	/// <summary>
	/// The button shows only if the boxer has a mega punch and is enabled only if it can be used
	/// now. The icon texture gets the skill's data, or null when there is no mega punch skill.
	/// </summary>
	private void SetMegaPunchButton(Character boxer) {
		bool player = GameManager.IsPlayer(boxer);
		UIButton btn = player ? _megaPunchButton : _megaPunchButton_enemy;

		var ui = player ? _megaPunchPC : _megaPunchNPC;
		if (ui != null) {
			var skill = boxer.skillSystem.megapunchSkill;
			var skillItemData = skill != null ? skill.data : null;
			ui.Set(skillItemData);
		}

		if (btn != null) {
			btn.gameObject.SetActive(boxer.hasMegaPunch);
			btn.isEnabled = boxer.canUseMegaPunch;
		}
	}

	// PC, NPC 생성 후 호출한다.
	void OnEnable() {
		// Clinch starts hidden on each enable.
		showClinchButton = false;
		
		foreach (Character boxer in GameManager.boxers) {
			SetMegaPunchButton(boxer);			
		}

		// If the player is already down when the panel is enabled, the boxers are shown and the
		// recovery purchase opens at once, unless the max-level tutorial is showing.
		if (GameManager.player.isDown) {
			MonoSingleton<GameManager>.instance.curGameMode.ShowBoxers();

			if (!MonoSingleton<CheckMaximumLvTutorial>.instance.showMaximumLvTutorial) {
				OnRecoveryClick();
			}
		}

		SetSystemMessageBack(false);
	}

	void OnDisable() {
		guardPressCount = 0;
	}

	/// <summary>
	/// During an arcade mission, type B hides the evade buttons and type F hides the guard button.
	/// Only buttons that are already active are touched, and nothing here shows them again. Skipped
	/// during break time.
	/// </summary>
	private void ApplyArcadeMissionUI() {
		if (isBreakTime) {
			return;
		}
		
		// Arcade Mission 수행 중 Arcade Mission과 관련된 UI는 보여주면 안됨
		if (Npc.instance.selectedMission != null) {
			bool show;

			// 회피 제한
			show = true;
			bool isRestrictEvade = Npc.instance.selectedMission.MissionType == NpcMissionType.B;
			bool evadeShow = (!isRestrictEvade && show);
			if (_leftEvadeButton.gameObject.activeSelf) {
				_leftEvadeButton.gameObject.SetActive(evadeShow);
			}
			if (_rightEvadeButton.gameObject.activeSelf) {
				_rightEvadeButton.gameObject.SetActive(evadeShow);
			}

			// 가드 제한
			show = true;
			bool isRestrictGuard = Npc.instance.selectedMission.MissionType == NpcMissionType.F;
			bool guardShow = (!isRestrictGuard && show);
			if (_leftGuardButton.gameObject.activeSelf) {
				_leftGuardButton.gameObject.SetActive(guardShow);
			}
		}
	}

	/// <summary>
	/// Called at round start: writes the 1-based round number, shows the timer at the full round
	/// time and re-runs the mode setup.
	/// </summary>
	public void RefreshNewRound() {
		currentRoundNumber = MonoSingleton<GameManager>.instance.currentRoundCount + 1;
		
		showRoundTime = true;
		ResetRoundTimeText();

		InitGameModeUI();
	}

	/// <summary>
	/// Shows the configured full round time, or the infinity symbol. The value is truncated to
	/// whole seconds and padded to two digits: 180.0 gives "180" and 9.7 gives "09".
	/// </summary>
	private void ResetRoundTimeText() {
		if (labelRoundTime == null) {
			return;
		}

		if (GameTime.isInfiniteTime) {
			labelRoundTime.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_Symbol_Infinite");
			return;
		}

		labelRoundTime.text = string.Format("{0:00}", (int)Constants.instance.roundTime);
	}

	/// <summary>
	/// Same formatting as ResetRoundTimeText, but with the time left, so 59.9 seconds shows "59".
	/// </summary>
	private void UpdateRoundTimeText() {
		if (labelRoundTime == null) {
			return;
		}

		if (GameTime.isInfiniteTime) {
			labelRoundTime.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_Symbol_Infinite");
			return;
		}

		labelRoundTime.text = string.Format("{0:00}", (int)GameTime.leftRoundTime);
	}

	/// <summary>
	/// Replay playback takes its countdown from the replay clock, not the live game clock.
	/// </summary>
	private void UpdateNewReplayTimeText() {
		if (labelRoundTime == null) {
			return;
		}
		labelRoundTime.text = string.Format("{0:00}", (int)NewReplayTime.leftRoundTime);
	}
	
	/// <summary>
	/// Evade presses count only during a live round: the side is forwarded to input and the player
	/// input is marked.
	/// </summary>
	public void OnLeftEvadePress() {
		if (!GameManager.rounding) return;

		InputManager.OnEvadeButtonPressed(true);
		GameManager.OnPlayerInput();
	}

	public void OnLeftEvadeRelease() {
		if (!GameManager.rounding) return;
	}

	public void OnRightEvadePress() {
		if (!GameManager.rounding) return;

		InputManager.OnEvadeButtonPressed(false);
		GameManager.OnPlayerInput();
	}

	public void OnRightEvadeRelease() {
		if (!GameManager.rounding) return;
	}

	/// <summary>
	/// Only the first two unreleased presses send a Block command and a button press. A third press
	/// while two are held only marks player input.
	/// </summary>
	public void OnGuardPress() {
		if (!GameManager.rounding) return;

		if (guardPressCount < 2) {
			if (GameManager.player) {
				GameManager.player.Command(CommandID.Block, string.Empty);
			}
			InputManager.OnButtonPressed();

			guardPressCount++;
		}

		GameManager.OnPlayerInput();
	}

	/// <summary>
	/// The count never goes below 0. With two presses held, the first release leaves 1 and the
	/// block stays; the second reaches 0, and the player then goes to Idle if blocking, or has a
	/// queued Block dropped.
	/// </summary>
	public void OnGuardRelease() {
		if (!GameManager.rounding) return;
		guardPressCount = guardPressCount - 1 < 0 ? 0 : guardPressCount - 1;

		Character player = GameManager.player;
		if (player == null || guardPressCount > 0) {
			return;
		}

		if (player.CheckState(BoxerState.Block)) {
			player.Command(CommandID.Idle, string.Empty);
		} else if (player.CheckQueueCommand(CommandID.Block)) {
			player.ClearQueuedCommands();
		}
	}

	/// <summary>
	/// Skipped in a Replay_Repeat match so the clinch button stays hidden there.
	/// </summary>
	private void OnClinchButtonEnable(bool isEnable) {
		if (IsException) {
			return;
		}

		_clinchButton.gameObject.SetActive(isEnable);
	}

	/// <summary>
	/// Ignored outside a live round or while the player is groggy.
	/// </summary>
	private void OnClinchClick() {
		if (!GameManager.rounding) {
			return;
		}
		
		if (GameManager.player.isGroggy) {
			return;
		}

		InputManager.OnClinchButtonPressed();
		GameManager.OnPlayerInput();
	}

	#region MegaPunch
	
	/// <summary>
	/// Refused while either boxer is clinching, while the player is being hit or groggy, or with
	/// less than one second left in the round.
	/// </summary>
	public void OnMegaPunchClick() {
		if (!GameManager.rounding) {
			return;
		}

		if (GameManager.player.isClinching || GameManager.enemy.isClinching ||
		    GameManager.player.CheckState(BoxerState.Hit) || GameManager.player.isGroggy || GameTime.leftRoundTime < 1.0f) {
			return;
		}
		
		InputManager.OnMegaPunchButtonPressed();
		GameManager.OnPlayerInput();
	}

	/// <summary>
	/// Only during a live round and outside a Replay_Repeat match: toggles the glow and the
	/// player's button together.
	/// </summary>
	private void OnMegaPunchButtonEnable(bool isEnable) {
		if (!GameManager.rounding) {
			return;
		}

		if (IsException) {
			return;
		}

		if (_megaPunchGlow != null) {
			_megaPunchGlow.SetActive(isEnable);
		}

		if (_megaPunchButton) {
			_megaPunchButton.isEnabled = isEnable;
		}
	}

	private void OnMegaPunchButtonEnable_Enemy(bool isEnable) {
		if (!GameManager.rounding) {
			return;
		}

		if (IsException) {
			return;
		}

		if (_megaPunchButton_enemy != null) {
			_megaPunchButton_enemy.isEnabled = isEnable;
		}
	}
	#endregion

	#region SeverityGauge

	/// <summary>
	/// The rage effect always turns on, but a side's mega punch button is enabled only if that
	/// boxer can use it now.
	/// </summary>
	public void OnRage(Character sender) {
		if(GameManager.IsPlayer(sender) && sender.canUseMegaPunch) {
			OnMegaPunchButtonEnable(true);
		} else if(!GameManager.IsPlayer(sender) && sender.canUseMegaPunch) {
			OnMegaPunchButtonEnable_Enemy(true);
		}
		
		GetUiSet(sender).SetActiveRageEffect(true);
	}

	/// <summary>
	/// Rage ending always disables that side's mega punch button and turns its rage effect off.
	/// </summary>
	public void OnRageEnd(Character sender) {
		BoxerUiSet ai = GetUiSet(sender);
		
		if(GameManager.IsPlayer(sender)) {
			OnMegaPunchButtonEnable(false);
		} else if(!GameManager.IsPlayer(sender)) {
			OnMegaPunchButtonEnable_Enemy(false);
		}

		ai.SetActiveRageEffect(false);
	}

	/// <summary>
	/// Writes the warning effect only when the requested state differs from the last one written,
	/// or when none has been written yet.
	/// </summary>
	private void CheckHPWarning(Character target, bool state) {
		BoxerUiSet ui = GetUiSet(target);
		if (ui == null) {
			return;
		}

		// 데미지 연출이 죽지 않아서, 무조건 HP체크로 온/오프 제어합니다.
		if ((!ui.WarnFlag.HasValue) || ui.WarnFlag.Value != state) {
			ui.SetActiveWarnffect(state);
			
			ui.WarnFlag = state;
		}
	}

	/// <summary>
	/// Subscribed in OnEnter. When super armor ends, the rage overlay comes back if the boxer is
	/// still enraged.
	/// </summary>
	private void OnSuperArmor(Character sender, bool active, bool megapunch) {
		BoxerUiSet ui = GetUiSet(sender);
		if (ui == null) {
			return;
		}
		
		ui.SetActiveSuperArmor(active);
		
		if (!active) {
			ui.SetActiveRageEffect(sender.isRage);
		}
	}

	#endregion

	/// <summary>
	/// Pauses through GameManager only when a GameManager instance exists, and always reports a
	/// button press to input.
	/// </summary>
	public void OnPause() {
		if (GameManager.instance != null) {
			MonoSingleton<GameManager>.instance.OnPause();	
		}

		InputManager.OnButtonPressed();
	}

	/// <summary>
	/// Instant recovery is allowed while the player's count of uses is below the damageLimitCount
	/// constant; with a limit of 3 and 2 used, one is left. In clan mode at least one offence
	/// recovery drink is also needed.
	/// </summary>
	private bool CheckImmediatelyRecovery() {
		int immediatelyCnt = (int)ConstantTable.Instance[ConstantsType.damageLimitCount];

		if (IsClanMode) {
			return MonoSingleton<GameManager>.instance.playerCurrentImmediatelyCount < immediatelyCnt && 
			       MonoSingleton<ClanManager>.instance.myClanInventory.OffenceRecoveryDrink > 0;
		}
		
		return MonoSingleton<GameManager>.instance.playerCurrentImmediatelyCount < immediatelyCnt;
	}

	/// <summary>
	/// If the downed boxer's HP is already 0 or below, or in a Replay_Repeat match, all recovery
	/// buttons are hidden. Otherwise the buttons, remaining count, prompt and price are refreshed.
	/// </summary>
	public void SetDownUI(bool isOn) {
		bool notDowned = MonoSingleton<GameManager>.instance.downPlayer != null && MonoSingleton<GameManager>.instance.downPlayer.curHP <= 0.0f;

		if (IsException || notDowned) {
			showRecoeryButton = false;
			foreach (UIButton go in _recoveryTouchButton) {
				go.gameObject.SetActive(false);
			}
		} else {
			var showImmediatelyRecovery = CheckImmediatelyRecovery();
			// Needs recovery to be allowed, isOn, and not a photo match; the ad button is then set
			// based on this result.
			showRecoeryButton = showImmediatelyRecovery && isOn && !MonoSingleton<GameManager>.instance.isPhotoMatch;
			showRecoveryAdButton = MonoSingleton<GameManager>.instance.CanInstantRecoveryWithAd();
			
			if (tableRecoveryButtons != null) {
				tableRecoveryButtons.Reposition();
			}

			// The count shown is limit minus uses, so a limit of 3 with 1 used shows 2.
			if (showImmediatelyRecovery) {
				int maxCount = (int)ConstantTable.Instance[ConstantsType.damageLimitCount];
				int alreadyCount = MonoSingleton<GameManager>.instance.playerCurrentImmediatelyCount;
				int remainCount = maxCount - alreadyCount;
				recoveryRemainText.DoRefresh(remainCount);
			}
			
			SetRecoveryUI(isOn, false);
			ApplyRecoveryButton();
		}
	}

	/// <summary>
	/// Shows or hides the recovery touch buttons and the matching system message, and hides the
	/// round toggle while the touch prompt is on.
	/// </summary>
	public void SetRecoveryUI(bool isOn, bool isClinch) {
		bool yes = true;
		
		if(IsException) {
			return;
		}
		
		if(_recoveryTouchButton != null && _recoveryTouchButton.Length > 0) {
			foreach (UIButton go in _recoveryTouchButton) {
				go.gameObject.SetActive(isOn);
			}
		}

		if (UISystemMessage.instance != null) {
			if (isOn) {
				string msg = null;
				if (isClinch) {
					msg = string.Format(StringTable.Instance.GetItem("InGameRound_HeartButtonUseGuide_ForClinch"), 0);
				} else {
					msg = string.Format(StringTable.Instance.GetItem("Tutorial_Guide_000_CTR_001"), 0);
				}
				// The prompt stays up with no time limit until a later call writes an empty
				// message with zero duration.
				UISystemMessage.instance.Write(msg, Mathf.Infinity, 1.0f);
			} else {
				UISystemMessage.instance.Write(string.Empty, 0.0f);
			}
		}
		
		// The round toggle shows again only when isOn is false.
		ShowRoundButton(isOn == yes? false : true);
	}

	/// <summary>
	/// Clan mode shows the drink count with no currency icon. Otherwise the icon is Cash when the
	/// preferenceOrder constant is above 0 and Diamond when it is not, next to a price that depends
	/// on the recoveries already used.
	/// </summary>
	private void ApplyRecoveryButton() {
		if (IsClanMode) {
			recoveryMoneySprite.cachedGameObject.SetActive(false);
			recoveryMoneyText.text = MonoSingleton<ClanManager>.instance.myClanInventory.OffenceRecoveryDrink.ToString("n0");
		}
		else {
			bool canCash = (int)ConstantTable.Instance[ConstantsType.preferenceOrder] > 0 ? true : false;
			long downRecoveryMoney = CommonLogicFunc.CalcImmediatelyRecoveryMoeny(MonoSingleton<GameManager>.instance.playerCurrentImmediatelyCount);
	
			recoveryMoneySprite.cachedGameObject.SetActive(true);
			recoveryMoneySprite.spriteName = MarlboroExtension.GetPriceIconName(canCash ? eMoneyType.Cash : eMoneyType.DIAMOND);
			recoveryMoneyText.text = ((int)downRecoveryMoney).ToString("n0");
		}
	}

	/// <summary>
	/// Asks the server to spend one clan offence drink. On success with the item used, the player
	/// is recovered and the clan inventory is marked for refresh; on failure the button returns.
	/// Either way the game resumes.
	/// </summary>
	private void OnDrinkDownRecovery() {
		MonoSingleton<ClanManager>.instance.RequestConsumeClanItem(
				MonoSingleton<ClanManager>.instance.ClanIdx, 
				MonoSingleton<PCDataManager>.instance.MEMBER_IDX, 
				0, 
				eIAPGoodsType.CLAN_OFFENCE_DRINK, 
				(result, useSuccess) => {
					if (result.isSuccess) {
						if (useSuccess) {
							GameManager.player.ApplyForceDownRecovery(false);
							GameManager.player.gameResultAttribute.DownRecoveryCount++;
							MonoSingleton<ClanManager>.instance.isNeedRefreshClanInventory = true;
						}
					} else {
						showRecoeryButton = true;
					}

					MonoSingleton<GameManager>.instance.Resume(false);
				}
			);
	}
	
	private void DownRecovery(bool isCash, long value) {
		// A recovery is only requested when CheckMoney passes. When it fails, the game is resumed
		// here.
		if (UIPopupShortcut.CheckMoney(value, isCash)) {
			showRecoeryButton = false;
			RequestInstantRecovery(false);
		} else {
			MonoSingleton<GameManager>.instance.Resume(false);
		}
	}

	/// <summary>
	/// Hides the button before the server request so it cannot be tapped twice.
	/// </summary>
	private void RequestInstantRecovery(bool ad) {
		showRecoeryButton = false;
		MatchService.DownRecovery(
			MonoSingleton<GameManager>.instance.playerCurrentImmediatelyCount, ad,
			(result) => {
				if (result.isSuccess) {
					GameManager.player.ApplyForceDownRecovery(false);
					GameManager.player.gameResultAttribute.DownRecoveryCount++;

					// After a successful ad recovery the guide is shown, and resuming waits until
					// OnAdGuideComplete runs after recoverAdGuideDuration seconds.
					showAdGuide = ad;
					if (showAdGuide) {
						DOVirtual.DelayedCall(recoverAdGuideDuration, OnAdGuideComplete);
					}
				} else {
					showRecoeryButton = true;
				}

				// In any other outcome, including a failed request, the game resumes here at once.
				if (!showAdGuide) {
					MonoSingleton<GameManager>.instance.Resume(false);
				}
			}
		);
	}

	/// <summary>
	/// Timer callback for the ad guide; it resumes the game that RequestInstantRecovery left
	/// paused.
	/// </summary>
	public void OnAdGuideComplete() {
		showAdGuide = false;
		MonoSingleton<GameManager>.instance.Resume(false);
	}

	public void OnProvokeClick() {
		if (!GameManager.available) {
			return;
		}

		MonoSingleton<GameManager>.instance.Provoke();
	}

	/// <summary>
	/// Pauses first; the ad request's callback, or OnAdGuideComplete, resumes.
	/// </summary>
	public void OnAdRecoveryClick() {
		MonoSingleton<GameManager>.instance.Pause();
		RequestInstantRecovery(true);
	}
	
	/// <summary>
	/// Does nothing once the recovery limit is reached. Otherwise it pauses and takes one path:
	/// clan mode confirms spending one drink, cash mode confirms a price, and other modes go
	/// straight to the money check.
	/// </summary>
	public void OnRecoveryClick() {
		if (!CheckImmediatelyRecovery()) {
			return;
		}

		MonoSingleton<GameManager>.instance.Pause();

		// 클랜 경쟁전인 경우
		if (IsClanMode) {
			UIPopupActivity.OnClickAction okAction = OnDrinkDownRecovery;
			UIPopupActivity.OnClickAction cancelAction = OnCancel;

			int maxCount = (int)ConstantTable.Instance[ConstantsType.damageLimitCount];

			Intent intent = new Intent();
			intent.AddIntentData("ReaffirmedType", eReaffirmedType.Clan_Drink);
			intent.AddIntentData("ResourceType", eResourceType.Drink);
			intent.AddIntentData("COST", 1);
			intent.AddIntentData("MAX_VALUE", maxCount);
			intent.AddIntentData("CURRENT_VALUE", MonoSingleton<GameManager>.instance.playerCurrentImmediatelyCount);
			intent.AddIntentData("ON_OK", okAction);
			intent.AddIntentData("ON_CANCEL", cancelAction);


			UIPopupUtil.ShowPopup("CommonReaffirmedPopup", intent);
		}
		else {
			bool canCash = (int)ConstantTable.Instance[ConstantsType.preferenceOrder] > 0 ? true : false;
			long downRecoveryMoney = CommonLogicFunc.CalcImmediatelyRecoveryMoeny(MonoSingleton<GameManager>.instance.playerCurrentImmediatelyCount);
			
			// A popup is shown only in cash mode; in diamond mode DownRecovery runs at once with
			// the computed price.
			if (canCash) {
				UIPopupActivity.OnClickAction okAction = OnConfirmationDownRecovery;
				UIPopupActivity.OnClickAction cancelAction = OnCancel;

				int maxCount = (int)ConstantTable.Instance[ConstantsType.damageLimitCount];

				Intent intent = new Intent();
				intent.AddIntentData("ReaffirmedType", eReaffirmedType.DownRecoveryNow);
				intent.AddIntentData("ResourceType", eResourceType.Diamond);
				intent.AddIntentData("COST", (int)downRecoveryMoney);
				intent.AddIntentData("MAX_VALUE", maxCount);
				intent.AddIntentData("CURRENT_VALUE", MonoSingleton<GameManager>.instance.playerCurrentImmediatelyCount);
				intent.AddIntentData("ON_OK", okAction);
				intent.AddIntentData("ON_CANCEL", cancelAction);


				UIPopupUtil.ShowPopup("CommonReaffirmedPopup", intent);
			}
			else {
				DownRecovery(canCash, downRecoveryMoney);
			}
		}

	}
	
	/// <summary>
	/// Popup cancel: only resumes the game paused by OnRecoveryClick.
	/// </summary>
	private void OnCancel() {
		MonoSingleton<GameManager>.instance.Resume(false);
	}

	/// <summary>
	/// Recomputes the price when the popup is confirmed, from the use count at that moment.
	/// </summary>
	private void OnConfirmationDownRecovery() {
		bool canCash = (int)ConstantTable.Instance[ConstantsType.preferenceOrder] > 0 ? true : false;
		long downRecoveryMoney = CommonLogicFunc.CalcImmediatelyRecoveryMoeny(MonoSingleton<GameManager>.instance.playerCurrentImmediatelyCount);
		DownRecovery(canCash, downRecoveryMoney);
	}

	/// <summary>
	/// Marks a recovery tap on GameManager, when one is available, and sends the same input as a
	/// left evade press.
	/// </summary>
	public void OnRecoveryTouchClick() {
		if(IsException) {
			return;
		}
		
		if(GameManager.available) {
			MonoSingleton<GameManager>.instance.recoveryTouchCount = 1;
		}
		
		InputManager.OnEvadeButtonPressed(true);
		GameManager.OnPlayerInput();
	}
	
	/// <summary>
	/// Asks the current mode to change speed, passing whether a new replay is playing, then redraws
	/// the speed label.
	/// </summary>
	public void OnGameSpeedClick() {
		bool isNewReplay = MonoSingleton<GameManager>.instance.isNewReplayPlaying;
		MonoSingleton<GameManager>.instance.curGameMode.SetGameSpeedBoost(isNewReplay);
		UpdateGameSpeedLabel();
	}

	/// <summary>
	/// New-replay only: enters capture mode, hides every listed HUD object and the system backdrop,
	/// and shows the capture overlay.
	/// </summary>
	public void OnCaptureClick() {
		if (!MonoSingleton<GameManager>.instance.isNewReplayPlaying) {
			return;
		}
		
		NewReplayManager.isCaptureMode = true;
		for (int i=0; i<_hideObject.Length; ++i) {
			if (_hideObject[i] == null) {
				continue;
			}
			_hideObject[i].SetActive(false);
		}
		
		SetSystemMessageBack(false);
		showCaptureUI = true;
	}
	
	/// <summary>
	/// New-replay only: leaves capture mode, shows the hidden objects again and re-runs
	/// InitGameModeUI to restore the mode's controls.
	/// </summary>
	public void OnCaptureClear() {
		if (!MonoSingleton<GameManager>.instance.isNewReplayPlaying) {
			return;
		}
		
		NewReplayManager.isCaptureMode = false;
		for (int i=0; i<_hideObject.Length; ++i) {
			if (_hideObject[i] == null) {
				continue;
			}
			_hideObject[i].SetActive(true);
		}
		
		showCaptureUI = false;
		InitGameModeUI();
	}

	/// <summary>
	/// Clears capture mode first, then shows either the end-of-replay exit overlay or the normal
	/// HUD objects and backdrop, never both.
	/// </summary>
	public void SwitchReplayUI(bool isReplayEnd) {
		OnCaptureClear();

		_exitReplayUIObject.SetActive(isReplayEnd);
		for (int i=0; i<_hideObject.Length; ++i) {
			if (_hideObject[i] == null) {
				continue;
			}
			_hideObject[i].SetActive(!isReplayEnd);
		}

		SetSystemMessageBack(!isReplayEnd);
	}

	// 리플레이 다시보기
	public void OnReReplayClick()
	{
		// Needs a ReplayManager and a game mode already cached by InitGameModeUI. It quits the
		// running replay and restarts it as Replay_Repeat.
		if (!ReplayManager.available || _curGameMode == default(GameType)) {
			return;
		}

		MonoSingleton<GameManager>.instance.ReplayQuitGame();
		MonoSingleton<ReplayManager>.instance.Init();
		MonoSingleton<ReplayManager>.instance.OnStartReplay(MatchType.Replay_Repeat);
	}

	public void OnReportClick() {
		if (!MonoSingleton<GameManager>.instance.isNewReplayPlaying) {
			return;
		}
		// Casts directly to NewReplayMode, which the isNewReplayPlaying check above is relied on
		// to make valid.
		var nrm = (NewReplayMode) MonoSingleton<GameManager>.instance.curGameMode;
		nrm.Pause();
		NewReplayManager.instance.CheckCrackUserReport();
	}

	public void OnExitReplay() {
		MonoSingleton<GameManager>.instance.OnBackButton();
	}

	/// <summary>
	/// Runs only while the game is playing. Gauges are redrawn before the damage trail step, so
	/// ProcDamage sees the DP drop found in this same tick.
	/// </summary>
	private void FixedUpdate() {
		if (GameManager.playing) {
			UpdateRageGauge();
			UpdateHpBars();

			CheckLowHpWarning();
			
			UpdateSuperArmorGauge(GameManager.player);
			UpdateSuperArmorGauge(GameManager.enemy);

			// Live rounds use the game clock; outside a round only new-replay playback updates the
			// timer.
			if (GameManager.rounding) {
				UpdateRoundTimeText(); // 초코드
			} else {
				if (MonoSingleton<GameManager>.instance.isNewReplayPlaying) {
					UpdateNewReplayTimeText();
				}
			}

			UpdateRecoveryFX();

			ProcDamage();
		}
	}

	/// <summary>
	/// A timer above zero keeps that side's effect on. It counts down while the HP and DP bars
	/// differ by more than 0.005 and drops to zero once they meet; at zero or below the effect is
	/// turned off.
	/// </summary>
	private void UpdateRecoveryFX() {
		if(_playerRecoveryFX > 0.0f) {
			OnActivateRecovery(GameManager.player, true);
			
			float subDP = Mathf.Abs(_PlayerUI.sliderHP.value - _PlayerUI.sliderDP.value);
			if(subDP > 0.005f) {
				_playerRecoveryFX -= Time.deltaTime;
			} else {
				_playerRecoveryFX = 0.0f;
			}
		} else {
			OnActivateRecovery(GameManager.player, false);
		}

		if(_enemyRecoveryFX > 0.0f) {
			OnActivateRecovery(GameManager.enemy, true);
			
			float subDP = Mathf.Abs(_EnemyUI.sliderHP.value - _EnemyUI.sliderDP.value);
			if(subDP > 0.005f) {
				_enemyRecoveryFX -= Time.deltaTime;
			} else {
				_enemyRecoveryFX = 0.0f;
			}
		} else {
			OnActivateRecovery(GameManager.enemy, false);
		}
	}
	
	/// <summary>
	/// Damage trail state per side: the DP from the last tick, the value the trail starts from, and
	/// the trail time left.
	/// </summary>
	float _prevPlayerDp;
	float _startPlayerDmgVal;
	float _procPlayerDamageTime;

	float _prevEnemyDp;
	float _startEnemyDmgVal;
	float _procEnemyDamageTime;

	/// <summary>
	/// Moves the damage slider from the pre-hit DP toward the current DP as the time left runs out.
	/// With duration 0.5, start 0.8 and current 0.6, after 0.25 s t is 0.5 and the slider reads
	/// 0.7. Under 0.01 s left it snaps to current DP.
	/// </summary>
	private void ProcDamage() {
		if(_procPlayerDamageTime > 0.0f) {
			_procPlayerDamageTime -= Time.deltaTime;
			
			BoxerUiSet ui = GetUiSet(GameManager.player);
			ui.sliderDamage.value = Mathf.Lerp(_prevPlayerDp, _startPlayerDmgVal, _procPlayerDamageTime / _DamageProcTime);
			if(_procPlayerDamageTime < 0.01f) {
				ui.sliderDamage.value = _prevPlayerDp;
				_procPlayerDamageTime = 0.0f;
			}
		}

		if(_procEnemyDamageTime > 0.0f) {
			_procEnemyDamageTime -= Time.deltaTime;
			
			BoxerUiSet ui = GetUiSet(GameManager.enemy);
			ui.sliderDamage.value = Mathf.Lerp(_prevEnemyDp, _startEnemyDmgVal, _procEnemyDamageTime / _DamageProcTime);
			if(_procEnemyDamageTime < 0.01f) {
				ui.sliderDamage.value = _prevEnemyDp;
				_procEnemyDamageTime = 0.0f;
			}
		}
	}

	/// <summary>
	/// Snaps both damage trails straight to current DP, with no animation.
	/// </summary>
	public void ResetSliderDamage() {
		BoxerUiSet ui = GetUiSet(GameManager.player);
		ui.sliderDamage.value = GameManager.player.normalizeDP;
		
		ui = GetUiSet(GameManager.enemy);
		ui.sliderDamage.value = GameManager.enemy.normalizeDP;
	}

	public void OnActivateRecovery(Character c, bool isRecovery) {
		if (GameManager.IsPlayer(c)) {
			_ThumFX_Pos[0].gameObject.SetActive(isRecovery);
		}
		else {
			_ThumFX_Pos[1].gameObject.SetActive(isRecovery);
		}
	}

	BetterList<Vector3> verts;

	/// <summary>
	/// Midpoint of two vertices raised by 10 units, with z set to 0.
	/// </summary>
	Vector3 GetPosMid(Vector3 vert1, Vector3 vert2) {		
		return new Vector3((vert1.x + vert2.x) / 2, (vert1.y + vert2.y) / 2 + 10f, 0);
	}

	/// <summary>
	/// Writes both sides' DP and HP sliders and labels. While any boxer is down the label shows HP
	/// as a rounded-up percent (0.421 gives "43%"); otherwise it shows the boxer's displayDP.
	/// </summary>
	void UpdateHpBars() {
		BoxerUiSet ui = GetUiSet(GameManager.player);
		ui.sliderDP.value = GameManager.player.normalizeDP;
		ui.sliderHP.value = GameManager.player.normalizeHP;

		ui.hpLabel.text = (MonoSingleton<GameManager>.instance.isSomeoneDown ?
			string.Format("{0}%", Mathf.CeilToInt(GameManager.player.normalizeHP * 100f)) :
			string.Format("{0}", GameManager.player.displayDP)  );

		if (_ThumFX_Pos[0].gameObject.activeSelf) {
			// Vertices 2 and 3 of the DP foreground form its moving edge, so the recovery effect
			// follows the end of the bar.
			verts = ui.sliderDP.foregroundWidget.GetRtpVerts();
			if (verts.size > 0) {
				_ThumFX_Pos[0].transform.localPosition = GetPosMid(verts[2], verts[3]);
			}
		}
		
		ui = GetUiSet(GameManager.enemy);
		ui.sliderDP.value = GameManager.enemy.normalizeDP;
		ui.sliderHP.value = GameManager.enemy.normalizeHP;

		ui.hpLabel.text = (MonoSingleton<GameManager>.instance.isSomeoneDown ?
			string.Format("{0}%", Mathf.CeilToInt(GameManager.enemy.normalizeHP * 100f)) :
			string.Format("{0}", GameManager.enemy.displayDP));

		// In a clan match with someone down, both labels show DP as a rounded-up percent instead
		// of HP.
		if ((MonoSingleton<GameManager>.instance.matchType == MatchType.CLAN) &&
		    MonoSingleton<GameManager>.instance.isSomeoneDown) {
			ui = GetUiSet(GameManager.player);
			ui.hpLabel.text = string.Format("{0}%", Mathf.CeilToInt(GameManager.player.normalizeDP * 100f));

			ui = GetUiSet(GameManager.enemy);
			ui.hpLabel.text = string.Format("{0}%", Mathf.CeilToInt(GameManager.enemy.normalizeDP * 100f));
		}

		if (_ThumFX_Pos[1].gameObject.activeSelf) {
			verts = ui.sliderDP.foregroundWidget.GetRtpVerts();
			if (verts.size > 0) {
				_ThumFX_Pos[1].transform.localPosition = GetPosMid(verts[2], verts[3]);
			}
		}

		// A lower normalized DP than last tick restarts that side's trail from the previous value
		// for _DamageProcTime seconds.
		if (GameManager.practiceMode) {
			if(GameManager.player.normalizeDP < _prevPlayerDp) {
				_procPlayerDamageTime = _DamageProcTime;
				_startPlayerDmgVal = _prevPlayerDp;				
			}

			if(GameManager.enemy.normalizeDP < _prevEnemyDp) {
				_procEnemyDamageTime = _DamageProcTime;
				_startEnemyDmgVal = _prevEnemyDp;
			}
		} else {
			if(GameManager.player.normalizeDP < _prevPlayerDp) {
				_procPlayerDamageTime = _DamageProcTime;
				_startPlayerDmgVal = _prevPlayerDp;				
			}

			if(GameManager.enemy.normalizeDP < _prevEnemyDp) {
				_procEnemyDamageTime = _DamageProcTime;
				_startEnemyDmgVal = _prevEnemyDp;
			}
		}
			
		// Stored for the drop check in the next tick.
		_prevPlayerDp = GameManager.player.normalizeDP;
		_prevEnemyDp = GameManager.enemy.normalizeDP;
	}
	
	/// <summary>
	/// Label type by flag priority: skill invalidation, then skill, then critical, then normal.
	/// Only the first two get a description, and a skill gets one only if its key exists in the
	/// string table.
	/// </summary>
	public void ShowDamageLabel(bool isPlayer, int damage, AttackFlag flag, SkillAbilityType ability = default(SkillAbilityType)){
		string desc = null;
		string labelPath = null;

		if (flag.HasFlag(AttackFlag.SkillInvalidation)) {
			labelPath = DamageLabelPrefabName4;
			desc = StringTable.Instance.GetItem(DamageDescSkillInvalidation);
		} else if(flag.HasFlag(AttackFlag.Skill)) {
			labelPath = DamageLabelPrefabName3;
			string descKey = SkillTable.Instance.GetDamageDesc(ability);
			if (StringTable.Instance.IsExist(descKey)) {
				desc = StringTable.Instance.GetItem(descKey);
			}
		} else if(flag.HasFlag(AttackFlag.Critical)) {
			labelPath = DamageLabelPrefabName2;
		} else {
			labelPath = DamageLabelPrefabName1;
		}

		GameObject go = MonoSingleton<UIPanelManager>.instance.ShowEffect(labelPath, UIPanelManager.RoundPanelName, PoolExtension.PoolName.DamageEffect);
		if (go == null) {
			return;
		}
		
		// Builds "DP_1P" for the player or "DP_2P" for the enemy; if that anchor is found, the
		// label is placed on it.
		string thumbName = string.Format("DP_{0}P", isPlayer ? "1" : "2");
		Transform trans = ThumbHelper.GetTransform(thumbName);
		if(trans != null) {
			go.transform.position = trans.position;
		}

		UIDamageLabel dLabel = go.GetComponentInChildren<UIDamageLabel>(true);
		if(dLabel != null) {
			dLabel.Set(damage, desc);
		}
		
		// The generic ShowEffect record just made by spawning the label is removed in favor of a
		// damage-label event, which holds the damage, flags and ability.
		NewReplayManager.instance.RemoveLastRecordOfType(NewReplayEventType.ShowEffect);
		NewReplayManager.instance.Record(new NewReplayEventShowDamageLabel(GameTime.totalTime, isPlayer, damage, flag, ability));
	}

	#region Severity

	/// <summary>
	/// Updates the player's and the enemy's rage gauges in turn.
	/// </summary>
	void UpdateRageGauge() {
		UpdateRageGauge(GameManager.player);
		UpdateRageGauge(GameManager.enemy);
	}

	void UpdateRageGauge(Character boxer) {
		BoxerUiSet ui = GetUiSet(boxer);
		if (ui == null) {
			return;
		}

		float value = boxer.rageGauge;

		// During new-replay playback the gauge comes from the replay mode's recorded value instead
		// of the live boxer.
		if (MonoSingleton<GameManager>.instance.isNewReplayPlaying) {
			value = ((NewReplayMode) MonoSingleton<GameManager>.instance.curGameMode).GetRageGauge(boxer);
		}

		ui.sliderRage.value = value;
		ui.sliderRageEffect.value = value;
	}
	
	private Vector3 Adjustment_vectorX(Vector3 vec, float x) {
		vec.x = vec.x + x;
		return vec;
	}

	/// <summary>
	/// Fills the shield slider and the armor-time ring as clamped ratios, with labels rounded up. A
	/// shield of 30 out of 120 reads 0.25 and "30"; 4.2 s out of 10 fills 0.42 and shows "5". The
	/// decrease effect is then moved 10 units left of the shield bar's edge.
	/// </summary>
	private void UpdateSuperArmorGauge(Character target) {
		if (MonoSingleton<GameManager>.instance.isNewReplayPlaying) {
			var newReplayMode = (NewReplayMode) MonoSingleton<GameManager>.instance.curGameMode;
			NewReplayMegaPunchBuff megaPunchBuff = newReplayMode.GetMegaPunchBuff(target);
			if (!megaPunchBuff.isSuperArmor) {
				return;
			}

			BoxerUiSet ui = GetUiSet(target);
			if (ui == null) {
				return;
			}

			float shieldLeftValue = Mathf.Clamp01(megaPunchBuff.shieldLeftValue / megaPunchBuff.shieldValue);
			ui.sliderSP.value = shieldLeftValue;
			ui.spLabel.text = string.Format("{0}", Mathf.CeilToInt(megaPunchBuff.shieldLeftValue));

			float shieldGaugeAmount = Mathf.Clamp01(megaPunchBuff.superArmorLeftTime / megaPunchBuff.superArmorTime);
			ui.shieldCountGauge.fillAmount = shieldGaugeAmount;
			ui.shieldCountLabel.text = string.Format("{0}", Mathf.CeilToInt(megaPunchBuff.superArmorLeftTime));
			
			verts = ui.sliderSP.foregroundWidget.GetRtpVerts();
			if (verts.size > 0) {
				ui.superArmorDecreaseFX.transform.localPosition = Adjustment_vectorX(GetPosMid(verts[2], verts[3]), -10f);
			}
		}
		else if (target.isSuperArmor && target.superArmorTime > 0f && target.shieldValue > 0f) {
			BoxerUiSet ui = GetUiSet(target);
			if (ui == null) {
				return;
			}

			float shieldLeftValue = Mathf.Clamp01(target.shieldLeftValue / target.shieldValue);
			ui.sliderSP.value = shieldLeftValue;
			ui.spLabel.text = string.Format("{0}", Mathf.CeilToInt(target.shieldLeftValue));

			float shieldGaugeAmount = Mathf.Clamp01(target.superArmorLeftTime / target.superArmorTime);
			ui.shieldCountGauge.fillAmount = shieldGaugeAmount;
			ui.shieldCountLabel.text = string.Format("{0}", Mathf.CeilToInt(target.superArmorLeftTime));

			verts = ui.sliderSP.foregroundWidget.GetRtpVerts();
			if (verts.size > 0) {
				ui.superArmorDecreaseFX.transform.localPosition = Adjustment_vectorX(GetPosMid(verts[2], verts[3]), -10f);
			}
		}
	}

	#endregion

	/// <summary>
	/// Only the classic replay and new-replay modes write the speed text. The x1 and x2 markers
	/// light only when the speed is exactly 1 or exactly 2.
	/// </summary>
	private void UpdateGameSpeedLabel() {
		if (_gameSpeedLabel == null || _gameSpeedTitle == null) {
			return;
		}

		if (MonoSingleton<GameManager>.instance.CheckGameMode(GameType.ReplayFightMode)) {
			var key = "Scene_Replay_Button_ReplaySpeed_SpeedGuide";
			float currSpeed = MonoSingleton<ReplayManager>.instance.GetShowSpeed();
			_gameSpeedLabel.text = StringTable.Instance.Format(key, currSpeed);
			_gameSpeedTitle.text = StringTable.Instance.GetItem("Scene_Replay_Button_ReplaySpeed");

			_speedx1.SetActive(currSpeed == 1f ? true : false);
			_speedx2.SetActive(currSpeed == 2f ? true : false);
		} else if (MonoSingleton<GameManager>.instance.CheckGameMode(GameType.NewReplayMode)) {
			var key = "Scene_Replay_Button_ReplaySpeed_SpeedGuide";
			float currSpeed = NewReplayManager.instance.GetShowSpeed();
			_gameSpeedLabel.text = StringTable.Instance.Format(key, currSpeed);
			_gameSpeedTitle.text = StringTable.Instance.GetItem("Scene_Replay_Button_ReplaySpeed");

			_speedx1.SetActive(currSpeed == 1f ? true : false);
			_speedx2.SetActive(currSpeed == 2f ? true : false);
		}
	}

	/// <summary>
	/// Checks the player's and the enemy's low-HP warnings in turn.
	/// </summary>
	void CheckLowHpWarning() {
		CheckHPWarning(GameManager.player, GameManager.player.lowHP);
		CheckHPWarning(GameManager.enemy, GameManager.enemy.lowHP);
	}

	/// <summary>
	/// In a replay match the backdrop stays hidden whatever is asked.
	/// </summary>
	void SetSystemMessageBack(bool bShow) {
		if (MonoSingleton<GameManager>.instance.isReplayMatch) {
			_SystemMessageBack.SetActive(false);
			return;
		}

		_SystemMessageBack.SetActive(bShow);
	}

	/// <summary>
	/// Replay matches only. The drink icon shows for a replayed clan exhibition and the money icon
	/// for any other mode. The pivot anchors left for the player's side and right for the enemy's.
	/// </summary>
	public void ShowToolTip(bool isPlayer) {
		if (_roundToolTip == null || !MonoSingleton<GameManager>.instance.isReplayMatch) {
			return;
		}

		bool isClan = (MonoSingleton<ReplayManager>.instance.PreGameType == GameType.ClanExhibitionMode ? true : false);

		_tooltipDrinkSprite.cachedGameObject.SetActive(isClan == true ? true : false);
		_tooltipMoneySprite.cachedGameObject.SetActive(isClan == true ? false : true);
		
		UIWidget.Pivot pivot = isPlayer ? UIWidget.Pivot.Left : UIWidget.Pivot.Right;
		_roundToolTip.GetComponent<UIWidget>().pivot = pivot;

		_roundToolTip.SetActive(true);

		if (_roundToolTip.GetComponent<Animation>() != null) {
			_roundToolTip.GetComponent<Animation>().Play();
		}
	}

	public void HideToolTip() {
		if (_roundToolTip == null) {
			return;
		}

		_roundToolTip.SetActive(false);
	}

	/// <summary>
	/// Enables or disables the game speed button.
	/// </summary>
	public void ReplayButtonEnable(bool enable) {
		if (_gameSpeedButton != null) {
			_gameSpeedButton.isEnabled = enable;
		}
	}

	#region Game Event

	/// <summary>
	/// Raises that side's recovery effect timer to at least 0.5 seconds; a longer timer already
	/// running is kept.
	/// </summary>
	public void OnBoxerRecovery(Character target) {
		if(GameManager.IsPlayer(target) && _playerRecoveryFX < 0.5f)
			_playerRecoveryFX = 0.5f;

		if(!GameManager.IsPlayer(target) && _enemyRecoveryFX < 0.5f)
			_enemyRecoveryFX = 0.5f;
	}

	public void OnBoxerDamage(Character target) {
	}

	/// <summary>
	/// Hides the round buttons when the round ends.
	/// </summary>
	public void OnRoundEnd() {
		isShowRoundButtons = false;
	}

	/// <summary>
	/// Refreshes the 1-based round label without the rest of RefreshNewRound.
	/// </summary>
	public void UpdateRoundText() {
		currentRoundNumber = MonoSingleton<GameManager>.instance.currentRoundCount + 1;
	}

	/// <summary>
	/// Hides the round buttons, timer and auto-mode control, and turns off both recovery effects
	/// while the break lasts.
	/// </summary>
	public void OnBreakTimeStart() {
		ShowBreakTimeObject();

		isShowRoundButtons = false;
		showRoundTime = false;
		showAutoMode = false;

		OnActivateRecovery(GameManager.player, false);
		OnActivateRecovery(GameManager.enemy, false);
	}

	/// <summary>
	/// Brings back only the round buttons; the timer returns with RefreshNewRound.
	/// </summary>
	public void OnBreakTimeEnd() {
		HideBreakTimeObject();

		isShowRoundButtons = true;
	}

	/// <summary>
	/// Player only: the recovery prompt shows when the player is groggy and the groggy state allows
	/// recovery.
	/// </summary>
	public void OnGroggy(Character target) {
		if (!GameManager.IsPlayer(target)) {
			return;
		}

		bool recoverable = target.isGroggy && target.groggyRecoverable;
		SetRecoveryUI(recoverable, false);
	}

	public void OnGroggyEnd(Character target) {
		if (!GameManager.IsPlayer(target)) {
			return;
		}

		SetRecoveryUI(false, false);
	}

	/// <summary>
	/// Clinch uses the clinch-specific prompt text in SetRecoveryUI.
	/// </summary>
	public void OnClinch() {
		SetRecoveryUI(true, true);
	}

	public void OnClinchEnd() {
		SetRecoveryUI(false, true);
	}

	/// <summary>
	/// Writes the down-recovery progress into the guide message using the string table's format
	/// entry.
	/// </summary>
	private void OnDownRecoveryPointChange(int percent) {
		if (_guideMessageLabel != null) {
			_guideMessageLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("InGameRound_FeedbackGuide_DownRecoverState", percent);
		}
	}
	
	/// <summary>
	/// Opens the down UI and guide message, starting the shown progress at 0.
	/// </summary>
	private void OnPlayerDownRecoveryStart() {
		SetDownUI(true);
		showGuideMessage = true;
		OnDownRecoveryPointChange(0);
	}
	
	/// <summary>
	/// Closes the down UI and hides the guide message.
	/// </summary>
	private void OnPlayerDownRecoveryFinish() {
		SetDownUI(false);
		showGuideMessage = false;
	}
	#endregion
}
