/*
 * Database row describing another player as seen when matching. It maps thirteen numbered columns
 * to public fields, most with JSON names, and adds a computed OmegaSet view built from two of
 * those fields.
 */
using System;
using Evdebex.Database;
using TelteRex.LitJson;
using Evdebex.GameItem;

namespace Evdebex.UserData
{
    [DatabaseResult]
    public class MatchProfileData
    {
        [JsonAttrib(Name = "MEMBER_IDX")]        
        [DatabaseColumn(1)]
        public long MemberIdx;
        [JsonAttrib(Name = "USER_NAME")]
        [DatabaseColumn(2)]
        public string userName;
        [JsonAttrib(Name = "LEVEL")]
        [DatabaseColumn(3)]
        public Int16 level;
        [JsonAttrib(Name = "EXP")]
        [DatabaseColumn(4)]
        public Int64 exp;
        [JsonAttrib(Name = "COUNTRY")]
        [DatabaseColumn(5)]
        public string Country;
        [JsonAttrib(Name = "THUMBNAIL_URL")]
        [DatabaseColumn(6)] 
        public string thumbnailURL;
        [JsonAttrib(Name = "USER_MEMO")]
        [DatabaseColumn(7)] 
        public string userMemo;
        [JsonAttrib(Name = "Division")]
        [DatabaseColumn(8)] 
        public int Division;
        [JsonAttrib(Name = "DivisionScore")]
        [DatabaseColumn(9)] 
        public Int64 DivisionScore;
        /// <summary>
        /// This field and EquipCostumeSetId carry only a column mapping and no JsonAttrib, unlike
        /// their neighbours.
        /// </summary>
        [DatabaseColumn(10)] 
        public bool isVisibleProfile;
        [DatabaseColumn(11)]
        public int EquipCostumeSetId;
        [JsonAttrib(Name = "OmegaSetId")]
        [DatabaseColumn(12)]
        public int OmegaSetId;
        [JsonAttrib(Name = "OmegaSetRarity")]
        [DatabaseColumn(13)]
        public byte OmegaSetRarity;

        /// <summary>
        /// An OmegaSetId of 0 means no set and yields null. Otherwise each read builds a new
        /// OmegaSet; for example, id 7 with rarity 3 gives set_id 7 and rarity 3. Edits to the
        /// returned object therefore never reach these fields.
        /// </summary>
        public OmegaSet OmegaSet
        {
            get
            {
                if (OmegaSetId == 0)
                    return null;
                else
                    return new OmegaSet
                    {
                        set_id = OmegaSetId,
                        rarity = OmegaSetRarity
                    };
            }
        }
    }
}
