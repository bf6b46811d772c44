/*
 * Defines a player profile as a JSON object whose keys are fixed by the JsonAttrib names: level,
 * stats, skills and their slots, gear and durability, VIP data, costumes, clan skills, staff and
 * other effects. The gear helpers find the main-slot glove by matching the slot's GloveSn against
 * GearItems, and treat every other gear item as sub gear. SearchUserProfile pairs a member with a
 * trophy count. MatchBotContainer is the XML root that lists bot data and bot costume sets.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Clan;
using Evdebex.GameItem;
using Evdebex.Skill;
using Evdebex.Stat;
using Evdebex.Vip;
using Evdebex.Database;
using Evdebex.Xml;
using TelteRex.LitJson;
using Evdebex.SuperRich;
using Evdebex.Shop;

namespace Evdebex.MatchBot
{
    public class MatchUserProfile
    {
        [JsonAttrib(Name="MemberIdx")] public long MemberIdx { get; set; }
        [JsonAttrib(Name = "UserName")] public string UserName { get; set; }
        [JsonAttrib(Name = "UserLevel")] public short UserLevel { get; set; }
        [JsonAttrib(Name = "ProfileImgUrl")] public string ProfileImgUrl { get; set; }
        [JsonAttrib(Name = "IntroMsg")] public string IntroMsg { get; set; }
        [JsonAttrib(Name = "Country")] public string Country { get; set; }
        /// <summary>
        /// Marked obsolete, so any code that still reads or writes it gets a compiler warning,
        /// while the JSON key stays in the shape.
        /// </summary>
        [JsonAttrib(Name = "LootableGolds"), System.Obsolete("골드 약탈 기능은 제거 되었습니다.")] public long LootableGolds { get; set; }
        [JsonAttrib(Name = "AcquirableLeaderScore")] public int AcquirableLeaderScore { get; set; }
        
        
        [JsonAttrib(Name = "StatData")] public StatData StatData { get; set; }
        [JsonAttrib(Name = "CharacterStatData")] public StatData CharacterStatData { get; set; }

        [JsonAttrib(Name = "Skills")] public List<SkillItem> Skills { get; set; }

        // 장착 슬롯
        [JsonAttrib(Name = "SkillSlots")] public List<SkillSlotItem> SkillSlots { get; set; }
        [JsonAttrib(Name = "GearSlotsData")] public GearSlotItem GearSlot { get; set; }

        // 내구력 현황
        [JsonAttrib(Name = "GearItemsData")] public List<GearItem> GearItems { get; set; }

        // VIP 회원 정보
        [JsonAttrib(Name = "VipData")] public VipInfo VipData { get; set; }

        // 코스튬 아이템 착용 정보
        [JsonAttrib(Name = "Costumes")] public List<InventoryItem> Costumes { get; set; }

        // 매치 봇 슈퍼리치
        [JsonAttrib(Name = "SUPERRICH_SLOT")] public SuperRichSlot SuperrichSlot { get; set; }

        [JsonAttrib(Name = "SCORE")] public long SCORE { get; set; }
        [JsonAttrib(Name = "CLAN_SKILL_LIST")] public List<ClanSkillItem> ClanSkillList;
        [JsonAttrib(Name = "CLAN_SKILL_SLOT")] public ClanSkillSlotItem ClanSkillSlot;

        [JsonAttrib(Name = "STAFF_LIST")] public List<StaffInfo> staffList { get; set; }

        [JsonAttrib(Name = "OMEGA_EFFECT")] public OmegaSet OmegaSet { get; set; }

        /// <summary>
        /// Returns null unless a gear slot exists with its main slot set. Otherwise it returns the
        /// last gear item whose sn equals the slot's GloveSn, or null if none matches.
        /// </summary>
        public GearItem GetOutfitGear()
        {
            GearItem gearItem = null;
            if (GearSlot != null && GearSlot.MainSlot == true)
            {
                gearItem = GearItems.FindLast(p => p.sn == GearSlot.GloveSn);
            }

            return gearItem;
        }

        /// <summary>The glove in the main slot (the outfit gear).</summary>
        public GearItem GetMainGlove()
        {
            return GetOutfitGear();
        }

        /// <summary>Every gear item other than the main glove.</summary>
        public List<GearItem> GetSubGearItems()
        {
            GearItem main = GetMainGlove();
            // Filters by reference against the main glove, so a different entry that shares its sn
            // stays in the result. A null GearItems gives an empty list, and with no main glove
            // every non-null item is returned.
            return GearItems == null ? new List<GearItem>() : GearItems.FindAll(p => p != main);
        }
    }

    public class SearchUserProfile
    {
        [JsonAttrib(Name = "MemberIdx")] public long MemberIdx { get; set; }
        [JsonAttrib(Name = "Trophy")] public int Trophy { get; set; }
    }

    [XmlRoot("MatchBot")]
    [XmlOption(UsingFlags.Server)]
    public class MatchBotContainer
    {
        /// <summary>
        /// Each BotData/Data element becomes one MatchBotData, and each BotCostumeSet/Data element
        /// becomes one MatchBotCostumeSetData.
        /// </summary>
        [XmlArray("BotData"),
         XmlArrayItem("Data", typeof(MatchBotData))]
        public List<MatchBotData> items { get; set; }

        [XmlArray("BotCostumeSet"),
         XmlArrayItem("Data", typeof(MatchBotCostumeSetData))]
        public List<MatchBotCostumeSetData> costumeItems { get; set; }
    }
}
