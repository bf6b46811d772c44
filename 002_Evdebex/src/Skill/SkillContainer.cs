/*
 * Root object of a SkillTable XML document, tagged for both client and server use. Each property
 * maps one wrapper element, such as SkillData or BuffData, to a list. Every list reads its child
 * elements named Data into the item type given for that list. The lists hold skills, abilities,
 * buffs, presets, slots, idle animations, effects, damage rows, special data and clan skill
 * unlocks, all loaded by one deserialization call.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Clan;
using Evdebex.Xml;

namespace Evdebex.Skill
{
	[XmlRoot("SkillTable")]
	[XmlOption(UsingFlags.Client | UsingFlags.Server)]
	public class SkillContainer
	{
		/// <summary>
		/// All lists share the item element name Data, so only the enclosing array element decides
		/// which type an entry becomes.
		/// </summary>
		[XmlArray("SkillData")]
		[XmlArrayItem("Data", typeof(SkillItemData))]
		public List<SkillItemData> Skills { get; set; }

		[XmlArray("AbilityData")]
		[XmlArrayItem("Data", typeof(SkillAbilityItemData))]
		public List<SkillAbilityItemData> SkillAbilities { get; set; }

		[XmlArray("BuffData")]
		[XmlArrayItem("Data", typeof(BuffItemData))]
		public List<BuffItemData> Buffs { get; set; }

		/// <summary>
		/// The XML names come from the attributes, so renaming a property such as this lower-case
		/// one leaves the file format unchanged.
		/// </summary>
		[XmlArray("SkillPresetData")]
		[XmlArrayItem("Data", typeof(SkillPresetData))]
		public List<SkillPresetData> skillPresetDataList { get; set; }

		[XmlArray("SlotData")]
		[XmlArrayItem("Data", typeof(SkillSlotItemData))]
		public List<SkillSlotItemData> Slots { get; set; }

		[XmlArray("IdleAnimation")]
		[XmlArrayItem("Data", typeof(SkillIdleAnimationData))]
		public List<SkillIdleAnimationData> IdleAnimations { get; set; }

		[XmlArray("EffectData")]
		[XmlArrayItem("Data", typeof(SkillEffectData))]
		public List<SkillEffectData> Effects { get; set; }

		[XmlArray("DamageData")]
		[XmlArrayItem("Data", typeof(SkillDamageData))]
		public List<SkillDamageData> Damages { get; set; }

		[XmlArray("SkillSpecialData")]
		[XmlArrayItem("Data", typeof(SkillSpecialItemData))]
		public List<SkillSpecialItemData> Specials { get; set; }

		[XmlArray("ClanSkillUnlock")]
		[XmlArrayItem("Data", typeof(ClanSkillUnlockData))]
		public List<ClanSkillUnlockData> ClanSkillUnlockList { get; set; }
	}
}
