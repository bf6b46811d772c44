/*
 * Friend profile row extending ProfileBase with social fields and the fields of one gear item,
 * read from columns 100 to 151. The social fields are the friend id, the gift, invite, login and
 * match times, and the Facebook id. The gear values live in Security.ev_byte, ev_long and ev_bool
 * backing fields behind plain byte, long and bool properties, converted on every get and set.
 * GetGloveItem copies those gear values into a GearItem once and then reuses it. IsFacebookLink
 * reports whether FacebookId holds a value.
 */
using TelteRex.LitJson;
using Evdebex.Database;
using Evdebex.GameItem;
using Evdebex.UserData;
using System;

namespace Evdebex.Friend
{
    [DatabaseResult]
    public class FriendProfileData : ProfileBase
    {
        [DatabaseColumn(100)]
        [JsonAttrib(Name = "FRIEND_USN")]
        public string FriendUID { get; set; }

        [DatabaseColumn(105)]
        [JsonAttrib(Name = "LAST_GAME_FRIEND_GIFT_AP_TIME")]
        public DateTime lastGameFriendGiftAPTime { get; set; }

        [DatabaseColumn(110)]
        [JsonAttrib(Name = "IS_GAME_PLAYING")]
        public bool IsGamePlaying { get; set; } // 받아온 친구의 현재 게임 유무 (재접속시 갱신 )

        [DatabaseColumn(115)]
        [JsonAttrib(Name = "LAST_INVITE_TIME")]
        public DateTime LastInviteTime { get; set; }

        [DatabaseColumn(120)]
        [JsonAttrib(Name = "LAST_LOGIN_TIME")]
        public DateTime LastLoginTime { get; set; }

        [DatabaseColumn(130)]
        [JsonAttrib(Name = "ALLOWED_STAMINA_GIFT")]
        public bool AllowedStaminaGift { get; set; }

        [DatabaseColumn(135)]
        [JsonAttrib(Name = "LAST_SOCIAL_MATCH_DATE")]
        public DateTime LastSocialMatchDate { get; set; } //SOCIAL_MATCH 일시

        [DatabaseColumn(136)]
        [JsonAttrib(Name = "FACEBOOK_ID")]
        public string FacebookId { get; set; } // 페이스북 연결되어 있으면 아이디값

        /// <summary>
        /// sn through ChangedId mirror the GearItem members of the same names, and these are the
        /// values GetGloveItem copies.
        /// </summary>
        [DatabaseColumn(137)]
        [JsonAttrib(Name = "sn")]
        public long sn { get; set; }

        [DatabaseColumn(138)]
        [JsonAttrib(Name = "id")]
        public int id { get; set; }

        /// <summary>
        /// The setter relies on a conversion from byte into ev_byte and the getter on an explicit
        /// cast back, so the property only ever exposes values from 0 to 255.
        /// </summary>
        [DatabaseColumn(139)]
        [JsonAttrib(Name = "level")]
        public byte level
        {
            get { return (byte)_level; }
            set { _level = value; }
        }
        protected Security.ev_byte _level = 0;

        [DatabaseColumn(140)]
        [JsonAttrib(Name = "Exp")]
        public byte Exp
        {
            get { return (byte)_exp; }
            set { _exp = value; }
        }
        protected Security.ev_byte _exp = 0;
        [DatabaseColumn(141)]
        [JsonAttrib(Name = "MainOption_ID")]
        public long MainOption_ID
        {
            get { return (long)_MainOption_ID; }
            set { _MainOption_ID = value; }
        }
        protected Security.ev_long _MainOption_ID = 0;
        /// <summary>
        /// MainOption_Level has no column or JSON name. It is derived by returning level widened to
        /// long, so a level of 7 gives 7.
        /// </summary>
        public long MainOption_Level
        {
            get
            {
                return this.level;
            }
        }

        [DatabaseColumn(142)]
        [JsonAttrib(Name = "Option1_ID")]
        public long Option1_ID
        {
            get { return (long)_Option1_ID; }
            set { _Option1_ID = value; }
        }
        protected Security.ev_long _Option1_ID = 0;

        [DatabaseColumn(143)]
        [JsonAttrib(Name = "Option1_LvIdx")]
        public byte Option1_LvIdx
        {
            get { return (byte)_Option1_LvIdx; }
            set { _Option1_LvIdx = value; }
        }
        protected Security.ev_byte _Option1_LvIdx = 0;

        [DatabaseColumn(144)]
        [JsonAttrib(Name = "Option2_ID")]
        public long Option2_ID
        {
            get { return (long)_Option2_ID; }
            set { _Option2_ID = value; }
        }
        protected Security.ev_long _Option2_ID = 0;

        [DatabaseColumn(145)]
        [JsonAttrib(Name = "Option2_LvIdx")]
        public byte Option2_LvIdx
        {
            get { return (byte)_Option2_LvIdx; }
            set { _Option2_LvIdx = value; }
        }
        protected Security.ev_byte _Option2_LvIdx = 0;

        [DatabaseColumn(146)]
        [JsonAttrib(Name = "Option3_ID")]
        public long Option3_ID
        {
            get { return (long)_Option3_ID; }
            set { _Option3_ID = value; }
        }
        protected Security.ev_long _Option3_ID = 0;

        [DatabaseColumn(147)]
        [JsonAttrib(Name = "Option3_LvIdx")]
        public byte Option3_LvIdx
        {
            get { return (byte)_Option3_LvIdx; }
            set { _Option3_LvIdx = value; }
        }
        protected Security.ev_byte _Option3_LvIdx = 0;

        [DatabaseColumn(148)]
        [JsonAttrib(Name = "Option4_ID")]
        public long Option4_ID
        {
            get { return (long)_Option4_ID; }
            set { _Option4_ID = value; }
        }
        protected Security.ev_long _Option4_ID = 0;

        [DatabaseColumn(149)]
        [JsonAttrib(Name = "Option4_LvIdx")]
        public byte Option4_LvIdx
        {
            get { return (byte)_Option4_LvIdx; }
            set { _Option4_LvIdx = value; }
        }
        protected Security.ev_byte _Option4_LvIdx = 0;

        /// <summary>
        /// NotMaterial reads and writes _NorMaterial, an ev_bool that starts as false.
        /// </summary>
        [DatabaseColumn(150)]
        [JsonAttrib(Name = "NotMaterial")]
        public bool NotMaterial
        {
            get { return (bool)_NorMaterial; }
            set { _NorMaterial = value; }
        }
        protected Security.ev_bool _NorMaterial = false;


        [DatabaseColumn(151)]
        [JsonAttrib(Name = "changedid")]
        public int ChangedId { get; set; }

        /// <summary>
        /// Cache for GetGloveItem, which stays null until the first call.
        /// </summary>
        private GearItem gloveItem;
        public GearItem GetGloveItem()
        {
            // Values are copied only on the first call. Changing level or an option afterwards
            // leaves the cached GearItem unchanged, and every later call returns that same
            // instance.
            if (this.gloveItem == null)
            {
                // Copies fifteen members one to one from this profile's properties, including sn,
                // NotMaterial and ChangedId. MainOption_Level is not among them.
                this.gloveItem = new GearItem
                {
                    id = this.id,
                    Exp = this.Exp,
                    level = this.level,
                    MainOption_ID = this.MainOption_ID,
                    Option1_ID = this.Option1_ID,
                    Option1_LvIdx = this.Option1_LvIdx,
                    Option2_ID = this.Option2_ID,
                    Option2_LvIdx = this.Option2_LvIdx,
                    Option3_ID = this.Option3_ID,
                    Option3_LvIdx = this.Option3_LvIdx,
                    Option4_ID = this.Option4_ID,
                    Option4_LvIdx = this.Option4_LvIdx,
                    sn = this.sn,
                    NotMaterial = this.NotMaterial,
                    ChangedId = this.ChangedId
                };
            }
            return this.gloveItem;
        }

        /// <summary>
        /// Only an exact empty string counts as unlinked, so a FacebookId of "" gives false. Any
        /// other value gives true, including null, because null is not equal to string.Empty.
        /// </summary>
        public bool IsFacebookLink()
        {
            if (this.FacebookId == string.Empty)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
