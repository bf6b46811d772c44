using System.Xml.Serialization;
using System;
using Evdebex.Xml;

namespace Evdebex.Gear
{
	/// <summary>
	/// 装備オプション名データ
	/// </summary>
	public class GearOptionNameData
	{
		/// <summary>
		/// ギアオプションのタイプ
		/// </summary>
		[XmlAttribute("Type")]
		public GameItem.GearOptionType Type;

		/// <summary>
		/// 名前
		/// </summary>
		[XmlAttribute("Name")]
		public string Name;
	}
}
