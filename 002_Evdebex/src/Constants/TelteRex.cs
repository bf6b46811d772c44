/*
 * Loads numeric game constants from an XML ConstantTable document into a table keyed by the
 * ConstantsType enum. Each Constant element carries its type as a string, which the TypeName
 * setter resolves to an enum value during deserialization. ConstantTable.Build then copies the
 * resolved entries into the inherited items dictionary, skipping unknown types and failing on a
 * repeated type. After the XML entries are in, Build fills every listed type the XML left out with
 * a fixed default, so lookups for those types find a value even when the file omits them.
 */
using System.Collections.Generic;

namespace Evdebex.Constants
{
    /// <summary>
    /// The type names are static readonly fields rather than const, so other assemblies read them
    /// at run time instead of compiling the text into their own code.
    /// </summary>
    public class ConstantsStringDataType
    {
        public static readonly string INT = "INT";
        public static readonly string SHORT = "SHORT";
        public static readonly string LONG = "LONG";
        public static readonly string FLOAT = "FLOAT";
        public static readonly string DOUBLE = "DOUBLE";
        public static readonly string BOOL = "BOOL";
        public static readonly string DATETIME = "DATETIME";
        public static readonly string TIMESPAN = "TIMESPAN";
        public static readonly string STRING = "STRING";
    }

    /// <summary>
    /// Root of the XML document: a ConstantTable element wrapping a Constants list of Constant
    /// elements, marked with both the Client and Server flags of XmlOption.
    /// </summary>
    [System.Xml.Serialization.XmlRoot("ConstantTable")]
    [Evdebex.Xml.XmlOption(Evdebex.Xml.UsingFlags.Client | Evdebex.Xml.UsingFlags.Server)]
    public class ConstantContainer
    {
        [System.Xml.Serialization.XmlArray("Constants")]
        [System.Xml.Serialization.XmlArrayItem("Constant", typeof(Constant))]
        public List<Constant> items { get; set; }
    }

    [System.Xml.Serialization.XmlRoot("Constant")]
    public class Constant
    {
        /// <summary>
        /// Keeps the raw attribute text, so the getter returns exactly what was written even when
        /// it matched no enum name.
        /// </summary>
        private string _TypeName;

        [System.Xml.Serialization.XmlAttribute("Type")]
        public string TypeName
        {
            // The XML serializer calls this setter only when the Type attribute is present;
            // without it, Type keeps the enum's default value.
            get
            {
                return _TypeName;
            }
            set
            {
                // Enum.IsDefined with a string matches enum names exactly and case-sensitively, so
                // "sequencestartvalue" or a numeric string such as "3" resolves to None; a null
                // value throws ArgumentNullException.
                if (System.Enum.IsDefined(typeof(ConstantsType), value))
                {
                    Type = (ConstantsType)System.Enum.Parse(typeof(ConstantsType), value);
                }
                else
                {
                    Type = ConstantsType.None;
                }

                _TypeName = value;
            }
        }

        /// <summary>
        /// Set only by the TypeName setter, so it always reflects the last TypeName assigned.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ConstantsType Type { get; private set; }

        /// <summary>
        /// Read as a double, so an attribute such as "0.06" keeps double precision.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("Value")]
        public double Value { get; set; }
    }

    /// <summary>
    /// Maps each ConstantsType to its double value; Build fills the dictionary from a deserialized
    /// ConstantContainer.
    /// </summary>
    public class ConstantTable : Evdebex.Xml.BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>
    {
        protected override bool Build(ref string message, ConstantContainer container, bool checkValidity)
        {
            // A ConstantTable document without a Constants element can leave container.items null,
            // and this foreach then throws.
            foreach (Constant constant in container.items)
            {
                // Unresolved entries are skipped, so several unknown names never collide with each
                // other; the warning, wrapped in a yellow rich-text color tag, appears only when a
                // name was actually written.
                if (constant.Type == ConstantsType.None)
                {
                    if (!string.IsNullOrEmpty(constant.TypeName))
                    {
                        message += string.Format("<color=#ffff00ff>Build Warning: Undefine Type - {0}({1})</color>\n", constant.TypeName, XmlFileName);
                    }
                    continue;
                }

                // A repeated type ends the build at once with false; entries added before it stay
                // in items and the failure text is appended to message.
                if (items.ContainsKey(constant.Type))
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause: Type:{0} is Duplicate!]\n", constant.Type);
                    return false;
                }

                items.Add(constant.Type, constant.Value);
            }

            // Each default is added only when its key is missing, so a value from the XML always
            // wins: if the file sets MinSearchMember to 20, it stays 20, and only without it does
            // MinSearchMember become 10.0. The ContainsKey guard also keeps Add from throwing on a
            // key already present.
            if (!items.ContainsKey(ConstantsType.SequenceStartValue)) { items.Add(ConstantsType.SequenceStartValue, 1.0f); }
            if (!items.ContainsKey(ConstantsType.DivisionSearchRange)) { items.Add(ConstantsType.DivisionSearchRange, 5.0f); }

            if (!items.ContainsKey(ConstantsType.MinSearchMember)) { items.Add(ConstantsType.MinSearchMember, 10.0f); }

            if (!items.ContainsKey(ConstantsType.SearchTargetBoxerGoldMin)) { items.Add(ConstantsType.SearchTargetBoxerGoldMin, 3500.0f); }

            if (!items.ContainsKey(ConstantsType.MaxLostGoldRate)) { items.Add(ConstantsType.MaxLostGoldRate, 80.0f); }
            if (!items.ContainsKey(ConstantsType.GoldLostCoolTime)) { items.Add(ConstantsType.GoldLostCoolTime, 900.0f); }

            if (!items.ContainsKey(ConstantsType.SearchRetryCount)) { items.Add(ConstantsType.SearchRetryCount, 5.0f); }

            // 60.0f * 60.0f * 24.0f evaluates to 86400.0 before it is stored.
            if (!items.ContainsKey(ConstantsType.GloveRentalDelay)) { items.Add(ConstantsType.GloveRentalDelay, 60.0f * 60.0f * 24.0f); }

            if (!items.ContainsKey(ConstantsType.FriendPointMaxValue)) { items.Add(ConstantsType.FriendPointMaxValue, 100.0f); }
            if (!items.ContainsKey(ConstantsType.GloveRentalIncreaseFp)) { items.Add(ConstantsType.GloveRentalIncreaseFp, 10.0f); }

            if (!items.ContainsKey(ConstantsType.DivisionWeightMaxUserCount)) { items.Add(ConstantsType.DivisionWeightMaxUserCount, 100.0f); }
            if (!items.ContainsKey(ConstantsType.LevelWeightMaxUserCount)) { items.Add(ConstantsType.LevelWeightMaxUserCount, 100.0f); }

            if (!items.ContainsKey(ConstantsType.ChocolateBarDPRecoveryRate)) { items.Add(ConstantsType.ChocolateBarDPRecoveryRate, 100.0f); }
            if (!items.ContainsKey(ConstantsType.ChocolateBarHPRecoveryRate)) { items.Add(ConstantsType.ChocolateBarHPRecoveryRate, 100.0f); }
            if (!items.ContainsKey(ConstantsType.InjuryRecoveryRate)) { items.Add(ConstantsType.InjuryRecoveryRate, 100.0f); }

            if (!items.ContainsKey(ConstantsType.RageRecoveryValue)) { items.Add(ConstantsType.RageRecoveryValue, 1.0f); }
            if (!items.ContainsKey(ConstantsType.ClinchSuccessBaseDpRecoverRate)) { items.Add(ConstantsType.ClinchSuccessBaseDpRecoverRate, 1.0f); }

            // These rates use double literals; float literals elsewhere, such as 0.5f or 1.0f, are
            // exactly representable and convert to double unchanged.
            if (!items.ContainsKey(ConstantsType.DefaultRateOfCritical)) { items.Add(ConstantsType.DefaultRateOfCritical, 0.06); }
            if (!items.ContainsKey(ConstantsType.DefaultRateOfJabBlockbreak)) { items.Add(ConstantsType.DefaultRateOfJabBlockbreak, 0.05); }
            if (!items.ContainsKey(ConstantsType.DefaultRateOfHookBlockbreak)) { items.Add(ConstantsType.DefaultRateOfHookBlockbreak, 0.10); }
            if (!items.ContainsKey(ConstantsType.DefaultRateOfUppercutBlockbreak)) { items.Add(ConstantsType.DefaultRateOfUppercutBlockbreak, 0.15); }
            if (!items.ContainsKey(ConstantsType.BlockbreakHandler)) { items.Add(ConstantsType.BlockbreakHandler, 0.5f); }
            if (!items.ContainsKey(ConstantsType.BuffCooltime)) { items.Add(ConstantsType.BuffCooltime, 1.0f); }
            if (!items.ContainsKey(ConstantsType.MegaPunchResistHandler)) { items.Add(ConstantsType.MegaPunchResistHandler, 0.01); }
            if (!items.ContainsKey(ConstantsType.RankerMatchStartProtectMins)) { items.Add(ConstantsType.RankerMatchStartProtectMins, 3.0f); }
            if (!items.ContainsKey(ConstantsType.RankerMatchStatDiffHandler)) { items.Add(ConstantsType.RankerMatchStatDiffHandler, 1.0f); }
            if (!items.ContainsKey(ConstantsType.BaseTrophy)) { items.Add(ConstantsType.BaseTrophy, 1.0f); }
            if (!items.ContainsKey(ConstantsType.BonusTrophy)) { items.Add(ConstantsType.BonusTrophy, 1.0f); }
            // Integer literals such as 1 convert implicitly to the double value type of the table.
            if (!items.ContainsKey(ConstantsType.BonusTrophyRange)) { items.Add(ConstantsType.BonusTrophyRange, 1); }
            if (!items.ContainsKey(ConstantsType.TrophyProtectRange)) { items.Add(ConstantsType.TrophyProtectRange, 1.0f); }
            if (!items.ContainsKey(ConstantsType.TrophyProtectValue)) { items.Add(ConstantsType.TrophyProtectValue, 1); }
            if (!items.ContainsKey(ConstantsType.RankerBonusTrophy)) { items.Add(ConstantsType.RankerBonusTrophy, 1); }
            if (!items.ContainsKey(ConstantsType.RankerPenaltyTrophy)) { items.Add(ConstantsType.RankerPenaltyTrophy, 1); }
            if (!items.ContainsKey(ConstantsType.TargetDivisionSearchScope)) { items.Add(ConstantsType.TargetDivisionSearchScope, 10); }
            if (!items.ContainsKey(ConstantsType.MinSearchBot)) { items.Add(ConstantsType.MinSearchBot, 10); }
            if (!items.ContainsKey(ConstantsType.MinGuaranteeWinLeaderScore)) { items.Add(ConstantsType.MinGuaranteeWinLeaderScore, 1.0f); }
            if (!items.ContainsKey(ConstantsType.ClanBonusLeftHpRate)) { items.Add(ConstantsType.ClanBonusLeftHpRate, 50); }

            if (!items.ContainsKey(ConstantsType.TargetPCMaxStatHandler)) { items.Add(ConstantsType.TargetPCMaxStatHandler, 200.0f); }
            if (!items.ContainsKey(ConstantsType.TargetPCMinStatHandler)) { items.Add(ConstantsType.TargetPCMinStatHandler, 200.0f); }

            if (!items.ContainsKey(ConstantsType.DefaultPackage)) { items.Add(ConstantsType.DefaultPackage, 100.0f); }
            if (!items.ContainsKey(ConstantsType.DefaultPackageGears)) { items.Add(ConstantsType.DefaultPackageGears, 100.0f); }
            if (!items.ContainsKey(ConstantsType.SameTypeExpBonus)) { items.Add(ConstantsType.SameTypeExpBonus, 0.0f); }

            if (!items.ContainsKey(ConstantsType.VIPOptionChanceHP)) { items.Add(ConstantsType.VIPOptionChanceHP, 0.0f); }

            //PlayData 제한
            if (!items.ContainsKey(ConstantsType.PlayDataEvadeAmountMax)) { items.Add(ConstantsType.PlayDataEvadeAmountMax, 5.0f); }
            if (!items.ContainsKey(ConstantsType.PlayDataCancelAmountMax)) { items.Add(ConstantsType.PlayDataCancelAmountMax, 5.0f); }
            if (!items.ContainsKey(ConstantsType.PlayDataAttackAmountMax)) { items.Add(ConstantsType.PlayDataAttackAmountMax, 5.0f); }
            if (!items.ContainsKey(ConstantsType.WinningPointBox_RequireWinningPoint)) { items.Add(ConstantsType.WinningPointBox_RequireWinningPoint, 10.0f); }
            if (!items.ContainsKey(ConstantsType.WinningPoint_ResultGradeS)) { items.Add(ConstantsType.WinningPoint_ResultGradeS, 4.0f); }
            if (!items.ContainsKey(ConstantsType.WinningPoint_ResultGradeA)) { items.Add(ConstantsType.WinningPoint_ResultGradeA, 3.0f); }
            if (!items.ContainsKey(ConstantsType.WinningPoint_ResultGradeB)) { items.Add(ConstantsType.WinningPoint_ResultGradeB, 2.0f); }
            if (!items.ContainsKey(ConstantsType.PromoterMatchAchvId)) { items.Add(ConstantsType.PromoterMatchAchvId, 1.0f); }
            if (!items.ContainsKey(ConstantsType.PlayDataEvadeConditionTroppy_Min)) { items.Add(ConstantsType.PlayDataEvadeConditionTroppy_Min, 3.0f); }
            if (!items.ContainsKey(ConstantsType.PlayDataEvadeConditionTroppy_Max)) { items.Add(ConstantsType.PlayDataEvadeConditionTroppy_Max, 3.0f); }
            if (!items.ContainsKey(ConstantsType.PlayDataEvadeConditionState_Min)) { items.Add(ConstantsType.PlayDataEvadeConditionState_Min, 3.0f); }
            if (!items.ContainsKey(ConstantsType.PlayDataEvadeConditionState_Max)) { items.Add(ConstantsType.PlayDataEvadeConditionState_Max, 3.0f); }
            if (!items.ContainsKey(ConstantsType.AttackAniSpeed_Max)) { items.Add(ConstantsType.AttackAniSpeed_Max, 2.0f); }
            // Written as a double literal; 0.4f would be stored as about 0.4000000059604645 after
            // conversion to double.
            if (!items.ContainsKey(ConstantsType.AttackAniSpeed_Min)) { items.Add(ConstantsType.AttackAniSpeed_Min, 0.4); }
            if (!items.ContainsKey(ConstantsType.AttackCombination_Max)) { items.Add(ConstantsType.AttackCombination_Max, 2.0f); }
            if (!items.ContainsKey(ConstantsType.AttackCombination_Min)) { items.Add(ConstantsType.AttackCombination_Min, 0.0f); }

            //SuperRichUnivUnlockMission
            if (!items.ContainsKey(ConstantsType.ForcedSuperRichMission)) { items.Add(ConstantsType.ForcedSuperRichMission, 8.0f); }
            if (!items.ContainsKey(ConstantsType.Superrich_Beginhouseid)) { items.Add(ConstantsType.Superrich_Beginhouseid, 10001.0f); }
            if (!items.ContainsKey(ConstantsType.LastChatMessageMaintainTime)) { items.Add(ConstantsType.LastChatMessageMaintainTime, 10.0f); }

            // 그랜드 오픈 선물 패키지 ID
            if (!items.ContainsKey(ConstantsType.GRANDOPEN_NEWUSER_REWARD_PACKAGEID)) { items.Add(ConstantsType.GRANDOPEN_NEWUSER_REWARD_PACKAGEID, 0.0f); }

            // The count includes both the XML entries and every default added above.
            message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);
            return true;
        }

        /// <summary>
        /// Empties the table's entries through the inherited Items member.
        /// </summary>
        public override void Release()
        {
            Items.Clear();
        }
    }
}
