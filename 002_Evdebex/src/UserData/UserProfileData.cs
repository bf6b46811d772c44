/*
 * Everything shown for another player in a match profile: their match profile row plus gloves,
 * costumes, stats, skills, gear slots and VIP entries, each under its JSON name. GetGearItem hands
 * back the gloves list after helper methods find the equipped VIP entry's brand type and count its
 * unlocked options to give a level.
 */
using System;
using System.Collections.Generic;
using Evdebex.GameItem;
using Evdebex.Skill;
using Evdebex.Stat;
using Evdebex.Vip;
using TelteRex.LitJson;

namespace Evdebex.UserData
{
    /// <summary>
    /// 매치 프로필에 필요한 유저 정보
    /// </summary>
    public class UserProfileData
    {
        [JsonAttrib(Name = "profiledata")]
        public MatchProfileData userprofiledata;

        [JsonAttrib(Name = "gloves")]
        public List<GearItem> gloves { get; set; }

        [JsonAttrib(Name = "costumeList")]
        public List<InventoryItem> costumeList { get; set; }

        [JsonAttrib(Name = "statList")]
        public List<StatItem> statList { get; set; }

        [JsonAttrib(Name = "skillSlotItemList")]
        public List<SkillSlotItem> skillSlotItemList { get; set; }

        [JsonAttrib(Name = "skillItemList")]
        public List<SkillItem> skillItemList { get; set; }
        
        [JsonAttrib(Name = "gearSlot")]
        public List<GearSlotItem> gearSlot { get; set; }

        [JsonAttrib(Name = "userVip")]
        public List<VipInfo> userVip { get; set; }

        /// <summary>
        /// Has no JsonAttrib, unlike every other member of this class.
        /// </summary>
        public DateTime expiration { get; set; }

        public List<GearItem> GetGearItem()
        {
            return GetGearItemUseBrand(userVip, gloves);
        }

        /// <summary>
        /// Returns the same list instance it receives, so the caller of GetGearItem shares the
        /// gloves list itself rather than a copy.
        /// </summary>
        private List<GearItem> GetGearItemUseBrand(List<VipInfo> vipInfo, List<GearItem> list)
        {
            GearBrandType gearBrandType = GetCurEquipBrandType(vipInfo);
            int vipLevel = GetCurEquipBrandLevel(vipInfo);
            return list;
        }

        /// <summary>
        /// The first VIP entry flagged as equipped decides the brand, read from its data. A null
        /// list, or one with no equipped entry, gives GearBrandType.None.
        /// </summary>
        private GearBrandType GetCurEquipBrandType(List<VipInfo> list)
        {
            GearBrandType gearBrandType = GearBrandType.None;

            if (list != null)
            {
                foreach (var vip in list)
                {
                    if (vip.is_equipped)
                    {
                        return vip.data.brandtype;
                    }
                }
            }
            return gearBrandType;
        }

        /// <summary>
        /// Finds the first equipped entry and counts the unlocked options for its Vip_ID. It
        /// returns 0 when the list is null or nothing is equipped.
        /// </summary>
        private int GetCurEquipBrandLevel(List<VipInfo> list)
        {
            int curEquipBrandLevel = 0;
            if (list != null)
            {
                foreach (var vip in list)
                {
                    if (vip.is_equipped)
                    {
                        return GetVipLevel(list, vip.Vip_ID);
                    }
                }
            }
            return curEquipBrandLevel;
        }

        /// <summary>
        /// Counts the unlocked flags among option1, option2, option3 and premium on the first entry
        /// whose id matches, so the result ranges from 0 to 4. For example, option1 plus premium
        /// gives 2. Later entries with the same id are not looked at, and an unknown id gives 0.
        /// </summary>
        private int GetVipLevel(List<VipInfo> list, int vipId)
        {
            int level = 0;
            if (list != null)
            {
                foreach (var vip in list)
                {
                    if (vipId == vip.Vip_ID)
                    {
                        if (vip.option1_unlock)
                        {
                            level++;
                        }

                        if (vip.option2_unlock)
                        {
                            level++;
                        }

                        if (vip.option3_unlock)
                        {
                            level++;
                        }

                        if (vip.premium_unlock)
                        {
                            level++;
                        }
                        return level;
                    }
                }
            }
            return level;
        }
    }
}
