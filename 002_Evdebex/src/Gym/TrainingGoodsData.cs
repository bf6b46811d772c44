/*
 * Holds one goods level as read from XML and turns its comma lists into typed lists. The three
 * lists line up by position, so GymTable finds a stat's cap at the same index as the stat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Evdebex.Stat;

namespace Evdebex.Gym
{
	/// <summary>
	/// One level of one piece of sports goods. The trained stats, their level caps and their short
	/// names are comma lists in the row (Stats="Strength,Speed" StatsCapacity="10,10" ...).
	/// </summary>
	public class TrainingGoodsData
	{
		[XmlAttribute("GoodsID")] public int GoodsID;
		/// <summary>
		/// With GoodsID, the key of GymTable's per-goods SortedDictionary; a repeated pair keeps
		/// the last row.
		/// </summary>
		[XmlAttribute("GoodsLevel")] public int GoodsLevel;
		[XmlAttribute("KindEnum")] public string KindEnum;
		[XmlAttribute("GoodsName")] public string GoodsName;
		[XmlAttribute("GoodsDesc")] public string GoodsDesc;
		[XmlAttribute("GoodsTypeDesc")] public string GoodsTypeDesc;
		[XmlAttribute("ImageSmall")] public string ImageSmall;
		[XmlAttribute("ImageBig")] public string ImageBig;
		[XmlAttribute("GoodsProp")] public string GoodsProp;
		[XmlAttribute("GoodsPropBroken")] public string GoodsPropBroken;
		[XmlAttribute("GoodsPC")] public string GoodsPC;
		[XmlAttribute("TrainingSFX")] public string TrainingSFX;
		/// <summary>
		/// Exp of one training at full power; GymTable multiplies it by the count and the
		/// synergy-raised percent.
		/// </summary>
		[XmlAttribute("TrainingPower")] public int TrainingPower;
		/// <summary>Seconds a broken piece takes to repair.</summary>
		[XmlAttribute("RepairTime")] public int RepairTime;
		[XmlAttribute("CostValue")] public int CostValue;
		[XmlAttribute("DiscountHandler")] public int DiscountHandler;
		[XmlAttribute("CostDiscountStartTime")] public DateTime CostDiscountStartTime;
		[XmlAttribute("CostDiscountEndTime")] public DateTime CostDiscountEndTime;
		[XmlAttribute("Stats")] public string Stats = "";
		[XmlAttribute("StatsCapacity")] public string StatsCapacity = "";
		[XmlAttribute("StatsShortName")] public string StatsShortName = "";

		/// <summary>
		/// Null reads as empty; parts are trimmed and empty ones dropped, so "Strength, Speed,"
		/// gives "Strength" and "Speed".
		/// </summary>
		static List<string> Split(string s)
		{
			return (s ?? "").Split(',').Select(p => p.Trim()).Where(p => p.Length > 0).ToList();
		}

		/// <summary>
		/// Parsed again on every read; an unknown name throws. Example: Stats="Strength,Speed" with
		/// StatsCapacity="10,12" caps Speed at 12.
		/// </summary>
		[XmlIgnore] public List<StatType> GoodsStats { get { return Split(Stats).Select(p => (StatType)Enum.Parse(typeof(StatType), p)).ToList(); } }
		/// <summary>
		/// A part that is not a number throws FormatException.
		/// </summary>
		[XmlIgnore] public List<int> GoodsStatsCapacity { get { return Split(StatsCapacity).Select(int.Parse).ToList(); } }
		[XmlIgnore] public List<string> GoodsStatsShortName { get { return Split(StatsShortName); } }
	}
}
