/*
 * Describes the level experience table and the level reward table as XML-serializable containers.
 * Level data also carries JSON names and database column numbers, and its container names a stored
 * procedure and is marked for DB builds. The reward container is marked for client and server
 * builds.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using TelteRex.LitJson;
using Evdebex.Database;
using Evdebex.Xml;

namespace Evdebex.Level
{
	[XmlRootAttribute("LevelExpTable")]
	[XmlOption(UsingFlags.DB)]
	public class LevelContainer
	{
		[XmlArray("LevelExpData"), XmlArrayItem("Data", typeof(LevelData))]
		public List<LevelData> items
		{
			get; set;
		}

		[XmlIgnore]
		public string procName
		{
			// Returns a fixed procedure name; XmlIgnore keeps it out of the serialized XML.
			get { return "GM_LEVEL_EXP_INFO_UPDATE_LIST"; }
		}
	}

	[DatabaseResult]
	public class LevelData
	{
		[XmlAttribute("LEVEL"), DatabaseUsing, DatabaseColumn(1)]
		[JsonAttrib(Name = "LEVEL")]
		public short level
		{
			get; set;
		}

		[XmlAttribute("REQUIRE_EXP"), DatabaseUsing, DatabaseColumn(2)]
		[JsonAttrib(Name = "REQUIRE_EXP")]
		public long requireExp
		{
			get; set;
		}

		/// <summary>
		/// Column numbers do not follow declaration order: title is 3 and thirdPartyData is 4, so
		/// maxAp here is 5.
		/// </summary>
		[XmlAttribute("MAX_AP"), DatabaseUsing, DatabaseColumn(5)]
		[JsonAttrib(Name = "LIMIT_AP")]
		public long maxAp
		{
			get; set;
		}

		/// <summary>
		/// XML and JSON names differ for several properties, such as ONE_TIME_AP in XML against
		/// ONE_CHARGE_AP in JSON.
		/// </summary>
		[XmlAttribute("ONE_TIME_AP"), DatabaseUsing, DatabaseColumn(6)]
		[JsonAttrib(Name = "ONE_CHARGE_AP")]
		public int oneTimeAp
		{
			get; set;
		}

		[XmlAttribute("PARTY_MEMBER_MAX_COUNT"), DatabaseUsing, DatabaseColumn(7)]
		[JsonAttrib(Name = "PARTY_MAX_COUNT")]
		public short partyMemberMaxCount
		{
			get; set;
		}

		[XmlAttribute("TITLE"), DatabaseUsing, DatabaseColumn(3)]
		[JsonAttrib(Name = "TITLE")]
		public string title
		{
			get; set;
		}

		[XmlAttribute("THIRD_PARTY_DATA"), DatabaseUsing, DatabaseColumn(4)]
		[JsonAttrib(Name = "THIRD_PARTY_DATA")]
		public string thirdPartyData
		{
			get; set;
		}
	}

	[XmlRootAttribute("LevelRewardTable")]
	[XmlOption(UsingFlags.Client | UsingFlags.Server)]
	public class LevelRewardContainer
	{
		[XmlArray("LevelRewardData"), XmlArrayItem("Data", typeof(LevelRewardData))]
		public List<LevelRewardData> items
		{
			get; set;
		}
	}

	public class LevelRewardData
	{
		/// <summary>
		/// Serves as the key in LevelRewardTable, so each level can have only one reward row.
		/// </summary>
		[XmlAttribute("LEVEL")]
		public int Level
		{
			get; set;
		}

		[XmlAttribute("Reward_Kind")]
		public string RewardType
		{
			get; set;
		}

		[XmlAttribute("Reward_ID")]
		public int RewardID
		{
			get; set;
		}

		[XmlAttribute("Reward_Amount")]
		public int RewardAmount
		{
			get; set;
		}
	}
}
