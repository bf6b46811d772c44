using System.Xml.Serialization;

namespace Evdebex.Advertisement
{
	/// <summary>
	/// One ad unit row of AdTable.xml. The two params are kept as text; each caller parses the one
	/// it needs.
	/// </summary>
	public class AdUnitData
	{
		[XmlAttribute("ID")] public int ID;

		[XmlAttribute("Name")] public string Name;

		[XmlAttribute("Group")] public Group Group;

		[XmlAttribute("ParamCondition")] public string ParamCondition;

		[XmlAttribute("ParamReward")] public string ParamReward;

		public bool HasGroup
		{
			get { return Group != Group.None; }
		}

		/// <summary>
		/// A row needs a positive ID and a name, which is its lookup key.
		/// </summary>
		public bool IsValid()
		{
			return ID > 0 && !string.IsNullOrEmpty(Name);
		}
	}
}
