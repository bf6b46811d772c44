/*
 * Tutorial step read from XML, linking to the next step and to a reward entry through its Advance
 * key. The reward list is looked up in RewardTable the first time it is read.
 */
namespace Evdebex.Tutorial
{
	using Evdebex;
	using Evdebex.Database;
	using Evdebex.Rewards;
	using Evdebex.Xml;
	using System.Collections.Generic;
	using System.Xml.Serialization;

	public class TutorialData
	{
        List<RewardItem> _advanceRewards;

		[XmlAttribute("TutorialID")]
		public TutorialID TutorialID { get; set; }

		[XmlAttribute("Advance")]
		public int Advance { get; set; }

		[XmlAttribute("NextTutorialID")]
		public TutorialID NextTutorialID { get; set; }

		[XmlAttribute("PrefabName")]
		public string PrefabName { get; set; }

		[XmlAttribute("Skip")]
		public bool Skip { get; set; }

		public List<RewardItem> AdvanceRewards
		{
			get
			{
				// When RewardTable has no entry for Advance, TryGetValue sets the field to null,
				// so the lookup runs again on every read and the property returns null.
				if (_advanceRewards == null)
				{
					RewardTable.Items.TryGetValue(this.Advance, out _advanceRewards);
				}
				return _advanceRewards;
			}
		}
	}
}
