/*
 * Indicator set read from XML, holding four comma-separated fields: item IDs, begin and end check
 * timings, and begin and end triggers. Each field is parsed into a typed list the first time its
 * property is read, and the cached list is returned afterwards. TutorialTable indexes sets by ID
 * and also maps each Order to a set ID.
 */
namespace Evdebex.Tutorial
{
	using Evdebex;
	using Evdebex.Database;
	using Evdebex.Xml;
	using System;
	using System.Collections.Generic;
	using System.Xml.Serialization;

	public class IndicatorSetData
	{
		[XmlAttribute("IndicatorSetID")]
		public int IndicatorSetID { get; set; }

		[XmlAttribute("IndicatorItem")]
		public string IndicatorItem { get; set; }

		[XmlIgnore]
		private List<int> _IndicatorItemList;
		[XmlIgnore]
		public List<int> IndicatorItemList
		{
			get
			{
				// Cached after the first read; "10,11,12" gives [10, 11, 12], and when
				// XmlUtil.IsValidString rejects the string the list stays empty.
				if (_IndicatorItemList == null)
				{
					_IndicatorItemList = new List<int>();

					if (XmlUtil.IsValidString(this.IndicatorItem))
					{
						var splits = this.IndicatorItem.Split(',');

						if (splits != null)
						{
							for (int i = 0; i < splits.Length; i++)
							{
								// int.Parse throws on a non-numeric piece, so one bad entry stops
								// the whole list from being built.
								_IndicatorItemList.Add(int.Parse(splits[i]));
							}
						}
					}
				}
				return _IndicatorItemList;
			}	
		}

		/// <summary>
		/// TutorialTable uses this as a key mapping to the set ID, so two sets with the same Order
		/// make its Build throw.
		/// </summary>
		[XmlAttribute("Order")]
		public int Order { get; set; }

		[XmlAttribute("BeginCheckTiming")]
		public string BeginCheckTiming { get; set; }

		[XmlIgnore]
		private List<CheckTimingType> _BeginCheckTimingList;
		[XmlIgnore]
		public List<CheckTimingType> BeginCheckTimingList
		{
			get
			{
				if (_BeginCheckTimingList == null)
				{
					// Each piece must be a CheckTimingType member name (case-sensitive) or a
					// numeric value; Enum.Parse throws on anything else.
					_BeginCheckTimingList = new List<CheckTimingType>();

					if (XmlUtil.IsValidString(this.BeginCheckTiming))
					{
						var splits = this.BeginCheckTiming.Split(',');

						if (splits != null)
						{
							for (int i = 0; i < splits.Length; i++)
							{
								_BeginCheckTimingList.Add((CheckTimingType)Enum.Parse(typeof(CheckTimingType), splits[i]));
							}
						}
					}
				}
				return _BeginCheckTimingList;
			}
		}

		[XmlAttribute("BeginTrigger")]
		public string BeginTrigger { get; set; }

		[XmlIgnore]
		private List<int> _BeginTriggerList;
		[XmlIgnore]
		public List<int> BeginTriggerList
		{
			get
			{
				if (_BeginTriggerList == null)
				{
					// Parsed the same way as the item list; an empty piece from a trailing comma
					// makes int.Parse throw.
					_BeginTriggerList = new List<int>();

					if (XmlUtil.IsValidString(this.BeginTrigger))
					{
						var splits = this.BeginTrigger.Split(',');

						if (splits != null)
						{
							for (int i = 0; i < splits.Length; i++)
							{
								_BeginTriggerList.Add(int.Parse(splits[i]));
							}
						}
					}
				}
				return _BeginTriggerList;
			}
		}

		[XmlAttribute("EndCheckTiming")]
		public string EndCheckTiming { get; set; }

		[XmlIgnore]
		private List<CheckTimingType> _EndCheckTimingList;
		[XmlIgnore]
		public List<CheckTimingType> EndCheckTimingList
		{
			get
			{
				if (_EndCheckTimingList == null)
				{
					// Parsed the same way as the begin timings, with one enum value per
					// comma-separated piece.
					_EndCheckTimingList = new List<CheckTimingType>();

					if (XmlUtil.IsValidString(this.EndCheckTiming))
					{
						var splits = this.EndCheckTiming.Split(',');

						if (splits != null)
						{
							for (int i = 0; i < splits.Length; i++)
							{
								_EndCheckTimingList.Add((CheckTimingType)Enum.Parse(typeof(CheckTimingType), splits[i]));
							}
						}
					}
				}
				return _EndCheckTimingList;
			}
		}

		[XmlAttribute("EndTrigger")]
		public string EndTrigger { get; set; }

		[XmlIgnore]
		private List<int> _EndTriggerList;
		[XmlIgnore]
		public List<int> EndTriggerList
		{
			get
			{
				if (_EndTriggerList == null)
				{
					// Parsed the same way as the begin triggers and cached after the first read.
					_EndTriggerList = new List<int>();

					if (XmlUtil.IsValidString(this.EndTrigger))
					{
						var splits = this.EndTrigger.Split(',');

						if (splits != null)
						{
							for (int i = 0; i < splits.Length; i++)
							{
								_EndTriggerList.Add(int.Parse(splits[i]));
							}
						}
					}
				}
				return _EndTriggerList;
			}
		}
	}
}
