/*
 * Shows the post-match result screen. HandleContext stores trophy, star, gold and reward data from
 * the incoming Intent. OnEnter then builds the grade table, works out the tier change and grade,
 * and sets up the reward widgets for the match type. It finishes by starting the StartPresentation
 * coroutine, which reveals the grade, match info and experience in timed steps. Every step reads
 * the shared duration field, and Update sets it to zero on a key press to hurry the remaining
 * steps. The coroutine waits on presentationPause while level-up or bonus popups are open, and
 * their callbacks clear it. OnExit drops the match data and resets opponent and mission state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TelteRex;
using Evdebex.Rewards;
using Evdebex.StringTable;
using Evdebex.Achievement;
using Evdebex.Xml;
using Evdebex.Box;
using Evdebex.MatchRound;
using Evdebex.Level;
using Champion;
using Champion.SceneManagement;
using Champion.UI;
using Champion.Advertisement;

/// <summary>
/// IBackable lets the back key act as the confirm button, but only after OnNextButtonShow has set
/// canBack and while no popup is open.
/// </summary>
public class UIMatchResult : UIPanelActivity, IBackable {

	[SerializeField]
	protected float globalDuration = 0.5f;

	[SerializeField]
	public UISprite gradeSprite;

	[SerializeField]
	protected UISlider expSlider;
	[SerializeField]
	protected UILabel expDeltaPoint;

	// Sprite
    [SerializeField] protected GameObject spritePlayerWin;
    [SerializeField] protected GameObject spritePlayerLose;
    [SerializeField] protected GameObject spriteEnemyWin;
    [SerializeField] protected GameObject spriteEnemyLose;

	/// <summary>
	/// 유저 썸네일 이미지.
	/// </summary>
	[SerializeField]
	protected UITexture playerThumbnail;
	/// <summary>
	/// 오포넌트 썸네일 이미지.
	/// </summary>
	[SerializeField]
	protected UITexture enemyThumbnail;
    /// <summary>
    /// 국기 이미지
    /// </summary>
    [SerializeField] protected UISprite playerFlag;
    [SerializeField] protected UISprite enemyFlag;

	[SerializeField]
	private UILabelHelper userLv;

	[SerializeField]
	private UILabelHelper userOverLv;

	[SerializeField]
	private UITexture lvMark;

	// UI Objects
    [SerializeField] protected GameObject infoObj;
	[SerializeField] protected GameObject expObjects;
    [SerializeField] protected UIKnockoutHPRecovery hpRecovery;

    // [Reward Object]
    [Header("[Reward Object]")]
    [SerializeField] protected UILabel winningPoint;
    [SerializeField] protected GameObject winningPointObject;
	[SerializeField] protected GameObject boxObject;
    [SerializeField] protected UITexture rewardTierBox;
	[SerializeField] protected UILabel _labelTierGrade;
    [SerializeField] protected GameObject rewardGold;
	[SerializeField] protected GameObject starObject;
	[SerializeField] protected UILabel starLabel;
	[SerializeField] protected UILabel pGold_Label;
	[SerializeField] protected GameObject knockoutObject;
	[SerializeField] protected UILabel knockoutLabel;

	[SerializeField] protected GameObject missionRewardObject;
	[SerializeField] protected UITexture missionRewardTexture;	
    [SerializeField] protected UILabel missionRewardLabel;

    [SerializeField] protected GameObject rewardObject;
	[SerializeField] protected GameObject commonRewardObject;
    [SerializeField] protected UIArcadeRewardContainer commonRewards;
	[SerializeField] protected List<UICommonRewardIcon> listReward;

	// [Notify Object]
	[Header("[Notify Object]")]
	[SerializeField]
	private UIResultNotify notify;

	[SerializeField]
	private UIResultNotify arcadeNotify;

    [Space(20)]
    [SerializeField] protected UIImageButton NextButton;
    [SerializeField] protected UILabel endTimeLabel;

	[SerializeField] protected UIScoringNaturalNumber scoringExp;
	[SerializeField] protected UIGrid grid;
	[SerializeField] protected UIGrid arcadeGrid;

	/// <summary>
	/// Wait time for each presentation step and each experience scoring run. Update sets it to 0 on
	/// a key press, and OnLevelUpOKClick restores it from cachedDuration.
	/// </summary>
	protected float duration;

    /// <summary>
    /// Presentation Coroutine variable.
    /// </summary>
	protected Coroutine resentationCoroutine;
	/// <summary>
	/// StartPresentation loops frame by frame while this is true. The level-up and bonus popups set
	/// it, and their OK callbacks clear it.
	/// </summary>
	protected bool presentationPause;
	
	/// <summary>
	/// Holds duration as it was just before the level-up popup, so OnLevelUpOKClick can put it back
	/// after the popup closes.
	/// </summary>
	protected float cachedDuration;

	protected MatchResult matchResult;

	[Header("Animation")]
	[SerializeField]
	private List<string> animWinPC;
	[SerializeField]
	private List<string> animWinNPC;
	[SerializeField]
	private List<string> animLosePC;
	[SerializeField]
	private List<string> animLoseNPC;

	/// <summary>
	/// Tier key after the match minus tier key before it. For example, box tiers 3 and 2 give 1,
	/// which is one tier up. If either lookup in ApplyMatchResultData fails, the previous value
	/// stays.
	/// </summary>
	private int changeRewardCase;
	private int trophy;
	private long gold;
	private int rewardStar;
	private List<RewardItem> rewards;
	private MatchResultGrade _matchResultGrade;
	private MatchResultGradeData[] _recordRankTable;
	/// <summary>
	/// Filled in OnEnter, so it is null until the first entry.
	/// </summary>
	public MatchResultGradeData[] RankTable { 
		get { return _recordRankTable; }
	}

    private bool _isRevengeMatchResult;

    /// <summary>
    /// Static round number. GetMatchGradeText reads it to build the "{n}r" prefix of the result
    /// text key for results that are not TKO.
    /// </summary>
    public static int savedCurrentRound;

    /// <summary>
    /// The bonus tween time is delta divided by this speed, capped by the maximum below. For
    /// example, delta 5 / 0.1 = 50 seconds, which is clamped to 2.0.
    /// </summary>
    [SerializeField] private float bonusScoringSpeed = 0.1f;
    [SerializeField] private float bonusScoringDurationMax = 2.0f;

	/// <summary>
	/// The bits combine independently. For example, a TKO win is IsWin | IsTKO = 5.
	/// GetMatchGradeText turns the combination into a text key.
	/// </summary>
	[System.Flags]
	private enum MatchResultType
	{
		None = 0,
		IsWin = 1 << 0,
		IsSurrender = 1 << 1,
		IsTKO = 1 << 2
	}

	public float actionDuration = 0.3f;
    /// <summary>
    /// When true, the winning-bonus popup is never shown and the presentation pause is released at
    /// once.
    /// </summary>
    public bool MatchRewardPopupSkip = true;

	[Header("Advertisement")]
	[SerializeField]
	private UICustomButton buttonAd;
	[SerializeField]
	private string adEffectName;
	[SerializeField]
	private GameObject adEffectTarget;
	[SerializeField]
	private string scoringAudioName;
	private EffectObject effect;
	private bool canBack;
	/// <summary>
	/// Mission reward currently shown. MissionUI sets it, and UpdateMissionBonus raises it before
	/// its tween ends so the complete handler can write the final number.
	/// </summary>
	private int missionRewardValue;

    /// <summary>
    /// Knockout results store only rewards and the star change, so trophy, gold and matchResult
    /// keep whatever they held before. The fields set here are read in OnEnter, so the context has
    /// to be handled first.
    /// </summary>
    public override void HandleContext( Intent it )
    {
        GameType gameType = it.GetValue<GameType>( "_prevGameMode" );
        if( gameType == GameType.KnockoutFightMode )
        {
            // 넉다운대전
            HandleKnockoutMatchContext( it );
            return;
        }
        
        // Kept for choosing the regen popup scene type later in the presentation.
        _isRevengeMatchResult = ( gameType == GameType.RevengeFightMode );

        trophy = it.GetValue<int>( "trophy" );
        
        matchResult = it["SetMatchResultData"] as MatchResult;
		
        gold = it.GetValue<long>( "plunGold" );

        rewardStar = it.GetValue<int>( "changedLeaderScore" );

        var rewardItems = it["rewards"] as List<GameItemReward>;
        // rewards is replaced only when the stored object really is a List<GameItemReward>.
        // Otherwise the earlier list stays.
        if( rewardItems != null )
        {
            rewards = rewardItems.Cast<RewardItem>().ToList();
        }
    }

    /// <summary>
    /// The `as` cast yields null if the stored object is not a List&lt;RewardItem&gt;. Rewards then
    /// passes that null to commonRewards.
    /// </summary>
    void HandleKnockoutMatchContext ( Intent it )
    {
        rewards = it["rewards"] as List<RewardItem>;
        rewardStar = it.GetValue<int>( "changedLeaderScore" );
    }

	/// <summary>
	/// The order of calls matters. ApplyMatchResultData computes _matchResultGrade, which ResultUI
	/// reads for the grade sprite, arcade rewards and winning points. canBack stays false until
	/// OnNextButtonShow runs.
	/// </summary>
	public override void OnEnter()
    {
		base.OnEnter();

		duration = globalDuration;

		presentationPause = false;

		// The table holds one entry fewer than EnumCount reports. Each index is used directly as
		// the table key, so an enum count of 5 fetches items 0 to 3.
		_recordRankTable = new MatchResultGradeData[EnumUtil<MatchResultGrade>.Instance.EnumCount - 1];
		for(int i = 0; i < _recordRankTable.Length; ++i)
		{
			_recordRankTable[i] = MatchResultGradeTable.Instance.GetItem(i);
		}

		ApplyMatchResultData();
		
		ResultUI();
		
		ApplyAnimation();

		InitAd();

		if (scoringExp != null)
		{
			scoringExp.formatFunc = OnScoringExp;
		}

		this.canBack = false;
	}

	/// <summary>
	/// The ad button is visible only when an ad is ready. The show action is logged and curAdName
	/// is set only in that case.
	/// </summary>
	private void InitAd()
	{
		if (buttonAd == null)
			return;

		bool is_ready = SuperrichMissionManager.instance.IsAdReady();
		buttonAd.gameObject.SetActive(is_ready);

		if (is_ready)
		{
			LogManager.instance.UserAction(LogBase.ActionName.ADMOB_FUNCTION_SHOW, "MissionBonus");
			AdManager.instance.curAdName = "MissionBonus";
		}

	}
    /// <summary>
    /// Clears the cached match data and coroutine handle, then removes any ad effect before the
    /// base class exits.
    /// </summary>
    public override void OnExit()
    { 
		matchResult = null;
		resentationCoroutine = null;

        GameManager.instance.ResetOpponentData();

		SuperrichMissionManager.instance.ResetMission();

		DestroyAdEffect();
		base.OnExit();
    }

	/// <summary>
	/// Only exact 1, 2 and 3 get "st", "nd" and "rd". Every other rank, including 21 or 22, gets
	/// "th".
	/// </summary>
	string getRankSurfix(int rank)
	{
		switch (rank)
		{
			case 1: return "st";
			case 2: return "nd";
			case 3: return "rd";
			default: return "th";
		}
	}

	public override void Refresh()
	{
	}

    /// <summary>
    /// The trophy count before the match is taken as trophy - rewardStar. For example, trophy 120
    /// with rewardStar 20 compares the box at 100 against the box at 120.
    /// </summary>
    protected void ApplyMatchResultData()
    {
        var curBox = TierTable.Instance.GetBoxData( trophy, 0 );
        var beforeBox = TierTable.Instance.GetBoxData( trophy - rewardStar, 0 );
        if( curBox != null && beforeBox != null )
        {
            changeRewardCase = curBox.TierKey - beforeBox.TierKey;
        }

		_matchResultGrade = GameLogicFunc.GetMatchResultGrade();
	}

	/// <summary>
	/// Exactly one of the two characters gets a win animation list, picked by isPlayerWin.
	/// </summary>
	private void ApplyAnimation()
	{
		GameManager.player.Idle(GameManager.instance.isPlayerWin ? animWinPC : animLosePC);
		GameManager.enemy.Idle(!GameManager.instance.isPlayerWin ? animWinNPC : animLoseNPC);
	}

	/// <summary>
	/// SetActiveUI(false) first hides every reward widget, then each match type turns back on only
	/// what it uses. Types not listed, such as replays, set no player image here. All types still
	/// get the grade, the opponent image and flag, and grid repositioning.
	/// </summary>
	private void ResultUI()
	{
		SetActiveUI( false );
		switch (GameManager.instance.matchType)
		{
		case MatchType.ARCADE:
			ArcadeRewards();
			ExpUI();
			ArcadeNotify();
			commonRewardObject.SetActive( true );
			SetThumbnailImage(true, PCDataManager.instance.ThumbnailUrl);
            SetFlagImage(true, PCDataManager.instance.Country);
            break;
        case MatchType.LEAGUE:
			MissionUI();
			GoldUI();
			StarUI();
			TimeBoxUI();
			WinningPointUI();
			ExpUI();
			rewardObject.SetActive( true );
			SetThumbnailImage(true, PCDataManager.instance.ThumbnailUrl);
            SetFlagImage(true, PCDataManager.instance.Country);
            break;
		case MatchType.FRIENDLY:
            StarUI();
			WinningPointUI();
			ExpUI();
            rewardObject.SetActive( true );
            SetThumbnailImage(true, PCDataManager.instance.ThumbnailUrl);
            SetFlagImage(true, PCDataManager.instance.Country);
            break;
        case MatchType.LADDER_GUILD:
			Rewards();
			commonRewardObject.SetActive( true );
            SetThumbnailImage(true, PCDataManager.instance.ThumbnailUrl);
            SetFlagImage(true, PCDataManager.instance.Country);
            break;
        case MatchType.PHOTO_MATCH:
			if(PhotoMatchManager.instance.isPlayerUseMyCharacter)
			{
				SetThumbnailImage(true, PCDataManager.instance.ThumbnailUrl);
            	SetFlagImage(true, PCDataManager.instance.Country);
			}
			else
			{
				// When the photo match uses a character that is not the player's own, the player's
				// image and flag are given empty values.
				SetThumbnailImage(true, string.Empty);
            	SetFlagImage(true, string.Empty);
			}
            break;
        case MatchType.REBIRTH_FIGHT_MODE:
			StarUI();
			ExpUI();
			rewardObject.SetActive( true );
            SetThumbnailImage(true, PCDataManager.instance.ThumbnailUrl);
            SetFlagImage(true, PCDataManager.instance.Country);
            break;
		case MatchType.KNOCKOUT:
			KnockoutUI();
			Rewards();
			rewardObject.SetActive( true );
			commonRewardObject.SetActive( true );
            SetThumbnailImage(true, PCDataManager.instance.ThumbnailUrl);
            SetFlagImage(true, PCDataManager.instance.Country);
			break;
		default :
			break;
		}

		// The coroutine is started by name, and its handle is kept for Update.
		resentationCoroutine = StartCoroutine("StartPresentation");

		gradeSprite.SetMatchResultGrade(_matchResultGrade);
		
		SetThumbnailImage(false, GetOpponentProfileImage());
        SetFlagImage(false, GetOpponentCountry());

		// Repositioning after the widgets have been toggled makes the grids lay out only the
		// visible children.
		arcadeGrid.Reposition();
		grid.Reposition();
	}

	/// <summary>
	/// Goes down from MATCH_WIN_CONSECUTIVE_8 to the achievement type mapped from the grade,
	/// inclusive, so it relies on the enum's numeric order. It gathers the reward packages of every
	/// achievement in that range that can complete. The local list hides the rewards field.
	/// </summary>
	private void ArcadeRewards()
	{
		var npcData = Npc.instance.selected;

		AchievementType type = ArcadeRewardData.GetAchievementTypeFromResultGrade(_matchResultGrade);

		List<RewardItem> rewards = new List<RewardItem>();

		for (AchievementType i = AchievementType.MATCH_WIN_CONSECUTIVE_8; i >= type; i--)
		{
			var achievementData = ArcadeRewardData.GetAchievementData(npcData.npcID, (int)i);
			if (achievementData == null)
				continue;

			var achievement = AchievementManager.instance.GetAutoReceiveAchievement(achievementData.AchievementID);
			if (achievement == null || !achievement.canComplete)
				continue;

			var rewardList = ArcadeRewardData.GetRewardPackageData(npcData.npcID, (int)i);
			// A missing package for a matched achievement ends the method here, so nothing is
			// passed to commonRewards.
			if (rewardList == null)
				return;

			rewards.AddRange(rewardList);
		}

		if (commonRewards != null)
		{
			commonRewards.Set(rewards);
            commonRewards.Play();
		}


	}

	/// <summary>
	/// Shows the list stored by HandleContext, which may be null.
	/// </summary>
	private void Rewards() 
	{
        if( commonRewards != null )
        {
            commonRewards.Set( rewards );
            commonRewards.Play();
        }
	}

	/// <summary>
	/// With no matchResult, it shows the current level and experience against the current level's
	/// row and returns without setting expDeltaPoint. With a level-up result, it shows the previous
	/// level and experience against the next level's requirement. StartPresentation later animates
	/// from there.
	/// </summary>
	private void ExpUI()
	{
        // 경험치 프레젠테이션을 위해서 이벤트때문에 이렇게 함
        if( matchResult == null )
        {
            int level = PCDataManager.instance.level;
            UpdateLevelLabel( level );
            var levelData = Constants.instance.LevelTable[level];
            if( levelData != null )
            {
                scoringExp.Init( PCDataManager.instance.experience, 0, levelData.requireExp );
                scoringExp.Play( PCDataManager.instance.experience, duration );
            }
            return;
        }
        else
        {
            if( matchResult.LEVELUP_RESULT != null )
            {
                UpdateLevelLabel( matchResult.LEVELUP_RESULT.PREV_LEVEL );

                int level = matchResult.LEVELUP_RESULT.PREV_LEVEL;
                long exp = matchResult.LEVELUP_RESULT.PREV_CEXP;
                long max = 1;
                
                // If the next level has no row, the bar is set to 1/1, which shows as full.
                var levelData = Constants.instance.LevelTable[(short)(level+1)];
                if( levelData != null )
                {
                	max = levelData.requireExp;
                }
                // 예외처리
                else
                {
                    exp = 1;
                    max = 1;
                }
                
                if(scoringExp != null)
                {
                    scoringExp.Init( exp, 0, max );

					// The child label is blanked after Init so that no percentage text shows
					// before scoring plays.
					if (scoringExp.GetComponentInChildren<UILabel>() != null)
					{
						scoringExp.GetComponentInChildren<UILabel>().text = string.Empty;
					}
                }
                else
                {
                    // This is the fallback when there is no scoring widget. For example, exp 150
                    // with max 600 sets the slider to 0.25.
                    expSlider.value = Mathf.Clamp01( (float)exp / max );
                }
            }
        }
        // This line is reached only when matchResult is non-null, because the null branch returns
        // earlier.
        expDeltaPoint.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_MatchResult_TakeExpValue", matchResult.ACQUIRE_EXP.ToString());
	}

	/// <summary>
	/// Zero or negative gold hides both the gold icon and its label.
	/// </summary>
	private void GoldUI()
	{
		if (gold > 0)
		{
			pGold_Label.text = gold.ToString();
		}
		else
		{
            rewardGold.SetActive( false );
			pGold_Label.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// A change of zero or less hides the star widget and shows the value in the notify instead.
	/// For example, -3 shows "-3" with the reward_star image.
	/// </summary>
	private void StarUI()
	{
		if (rewardStar <= 0)
		{
			starObject.gameObject.SetActive(false);
			notify.SetUI(true, rewardStar.ToString(), "reward_star");
		}
		else
		{
			starLabel.text = rewardStar.ToString();
			starObject.gameObject.SetActive(true);
			notify.SetUI(false, string.Empty, string.Empty);
		}
	}

	/// <summary>
	/// The knockout widget is moved under commonRewardObject and shown only for a positive value.
	/// Otherwise it goes back under rewardObject, hidden.
	/// </summary>
	private void KnockoutUI()
	{
		if (rewardStar <= 0)
		{
			knockoutObject.transform.SetParent(rewardObject.transform);
			knockoutObject.gameObject.SetActive(false);
		}
		else
		{
			knockoutObject.transform.SetParent(commonRewardObject.transform);
			knockoutLabel.text = rewardStar.ToString();
			knockoutObject.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// The reward is shown only while the mission is active and has succeeded. Its value also seeds
	/// missionRewardValue for later ad bonuses.
	/// </summary>
	private void MissionUI()
	{
		if (missionRewardObject == null)
			return;

		if (SuperrichMissionManager.instance.isMissionActive
            && SuperrichMissionManager.instance.IsSuccess())
		{
            var value = SuperrichMissionManager.instance.GetReward();
			missionRewardObject.SetActive(true);
            missionRewardValue = value.VALUE;
			missionRewardLabel.text = value.VALUE.ToString();
			missionRewardTexture.Set(value);
		}
		else
		{
			missionRewardObject.SetActive(false);
		}
	}

	/// <summary>
	/// A positive result box ID shows that box's image and tier text. Otherwise both the box and
	/// the gold widget are hidden.
	/// </summary>
	private void TimeBoxUI()
	{
        // 예외처리.
		int tierId = TimeBoxService.resultTimeBoxID;
		if (tierId > 0)
		{
            var tierData = BoxTable.Instance.GetBoxData( tierId );

			boxObject.SetActive(true);
            rewardTierBox.SetTexture( tierData.BoxImage );
			_labelTierGrade.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( tierData.BoxTier );
		}
		else
		{
			boxObject.SetActive(false);
            rewardGold.SetActive( false );
		}
	}

	/// <summary>
	/// Points are shown only for a win, when the points before the match were below
	/// REWARD_POINT_MAX and stamina is above zero. The amount comes from the match grade.
	/// </summary>
	private void WinningPointUI()
	{
        long curStamina = PCDataManager.instance.CurrentStamina;
        int beforeWinningPoint = TimeBoxService.beforeWinningPoint;

		if ( GameManager.instance.isPlayerWin
            && beforeWinningPoint != UIWinningReward.REWARD_POINT_MAX && curStamina > 0 )
        {
            int point = Constants.instance.GetMatchResultGradeValue( _matchResultGrade );

            winningPointObject.SetActive( true );
            winningPoint.text = point.ToString();
        }
        else
        {
            winningPointObject.SetActive( false );
        }
    }

	/// <summary>
	/// The arcade notice appears only when nobody went down during the match.
	/// </summary>
	private void ArcadeNotify()
	{
		if (!GameManager.instance.isSomeoneDown)
		{
            arcadeNotify.SetUI(true, 
                               BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_AracdeMatchResult_NotAllowTkoWin"), 
                               string.Empty);
		}
	}

	/// <summary>
	/// Both notify widgets are cleared whatever visible is. The knockout widget is also reparented
	/// here, so KnockoutUI starts from a known parent.
	/// </summary>
	private void SetActiveUI(bool visible)
	{
		notify.SetUI(false, string.Empty, string.Empty);
		arcadeNotify.SetUI(false, string.Empty, string.Empty);
		rewardGold.SetActive( visible );
		starObject.SetActive( visible );
		knockoutObject.SetActive( visible );

		if (visible)
		{
			knockoutObject.transform.SetParent(commonRewardObject.transform);
		}
		else
		{
			knockoutObject.transform.SetParent(rewardObject.transform);
		}

		winningPointObject.SetActive( visible );
        boxObject.SetActive( visible );

        hpRecovery.gameObject.SetActive( visible );
        
        if( missionRewardObject != null )
            missionRewardObject.SetActive( visible );
        
        rewardObject.SetActive( visible );
        commonRewardObject.SetActive( visible );
    }

	/// <summary>
	/// player chooses between the player and opponent texture. If that texture is not assigned, the
	/// call does nothing.
	/// </summary>
	private void SetThumbnailImage(bool player, string url)
	{
		UITexture thumbTexture = player ? playerThumbnail : enemyThumbnail;
		if (thumbTexture == null)
			return;

		MarlboroExtension.SetThumbnailImage(this, thumbTexture, url);
	}

	/// <summary>
	/// 국기 이미지 
	/// </summary>
	/// <param name="player"></param>
	/// <param name="country"></param>
	private void SetFlagImage(bool player, string country)
	{
		UISprite flagTexture = player ? playerFlag : enemyFlag;
		if (flagTexture == null)
			return;

		flagTexture.SetFlagImage(country);
	}

	/// <summary>
	/// Checked in order: replay profile, knockout NPC, photo match (empty), then search data.
	/// Unlike the country lookup, there is no fallback to the selected NPC.
	/// </summary>
	private string GetOpponentProfileImage()
	{
		if (GameManager.instance.matchType == MatchType.REPLAY_MATCH)
			return NewReplayManager.instance.enemyProfile.ProfileImgUrl;

		//넉다운대전
		if (GameManager.instance.matchType == MatchType.KNOCKOUT)
			return KnockoutManager.instance.pickedNpcData.ProfileImgUrl;

		//포토매치
		if (GameManager.instance.matchType == MatchType.PHOTO_MATCH)
			return string.Empty;

		if (GameManager.instance.searchedData != null)
		    return GameManager.instance.searchedData.Thumbnail_Url;

		return string.Empty;
	}

    /// <summary>
    /// Same order as the profile image, with the selected NPC's country as one more fallback before
    /// the empty string.
    /// </summary>
    string GetOpponentCountry()
    {
		if (GameManager.instance.matchType == MatchType.REPLAY_MATCH)
			return NewReplayManager.instance.enemyProfile.Country;

		//넉다운대전
		if (GameManager.instance.matchType == MatchType.KNOCKOUT)
			return KnockoutManager.instance.pickedNpcData.Country;

		//포토매치
		if (GameManager.instance.matchType == MatchType.PHOTO_MATCH)
			return string.Empty;

		if (GameManager.instance.searchedData != null)
			return GameManager.instance.searchedData.Country;

		if (Npc.instance.selected != null)
			return Npc.instance.selected.Country;
					    
		return string.Empty;
    }
	/// <summary>
	/// Levels up to 100 show the number directly. Higher levels show a "Level{n}" mark plus the
	/// remainder. For example, 250 gives Level2 and 50, 201 gives Level2 and 1, and 300 gives
	/// Level2 and 100. So 201 to 300 share one mark.
	/// </summary>
	private void UpdateLevelLabel(int level)
	{
		const int GAUGE_MAX = 100;

		int gaugeLevel = level;

		userOverLv.gameObject.SetActive(false);
		if (gaugeLevel <= GAUGE_MAX)
		{
			userLv.DoRefresh(gaugeLevel);
			lvMark.gameObject.SetActive(false);
		}
		else
		{
			userOverLv.gameObject.SetActive(true);
			userLv.DoRefresh(string.Empty);
			lvMark.gameObject.SetActive(true);

			string imageName = string.Empty;
			int resultValue = gaugeLevel % GAUGE_MAX;
			if (resultValue == 1)
			{
				imageName = string.Format("Level{0}", gaugeLevel / GAUGE_MAX);
				userOverLv.DoRefresh(resultValue);
			}
			else if (resultValue == 0)
			{
				imageName = string.Format("Level{0}", (gaugeLevel / GAUGE_MAX) - 1);
				userOverLv.DoRefresh(GAUGE_MAX);
			}
			else
			{
				imageName = string.Format("Level{0}", gaugeLevel / GAUGE_MAX);
				userOverLv.DoRefresh(resultValue);
			}
			//lvMark
			lvMark.SetTexture(imageName);
		}
	}

	/// <summary>
	/// Any key while the presentation handle is set drops duration to 0. Waits and scoring runs
	/// that start after this use the shortened time.
	/// </summary>
	void Update()
	{
		if (resentationCoroutine != null && Input.anyKeyDown)
		{
			duration = 0.0f;
		}
	}

	/// <summary>
	/// Shows cur over max as a percentage with two decimals. For example, 150 of 600 gives
	/// "25.00%".
	/// </summary>
	protected string OnScoringExp(long cur, long min, long max)
	{
		string percentage = string.Format("{0:F2}%", cur / (float)max * 100);
		return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_MatchResult_TakeExpPercentage", percentage);
	}

    /// <summary>
    /// In a photo match with a screenshot, the next button is hidden and the share popup's ON_NEXT
    /// advances the game mode. Otherwise the mode advances at once.
    /// </summary>
    void OnConfirmationClick()
    {
        if(GameManager.instance.matchType == MatchType.PHOTO_MATCH && ScreenShotManager.instance.GetShotImg() != null)
        {
            NextButton.gameObject.SetActive(false);
            Intent it = new Intent();
            it.AddIntentData("ON_NEXT", new UIPopupActivity.OnClickAction(() => {
                GameManager.instance.curGameMode.Next();}));
            UIPopupUtil.ShowPopup("PhotoMatchSharePopup", it);
        }
        else
        {
            GameManager.instance.curGameMode.Next();
        }
    }
    
	/// <summary>
	/// Reveals the result in stages: grade, info, experience, HP recovery and popups, then the next
	/// button. It stops at presentationPause while popups are open.
	/// </summary>
	private IEnumerator StartPresentation()
    {
		gradeSprite.cachedGameObject.SetActive(false);

		NextButton.gameObject.SetActive(false);
		infoObj.SetActive( false );

		expObjects.SetActive(false);

		PlayTextEffect(GameManager.instance.isPlayerWin);

        // This fixed delay is not affected by duration, so skipping does not shorten it.
        yield return YieldInstructionCache.WaitForSeconds( 0.6f );

		int minute = (int)(GameTime.totalRoundTime / Constants.instance.roundTime);
		int second = (int)GameTime.totalRoundTime - (minute * (int)Constants.instance.roundTime);

		GameResultAttribute gameResultAttr = null;
		if (GameManager.instance.isPlayerWin)
		{
			gameResultAttr = GameManager.enemy.gameResultAttribute;
		}
		else
		{
			gameResultAttr = GameManager.player.gameResultAttribute;
        }
        
		if (endTimeLabel != null)
		{
			endTimeLabel.text = GetMatchGradeText();
		}
	
		gradeSprite.cachedGameObject.SetActive(true);
        yield return YieldInstructionCache.WaitForSeconds( duration );
		if(duration <= 0)
		{
			gradeSprite.cachedGameObject.SetActive(false);
			gradeSprite.cachedGameObject.SetActive(true);
		}

		yield return YieldInstructionCache.WaitForSeconds( duration );
		infoObj.SetActive( true );
        yield return YieldInstructionCache.WaitForSeconds( duration - actionDuration );

		float lerpTime = 0.0f;

		// Guild ladder, photo and knockout matches never show the experience block.
		switch( GameManager.instance.matchType )
		{
		case MatchType.LADDER_GUILD:
		case MatchType.PHOTO_MATCH:
		case MatchType.KNOCKOUT:
			break;
		default:
			expObjects.SetActive( true );
			break;
		}
		yield return YieldInstructionCache.WaitForSeconds( duration - actionDuration );

        // Animates one bar per level. For example, going from level 5 at 300 exp to level 6 at
        // 100, with 500 needed at level 6 and 800 at level 7, plays 300→500 of 500 and then 0→100
        // of 800.
        if( matchResult != null && matchResult.LEVELUP_RESULT != null)
		{
            if(scoringExp != null)
            {
                int prevLevel = matchResult.LEVELUP_RESULT.PREV_LEVEL;
                int curLevel = matchResult.LEVELUP_RESULT.CURRENT_LEVEL;
                for( int level = prevLevel; level <= curLevel; ++level )
                {
	                var levelInfo = Constants.instance.LevelTable[(short)(level + 1)];
                    long expMax = 1;
                    
                    if( levelInfo != null )
                    {
                        expMax = levelInfo.requireExp;
                    }
                     
                    long expFrom = level == prevLevel ? matchResult.LEVELUP_RESULT.PREV_CEXP : 0;
                    long expTo = level == curLevel ? matchResult.LEVELUP_RESULT.CURRENT_CEXP : expMax;
                    
                    // With no row for the next level, the bar shows the max text and the loop
                    // stops.
                    if( levelInfo == null )
                    {
                        expTo = expMax;
                        scoringExp.GetComponentInChildren<UILabel>().text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Profile_StatsTap_StatsExpGage_Max", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_Max"));
                        break;
                    }

                    yield return YieldInstructionCache.WaitForSeconds( actionDuration );
                    
                    scoringExp.Init( expFrom, 0, expMax );
                    scoringExp.Play( expTo, duration );

                    // Waits for each run to finish, so levels animate one after another.
                    while( scoringExp.playing == true )
                        yield return null;
                    
                    // A bar filled to its requirement means that level is complete, so the label
                    // moves on to the next level.
                    if( expMax == expTo )
                    {
	                    UpdateLevelLabel( level + 1 );
                    }
                }
            }
            //scoringExp가 없을 때 예외처리
            else if(matchResult != null)
            {
                // Slider fallback. When a level was gained, it first fills to the previous level's
                // requirement, then restarts from 0 toward CURRENT_CEXP using the current level's
                // requirement.
                bool isLevelUp = false;
                float lerpExp = 0.0f;
                float maxExp = Constants.instance.LevelTable[(short)matchResult.LEVELUP_RESULT.PREV_LEVEL].requireExp;
			
                while (lerpTime < 1.0f)
                {
                    // With duration 0, each phase completes in a single frame.
                    lerpTime += Time.deltaTime / (duration != 0 ? duration : 1.0f);

                    if(duration == 0)
                    {
                        lerpTime = 1;
                    }

				
                    if (matchResult.LEVELUP_RESULT.PREV_LEVEL == matchResult.LEVELUP_RESULT.CURRENT_LEVEL)
                    {
                        lerpExp = Mathf.Lerp(matchResult.LEVELUP_RESULT.PREV_CEXP, matchResult.LEVELUP_RESULT.CURRENT_CEXP, lerpTime);
                        expSlider.value = Mathf.Clamp01(lerpExp / maxExp);
                    }
                    else
                    {
                        if (!isLevelUp)
                        {
                            lerpExp = Mathf.Lerp(matchResult.LEVELUP_RESULT.PREV_CEXP, maxExp, lerpTime);
                            if (lerpTime >= 1.0f)
                            {
                                lerpExp = 0.0f;
                                lerpTime = 0.0f;
                                isLevelUp = true;
                                maxExp = Constants.instance.LevelTable[(short)matchResult.LEVELUP_RESULT.CURRENT_LEVEL].requireExp;
                            }
                        }
                        else
                        {
                            lerpExp = Mathf.Lerp(lerpExp, matchResult.LEVELUP_RESULT.CURRENT_CEXP, lerpTime);
                        }

                        expSlider.value = Mathf.Clamp01(lerpExp / maxExp);
                    }

                    yield return null;
                }
            }
		}
		 
        if( GameManager.instance.matchType == MatchType.KNOCKOUT && hpRecovery != null )
        {
            hpRecovery.gameObject.SetActive( true );
            hpRecovery.Play();
            yield return YieldInstructionCache.WaitForSeconds( actionDuration );
        }
        
        // Saved before the level-up popup. OnLevelUpOKClick restores this value, which discards
        // any key presses made while the popup was open.
        cachedDuration = duration;
        
        // Only a real level gain reports the level-up reward and opens the popup. Its OK button
        // releases the pause.
        if( matchResult != null && matchResult.LEVELUP_RESULT != null && matchResult.LEVELUP_RESULT.PREV_LEVEL < matchResult.LEVELUP_RESULT.CURRENT_LEVEL )
        {
	        presentationPause = true;

			AchievementManager.instance.OnComplateLevelUpReward(matchResult.LEVELUP_RESULT.PREV_LEVEL, matchResult.LEVELUP_RESULT.CURRENT_LEVEL);

            UIPopupActivity.OnClickAction OnOKClick = new UIPopupActivity.OnClickAction( OnLevelUpOKClick );
            
            Intent it = new Intent();
            it["LEVEL"] = matchResult.LEVELUP_RESULT.CURRENT_LEVEL;
            it["ON_OK"] = OnOKClick;
            UIPopupUtil.ShowPopup( "LevelUpPopup", it );
        }
        
        while( presentationPause == true )
            yield return null;

		if (changeRewardCase != 0)
		{
            Intent it = new Intent();
			it["TROPHY"] = trophy;
			it["CASE"] = changeRewardCase;
            GameSceneType regenSceneType = _isRevengeMatchResult ? GameSceneType.MatchResultOfRegenPopup : GameSceneType.RegenPopup;
		}

		// The bonus popup also pauses the presentation, unless MatchRewardPopupSkip releases it at
		// once.
		if (matchResult != null && matchResult.winningBonusReward != null)
		{
			presentationPause = true;

			UIPopupActivity.OnClickAction act = new UIPopupActivity.OnClickAction(() => {
				presentationPause = false;
			});

			Intent it = new Intent();
			it["SELECTED_REWARD"] = matchResult.winningBonusReward;
			it["REWARD_TABLE"] = matchResult.WINNING_BONUS_REWARD_TABLE;
			it["ROOT_ID"] = matchResult.WINNING_BONUS_ROOT_ID;
			it["GROUP_ID"] = matchResult.WINNING_BONUS_GROUP;
			it["ON_OK"] = act;
			
			if (MatchRewardPopupSkip)
				presentationPause = false;
			else
				UIPopupUtil.ShowPopup("MatchRewardResultPopup", it);
		}

		while (presentationPause)
			yield return null;

		// The mission-clear reward goes into the serial task queue instead of being shown here, so
		// it does not hold up the presentation.
		if (matchResult != null && matchResult.MISSION_CLEAR_REWARD != null)
		{
			var reward = new CommonReward(matchResult.MISSION_CLEAR_REWARD);

			Intent it = new Intent();
			it.AddIntentData("TITLE", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_RewardConfrim_Title_MissionFirstClear"));
			it.AddIntentData("DESC",
							 BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_RewardConfrim_Label_Color",
								BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_RewardConfrim_Desc_MissionFirstClear")));

			it.AddIntentData("NAME", reward.GetRewardText("Popup_RewardConfrim_Label_Color"));
			it.AddIntentData("REWARD", reward);

            PopupTask task = new PopupTask( new ImmediateTrigger(), SerialTaskPriority.Default,
                                            new PopupInfo("CommonRewardPopup", it));

            SerialTaskManager.instance.AddSerialTask( task );
		}

        // The share popup appears only for an arcade boss match with a screenshot, when this
        // result is SSR and the NPC's stored grade was not SSR. Its ON_NEXT goes through
        // OnConfirmationClick. Otherwise the next button appears and the screenshot is reset.
        if (ScreenShotManager.instance.GetShotImg() != null && Npc.instance.selectArcadeNpcGrade != MatchResultGrade.SSR && GameManager.instance.isBossMatch && GameManager.instance.matchType == MatchType.ARCADE && GameLogicFunc.GetMatchResultGrade() == MatchResultGrade.SSR)
        {
            presentationPause = true;
            Intent it = new Intent();
            it.AddIntentData("NPC_ID", Npc.instance.selectArcadeNpcID);
            it.AddIntentData("ON_NEXT", new UIPopupActivity.OnClickAction(OnConfirmationClick));
            UIPopupUtil.ShowPopup("FacebookSharePopup", it);
        }
        else
        {
            NextButton.gameObject.SetActive(true);
            ScreenShotManager.instance.ResetScreenshot();
        }
		yield return null;
	}

    /// <summary>
    /// Called by the level-up popup's OK button. It resumes the presentation at the saved speed.
    /// </summary>
    void OnLevelUpOKClick()
    {
        duration = cachedDuration;
        presentationPause = false;
    }

    /// <summary>
    /// Does nothing while GameManager is not available.
    /// </summary>
    void OnProvokeClick()
    {
        if( GameManager.available == false )
            return;
        
		GameManager.instance.Provoke();
    }

    /// <summary>
    /// Win and lose texts are mirrored, so each side shows exactly one of them.
    /// </summary>
    protected void PlayTextEffect( bool win )
    {
        if( win == true )
        {
            spritePlayerWin.SetActive( true );
            spritePlayerLose.SetActive( false );
            
            spriteEnemyWin.SetActive( false );
            spriteEnemyLose.SetActive( true );
        }
        else
        {
            spritePlayerWin.SetActive( false );
            spritePlayerLose.SetActive( true );
            
            spriteEnemyWin.SetActive( true );
            spriteEnemyLose.SetActive( false );
        }
    }

	/// <summary>
	/// 서폰트 승패 텍스트 얻어옴.
	/// </summary>
	/// <returns>The match grade text.</returns>
	private string GetMatchGradeText()
    {
		if(GameManager.instance.matchType == MatchType.PHOTO_MATCH)
		{
			return PhotoMatchManager.instance.GetWinnerDesc();
		}

		MatchResultType matchResultType = MatchResultType.None;

		matchResultType = matchResultType.SetFlag(MatchResultType.IsWin, GameManager.instance.isPlayerWin);
		matchResultType = matchResultType.SetFlag(MatchResultType.IsSurrender, GameManager.player.gameResultAttribute.isSurrender);
		
		if (matchResult != null)
		{
			matchResultType = matchResultType.SetFlag(MatchResultType.IsTKO, matchResult.ISTKO);
		}
		else
		{
			// With no server result, the match counts as TKO when nobody surrendered and neither
			// side was KO-downed.
			matchResultType = matchResultType.SetFlag(MatchResultType.IsTKO, !matchResultType.HasFlag(MatchResultType.IsSurrender) && !(GameManager.player.gameResultAttribute.isKoDown || GameManager.enemy.gameResultAttribute.isKoDown));
		}
		

		string roundKo = !matchResultType.HasFlag(MatchResultType.IsTKO) ? string.Format("{0}r", savedCurrentRound) : string.Empty;
		string endType;
		// Surrender is checked first, so it wins over TKO and KO. It still gets the round prefix
		// unless IsTKO is also set.
		if (matchResultType.HasFlag(MatchResultType.IsSurrender))
			endType = "Surrender";
		else if (matchResultType.HasFlag(MatchResultType.IsTKO))
			endType = matchResultType.HasFlag(MatchResultType.IsWin) ? "TKOWin" : "TKOLoss";
		else
			endType = matchResultType.HasFlag(MatchResultType.IsWin) ? "KOWin" : "KOLoss";

		return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(string.Format("Label_GameResult_RankResultGuide_{0}{1}", roundKo, endType));
	}

	/// <summary>
	/// On success, it applies any nonzero bonus, plays the effect and disables the button. The
	/// disable message comes from the string table only if the key exists, otherwise it is null.
	/// </summary>
	public void OnAdReward()
	{
		MatchService.RequestSuperRichMissionAdBonus((MaldivesResult result, int bonusValue) =>
        {
			if (result.isSuccess)
            {
				// 광고에서 내려준 값 반영
				if (bonusValue != 0)
				{
					UpdateMissionBonus(bonusValue);
				}

				PlayAdEffect();

				if (this.buttonAd != null)
				{
					string message = null;
					if (BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.IsExist("Ad_Alert_Disable_Applied"))
					{
						message = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Ad_Alert_Disable_Applied");
					}
					this.buttonAd.SetDisable(message);
				}
			}
		});
	}

	/// <summary>
	/// The label tweens from the old value to the new one while the field is raised at once. For
	/// example, delta 5 tweens over clamp(50, 0, 2) = 2 seconds. A negative delta clamps the time
	/// to 0.
	/// </summary>
	private void UpdateMissionBonus(int delta)
	{
		if (delta == 0)
			return;

        float time = Mathf.Clamp(delta / bonusScoringSpeed, 0, bonusScoringDurationMax);
		var tweener = DG.Tweening.DOVirtual.Float(missionRewardValue, missionRewardValue + delta, time, OnMissionBonusScoringUpdate);
			tweener.OnComplete(OnMissionBonusScoringComplete);

			this.missionRewardValue += delta;

		if (!string.IsNullOrEmpty(this.scoringAudioName))
			AudioController.Play(this.scoringAudioName);
	}

	private void OnMissionBonusScoringUpdate(float val)
	{
		// Rounds up, so fractional tween values show as the next whole number.
		this.missionRewardLabel.text = Mathf.CeilToInt(val).ToString();
	}

	private void OnMissionBonusScoringComplete()
	{
		// Writes the exact final value and stops the scoring sound started in UpdateMissionBonus.
		this.missionRewardLabel.text = this.missionRewardValue.ToString();

		if (!string.IsNullOrEmpty(this.scoringAudioName))
			AudioController.Stop(this.scoringAudioName);
	}

	private void PlayAdEffect()
	{
		if (!string.IsNullOrEmpty(this.adEffectName))
		{
			// The effect attaches to adEffectTarget when it is assigned, otherwise to this panel's
			// own object.
			GameObject parent = this.adEffectTarget ?? gameObject;
			this.effect = EffectObject.Create(parent, this.adEffectName);
			if (this.effect != null)
				this.effect.Play();
		}
	}

	private void DestroyAdEffect()
	{
		if (this.effect != null)
		{
			this.effect.Destroy();
		}
	}

	/// <summary>
	/// Enables the back key for this screen.
	/// </summary>
	public void OnNextButtonShow()
	{
		this.canBack = true;
	}

	#region IBackable
	/// <summary>
	/// Returns false, leaving the back press unhandled, until canBack is set or while any popup is
	/// open. Otherwise it confirms the result and returns true.
	/// </summary>
	public bool Back()
	{
		if (this.canBack == false)
			return false;

		if (UIPopupManager.instance.Count > 0)
			return false;

		this.OnConfirmationClick();
		return true;
	}
	#endregion
}
