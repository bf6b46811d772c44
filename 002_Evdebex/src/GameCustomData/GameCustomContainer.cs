/*
 * Deserialization root for the game custom XML table, used by client and server, holding its Data
 * entries in the GameCustom array.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;
using Evdebex.Xml;

namespace Evdebex.GameCustomData
{
	[XmlRoot("GameCustomTable")]
	[XmlOption(UsingFlags.Client | UsingFlags.Server)]
	public class GameCustomContainer
    {
		[XmlArray("GameCustom")]
		[XmlArrayItem("Data", typeof(GameCustomData))]
		public List<GameCustomData> items { get; set; }
	}

}
