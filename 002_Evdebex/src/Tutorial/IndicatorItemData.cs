/*
 * Indicator item read from XML. Its comma-separated IndicatorOffScene string is split into a list
 * of scene names on first access and cached.
 */
namespace Evdebex.Tutorial
{
	using Evdebex;
	using Evdebex.Database;
	using Evdebex.Xml;
	using System;
	using System.Collections.Generic;
	using System.Xml.Serialization;

	public class IndicatorItemData
	{
		[XmlAttribute("IndicatorID")]
		public int IndicatorID { get; set; }

		[XmlAttribute("IndicatorOffScene")]
		public string IndicatorOffScene { get; set; }

		[XmlIgnore]
		private List<string> _IndicatorOffSceneList;
		[XmlIgnore]
		public List<string> IndicatorOffSceneList
		{
			get
			{
				if (_IndicatorOffSceneList == null)
				{
					_IndicatorOffSceneList = new List<string>();

					if (XmlUtil.IsValidString(this.IndicatorOffScene))
					{
						var splits = this.IndicatorOffScene.Split(',');

						if (splits != null)
						{
							for (int i = 0; i < splits.Length; i++)
							{
								// Each piece is trimmed, so "Lobby, Shop" gives "Lobby" and
								// "Shop"; an empty piece between two commas stays as an empty
								// string.
								_IndicatorOffSceneList.Add(splits[i].Trim());
							}
						}
					}
				}
				return _IndicatorOffSceneList;
			}
		}
	}
}
