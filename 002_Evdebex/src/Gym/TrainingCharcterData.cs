using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Npc;
using Evdebex.Stat;

namespace Evdebex.Gym
{
	/// <summary>
	/// A character one can train in the gym: its look is an NPC row's (outfitGear, GetCostumeItems,
	/// EquipFaceID), plus the level cap of each stat, "Strength:30,Speed:25".
	/// </summary>
	public class TrainingCharcterData : ArcadeNpcData
	{
		[XmlAttribute("CharacterID")] public int CharacterID;
		[XmlAttribute("StatMaxLevels")] public string StatMaxLevels = "";

		/// <summary>0 for a stat the row does not name.</summary>
		public int GetMaxLevel(StatType stat)
		{
			foreach (string pair in StatMaxLevels.Split(','))
			{
				string[] kv = pair.Split(':');
				if (kv.Length == 2 && kv[0].Trim() == stat.ToString()) return int.Parse(kv[1]);
			}
			return 0;
		}
	}
}
