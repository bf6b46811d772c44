/*
 * Defines row types for clan ranking and clan war data: top-ranking clans, single battles, battle
 * logs, defence setups, the two clans of a war, past war results and member lineup entries. Each
 * class is marked DatabaseResult, and each property carries both a DatabaseColumn ordinal and a
 * JsonAttrib name, so one object links a numbered result column to a JSON key. The classes hold
 * only auto-properties with no logic. Property types such as byte or short bound what each value
 * can hold.
 */
using System;
using Evdebex.Database;
using TelteRex.LitJson;

namespace Evdebex.Clan
{
	/// <summary>
	/// One ranked clan: index, division, score, and today's and yesterday's rank, then the total
	/// clan count, the master member index and the clan's display fields.
	/// </summary>
	[DatabaseResult]
	public class ClanTopRankingItem
	{
		[DatabaseColumn(1)]
		[JsonAttrib(Name = "ClanIdx")]
		public long ClanIdx { get; set; }

		[DatabaseColumn(2)]
		[JsonAttrib(Name = "Division")]
		public int Division { get; set; }

		[DatabaseColumn(3)]
		[JsonAttrib(Name = "Score")]
		public long Score { get; set; }
		
		[DatabaseColumn(4)]
		[JsonAttrib(Name = "TodayRank")]
		public int TodayRank { get; set; }
		
		[DatabaseColumn(5)]
		[JsonAttrib(Name = "YesterdayRank")]
		public int YesterdayRank { get; set; }

		/// <summary>
		/// The total is carried on every row, so a single item gives both its rank and how many
		/// clans it is ranked among.
		/// </summary>
		[DatabaseColumn(6)]
		[JsonAttrib(Name = "TotalClanCount")]
		public int TotalClanCount { get; set; }

		[DatabaseColumn(7)]
		[JsonAttrib(Name = "MasterMemberIdx")]
		public long MasterMemberIdx { get; set; }

		[DatabaseColumn(8)]
		[JsonAttrib(Name = "Name")]
		public string Name { get; set; }
        
		[DatabaseColumn(9)]
		[JsonAttrib(Name = "SymbolMarkId")]
		public string SymbolMarkId { get; set; }
		
		[DatabaseColumn(10)]
		[JsonAttrib(Name = "Introduction")]
		public string Introduction { get; set; }
		
		[DatabaseColumn(11)]
		[JsonAttrib(Name = "Level")]
		public short Level { get; set; }
		
		[DatabaseColumn(12)]
		[JsonAttrib(Name = "MemberCount")]
		public short MemberCount { get; set; }
	}

	/// <summary>
	/// One battle in a match against a target member, with that member's name, thumbnail, country
	/// and mark, then the outcome, play time, score, log date and a reported flag.
	/// </summary>
	[DatabaseResult]
	public class ClanWarBattleInfo
	{
		[DatabaseColumn(1)]
		[JsonAttrib(Name = "MatchIdx")]
		public long MatchIdx { get; set; }
		
		/// <summary>
		/// The JSON key is the same string as the property name, TargetMemeberIdx, so JSON readers
		/// must match that exact spelling, and changing the attribute changes the key.
		/// </summary>
		[DatabaseColumn(2)]
		[JsonAttrib(Name = "TargetMemeberIdx")]
		public long TargetMemeberIdx { get; set; }
		
		[DatabaseColumn(3)]
		[JsonAttrib(Name = "MemberName")]
		public string MemberName { get; set; }
		
		[DatabaseColumn(4)]
		[JsonAttrib(Name = "ThumbnailUrl")]
		public string ThumbnailUrl { get; set; }
		
		[DatabaseColumn(5)]
		[JsonAttrib(Name = "Country")]
		public string Country { get; set; }
		
		[DatabaseColumn(6)]
		[JsonAttrib(Name = "SymbolMarkId")]
		public string SymbolMarkId { get; set; }
		
		[DatabaseColumn(7)]
		[JsonAttrib(Name = "IsWin")]
		public bool IsWin { get; set; }
		
		[DatabaseColumn(8)]
		[JsonAttrib(Name = "PlayTime")]
		public short PlayTime { get; set; }
		
		[DatabaseColumn(9)]
		[JsonAttrib(Name = "Score")]
		public int Score { get; set; }
		
		[DatabaseColumn(10)]
		[JsonAttrib(Name = "LogDate")]
		public DateTime LogDate { get; set; }
		
		[DatabaseColumn(11)]
		[JsonAttrib(Name = "IsReported")]
		public bool IsReported { get; set; }
	}

	/// <summary>
	/// A log line pairing an attacking member with a target member, each with clan name, member
	/// index and member name, followed by a single IsWin and Score for the row rather than one per
	/// side.
	/// </summary>
	[DatabaseResult]
	public class ClanWarBattleLogInfo
	{
		
		[DatabaseColumn(1)]
		[JsonAttrib(Name = "AttackerClanName")]
		public string AttackerClanName { get; set; }		
		
		[DatabaseColumn(2)]
		[JsonAttrib(Name = "AttackerMemberIdx")]
		public long AttackerMemberIdx { get; set; }
		
		[DatabaseColumn(3)]
		[JsonAttrib(Name = "AttackerMemberName")]
		public string AttackerMemberName { get; set; }
		
		[DatabaseColumn(4)]
		[JsonAttrib(Name = "TargetClanName")]
		public string TargetClanName { get; set; }
		
		[DatabaseColumn(5)]
		[JsonAttrib(Name = "TargetMemberIdx")]
		public long TargetMemberIdx { get; set; }
		
		[DatabaseColumn(6)]
		[JsonAttrib(Name = "TargetMemberName")]
		public string TargetMemberName { get; set; }
		
		[DatabaseColumn(7)]
		[JsonAttrib(Name = "IsWin")]
		public bool IsWin { get; set; }
		
		[DatabaseColumn(8)]
		[JsonAttrib(Name = "Score")]
		public int Score { get; set; }
	}

	/// <summary>
	/// A defence setup of three glove serials, four skill ids and three clan skill slots; the class
	/// is spelled Defence while the slot keys are spelled DefenseClanSkillSlot, and keys are taken
	/// from the attributes as written.
	/// </summary>
	[DatabaseResult]
	public class ClanWarDefenceInfo
	{
		[DatabaseColumn(1)]
		[JsonAttrib(Name = "GloveSn1")]
		public long GloveSn1 { get; set; }
		
		[DatabaseColumn(2)]
		[JsonAttrib(Name = "GloveSn2")]
		public long GloveSn2 { get; set; }
		
		[DatabaseColumn(3)]
		[JsonAttrib(Name = "GloveSn3")]
		public long GloveSn3 { get; set; }
		
		[DatabaseColumn(4)]
		[JsonAttrib(Name = "SkillId1")]
		public short SkillId1 { get; set; }
		
		[DatabaseColumn(5)]
		[JsonAttrib(Name = "SkillId2")]
		public short SkillId2 { get; set; }
		
		[DatabaseColumn(6)]
		[JsonAttrib(Name = "SkillId3")]
		public short SkillId3 { get; set; }
		
		[DatabaseColumn(7)]
		[JsonAttrib(Name = "SkillId4")]
		public short SkillId4 { get; set; }
		
		[DatabaseColumn(8)]
		[JsonAttrib(Name = "DefenseClanSkillSlot_1")]
		public int DefenseClanSkillSlot_1 { get; set; }
		
		[DatabaseColumn(9)]
		[JsonAttrib(Name = "DefenseClanSkillSlot_2")]
		public int DefenseClanSkillSlot_2 { get; set; }
		
		[DatabaseColumn(10)]
		[JsonAttrib(Name = "DefenseClanSkillSlot_3")]
		public int DefenseClanSkillSlot_3 { get; set; }
	}

	/// <summary>
	/// The two clans of one war, with its mode and dates: ordinals 1 to 8 describe the first clan,
	/// suffix 1, ordinals 20 to 26 the second clan, suffix 2, and 27 to 29 the dates shared by
	/// both.
	/// </summary>
	[DatabaseResult]
	public class ClanWarInfo
	{
		[DatabaseColumn(1)]
		[JsonAttrib(Name = "WarMode")]
		public byte WarMode { get; set; }
		
		[DatabaseColumn(2)]
		[JsonAttrib(Name = "ClanIdx1")]
		public long ClanIdx1 { get; set; }
		
		[DatabaseColumn(3)]
		[JsonAttrib(Name = "ClanDivision1")]
		public int ClanDivision1 { get; set; }
		
		[DatabaseColumn(4)]
		[JsonAttrib(Name = "ClanDivisionRank1")]
		public int ClanDivisionRank1 { get; set; }
		
		[DatabaseColumn(5)]
		[JsonAttrib(Name = "ClanName1")]
		public string ClanName1 { get; set; }
		
		[DatabaseColumn(6)]
		[JsonAttrib(Name = "SymbolMarkId1")]
		public string SymbolMarkId1 { get; set; }
		
		[DatabaseColumn(7)]
		[JsonAttrib(Name = "ClanIntroduction1")]
		public string ClanIntroduction1 { get; set; }
		
		[DatabaseColumn(8)]
		[JsonAttrib(Name = "ShareCash1")]
		public long ShareCash1 { get; set; }

		/// <summary>
		/// No property takes ordinals 9 through 19, so the second clan's block starts at 20; a new
		/// field on either side needs an ordinal that no other property already uses.
		/// </summary>
		[DatabaseColumn(20)]
		[JsonAttrib(Name = "ClanIdx2")]
		public long ClanIdx2 { get; set; }
		
		[DatabaseColumn(21)]
		[JsonAttrib(Name = "ClanDivision2")]
		public int ClanDivision2 { get; set; }
		
		[DatabaseColumn(22)]
		[JsonAttrib(Name = "ClanDivisionRank2")]
		public int ClanDivisionRank2 { get; set; }
		
		[DatabaseColumn(23)]
		[JsonAttrib(Name = "ClanName2")]
		public string ClanName2 { get; set; }
		
		[DatabaseColumn(24)]
		[JsonAttrib(Name = "SymbolMarkId2")]
		public string SymbolMarkId2 { get; set; }
		
		[DatabaseColumn(25)]
		[JsonAttrib(Name = "ClanIntroduction2")]
		public string ClanIntroduction2 { get; set; }
		
		[DatabaseColumn(26)]
		[JsonAttrib(Name = "ShareCash2")]
		public long ShareCash2 { get; set; }

		/// <summary>
		/// MatchingDate, StartDate and EndDate are stored once for the war, not per clan.
		/// </summary>
		[DatabaseColumn(27)]
		[JsonAttrib(Name = "MatchingDate")]
		public DateTime MatchingDate { get; set; }
		
		[DatabaseColumn(28)]
		[JsonAttrib(Name = "StartDate")]
		public DateTime StartDate { get; set; }
		
		[DatabaseColumn(29)]
		[JsonAttrib(Name = "EndDate")]
		public DateTime EndDate { get; set; }
	}

	/// <summary>
	/// One war-log row: a clan's index, name, mark and introduction, the war's byte Mode and end
	/// date, ShareCash, a long Score, a byte Result and the MyScore and EnemyScore pair.
	/// </summary>
	[DatabaseResult]
	public class ClanWarLogInfo
	{
		[DatabaseColumn(1)]
		[JsonAttrib(Name = "ClanIdx")]
		public long ClanIdx { get; set; }

		[DatabaseColumn(2)]
		[JsonAttrib(Name = "Name")]
		public string Name { get; set; }

		[DatabaseColumn(3)]
		[JsonAttrib(Name = "SymbolMarkId")]
		public string SymbolMarkId { get; set; }

		[DatabaseColumn(4)]
		[JsonAttrib(Name = "Introduction")]
		public string Introduction { get; set; }

		[DatabaseColumn(5)]
		[JsonAttrib(Name = "Mode")]
		public byte Mode { get; set; }

		[DatabaseColumn(6)]
		[JsonAttrib(Name = "EndDate")]
		public DateTime EndDate { get; set; }

		[DatabaseColumn(7)]
		[JsonAttrib(Name = "ShareCash")]
		public long ShareCash { get; set; }        
        
		[DatabaseColumn(8)]
		[JsonAttrib(Name = "Score")]
		public long Score { get; set; }
		
		[DatabaseColumn(9)]
		[JsonAttrib(Name = "Result")]
		public byte Result { get; set; }  

		/// <summary>
		/// MyScore and EnemyScore are int while Score above is long, so the per-side pair holds a
		/// narrower range than the overall score.
		/// </summary>
		[DatabaseColumn(10)]
		[JsonAttrib(Name = "MyScore")]
		public int MyScore { get; set; }
        
		[DatabaseColumn(11)]
		[JsonAttrib(Name = "EnemyScore")]
		public int EnemyScore { get; set; }        
	}

	/// <summary>
	/// One member entry in a clan's war lineup, placed by OrderNo, with the member's score, attack
	/// and defence counts, profile fields, an attacking member index with its attack date, and two
	/// defence item types.
	/// </summary>
	[DatabaseResult]
	public class ClanWarStageInfo
	{
		[DatabaseColumn(1)]
		[JsonAttrib(Name = "ClanIdx")]
		public long ClanIdx { get; set; }

		[DatabaseColumn(2)]
		[JsonAttrib(Name = "OrderNo")]
		public byte OrderNo { get; set; }        
        
		[DatabaseColumn(3)]
		[JsonAttrib(Name = "MemberIdx")]
		public long MemberIdx { get; set; }
		
		[DatabaseColumn(4)]
		[JsonAttrib(Name = "MemberName")]
		public string MemberName { get; set; }

		[DatabaseColumn(5)]
		[JsonAttrib(Name = "Score")]
		public int Score { get; set; }        
        
		/// <summary>
		/// AttackCount and DefenceCount are bytes, so each ranges from 0 to 255 and cannot be
		/// negative.
		/// </summary>
		[DatabaseColumn(6)]
		[JsonAttrib(Name = "AttackCount")]
		public byte AttackCount { get; set; }
		
		[DatabaseColumn(7)]
		[JsonAttrib(Name = "DefenceCount")]
		public byte DefenceCount { get; set; }        

		[DatabaseColumn(8)]
		[JsonAttrib(Name = "ThumbnailUrl")]
		public string ThumbnailUrl { get; set; }
		
		[DatabaseColumn(9)]
		[JsonAttrib(Name = "Country")]
		public string Country { get; set; }        

		[DatabaseColumn(10)]
		[JsonAttrib(Name = "AllStatLevel")]
		public short AllStatLevel { get; set; }
		
		[DatabaseColumn(11)]
		[JsonAttrib(Name = "Introduction")]
		public string Introduction { get; set; }

		[DatabaseColumn(12)]
		[JsonAttrib(Name = "AttackMemberIdx")]
		public long AttackMemberIdx { get; set; }

		[DatabaseColumn(13)]
		[JsonAttrib(Name = "AttackDate")]
		public DateTime AttackDate { get; set; }

		/// <summary>
		/// Both defence item types use the GameItem.eIAPGoodsType enum rather than a raw number, so
		/// they are compared against that enum's members.
		/// </summary>
		[DatabaseColumn(14)]
		[JsonAttrib(Name = "DefenceItemType1")]
		public GameItem.eIAPGoodsType DefenceItemType1 { get; set; }

		[DatabaseColumn(15)]
		[JsonAttrib(Name = "DefenceItemType2")]
		public GameItem.eIAPGoodsType DefenceItemType2 { get; set; }
	}
	
}
