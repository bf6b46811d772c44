/*
 * Manages rewarded video ads from the Google Mobile Ads SDK, along with the game's per-ad cooldown
 * state. Server data from Init or Refresh fills a table of ad units keyed by ID. A unit that newly
 * enters cooldown marks its group as active, and while the group is active IsReady rejects that
 * group's ads until Reset clears it. Ads stay off until the unlock tutorial and indicator named by
 * AdTable are complete, which is rechecked through tutorial-end events. A video is requested at
 * start-up, a failed load schedules a retry, and a close after a reward requests the next video.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using TelteRex;
using TelteRex.LitJson;
using TelteRex.Util;
using Evdebex.Advertisement;
using Evdebex.Xml;
using Evdebex.Tutorial;


namespace Champion.Advertisement
{
	public class AdManager : MonoSingleton<AdManager>
	{
		public static class Name
		{
			public const string SkillTraining = "SkillTraining";
			public const string PromoterBonus = "PromoterBonus";
			public const string InstantRecovery = "InstantRecovery";
			/// <summary>
			/// The value here is "MissionBonus", which differs from the member name.
			/// </summary>
			public const string SuperRichMissionBonus = "MissionBonus";
			public const string RotationShop = "RotationShop";
			public const string Mail = "Mail";
			public const string BoxOpen = "BoxOpen";
			public const string LeagueSearch = "LeagueSearch";
            public const string GroupMatchRecharge = "GroupMatchRecharge";
		    public const string Staff = "Staff";
		    public const string GymGoodsRepair = "GymGoodsRepair";
        }

        /// <summary>
        /// Seconds LoadVideoRetry waits when there is no config or the configured retry time is
        /// zero.
        /// </summary>
        public const float DefaultRetryTime = 60f;

		public event Action Updated;	// 광고 상품 목록 변경 이벤트

        // Admob Video
        private RewardBasedVideoAd rewardBasedVideo;
		private AdRequest requestVideo;
        /// <summary>
        /// Set by the reward event and passed to Show callbacks on close; cleared before each Show
        /// and on reset.
        /// </summary>
        private bool rewarded = false;
	    /// <summary>
	    /// Holds the callbacks of the current Show; the close handler removes them again using
	    /// tempActionList.
	    /// </summary>
	    private event Action<bool> onShow;
	    /// <summary>
	    /// Raised with true when a video loads and false when loading fails.
	    /// </summary>
	    public event Action<bool> onLoad;

	    /// <summary>
	    /// Placement name attached to the video-start and reward log entries.
	    /// </summary>
	    private string _curAdName = string.Empty;
        public string curAdName
        {
            get
            {
                return _curAdName;
            }
            set
            {
                _curAdName = value;
            }
        }

        // 광고 패키지 정보
		private Dictionary<int, AdUnit> units = new Dictionary<int, AdUnit>();

        // 광고 그룹별 활성화 상품
		private Dictionary<Group, AdUnit> actives = new Dictionary<Group, AdUnit>();

		public override bool destroyOnLoad { get { return false; } }

		/// <summary>
		/// Set only by Validate and OnReset; once true, Validate no longer recomputes it.
		/// </summary>
		public bool Active { get; private set; }
		/// <summary>
		/// Ads are usable only when an AdMob config exists and reports itself valid.
		/// </summary>
		public bool Use { get { return Config != null && Config.isValid; } }
        public bool Loaded { get { return rewardBasedVideo != null && rewardBasedVideo.IsLoaded(); } }

		private AdmobConfig Config { get { return Util.Settings<Util.Configuration>.Instance.AdMob; } }

		public bool IsActive(Group group)
		{
			// Group.None never counts as active.
			if (group == Group.None)
				return false;
			return actives.ContainsKey(group);
		}

		public AdUnit Get(int adId)
		{
			AdUnit unit = null;
			if (units != null)
			{
				units.TryGetValue(adId, out unit);
			}
			return unit;
		}

		public bool IsCooldown(int adId)
		{
			var unit = Get(adId);
			return IsCooldown(unit);
		}

		public bool IsCooldown(AdUnit unit)
		{
			// A null unit, such as one for an unknown ID, is never in cooldown.
			if (unit == null)
				return false;
			return !unit.CooldownTime.IsExpired();
		}

		void Start()
		{
			InitAdMob();
			// A system reset clears all ad state through OnReset.
			TelteRexController.Instance.OnSystemReset += OnReset;
		}

		public override void Init(Intent it)
		{
			// Clears previous state first, so units from an earlier session do not linger.
			OnReset();
			base.Init(it);

			if (it.Contains("AD_INFO_LIST"))
			{
				var data = it["AD_INFO_LIST"] as List<AdUnit>;
				if (data != null)
				{
				    foreach (var item in data)
				    {
				        // A later entry with the same ID replaces an earlier one; unlike Refresh,
				        // this marks no group active and raises no Updated.
				        units[item.ID] = item;
                    }
				}
			}

			if (!Use)
				return;

			Validate();

			// While ads are still locked, tutorial and indicator completion trigger a recheck.
			if (!Active)
			{
				OutGameTutorialManager.instance.TutorialEnd += OnTutorialEnd;
				OutGameTutorialManager.instance.IndicatorEnd += OnIndicatorEnd;
			}
		}

		void OnTutorialEnd(int tutorialId)
		{
			Validate();
		}

		void OnIndicatorEnd(int indicatorId)
		{
			Validate();
		}

		public override void OnReset()
		{
			Active = false;
			rewarded = false;
            units.Clear();
			actives.Clear();
		}

		void Validate()
		{
			if (!Use)
			{
				Active = false;
				return;
			}

			// Each check applies only if that tutorial or indicator exists in the table, so if
			// neither exists the result is true; on success the tutorial handlers are detached.
			if (!Active)
			{
				bool result = true;
				var table = AdTable.Instance;
				var tutTable = TutorialTable.Instance;
				if (tutTable.IsExistTutorial(table.UnlockTutorialId))
					result &= OutGameTutorialManager.instance.IsOutGameCompleteTutorial(table.UnlockTutorialId);
				if (tutTable.IsExistIndicator(table.UnlockIndicatorId))
					result &= OutGameTutorialManager.instance.IsCompleteIndicator(table.UnlockIndicatorId);
				if (result)
				{
					OutGameTutorialManager.instance.TutorialEnd -= OnTutorialEnd;
					OutGameTutorialManager.instance.IndicatorEnd -= OnIndicatorEnd;
				}
				Active = result;
			}
		}

		public void Refresh(JsonData json)
		{
			// Without the key nothing changes and Updated is not raised.
			if (json.ContainsKey("AD_INFO_LIST"))
			{
				var list = JsonMapper.ToObject<List<AdUnit>>(json["AD_INFO_LIST"].ToJson());
				Refresh(list);
			}
		}

		public bool IsReady(int adId)
		{
			// Ready means unlocked, a video loaded, this ad not cooling down, and its AdTable
			// group not active; an ad missing from AdTable skips the group check.
			if (!Active || !Loaded)
				return false;

			if (IsCooldown(adId))
				return false;
			var table = AdTable.Instance;
			var unit = table.Get(adId);
			if (unit != null && IsActive(unit.Group))
				return false;

			return true;
		}

		public bool GetCooldownTime(int adId, out DateTime time)
		{
			// For an unknown ID the output is the current UTC time and the result is false.
			time = CommonUtil.UTCNow;
			AdUnit unit = null;
			units.TryGetValue(adId, out unit);
			if (unit != null)
				time = unit.CooldownTime;
			return unit != null;
		}

        public void Show(Action<bool> callback, string adname)
        {
            Show(callback);
        }

        public bool IsLoaded(string adname)
        {
            return Loaded;
        }

        public void LoadVideo(string adname)
        {
            RequestRewardBasedVideo();
        }

        public void Show(Action<bool> callback)
		{
			// Without a loaded video the callback gets false at once and nothing is shown.
			if (!Loaded)
			{
				if (callback != null)
					callback(false);
				return;
			}
			onShow += callback;
			tempActionList.Add(callback);
			// Clearing the flag means only a reward from this viewing reaches the callbacks.
			rewarded = false;

			MemoryManager.UnloadAll();
			rewardBasedVideo.Show();
		}

		public void LoadVideo()
		{
			RequestRewardBasedVideo();
		}

		public void Reset(Group group)
		{
            if (actives == null)
                return;
			// Lets IsReady accept the group's ads again.
			actives.Remove(group);
		}

		void Refresh(List<AdUnit> items)
		{
			if (items == null)
				return;
			foreach (var item in items)
			{
				Refresh(item);
			}
			// Raised once per list, after every unit has been applied.
			if (Updated != null)
				Updated();
		}

		void Refresh(AdUnit unit)
		{
			if (unit == null)
				return;

			// Only a change from not cooling down to cooling down records the group; for example,
			// a stored unit that has expired (old false) replaced by one whose CooldownTime is in
			// the future (new true) records the group, while refreshing a unit that is already
			// cooling down leaves actives untouched.
			var old = IsCooldown(unit.ID);
			units[unit.ID] = unit;
			var newadded = IsCooldown(unit);

			if (newadded && newadded != old)
			{
				if (unit.HasGroup)
					actives[unit.Group] = unit;
			}
		}

		void InitAdMob()
		{
			// Runs only when ads are configured and the video object does not exist yet.
			if (!Use || rewardBasedVideo != null)
                return;
			MobileAds.Initialize(Config.AppId);

            // Ad audio follows the background music mute and volume options.
            MobileAds.SetApplicationMuted(!Options.bgm);
            MobileAds.SetApplicationVolume(Options.bgmVolume);

            rewardBasedVideo = RewardBasedVideoAd.Instance;

            rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
			rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
			rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
			rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
			rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
			rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
			rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;

			// Handlers are attached before the first request so its loaded or failed event is
			// caught.
			RequestRewardBasedVideo();
		}

		void OnDestroy()
		{
			if (rewardBasedVideo == null)
				return;

			rewardBasedVideo.OnAdLoaded -= HandleRewardBasedVideoLoaded;
			rewardBasedVideo.OnAdFailedToLoad -= HandleRewardBasedVideoFailedToLoad;
			rewardBasedVideo.OnAdOpening -= HandleRewardBasedVideoOpened;
			rewardBasedVideo.OnAdStarted -= HandleRewardBasedVideoStarted;
			rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
			rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoClosed;
			rewardBasedVideo.OnAdLeavingApplication -= HandleRewardBasedVideoLeftApplication;
		}

		void RequestRewardBasedVideo()
		{
			// A non-null requestVideo marks a load in flight; further requests are dropped until a
			// load handler clears it.
			if (requestVideo != null || Loaded)
				return;

			if (!Use)
				return;

			var builder = new AdRequest.Builder();
            string unitId = Config.Unitd;
            requestVideo = builder.Build();
            rewardBasedVideo.LoadAd(requestVideo, unitId);
			LogManager.instance.UserAction(LogBase.ActionName.ADMOB_LOAD_REQUEST);
		}

		// 로딩에 성공하거나 실패할 시 로그를 남김, 실제 로딩여부는 AdManager.Loaded에서 체크
		public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
		{
			requestVideo = null;
			if (onLoad != null)
				onLoad(true);
			LogManager.instance.UserAction(LogBase.ActionName.ADMOB_LOAD_SUCCESS);
		}

		public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
		{
			// Clearing the pending request lets the scheduled retry issue a new one.
			requestVideo = null;
			if (onLoad != null)
				onLoad(false);
			LogManager.instance.UserAction(LogBase.ActionName.ADMOB_LOAD_FAIL);
            StartCoroutine(LoadVideoRetry());
		}

        private IEnumerator LoadVideoRetry()
        {
            float retryTime = Config != null ? Config.RetryTime : 0f;
            if (retryTime == 0f)
                retryTime = DefaultRetryTime;
            // After the wait, the request is still skipped if one is pending or a video is already
            // loaded.
            yield return YieldInstructionCache.WaitForSecondsRealtime(retryTime);
            RequestRewardBasedVideo();
        }

        /// <summary>
        /// 퍼스트 클릭
        /// 한번이라도 발생하면 Adclick_First
        /// </summary>
        public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
		{
            // Both the first-click and general click actions are sent on every opening.
            MarketingToolManager.instance.UserAction(MarketingBase.ActionName.Adclick_First);
            MarketingToolManager.instance.UserAction(MarketingBase.ActionName.Adclick);
        }

		public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
		{
            LogManager.instance.UserAction(LogBase.ActionName.ADMOB_VIDEO_START, _curAdName);
        }

		public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
		{
            if (onShow != null)
			{
				// Each pending callback gets the reward flag once and is then unsubscribed, so it
				// fires for one viewing only.
				onShow(rewarded);
                foreach (var act in tempActionList)
                {
                    onShow -= act;
                }
                tempActionList.Clear();

            }
			// A new video is requested here only after a reward was earned.
			if (rewarded)
			{
				RequestRewardBasedVideo();
			}
		}

		public void HandleRewardBasedVideoRewarded(object sender, Reward args)
		{
			string type = args.Type;
			double amount = args.Amount;
			LogManager.instance.UserAction(LogBase.ActionName.ADMOB_VIDEO_REWARD, _curAdName);
			// Only records the reward; any payout is left to the Show callbacks when the ad
			// closes.
			rewarded = true;
		}

		public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
		{
			LogManager.instance.UserAction(LogBase.ActionName.ADMOB_VIDEO_LEFT);
		}

        /// <summary>
        /// Tracks the callbacks added to onShow so the close handler can remove exactly those.
        /// </summary>
        private static List<Action<bool>> tempActionList = new List<Action<bool>>();
    }
}
