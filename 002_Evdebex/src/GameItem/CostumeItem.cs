/*
 * Describes the costume table XML, which also carries face-dependency and costume-option lists,
 * and the costume entry itself. A costume writes its parts name into a slot chosen by its costume
 * type. It also turns its raw IntrudeParts integer into flags, then into a list of costume types.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Security;
using Evdebex.Xml;
using System.Linq;
using System;

namespace Evdebex.GameItem
{
	[XmlRoot("CostumeTable")]
	[XmlOption(UsingFlags.Client | UsingFlags.Server)]
	public class CostumeItemContainer
	{
		[XmlArray("FaceDependencyInfo")]
		[XmlArrayItem("FaceType", typeof(FaceDependencyData))]
		public List<FaceDependencyData> FaceInfoItems { get; set; }

		[XmlArray("CostumeOptionElement")]
		[XmlArrayItem("Data", typeof(CostumeOptionElem))]
		public List<CostumeOptionElem> OptionElemList { get; set; }


		[XmlArray("CostumeOption")]
		[XmlArrayItem("Data", typeof(CostumeOptionData))]
		public List<CostumeOptionData> OptionList { get; set; }

		[XmlArray("Costumes")]
		[XmlArrayItem("Costume", typeof(CostumeItemData))]
		public List<CostumeItemData> items { get; set; }

	}

	public class CostumeItemData : GameItemData
	{
		public IntrudePart IntrudeParts
		{
			get
			{
				// The raw integer attribute is read as IntrudePart flags, so several parts may be
				// set at once.
				return (IntrudePart)_intrudParts;
			}
		}

		[XmlAttribute("Rarity")]
		public int rarity { get; set; }

		[XmlAttribute("OptionID")]
		public int optionID { get; set; }

		[XmlAttribute("SetType")]
		public int setType { get; set; }

		[XmlAttribute("DependencyID")]
		public int dependencyID { get; set; }

		[XmlAttribute("Parts")]
		public string partsName { get; set; }

		[XmlAttribute("Type")]
		public CostumeType costumeType { get; set; }

		[XmlAttribute("Achievement")]
		public int achievementID { get; set; }

		[XmlAttribute("IsActive")]
		public bool IsActive { get; set; }

		[XmlAttribute("IntrudeParts")]
		public int _intrudParts { get; set; }
        
        [XmlAttribute("RefundValue")]
        public int RefundValue { get; set; }

		public override GameItemCategory category
		{
			get
			{
				return GameItemCategory.COSTUME;
			}
		}

		public override string GetPartsName()
		{
			return partsName;
		}

		/// <summary>
		/// Fills one slot of a caller-owned array indexed by the costume type's numeric value; a
		/// null array or a type past the array's end leaves it unchanged.
		/// </summary>
		public override void CompilePartsName(string[] partsNames)
		{
			int index = (int)costumeType;
			if (null == partsNames || index >= partsNames.Length)
			{
				return;
			}
			partsNames[index] = partsName;
		}

		public List<CostumeType> IntrudePartArray
		{
			get
			{
				// Keeps each IntrudePart member whose bit is set in IntrudeParts (a zero-valued
				// member never matches) and parses its name as a CostumeType, so each flag needs a
				// same-named CostumeType member or Enum.Parse throws.
				return
					Enum.GetValues(typeof(IntrudePart)).Cast<IntrudePart>()
						.Where(t => (t & IntrudeParts) != 0)
						.Select(item => (CostumeType) Enum.Parse(typeof (CostumeType), item.ToString())).ToList();
			}
		}

		/// <summary>
		/// The category is fixed to COSTUME, so the value passed from the item info table is
		/// ignored.
		/// </summary>
		public override void initCategory(GameItemCategory type)
		{
			
		}
	}
}
