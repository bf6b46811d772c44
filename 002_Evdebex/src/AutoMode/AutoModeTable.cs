/*
 * Loads auto mode settings keyed by match type, plus arcade entries keyed by NPC id, from one
 * client-side XML table. Build copies the container's two lists into the base table's items
 * dictionary and a static arcade dictionary. With checkValidity on, a repeated key stops the build
 * with a message; with it off, Dictionary.Add throws on a repeat. Release clears both
 * dictionaries. The lookups return false or 0 when a key is absent.
 */
using System.Collections.Generic;
using Evdebex.MatchRound;
using Evdebex.Xml;
using System.Xml.Serialization;

namespace Evdebex.AutoMode
{
	[XmlRoot("AutoMode")]
	public class AutoModeData
	{
		[XmlAttribute("MatchType")]
		public MatchType matchType;
		
		[XmlAttribute("Use")]
		public bool use;
		
		[XmlAttribute("Show")]
		public bool show;

		[XmlAttribute("Condition")]
		public int condition;

		[XmlAttribute("Title")]
		public string titleId;

		[XmlAttribute("Desc")]
		public string descId;
	}

	[XmlRoot("AutoModeArcade")]
	public class AutoModeArcadeData
	{
		[XmlAttribute("Npc")]
		public int npc;
		
		[XmlAttribute("Condition")]
		public int condition;
	}

	[XmlRoot("AutoModeTable")]
	[XmlOption(UsingFlags.Client)]
	public class AutoModeContainer
	{
		[XmlArray("AutoModes")]
		[XmlArrayItem("Data", typeof(AutoModeData))]
		public List<AutoModeData> items { get; set; }

		[XmlArray("Arcade")]
		[XmlArrayItem("Data", typeof (AutoModeArcadeData))]
		public List<AutoModeArcadeData> arcades { get; set; }
	}

	public class AutoModeTable : BaseTable<MatchType, AutoModeData, AutoModeContainer, AutoModeTable>
	{
		/// <summary>
		/// This dictionary is static, so arcade entries are shared by every instance and stay until
		/// Release clears them.
		/// </summary>
		private static Dictionary<int, AutoModeArcadeData> arcadeData = new Dictionary<int, AutoModeArcadeData>();

		protected override bool Build(ref string message, AutoModeContainer container, bool checkValidity)
		{
			for (int i = 0; i < container.items.Count; i++)
			{
				var data = container.items[i];

				if (checkValidity && items.ContainsKey(data.matchType))
				{
					message += string.Format("Build Failed : {0}\n", XmlFileName);
					message += string.Format("  [Cause: MatchType :{0} is Duplicate!]\n", data.matchType);
					// Rows added before the duplicate stay in the dictionaries when this returns
					// false.
					return false;
				}

				items.Add(data.matchType, data);
			}
			
			for (int i = 0; i < container.arcades.Count; i++)
			{
				var data = container.arcades[i];

				if (checkValidity && arcadeData.ContainsKey(data.npc))
				{
					message += string.Format("Build Failed : {0}\n", XmlFileName);
					message += string.Format("  [Cause: NPC :{0} is Duplicate!]\n", data.npc);
					return false;
				}
				
				arcadeData.Add(data.npc, data);
			}

			return true;
		}

		public override void Release()
		{
			items.Clear();
			arcadeData.Clear();
		}

		public bool CheckUse(MatchType type)
		{
			var data = Get(type);
			if (data == null)
			{
				return false;
			}

			return data.use;
		}

		/// <summary>
		/// An NPC counts as usable whenever it has an arcade entry; its condition value plays no
		/// part here.
		/// </summary>
		public bool CheckUse(int npcId)
		{
			return arcadeData.ContainsKey(npcId);
		}
		
		public int GetCondition(MatchType type)
		{
			var data = Get(type);
			if (data == null)
			{
				return 0;
			}

			return data.condition;
		}

		public int GetCondition(int npcId)
		{
			AutoModeArcadeData data = null;
			arcadeData.TryGetValue(npcId, out data);

			if (data == null)
			{
				return 0;
			}

			return data.condition;
		}
	}
}
