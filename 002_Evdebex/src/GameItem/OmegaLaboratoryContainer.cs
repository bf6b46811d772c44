using System.Xml.Serialization;
using System.Collections.Generic;
using Evdebex.Xml;

namespace Evdebex.GameItem
{
	/// <summary>
	/// オメガ研究所テーブルコンテナ
	/// </summary>
    [XmlRoot("OmegaLaboratoryTable")]
	[XmlOption(UsingFlags.Client | UsingFlags.Server)]
	public class OmegaLaboratoryContainer
	{			
		/// <summary>
		/// 商品一覧
		/// </summary>
		[XmlArray("OmegaLaboratoryList")]
		[XmlArrayItem("Data", typeof(OmegaLaboratoryData))]
		public List<OmegaLaboratoryData> items { get; set; }
	}
}
