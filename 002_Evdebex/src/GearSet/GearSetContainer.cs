using System.Xml.Serialization;
using System.Collections.Generic;
using Evdebex.Xml;

namespace Evdebex.GearSet
{
	/// <summary>
	/// ギアセットテーブルコンテナ
	/// </summary>
	[XmlRoot("GearSetTable")]
	[Evdebex.Xml.XmlOption(Evdebex.Xml.UsingFlags.Client | Evdebex.Xml.UsingFlags.Server)]
	public class GearSetContainer
	{
		/// <summary>
		/// シーズン
		/// </summary>
		[XmlElement("Season")]
		public SeasonData Season { get; set; }

		/// <summary>
		/// セット一覧
		/// </summary>
		[XmlArray("GearSets")]
		[XmlArrayItem("Data", typeof(GearSetData))]
		public List<GearSetData> Sets { get; set; }

		/// <summary>
		/// オプション一覧
		/// </summary>
		[XmlArray("GearSetOptions")]
		[XmlArrayItem("Data", typeof(GearSetOptionData))]
		public List<GearSetOptionData> Options { get; set; }		
	}
}
