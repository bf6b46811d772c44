/*
 * Data shapes for match history and match results, filled from database rows by column number or
 * from JSON by name. MatchLogItem is one logged match against a target member. On first read it
 * builds a TARGET_PROFILE from its own name, image and country fields, and it answers whether the
 * target is protected or can be revenged, depending on the mode. MatchResult carries the score
 * components and caps of a finished match, sums them into capped totals, and turns the capped
 * acquire score into a grade index through MatchResultGradeTable.
 */
using System;
using System.Collections.Generic;
using Evdebex.Database;
using Evdebex.Rewards;
using Evdebex.Xml;
using TelteRex.LitJson;


namespace Evdebex.MatchRound
{
	/// <summary>
	/// Profile columns 0 to 3 of a user row; LastLoginDate stays DateTime.MinValue when nothing is
	/// assigned, as in the profile that TARGET_PROFILE builds.
	/// </summary>
	[DatabaseResult]
	public class UserCommonProfile
	{
		[DatabaseColumn( 0 )]
		[JsonAttrib( Name = "USER_NAME" )]
		public string UserName;

		[DatabaseColumn( 1 )]
		[JsonAttrib( Name = "THUMBNAIL_URL" )]
		public string ThumbnailUrl;

		/// <summary>
		///국가 값 
		/// </summary>
		[DatabaseColumn( 2 )]
		[JsonAttrib( Name = "COUNTRY" )]
		public string COUNTRY;

		/// <summary>
		///마지막 로그인 날짜
		/// </summary>
		[DatabaseColumn( 3 )]
		[JsonAttrib( Name = "LAST_LOGIN_DATE" )]
		public DateTime LastLoginDate = DateTime.MinValue;
	}


	/// <summary>
	/// Wraps a UserCommonProfile; MatchLogItem.TARGET_PROFILE returns one of these.
	/// </summary>
	public class MatchAttacker
	{
		public UserCommonProfile commonProfile {get;set;}
	}

    /// <summary>
    /// Column ordinals are not contiguous (0 to 10, then 20 to 23, then 60 to 65), so a new field
    /// needs the ordinal its column actually has in the result.
    /// </summary>
    [DatabaseResult]
    public class MatchLogItem
    {
        [DatabaseColumn(0)]
        [JsonAttrib(Name = "MATCH_SN")]
        public long MATCH_SN;

        [DatabaseColumn(1)]
        [JsonAttrib(Name = "TARGET_MEMBER_IDX")]
        public long TARGET_MEMBER_IDX;

        [DatabaseColumn(2)]
        [JsonAttrib(Name = "MATCH_DATE")]
        public DateTime MATCH_DATE;

        [DatabaseColumn(3)]
        [JsonAttrib(Name = "MODE_TYPE")]
        public eModeType MODE_TYPE;

        [DatabaseColumn(4)]
        [JsonAttrib(Name = "MATCH_TYPE")]
        public eMatchType MATCH_TYPE;

        [DatabaseColumn(5)]
        [JsonAttrib(Name = "WIN")]
        public bool WIN;

        [Obsolete("사용하지 않는 기능입니다.")]
        [DatabaseColumn(6)]
        [JsonAttrib(Name = "LOOTED_GOLD")]
        public int LOOTED_GOLD;

        [DatabaseColumn(7)]
        [JsonAttrib(Name = "PLAYED_ROUND_TIME")]
        public short PLAYED_ROUND_TIME;

        [DatabaseColumn(8)]
        [JsonAttrib(Name = "LEADER_SCORE")]
        public short LEADER_SCORE;

        [DatabaseColumn(9)]
        [JsonAttrib(Name = "IS_REVENGED")]
        public bool IS_REVENGED;

        [DatabaseColumn(10)]
        [JsonAttrib(Name = "IS_REPORTED")]
        public bool IS_REPORTED;

        [DatabaseColumn(20)]
        [JsonAttrib(Name = "MEMBER_NAME")]
        public string MemberName;

        /// <summary>
        /// ProfileImgUrl is written as THUMBNAIL_URL and is the image field TARGET_PROFILE uses;
        /// Profile_ImgURL is a separate column.
        /// </summary>
        [DatabaseColumn(21)]
        [JsonAttrib(Name = "THUMBNAIL_URL")]
        public string ProfileImgUrl;

        /// <summary>
        /// The field named Country is written to JSON as PUBLIC_DATA and is what TARGET_PROFILE
        /// copies into COUNTRY.
        /// </summary>
        [DatabaseColumn(22)]
        [JsonAttrib(Name = "PUBLIC_DATA")]
        public string Country;

        [DatabaseColumn(23)]
        [JsonAttrib(Name = "IS_VISIBLE_PROFILE")]
        public bool IsVisibleProfile;


        [Obsolete("사용하지 않는 기능입니다.")]
        [DatabaseColumn(60)]
        [JsonAttrib(Name = "GOLD_PROTECT_TIME")]
        public DateTime goldProtectDate;

        /// <summary>
        /// IsProtecting reads this only for ranker mode; it never consults goldProtectDate.
        /// </summary>
        [DatabaseColumn(61)]
        [JsonAttrib(Name = "RANKER_PROTECT_TIME")]
        public DateTime RankerProtectDate;

        /// <summary>
        /// The protection end that IsProtecting uses for both normal and super mode.
        /// </summary>
        [DatabaseColumn(62)]
        [JsonAttrib(Name = "SUPER_PROTECT_TIME")]
        public DateTime SuperProtectDate;

        [DatabaseColumn(63)]
        public bool IsValidReplay;

        /// <summary>
        /// 하이라이트URL
        /// </summary>
        [DatabaseColumn(64)]
        [JsonAttrib(Name = "AWS_REPLAY_URL")]
        public string Replay_Url;

        [DatabaseColumn(65)]
        [JsonAttrib(Name = "PROFILE_IMG_URL")]
        public string Profile_ImgURL;

        /// <summary>
        /// Cache behind TARGET_PROFILE; it stays null until the first get or an explicit set.
        /// </summary>
        private MatchAttacker _targetProfile;

        [JsonAttrib ( Name = "CONTAINS_REPLAY_VIDEO" )]
        public bool ContainsReplayVideo;




		/// <summary>
		/// Built once, on the first get, from MemberName, ProfileImgUrl and Country. Later changes
		/// to those fields do not reach the cached profile, while assigning null through the setter
		/// makes the next get build it again.
		/// </summary>
		public MatchAttacker TARGET_PROFILE
		{

			get
			{
				if (_targetProfile == null) {
					_targetProfile = new MatchAttacker ();
					_targetProfile.commonProfile = new UserCommonProfile{
						COUNTRY=this.Country,
						ThumbnailUrl=this.ProfileImgUrl,
						UserName=this.MemberName
					};
				}
				return _targetProfile;
			}
			set { _targetProfile = value; }
		}


        /// <summary>
        /// 현재 보호 중인 지 확인한다.
        /// </summary>
        /// <param name="utcNow"></param>
        /// <returns></returns>
        public bool IsProtecting(DateTime utcNow)
        {
            // Normal and super mode share SuperProtectDate, ranker mode uses RankerProtectDate,
            // and any other mode is never protected. The test is strictly later, so a protect time
            // equal to utcNow already counts as expired. DateTime comparison ignores Kind, so
            // utcNow must use the same time base as the stored dates.
            switch (MODE_TYPE)
            {
                case eModeType.NORMAL_MODE:
                case eModeType.SUPER_MODE:
                    return (SuperProtectDate > utcNow);

                case eModeType.RANKER_MODE:
                    return (RankerProtectDate > utcNow);
            }

            return false;
        }

        /// <summary>
        /// 복수 가능한 지 판단한다.
        /// </summary>
        /// <returns></returns>
        public bool CanRevenge()
        {
            // Only normal and super mode matches can be revenged, and only while IS_REVENGED is
            // false; ranker mode and any other mode give false.
            switch (MODE_TYPE)
            {
                case eModeType.NORMAL_MODE:
                case eModeType.SUPER_MODE:
                    return !IS_REVENGED;
            }
            return false;
        }
    }


    /// <summary>
    /// Level and experience before and after a level change, plus AP values, as received in
    /// MatchResult.LEVELUP_RESULT.
    /// </summary>
    public class LevelUpResult
    {
        [JsonAttrib(Name = "PREV_LEVEL")]
        public int PREV_LEVEL { get; set; }

        [JsonAttrib(Name = "PREV_CEXP")]
        public long PREV_CEXP { get; set; }

        [JsonAttrib(Name = "CURRENT_LEVEL")]
        public int CURRENT_LEVEL { get; set; }

        [JsonAttrib(Name = "CURRENT_CEXP")]
        public long CURRENT_CEXP { get; set; }

        [JsonAttrib(Name = "AP")]
        public long AP { get; set; }

        [JsonAttrib(Name = "LAST_AP_CHARGE_TIME")]
        public long LAST_AP_CHARGE_TIME { get; set; }
    }


    /// <summary>
    /// Result of a finished match as received in JSON: score components, their caps, acquired
    /// rewards and bonus data. The TOTAL properties compute capped sums on each read.
    /// </summary>
    public class MatchResult
	{
		[JsonAttrib(Name = "DAMAGE_TO_ENEMY")]
        public double DAMAGE_TO_ENEMY;

        [JsonAttrib(Name = "COUNTER_DAMAGE_TO_ENEMY")]
        public double COUNTER_DAMAGE_TO_ENEMY;

        [JsonAttrib(Name = "COMBO_DAMAGE_TO_ENEMY")]
        public double COMBO_DAMAGE_TO_ENEMY;

        [JsonAttrib(Name = "WIN_TIME_SCORE")]
        public double WIN_TIME_SCORE;

        [JsonAttrib(Name = "GAME_RESULT_SCORE")]
        public double GAME_RESULT_SCORE;

        [JsonAttrib(Name = "REMAIN_PLAYER_HP")]
        public double REMAIN_PLAYER_HP;

        [JsonAttrib(Name = "COUNTER_DAMAGE_MANAGEMENT_LEVEL")]
        public double COUNTER_DAMAGE_MANAGEMENT_LEVEL;

        [JsonAttrib(Name = "COMBO_DAMAGE_MANAGEMENT_LEVEL")]
        public double COMBO_DAMAGE_MANAGEMENT_LEVEL;

        [JsonAttrib(Name = "MEGA_PUNCH_SCORE")]
        public double MEGA_PUNCH_SCORE;

        [Obsolete()]
        [JsonAttrib(Name = "KO_PROPHECY_SCORE")]
        public double KO_PROPHECY_SCORE;

        [JsonAttrib(Name = "GAIN_INITIATIVE_SCORE")]
        public double GAIN_INITIATIVE_SCORE;

        [JsonAttrib(Name = "GROGGY_SCORE")]
        public double GROGGY_SCORE;

        [JsonAttrib(Name = "CRITICAL_SUCCESS_RATE_SCORE")]
        public double CRITICAL_SUCCESS_RATE_SCORE;

        [JsonAttrib(Name = "ACQUIRE_EXP")]
        public double ACQUIRE_EXP;

        [JsonAttrib(Name = "ACQUIRE_GOLD")]
        public double ACQUIRE_GOLD;

        [JsonAttrib(Name = "ACQUIRE_SCORE")]
        public double ACQUIRE_SCORE;

        [JsonAttrib(Name = "MAX_ACQUISITION_GOLD")]
        public double MAX_ACQUISITION_GOLD;

        [JsonAttrib(Name = "MAX_ACQUISITION_SCORE")]
        public double MAX_ACQUISITION_SCORE;

        [JsonAttrib(Name = "ADDITIONAL_ACQUIRE_GOLD")]
        public double ADDITIONAL_ACQUIRE_GOLD;

        [JsonAttrib(Name = "MAX_ACQUISITION_EXP")]
        public double MAX_ACQUISITION_EXP;

        [JsonAttrib(Name = "ADDITIONAL_ACQUIRE_EXP")]
        public double ADDITIONAL_ACQUIRE_EXP;

        [JsonAttrib(Name = "MAX_OFFENSE_SCORE")]
        public double MAX_OFFENSE_SCORE;

        [JsonAttrib(Name = "MAX_DEFENSE_SCORE")]
        public double MAX_DEFENSE_SCORE;

        [JsonAttrib(Name = "MAX_ENTERTAINER_SCORE")]
        public double MAX_ENTERTAINER_SCORE;

        [JsonAttrib(Name = "LEVELUP_RESULT")]
        public LevelUpResult LEVELUP_RESULT;

        [JsonAttrib(Name = "LEVELUP_REWARD_ITEM")]
        public GameItemReward levelupReward;

        [JsonAttrib(Name = "LEVELUP_GLOVE_SLOT")]
        public List<GameItem.GearSlotItem> LEVELUP_GLOVE_SLOT_LIST;

        [JsonAttrib(Name = "WINNING_BONUS_REWARD")]
        public List<GameItemReward> winningBonusReward;

        [JsonAttrib(Name = "WINNING_BONUS_ROOT_ID")]
        public Int32 WINNING_BONUS_ROOT_ID;

        [JsonAttrib(Name = "WINNING_BONUS_GROUP")]
        public Int32 WINNING_BONUS_GROUP;

        [JsonAttrib(Name = "WINNING_BONUS_TABLE")]
        public List<RewardItem> WINNING_BONUS_REWARD_TABLE;

        [JsonAttrib(Name = "MISSION_REWARDABLE")]
        public GameItemReward MISSION_CLEAR_REWARD;

        [JsonAttrib(Name = "ISTKO")]
        public bool ISTKO;        //tko 여부를 반환

        public long PlayedRoundTime { get; set; }


        /// <summary>
        /// Adds damage, counter damage, combo damage, win time and game result scores, then caps
        /// the sum at MAX_OFFENSE_SCORE: 40 + 10 + 15 + 20 + 30 = 115 with a cap of 100 gives 100.
        /// There is no lower bound, and a cap left at 0 turns any positive sum into 0.
        /// </summary>
        public double TOTAL_OFFENSE_SCORE
        {
            get
            {
                var offensescore = DAMAGE_TO_ENEMY + COUNTER_DAMAGE_TO_ENEMY + COMBO_DAMAGE_TO_ENEMY + WIN_TIME_SCORE + GAME_RESULT_SCORE;
                if (offensescore > MAX_OFFENSE_SCORE) return MAX_OFFENSE_SCORE;
                else return offensescore;
            }
        }

        /// <summary>
        /// Remaining HP plus both damage management levels, capped the same way: 50 + 20 + 10 = 80
        /// with a MAX_DEFENSE_SCORE of 70 gives 70.
        /// </summary>
        public double TOTAL_DEFENSE_SCORE
        {
            get
            {
                double defensescore =  REMAIN_PLAYER_HP + COUNTER_DAMAGE_MANAGEMENT_LEVEL + COMBO_DAMAGE_MANAGEMENT_LEVEL;
                if ( defensescore > MAX_DEFENSE_SCORE ) return MAX_DEFENSE_SCORE;
                else return defensescore;
            }
        }

        /// <summary>
        /// Sums five entertainment components, including the obsolete KO_PROPHECY_SCORE, so any
        /// value still sent for it counts toward the total before the MAX_ENTERTAINER_SCORE cap.
        /// </summary>
        public double TOTAL_ENTERTAINER_SCORE
        {
            get
            {
                double entertainerscore = MEGA_PUNCH_SCORE + KO_PROPHECY_SCORE + GAIN_INITIATIVE_SCORE + GROGGY_SCORE + CRITICAL_SUCCESS_RATE_SCORE;
                 if ( entertainerscore > MAX_ENTERTAINER_SCORE ) return MAX_ENTERTAINER_SCORE;
                 else return entertainerscore;
            }
        }




        /// <summary>
        /// Only ACQUIRE_SCORE is capped here; no member of this class applies the gold or
        /// experience caps.
        /// </summary>
        public double TOTAL_ACQUIRE_SCORE
        {
            get
            {
                if (ACQUIRE_SCORE > MAX_ACQUISITION_SCORE)
                {                                                                                       //스코어가 최대보상을 초과하는 지 검사한다.
                    return MAX_ACQUISITION_SCORE;
                }
                else
                {
                    return ACQUIRE_SCORE;
                }
            }
        }

		/// <summary>
		/// Looks the grade up again on every read, using the capped score, so the index follows any
		/// later change to ACQUIRE_SCORE or its cap.
		/// </summary>
		public int TOTAL_RANK_INDEX{
			get{
				return MatchResultGradeTable.Instance.GetGradeIndex (TOTAL_ACQUIRE_SCORE);	
			}
		}

        /// <summary>
        /// idx_x 와 idx_y 의 등급 중 높은 등급을 리턴
        /// </summary>
        /// <param name="idx_x"></param>
        /// <param name="idx_y"></param>
        /// <returns></returns>
        public static int MaxRank(int idx_x, int idx_y)
        {
            // Compares the Score of the two grade rows, and a tie goes to idx_x: a row scoring 300
            // against one scoring 500 returns idx_y, and 400 against 400 returns idx_x.
            MatchResultGradeData dataX = MatchResultGradeTable.Instance.GetItem(idx_x);
            MatchResultGradeData dataY = MatchResultGradeTable.Instance.GetItem(idx_y);

            if ( dataX.Score >= dataY.Score )
            {
                return idx_x;
            }
            else
            {
                return idx_y;
            }
        }
    }
}
