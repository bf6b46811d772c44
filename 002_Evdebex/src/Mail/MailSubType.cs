/*
 * Numeric mail sub-type codes, stored as short and grouped by range. Rewards sit at 11–31, friend
 * gifts and event codes at 51–53, event and error compensation at 60–69, leagues and achievements
 * at 101–104, and general rewards at 150–167. Campaign, clan and social rewards sit at 200–254,
 * and the admin system message is 300. The fields mix const, static readonly and plain static
 * modifiers, which affects where each one can be used.
 */
namespace Evdebex.Mail
{
    public class MailSubType
    {
        /// <summary>
        /// This is the only const here, so it alone can serve as a switch case label. It also sits
        /// next to the general reward range, just after CRM_ITEM (166).
        /// </summary>
        public const short AD_MAIL = 167;
        /// <summary>
        /// This is a plain static field, so any code can reassign it at runtime. Comparisons
        /// against it use whatever value it holds at that moment.
        /// </summary>
        public static short UNKNOWN_TYPE = 0;

        /// <summary>
        /// Codes 11 to 20 run without gaps, one per reward source.
        /// </summary>
        public static readonly short REWARD_OF_SYSTEM                   = 11;
        public static readonly short REWARD_OF_USER_REVIEW              = 12;
        public static readonly short REWARD_OF_STAMP_GACHA_MAIL         = 13;
        public static readonly short REWARD_OF_INVITE_FRIEND            = 14;
        public static readonly short REWARD_OF_FRIEND_AP_GIFT           = 15;
        public static readonly short REWARD_OF_EVENT_COUPON             = 16;
        public static readonly short REWARD_OF_STAGE_GACHA_MAIL         = 17;
        public static readonly short REWARD_OF_LOGIN_EVENT              = 18;
        public static readonly short REWARD_OF_LOGIN_REWARD             = 19;
        public static readonly short REWARD_433_PUSH_EVENT              = 20;
        //超御曹司の屋敷報酬
        public static readonly short REWARD_SUPER_RICH_HOUSE_REWARD1 = 21;
        public static readonly short REWARD_SUPER_RICH_HOUSE_REWARD2 = 22;
        public static readonly short REWARD_SUPER_RICH_HOUSE_REWARD3 = 23;
        public static readonly short REWARD_SUPER_RICH_HOUSE_REWARD4 = 24;
        public static readonly short REWARD_SUPER_RICH_HOUSE_REWARD5 = 25;
        public static readonly short REWARD_SUPER_RICH_HOUSE_REWARD6 = 26;
        public static readonly short REWARD_SUPER_RICH_HOUSE_REWARD7 = 27;
        /// <summary>
        /// Code 30 falls between the house block 21–27 and the house code 31, leaving 28 and 29
        /// unassigned.
        /// </summary>
        public static readonly short REWARD_LEVELUP_SKILLPOINT = 30;
        //超御曹司の屋敷の報酬
        public static readonly short REWARD_SUPER_RICH_HOUSE_CHRIST = 31;


        /// <summary>
        /// Friend gifts take 51 and 52, followed by the event-code reward at 53.
        /// </summary>
        public static readonly short GIFT_AP_FROM_FRIEND                = 51;
        public static readonly short GIFT_OF_FROM_FRIEND                = 52;
        public static readonly short REWARD_OF_EVENTCODE                = 53;
        
        /// <summary>
        /// Ten consecutive codes, 60 through 69, cover event, promotion, error-compensation and
        /// prize mails.
        /// </summary>
        public static readonly short REWARD_OF_CAFE_EVENT               = 60;
        public static readonly short REWARD_OF_PROMOTION                = 61;
        public static readonly short REWARD_OF_EVENT_WON                = 62;
        public static readonly short REWARD_OF_CHECK_GAME               = 63;
        public static readonly short REWARD_OF_GAME_ERROR               = 64;
        public static readonly short REWARD_OF_GAME_OPERATE_ERROR       = 65;
        public static readonly short REWARD_OF_MISSION_CS               = 66;
        public static readonly short REWARD_OF_SPECIAL				    = 67;	// ゲームプロモーション
        public static readonly short PRESENT_OF_LUCKY				    = 68;	//Luckyチャンス プレゼント
        public static readonly short REWARD_OF_WON				        = 69;	

        /// <summary>
        /// From here through GRANDOPEN_NEWUSER_REWARD (250), the fields are plain static rather
        /// than readonly, so they are not constants and can be changed at runtime.
        /// </summary>
        public static short SOCIAL_LEAGUE_REWARD                        = 101;
        public static short DIVISION_LEAGUE_REWARD                      = 102;
        public static short ACHIEVEMENT_REWARD                          = 103;      //MissionBookのレア報酬
        public static short RANKER_WIN_REWARD                           = 104;

        /// <summary>
        /// General rewards sit at 150 and at 160–166, leaving 151–159 unused.
        /// </summary>
        public static short COMMON_REWARD                               = 150;
        public static short FRIEND_POINT_REWARD                         = 160;
        public static short BONUS_POINT_REWARD                          = 161;      //見習い称号ボーナス
        public static short GLOVE_RENTAL_BONUS                          = 162;      //グローブレンタルボーナス
        public static short ARCADE_MISSION_REWARD                       = 163;      //アーケードミッション報酬
        public static short LEVEL_UP_REWARD                             = 164;      //レベルアップキャンペーン報酬
        public static short SURVIVAL_REWARD                             = 165;      //残留報酬
        public static short CRM_ITEM                                    = 166;      //CRMで配信したアイテム

        /// <summary>
        /// Code 200 stands alone; the purchase, promotion, clan and social rewards that follow
        /// start at 210 and run to 221.
        /// </summary>
        public static short REST_USER_COMEBACK_REWARD                   = 200;
        public static short BUY_PACKAGE_ITEM_REWARD                     = 210;      //BUY パッケージ報酬
        public static short BUY_SUBSCRIPTION_ITEM_REWARD                = 211;      //BUY 月額報酬		
        public static short CROSS_PROMOTION_REWARD                      = 212;      //LoTR連携報酬
        public static short REJECT_CLAN_JOIN_REQUEST                    = 213;      //クラン加入申請拒否報酬
        public static short CLAN_LEAGUE_REWARD                          = 214;      //クラン組手
        public static short CLAN_SPIRIT_SEND_REWARD                     = 215;      //クランスピリット配布報酬
        public static short FACEBOOK_SHARD_REWARD                       = 216;      //FBシェア報酬
        public static short FACEBOOK_CONNECT_REWARD                     = 217;      //FB連携報酬
        public static short PHOTOMATCH_FACEBOOK_REWARD                  = 218;      //フォトマッチ引継ぎ報酬
        public static short ARCHIEVE_REWARD                             = 219;      //アーカイブ報酬
        public static short SUPERRICH_SHARD_REWARD                      = 220;      //超御曹司の屋敷トロフィーシェア報酬
        public static short STORY_SHARD_REWARD                          = 221;      //STORY報酬
        /// <summary>
        /// Ten clan season codes run 230–239 in order, so reward n is 229 + n. For example, REWARD5
        /// is 234.
        /// </summary>
        public static short CLAN_SEASON_REWARD1                          = 230;      //CLANシーズン報酬1
        public static short CLAN_SEASON_REWARD2                          = 231;      //CLANシーズン報酬2
        public static short CLAN_SEASON_REWARD3                          = 232;      //CLANシーズン報酬3
        public static short CLAN_SEASON_REWARD4                          = 233;      //CLANシーズン報酬4
        public static short CLAN_SEASON_REWARD5                          = 234;      //CLANシーズン報酬5
        public static short CLAN_SEASON_REWARD6                          = 235;      //CLANシーズン報酬6
        public static short CLAN_SEASON_REWARD7                          = 236;      //CLANシーズン報酬7
        public static short CLAN_SEASON_REWARD8                          = 237;      //CLANシーズン報酬8
        public static short CLAN_SEASON_REWARD9                          = 238;      //CLANシーズン報酬9
        public static short CLAN_SEASON_REWARD10                         = 239;      //CLANシーズン報酬10
        public static short GRANDOPEN_NEWUSER_REWARD                    = 250;      //グランドオープン新規ユーザーキャンペーン報酬
        /// <summary>
        /// The static readonly fields resume here. Code 252 is unassigned between 251 and 253.
        /// </summary>
        public static readonly short FIRST_PURCHASE_REWARD              = 251;
        public static readonly short EVENT_NORMAL_REWARD                = 253;
        public static readonly short EVENT_COMPLETE_REWARD              = 254;


        /// <summary>
        /// Code 300 is the highest value and stands apart from every reward range.
        /// </summary>
        public static readonly short ADMIN_SYS_MSG                      = 300;
    }
}
