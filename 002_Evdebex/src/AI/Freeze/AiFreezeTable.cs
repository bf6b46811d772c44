/*
 * Stores AI freeze rows under a case-insensitive key made from the freeze type and buff target,
 * and looks them up by the same pair.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using Evdebex.Skill;

namespace Evdebex.AI.Freeze
{
	public class FreezeTable
	{
		private Dictionary<string, AiFreezeData> table = new Dictionary<string, AiFreezeData>(StringComparer.OrdinalIgnoreCase);

		private string MakeKey(string freeze, BuffTarget target)
		{
			if(string.IsNullOrEmpty(freeze))
			{
				return null;
			}

			// The freeze text is followed directly by the target's enum name with no separator; an
			// empty freeze gives null, which Set skips and Get treats as not found.
			return string.Format("{0}{1}", freeze, target);
		}

		public void Set(List<AiFreezeData> items)
		{
			if(items == null)
			{
				return;
			}

			foreach (var item in items)
			{
				// Rows whose module is Invalid are ignored.
				if(item.module != AiModuleType.Invalid)
				{
					string key = this.MakeKey(item.type, item.target);

					if (key == null)
					{
						continue;
					}

					if (table.ContainsKey(key))
					{
						// A repeated key is written to the console and then overwritten, so the
						// last row wins.
						Console.WriteLine("{0} key already exist", key);
					}

					table[key] = item;
				}
				

			}
		}

		public AiFreezeData Get(string freeze, BuffTarget target)
		{
			AiFreezeData ret = null;

			string key = this.MakeKey(freeze, target);

			if (key != null)
			{
				table.TryGetValue(key, out ret);
			}

			return ret;
		}

		public void Clear()
		{
			table.Clear();
		}
	}

	public class AiFreezeData
	{
		[XmlAttribute("Priority")]
		public int priority;

		[XmlAttribute("Type")]
		public string type;

		[XmlAttribute("Target")]
		public BuffTarget target;

		[XmlAttribute("Module")]
		public AiModuleType module;

		/// <summary>
		/// The "Restore" attribute; false when it is absent.
		/// </summary>
		[XmlAttribute("Restore")]
		public bool runOnRestore = false;

		public override string ToString()
		{
			return string.Format("{0} ({1}) = {2}", type, target, module);
		}
	}
}
