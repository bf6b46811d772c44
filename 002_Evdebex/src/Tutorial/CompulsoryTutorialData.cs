/*
 * One compulsory tutorial step read from XML. Its comma-separated Trigger string is parsed into a
 * list of integers on first access and cached.
 */
namespace Evdebex.Tutorial
{
	using Evdebex;
	using Evdebex.Database;
	using Evdebex.Xml;
	using System;
	using System.Collections.Generic;
	using System.Xml.Serialization;

	public class CompulsoryTutorialData
	{
		[XmlAttribute("TutorialID")]
		public int TutorialID { get; set; }

		[XmlAttribute("FlowKind")]
		public FlowKindType FlowKind { get; set; }

		[XmlAttribute("Trigger")]
		public string Trigger { get; set; }

		[XmlAttribute("Value")]
		public int Value { get; set; }

		[XmlAttribute("CheckTiming")]
		public CheckTimingType CheckTiming { get; set; }

		[XmlIgnore]
		private List<int> _TriggerList;
		[XmlIgnore]
		public List<int> TriggerList
		{
			get
			{
				// Built once; edits to Trigger after the first read are not reflected. Example:
				// "3,7" gives [3, 7], and when XmlUtil.IsValidString rejects Trigger the list
				// stays empty.
				if (_TriggerList == null)
				{
					_TriggerList = new List<int>();

					if (XmlUtil.IsValidString(this.Trigger))
					{
						var splits = this.Trigger.Split(',');

						if (splits != null)
						{
							for (int i = 0; i < splits.Length; i++)
							{
								// int.Parse accepts surrounding spaces but throws on a non-numeric
								// piece.
								_TriggerList.Add(int.Parse(splits[i]));
							}
						}
					}
				}
				return _TriggerList;
			}
		}
	}
}
