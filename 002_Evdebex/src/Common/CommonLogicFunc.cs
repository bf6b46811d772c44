/*
 * Static game-economy formulas: glove and gear upgrade experience and prices, limit-break levels,
 * dismantle and option-change costs, stat training costs and stat values, instant-finish prices,
 * steal and loot gold, match grades and leader (star) scores. Each method reads designer values
 * from singleton tables such as ConstantTable, GearUpgradeTable, CoachTable and GameCustomTable
 * and combines them with the passed item, stat or score. No state is kept between calls; the only
 * shared state read is those tables and, in GetAcquireTP, a shared random generator, so the tables
 * must be loaded before any call. Several methods are layered: the multi-material price overloads
 * sum the single-material one, GetTotalGloveStat adds the main and sub glove sums, and the
 * lose-score helpers reuse the win-score formula from the other side's view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evdebex.Xml;
using Evdebex.Coach;
using Evdebex.Stat;
using Evdebex.ExtraIncome;
using Evdebex.Constants;
using Evdebex.Skill;
using Evdebex.GameCustomData;
using Evdebex.CostumeSet;
using Evdebex.Steal;
using Evdebex.MatchRound;
using Evdebex.GameItem;

namespace Evdebex.Common
{
    /// <summary>
    /// Declared static and top-level because it hosts extension methods (GetCurrentLimitBreakCount,
    /// GetGearCurMaxUpgradeLevel), which C# only allows in such classes; removing static would
    /// break every caller that uses the glove.Method() form.
    /// </summary>
    public static class CommonLogicFunc
    {
        //아바타증강(글러브레벨업) 경험치량.
        public static decimal GetGloveLevelUpExp(GearItem targetGlove, GearItem materialGlove, bool staffbonus = false)
        {
            // Experience is base experience times the bonus multiplier, passed through
            // MathExt.RoundUp; e.g. base 200 and multiplier 1.3 give 260. The two helpers are
            // public so callers can show base and bonus separately, and they must stay consistent
            // with this product.
            decimal baseExp = GetGloveLevelUpBaseExp(targetGlove, materialGlove);
            decimal addRate = GetGloveLevelUpAddRate(targetGlove, materialGlove, staffbonus);

            return MathExt.RoundUp(baseExp * addRate);
        }

        // 글러브레벨업 기본경험치량.
        public static decimal GetGloveLevelUpBaseExp(GearItem targetGlove, GearItem materialGlove)
        {
            // Base experience is the upgrade table's value for this target/material pair, scaled
            // by the per-gear rate from GameCustomTable that is looked up from the target's gear
            // data, then converted to decimal.
            GearItemData gearInfo = GameItemTable.Instance.GetGear(targetGlove.id);
            return (decimal)(GearUpgradeTable.Instance.GetUpgradeExp(targetGlove, materialGlove) *
                GameCustomTable.Instance.GetGloveUpgradeExpRate(gearInfo));
        }

        // 글러브레벨업 증가율 계산.
        public static decimal GetGloveLevelUpAddRate(GearItem targetGlove, GearItem materialGlove, bool staffbonus = false)
        {
            // The multiplier starts at 1 (100%) and each bonus below is added on top, so bonuses
            // stack additively rather than multiply; with no bonus matched the result stays
            // exactly 1.
            decimal addRate = 1;

            //같은기어분류 , 고유번호 여부확인
            MainOptionType gloveType = GameItemTable.Instance.GetGear(targetGlove.id).mainOptionType;
            // Gear data is looked up by id for both target and material, so both ids must exist in
            // GameItemTable before this point.
            MainOptionType materialGloveType = GameItemTable.Instance.GetGear(materialGlove.id).mainOptionType;
            // Same main option type on target and material grants the SameTypeExpBonus percentage.
            if(gloveType == materialGloveType)
            {
                // The constant is cast to int before scaling, so a fractional table value is
                // truncated (12.5 becomes 12, i.e. +0.12); e.g. 20 adds 0.2, giving 1.2.
                addRate += (decimal)(int)ConstantTable.Items[ConstantsType.SameTypeExpBonus] * (decimal)0.01f;
            }

            int gloveUniqueUpgradeID = GameItemTable.Instance.GetGear(targetGlove.id).UniqueUpgradeID;
            int materialGloveUniqueUpgradeID = GameItemTable.Instance.GetGear(materialGlove.id).UniqueUpgradeID;
            // A matching UniqueUpgradeID grants a second, independent percentage bonus; with 20
            // and 10 configured, a material matching both gives 1 + 0.2 + 0.1 = 1.3.
            if(gloveUniqueUpgradeID == materialGloveUniqueUpgradeID)
            {
                addRate += (decimal)(int)ConstantTable.Items[ConstantsType.UniqueUpgradeIDExpBonus] * (decimal)0.01f;
            }

            // The material is read again through the generic gear table so the premium-gear
            // adjustment is applied only when that entry exists; unlike the percentage bonuses,
            // the value from GetAddRate is added as-is, not multiplied by 0.01.
            GearItemData materialGlove2 = BaseTable<int, GearItemData, GearItemContainer, GearItemTable>.Instance.Get(materialGlove.id);
            if (materialGlove2 != null)
            {
                //프리미엄 기어 타입에 대한 보정치
                addRate += (decimal)GearUpgradeTable.Instance.GetAddRate(materialGlove2.premiumGear);
            }

            // 스탭효과
            if (staffbonus)
            {
                // Staff bonus, when requested, adds one more truncated percentage on the same
                // additive scale.
                addRate += (decimal)(int)ConstantTable.Items[ConstantsType.StaffIncreaseUpgradeEffectValue] * (decimal)0.01f;
            }

            // Returned as a plain multiplier; GetGloveLevelUpExp multiplies base experience by it.
            return addRate;
        }

        // 글러브레벨업시 코인이펙트.
        // 1개의 글러브재료만 경험치를 추가해줄수 있고 가격도 캘산해준다.
        public static decimal GetGloveLevelUpPrice(GearItem targetGlove, GearItem materialGlove)
        {
            // Starts from the upgrade table's price for this pair; an option on the material may
            // then lower it.
            decimal price = (decimal)GearUpgradeTable.Instance.GetUpgradePrice(targetGlove, materialGlove);

            // 가격보정치를 확인해본다.
            for (int i = 0; i < materialGlove.Options.Count; ++i)
            {
                var option = materialGlove.Options[i];
                // Null option slots are skipped so gloves with empty slots are still priced.
                if (option == null)
                {
                    continue;
                }
                // Only the first GLOVE_LEVELUP_PRICE_BONUS option counts, because the method
                // returns on it; the discount percentage comes from the option's value at the
                // material glove's level, e.g. price 1000 with value 15 gives 1000 − 150 = 850.
                if (GearOptionType.GLOVE_LEVELUP_PRICE_BONUS == option.Type)
                {
                    // 재료글러브 레벨로 옵션수치 받아오기.
                    return price - price * (decimal)option.GetValueFromLevelIndex(materialGlove.level) * (decimal)0.01f;
                }
            }

            // Without a price-bonus option the table price is returned unchanged.
            return price;
        }

        // 글러브레벨업시 코인이펙트.
        // 1개 이상의 글러브재료를 이용하여 경험치 추가시 가격을 계산해 준다.
        public static decimal GetGloveLevelUpPrice(GearItem targetGlove, params GearItem[] materials)
        {
			// Sums the single-material price for each material; an empty params array yields 0,
			// and params lets callers pass materials one by one.
			decimal sum;
			sum = default(decimal);
            for (int i=0; i<materials.Length; ++i)
                sum += GetGloveLevelUpPrice(targetGlove, materials[i]);
            return sum;
        }

        // 글러브레벨업시 코인이펙트.
        // 1개 이상의 글러브재료를 이용하여 경험치 추가시 가격을 계산해 준다.
        public static decimal GetGloveLevelUpPrice(GearItem targetGlove, List<GearItem> materials)
        {
			// List form of the same sum; an empty list yields 0.
			decimal sum;
			sum = default(decimal);
            for (int i = 0; i < materials.Count; ++i)
                sum += GetGloveLevelUpPrice(targetGlove, materials[i]);
            return sum;
        }


        // 글러브의 최대 한계 돌파 횟수
        public static int LimitBreakCount
        {
            // Fixed upper bound for limit breaks; GetGloveMaxLevel and GetGloveCurMaxLevel both
            // derive levels from it.
            get { return 2; }
        }

        // 글러브의 현재 한계돌파 횟수 계산
        public static int GetCurrentLimitBreakCount(this GearItem glove)
        {
            // A null glove counts as never broken.
            if (glove == null)
            {
                return 0;
            }

            // 숫자 형 글러브옵션 개수를 기초로 한계돌파 회수를 계산함
            return glove.Options.Count - 2;
        }

        // 글러브 최대레벨 반환 (현재 글러브 데이터에서 사용되어야하며, 성장효율 정보가 없음)
        public static int GetGloveMaxLevel()
        {
            // Maximum level is one level term per stage, counting the unbroken stage: with
            // GloveLimitBreakTerm 20 this is (2 + 1) × 20 = 60.
            return (CommonLogicFunc.LimitBreakCount + 1) * (int)ConstantTable.Items[ConstantsType.GloveLimitBreakTerm];
        }

        // 글러브가 한계돌파를 할 수 있는지 체크 (한계돌파 횟수까지 버블이 차있으면 체크)
        public static bool isCanGloveLimitBreak(GearItem glove)
        {
            // A null glove cannot break. Otherwise it is ready only when the option count equals
            // level / term + 1 computed as a double: with term 20, level 40 gives 3.0, so a glove
            // with exactly 3 options qualifies, while level 45 gives 3.25 and matches no count.
            if (glove == null)
            {
                return false;
            }

            // 글러브레벨을 한계돌파 횟수로 나눈 값에 1을 더하면 글러브의 돌파 횟수가 나옴
            return (glove.Options.Count == (((double)glove.level / (double)ConstantTable.Items[ConstantsType.GloveLimitBreakTerm]) + 1));
        }

        // 글러브의 현재 다음 한계돌파 레벨 계산 
        public static int GetGloveCurMaxLevel(GearItem glove)
        {
            // Current breaks come from the option count (count − 2), so 3 options mean one break;
            // a null glove gives 0 and therefore a cap of one term.
            int glelimiteLvCount = GetCurrentLimitBreakCount(glove);

            // 한계돌파 횟수가 최대횟수보다 크면 최대횟수로 정함.
            if (glelimiteLvCount > CommonLogicFunc.LimitBreakCount)
            {
                glelimiteLvCount = CommonLogicFunc.LimitBreakCount;
            }
            return (glelimiteLvCount + 1) * (int)ConstantTable.Items[ConstantsType.GloveLimitBreakTerm];
        }

        // 기어최대레벨계산 (기어가 현재 가진 옵션수를 기반으로한다.)
        // 값이 없을시는 0을 리턴한다.
        public static int GetGearCurMaxUpgradeLevel(this GearItem gear)
        {
            // A null gear returns 0 instead of dereferencing.
            if (gear == null)
            {
                return 0;
            }

            // Delegates to the rarity overload so both paths share one formula.
            return GetGearCurMaxUpgradeLevel(gear.Rarity);
        }

        /// <summary>
        /// Maximum upgrade level is GearDefaultMaxLV plus GearUpgradeAddMaxLV for each rarity above
        /// 1; Math.Max makes rarity 0 and 1 both give the default. E.g. default 10, step 5, rarity
        /// 4 gives 10 + 3 × 5 = 25.
        /// </summary>
        public static int GetGearCurMaxUpgradeLevel(int rarity)
        {
            return (int)ConstantTable.Items[ConstantsType.GearDefaultMaxLV] +
                Math.Max(0, rarity - 1) * (int)ConstantTable.Items[ConstantsType.GearUpgradeAddMaxLV];
        }

        // 로테이션상품 구매가격계산
        public static int GetRotationPrice(int rotationprice, int Currentcount, int buyCount)
        {
            // Each unit bought costs more than the previous one; the loop prices unit indices
            // Currentcount through Currentcount + buyCount − 1. A buyCount of 0 or less returns 0.
            int finalPrice = 0;

            for (int i = Currentcount; i < buyCount + Currentcount; i++)
            {
                // Unit i costs base + i × base × handler, with the handler truncated to int: base
                // 100, handler 1, current 2, buying 2 gives 300 + 400 = 700.
                finalPrice += rotationprice + (i * (rotationprice * (int)ConstantTable.Items[ConstantsType.RotationProductPriceUpHandler]));
            }

            return finalPrice;
        }

        // 짐포인트상품 구매가격계산: the same rising price per unit as a rotation product.
        public static int GetGymPointPrice(int price, int currentCount, int buyCount)
        {
            // Uses the same rising per-unit price as a rotation product.
            return GetRotationPrice(price, currentCount, buyCount);
        }

        // 글러브조합(글러브등급업) 성공확률
        public static int GetGloveCombineRarityUpRate(GearItem materialGlove)
        {
            // Success rate starts at DefaultCombineRate and is multiplied by
            // MaterialLevelIncreaseRateMagnify once per material level above 1.
            double perRate = (double)ConstantTable.Instance.Get(ConstantsType.DefaultCombineRate);
            double materialPerRate = (double)ConstantTable.Instance.Get(ConstantsType.MaterialLevelIncreaseRateMagnify);

            // Level 1 returns the base rate; e.g. base 50, factor 1.1, level 3 gives 50 × 1.21 =
            // 60.5, then MathExt.RoundDown and the int cast.
            return (int)MathExt.RoundDown(perRate * Math.Pow(materialPerRate, (materialGlove.level - 1)));
        }

        // 아바타조합(글러브등급업) 가격.
        public static int CalcGearCombinePrice(GearItem target, GearItem material)
        {
            // The material is required and throws ArgumentNullException when missing; the price
            // depends only on its rarity.
            if (material == null)
            {
                throw new ArgumentNullException();
            }
            // Delegates to the rarity formula shared with the other combine and grade-up prices.
            return CalcGearCombinePrice(material.Rarity);
        }

        // 아바타조합(글러브등급업) 가격.
        public static int CalcGearCombinePrice(int materialRarity)
        {
            // Price is DefaultCombinePrice × (1 + (rarity − 1) × RarityCombinePriceUpHandler),
            // truncated by the int cast; e.g. 1000 with handler 0.5 at rarity 3 gives 2000, and
            // rarity 1 gives the default price.
            double defaultPrice = (double)ConstantTable.Instance.Get(ConstantsType.DefaultCombinePrice);
            double valuePerRarity = (double)ConstantTable.Instance.Get(ConstantsType.RarityCombinePriceUpHandler);

            // 기본값 + (기본값 * (글러브등급 - 1) * 등급당증가값)
            return (int)(defaultPrice * (1 + (materialRarity - 1) * valuePerRarity));
        }

        /// <summary>
        /// Same formula as CalcGearCombinePrice(int), fed with the material data's rarity; the two
        /// must be kept in step if the formula changes.
        /// </summary>
        public static int GetGloveCombinePrice(GearItemData targetGloveData, GearItemData materialGloveData)
        {
            double defaultPrice = (double)ConstantTable.Instance.Get(ConstantsType.DefaultCombinePrice);
            double valuePerRarity = (double)ConstantTable.Instance.Get(ConstantsType.RarityCombinePriceUpHandler);

            // 기본값 + (기본값 * (글러브등급 - 1) * 등급당증가값)
            return (int)(defaultPrice * (1 + (materialGloveData.rarity - 1) * valuePerRarity));
        }

        // 아바타 제조(아바타업그레이드) 가격.
        public static int GetGearGradeUpPrice(GearItemData targetGloveData)
        {
            // Grade-up uses its own pair of constants but the same shape, keyed on the target's
            // rarity: default × (1 + (rarity − 1) × handler), truncated.
            double defaultPrice = (double)ConstantTable.Instance.Get(ConstantsType.DefaultGradeUpPrice);
            double valuePerRarity = (double)ConstantTable.Instance.Get(ConstantsType.RarityGradeUpPriceUpHandler);

            // 기본값 + (기본값 * (글러브등급 - 1) * 등급당증가값)
            return (int)(defaultPrice * (1 + (targetGloveData.rarity - 1) * valuePerRarity));
        }

        // 아바타 판매.
        public static int GetGloveSellCost(GearItem targetGlove, GearItemData targetGloveData)
        {
            // 판매가격
            return targetGloveData.SellPrice;
        }

        /// <summary>
        /// 장비 분해가격계산 함수.
        /// (장비 커먼 옵션 1개당 현재 분해가격 정보 * 해당 장비가 가진 커먼 옵션의 갯수)
        /// </summary>
        /// <param name="targetGear">타겟 옵션</param>
        /// <param name="targetGearItemData">타겟 옵션의 데이터</param>
        /// <returns></returns>
		public static int GetGearDismantleCount(GearItem targetGear, GearItemData targetGearItemData)
		{
			// Counts only options whose IsMaxRarity is true; null slots are skipped, so a gear
			// with no such option dismantles for 0.
			int count = 0;
            foreach (GearOption option in targetGear.Options)
            {
                if (option != null && option.IsMaxRarity) count += 1;
            }

			// Stays 0 when the premium type is not one of the three handled cases or no row
			// matches the gear's rarity.
			int result = 0;
			
			// 옵션 1개당 현재 가치를 가져나옴.
            switch (targetGearItemData.premiumGear)
            {
                // Each premium type has its own row list; the first row whose Gear_Grade equals
                // the gear's rarity is used. The inner break leaves only the foreach, and the
                // following break leaves the switch.
                case PremiumGearType.Normal:
                    foreach (GearOptionChange gearOptionChangeData in GearOptionChangeTable.listGradeNormal)
                    {
                        if (targetGear.Rarity == gearOptionChangeData.Gear_Grade)
                        {
                            // Yield is the counted options times the row's Dismantle_OCoin; e.g. 2
                            // qualifying options with a row value of 30 give 60.
                            result = count * gearOptionChangeData.Dismantle_OCoin;
                            break;
                        }
                    }
                    break;
                case PremiumGearType.Omega:
                    // Omega gear reads the Omega list with the same first-match rule.
                    foreach (GearOptionChange _gearOptionChangeData in GearOptionChangeTable.listGradeOmega)
                    {
                        if (targetGear.Rarity == _gearOptionChangeData.Gear_Grade)
                        {
                            result = count * _gearOptionChangeData.Dismantle_OCoin;
                            break;
                        }
                    }
                    break;
                case PremiumGearType.Premium:
                    // Premium gear reads the Premium list with the same first-match rule.
                    foreach (GearOptionChange _gearOptionChangeData in GearOptionChangeTable.listGradePremium)
                    {
                        if (targetGear.Rarity == _gearOptionChangeData.Gear_Grade)
                        {
                            result = count * _gearOptionChangeData.Dismantle_OCoin;
                            break;
                        }
                    }
                    break;
            }

			return result;
		}
		
		
        /// <summary>
        /// 장비 분해가격계산 함수.
        /// (장비 커먼 옵션 1개당 현재 분해가격 정보 * 해당 장비가 가진 커먼 옵션의 갯수)
        /// </summary>
        /// <param name="optionChangeValue">옵션 타입(false : 타입 / true : 수치)</param>
        /// <param name="targetGear">타겟 옵션</param>
        /// <param name="targetGearItemData">타겟 옵션의 데이터</param>
        /// <returns></returns>
		public static int GetGearCanDismantleOCoinCount(bool optionChangeValue, GearItem targetGear, GearItemData targetGearItemData)
		{
			// Uses the same row lookup as GetGearDismantleCount but returns the row's coin amount
			// directly, with no multiplication by option count; 0 when nothing matches.
			int result = 0;
			
			// 옵션 1개당 현재 가치를 가져나옴.
            switch (targetGearItemData.premiumGear)
            {
                case PremiumGearType.Normal:
                    foreach (GearOptionChange gearOptionChangeData in GearOptionChangeTable.listGradeNormal)
                    {
                        if (targetGear.Rarity == gearOptionChangeData.Gear_Grade)
                        {
                            // true selects the value-change column, false the type-change column.
                            result = optionChangeValue ? gearOptionChangeData.OptionValueChange_OCoinAmount : gearOptionChangeData.OptionChange_OCoinAmount;
                            break;
                        }
                    }
                    break;
                case PremiumGearType.Omega:
                    foreach (GearOptionChange _gearOptionChangeData in GearOptionChangeTable.listGradeOmega)
                    {
                        if (targetGear.Rarity == _gearOptionChangeData.Gear_Grade)
                        {
                            result = optionChangeValue ? _gearOptionChangeData.OptionValueChange_OCoinAmount : _gearOptionChangeData.OptionChange_OCoinAmount;
                            break;
                        }
                    }
                    break;
                case PremiumGearType.Premium:
                    foreach (GearOptionChange _gearOptionChangeData in GearOptionChangeTable.listGradePremium)
                    {
                        if (targetGear.Rarity == _gearOptionChangeData.Gear_Grade)
                        {
                            result = optionChangeValue ? _gearOptionChangeData.OptionValueChange_OCoinAmount : _gearOptionChangeData.OptionChange_OCoinAmount;
                            break;
                        }
                    }
                    break;
            }

			return result;
		}
		
        /// <summary>
        /// 장비 옵션변경 가격계산 함수.
        /// (옵션 현재 등급에 따른 변경 가격)
        /// </summary>
        /// <param name="optionChangeValue">옵션 타입(false : 타입 / true : 수치)</param>
        /// <param name="targetGear">타겟 옵션</param>
        /// <param name="targetGearItemData">타겟 옵션의 데이터</param>
        /// <returns></returns>
		public static int GetGearOptionChangePrice(bool optionChangeValue, GearItem targetGear, GearItemData targetGearItemData)
		{
			// Same row lookup, but reads the price columns instead of the coin columns; 0 when no
			// row matches.
			int result = 0;

			// 옵션 1개당 현재 가치를 가져나옴.
            switch (targetGearItemData.premiumGear)
            {
                case PremiumGearType.Normal:
                    foreach (GearOptionChange gearOptionChangeData in GearOptionChangeTable.listGradeNormal)
                    {
                        if (targetGear.Rarity == gearOptionChangeData.Gear_Grade)
                        {
                            // true selects the value-change price, false the type-change price.
                            result = optionChangeValue ? gearOptionChangeData.OptionValueChange_PriceAmount : gearOptionChangeData.OptionChange_PriceAmount;
                            break;
                        }
                    }
                    break;
                case PremiumGearType.Omega:
                    foreach (GearOptionChange _gearOptionChangeData in GearOptionChangeTable.listGradeOmega)
                    {
                        if (targetGear.Rarity == _gearOptionChangeData.Gear_Grade)
                        {
                            result = optionChangeValue ? _gearOptionChangeData.OptionValueChange_PriceAmount : _gearOptionChangeData.OptionChange_PriceAmount;
                            break;
                        }
                    }
                    break;
                case PremiumGearType.Premium:
                    foreach (GearOptionChange _gearOptionChangeData in GearOptionChangeTable.listGradePremium)
                    {
                        if (targetGear.Rarity == _gearOptionChangeData.Gear_Grade)
                        {
                            result = optionChangeValue ? _gearOptionChangeData.OptionValueChange_PriceAmount : _gearOptionChangeData.OptionChange_PriceAmount;
                            break;
                        }
                    }
                    break;
            }

            return result;
		}

        /// <summary>
        /// Marked Obsolete, so the compiler warns at every call site.
        /// </summary>
        [Obsolete]
        public static int GetGloveReleaseCost(GearItemData targetGloveData)
        {
            double releaseCost = 0;
            // The constant's name is built from the rarity, e.g. rarity 3 gives
            // "GloveReleaseCost_Rarity_3", and Enum.Parse turns it into a ConstantsType member.
            string configTypeString = string.Format("GloveReleaseCost_Rarity_{0}", targetGloveData.rarity);

            try
            {
                releaseCost = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get((ConstantsType)Enum.Parse(typeof(ConstantsType), configTypeString));
            }
            catch (Exception)
            {
                // Any failure (no enum member with that name, or a failed lookup) leaves
                // releaseCost at 0, so 0 is returned rather than an exception.
                return (int)releaseCost;
            }


            return (int)releaseCost;
        }

        public static int GetGloveOptionChangeCost(GearItemData targetGloveData, bool isRetry, GloveFixedOption fixedOption)
        {
            // Stays 0 unless the constant lookup succeeds, so a failure anywhere in the try
            // returns 0.
            double changeCost = 0;

            // Retries read a separate constant family from first attempts, both keyed by rarity.
            string configTypeString = isRetry ? string.Format("RetryGloveOptionChange_Rarity_{0}", targetGloveData.rarity) : string.Format("GloveOptionChange_Rarity_{0}", targetGloveData.rarity);

            try
            {
                int optionCount = 0;

                // Counts how many GloveFixedOption flags are set in fixedOption, skipping None.
                foreach (var item in Enum.GetValues(typeof(GloveFixedOption)))
                {
                    GloveFixedOption option = (GloveFixedOption)item;
                    if (option != GloveFixedOption.None)
                    {
                        // A flag counts only when all of its bits are present in fixedOption.
                        if ((fixedOption & option) == option)
                        {
                            optionCount++;
                        }
                    }
                }

                changeCost = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get((ConstantsType)Enum.Parse(typeof(ConstantsType), configTypeString));
                // Each fixed option adds three times the base cost: with two fixed options the
                // cost is base × (2 × 3 + 1) = base × 7, and with none it is the base cost.
                changeCost = changeCost * (optionCount * 3 + 1);

                return (int)changeCost;
            }
            catch (Exception)
            {
                return (int)changeCost;
            }
        }

        // 통화교환 시 필요한 다이아 개수.
        public static int GetCurrencyExchangeDiaCost(int itemPrice)
        {
            // Diamonds are the item price times CurrencyExchangeDiaHandler, floored at 0 and
            // passed through MathExt.RoundUp; e.g. 500 × 0.02 gives 10.
            return (int)MathExt.RoundUp(Math.Max(itemPrice * (double)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.CurrencyExchangeDiaHandler), 0));
        }

        public static int GetStatWorkPrice(StatItem stat)
        {
            // Cost row is keyed by stat id and current stat level.
            TrainingCostItem temp = BaseTable<int, CoachItemData, CoachContainer, CoachTable>.Instance.GetTrainingCost(stat.STAT_ID, stat.STAT_LEVEL);
            if (temp == null)
            {
                // A missing row yields Int32.MaxValue rather than 0.
                return Int32.MaxValue; // 코스트테이블에 없는 정보면 예외처리.
            }
            else
            {
                // The row's price is cast to int.
                return (int)(temp.Price); // 트레이닝에 필요한게 보상 아님. 성장처리임.
            }
        }

        // 해당 능력치가 한계돌파 상태인지 체크
        public static bool IsStatLimitBreak(StatItem stat, int userLevel)
        {
            // A null stat is never in limit break.
            if (stat == null)
            {
                return false;
            }

            // 한계돌파 시작 레벨
            int limitBreakLevel = GetStatLimitBreakLevel(stat);
            // 0 means the cost row is missing or has no limit-break level, which counts as not in
            // limit break.
            if (limitBreakLevel == 0)
            {
                return false;
            }
            // True while the user's level is still below the stat's limit-break level: limit 30
            // with user level 25 gives true, and user level 30 gives false.
            return limitBreakLevel > userLevel;
        }

        /// <summary>
        /// Same lookup as the StatItem overload, but with the type and level passed separately; a
        /// missing row gives 0.
        /// </summary>
        public static int GetStatLimitBreakLevel(StatType statType, int statLevel)
        {
            TrainingCostItem temp = BaseTable<int, CoachItemData, CoachContainer, CoachTable>.Instance.GetTrainingCost(statType, statLevel);
            if (temp == null)
            {
                return 0;
            }
            else
            {
                return temp.LimitBreakLevel;
            }
        }

        /// <summary>
        /// A null stat or a missing row gives 0, the value IsStatLimitBreak treats as having no
        /// limit break.
        /// </summary>
        public static int GetStatLimitBreakLevel(StatItem stat)
        {
            if (stat == null)
            {
                return 0;
            }
            TrainingCostItem temp = BaseTable<int, CoachItemData, CoachContainer, CoachTable>.Instance.GetTrainingCost(stat.STAT_ID, stat.STAT_LEVEL);
            if (temp == null)
            {
                return 0;
            }
            else
            {
                return temp.LimitBreakLevel;
            }
        }

        public static long GetStatWorkTime(int coach_id, StatItem stat)
        {
            // A missing cost row yields Int32.MaxValue seconds.
            TrainingCostItem temp = BaseTable<int, CoachItemData, CoachContainer, CoachTable>.Instance.GetTrainingCost(stat.STAT_ID, stat.STAT_LEVEL);
            if (temp == null)
            {
                return Int32.MaxValue; // 코스트 테이블에 없는 정보면 예외처리.
            }
            else
            {
                // Training time is divided by the coach's time rate: 3600 seconds at rate 1.5
                // gives 2400; the product then goes through MathExt.RoundDown and a cast to long.
                double coefficient = (1.0d / BaseTable<int, GameCustomData.GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetTrainigTimeRate(coach_id));
                return (long)MathExt.RoundDown(temp.TrainingSecs * coefficient); // 코스트테이블에 정보 있음.
            }
        }

        public static int GetAcquireTP(Coach.CoachStatus status)
        {
            // Random.Next(1, 100) excludes its upper bound, so rand ranges 1..99 and TP_Effi_HD
            // works as a chance out of 99; a value of 99 or more always hits.
            int rand = GameItemRandomChoice.randomSeed.Next(1, 100);
            Coach.Coach coachInfo = BaseTable<int, CoachItemData, CoachContainer, CoachTable>.Instance.GetCoach(status.Coach_ID);

            // On a hit the minimum TP is multiplied by TrainingMaxTP, otherwise by 1: min 5 and
            // max 3 give 15 or 5.
            return coachInfo.TrainingMinTP * (rand <= coachInfo.TP_Effi_HD ? coachInfo.TrainingMaxTP : 1); // TPEFFI 는 TP배율값이 아닌 배율을 적용 받을 확률임.
        }

        /// <summary>
        /// Per-stat level caps come from their own ConstantTable entries, cast to int; group types
        /// and ALL fall to default and return −1.
        /// </summary>
        public static int GetMaxStatLevel(StatType type)
        {
            switch (type)
            {
                case StatType.COMBINATION_HOOK:
                    return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.MaxCombinationHook);
                case StatType.COMBINATION_JAB:
                    return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.MaxCombinationJab);
                case StatType.COMBINATION_UPPERCUT:
                    return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.MaxCombinationUppercut);
                case StatType.CRITICAL_HOOK:
                    return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.MaxCriticalHook);
                case StatType.CRITICAL_JAB:
                    return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.MaxCriticalJab);
                case StatType.CRITICAL_UPPERCUT:
                    return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.MaxCriticalUppercut);
                case StatType.HEALTH:
                    return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.MaxHealth);
                case StatType.POWER_HOOK:
                    return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.MaxPowerHook);
                case StatType.POWER_JAB:
                    return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.MaxPowerJab);
                case StatType.POWER_UPPERCUT:
                    return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.MaxPowerUppercut);
                case StatType.RECOVERY:
                    return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.MaxRecovery);
                case StatType.RESIST_HOOK:
                    return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.MaxResistHook);
                case StatType.RESIST_JAB:
                    return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.MaxResistJab);
                case StatType.RESIST_UPPERCUT:
                    return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.MaxResistUppercut);
                case StatType.SPEED_HOOK:
                    return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.MaxSpeedHook);
                case StatType.SPEED_JAB:
                    return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.MaxSpeedJab);
                case StatType.SPEED_UPPERCUT:
                    return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.MaxSpeedUppercut);
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Glove stat caps use a separate constant family from player stat caps; any unlisted type
        /// returns −1.
        /// </summary>
        public static int GetMaxGloveStatLevel(StatType type)
        {
            switch (type)
            {
                case StatType.COMBINATION_HOOK:
                    return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GloveStatLevelMax_CombinationHook);
                case StatType.COMBINATION_JAB:
                    return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GloveStatLevelMax_CombinationJab);
                case StatType.COMBINATION_UPPERCUT:
                    return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GloveStatLevelMax_CombinationUppercut);
                case StatType.CRITICAL_HOOK:
                    return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GloveStatLevelMax_CriticalHook);
                case StatType.CRITICAL_JAB:
                    return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GloveStatLevelMax_CriticalJab);
                case StatType.CRITICAL_UPPERCUT:
                    return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GloveStatLevelMax_CriticalUppercut);
                case StatType.HEALTH:
                    return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GloveStatLevelMax_Health);
                case StatType.POWER_HOOK:
                    return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GloveStatLevelMax_PowerHook);
                case StatType.POWER_JAB:
                    return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GloveStatLevelMax_PowerJab);
                case StatType.POWER_UPPERCUT:
                    return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GloveStatLevelMax_PowerUppercut);
                case StatType.RECOVERY:
                    return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GloveStatLevelMax_Recovery);
                case StatType.RESIST_HOOK:
                    return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GloveStatLevelMax_ResistHook);
                case StatType.RESIST_JAB:
                    return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GloveStatLevelMax_ResistJab);
                case StatType.RESIST_UPPERCUT:
                    return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GloveStatLevelMax_ResistUppercut);
                case StatType.SPEED_HOOK:
                    return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GloveStatLevelMax_SpeedHook);
                case StatType.SPEED_JAB:
                    return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GloveStatLevelMax_SpeedJab);
                case StatType.SPEED_UPPERCUT:
                    return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GloveStatLevelMax_SpeedUppercut);
                default:
                    return -1;
            }
        }

        // 스킬피니시 능력치와 증강룸 능력치의 명수가 다른탓에 번호가 일치하지 않아서 프로필에서 능력치를 제대로 보여주지 못했다.
        // 그에 따라서 스킬능력치가 가지고 있는 능력치 수치를 Profile의 능력치와 순서를 맞게 변경해 주는 작업.
        public static int GetStatTypeFromSkillVariation( Evdebex.Skill.SkillAbilityType skillAbType )
        {
            // Maps each skill stat variation to the profile's stat order: power, resist,
            // combination, critical and speed, each as jab, hook, uppercut (0–14), then health 15
            // and recovery 16; any other ability returns −1.
            switch (skillAbType)
            {
                case SkillAbilityType.POWER_JAB_STAT_VARIATION :            return 0;
                case SkillAbilityType.POWER_HOOK_STAT_VARIATION :           return 1;
                case SkillAbilityType.POWER_UPPERCUT_STAT_VARIATION :       return 2;
                case SkillAbilityType.RESIST_JAB_STAT_VARIATION :           return 3;
                case SkillAbilityType.RESIST_HOOK_STAT_VARIATION :          return 4;
                case SkillAbilityType.RESIST_UPPERCUT_STAT_VARIATION :      return 5;
                case SkillAbilityType.COMBINATION_JAB_STAT_VARIATION :      return 6;
                case SkillAbilityType.COMBINATION_HOOK_STAT_VARIATION :     return 7;
                case SkillAbilityType.COMBINATION_UPPERCUT_STAT_VARIATION : return 8;
                case SkillAbilityType.CRITICAL_JAB_STAT_VARIATION :         return 9;
                case SkillAbilityType.CRITICAL_HOOK_STAT_VARIATION :        return 10;
                case SkillAbilityType.CRITICAL_UPPERCUT_STAT_VARIATION :    return 11;
                case SkillAbilityType.SPEED_JAB_STAT_VARIATION :            return 12;
                case SkillAbilityType.SPEED_HOOK_STAT_VARIATION :           return 13;
                case SkillAbilityType.SPEED_UPPERCUT_STAT_VARIATION :       return 14;
                case SkillAbilityType.HEALTH_STAT_VARIATION :               return 15;
                case SkillAbilityType.RECOVERY_STAT_VARIATION :             return 16;
            }
            return -1;
        }

        // 즉시 가능 가격.
        public static long GetImmediatlyPriceWithGoldPrice(double goldPrice, double remainSeconds)
        {
            // Total is the time price plus a gold surcharge.
            long sum = 0;

            sum = GetImmediatlyPrice(remainSeconds);

            double goldStandard = 2000.0d;

            // Gold up to 2000 adds exactly 1; above that the surcharge is goldPrice / 2000, so
            // 6000 adds 3 and 1200 remaining seconds add 2, giving 5.
            double firstDmgroom = (goldPrice <= goldStandard ? 1.0d : goldPrice / goldStandard);
            sum += (long)MathExt.RoundUp(firstDmgroom);
            return sum;
        }

        public static int GetImmediatlyPrice(double remainSecond)
        {
            // No remaining time means a free finish, including negative values.
            if (remainSecond <= 0)
            {
                return 0;
            }

            // One unit per 600 seconds, passed through MathExt.RoundUp; e.g. 1200 seconds give 2.
            return (int)MathExt.RoundUp(remainSecond / 600.0f);
        }

        /// <summary>
        /// 능력치 Level을 Value로 변환.
        /// </summary>
        public static long GetStatLevelToValue(StatType type, int level, int handler = 0)
        {
            // Converts a stat level to its displayed value; callers needing the profile form use
            // GetStatLevelToValue_forProfile, which differs only for RECOVERY.
            switch (type)
            {
                case StatType.POWER_JAB:
                    // Power stats use Default × (level × HD + 1 − handler), rounded down; e.g. HD
                    // 0.1, level 10, default 50, handler 0 gives 50 × 2 = 100. A handler of 1
                    // removes the "+ 1" base share.
                    double JValue1 = level * ConstantTable.Instance.Get(ConstantsType.ExpressCalculationHD_Power) + 1;
                    return (long)MathExt.RoundDown(ConstantTable.Instance.Get(ConstantsType.DefaultLv_Value_PowerJab) * (JValue1 - handler));

                case StatType.POWER_HOOK:
                    double HValue1 = level * ConstantTable.Instance.Get(ConstantsType.ExpressCalculationHD_Power) + 1;
                    return (long)MathExt.RoundDown(ConstantTable.Instance.Get(ConstantsType.DefaultLv_Value_PowerHook) * (HValue1 - handler));

                case StatType.POWER_UPPERCUT:
                    double UValue1 = level * ConstantTable.Instance.Get(ConstantsType.ExpressCalculationHD_Power) + 1;
                    return (long)MathExt.RoundDown(ConstantTable.Instance.Get(ConstantsType.DefaultLv_Value_PowerUppercut) * (UValue1 - handler));

                case StatType.HEALTH:
                    // Health follows the power shape with its own HD and default constants.
                    double HEValue1 = level * ConstantTable.Instance.Get(ConstantsType.ExpressCalculationHD_Health) + 1;
                    return (long)MathExt.RoundDown(ConstantTable.Instance.Get(ConstantsType.DefaultLv_Value_Health) * (HEValue1 - handler));

                case StatType.RESIST_JAB:
                case StatType.RESIST_HOOK:
                case StatType.RESIST_UPPERCUT:
                case StatType.COMBINATION_JAB:
                case StatType.COMBINATION_HOOK:
                case StatType.COMBINATION_UPPERCUT:
                case StatType.CRITICAL_JAB:
                case StatType.CRITICAL_HOOK:
                case StatType.CRITICAL_UPPERCUT:
                case StatType.SPEED_JAB:
                case StatType.SPEED_HOOK:
                case StatType.SPEED_UPPERCUT:
                    // Resist, combination, critical and speed stats are linear at 6 per level,
                    // independent of constants and handler.
                    return level * 6;

                case StatType.RECOVERY:
                    // Read through the indexer and narrowed to float before multiplying, so
                    // recovery values carry float precision.
                    float RValue1 = (float)ConstantTable.Instance[ConstantsType.ExpressCalculationHD_Recovery];
                    float RValue2 = (float)ConstantTable.Instance[ConstantsType.DefaultLv_Value_Recovery];
                    // Recovery is base + base × level × HD, so level 0 still yields the base
                    // value.
                    return (long)MathExt.RoundDown(RValue2 + (RValue2 * level * RValue1));

                case StatType.ALL:
                case StatType.POWER_GROUP:
                case StatType.RESIST_GROUP:
                case StatType.COMBINATION_GROUP:
                case StatType.SPEED_GROUP:
                case StatType.HEALTH_GROUP:
                    // Group types and ALL return the level unchanged; any other type returns 0.
                    return level;
            }
            return 0;
        }

        /// <summary>
        /// 프로필에서 보여지는 능력치수치는 Lv으로 계산된 Value값이 postfabrication 된 능력치임.
        /// 때문에 Level로 Value를 계산해준다.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="level"></param>
        /// <param name="handler"></param>
        /// <returns></returns>
        public static long GetStatLevelToValue_forProfile(StatType type, int level, int handler = 0)
        {
            switch (type)
            {
                case StatType.POWER_JAB:
                    double JValue1 = level * ConstantTable.Instance.Get(ConstantsType.ExpressCalculationHD_Power) + 1;
                    return (long)MathExt.RoundDown(ConstantTable.Instance.Get(ConstantsType.DefaultLv_Value_PowerJab) * (JValue1 - handler));

                case StatType.POWER_HOOK:
                    double HValue1 = level * ConstantTable.Instance.Get(ConstantsType.ExpressCalculationHD_Power) + 1;
                    return (long)MathExt.RoundDown(ConstantTable.Instance.Get(ConstantsType.DefaultLv_Value_PowerHook) * (HValue1 - handler));

                case StatType.POWER_UPPERCUT:
                    double UValue1 = level * ConstantTable.Instance.Get(ConstantsType.ExpressCalculationHD_Power) + 1;
                    return (long)MathExt.RoundDown(ConstantTable.Instance.Get(ConstantsType.DefaultLv_Value_PowerUppercut) * (UValue1 - handler));

                case StatType.HEALTH:
                    double HEValue1 = level * ConstantTable.Instance.Get(ConstantsType.ExpressCalculationHD_Health) + 1;
                    return (long)MathExt.RoundDown(ConstantTable.Instance.Get(ConstantsType.DefaultLv_Value_Health) * (HEValue1 - handler));

                case StatType.RESIST_JAB:
                case StatType.RESIST_HOOK:
                case StatType.RESIST_UPPERCUT:
                case StatType.COMBINATION_JAB:
                case StatType.COMBINATION_HOOK:
                case StatType.COMBINATION_UPPERCUT:
                case StatType.CRITICAL_JAB:
                case StatType.CRITICAL_HOOK:
                case StatType.CRITICAL_UPPERCUT:
                case StatType.SPEED_JAB:
                case StatType.SPEED_HOOK:
                case StatType.SPEED_UPPERCUT:
                    return level * 6;

                case StatType.RECOVERY:
                    float RValue1 = (float)ConstantTable.Instance[ConstantsType.ExpressCalculationHD_Recovery];
                    float RValue2 = (float)ConstantTable.Instance[ConstantsType.DefaultLv_Value_Recovery];
                    // Only difference from GetStatLevelToValue: recovery omits the base term, so
                    // level 0 gives 0 here.
                    return (long)MathExt.RoundDown(RValue2 * level * RValue1);

                case StatType.ALL:
                case StatType.POWER_GROUP:
                case StatType.RESIST_GROUP:
                case StatType.COMBINATION_GROUP:
                case StatType.SPEED_GROUP:
                case StatType.HEALTH_GROUP:
                    return level;
            }
            return 0;

        }

        // 스킬피니시와 능력치타입이 다를수 있으므로 서버로직을 가저온다.
        public static int GetTotalGloveStat(GearItem mainGlove, List<GearItem> subGloves = null)
        {
            // Total is the main glove's stat sum plus the sub gloves' sum; null main or a null or
            // empty sub list contribute 0.
            return GetMainGloveStat(mainGlove) + GetSubGlovesStat(subGloves);
        }

        // 능력치강화용 메인글러부 능력치.
        public static int GetMainGloveStat(GearItem mainGlove)
        {
            // A missing main glove contributes 0.
            if (mainGlove == null)
            {
                return 0;
            }

            // gloves갯수만큼
            int glovestat = 0;

            for (int i = 0; i < mainGlove.Options.Count; ++i)
            {
                var option = mainGlove.Options[i];

                // Only non-null STAT options count.
                if (option != null && option.Type == GearOptionType.STAT)
                {
                    // ParseParam runs before paramInt is read, since paramInt is checked right
                    // after; options whose parameter does not parse to an int are skipped.
                    option.ParseParam();

                    int lvindex = mainGlove.GetOptionLevelIndex(option);
                    var value = option.paramInt;
                    if (value.HasValue)
                    {
                        // The added amount is the option's value at the glove's level index, not
                        // paramInt; negatives are clamped to 0 so they cannot lower the sum.
                        glovestat += Math.Max(0, option.GetValueFromLevelIndex(lvindex));
                    }
                }
            }
            return glovestat;
        }

        public static int GetSubGlovesStat(List<GearItem> subGloves = null)
        {
            // A null or empty list contributes 0; each entry in the list is dereferenced, so
            // entries must be non-null.
            if (subGloves == null || subGloves.Count == 0)
            {
                return 0;
            }

            // gloves갯수만큼
            int glovestat = 0;

            for (int j = 0; j < subGloves.Count; ++j)
            {
                var glove = subGloves[j];
                for (int i = 0; i < glove.Options.Count; ++i)
                {
                    var option = glove.Options[i];

                    if (option != null && option.Type == GearOptionType.STAT)
                    {
                        option.ParseParam();

                        int lvindex = glove.GetOptionLevelIndex(option);
                        var value = option.paramInt;
                        if (value.HasValue)
                        {
                            // Same per-option rule as the main glove: level-indexed value, clamped
                            // at 0.
                            glovestat += Math.Max(0, option.GetValueFromLevelIndex(lvindex));
                        }
                    }
                }
            }
            return glovestat;
        }

        // 스킬즉시 가능 가격.
        public static long GetSkillImmediatlyPriceWithGoldPrice(double goldPrice, double remainSecs)
        {
            // Same gold surcharge as GetImmediatlyPriceWithGoldPrice, added to the skill time
            // price.
            long sum = 0;

            sum = GetSkillImmediatlyPrice(remainSecs);

            double goldStandard = 2000.0d;

            double firstDmgroom = (goldPrice <= goldStandard ? 1.0d : goldPrice / goldStandard);
            sum += (long)MathExt.RoundUp(firstDmgroom);
            return sum;
        }

        /// <summary>
        /// Piecewise price that grows more slowly for longer times. Each band adds its full cap
        /// once the time is past it: up to 3600 s the price is seconds / 360 (10 at most), then 1
        /// per 720 s up to 43200 (adding 55), 1 per 1440 s up to 259200 (adding 150), 1 per 2880 s
        /// up to 432000, a fixed 75 beyond that, and 1 per 5760 s past 432000.
        /// </summary>
        public static int GetSkillImmediatlyPrice(double remainSecond)
        {
            double price = 0;

            if (remainSecond > 3600)
            {
                price = 10;
            }
            else
            {
                // E.g. 1800 seconds give 5; the "price += 0" branches below leave this unchanged.
                price = remainSecond / 360.0f;
            }

            if (remainSecond <= 3600)
            {
                price += 0;
            }
            else if (remainSecond > 3600 && remainSecond <= 43200)
            {
                // 7200 seconds: 10 from the first band plus 3600 / 720 = 5, so 15.
                price += ((remainSecond - 3600) / 720);
            }
            else
            {
                price += 55;
            }

            if (remainSecond <= 43200)
            {
                price += 0;
            }
            else if (remainSecond > 43200 && remainSecond <= 259200)
            {
                price += ((remainSecond - 43200) / 1440);
            }
            else
            {
                price += 150;
            }

            if (remainSecond <= 259200)
            {
                price += 0;
            }
            else if (remainSecond > 259200 && remainSecond <= 432000)
            {
                price += ((remainSecond - 259200) / 2880);
            }
            else
            {
                price += 75;
            }

            if (remainSecond <= 432000)
            {
                price += 0;
            }

            else
            {
                price += ((remainSecond - 432000) / 5760);
            }

            // The fractional total goes through MathExt.RoundUp before the int cast.
            return (int)MathExt.RoundUp(price);
        }


        // Steal
        public static long CalcPcStealableGold(int user_level, long target_gold, int target_level)
        {
            // The steal is the smallest of three limits: the thief's cap by user level, the
            // target's cap by target level, and a rate-based amount.
            int StealableGoldPC = BaseTable<int, StealData, StealContainer, StealTable>.Instance.GetStealableGoldPC(user_level);
            int StealableGoldNPC = BaseTable<int, StealData, StealContainer, StealTable>.Instance.GetStealableGoldNPC(target_level);
            // The rate-based amount is target gold × (StealRate_MinReviseValue + extra rate) /
            // 100, rounded up, plus the minimum for the target's level; e.g. 50000 gold at 2 + 5
            // percent gives 3500 before that minimum.
            double minPriceValueByRate = MathExt.RoundUp(target_gold * (BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.StealRate_MinReviseValue] + AdditionalStealRate(target_gold)) / 100.0) + BaseTable<int, StealData, StealContainer, StealTable>.Instance.GetStealableGoldMIN(target_level);
            return (long)MathExt.Min(StealableGoldPC, StealableGoldNPC, minPriceValueByRate);
        }

        /// <summary>
        /// The extra rate grows with the target's gold: gold / StealRateHandler, capped at
        /// StealRate_MaxValue and rounded down to a whole percent; e.g. 50000 / 10000 = 5 with a
        /// cap of 10 gives 5.
        /// </summary>
        private static long AdditionalStealRate(long target_gold)
        {
            double addRate = 0f;

            if (target_gold / BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.StealRateHandler] > BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.StealRate_MaxValue])
            {
                addRate = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.StealRate_MaxValue];
            }
            else
            {
                addRate = target_gold / BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.StealRateHandler];
            }
            return (long)MathExt.RoundDown(addRate);
        }

        /// <summary>
        /// Same three-way minimum as CalcPcStealableGold, but the rate-based amount has no
        /// per-level minimum added.
        /// </summary>
        public static long CalcNpcStealableGold(int user_level, long target_gold, int target_level)
        {
            int StealableGoldPC = BaseTable<int, StealData, StealContainer, StealTable>.Instance.GetStealableGoldPC(user_level);
            int StealableGoldNPC = BaseTable<int, StealData, StealContainer, StealTable>.Instance.GetStealableGoldNPC(target_level);
            double minPriceValueByRate = MathExt.RoundUp(target_gold * (BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.StealRate_MinReviseValue] + AdditionalStealRate(target_gold)) / 100.0);
            return (long)MathExt.Min(StealableGoldPC, StealableGoldNPC, minPriceValueByRate);
        }

        public static long CalcLootedGold(bool isPlayerWin, double totalAcquireScore, double maxAcquisitionScore, long lootableGolds)
        {
            // Score share as a whole percent; Math.Round defaults to banker's rounding, so an
            // exact .5 goes to the even neighbour. E.g. 45 of 60 gives 75.
            double lootingRate = Math.Round((totalAcquireScore / maxAcquisitionScore) * 100.0, 0);

            if (isPlayerWin)
            {
                // The winner takes the share outright: 75% of 1000 lootable gold gives 750.
                return (long)Math.Round((lootingRate / 100) * lootableGolds);
            }

            // The loser's share is further scaled by StealRateHandler_ForLoser.
            return (long)Math.Round((lootingRate / 100) * lootableGolds * BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.StealRateHandler_ForLoser]);
        }

        /// <summary>
        /// Score change is BaseTrophy plus a correction from the score gap, floored at 0. The gap
        /// is clamped to ±range and scaled by min(bonus, base) / max(range, 1), then rounded down.
        /// When the pc flag's side leads by more than StarpointAbuseCheckPoint, the abuse constants
        /// replace the bonus constants. The pc flag picks which side counts as the winner.
        /// </summary>
        public static double CalcWinLeaderScore_old(int pc_score, int npc_score, bool pc = true, bool groupmatch = false) // CS040
        {
            double BaseTrophy = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.BaseTrophy];
            double BonusTrophy = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.BonusTrophy];
            double BonusTrophyRange = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.BonusTrophyRange];
            double StarCheckPoint = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.StarpointAbuseCheckPoint];
            double StarAbuseRange = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.StarpointAbuseRange];
            double StarAbuseRangeValue = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.StarpointAbuseRangeModificationValue];

            if (pc)
            {
                // E.g. base 20, bonus 10, range 100, and the opponent 50 points ahead: 10 / 100 ×
                // 50 = 5, so 25. A leader ahead by 50 would get 15 instead.
                if (pc_score - npc_score > StarCheckPoint)
                    return Math.Max(BaseTrophy + MathExt.RoundDown((Math.Min(StarAbuseRangeValue, BaseTrophy)) / Math.Max(StarAbuseRange, 1) * Math.Min(Math.Max(npc_score - pc_score, StarAbuseRange * -1), StarAbuseRange)), 0) * (!groupmatch ? 1 : BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.PcGroupMatchWinCorrectionValue]);
                else
                    return Math.Max(BaseTrophy + MathExt.RoundDown((Math.Min(BonusTrophy, BaseTrophy)) / Math.Max(BonusTrophyRange, 1) * Math.Min(Math.Max(npc_score - pc_score, BonusTrophyRange * -1), BonusTrophyRange)), 0) * (!groupmatch ? 1 : BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.NpcGroupMatchWinCorrectionValue]);
            }
            else
            {
                // Mirror of the pc branch with the score roles swapped; group matches multiply by
                // the correction constant tied to the branch taken.
                if (npc_score - pc_score > StarCheckPoint)
                    return Math.Max(BaseTrophy + MathExt.RoundDown((Math.Min(StarAbuseRangeValue, BaseTrophy)) / Math.Max(StarAbuseRange, 1) * Math.Min(Math.Max(pc_score - npc_score, StarAbuseRange * -1), StarAbuseRange)), 0) * (!groupmatch ? 1 : BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.PcGroupMatchLoseCorrectionValue]);
                else
                    return Math.Max(BaseTrophy + MathExt.RoundDown((Math.Min(BonusTrophy, BaseTrophy)) / Math.Max(BonusTrophyRange, 1) * Math.Min(Math.Max(pc_score - npc_score, BonusTrophyRange * -1), BonusTrophyRange)), 0) * (!groupmatch ? 1 : BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.NpcGroupMatchLoseCorrectionValue]);
            }
        }

        public static double CalcLoseLeaderScore_old(int pc_score, int npc_score, bool pc = true, bool groupmatch = false) // CS052
        {

            // A losing side whose own score is below TrophyProtectRange loses only ProtectValue.
            double ProtectRange = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.TrophyProtectRange];
            double ProtectValue = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.TrophyProtectValue];
            if (pc)
            {
                // Otherwise the loss equals the opponent's win value, computed by calling the win
                // formula with the pc flag flipped; e.g. pc_score 300 against a range of 500
                // returns ProtectValue.
                if (pc_score < ProtectRange)
                    return ProtectValue;
                else
                    return CalcWinLeaderScore_old(pc_score, npc_score, false, groupmatch);
            }
            else
            {
                if (npc_score < ProtectRange)
                    return ProtectValue;
                else
                    return CalcWinLeaderScore_old(pc_score, npc_score, true, groupmatch);
            }
        }

        public static double CalcLeaderScore(bool isWin, bool isAttackMatch, int pcLeaderScore, int npcLeaderScore, double pcTotalStat, double npcTotalStat, int winningStreak, double matchResultScore, bool isRankerMatch = false)
        {
            double leaderScore = 1.0;
            return leaderScore;
        }

        public static MatchResultGrade GetMatchResultGrade(int currentRound, bool isWin, bool isKo)
        {
            // A win's grade depends on the round it ended: round 1 S, round 2 A, any other round
            // B, including 0 or negative values.
            if (isWin)
            {
                switch (currentRound)
                {
                    case 1:
                        return MatchResultGrade.S;
                    case 2:
                        return MatchResultGrade.A;
                    default:
                        return MatchResultGrade.B;
                }
            }
            else
            {
                // A knock-out loss grades D and any other loss C, whatever the round.
                if (isKo)
                {
                    return MatchResultGrade.D;
                }
                else
                {
                    return MatchResultGrade.C;
                }
            }
        }

        public static double GetMatchResultScore(MatchResultGrade grade)
        {
            // The grade's score from the table is capped at MaxGameResultScore.
            double score = BaseTable<int, MatchResultGradeData, MatchResultGradeContainer, MatchResultGradeTable>.Instance.GetScore(grade);

            return Math.Min(score, BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.MaxGameResultScore]);
        }


        public static bool IsBotData(long memberIdx)
        {
            // Member indices from 10000 to 99999 inclusive are treated as bot data; all others are
            // not.
            return 10000 <= memberIdx && memberIdx < 100000;
        }

        public static long CalcImmediatelyRecoveryMoeny(int curImmediatelyCount)
        {
            // Cost falls by 1 per recovery already used and never goes below 0: a base of 5 after
            // 2 uses gives 3, and after 7 uses gives 0.
            return (long)Math.Max(BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.DownRecoveryMoneyValue) - curImmediatelyCount, 0);
        }

        public static int CalEmployPriceByCash(int coach_id)
        {
            // A coach missing from the table costs 0.
            Coach.Coach coach_item = BaseTable<int, CoachItemData, CoachContainer, CoachTable>.Instance.GetCoach(coach_id);
            if (coach_item != null)
            {
                // The discount percentage is capped at 100 so the price cannot go negative; 500
                // cash with a 20% discount gives 400, after MathExt.RoundUp.
                return (int)MathExt.RoundUp(coach_item.EmployCash *
                    (100f - MathExt.Min(BaseTable<int, GameCustomData.GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetCoachEmployDiscountRate(coach_id), 100)) * 0.01f);
            }

            return 0;
        }

        public static int CalEmployPriceByGold(int coach_id)
        {
            Coach.Coach coach_item = BaseTable<int, CoachItemData, CoachContainer, CoachTable>.Instance.GetCoach(coach_id);
            if (coach_item != null)
            {
                // Gold price follows the same discount rule as the cash price.
                return (int)MathExt.RoundUp(coach_item.EmployGold *
                    (100f - MathExt.Min(BaseTable<int, GameCustomData.GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetCoachEmployDiscountRate(coach_id), 100)) * 0.01f);
            }

            return 0;
        }

        public static float CalNextPeriodMins(int userLevel)
        {
            float mins = 0f;
            // A missing extra-income row for the level leaves the period at 0.
            ExtraIncomeLevelData extraIncome = BaseTable<int, ExtraIncomeLevelData, ExtraIncomeContainer, ExtraIncomeTable>.Instance.GetExtraIncome(userLevel);
            if (extraIncome != null)
            {
                // The reward period is divided by the time rate from GameCustomTable: 60 minutes
                // at rate 2 gives 30.
                mins = (float)((float)extraIncome.RewardPeriod * (1.0f / BaseTable<int, GameCustomData.GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetAlbaTimeRate()));
            }

            return mins;

        }

        public static int CalcSkillUpgradeTime(short skillId, SkillAbilityItemData skillAbilityItemData)
        {
            int time = 0;
            if (skillAbilityItemData != null)
            {
                // Upgrade seconds are divided by the skill's time-rate multiplier and passed
                // through MathExt.RoundUp; null ability data gives 0.
                time = (int)MathExt.RoundUp(skillAbilityItemData.UpgradeSeconds * (1f / BaseTable<int, GameCustomData.GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetSkillUpgradeTimeRate(skillId)));
            }

            return time;
        }

        public static int GetCostumeSetMaxExp(byte rairity, byte level)
        {
            int maxExp = 0;
            // The table writes the result through the out parameter; the 0 preset is what is
            // returned if it does not assign a different value.
            BaseTable<int, CostumeSetData, CostumeSetContainer, CostumeSetTable>.Instance.GetMaxExp(rairity, level, out maxExp);

            return maxExp;
        }

        public static int GetCostumeSetUpgradePrice(byte rairity, byte level)
        {
            int goldPrice = 0;
            // Same out-parameter pattern for the level-up price from the costume set table.
            BaseTable<int, CostumeSetData, CostumeSetContainer, CostumeSetTable>.Instance.GetCashLevelUpPrice(rairity, level, out goldPrice);

            return goldPrice;
        }

        // 시간에 보상배율을 적용하여 계산함.
        public static int CalcAdSkillTrainingTime(int secs, float rewardHandler)
        {
            // Seconds are scaled by the reward handler, rounded up with Math.Ceiling and floored
            // at 0; e.g. 101 × 0.5 gives 51.
            return Math.Max(0, (int)Math.Ceiling(secs * rewardHandler));
        }

        /// <summary>
        /// Player-win variant of the trophy formula: the gap term uses npc_score − pc_score, the
        /// result is floored at 20 rather than 0, and no group-match correction is applied.
        /// </summary>
        public static double CalcPCWinLeaderScore_old(int pc_score, int npc_score, double WinStarPointHandler, eModeType modeType) // CS040
        {
            double starValue = 0;

            double BaseTrophy = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.BaseTrophy];
            double BonusTrophy = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.BonusTrophy];
            double BonusTrophyRange = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.BonusTrophyRange];
            double StarCheckPoint = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.StarpointAbuseCheckPoint];
            double StarAbuseRange = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.StarpointAbuseRange];
            double StarAbuseRangeValue = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.StarpointAbuseRangeModificationValue];

            // The check uses the player's lead (pc − npc), so a player far ahead of the opponent
            // switches to the abuse constants and, with the negative clamped gap, earns less than
            // BaseTrophy (but at least 20).
            if (pc_score - npc_score > StarCheckPoint)
                starValue = Math.Max(BaseTrophy + MathExt.RoundDown((Math.Min(StarAbuseRangeValue, BaseTrophy)) / Math.Max(StarAbuseRange, 1) * Math.Min(Math.Max(npc_score - pc_score, StarAbuseRange * -1), StarAbuseRange)), 20);
            else
                starValue = Math.Max(BaseTrophy + MathExt.RoundDown((Math.Min(BonusTrophy, BaseTrophy)) / Math.Max(BonusTrophyRange, 1) * Math.Min(Math.Max(npc_score - pc_score, BonusTrophyRange * -1), BonusTrophyRange)), 20);

            if (800 > pc_score) // 별 800점 미만 유저는 별증가량 1.5배
            {
                return starValue * 1.5d;
            }

            return starValue;
        }

        /// <summary>
        /// Opponent-side win variant: the gap term uses pc_score − npc_score, and the 1.5× boost
        /// depends on npc_score instead of pc_score.
        /// </summary>
        public static double CalcNPCWinLeaderScore_old(int pc_score, int npc_score, double WinStarPointHandler, eModeType modeType) // CS040
        {
            double starValue = 0;

            double BaseTrophy = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.BaseTrophy];
            double BonusTrophy = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.BonusTrophy];
            double BonusTrophyRange = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.BonusTrophyRange];
            double StarCheckPoint = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.StarpointAbuseCheckPoint];
            double StarAbuseRange = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.StarpointAbuseRange];
            double StarAbuseRangeValue = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.StarpointAbuseRangeModificationValue];

            // The abuse check still compares pc − npc, the same expression as the player variants.
            if (pc_score - npc_score > StarCheckPoint)
                starValue = Math.Max(BaseTrophy + MathExt.RoundDown((Math.Min(StarAbuseRangeValue, BaseTrophy)) / Math.Max(StarAbuseRange, 1) * Math.Min(Math.Max(pc_score - npc_score, StarAbuseRange * -1), StarAbuseRange)), 20);
            else
                starValue = Math.Max(BaseTrophy + MathExt.RoundDown((Math.Min(BonusTrophy, BaseTrophy)) / Math.Max(BonusTrophyRange, 1) * Math.Min(Math.Max(pc_score - npc_score, BonusTrophyRange * -1), BonusTrophyRange)), 20);

            if (800 > npc_score) // 별 800점 미만 유저는 별증가량 1.5배
            {
                return starValue * 1.5d;
            }

            return starValue;
        }


        /// <summary>
        /// Player-loss variant: returns ProtectValue below the protection range, otherwise a star
        /// magnitude from the same formula with floor 20, using pc_score − npc_score as the gap.
        /// </summary>
        public static double CalcPCLoseLeaderScore_old(int pc_score, int npc_score, double LosdStarPointHandler, eModeType modeType) // CS052
        {
            double ProtectRange = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.TrophyProtectRange];
            double ProtectValue = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.TrophyProtectValue];

            // Protection is checked before any other constant is read, so protected players always
            // lose exactly ProtectValue.
            if (pc_score < ProtectRange)
                return ProtectValue;

            double starValue = 0;

            double BaseTrophy = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.BaseTrophy];
            double BonusTrophy = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.BonusTrophy];
            double BonusTrophyRange = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.BonusTrophyRange];
            double StarCheckPoint = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.StarpointAbuseCheckPoint];
            double StarAbuseRange = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.StarpointAbuseRange];
            double StarAbuseRangeValue = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.StarpointAbuseRangeModificationValue];

            if (pc_score - npc_score > StarCheckPoint)
                starValue = Math.Max(BaseTrophy + MathExt.RoundDown((Math.Min(StarAbuseRangeValue, BaseTrophy)) / Math.Max(StarAbuseRange, 1) * Math.Min(Math.Max(pc_score - npc_score, StarAbuseRange * -1), StarAbuseRange)), 20);
            else
                starValue = Math.Max(BaseTrophy + MathExt.RoundDown((Math.Min(BonusTrophy, BaseTrophy)) / Math.Max(BonusTrophyRange, 1) * Math.Min(Math.Max(pc_score - npc_score, BonusTrophyRange * -1), BonusTrophyRange)), 20);

            if (800 > pc_score) // 별 800점 미만 유저는 별증가량 1.5배
            {
                return starValue * 1.5d;
            }

            return starValue;

        }

        /// <summary>
        /// Opponent-loss variant: protection keyed on npc_score, gap term npc_score − pc_score, and
        /// the 1.5× boost keyed on npc_score.
        /// </summary>
        public static double CalcNPCLoseLeaderScore_old(int pc_score, int npc_score, double LosdStarPointHandler, eModeType modeType) // CS052
        {
            double ProtectRange = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.TrophyProtectRange];
            double ProtectValue = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.TrophyProtectValue];

            // Below TrophyProtectRange the opponent loses only ProtectValue.
            if (npc_score < ProtectRange)
                return ProtectValue;

            double starValue = 0;

            double BaseTrophy = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.BaseTrophy];
            double BonusTrophy = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.BonusTrophy];
            double BonusTrophyRange = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.BonusTrophyRange];
            double StarCheckPoint = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.StarpointAbuseCheckPoint];
            double StarAbuseRange = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.StarpointAbuseRange];
            double StarAbuseRangeValue = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.StarpointAbuseRangeModificationValue];

            if (pc_score - npc_score > StarCheckPoint)
                starValue = Math.Max(BaseTrophy + MathExt.RoundDown((Math.Min(StarAbuseRangeValue, BaseTrophy)) / Math.Max(StarAbuseRange, 1) * Math.Min(Math.Max(npc_score - pc_score, StarAbuseRange * -1), StarAbuseRange)), 20);
            else
                starValue = Math.Max(BaseTrophy + MathExt.RoundDown((Math.Min(BonusTrophy, BaseTrophy)) / Math.Max(BonusTrophyRange, 1) * Math.Min(Math.Max(npc_score - pc_score, BonusTrophyRange * -1), BonusTrophyRange)), 20);

            if (800 > npc_score) // 별 800점 미만 유저는 별증가량 1.5배
            {
                return starValue * 1.5d;
            }

            return starValue;
        }

        /// <summary>
        /// handle is a percentage discount: 0 keeps the price and 100 makes it 1.
        /// </summary>
        public static int CalcRePurchasePrice(int price, int handle)
        {
            if (0 == handle)
                return price;
            else if (100 == handle)
                return 1;

            // Price less handle percent, truncated: 1000 at 30 gives 700.
            int value = (int)(price - handle * 0.01 * price);
            // Results of 0 or below become 1, e.g. 1000 at 150 gives −500 and then 1.
            if (value <= 0)
                return 1;

            // A negative handle would raise the price, so the result is capped at the original
            // price.
            if (value > price)
                return price;

            return value;
        }
    }
}
