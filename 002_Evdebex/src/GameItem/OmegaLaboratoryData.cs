using System.Xml.Serialization;
using Evdebex.Xml;

namespace Evdebex.GameItem
{
	/// <summary>
	/// オメガ研究所データ
	/// </summary>
	public class OmegaLaboratoryData
	{		
		/// <summary>
		/// ID
		/// </summary>
		[XmlAttribute("ID")]
		public int ID { get; set; }
        
        /// <summary>
        /// オメガセットID
        /// </summary>
        [XmlAttribute("OmegaSetID")]
        public int OmegaSetID { get; set; }

		/// <summary>
		/// オメガセットのタイトル
		/// </summary>
		[XmlAttribute("OmegaSetTitle")]
		public string OmegaSetTitle { get; set; }

		/// <summary>
		/// オメガセットの画像
		/// </summary>
		[XmlAttribute("OmegaSetImage")]
		public string OmegaSetImage { get; set; }

		/// <summary>
		/// オプションID_卓越
		/// </summary>
		[XmlAttribute("OptionID_Superior")]
		public int OptionID_Superior { get; set; }

		/// <summary>
		/// オプションID_固有
		/// </summary>
		[XmlAttribute("OptionID_Unique")]
		public int OptionID_Unique { get; set; }

		/// <summary>
		/// オプションID_叙史詩
		/// </summary>
		[XmlAttribute("OptionID_Epic")]
		public int OptionID_Epic { get; set; }

		/// <summary>
		/// オプションID_伝説
		/// </summary>
		[XmlAttribute("OptionID_Legendary")]
		public int OptionID_Legendary { get; set; }
	}
}
