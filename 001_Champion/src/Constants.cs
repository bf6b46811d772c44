using MatchRound = Evdebex.MatchRound;
using System;
using System.Collections.Generic;
using Evdebex;
using Evdebex.Constants;
using Evdebex.GameCustomData;
using Evdebex.Security;
using Evdebex.Xml;
using TelteRex;
using TelteRex.Util;
using UnityEngine;


#if (UNITY_ANDROID && !UNITY_EDITOR)
using System.Reflection;
#endif

public class Constants : MonoSingleton<Constants>
{
    #region public static fields

    public GameObject staminaWarning;

    #endregion

    #region public fields

    public bool _EnableHitCancel = false;
	public bool _ColoringOnRage = false;

    [HideInInspector]
    public Color _RageColorStart;
    [HideInInspector]
    public Color _RageColorEnd;
    [HideInInspector]
    public float _RageColorDuration;
    [HideInInspector]
    public float _RageColorFadeout;

    [HideInInspector]
    public bool _SuperArmorColorEffect = false;
    [HideInInspector]
    public float _SuperArmorColorMultiply = 1.0f;
    [HideInInspector]
    public Color _SuperArmorColorStart;
    [HideInInspector]
    public Color _SuperArmorColorEnd;
    [HideInInspector]
    public float _SuperArmorColorDuration;
    [HideInInspector]
    public bool _SuperArmorColorRealTime;
    [HideInInspector]
    public float _SuperArmorColorFadeout;
    [HideInInspector]
    public bool _SuperArmorShake = false;
    [HideInInspector]
    public float _SuperArmorShakeDuration = 0.0f;
    [HideInInspector]
    public Vector3 _SuperArmorShakeRange = Vector3.zero;

    [HideInInspector]
    public bool _SuperArmorSpawnEffect = false;
    [HideInInspector]
    public string _SuperArmorSpawnPrefabName;

	public bool _ScreenNeverSleep = true;
    [HideInInspector]
    [SerializeField]
	private bool _MoveOnEvading = false;
    [HideInInspector][SerializeField]
	private float _MoveDirOnEvading;
    [HideInInspector][SerializeField]
	private float _MoveSpeedOnEvading;
	public float _DistanceClinchState = 35.0f;
	public int _ClinchOnCount = 5;
	public float _ClinchOffTime = 3.0f;
	public float _ClinchDuration = 3.0f;
	public float _ClinchReducedTime = 0.2f;
	public float _ClinchAnimationSpeed = 5.0f;

	public bool _ShakeOnBlocking = true;
    [HideInInspector]
    public float _DistanceBoxers = 15.0f;
    [HideInInspector]
    public float _DistanceBoxersMin = 200f;
    [HideInInspector]
    public float _DistanceBoxersMax = 400f;
	public bool _MoveRandomly = true;

    public float _JabHitMoveOffsetDist = 0.0f;
    public float _HookHitMoveOffsetDist = 0.0f;
    public float _UpperHitMoveOffsetDist = 0.0f;

    //회복 이펙트
    public string recoveryPrefabName;
	
	public float _PlayerHpDeducationRatio;

	public string _PlayerRecoveryTargetNodeName;

	public Vector3 _PlayerRecoveryCameraOffset;
	public float _PlayerRecoveryCameraNear;
    public float _PlayerRecoveryBlurSize;
    public float _PlayerRecoveryBlurTime;
	public AnimationCurve _PlayerRecoveryBlurCurve;

	public float _scar_hp_rate = 0.5f;
	public float _scar_damage_rate = 0.05f;
	public float _scar_blendShape_rate = 20.0f;	

    public string[] SuccessAnimationNames;
    public string[] FailAnimationNames;

    public PlayerRecoveryPerPointData[] _recoveryPerPresets;

    public DownAnimData _DownAnimData = new DownAnimData();
    public LoadingPanelInfo[] _loadingPanelInfos = null;

    //int
    public int HideMissionKey = -2;
    public int InvalidMissionUnlockKey = -1;
    public int InvalidMissionNextKey = -1;

    public void SetStageConstant(eStageType _type, string _name)
    {
        ConstantStageData data = GetStageConstant(_type);

        if (data == null)
        {
            ConstantStageData newData = new ConstantStageData() { type = _type, name = _name };
            _stageConstants.Add(newData);
        }
        else
        {
            data.name = _name;
        }
    }

    public Constants.ConstantStageData GetStageConstant(eStageType _type)
    {
        for (int i = 0; i < _stageConstants.Count; i++)
        {
            if (_stageConstants[i].type == _type)
            {
                return _stageConstants[i];
            }
        }

        return null;
    }

    public string GetStageName(MatchRound.eModeType _type)
    {
        ConstantStageData data = null;

        switch (_type)
        {
            case MatchRound.eModeType.EXHIBITION_PVP:
            case MatchRound.eModeType.CHALLENGE:
            case MatchRound.eModeType.BALANCE_PVP:
                {
                    data = GetStageConstant(eStageType.ChampionLeague);
                }
                break;
            default:
                {
                    data = GetStageConstant(eStageType.Default);
                }
                break;
        }

        if (data != null)
        {
            return data.name;
        }

        return string.Empty;
    }

    public string GetStageName(eStageType _type)
    {
        ConstantStageData data = GetStageConstant(_type);

        if (data != null)
        {
            return data.name;
        }

        return string.Empty;
    }

    public float _InGameLoadingTimeMin = 3.0f;
    public float QualityMediumDivision = 2.0f;
    public float QualityLowDivision = 3.0f;

    public Champion.Common.Constant.BreakTimeIdleAnim[] _BreakTimeIdleAnims;

    /// <summary>
    /// 응원, 자극
    /// 자극
    /// </summary>
    public string _ProvokeStringId;
    public int _ProvokeStringCount;

    public string _BotGreetingStringId;
    public int _BotGreetingStringCount;

    public Color[] clanBackgroundColors;
    public Color[] clanDecoColors;

    public float _EvadeSkipTime;
    public float _RecoveryActiveTime = 1.0f;
    public float _hpDeducationActiveTime = 0.5f;
    public float _deductionRecoveryPointTime = 0.5f;

    public int _playerRecoveryMinCount = 1;
    public int _playerRecoveryMaxCount = 2;

    public float _playerInitDownRecoveryMinTime = 2.45f;
    public float _playerInitDownRecoveryMaxTime = 3.95f;
    public float _playerDownRecoveryTimeHandler = 0.75f;
    public float _clanInitDownRecoveryMinTime = 2.45f;
    public float _clanInitDownRecoveryMaxTime = 3.95f;
    public float _clanDownRecoveryTimeHandler = 0.75f;
    public int _clanDownRecoveryCount = 2;

    //0~100퍼센트 까지의 랜덤값
    public float _clanExtraEvadeChance = 20f;

    public float _PlayTimePerRound = 50.0f;
    public float _BreakTime = 10.0f;
    public float _BreakTimePerRound = 10.0f;
    public int _DefaultBreakTimeSelected = 1; // 0 - breaktime 1 - breaktime/round
    public float _gameSpeedBoostTimeScale = 1.5f;
    public float _openArcadeNpcTipGuide = 3f;
    //레이지 이펙트 사용시간
    public float _RageTime = 5.0f;
    public float _RageHp;

    public SoundDataLowHp _SoundLowHp = new SoundDataLowHp();
    public string _SoundGroggyName;
    public string _SoundGroggyInName;
    public string _SoundGroggyOutName;
    public string _SoundRoundEnd;
    public string _SoundStartGame;
    public string _SoundSuperArmorHit;
    public string _SoundEnterLoading;
    public string _SoundPopupOpen;
    public int[] _SoundStepChances = new int[3] { 50, 50, 50 };

    public float _ExhibitionIdleDuration = 5.0f;
    public int _CommonticketID = 1000;
    public float _gameEventRefreshTime = 60;
    public float[] _replayGameSpeed = new float[]{ 1f, 1.2f, 1.4f, 0.0f, 0.5f};
    public float[] _replayShowSpeed = new float[]{ 1f, 1.5f, 2f, 0.0f, 0.5f};

    public Texture defaultThumbnail;
    public Texture ringirlThumbnail;

    public float lowHpValue = 0.15f;

    public float counterVibrateSeconds = 1f;
    public float downVibrateSeconds = 2f;
    public float skillCounterVibrateSeconds = 3f;
    public float skillDownVibrateSeconds = 4f;
    public float notificationVibrateSeconds = 1f;

    public bool UseTestString;
    [HideInInspector]
    public float VIPExecuteHp;
    #endregion

    #region public static properties
    public int ArcadeCharStartIndex = 1000;
    #endregion

    public float blindMatchStartDelay = 1f;
    public float messageRefreshInterval = 60f;
    public float megapunchSkippableSequencePlayRate = 2f;
    public float megapunchSkippableSequenceDelay = 1f;

    #region public Properties

    public MaldivesLevelTable LevelTable
    {
        get { return MaldivesLevelTable.Instance; }
    }

    [HideInInspector]
    public List<ConstantStageData> _stageConstants = new List<ConstantStageData>();

    public FsmTemplate commonToastFsmTemplate;

    #endregion //public Properties

    #region public methods

    public override void Init()
    {
        TextureExtensions.SetDefaultTexture(defaultThumbnail);

        this.CheckValues();
    }

    public static float GetBlockBreakRate(AttackType type)
    {
        switch (type)
        {
            case AttackType.Jab:
                return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.ManagementOfGuardLevelFromJabHandler];
            case AttackType.Hook:
                return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.ManagementOfGuardLevelFromHookHandler];
            case AttackType.Uppercut:
                return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.ManagementOfGuardLevelFromUppercutHandler];
        }

        return 0f;
    }

	public bool EnableHitCancel
	{
		get
		{ 
			return _EnableHitCancel;
		}

		set
		{
			_EnableHitCancel = value;
		}
	}

    public PlayerRecoveryPerPointData[] recoveryPerPresets
    {
        get
        {
            return _recoveryPerPresets;
        }

        set
        {
            _recoveryPerPresets = value;
        }
    }

    public int ChocobarItemId
    {
        get
        {
            if (BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance != null && BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items.ContainsKey(ConstantsType.IdForConsumableRecovery_DefensePoint))
            {
                return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.IdForConsumableRecovery_DefensePoint);
            }

            return 0;
        }
    }

    public int RageItemId
    {
        get
        {
            if (BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance != null && BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items.ContainsKey(ConstantsType.IdForConsumableRecovery_ManaAccumulation))
            {
                return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.IdForConsumableRecovery_ManaAccumulation);
            }

            return 0;
        }
    }

    public string GetPrefabPath(eUISourceType type, string itemName)
    {
        if (itemName == null)
            return "ERROR";

        string strPath = "prefabs/ui/{0}/{1}";

        switch (type)
        {
            case eUISourceType.LISTITEM:
                strPath = string.Format(strPath, "listitems", itemName);
                break;
            case eUISourceType.PANEL:
                strPath = string.Format(strPath, "panel", itemName);
                break;
            case eUISourceType.POPUP:
                strPath = string.Format(strPath, "popups", itemName);
                break;
            case eUISourceType.TOAST:
                strPath = string.Format(strPath, "toasts", itemName);
                break;
            case eUISourceType.UIITEM:
                strPath = string.Format(strPath, "uiitems", itemName);
                break;
            default:
                strPath = "ERROR";
                break;
        }

        return strPath;
    }

    public float GetTutorialNpcMaxHp(int npcId)
    {
        try
        {
            string str = string.Format("TutorialNpc_Health_{0}", npcId);
            ConstantsType tutorialNpcIndex = EnumUtil<ConstantsType>.Instance.Parse(str);

            if (EnumUtil<ConstantsType>.Instance.IsDefined(tutorialNpcIndex) && BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items.ContainsKey(tutorialNpcIndex))
            {
                return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[tutorialNpcIndex];
            }
        }
        catch(Exception)
        {
            return 1000.0f;
        }

        return 1000.0f;
    }

    public int GetFriendPointRewardGachaPeriod()
    {
        if (BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items == null)
            return -1;

        if (!BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items.ContainsKey(ConstantsType.GachaPeriod_DailyFriendPointGacha))
            return -1;

        return (int) BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.GachaPeriod_DailyFriendPointGacha];
    }

    public int GetSocialFriendsLimit()
    {
        if (BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items == null)
            return - 1;

        if (!BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items.ContainsKey(ConstantsType.FacebookSocialFriendsLimitCount))
            return -1;

        return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.FacebookSocialFriendsLimitCount];
    }

    public int GetSocialGiftSendLimit()
    {
        if (BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items == null)
            return -1;

        if (!BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items.ContainsKey(ConstantsType.MaximumNumberOfStaminaGiftsSentToTheSameFriend))
            return -1;

        return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.MaximumNumberOfStaminaGiftsSentToTheSameFriend];
    }

    public int GetSocialMatchLimit()
    {
        if (BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items == null)
            return -1;

        if (!BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items.ContainsKey(ConstantsType.MaximumNumberOfFriendshipMatchesOfTheSameFriend))
            return -1;

        return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.MaximumNumberOfFriendshipMatchesOfTheSameFriend];
    }

    public int GetSocialBreakUpLimit()
    {
        if (BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items == null)
            return -1;

        if (!BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items.ContainsKey(ConstantsType.FacebookFriendDeletionFriendlyPointResetCount))
            return -1;

        return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.FacebookFriendDeletionFriendlyPointResetCount];
    }

    public int GetSocialFacebookListCount()
    {
        if (BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items == null)
            return -1;

        if (!BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items.ContainsKey(ConstantsType.FacebookListGroupUnitLimitCount))
            return -1;

        return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.FacebookListGroupUnitLimitCount];
    }

    public int GetCostumeOptionMaxValue(UICostumeOptionGauge.CostumeOptionType optionType)
    {
        switch(optionType)
        {
            case UICostumeOptionGauge.CostumeOptionType.DMG:
                return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.ExtraDmgOptionPointMaxValue];
            case UICostumeOptionGauge.CostumeOptionType.Speed:
                return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.ExtraMoveSpeedOptionPointMaxValue];
            case UICostumeOptionGauge.CostumeOptionType.Stamina:
                return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.ExtraStaminaOptionValue];
        }

        return 1;
    }

    public int GetCostumeOptionLevelCount()
    {
        return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.DisplayedExpandBarCount];
    }

    public int GetGearMaxLevel(int rarity)
    {
        return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.GearEnchantLevelMin] + (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.GearEnchantLevelMaxIncreaseValueByGrade] * (rarity - 1);
    }

	public bool ShakeOnBlocking
	{
		get
		{
			return _ShakeOnBlocking;
		}

		set
		{
			_ShakeOnBlocking = value;
		}
	}

	public bool coloringOnRage
	{
		get
		{
            return _ColoringOnRage;
		}

		set
		{
            _ColoringOnRage = value;
		}
	}

    public float RecoveryActiveTime
    {
        get
        {
            return _RecoveryActiveTime;
        }

        set 
        {
            _RecoveryActiveTime = value;
        }
    }

    public float DistanceBoxers
    {
        get
        {
            return _DistanceBoxers;
        }
        set
        {
            _DistanceBoxers = value;
        }
    }

    public float DistanceBoxersMin
    {
        get
        {
            return _DistanceBoxersMin;
        }
        set
        {
            _DistanceBoxersMin = value;
        }
    }

    public float DistanceBoxersMax
    {
        get
        {
            return _DistanceBoxersMax;
        }
        set
        {
            _DistanceBoxersMax = value;
        }
    }

    public float DistanceClinchState
    {
        get
        {
            return _DistanceClinchState;
        }

        set
        {
            _DistanceClinchState = value;
        }
    }

    public int ClinchOnCount
    {
        get
        {
            return _ClinchOnCount;
        }

        set
        {
            _ClinchOnCount = value;
        }
    }

    public float ClinchOffTime
    {
        get
        {
            return _ClinchOffTime;
        }

        set
        {
            _ClinchOffTime = value;
        }
    }

    public float ClinchDuration
    {
        get
        {
            return _ClinchDuration;
        }

        set
        {
            _ClinchDuration = value;
        }
    }

    public float ClinchReducedTime
    {
        get
        {
            return _ClinchReducedTime;
        }

        set
        {
            _ClinchReducedTime = value;
        }
    }

    public float ClinchAnimationSpeed
    {
        get
        {
            return _ClinchAnimationSpeed;
        }

        set
        {
            _ClinchAnimationSpeed = value;
        }
    }

    public bool moveOnEvading
    {
        get
        {
            return _MoveOnEvading;
        }

        set
        {
            _MoveOnEvading = value;
        }
    }

    public float moveDirOnEvading
    {
        get
        {
            return _MoveDirOnEvading;
        }
    }

    public float moveSpeedOnEvading
    {
        get
        {
            return _MoveSpeedOnEvading;
        }
    }

    public bool moveRandomly
    {
        get
        {
            return _MoveRandomly;
        }

        set
        {
            _MoveRandomly = value;
        }
    }
	
	public float HpDeducationActiveTime
	{
		get
		{
			return _hpDeducationActiveTime;
		}

		set
		{
			_hpDeducationActiveTime = value;
		}
	}

    public float roundTime
    {
        get 
        {
            return (int) BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.NumberOfSecondsPerRound];
        }
    }

    public float playTimePerRound
    {
        get
        {
            return _PlayTimePerRound;
        }

        set
        {
            _PlayTimePerRound = value;
        }
    }
    
    public float breakTime
    {
        get
        {
            return _BreakTime;
        }

        set
        {
            _BreakTime = value;
        }
    }

    public float breakTimePerRound
    {
        get
        {
            return _BreakTimePerRound;
        }

        set
        {
            _BreakTimePerRound = value;
        }
    }

    public int defaultBreakTimeSelected
    {
        get
        {
            return _DefaultBreakTimeSelected;
        }

        set
        {
            _DefaultBreakTimeSelected = value;
        }
    }

    public int loseGuideDeleteLevel
    {
        get
        {
            return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.DisplayStandardLevelForShowingGuideButton);
        }
    }

    public int roundCount
    {
        get
        {
            return (int) BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.NumberOfRounds];
        }
    }

    public float chocolateBarDPRecoveryRate
    {
        get
        {
            return (float) BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.ProvisionRecoveryRatePerUseChocoboar];
        }
    }

    public float chocolateBarHPRecoveryRate
    {
        get
        {
            return (float) BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.ProvisionRecoveryRatePerUseHpPotion];
        }
    }

    public float injuryRecoveryRate
    {
        get
        {
            return (float) BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.GlovesRecoveryRatePerUseFirstAidKit];
        }
    }

    public float rageRecoveryValue
    {
        get
        {
            return (float) BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.ExcitationRecoveryValuePerRage];
        }
    }

    public float deductionRecoveryPointTime
    {
        get
        {
            return _deductionRecoveryPointTime;
        }

        set
        {
            _deductionRecoveryPointTime = value;
        }
    }

    public float playerHpDeducationRatio
    {
        get
        {
            return _PlayerHpDeducationRatio;
        }

        set
        {
            _PlayerHpDeducationRatio = value;
        }
    }

    public int ChallengMatchRequireAp
    {
        get
        {
            return (int) BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.ChallengeRoundAPCost];
        }
    }

    public int RevengeMatchRequireAp
    {
        get
        {
            return (int) BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.RevengeRoundAPCost];
        }
    }

    public int RankerMatchRequireAp
    {
        get
        {
            return (int) BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.RankingRoundAPCost];
        }
    }

    public int SocialMatchRequireAp
    {
        get
        {
            return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.FriendshipRoundAPCost];
        }
    }

    public int SocialMatchTerm
    {
        get
        {
            return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.FriendshipRoundRecoveryTimeUnitApPoint];
        }
    }

    public int SocialMatchFriendPointMaxValue
    {
        get
        {
            return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.FriendlyPointMaximumValue];
        }
    }

    public string playerRecoveryTargetNodeName
    {
        get
        {
            return _PlayerRecoveryTargetNodeName;
        }

        set
        {
            _PlayerRecoveryTargetNodeName = value;
        }
    }

    public Vector3 playerRecoveryCameraOffset
    {
        get
        {
            return _PlayerRecoveryCameraOffset;
        }

        set
        {
            _PlayerRecoveryCameraOffset = value;
        }
    }

    public float playerRecoveryCameraNear
    {
        get
        {
            return _PlayerRecoveryCameraNear;
        }

        set
        {
            _PlayerRecoveryCameraNear = value;
        }
    }

    public float playerRecoveryBlurSize
    {
        get
        {
            return _PlayerRecoveryBlurSize;
        }

        set
        {
            _PlayerRecoveryBlurSize = value;
        }
    }

    public float playerRecoveryBlurTime
    {
        get
        {
            return _PlayerRecoveryBlurTime;
        }

        set
        {
            _PlayerRecoveryBlurTime = value;
        }
    }

    public AnimationCurve playerRecoveryBlurCurve
    {
        get
        {
            return _PlayerRecoveryBlurCurve;
        }

        set
        {
            _PlayerRecoveryBlurCurve = value;
        }
    }

    public float rageTime
    {
        get
        {
            return _RageTime;
        }

        set
        {
            _RageTime = value;
        }
    }

    public float rageHp
    {
        get
        {
            return _RageHp;
        }

        set
        {
            _RageHp = value;
        }
    }

    public float damageToOtherCharacterHandler
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.DamageToOtherCharacterHandler]; }
    }

    public float counterAttackDamageHandler
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.CounterAttackDamageHandler]; }
    }

    public float comboAttackDamageHandler
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.ComboAttackDamageHandler]; }
    }

    public float winTimeHandler
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.WinTimeHandler]; }
    }

    public float playerRemainHPHandler
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.PlayerRemainHPHandler]; }
    }

    public float counterDamageManagementLevelHandler
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.CounterDamageManagementLevelHandler]; }
    }

    public float comboDamageManagementLevelHandler
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.ComboDamageManagementLevelHandler]; }
    }

    public float megaPunchHandler
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.MegaPunchHandler]; }
    }

    public float koProphecyHandler
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.KoProphecyHandler]; }
    }

    public float gainInitiativeHandler
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.GainInitiativeHandler]; }
    }

    public float groggyScoreHandler
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.GroggyScoreHandler]; }
    }

    public float criticalSuccessRateHandler
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.CriticalSuccessRateHandler]; }
    }

    public float evadeSkipTime
    {
        get
        {
            return _EvadeSkipTime;
        }

        set
        {
            _EvadeSkipTime = value;
        }
    }

    public float counterScoreHandler
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.CounterScoreHandler]; }
    }

    public float comboScoreHandler
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.ComboScoreHandler]; }
    }

    public float remainHPAdjustmentHandler
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.RemainHPAdjustmentHandler]; }
    }

    public float comboDamageManagementLevelAdjustmentHandler
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.ComboDamageManagementLevelAdjustmentHandler]; }
    }

    public float criticalSuccessRateAdjustmentHandler
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.CriticalSuccessRateAdjustmentHandler]; }
    }

    public float gameResultScoreHandler
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.GameResultScoreHandler]; }
    }

    public float maxGameResultScore
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.MaxGameResultScore]; }
    }

    public float offenseScoreHandler
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.OffenseScoreHandler]; }
    }

    public float defenseScoreHandler
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.DefenseScoreHandler]; }
    }

    public float entertainerScoreHandler
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.EntertainerScoreHandler]; }
    }

    public float winTimeDecelerationHandler
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.WinTimeDecelerationHandler]; }
    }

    public float winTimeMinScoreGuaranteeHandler
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.WinTimeMinScoreGuaranteeHandler]; }
    }

    public int gloveLimitBreakTerm
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.GloveLimitBreakTerm]; }
    }

    /// <summary>The constant table's values by their ConstantsType number (0 for a constant the table lacks).</summary>
    public sealed class ConstantValues
    {
        public double this[int type] { get { return ConstantTable.Instance[(ConstantsType)type]; } }
    }

    public static readonly ConstantValues constants = new ConstantValues();

    public float[] gameResultScoreAdjustmentHandler
    {
        get
        {
            return new float[]
            {
                (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.GameResultScoreAdjustmentHandler1],
                (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.GameResultScoreAdjustmentHandler2],
                (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.GameResultScoreAdjustmentHandler3],
                (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.GameResultScoreAdjustmentHandler4]
            };
        }
    }

    public System.TimeSpan ConditionChargeTerm
    {
        get { return BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetApChargeTerm(); }
    }

    public static class AttackSpeed
    {
        #region fields
        private static ev_float? hitDelayPenalty;
        private static ev_float? hitDelayMax;
        private static ev_float? combinationMax;
        private static ev_float? combinationMin;
        private static ev_float? combinationLevelHandler;
        #endregion

        #region properties
        public static float HitDelayPenalty
        {
            get
            {
                if (!hitDelayPenalty.HasValue)
                {
                    hitDelayPenalty = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.HitDelayPenalty);
                }

                return (float)hitDelayPenalty;
            }
        }

        public static float HitDelayMax
        {
            get
            {
                if (!hitDelayMax.HasValue)
                {
                    hitDelayMax = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.HitDelayMax);
                }

                return (float)hitDelayMax;
            }
        }

        public static float CombinationMax
        {
            get
            {
                if (!combinationMax.HasValue)
                {
                    combinationMax = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.CombinationMax);
                }

                return (float)combinationMax;
            }
        }

        public static float CombinationMin
        {
            get
            {
                if (!combinationMin.HasValue)
                {
                    combinationMin = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.CombinationMin);
                }

                return (float)combinationMin;
            }
        }

        public static float CombinationLevelHandler
        {
            get
            {
                if (!combinationLevelHandler.HasValue)
                {
                    combinationLevelHandler = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.CombinationLevelHandler);
                }

                return (float)combinationLevelHandler;
            }
        }
        #endregion
    }

    [System.Serializable]
    public class ConstantStageData
    {
        public eStageType type;
        public string name;
    }

    public static class GroupMatch
    {
        #region fields
        private static int? matchCountMax;
        private static int? rechargeCountMax;
        private static int? rechargeProductId;
        private static TimeSpan? profileUpdateTerm;
        private static TimeSpan? rankingUpdateTerm;
		#endregion

		#region properties
		public static int MatchCountMax
        {
            get
            {
                if (!matchCountMax.HasValue)
                {
                    matchCountMax = Mathf.Max(0, (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GroupPvPPlayCount));
                }
                return matchCountMax.Value;
            }
        }

        public static int RechargeCountMax
        {
            get
            {
                if (!rechargeCountMax.HasValue)
                {
                    rechargeCountMax = Mathf.Max(0, (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.NumberOfGroupPvPRechargeings));
                }
                return rechargeCountMax.Value;
            }
        }

        public static int RechargeProductId
        {
            get
            {
                if (!rechargeProductId.HasValue)
                {
                    rechargeProductId = (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.IconForGroupPvPRecharging);
                }
                return rechargeProductId.Value;
            }
        }
		
        public static TimeSpan ProfileUpdateTerm
        {
            get
            {
                if (!profileUpdateTerm.HasValue)
                {
                    int time = Mathf.Max(0, (int) BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.ExposureCycleSecondsForGroupPvPMyInfo));
                    profileUpdateTerm = TimeSpan.FromSeconds(time);
                }
                return profileUpdateTerm.Value;
            }
        }

        public static TimeSpan RankingUpdateTerm
        {
            get
            {
                if (!rankingUpdateTerm.HasValue)
                {
                    int time = Mathf.Max(0, (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GroupPVPRankingRefreshCycleValue));
                    rankingUpdateTerm = TimeSpan.FromSeconds(time);
                }
                return rankingUpdateTerm.Value;
            }
        }
        #endregion
    }

    public static class DownRecovery
    {
        #region properties
        public static float RecoveryTime
        {
            get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.RecoverySecondsPerDownAction); }
        }

        public static float RecoveryRealTime
        {
            get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.ActualTimeForDownRecoverySeconds); }
        }

        public static float RecoveryTimeScale
        {
            get { return DownRecovery.RecoveryTime / DownRecovery.RecoveryRealTime; }
        }

        public static float RealTimePerSec
        {
            get { return DownRecovery.RecoveryRealTime / DownRecovery.RecoveryTime; }
        }

        public static float RecoveryPointPerTouch
        {
            get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.DefensePointValuePerOneTap); }
        }

        public static float AutoRecoveryPointPerSec
        {
            get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.DefensePointPerSecond); }
        }

        public static float OneTabInterval
        {
            get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.ScreenTouchInputStandardSeconds); }
        }
        #endregion
    }

    //system messge
    public float systemMessageLastExpireSecs
    {
        get { return (float) BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.SystemMessageMoreCount]; }
    }

    public int stampEmphasisLine
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.GirlsSendMoreVolume]; }
    }

    public int stampSpecialLine
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.FanActionLimitVolume]; }
    }

    public DownAnimData downAnimData
    {
        get
        {
            return _DownAnimData;
        }
    }

    /// <summary>
    /// 연습경기 순위별 아이콘 (리스트 용)
    /// </summary>
    /// <param name="rank"></param>
    /// <returns></returns>
    public static string GetRankingIconName(int rank)
    {
        switch (rank)
        {
            case 1: return "rank1";
            case 2: return "rank2";
            case 3: return "rank3";
        }

        return "rank1";
    }

    public static string GetDivisionGradeIconName(int division_grade)
    {
        return String.Format("TCH_LeagueGUI_ico_Emblem_{0}", division_grade);
    }

    #region Skill Table

    public int maxPowerJab { get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.JabAttackMaxValue]; } }
    public int maxPowerHook { get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.HookAttackMaxValue]; } }
    public int maxPowerUppercut { get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.UprCutAttackMaxValue]; } }
    public int maxResistJab { get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.JabGuardMaxValue]; } }
    public int maxResistHook { get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.HookGuardMaxValue]; } }
    public int maxResistUppercut { get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.UprCutGuardMaxValue]; } }
    public int maxCombinationJab { get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.JabComboMaxValue]; } }
    public int maxCombinationHook { get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.HookComboMaxValue]; } }
    public int maxCombinationUppercut { get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.UprCutComboMaxValue]; } }
    public int maxCriticalJab { get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.JabCriticalMaxValue]; } }
    public int maxCriticalHook { get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.HookCriticalMaxValue]; } }
    public int maxCriticalUppercut { get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.UprCutCriticalMaxValue]; } }
    public int maxSpeedJab { get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.JabSpeedMaxValue]; } }
    public int maxSpeedHook { get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.HookSpeedMaxValue]; } }
    public int maxSpeedUppercut { get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.UprCutSpeedMaxValue]; } }
    public int maxHealth { get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.StaminaMaxValue]; } }
    public int maxRecovery { get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.DefensePointMaxValue]; } }
    public float clinchSuccessBaseDpRecoverRate { get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.ClinchSuccessBase_dpRecoverRate]; } }
    public float clinchButtonOccurConditionOneDamageRate { get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.ClinchButtonOccurConditionOneDamageRate]; } }
    #endregion

    #region 메엘북 심사 이벤트
    public int ReviewConditionNpcId
    {
        get { return (int) BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.MaerdlbookReviewUnlockNpc]; }
    }

    public int ReviewShowTerm
    {
        get 
        {
            int result = (int) BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.MaerdlbookMissionShowTerm];
            return result; 
        }
    }

    public string ReviewLocalPrefsKey
    {
        get { return "NEXT_SHOW_REVIEW"; }
    }
    #endregion

    public float staminaBurningActiveValue {
        get { return (float) BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.StaminaBurningActivationValue]; }
    }

    public float SUPERRICH_HOUSE_BUFF_HANDLER
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.SupVip_House_Buff_Handler]; }
    }

    public float SUPERRICH_VEHICLE_BUFF_HANDLER
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.SupVip_Vehicle_Buff_Handler]; }
    }

    public float SUPERRICH_STAFF_BUFF_HANDLER
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.SupVip_Staff_Buff_Handler]; }
    }

    public float REWARD_FACEBOOK_SHARE_SUPERRICH
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Facebook_SuperVip_Reward_Handler]; }
    }

    public float REWARD_FACEBOOK_SHARE_CAMPAIGNBOSS
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Facebook_CampaignBossReward_Handler]; }
    }

    public int SuperRich_Vehicle_ReduceTime
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.SupVip_Vehicle_Reduce_Present_TargetTime]; }
    }

    public int SuperRich_Dummy_House
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Facebook_Vip_Dummy_House]; }
    }

    public int SuperRich_Dummy_Vehicle
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Facebook_Vip_Dummy_Vehicle]; }
    }

    public int SuperRich_Dummy_Staff
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Facebook_Vip_Dummy_Staff]; }
    }

    public int GetMatchResultGradeValue(MatchRound.MatchResultGrade grade)
    {
        if (grade == MatchRound.MatchResultGrade.Perfect)
        {
            return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.MacthPerfectGrade];
        }
        else if (grade == MatchRound.MatchResultGrade.Great)
        {
            return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.MacthGreatGrade];
        }
        else if (grade == MatchRound.MatchResultGrade.Good)
        {
            return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.MacthGoodGrade];
        }
        return 0;
    }

    public int PhotoMatchRedCornerTop
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.RedCorner_Top]; }
    }

    public int PhotoMatchRedCornerBottom
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.RedCorner_Bottom]; }
    }

    public int PhotoMatchRedCornerShoes
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.RedCorner_Shoes]; }
    }

    public int PhotoMatchBlueCornerTop
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.BlueCorner_Top]; }
    }

    public int PhotoMatchBlueCornerBottom
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.BlueCorner_Bottom]; }
    }

    public int PhotoMatchBlueCornerShoes
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.BlueCorner_Shoes]; }
    }

    public float FacialSkinRotateRate
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Rotation_of_Photo_Stamp]; }
    }

    public float FacialSkinScaleRate
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Enlargement_of_Photo_Stamp]; }
    }

    public float AutoAdjustHoldTime
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.FrictionHoldTime]; }
    }

    public float PhotoMatchDmgBuff
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Pvp_AtkDmgBuff]; }
    }

    public int PhotoMatchAiHandicapValue
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Pvp_stampHp]; }
    }

    [Obsolete("use achievement, instead")]
    public int PhotoMatchRewardNpcId
    {
        get { return 0; }
    }

    public int Reward_Facebook_Share_PhotoMatch
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Reward_Facebook_Share_Pvp]; }
    }

    public int PhotoMatchFirstRewardAchId
    {
        get
        {
            return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.RecordAchievementForFirstMatchWin];
        }
    }

    public int LastChatMessageMaintainTime
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Clan_ChatCharacter_Time]; }
    }

    public int MaxCostumeTicket {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.MaxCostumeTicket]; }
    }

    public int GymPointMaxValue {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.MaximumBuddyPointValue]; }
    }

    #region StaffConstant
	public int StaffIncreaseDefenceEvasionValue
	{
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.IncreaseOfDefensiveEvasionStaff]; }
	}

	public int StaffEnergyBarFreeValue
	{
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Excitation_Staff]; }
	}

	public int StaffHyperBoostFreeValue
	{
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Plasma_Boost_Staff]; }
	}

	public int StaffIncreaseTireEffect
	{
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.DP_Recover_Staff]; }
	}

	public int StaffSponsorActiveEasyValue
	{
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.AgentEasy]; }
	}

	public int Staff_CommissionValue_Hard
	{
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Management_Hard]; }
	}

	public int Staff_CommissionValue_Soft
	{
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Management_Soft]; }
	}

	public int Staff_CommissionValue_Ad
	{
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Management_Ad]; }
    }

    public int StaffCommissionPointMaxValue
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.ManagementMaximumBuddyPointValue]; }
    }

    #endregion
   
    #region Knockout Constant

    public int KnockoutOppoGroupCount
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.KnockoutMatchingOpponentGroupCount]; }
    }

    public int KnockoutCharContinueLimit
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.KnockoutCharContinueLimit]; }
    }

    public int KnonkoutRankingResetTerm
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.KnockoutRankingPointResetTerm]; }
    }

    public float KnockoutDefaultDPRecovery
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.KnockoutDefaultDPRecovery]; }
    }

    public float KnockoutDPRecoveryWeight
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.KnockoutDPRecoveryWeight]; }
    }

    public int KnonkoutUserDPSaveTerm
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.KnockoutUserDPSaveTerm]; }
    }
    
    public int KnockoutDPRecoveryTimeLimit
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.KnockoutDPRecoveryTimeLimit]; }
    }
    #endregion Knockout Constant

	#region League Match
	public float leagueSearchDelayDelta
	{
		get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.LeagueMatch_SearchDelay_Delta]; }
	}
	public float leagueSearchDelayMax
	{
		get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.LeagueMatch_SearchDelay_Max]; }
	}
    #endregion

    public float damageDownPercentSkillHandler
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.DamageDownPercentSkillHandler]; }
    }

    #region AIPlayData Constant

    public int OnlineNpcBalanceStyleThreshold
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.OnlineNpcBalanceStyleThreshold); }
    }

    public int OnlineNpcHybridStyleThreshold
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.OnlineNpcHybridStyleThreshold); }
    }

    public float AiPlayDataAttackBase
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.AiPlayDataAttackBase); }
    }

    public float AiPlayDataAttackHandler
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.AiPlayDataAttackHandler); }
    }

    public float AiPlayDataEvadeChanceBase
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.AiPlayDataEvadeChanceBase); }
    }

    public float AiPlayDataEvadeChanceHandler
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.AiPlayDataEvadeChanceHandler); }
    }

    public float AiPlayDataFakeChanceBase
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.AiPlayDataFakeChanceBase); }
    }

    public float AiPlayDataFakeChanceHandler
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.AiPlayDataFakeChanceHandler); }
    }

    public string ResetSkillPointString
    {
        get { return ((int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.CostOfSkillPointInitialization)).ToString(); }
    }

    public long ResetSkillPoint
    {
        get { return (long)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.CostOfSkillPointInitialization); }
    }
    #endregion


    #endregion //public methods

    #region 이벤트 쇼핑관련 상수 가져오는 부분
    public static short CurWeekIdx
    {
        get { return GameCustomDataService.CurWeekIdx; }
    }

    public static DateTime NextWeekDateTime
    {
        get { return GameCustomDataService.NextWeekDateTime; }
    }

    public static DateTime NextClanWeekDataTime
    {
        get { return GameCustomDataService.NextClanWeekDateTime; }
    }

    public static DateTime UTCNow
    {
        get { return CommonUtil.UTCNow; }
    }

    #endregion


    #region local methods

    #region CheckEditorSyncValues
    public void CheckValues()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();

        builder.Append("Maldives Sync Values\n");

        builder.Append(string.Format("{0}: {1}\n", "maxPowerJab", this.maxPowerJab));
        builder.Append(string.Format("{0}: {1}\n", "maxPowerHook", this.maxPowerHook));
        builder.Append(string.Format("{0}: {1}\n", "maxPowerUppercut", this.maxPowerUppercut));
        builder.Append(string.Format("{0}: {1}\n", "maxResistJab", this.maxResistJab));
        builder.Append(string.Format("{0}: {1}\n", "maxResistHook", this.maxResistHook));
        builder.Append(string.Format("{0}: {1}\n", "maxResistUppercut", this.maxResistUppercut));
        builder.Append(string.Format("{0}: {1}\n", "maxCombinationJab", this.maxCombinationJab));
        builder.Append(string.Format("{0}: {1}\n", "maxCombinationHook", this.maxCombinationHook));
        builder.Append(string.Format("{0}: {1}\n", "maxCombinationUppercut", this.maxCombinationUppercut));
        builder.Append(string.Format("{0}: {1}\n", "maxCriticalJab", this.maxCriticalJab));
        builder.Append(string.Format("{0}: {1}\n", "maxCriticalHook", this.maxCriticalHook));
        builder.Append(string.Format("{0}: {1}\n", "maxCriticalUppercut", this.maxCriticalUppercut));
        builder.Append(string.Format("{0}: {1}\n", "maxSpeedJab", this.maxSpeedJab));
        builder.Append(string.Format("{0}: {1}\n", "maxSpeedHook", this.maxSpeedHook));
        builder.Append(string.Format("{0}: {1}\n", "maxSpeedUppercut", this.maxSpeedUppercut));
        builder.Append(string.Format("{0}: {1}\n", "maxHealth", this.maxHealth));
        builder.Append(string.Format("{0}: {1}\n", "maxRecovery", this.maxRecovery));
        builder.Append(string.Format("{0}: {1}\n", "damageToOtherCharacterHandler", this.damageToOtherCharacterHandler));
        builder.Append(string.Format("{0}: {1}\n", "counterAttackDamageHandler", this.counterAttackDamageHandler));
        builder.Append(string.Format("{0}: {1}\n", "comboAttackDamageHandler", this.comboAttackDamageHandler));
        builder.Append(string.Format("{0}: {1}\n", "winTimeHandler", this.winTimeHandler));
        builder.Append(string.Format("{0}: {1}\n", "playerRemainHPHandler", this.playerRemainHPHandler));
        builder.Append(string.Format("{0}: {1}\n", "counterDamageManagementLevelHandler", this.counterDamageManagementLevelHandler));
        builder.Append(string.Format("{0}: {1}\n", "comboDamageManagementLevelHandler", this.comboDamageManagementLevelHandler));
        builder.Append(string.Format("{0}: {1}\n", "megaPunchHandler", this.megaPunchHandler));
        builder.Append(string.Format("{0}: {1}\n", "koProphecyHandler", this.koProphecyHandler));
        builder.Append(string.Format("{0}: {1}\n", "gainInitiativeHandler", this.gainInitiativeHandler));
        builder.Append(string.Format("{0}: {1}\n", "groggyScoreHandler", this.groggyScoreHandler));
        builder.Append(string.Format("{0}: {1}\n", "criticalSuccessRateHandler", this.criticalSuccessRateHandler));
        builder.Append(string.Format("{0}: {1}\n", "counterScoreHandler", this.counterScoreHandler));
        builder.Append(string.Format("{0}: {1}\n", "comboScoreHandler", this.comboScoreHandler));
        builder.Append(string.Format("{0}: {1}\n", "remainHPAdjustmentHandler", this.remainHPAdjustmentHandler));
        builder.Append(string.Format("{0}: {1}\n", "comboDamageManagementLevelAdjustmentHandler", this.comboDamageManagementLevelAdjustmentHandler));
        builder.Append(string.Format("{0}: {1}\n", "criticalSuccessRateAdjustmentHandler", this.criticalSuccessRateAdjustmentHandler));
        builder.Append(string.Format("{0}: {1}\n", "gameResultScoreHandler", this.gameResultScoreHandler));
        builder.Append(string.Format("{0}: {1}\n", "offenseScoreHandler", this.offenseScoreHandler));
        builder.Append(string.Format("{0}: {1}\n", "defenseScoreHandler", this.defenseScoreHandler));
        builder.Append(string.Format("{0}: {1}\n", "entertainerScoreHandler", this.entertainerScoreHandler));
        builder.Append(string.Format("{0}: {1}\n", "winTimeDecelerationHandler", this.winTimeDecelerationHandler));
        builder.Append(string.Format("{0}: {1}\n", "winTimeMinScoreGuaranteeHandler", this.winTimeMinScoreGuaranteeHandler));
        builder.Append(string.Format("{0}: {1}\n", "gameResultScoreAdjustmentHandler", this.gameResultScoreAdjustmentHandler.ToString()));

        CommonUtil.Log(builder.ToString());
    }
    #endregion

    #endregion //local methods
}
