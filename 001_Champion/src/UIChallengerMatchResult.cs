/*
 * Runs the result screen shown after a challenger-style match. OnEnter reads the finished match
 * from GameManager, PCDataManager, MatchService and the scene Intent. It stores the mode, the win
 * flag and the trophy figures, fills in the title, names, thumbnails and grade texts, and then
 * calls Play to start the win or lose production. A PlayMaker FSM on the same object drives the
 * later steps. The counters' finish callbacks and the end of the production each send it "play",
 * and in non-ranker matches the production end first waits for the player's gold counter to stop.
 * Social matches swap the next button and open a Facebook share path instead.
 */
using Evdebex;
using Evdebex.Clan;
using Evdebex.Common;
using Evdebex.Constants;
using Evdebex.Friend;
using Evdebex.MatchRound;
using Evdebex.StringTable;
using TelteRex;
using System;
using System.Collections;
using UnityEngine;
using JaltaVan;

public class UIChallengerMatchResult : UIPanelActivity
{

	/// <summary>
	/// Holds the sequencers, the target animation and particle events, and the clips for one result
	/// state. The panel keeps one instance for a win and one for a loss.
	/// </summary>
	[Serializable]
   public struct UIProductionMaterial
    {
        [SerializeField]
        private USSequencer _sequence;
        [SerializeField]
        private USSequencer _socialSequence;
        [SerializeField]
        private USPlayAnimEvent2 _targetAnim;
        [SerializeField]
        private USSpawnParticleEvent _targetStolenAnim;
        [SerializeField]
        private AnimationClip small_ani;                                // 작은 격차 승,패
        [SerializeField]
        private AnimationClip middle_ani;                               // 중간 격차 승,패
        [SerializeField]
        private AnimationClip large_ani;                                // 큰 격차 승,패
        [SerializeField]
        private GameObject gold_particle;                               // 트로피 이펙트
        [SerializeField]
        private GameObject friend_Point_particle;                       // 친선 포인트 이펙트

        /// <summary>
        /// Before playing, both sequencers are rewound to time 0, so a replay starts from the
        /// beginning. The end callback is also re-subscribed through ListenPlayEnd, so it is never
        /// doubled.
        /// </summary>
        public void Play(bool isPlayerWin, long lootableGolds, long lootedGolds, USSequencer.PlaybackDelegate OnPlayEnd, bool isSocialmatch = false)
        {
            // A missing social sequencer falls back to the normal one. The method returns without
            // playing only when neither is assigned.
            if(null == _socialSequence) {
                _socialSequence = _sequence;
                if(null == _socialSequence) {
                    return;
                }
            }

            // The stolen-target event spawns the friend-point effect in social matches and the
            // gold effect otherwise. The event is a referenced object, so this assignment outlasts
            // the struct copy.
            _targetStolenAnim._spawnPrefab = GetParticle(isSocialmatch);

            ListenPlayEnd(OnPlayEnd);

            _socialSequence.SetPlaybackTime(0);   
            _sequence.SetPlaybackTime(0);

            if(isSocialmatch) {
                _socialSequence.Play();
            }
            else {
                _sequence.Play();
            }
        }

        /// <summary>
        /// This is the clan overload. It always uses the friend-point particle and plays _sequence.
        /// Unlike the other overload it has no fallback, so both sequencers must be assigned.
        /// </summary>
        public void Play(int winPoint, USSequencer.PlaybackDelegate OnPlayEnd) {

            _targetStolenAnim._spawnPrefab = friend_Point_particle;

            ListenPlayEnd(OnPlayEnd);

            _socialSequence.SetPlaybackTime(0);
            _sequence.SetPlaybackTime(0);

            _sequence.Play();
        }

        /// <summary>
        /// OnPlayEnd is removed before it is added, and added only once when both fields share a
        /// sequencer, so a finish fires OnProductionEnd once however often Play is called.
        /// </summary>
        void ListenPlayEnd(USSequencer.PlaybackDelegate OnPlayEnd) {
            _sequence.PlaybackFinished -= OnPlayEnd;
            _sequence.PlaybackFinished += OnPlayEnd;
            if(_socialSequence != _sequence) {
                _socialSequence.PlaybackFinished -= OnPlayEnd;
                _socialSequence.PlaybackFinished += OnPlayEnd;
            }
        }

        /// <summary>
        /// Stops only _sequence. A running social sequencer is not stopped here.
        /// </summary>
        public void Stop()
        {
            _sequence.Stop();
        }

        /// <summary>
        /// Maps the weight from GameLogicFunc to a clip. Perfect results use the large clip, normal
        /// results the middle one and small results the small one. Any other weight also gets the
        /// middle clip.
        /// </summary>
        AnimationClip GetAnimClip(bool isPlayerWin, long lootableGolds, long lootedGolds)
        {
            eResultWeight res_weight = GameLogicFunc.GetResultWeight(isPlayerWin, lootedGolds, lootableGolds);
            switch(res_weight)
            {
                case eResultWeight.PERFECT_WIN:
                case eResultWeight.PERFECT_LOSE:
                    return large_ani;
                case eResultWeight.NORMAL_WIN:
                case eResultWeight.NORMAL_LOSE:
                    return middle_ani;
                case eResultWeight.SMALL_WIN:
                case eResultWeight.SMALL_LOSE:
                    return small_ani;
                default:
                    return middle_ani;
            }
        }

        /// <summary>
        /// A winPoint of 0 or 5 gives the large clip, and 1 or 4 gives the middle clip. Every other
        /// value, such as 2 or 3, gives the small clip.
        /// </summary>
        AnimationClip GetAnimClip(int winPoint) {
            if(winPoint == 0 || winPoint == 5 ) {
                return large_ani;
            }
            else if(winPoint == 1 || winPoint == 4) {
                return middle_ani;
            }
            else {
                return small_ani;
            }
        }

        GameObject GetParticle(bool isSocialmatch) {
            return isSocialmatch ? friend_Point_particle : gold_particle;
        }
    }


    /// <summary>
    /// Holds the name label, gold counter and thumbnail for one side. The panel has two of these,
    /// _player and _enemy.
    /// </summary>
    [Serializable]
    public struct UIChallengerPlayerUI
    {
        [SerializeField]
        UILabel _dispName;
        [SerializeField]
        UIScoringNaturalNumber _scoring;
        [SerializeField]
        UnityEngine.Renderer _thumbnail;

        /// <summary>
        /// This is false when no counter is assigned or the counter is inactive. WaitGoldScoring
        /// therefore never waits on a hidden counter.
        /// </summary>
        public bool isScoring
        {
            get
            {
                if (_scoring != null && _scoring.gameObject.activeSelf)
                {
                    return _scoring.playing;
                }

                return false;
            }
        }

        /// <summary>
        /// Does nothing when no counter is assigned. The same guard applies to ScoringGold and
        /// EnableGoldScoring.
        /// </summary>
        public void InitScoring(int initGold, int maxGold)
        {
            if (_scoring != null)
                _scoring.Init(initGold, 0, maxGold);
        }

        /// <summary>
        /// Passes 1f in the slot where ScoringTrophyPoint passes its computed duration.
        /// </summary>
        public void ScoringGold(int gold)
        {
            if (_scoring != null)
                _scoring.Play(gold, 1f);
        }

        public void ChangeUserName(string userName)
        {
            // The name is inserted into a string-table format that carries its colour.
            _dispName.text = string.Format(StringTable.Instance.GetItem("Scene_ChallengerMatchResult_NickNameColor"), userName);
        }

        /// <summary>
        /// Each call builds a new unlit transparent material. An empty or null URL swaps the 1x1
        /// texture for the dummy thumbnail from Resources. Otherwise SetProfilePicture fills the
        /// 1x1 texture for the current game mode.
        /// </summary>
        public void SetThumbnail(string url)
        {
            _thumbnail.material = null;

            Material mat = new Material(Shader.Find("Unlit/Transparent Colored"));
            Texture2D tex = new Texture2D(1, 1);

            if (String.IsNullOrEmpty(url))
            {
                tex = Resources.Load("Textures/social_thumbnail_dummy", typeof(Texture2D)) as Texture2D;
            }
            else
            {
                tex.SetProfilePicture(MonoSingleton<GameManager>.instance.curGameMode, url);
            }
            mat.mainTexture = tex;
            _thumbnail.material = mat;
        }
        public void EnableGoldScoring(bool isEnable)
        {
            if (_scoring != null)
                _scoring.gameObject.SetActive(isEnable);
        }
    };
    public UIChallengerPlayerUI _player;
    public UIChallengerPlayerUI _enemy;

    [SerializeField]
    private UIScoringNaturalNumber scoringTrophy;
    [SerializeField]
    private UIScoringNaturalNumber scoringFriendPoint;
    /// <summary>
    /// ScoringTrophyPoint uses these two values for its count duration, which is min(|delta| /
    /// per-second rate, maximum).
    /// </summary>
    [SerializeField]
    private float _TrophyScoringPerSec = 100.0f;
    [SerializeField]
    private float _TrophyScoringDurationMax = 1.0f;
    [SerializeField]
    private UILabelHelper _TrophyPointDeltaLabel;
    [SerializeField]
    private UILabel _titleLabel;
    [SerializeField]
    private UIProductionMaterial _winState;
    [SerializeField]
    private UIProductionMaterial _loseState;

    [SerializeField]
    private GameObject _centerBonus;
    [SerializeField]
    private GameObject _playerBonus;
    
    [SerializeField]
    private GameObject _trophyUI;
    [SerializeField]
    private GameObject _friendPointUI;

    [SerializeField]
    private GameObject nextBtnObject;
    [SerializeField]
    private GameObject socialNextBtnObject;
    [SerializeField]
    private TCImageButton socialSendButton;
    [SerializeField]
    private UILabel descLabel;
    [SerializeField]
    private UISprite socialGradeSprite;

    [SerializeField]
    private UISprite _resultGrade;
    [SerializeField]
    private UILabel _resultGuide;
    [SerializeField]
    private GameObject _lootedGoldGuide;
    [SerializeField]
    private UILabelHelper _resultReward;

    /// <summary>
    /// These are the looted share of lootable gold (player) and the remaining share (enemy). The
    /// gauge callbacks set them.
    /// </summary>
    private float playerSliderValue = 0.0f;
    private float enemySliderValue = 0.0f;

    /// <summary>
    /// _TrophyPointResult is the leader score after the match, and _TrophyPointDelta is the change,
    /// including any mission bonus. The trophy counter starts at result minus delta.
    /// </summary>
    private int _TrophyPointResult = 0;
    private int _TrophyPointDelta = 0;

    private Boolean _IsPlayerWin = false;
    /// <summary>
    /// Only the clan branch of OnEnter assigns this. IsSocialMatch, titles and ranker checks read
    /// whatever value it holds.
    /// </summary>
    private GameType _prevMatchResultMode;

    /// <summary>
    /// UIProductionMaterial is a struct, so this returns a copy. The _socialSequence fallback
    /// inside Play is therefore recomputed on every call rather than stored.
    /// </summary>
    private UIProductionMaterial production
    {
        get
        {
            return _IsPlayerWin ? _winState : _loseState;
        }
    }

    /// <summary>
    /// This is true when the mission changed the leader score by more than zero, or looted more
    /// than zero gold. Lifted comparisons on the nullables treat a missing value as false.
    /// </summary>
    private bool IsUnexpectedMissionClear
    {
        get
        {
            return (MatchService.unexpectedMissionChangedLeaderScore.HasValue &&
                0 < MatchService.unexpectedMissionChangedLeaderScore.Value) ||
                (MatchService.unexpectedMissionLootedGold.HasValue &&
                0 < MatchService.unexpectedMissionLootedGold);
        }
    }

    private bool IsSocialMatch {
        get {
            // Reads the stored mode, whereas IsClanMode reads the live game mode from GameManager.
            return _prevMatchResultMode == GameType.SocialMatchFightMode;
        }
    }

    private bool IsClanMode
    {
        get
        {
            return MonoSingleton<GameManager>.instance.curGameMode.ModeId == GameType.ClanFightMode;
        }
    }


    /// <summary>
    /// The FSM is fetched in OnEnter. Play and the score callbacks send it events, so OnEnter must
    /// run first.
    /// </summary>
    private PlayMakerFSM _fsm;

    [ContextMenu("ENTER")]
    public override void OnEnter()
    {
        base.OnEnter();
        Intent intent = MonoSingleton<GameManager>.instance.GetContext();

        // 랭킹에서 눌렀던 툴팁 삭제
        UIRankToolTip.ToolTipDestory();

        // The FSM must be cached before Play, which runs at the end of this method and sends
        // "reset".
        _fsm = GetComponent<PlayMakerFSM>();

        // 클랜전
        if (IsClanMode)
        {
            _prevMatchResultMode = GameType.ClanFightMode;

            _titleLabel.text = StringTable.Instance.GetItem("Scene_ClanMatchResult_Title");

            // Clan results hide the trophy counter through this FSM variable and skip all trophy,
            // title and gold-counter setup below.
            PlayMakerUtils.SetVariable(_fsm, "isShowTrophyPoint", false);
        }
        else
        {
            PlayMakerUtils.SetVariable(_fsm, "isShowTrophyPoint", true);

            _TrophyPointResult = (int)MonoSingleton<PCDataManager>.instance.LeaderScore;
            // The delta comes from the Intent passed into the scene, while the result comes from
            // the player's current leader score.
            _TrophyPointDelta = intent.GetValue<int>("changedLeaderScore");

            // 우발적 미션 클리어 시, 리더십 점수 추가.
            if(IsUnexpectedMissionClear) {
                _TrophyPointDelta += MatchService.unexpectedMissionChangedLeaderScore.GetValueOrDefault();
            }

            // 보너스가 없는 순수 점수.
            if (scoringTrophy != null)
            {
                // For example, a leader score of 1200 with a delta of 30 starts the counter at
                // 1170. ScoringTrophyPoint later counts it up to 1200.
                int seriesVector = _TrophyPointResult - _TrophyPointDelta;
                scoringTrophy.finishFunc = OnScoringTrophyPointEnd;
                scoringTrophy.Init(seriesVector);
            }
            //친선 포인트 스코어 관련
            if (scoringFriendPoint != null) {
                
                scoringFriendPoint.finishFunc = OnScoringPointEnd;
                // Friend points start at 0, because social matches count the delta itself rather
                // than a total.
                scoringFriendPoint.Init(0);
            }

            _TrophyPointDeltaLabel.Text = GetTrophyDeltaString(_TrophyPointDelta);

            if (_prevMatchResultMode == GameType.RevengeFightMode)
            {
                _titleLabel.text = StringTable.Instance.GetItem("Scene_RevengeMatchResult_Title");
            }
            else if (_prevMatchResultMode == GameType.RankerMatchFightMode)
            {
                _titleLabel.text = StringTable.Instance.GetItem("Scene_RankerMatchResult_Title");
            }
            else if(IsSocialMatch) {
                _titleLabel.text = StringTable.Instance.GetItem("Scene_FriendMatchResult_Title");
            }
            else
            {
                _titleLabel.text = StringTable.Instance.GetItem("Scene_ChallengerMatchResult_Title");
            }

            // Gold counters are hidden in ranker and social matches. That hiding also makes
            // _player.isScoring false for them.
            _player.EnableGoldScoring(_prevMatchResultMode != GameType.RankerMatchFightMode && !IsSocialMatch);
            _enemy.EnableGoldScoring(_prevMatchResultMode != GameType.RankerMatchFightMode && !IsSocialMatch);
        }

        // 친선 전투 다음 버튼
        socialNextBtnObject.SetActive(false);

        // The win flag must be set before Play, because the production property chooses the win or
        // lose material from it.
        _IsPlayerWin = MonoSingleton<GameManager>.instance.isPlayerWin;

        // 닉네임과 썸네일 이미지
        _player.SetThumbnail(MonoSingleton<PCDataManager>.instance.ThumbnailUrl);
        _player.ChangeUserName(MonoSingleton<PCDataManager>.instance.userName);
        _enemy.SetThumbnail(MonoSingleton<GameManager>.instance.searchedData.Thumbnail_Url);
        _enemy.ChangeUserName(MonoSingleton<GameManager>.instance.searchedData.name);

        // InitUI and Play run last, after the mode, win flag and trophy figures are all set.
        InitUI();

        Play();
    }


    // 매치 연출 끝나고 보여줄 UI 설정
    void InitUI() {

        // Clan results get no grade, guide or reward text.
        if(!IsClanMode) {
            MatchResultGrade grade = GameLogicFunc.GetMatchResultGrade();

            // 친선 PVP가 아닐 경우 기본 스프라이트 설정.
            if(null != _resultGrade) {
                _resultGrade.SetMatchResultGrade(grade);
            }

            //친선 PVP일 경우 스프라이트 설정
            if(null != socialGradeSprite) {
                socialGradeSprite.SetMatchResultGrade(grade);
            }

            if(null != descLabel) {
                // Uses 0 when the constant table has no friend-fight ratio entry.
                double multiplyWeight =
                    ConstantTable.Items.ContainsKey(ConstantsType.FRIENDFIGHT_REWARD_POINTRATIO) ?
                    ConstantTable.Items[ConstantsType.FRIENDFIGHT_REWARD_POINTRATIO] : 0;

                // The delta is divided by the ratio and scaled to a percentage. For example, a
                // delta of 30 with a ratio of 1.5 gives 2000.
                int weight = (int)MathExt.RoundDown( (_TrophyPointDelta / multiplyWeight) * 100);

                descLabel.text = StringTable.Instance.Format(
                    "Scene_FriendMatchResult_RewardResultGuide",
                    grade.ToString(),
                    weight
                    );
            }

            if (null != _resultGuide)
            {
                // The guide key is built from the grade's enum name.
                var key = string.Format("Label_GameResult_RankResultGuide_Rank{0}", grade);
                string format = "Scene_ChallengerMatchResult_RankResultGuide_Color";

                _resultGuide.text = StringTable.Instance.Format(format,
                    StringTable.Instance.GetItem(key));
            }
            
            
            if (_prevMatchResultMode == GameType.RankerMatchFightMode)
            {
                if (_resultReward != null)
                {
                    _resultReward.gameObject.SetActive(false);
                }
            }
            else if (_resultReward != null)
            {
                var data = MonoSingleton<GameManager>.instance.searchedData;
                // The looted share is floored to a whole percentage. For example, 750 looted of
                // 1000 lootable gives 75.
                _resultReward.DoRefresh(Mathf.FloorToInt((float)data.lootedGold / (float)data.lootableGold * 100f));
            }
        }
    }

    /// <summary>
    /// Truncates cur toward zero and formats it with group separators. For example, 12345.7 becomes
    /// 12,345 in a culture that uses commas.
    /// </summary>
    string GetTrophyPointString(double cur, double min, double max)
    {
        long curLong = (long) cur;
        return StringTable.Instance.Format("Scene_ChallengerMatchResult_MyTrophy",
                                                     curLong.ToString("n0"));

    }

    string GetTrophyDeltaString(int delta)
    {
        string colorKey = string.Empty;
        // A delta of zero uses the plus format. A negative delta keeps its own minus sign from
        // "n0", so -25 becomes -25.
        if (delta >= 0)
        {
            colorKey = "Scene_ChallengerMatchResult_AcquiredTrophy_Plus";
        }
        else
        {
            colorKey = "Scene_ChallengerMatchResult_AcquiredTrophy_Minus";
        }

        return StringTable.Instance.Format(colorKey, delta.ToString("n0"));

    }

    void Play()
    {
        // The FSM is reset before the production starts, so a replay runs its states again from
        // the start.
        _fsm.SendEvent("reset");

        if (IsClanMode)
        {
            // Clan results play the clan overload with a fixed winPoint of 5.
            production.Play(5, OnProductionEnd);
        }
        else
        {
            int enemyMaxGold = (int)MonoSingleton<GameManager>.instance.searchedData.lootableGold;
            int playerInitGold = 0;

            // 우발적 미션 보상 골드
            if(MatchService.unexpectedMissionLootedGold.HasValue) {

                // Mission gold raises the player counter's ceiling. For example, 1000 lootable
                // plus 200 mission gold allows counting up to 1200.
                enemyMaxGold += (int) MatchService.unexpectedMissionLootedGold.Value;
            }

            _player.InitScoring(playerInitGold, enemyMaxGold);

            // 손이 올라옴..
            _enemy.InitScoring((int)MonoSingleton<GameManager>.instance.searchedData.lootableGold, (int)MonoSingleton<GameManager>.instance.searchedData.lootableGold);

            production.Play(MonoSingleton<GameManager>.instance.isPlayerWin,
                            MonoSingleton<GameManager>.instance.searchedData.lootableGold,
                            MonoSingleton<GameManager>.instance.searchedData.lootedGold,
                            OnProductionEnd,
                            IsSocialMatch
                            );
        }
    }

    /// <summary>
    /// Polls once per frame until the player's gold counter stops, then advances the FSM. Stop
    /// cancels it by name, which works because OnProductionEnd starts it by name.
    /// </summary>
    IEnumerator WaitGoldScoring()
    {
        while (_player.isScoring)
        {
            yield return null;
        }

        OnScoringGoldEnd();
    }

    void Stop()
    {
        production.Stop();

        // Resets the trophy counter to its starting value, so the following Play can count it
        // again.
        int seriesVector = _TrophyPointResult - _TrophyPointDelta;

        if (scoringTrophy != null)
        {
            scoringTrophy.Init(seriesVector);
        }

        // Ranker matches never start the waiting coroutine, so the FSM is advanced directly
        // instead.
        if (_prevMatchResultMode == GameType.RankerMatchFightMode)
        {
            OnScoringGoldEnd();
        }
        else
        {
            StopCoroutine("WaitGoldScoring");
        }
    }

    float CalcPlayerSliderValue()
    {
        // For example, 250 looted of 1000 lootable gives 0.25.
        return (float)MonoSingleton<GameManager>.instance.searchedData.lootedGold / (float)MonoSingleton<GameManager>.instance.searchedData.lootableGold;
    }

    float CalcEnemySliderValue()
    {
        // The remainder is cast to int before dividing. For example, 1000 - 250 gives 750 / 1000 =
        // 0.75.
        var remainingGolds = (int)(MonoSingleton<GameManager>.instance.searchedData.lootableGold - MonoSingleton<GameManager>.instance.searchedData.lootedGold);
        return (float)remainingGolds / (float)MonoSingleton<GameManager>.instance.searchedData.lootableGold;
    }

    // 승리한 경우. 씬 로딩이 끝나면 호출.
    void OnGuageStart_WinState()
    {
        playerSliderValue = CalcPlayerSliderValue();
        enemySliderValue = CalcEnemySliderValue();

        int scoringGold = (int) MonoSingleton<GameManager>.instance.searchedData.lootedGold;

        // 우발적 보스전 승리.
        if(IsUnexpectedMissionClear) {
            scoringGold += (int) MatchService.unexpectedMissionLootedGold.GetValueOrDefault();
        }

        if (_prevMatchResultMode != GameType.RankerMatchFightMode)
        {
            _player.ScoringGold(scoringGold);
            _enemy.ScoringGold((int)(MonoSingleton<GameManager>.instance.searchedData.lootableGold - MonoSingleton<GameManager>.instance.searchedData.lootedGold));
        }
    }

    /// <summary>
    /// Social matches show the social grade sprite. Non-clan, non-ranker matches show the grade
    /// sprite and the looted-gold guide.
    /// </summary>
    void ShowLootedGold() {
        if(IsSocialMatch) {
            socialGradeSprite.gameObject.SetActive(true);
        }
        else if(!IsClanMode) {

            //랭커 매치가 아닐 경우 결과 등급 표시
            if(_prevMatchResultMode != GameType.RankerMatchFightMode) {
                _resultGrade.gameObject.SetActive(true);
                _lootedGoldGuide.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Exactly one of the two next buttons is shown when both are assigned: the social one in
    /// social matches and the normal one otherwise.
    /// </summary>
    void OnShowNextBtn() {

        if(null != nextBtnObject) {
            nextBtnObject.SetActive(!IsSocialMatch);
        }
        if(null != socialNextBtnObject) {
            socialNextBtnObject.SetActive(IsSocialMatch);
        }
        if(IsSocialMatch) {
            // 전송 버튼 
            socialSendButton.isEnabled = Facebook.Unity.FB.IsLoggedIn;

            FriendProfileData data = MaldivesSocialFriend.Instance.Find(eFriendType.Friend, MonoSingleton<GameManager>.instance.searchedData.memberIdx);
            if(null == data || !FBManager.IsFacebookFriend(data.FacebookId)) {
                socialSendButton.isEnabled = false;
            }
        }
    }

    // 결과 UI를 설정 하기 이전 시점.
    // 예시 : 패배 -> 실패시 최종 골드 표시
    void OnGuageFIrst_LoseState()
    {
        // Unlike the win state, this adds no mission gold to the player's count.
        playerSliderValue = CalcPlayerSliderValue();
        enemySliderValue = CalcEnemySliderValue();

        // 승패 상관없이. 최종적으로 출력하는 값.
        //첫 번째 출력 값도 숫자 카운팅이 되도록.
        if (_prevMatchResultMode != GameType.RankerMatchFightMode)
        {
            _player.ScoringGold((int)MonoSingleton<GameManager>.instance.searchedData.lootedGold);
            _enemy.ScoringGold((int)(MonoSingleton<GameManager>.instance.searchedData.lootableGold - MonoSingleton<GameManager>.instance.searchedData.lootedGold));
        }
    }

    // 결과 UI가 설정 된 이후.
    void OnGuageSecond_LoseState()
    {
    }

    public void SetClanResultData(ClanMatchAnalytics analytics, ClanWarStageInfo stageInfo, int acquireWinPoint)
    {
    }

    /// <summary>
    /// ListenPlayEnd registers this on the production sequencers. Non-ranker matches wait for the
    /// player's gold count to finish before advancing the FSM.
    /// </summary>
    public void OnProductionEnd(USSequencer seq)
    {
        if (_prevMatchResultMode == GameType.RankerMatchFightMode)
        {
            OnScoringGoldEnd();
        }
        else
        {
            StartCoroutine("WaitGoldScoring");
        }
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    // 툴바 다시 갱신할 때 호출됨
    public override void Refresh()
    {
        base.Refresh();
    }

	/// <summary>
	/// Unloads loaded files before asking the current game mode to move on.
	/// </summary>
	public void OnNext()
    {
        // 파일 언로드
        MemoryManager.UnloadAll(false);

		GoToNextScene();
    }

    /// <summary>
    /// Shows a confirmation popup, and its OK button runs SendFacebookResultMessage. Without
    /// opponent data, nothing happens.
    /// </summary>
    public void OnSendMessage() {
        // 사용자 데이터가 없다 들어 오면 안된다.
        if(null == MonoSingleton<GameManager>.instance.searchedData) {
            return;
        }

        // 친선 포인트 첫번째 팝업 처리 해줌 
        var title = StringTable.Instance.GetItem("Popup_Globalfriendmenu_Socialmatchresult_Share_Title");
        
        var desc = StringTable.Instance.GetItem("Popup_Globalfriendmenu_Socialmatchresult_Share_Description");
        var btn = StringTable.Instance.GetItem("Popup_Globalfriendmenu_Socialmatchresult_Share_Button");
        var illust = "Ch_Npc_Ringgirl_01";

        UIPopupActivity.OnClickAction action = SendFacebookResultMessage;

        UIPopupUtil.ShowIllustOKPopup(title, desc, btn, illust, action);
    }

    /// <summary>
    /// Returns silently when the opponent is not in the friend list. Otherwise the button is
    /// disabled before the request goes out, so a second press cannot resend it.
    /// </summary>
    void SendFacebookResultMessage() {
        // 사용자 데이터가 없다 들어 오면 안된다.
        FriendProfileData data = MaldivesSocialFriend.Instance.Find(eFriendType.Friend, MonoSingleton<GameManager>.instance.searchedData.memberIdx);
        if(null == data) { return; }
        socialSendButton.isEnabled = false;

        var title = StringTable.Instance.GetItem("Push_Globalfriendmenu_Socialmatchresult_Share_Title");
        var message = StringTable.Instance.Format(
            "Push_Globalfriendmenu_Socialmatchresult_Share",
            FBManager.GetUserName()
            );

        FBGraph.SendFacebookMessage(data.FacebookId, title, message, OnFacebookPointRequestCallback);
    }

	/// <summary>
	/// Runs when the Graph request returns and shows the share-success popup.
	/// </summary>
	static void OnFacebookPointRequestCallback(Facebook.Unity.IResult result)
	{
        UIPopupUtil.ShowCommonPopup(
            StringTable.Instance.GetItem("Popup_Globalfriendmenu_Socialmatchresult_Sharesuccess_Title"),
            StringTable.Instance.GetItem("Popup_Globalfriendmenu_Socialmatchresult_Sharesuccess_Description")
            );
    }

    /// <summary>
    /// On success, the popup depends on whether the opponent blocks messages, and both popups lead
    /// to OnNext. On failure, the server-failure popup also leads to OnNext.
    /// </summary>
    private void OnCompleteSentMessage(MaldivesResult result) {


        // 팝업 출력 처리
        if(result.isSuccess) {

            // 메시지 거부한 상대일 경우
            if(FriendService.GetMessageBlocked(MonoSingleton<GameManager>.instance.searchedData.memberIdx)) {
                UIPopupUtil.ShowCommonPopup(
                    StringTable.Instance.GetItem("Popup_FriendMatchResultSend_MessageOff_Title"),
                    StringTable.Instance.GetItem("Popup_FriendMatchResultSend_MessageOff_Desc"),
                    true,
                    OnNext
                    );
            }
            // 일반 상대일 경우
            else {
                UIPopupUtil.ShowCommonPopup(
                    StringTable.Instance.GetItem("Popup_FriendMatchResult_BoastTitle"),
                    StringTable.Instance.GetItem("Popup_FriendMatchResult_SendSuccess"),
                    true,
                    OnNext
                    );
            }

            socialSendButton.isEnabled = false;
        }
        else {
            UIPopupShortcut.CreateServerRequestFailed(result, OnNext);
        }
    }

    public void ScoringTrophyPoint()
    {
        // For example, with the defaults, a delta of 30 counts for 0.3 seconds, while a delta of
        // 250 would need 2.5 seconds and is capped at 1.0.
        float duration = Mathf.Min(Mathf.Abs(_TrophyPointDelta) / _TrophyScoringPerSec, _TrophyScoringDurationMax);

        UIScoringNaturalNumber scoringPoint = null;
        int delta = 0;

        _trophyUI.SetActive(!IsSocialMatch);
        _friendPointUI.SetActive(IsSocialMatch);

        // Social matches count the friend-point delta up from 0. Other matches count the trophy
        // counter to the absolute result set up in OnEnter.
        if(IsSocialMatch) {
            scoringPoint = scoringFriendPoint;
            delta = _TrophyPointDelta;
        }
        else {
            scoringPoint = scoringTrophy;
            delta = _TrophyPointResult;
        }

        if (scoringPoint != null)
        {
            // 만약 숫자가 카운팅 되고 있다면 리턴.
            if (scoringPoint.playing)
            {
                // A counter that is already running makes repeat calls no-ops. The grade and bonus
                // objects below are then also left untouched.
                return;
            }

            scoringPoint.Play(delta, duration);
        }
        else
        {
            return;
        }

        _resultGrade.gameObject.SetActive(_prevMatchResultMode != GameType.RankerMatchFightMode && !IsSocialMatch);
        socialGradeSprite.gameObject.SetActive(IsSocialMatch);

        // 우발적 보스전 승리.
        if(IsUnexpectedMissionClear) {

            if(MatchService.unexpectedMissionChangedLeaderScore.HasValue) {
                if(MatchService.unexpectedMissionChangedLeaderScore.Value > 0.0f) {
                    _centerBonus.SetActive(true);
                }
            }

            if(MatchService.unexpectedMissionLootedGold.HasValue) {
                if(MatchService.unexpectedMissionLootedGold.Value > 0.0f) {
                    _playerBonus.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// This and the two trophy and friend-point callbacks below all advance the FSM the same way.
    /// </summary>
    void OnScoringGoldEnd()
    {
        _fsm.SendEvent("play");
    }

    void OnScoringTrophyPointEnd()
    {
        _fsm.SendEvent("play");
    }

    void OnScoringPointEnd()
    {
        _fsm.SendEvent("play");
    }

    // NEXT 버튼 눌렀을때. 정보 메시지로 이동.
    void GoToNextScene()
	{
		// Moves on through GameModeManager's current mode, not GameManager's.
		MonoSingleton<GameModeManager>.instance.curGameMode.Next();
	}

    public void OnTooltipPress(GameObject target)
    {
        if(target == null)
        {
            return;
        }


        // A null target is ignored before the rank tooltip is started.
        UIRankToolTip.OnToolTipStart(target);
    }

    // 버튼에서 손 땟을때
    public void OnTooltipRelease()
    {
        UIRankToolTip.OnGloveRelease();
    }

    [ContextMenu("Replay")]
    public void Replay()
    {
        // Stop rewinds the counters and cancels waiting, and Play then resets the FSM and restarts
        // the production.
        Stop();
        Play();
    }
}
