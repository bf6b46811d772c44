/*
 * Holds one finished match's figures for both sides (levels, HP, winner, time played, round count
 * and a GameResultAttribute per side), each mapped to a JSON key, and turns them into a
 * MatchResult of scores and rewards. Each Calc method reads these members plus tuning values from
 * the ConstantsType table. Most take a ratio, scale it by a handler constant, round it and cap it
 * at another constant. Analysis<T> runs the calculations only on its first call and caches the
 * result in _matchResult, so every input must be set before that call, and later changes are not
 * reflected. Gold and exp rewards combine the acquisition score from CommonLogicFunc with
 * level-difference rates, while the GetTotal methods group component scores into capped offense,
 * defense and entertainer sums.
 */
using Evdebex.Common;
using Evdebex.Constants;
using Evdebex.Xml;
using TelteRex.LitJson;
using System;

namespace Evdebex.MatchRound
{
	/// <summary>
	/// Inputs are plain settable members, and no code here checks them, so ranges such as current
	/// HP between 0 and max HP are up to whoever fills the object.
	/// </summary>
	public class MatchAnalytics 
	{
        /// <summary>
        /// Levels feed the level-difference term EnemyLevel - PlayerLevel in the gold and exp
        /// rewards, and PlayerLevel also scales the per-game base through (PlayerLevel - 1).
        /// </summary>
        [JsonAttrib(Name = "PLAYER_LEVEL")]
        public int PlayerLevel { get; set; }

        [JsonAttrib(Name = "ENEMY_LEVEL")]
        public int EnemyLevel { get; set; }

        [JsonAttrib(Name = "PLAYER_CURRENT_HP")]
        public int PlayerCurrentHP { get; set; }

        [JsonAttrib(Name = "ENEMY_CURRENT_HP")]
        public int EnemyCurrentHP { get; set; }

        /// <summary>
        /// Max HP values are divisors in CalcDamageToOtherCharacter, CalcRemainPlayerHP and the
        /// damage-management levels; in the double divisions a max of 0 gives infinity or NaN
        /// instead of throwing.
        /// </summary>
        [JsonAttrib(Name = "PLAYER_MAX_HP")]
        public int PlayerMaxHP { get; set; }

        [JsonAttrib(Name = "ENEMY_MAX_HP")]
        public int EnemyMaxHP { get; set; }

        /// <summary>
        /// Only eWinnerType.PLAYER makes isPlayerWin true, while CalcWinTimeScore returns zero only
        /// for ENEMY, so any other winner value still earns a win-time score.
        /// </summary>
        [JsonAttrib(Name = "WINNER")]
        public eWinnerType Winner { get; set; }

        /// <summary>
        /// CalcWinTimeScore subtracts this from RoundTime * RoundCount, so it must be in the same
        /// time unit as the RoundTime constant and count the whole match, not one round.
        /// </summary>
        [JsonAttrib(Name = "PLAYED_ROUND_TIME")]
        public int PlayedRoundTime { get; set; }

        /// <summary>
        /// Compared for equality with the RoundCount constant in CalcGameResultScore and passed to
        /// CommonLogicFunc.GetMatchResultGrade.
        /// </summary>
        [JsonAttrib(Name = "CURRENT_ROUND_COUNT")]
        public int CurrentRoundCount { get; set; }

        /// <summary>
        /// The JSON key differs from the property name; serialized data carries the attribute's
        /// key, so renaming the property does not change the wire format.
        /// </summary>
        [JsonAttrib(Name = "USED_CONDITION")]
        public int UsedStamina { get; set; }

        /// <summary>
        /// Most Calc methods dereference PlayerAnalytics and EnemyAnalytics with no null check, so
        /// both must be set before Analysis runs; only CalcKOProphecyScore tolerates a null
        /// PlayerAnalytics.
        /// </summary>
        [JsonAttrib(Name = "PLAYER_ANALYTICS")]
        public GameResultAttribute PlayerAnalytics { get; set; }

        [JsonAttrib(Name = "ENEMY_ANALYTICS")]
        public GameResultAttribute EnemyAnalytics { get; set; }

        [JsonAttrib(Name = "IS_AUTO_PLAYING")]
        public bool isAutoPlaying { get; set; }

        [JsonAttrib(Name = "IS_PERFECT_KO")]
        public bool isPerfectKo { get; set; }

        [JsonAttrib(Name = "IS_CLEAN_KO")]
        public bool isCleanKo { get; set; }


        /// <summary>
        /// Declared as a public field, unlike the auto-properties above, and no calculation in this
        /// class reads it.
        /// </summary>
        [JsonAttrib(Name = "LAST_COUNT_DOWN_NUMBER")]
        public int LastCountDownNumber;

        /// <summary>
        /// Cache shared with subclasses; it stays null until the first Analysis call and is never
        /// reset here.
        /// </summary>
        protected MatchResult _matchResult;
        
		/// <summary>
		/// Builds the result once and then returns the same instance. The first T used decides the
		/// cached object's type, so a later call with another T casts that object and throws
		/// InvalidCastException if it is not a T. Fields are filled in the order written, and each
		/// Calc call reads only the input members, not earlier fields, so reordering these lines
		/// does not change any value.
		/// </summary>
		protected T Analysis<T>() where T : MatchResult
		{
            if(_matchResult == null)
            {
                // Activator.CreateInstance<T> needs T to have a public parameterless constructor
                // and throws at run time if it has none.
                _matchResult = (MatchResult)Activator.CreateInstance<T>();
                _matchResult.COMBO_DAMAGE_MANAGEMENT_LEVEL = CalcComboDamageManagementLevel();
                _matchResult.COMBO_DAMAGE_TO_ENEMY = CalcComboDamageToOtherCharacter();
                _matchResult.COUNTER_DAMAGE_MANAGEMENT_LEVEL = CalcCounterDamageManagementLevel();
                _matchResult.COUNTER_DAMAGE_TO_ENEMY = CalcCountDamageToOtherCharacter();
                _matchResult.CRITICAL_SUCCESS_RATE_SCORE = CalcCriticalSuccessRateScore();
                _matchResult.DAMAGE_TO_ENEMY = CalcDamageToOtherCharacter();
                _matchResult.GAIN_INITIATIVE_SCORE = CalcGainInitiativeScore();
                _matchResult.GAME_RESULT_SCORE = CalcGameResultScore();
                _matchResult.GROGGY_SCORE = CalcGroggyScore();
                _matchResult.MAX_ACQUISITION_EXP = CalcMaxAcquisitionExp();
                _matchResult.MAX_ACQUISITION_GOLD = CalcMaxAcquisitionGold();
                // The four maximums are copied straight from the constants table. They are the
                // constants that cap GetTotalDefenseScore, GetTotalEntertainerScore and
                // GetTotalOffenseScore and that divide the acquisition score.
                _matchResult.MAX_DEFENSE_SCORE = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.DefenseScoreHandler];
                _matchResult.MAX_ENTERTAINER_SCORE = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.EntertainerScoreHandler];
                _matchResult.MAX_OFFENSE_SCORE = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.OffenseScoreHandler];
                _matchResult.MAX_ACQUISITION_SCORE = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.MaxGameResultScore];
                _matchResult.MEGA_PUNCH_SCORE = CalcMegaPunchScore();
                _matchResult.REMAIN_PLAYER_HP = CalcRemainPlayerHP();
                _matchResult.WIN_TIME_SCORE = CalcWinTimeScore();
                // ACQUIRE_EXP and ACQUIRE_GOLD each call CalcAcquisitionScore again, so with
                // unchanged inputs they rest on the same score stored in ACQUIRE_SCORE.
                _matchResult.ACQUIRE_EXP = CalcAcquisitionExp();
                _matchResult.ACQUIRE_GOLD = CalcAcquisitionGold();
                _matchResult.ACQUIRE_SCORE = CalcAcquisitionScore();
            }

            // Going through object lets the stored MatchResult reference be cast to the type
            // parameter T.
            return (T)(object)_matchResult;
		}

        /// <summary>
        /// Overridable so a subclass can call Analysis&lt;T&gt; with a derived result type; this
        /// version builds a plain MatchResult.
        /// </summary>
        public virtual MatchResult Analysis()
        {
            return Analysis<MatchResult>();
        }

        public bool isPlayerWin
        {
            get
            {
                return Winner == eWinnerType.PLAYER;
            }
        }
		
		/// <summary>
		/// Share of enemy HP removed, scaled and floored. Example: enemy at 300 of 1000 HP with a
		/// handler of 20 gives (1 - 0.3) * 20 = 14. No cap is applied, so a current HP above max
		/// gives a negative score and a negative current HP gives more than the handler.
		/// </summary>
		protected double CalcDamageToOtherCharacter()
		{
            return Math.Floor((1 - (double)EnemyCurrentHP / EnemyMaxHP) * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.DamageToOtherCharacterHandler]);
		}
		/// <summary>
		/// Share of the player's total damage that came from counter attacks, scaled by
		/// CounterScoreHandler and floored, then capped at a separate constant,
		/// CounterAttackDamageHandler. The zero check keeps a player who dealt no damage at 0 and
		/// avoids a zero divisor.
		/// </summary>
		protected double CalcCountDamageToOtherCharacter()
		{
            if (PlayerAnalytics.totalAttackDamage == 0)
            {
                return 0;
            }
            var res = Math.Floor(PlayerAnalytics.counterAttackDamage / PlayerAnalytics.totalAttackDamage * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.CounterScoreHandler]);

            if (res >= BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.CounterAttackDamageHandler])
            {
                return BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.CounterAttackDamageHandler];
            }
            else
            {
                return res;
            }
		}
        /// <summary>
        /// Same shape as the counter version, using combo damage, ComboScoreHandler as the scale
        /// and ComboAttackDamageHandler as the cap.
        /// </summary>
        protected double CalcComboDamageToOtherCharacter()
        {
            if (PlayerAnalytics.totalAttackDamage == 0)
            {
                return 0;
            }
            var res = Math.Floor(PlayerAnalytics.comboAttackDamage / PlayerAnalytics.totalAttackDamage * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.ComboScoreHandler]);
            if (res >= BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.ComboAttackDamageHandler])
            {
                return BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.ComboAttackDamageHandler];
            }
            else
            {
                return res;
            }
        }
        /// <summary>
        /// Rewards a fast win: the more of the total match time left unused, the higher the score,
        /// with the full WinTimeHandler granted when less than one RoundTime has been played.
        /// </summary>
        protected double CalcWinTimeScore()
        {
            if (Winner == eWinnerType.ENEMY)
            {
                return 0;
            }

            // splitRoundTime is the length of every round but one, and RoundTime here is the whole
            // match length. Remaining time above splitRoundTime is the same as PlayedRoundTime
            // below one RoundTime.
            double splitRoundTime = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.RoundTime] * (BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.RoundCount] - 1);
            double RoundTime = (BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.RoundTime] * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.RoundCount]);
            double CalcPlayTime = RoundTime - PlayedRoundTime;
            // Example with RoundTime 60 and RoundCount 3: the match is 180 and the split is 120.
            // Played 90 leaves 90, a ratio of 0.5. With a guarantee of 0.2, a deceleration
            // exponent of 2 and a handler of 20, the result is floor(0.7^2 * 20) = floor(9.8) = 9.
            // Played 30 leaves 150, above 120, so the full 20 is returned instead.
            double calRes = Math.Floor((Math.Pow(BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.WinTimeMinScoreGuaranteeHandler] + CalcPlayTime / RoundTime,
                                    BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.WinTimeDecelerationHandler])) * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.WinTimeHandler]);
            if (CalcPlayTime > splitRoundTime)
            {
                return BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.WinTimeHandler];
            }
            else
            {
                return calRes;
            }
        }
        /// <summary>
        /// Chooses one adjustment factor and multiplies it by GameResultScoreHandler. A player win
        /// uses Handler03 if the enemy was KO-downed and Handler02 otherwise. A non-player result
        /// in the final round uses Handler04, and any other result keeps the default Handler01.
        /// </summary>
        protected double CalcGameResultScore()
        {
            double GameResultScoreAdjustment = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.GameResultScoreAdjustmentHandler01];
            if(Winner == eWinnerType.PLAYER)
            {
                if (EnemyAnalytics.isKoDown)
                {
                    GameResultScoreAdjustment = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.GameResultScoreAdjustmentHandler03];
                }
                else
                {
                    GameResultScoreAdjustment = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.GameResultScoreAdjustmentHandler02];
                }
            }
            else if(CurrentRoundCount == BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.RoundCount])
            {
                // The equality compares the int round count with a double constant, so it matches
                // only when that constant holds a whole number equal to the count.
                GameResultScoreAdjustment = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.GameResultScoreAdjustmentHandler04];
            }
            return GameResultScoreAdjustment * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.GameResultScoreHandler];
        }
        /// <summary>
        /// Example: 450 of 600 HP with an adjustment of 20 gives floor(0.75 * 20) = 15. If
        /// PlayerRemainHPHandler is 10, the cap returns 10.
        /// </summary>
        protected double CalcRemainPlayerHP()
        {
            var calcRes = Math.Floor((PlayerCurrentHP / (double)PlayerMaxHP) * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.RemainHPAdjustmentHandler]);

            if(calcRes >= BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.PlayerRemainHPHandler])
            {
                return BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.PlayerRemainHPHandler];
            }
            return calcRes;
        }
        /// <summary>
        /// One minus the enemy's counter damage relative to the player's max HP, scaled by its
        /// handler and passed through MathExt.RoundDown. A negative result returns 0. There is no
        /// upper cap here, unlike the combo version, and the expression is evaluated twice, once
        /// for the test and once for the value.
        /// </summary>
        protected double CalcCounterDamageManagementLevel()
        {
            if(MathExt.RoundDown((1 - EnemyAnalytics.counterAttackDamage / PlayerMaxHP) * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.CounterDamageManagementLevelHandler]) < 0)
            {
                return 0;
            }
            else
            {
                return MathExt.RoundDown((1 - EnemyAnalytics.counterAttackDamage / PlayerMaxHP) * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.CounterDamageManagementLevelHandler]);
            }
        }
        /// <summary>
        /// Same ratio as the counter level but using enemy combo damage and
        /// ComboDamageManagementLevelAdjustmentHandler as the scale. The result is first capped at
        /// ComboDamageManagementLevelHandler and then floored at 0, so it always ends in the range
        /// 0 to that cap when the cap is non-negative.
        /// </summary>
        protected double CalcComboDamageManagementLevel()
        {
            double calRes = 0;
            if (MathExt.RoundDown((1 - EnemyAnalytics.comboAttackDamage / PlayerMaxHP) * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.ComboDamageManagementLevelAdjustmentHandler]) >= BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.ComboDamageManagementLevelHandler])
            {
                calRes = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.ComboDamageManagementLevelHandler];
            }
            else
            {
                calRes = MathExt.RoundDown((1 - EnemyAnalytics.comboAttackDamage / PlayerMaxHP) * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.ComboDamageManagementLevelAdjustmentHandler]);
            }

            if (calRes < 0)
            {
                return 0;
            } 
            return calRes;
        }
        /// <summary>
        /// MegaPunchHandler is multiplied by one of four case factors picked by the player's
        /// megaPunchScore and passed through MathExt.RoundUp. Invalid gets Case1, so a match with
        /// no mega punch can still score if Case1 is non-zero.
        /// </summary>
        protected double CalcMegaPunchScore()
        {
            double calRes = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.MegaPunchHandler];

            switch(PlayerAnalytics.megaPunchScore)
            {
                case MegaPunchScore.Invalid: return MathExt.RoundUp(calRes * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.MegaPunchAdjustmentHandler_Case1]);
                case MegaPunchScore.MegaPunchHit: return MathExt.RoundUp(calRes * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.MegaPunchAdjustmentHandler_Case2]);
                case MegaPunchScore.MegaPunchDown: return MathExt.RoundUp(calRes * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.MegaPunchAdjustmentHandler_Case3]);
                case MegaPunchScore.MegaPunchKo: return MathExt.RoundUp(calRes * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.MegaPunchAdjustmentHandler_Case4]);
            }
            // Reached only for a megaPunchScore value not listed in the switch, which scores like
            // Invalid.
            return MathExt.RoundUp(calRes * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.MegaPunchAdjustmentHandler_Case1]);
        }
        /// <summary>
        /// KoProphecyHandler is multiplied by a case factor. A prophecy that succeeded uses Case3
        /// and one that failed uses Case2. Without a prophecy, a one-round KO win uses Case4, and
        /// everything else, including a null PlayerAnalytics, uses Case1. Analysis does not store
        /// this value, but it is part of GetTotalEntertainerScore.
        /// </summary>
        protected double CalcKOProphecyScore()
        {
            if (PlayerAnalytics != null && PlayerAnalytics.isKoProphecy)
            {
                if (PlayerAnalytics.isKoProphecySucceed)
                {
                    return MathExt.RoundUp(BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.KoProphecyHandler]
                        * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.KoProphecyAdjustmentHandler_Case3]);
                }
                else
                {
                    return MathExt.RoundUp(BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.KoProphecyHandler]
                        * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.KoProphecyAdjustmentHandler_Case2]);
                }
            }
            else if (PlayerAnalytics != null && PlayerAnalytics.is1RoundKoWin)
            {
                return MathExt.RoundUp(BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.KoProphecyHandler]
                        * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.KoProphecyAdjustmentHandler_Case4]);
            }
            else
            {
                return MathExt.RoundUp(BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.KoProphecyHandler]
                        * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.KoProphecyAdjustmentHandler_Case1]);
            }
        }
        /// <summary>
        /// Three initiative outcomes scale GainInitiativeHandler by their own factor. Invalid,
        /// BothFail and any other value score 0, unlike the mega punch fallback.
        /// </summary>
        protected double CalcGainInitiativeScore()
        {
            var gainInitiative = PlayerAnalytics.gainInitiative;
            switch (gainInitiative)
            {
                case GainInitiative.FirstAttackAttempt: return MathExt.RoundUp(BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.GainInitiativeHandler]
                                             * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.GainInitiativeAdjustmentHandler_Case1]);
                case GainInitiative.FirstAttackSuccess: return MathExt.RoundUp(BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.GainInitiativeHandler]
                                             * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.GainInitiativeAdjustmentHandler_Case2]);
                case GainInitiative.BothSuccess: return MathExt.RoundUp(BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.GainInitiativeHandler]
                                             * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.GainInitiativeAdjustmentHandler_Case3]);
                case GainInitiative.Invalid:
                case GainInitiative.BothFail:
                default: return 0;
            }
        }

        /// <summary>
        /// DefenseGroggy, SuccessGroggy and BothSuccess each scale GroggyScoreHandler by their own
        /// factor; any other value scores 0.
        /// </summary>
        protected double CalcGroggyScore()
        {
            var groggyScore = PlayerAnalytics.groggyScore;

            switch(groggyScore)
            {
                case GroggyScore.DefenseGroggy: return MathExt.RoundUp(BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.GroggyScoreHandler]
                                             * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.GroggyScoreAdjustmentHandler_Case1]);
                case GroggyScore.SuccessGroggy: return MathExt.RoundUp(BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.GroggyScoreHandler]
                                             * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.GroggyScoreAdjustmentHandler_Case2]);
                case GroggyScore.BothSuccess: return MathExt.RoundUp(BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.GroggyScoreHandler]
                                             * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.GroggyScoreAdjustmentHandler_Case3]);
                default: return 0;
            }
        }
        /// <summary>
        /// Share of critical attempts that succeeded, scaled, floored and capped at
        /// CriticalSuccessRateHandler. The sum is a double, so the division below is not integer
        /// division. Example: 3 successes and 1 failure with an adjustment of 20 give floor(0.75 *
        /// 20) = 15. No attempts at all returns 0.
        /// </summary>
        protected double CalcCriticalSuccessRateScore()
        {
            double calcRes = PlayerAnalytics.failureCriticalCount + PlayerAnalytics.successfulCriticalCount;
            if (calcRes <= 0)
            {
                return 0;
            }
            else
            {
                calcRes = Math.Floor(PlayerAnalytics.successfulCriticalCount / calcRes * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.CriticalSuccessRateAdjustmentHandler]);
                if(calcRes >= BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.CriticalSuccessRateHandler])
                {
                    return BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.CriticalSuccessRateHandler];
                }
                else
                {
                    return calcRes;
                }
            }
        }
        /// <summary>
        /// Gold is a rate times a base. The rate is the score ratio capped at 1, plus the negative
        /// level gap times the under-level rate, plus the positive gap times the over-level rate
        /// capped at limitGoldRatePerLevelDiff, and the sum is never below minGuaranteeGoldRate.
        /// The base is goldPerOneGame grown per player level. Example: ratio 0.6, player 10 against
        /// enemy 12 with over-level rate 0.05 gives 0.6 + 0.1 = 0.7. A base of 100 with 0.1 per
        /// level gives 190, for 133 gold. Unlike exp, a loss still earns gold.
        /// </summary>
        protected double CalcAcquisitionGold()
        {
            double score = CalcAcquisitionScore();
            double maxScore = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.MaxGameResultScore];

            return Math.Max(Math.Min((score / maxScore), 1) + Math.Min(EnemyLevel - PlayerLevel, 0) * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.deductionGoldRatePerUnderLevel]
                + Math.Min(Math.Max(EnemyLevel - PlayerLevel, 0) * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.additionGoldRatePerOverLevel], BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.limitGoldRatePerLevelDiff]), BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.minGuaranteeGoldRate])
                    * MathExt.RoundDown(BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.goldPerOneGame] * (1 + (PlayerLevel - 1) * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.additionGoldRatePerLevelUp]));
        }

        /// <summary>
        /// Same formula as CalcAcquisitionGold with the score ratio fixed at 1, so it is the gold a
        /// maximum score would earn at these levels.
        /// </summary>
        protected double CalcMaxAcquisitionGold()
        {
            return Math.Max(1 + Math.Min(EnemyLevel - PlayerLevel, 0) * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.deductionGoldRatePerUnderLevel]
                + Math.Min(Math.Max(EnemyLevel - PlayerLevel, 0) * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.additionGoldRatePerOverLevel], BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.limitGoldRatePerLevelDiff]), BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.minGuaranteeGoldRate])
                    * MathExt.RoundDown(BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.goldPerOneGame] * (1 + (PlayerLevel - 1) * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.additionGoldRatePerLevelUp]));
        }
        /// <summary>
        /// Exp is paid only on a player win; otherwise winPoint is 0 and the whole product is zero
        /// before rounding. The level factor uses a single rate chosen by the sign of the level
        /// gap, applies limitExpRatePerLevelDiff to the product whatever its sign, and is floored
        /// at minGuaranteeExpRate. The whole product is rounded with MathExt.RoundUp.
        /// </summary>
        protected double CalcAcquisitionExp()
        {
            double maxScore = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.MaxGameResultScore];
            double winPoint = isPlayerWin ? Math.Min(CalcAcquisitionScore() / maxScore, 1) : 0;
            // A gap of 0 takes the under-level rate, but it is multiplied by zero, so the level
            // factor is 1 either way.
            double deductionOrAdditionExpRate = EnemyLevel - PlayerLevel > 0 ? BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.additionExpRatePerOverLevel] : BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.deductionExpRatePerUnderLevel];

            return MathExt.RoundUp(winPoint * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.expPerOneGame] * (1 + (PlayerLevel - 1) * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.additionExpRatePerLevelUp])
                    * Math.Max(1 + Math.Min((EnemyLevel - PlayerLevel) * deductionOrAdditionExpRate, BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.limitExpRatePerLevelDiff]), BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.minGuaranteeExpRate]));

        }

        /// <summary>
        /// Built like CalcMaxAcquisitionGold with exp constants: a win-independent ceiling with the
        /// ratio fixed at 1. Its level term splits the under and over rates as gold does rather
        /// than picking one rate, and only the base goes through MathExt.RoundDown, unlike the
        /// rounding in CalcAcquisitionExp.
        /// </summary>
        protected double CalcMaxAcquisitionExp()
        {
            return Math.Max(1 + Math.Min(EnemyLevel - PlayerLevel, 0) * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.deductionExpRatePerUnderLevel]
                + Math.Min(Math.Max(EnemyLevel - PlayerLevel, 0) * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.additionExpRatePerOverLevel], BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.limitExpRatePerLevelDiff]), BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.minGuaranteeExpRate])
                    * MathExt.RoundDown(BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.expPerOneGame] * (1 + (PlayerLevel - 1) * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.additionExpRatePerLevelUp]));

        }

        /// <summary>
        /// The grade comes from the round count, the win flag and the player's own isKoDown flag,
        /// while CalcGameResultScore looks at the enemy's flag. The clamp only stops a negative
        /// score from reaching the reward formulas.
        /// </summary>
        protected double CalcAcquisitionScore()
        {
            return MathExt.Clamp(CommonLogicFunc.GetMatchResultScore(CommonLogicFunc.GetMatchResultGrade(CurrentRoundCount, isPlayerWin, PlayerAnalytics.isKoDown)), 0, Double.MaxValue);
        }

        /// <summary>
        /// Unlike the reward methods, this ratio is not capped at 1, so a score above
        /// MaxGameResultScore gives a rate above 1.
        /// </summary>
        public double CalcMatchResultScoreRate()
        {
            return (double)CalcAcquisitionScore() / (double)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.MaxGameResultScore];
        }

        /// <summary>
        /// Offense is the sum of damage dealt, counter and combo shares, win time and game result,
        /// capped at OffenseScoreHandler. Only a sum at or below the cap is clamped at 0, so a
        /// negative sum returns 0.
        /// </summary>
        protected double GetTotalOffenseScore()
        {
            var score = CalcDamageToOtherCharacter() + CalcCountDamageToOtherCharacter() + CalcComboDamageToOtherCharacter()
                    + CalcWinTimeScore() + CalcGameResultScore();
            if (score > BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.OffenseScoreHandler])
            {
                return BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.OffenseScoreHandler];
            }
            else
            {
                return MathExt.Clamp(score, 0, Double.MaxValue);
            }
        }

        /// <summary>
        /// Defense is the sum of remaining HP and both damage-management levels, capped at
        /// DefenseScoreHandler and clamped at 0.
        /// </summary>
        protected double GetTotalDefenseScore()
        {
            var score = CalcRemainPlayerHP() + CalcCounterDamageManagementLevel() + CalcComboDamageManagementLevel();

            if (score > BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.DefenseScoreHandler])
            {
                return BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.DefenseScoreHandler];
            }
            else
            {
                return MathExt.Clamp(score, 0, Double.MaxValue);
            }
        }

        /// <summary>
        /// Entertainer is the sum of mega punch, KO prophecy, initiative, groggy and critical-rate
        /// scores, capped at EntertainerScoreHandler and clamped at 0. This is the one place here
        /// that uses CalcKOProphecyScore.
        /// </summary>
        protected double GetTotalEntertainerScore()
        {
            var score = CalcMegaPunchScore() + CalcKOProphecyScore() + CalcGainInitiativeScore()
                    + CalcGroggyScore() + CalcCriticalSuccessRateScore();
            if (score > BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.EntertainerScoreHandler])
            {
                return BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.EntertainerScoreHandler];
            }
            else
            {
                return MathExt.Clamp(score, 0, Double.MaxValue);
            }
        }
    }
}
