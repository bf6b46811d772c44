/*
 * Defines the social records: leaderboard and achievement mappings read from XML, and friend,
 * invite, status and timer rows read from the database or JSON. SocialTable's Build stores
 * leaderboards by LeaderBoard_ID in the base items and files achievements per OS by OriginID in a
 * static dictionary shared by all instances; any exception during Build marks it failed. Queries
 * filter leaderboards by OS and by the achievement type that updates them. Build adds the ANDROID
 * and IOS keys fresh each time, so Release must run before Build can succeed again.
 */
namespace Evdebex.Social
{
    using Evdebex;
    using Evdebex.Achievement;
    using Evdebex.Database;
    using Evdebex.GameAuth;
    using Evdebex.GameItem;
    using Evdebex.Xml;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Xml.Serialization;
    using LitJson = TelteRex.LitJson;

    public class LeaderboardData
    {
        [XmlAttribute("OS")]
        public OSType OS;

        [XmlAttribute("LeaderBoard_ID")]
        public string LeaderBoardID { get; set; }

        [XmlAttribute("UpdateTypefromAchievemt")]
        public AchievementType UpdateType { get; set; }
    }

    /// <summary>
    /// Friend row in database columns 2 to 6; the string fields start out as empty strings.
    /// </summary>
    [DatabaseResult]
    public class RCGameFriend
    {
        [DatabaseColumn(2), LitJson.JsonAttrib(Name="MemberIdx")]
        public long memberidx;
        [LitJson.JsonAttrib(Name="League_Score"), DatabaseColumn(5)]
        public long score;
        [DatabaseColumn(3), LitJson.JsonAttrib(Name="MemberName")]
        public string membername = string.Empty;
        [LitJson.JsonAttrib(Name="NationID"), DatabaseColumn(4)]
        public string nation_id = string.Empty;
        [LitJson.JsonAttrib(Name="Profile_Url"), DatabaseColumn(6)]
        public string profile_url = string.Empty;
    }

    [DatabaseResult]
    public class FriendInviteInfo
    {
        [LitJson.JsonAttrib(Name="ManIdx"), DatabaseColumn(1)]
        public long manidx;
        [DatabaseColumn(2), LitJson.JsonAttrib(Name="MemberIdx")]
        public long memberidx;
        [DatabaseColumn(3), LitJson.JsonAttrib(Name="MemberName")]
        public string membername;
        [LitJson.JsonAttrib(Name="League_Score"), DatabaseColumn(4)]
        public long score;
        [DatabaseColumn(5), LitJson.JsonAttrib(Name="Profile_Img_Url")]
        public string profile_img_url;
        [LitJson.JsonAttrib(Name="NationID"), DatabaseColumn(6)]
        public string nation_id;
    }

    [DatabaseResult]
    public class SocialStatus
    {
        [DatabaseColumn(1)]
        public long manidx;
        [DatabaseColumn(2), LitJson.JsonAttrib(Name="MemberIdx")]
        public long memberidx;
        [LitJson.JsonAttrib(Name="GiftCount"), DatabaseColumn(3)]
        public int cur_gift_count;
        [DatabaseColumn(4)]
        public int cur_recv_count;
        [LitJson.JsonAttrib(Name="MatchCount"), DatabaseColumn(5)]
        public int friend_match_count;
        [DatabaseColumn(6), LitJson.JsonAttrib(Name="Release_FriendCount")]
        public int release_friend_count;
        [LitJson.JsonAttrib(Name="NextInitTime"), DatabaseColumn(7)]
        public DateTime next_init_time;
    }

    [DatabaseResult]
    public class GameFriendInfo
    {
        [LitJson.JsonAttrib(Name="Manidx"), DatabaseColumn(1)]
        public long manidx;
        [DatabaseColumn(2)]
        public int member_shardidx;
        [DatabaseColumn(3), LitJson.JsonAttrib(Name="MemberIdx")]
        public long member_idx;
        [DatabaseColumn(4)]
        public int friend_shardidx;
        [DatabaseColumn(5), LitJson.JsonAttrib(Name="Friend_Memberidx")]
        public long friend_member_idx;
        [LitJson.JsonAttrib(Name="Friend_MemberName"), DatabaseColumn(6)]
        public string friend_membername;
        [DatabaseColumn(7), LitJson.JsonAttrib(Name="Friend_Score")]
        public long friend_scroe;
        [DatabaseColumn(8), LitJson.JsonAttrib(Name="Friend_Profile_Img")]
        public string friend_profile_img;
        [LitJson.JsonAttrib(Name="Friend_NationID"), DatabaseColumn(9)]
        public string friend_nationid;
        [LitJson.JsonAttrib(Name="Score_Updating")]
        public bool score_updating;
    }

    [DatabaseResult]
    public class SocialFriendInfo
    {
        [DatabaseColumn(2), LitJson.JsonAttrib(Name="Owner_PlatformID")]
        public string owner_platformid;
        [LitJson.JsonAttrib(Name="Friend_PlatformID"), DatabaseColumn(4)]
        public string friend_platformid;
        [DatabaseColumn(5), LitJson.JsonAttrib(Name="Friend_MemberIdx")]
        public long friend_memberidx;
        [LitJson.JsonAttrib(Name="Friend_NationID"), DatabaseColumn(7)]
        public string friend_nationid;
        [DatabaseColumn(8), LitJson.JsonAttrib(Name="Friend_Score")]
        public long friend_score;
        [LitJson.JsonAttrib(Name="Score_Updating")]
        public bool score_updating;
    }

    [DatabaseResult]
    public class SocialTimeList
    {
        [DatabaseColumn(1), LitJson.JsonAttrib(Name="Manidx")]
        public long manidx;
        [LitJson.JsonAttrib(Name="MemberIdx"), DatabaseColumn(2)]
        public long memberidx;
        [LitJson.JsonAttrib(Name="Targer_MemberIdx"), DatabaseColumn(3)]
        public long target_memberidx;
        [DatabaseColumn(4), LitJson.JsonAttrib(Name="Gift_ReaminSec")]
        public long gift_reamin_sec;
        [DatabaseColumn(5), LitJson.JsonAttrib(Name="Friend_Match_RemainSec")]
        public long friendly_match_remain_sec;
    }

    /// <summary>
    /// Links a game achievement (OriginID) to its social id for one OS; SocialTable keys these by
    /// OS and then by OriginID.
    /// </summary>
    public class SocialAchievementData
    {
        [XmlAttribute("OS")]
        public OSType OS;

        [XmlAttribute("OriginID")]
        public int OriginID { get; set; }

        [XmlAttribute("SocialID")]
        public string SocialID { get; set; }

        [XmlAttribute("IsStep")]
        public bool IsStep { get; set; }
    }

    [XmlRoot("SocialTable"), XmlOption(UsingFlags.Client | UsingFlags.Server)]
    public class SocialContainer
    {
        [XmlArrayItem("LeaderBoardData", typeof(LeaderboardData)), XmlArray("Leaderboards")]
        public List<LeaderboardData> LeaderBoardList { get; set; }

        [XmlArrayItem("Achievement", typeof(SocialAchievementData)), XmlArray("Achievements")]
        public List<SocialAchievementData> AchievemetList { get; set; }
    }

    public class SocialTable : BaseTable<string, LeaderboardData, SocialContainer, SocialTable>
    {
        /// <summary>
        /// Static, so every SocialTable instance shares these achievements and Release clears them
        /// for all instances.
        /// </summary>
        private static Dictionary<OSType, Dictionary<int, SocialAchievementData>> SocialAchievements = new Dictionary<OSType, Dictionary<int, SocialAchievementData>>();

        protected override bool Build(ref string message, SocialContainer container, bool checkValidity)
        {
            try
            {
                // items.Add throws on a repeated or null LeaderBoard_ID; the catch reports that as
                // a failed build, and entries added before the throw stay in items.
                foreach (LeaderboardData data in container.LeaderBoardList)
                {
                    items.Add(data.LeaderBoardID, data);
                }
                SocialAchievements.Add(OSType.ANDROID, new Dictionary<int, SocialAchievementData>());
                SocialAchievements.Add(OSType.IOS, new Dictionary<int, SocialAchievementData>());
                foreach (SocialAchievementData achievement in container.AchievemetList)
                {
                    // An OS other than ANDROID or IOS has no inner dictionary, so the indexer
                    // throws; a repeated OriginID within one OS also throws. Both cases end in the
                    // catch.
                    SocialAchievements[achievement.OS].Add(achievement.OriginID, achievement);
                }
            }
            catch
            {
                // The failure message names the file but not the cause.
                message = message + string.Format("Build Fail : {0}\n", base.XmlFileName);
                return false;
            }
            message = message + string.Format("Build Success : {0}, {1} items\n", base.XmlFileName, items.Count);
            return true;
        }

        /// <summary>
        /// Returns the shared inner dictionary itself, or null for an OS that Build did not add.
        /// </summary>
        public Dictionary<int, SocialAchievementData> GetAchievementList(OSType os)
        {
            if (!SocialAchievements.ContainsKey(os))
            {
                return null;
            }
            return SocialAchievements[os];
        }

        public List<LeaderboardData> GetLeaderBoardList(OSType os)
        {
            List<LeaderboardData> source = null;
            if (items == null)
            {
                return null;
            }
            // Copies items.Values, then keeps the entries whose OS matches; result order follows
            // the dictionary's enumeration.
            source = new List<LeaderboardData>(items.Values);
            return source.FindAll(o => o.OS == os);
        }

        public List<LeaderboardData> GetLeaderBoardList(AchievementType type, OSType os)
        {
            if (items == null)
            {
                return null;
            }
            List<LeaderboardData> leaderBoardList = this.GetLeaderBoardList(os);
            if (leaderBoardList == null)
            {
                return null;
            }
            // Narrows the per-OS list to entries whose UpdateType equals type; an empty list means
            // none match.
            List<LeaderboardData> matches = new List<LeaderboardData>();
            for (int i = 0; i < leaderBoardList.Count; i++)
            {
                if (leaderBoardList[i].UpdateType == type)
                {
                    matches.Add(leaderBoardList[i]);
                }
            }
            return matches;
        }

        public override void Release()
        {
            items.Clear();
            if (SocialAchievements != null)
            {
                SocialAchievements.Clear();
            }
        }
    }
}
