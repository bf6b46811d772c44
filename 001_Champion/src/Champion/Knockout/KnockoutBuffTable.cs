/*
 * Maps knockout buff rows read from XML to a lookup keyed by weekday. Load deserializes the table
 * and then indexes each row by its dayOfWeek. GetBuff returns a day's row only when the given
 * character id is in that row's id list. The string-typed BuffKind and CharDefendency properties
 * exist only for the serializer: their setters fill the typed fields buffKind and charDefendency,
 * and their getters throw.
 */
using Evdebex.Xml;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;
using Evdebex;

namespace Champion.Knockout
{
    public class KnockoutBuffData
	{
		[XmlAttribute("BuffID")]public string buffId;
        [XmlAttribute("BuffValue")]public float buffValue;
        [XmlAttribute("DayOfWeek")]public int dayOfWeek;
        [XmlAttribute("BuffDesc")]public string buffDesc;
		
		[XmlAttribute("BuffKind")]
		public string BuffKind
		{
			get { throw new System.AccessViolationException("Use buffKind"); }
			
			set
			{
				// If the text is not a BuffType name, Enum.Parse throws and the exception is
				// swallowed. buffKind then keeps its current value, which is Invalid by default
				// because Invalid is the first member.
				try
				{
					buffKind = (BuffType)System.Enum.Parse(typeof(BuffType), value);
				}
				catch (System.Exception)
				{
				}
			}
		}

		[XmlAttribute("CharDefendency")]
		public string CharDefendency 
		{
			get { throw new System.AccessViolationException("Use charDefendency"); }
			
			set
			{
				// Each set replaces the whole list. Entries that fail int.TryParse are dropped,
				// while the numeric entries around them are kept.
				charDefendency = new List<int>();
				string[] valueArray = XmlUtil.Split(value);
				
				foreach (string intStr in valueArray)
				{
					int charId = 0;
					if (int.TryParse (intStr, out charId))
					{
						charDefendency.Add(charId);
					}
				}
			}
		}
		
		[XmlIgnore] public BuffType buffKind;
		public enum BuffType
		{
			Invalid,
			PLAYER_ATT,
			PLAYER_DEF,
			PLAYER_RECOVERY,
			PLAYER_SPEED,
			PLAYER_REPLEX,
			ENERMY_SPEED_REDUCE,
			ENERMY_REPLEX_REDUCE
		};

		[XmlIgnore] public List<int> charDefendency;
		
	}

	[XmlRoot("KnockoutBuffTable")]
    public class KnockoutBuffTable
        : XmlContainer<KnockoutBuffTable>
	{
		[XmlIgnore] private static readonly string XmlFileName = "KnockoutBuffTable";

		[XmlArray("KnockoutBuff")]
        [XmlArrayItem ("Data", typeof (KnockoutBuffData))]
        public List<KnockoutBuffData> buffDatas;
		/// <summary>
		/// Holds one row per day. Add throws on a duplicate dayOfWeek, and the catch in Load then
		/// stops indexing, so rows after the duplicate are never reachable through GetBuff.
		/// </summary>
		private Dictionary<int, KnockoutBuffData> buffDatasByWeek = new Dictionary<int, KnockoutBuffData>();

		public static KnockoutBuffTable Load()
        {
            KnockoutBuffTable table = XmlContainer<KnockoutBuffTable>.Load(XmlFileName, !Application.isPlaying || ContainerLoader.isLocalBuild);
            try
            {
				foreach (var buff in table.buffDatas)
				{
					table.buffDatasByWeek.Add(buff.dayOfWeek, buff);
				}
            }
            catch (Exception) { }            

			return table;
		}

		public KnockoutBuffData GetBuff(int dayOfWeek, int characterId)
        {
            // Returns null both when no row exists for the day and when the row's list does not
            // contain the character.
            if (buffDatasByWeek.ContainsKey(dayOfWeek) && buffDatasByWeek[dayOfWeek].charDefendency.Contains(characterId))
            {
                return buffDatasByWeek[dayOfWeek];
            }
            else
            {
                return null;
            }
		}

	}
}
