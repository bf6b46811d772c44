/*
 * Loads client-side game event display data, a name and an icon, from XML into a table keyed by
 * the EventType string. Entries are looked up by an eEventType enum value through that value's
 * name.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Xml;

namespace Evdebex.GameEvent
{
	[XmlRoot("GameEventTable")]
	[XmlOption(UsingFlags.Client)]
	public class GameEventContainer
	{
		[XmlArray("GameEvents")]
		[XmlArrayItem("Data", typeof(GameEventData))]
		public List<GameEventData> dataList { get; set; }
	}

	public class GameEventData
	{
		[XmlAttribute("EventType")]
		public string EventType;

		[XmlAttribute("Name")]
		public string Name;

		[XmlAttribute("Icon")]
		public string Icon;
	}

	public class GameEventTable : BaseTable<string, GameEventData, GameEventContainer, GameEventTable>
	{
		protected override bool Build(ref string message, GameEventContainer container, bool checkValidity)
		{
			foreach (GameEventData data in container.dataList)
			{
				// A repeated EventType stops the whole build and reports the duplicate. Entries
				// added before it stay in items.
				if (items.ContainsKey(data.EventType))
				{
					message += string.Format("Build Failed : {0}\n", XmlFileName);
					message += string.Format("  [Cause: Type:{0} is Duplicate!]\n", data.EventType);
					return false;
				}

				try
				{
					items.Add(data.EventType, data);
				}
				catch (Exception e)
				{
					message += string.Format("Build Failed : {0}\n", XmlFileName);
					message += string.Format("  [Cause: {0}]\n", e);
					return false;
				}
			}

			message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);
			return true;
		}

		public override void Release()
		{
			items.Clear();
		}

		public GameEventData GetEventData(Evdebex.Event.eEventType eventType)
		{
			GameEventData data = null;

			if (items != null)
			{
				// The key is the enum member's name from ToString, so the XML EventType must be
				// spelled the same way. A missing entry leaves data null.
				items.TryGetValue(eventType.ToString(), out data);
			}

			return data;
		}
	}
}
