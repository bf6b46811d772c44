/*
 * Holds one row of skill ability data read from XML attributes: the ability's level and type, its
 * value, upgrade time and price, and the keys for its image, title and description text. The ID
 * and value are stored in ev_int and ev_float backing fields, and public int and float properties
 * convert on every get and set so the serializer only sees plain types.
 */
using Evdebex;
using Evdebex.Security;
using System.Xml.Serialization;


namespace Evdebex.Skill
{
	public class SkillAbilityItemData
	{
		[XmlAttribute("AbilityID")]
		public int Ability_ID
		{
			get
			{
				return (int)this._Ability_ID;
			}
			set
			{
				this._Ability_ID = (ev_int)value;
			}
		}

		[XmlAttribute("Level")]
		public int Level;

		/// <summary>
		/// Being protected, this field is skipped by XmlSerializer; the value travels through
		/// Ability_ID.
		/// </summary>
		protected ev_int _Ability_ID;

		[XmlAttribute("AbilityType")]
		public SkillAbilityType AbilityType;

		[XmlAttribute("AbilityValue")]
		public float AbilityValue
		{
			get
			{
				return (float)this._AbilityValue;
			}
			set
			{
				this._AbilityValue = (ev_float)value;
			}
		}

		protected ev_float _AbilityValue;

		[XmlAttribute("UpgradeSeconds")]
		public int UpgradeSeconds;

		[XmlAttribute("UpgradePriceType")]
		public string UpgradePriceType;

		[XmlAttribute("UpgradePriceValue")]
		public int UpgradePriceValue;

		[XmlAttribute("Ability_Img_Name")]
		public string Ability_ImgName;

		[XmlAttribute("Ability_Title")]
		public string Ability_Title;

		[XmlAttribute("StringFactorNum")]
		public int StringFactorNum;

		[XmlAttribute("DescStringID")]
		public string DescStringID;
	}
}
