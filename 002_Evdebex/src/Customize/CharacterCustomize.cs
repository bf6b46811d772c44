/*
 * Loads customize entries that pair a costume type with an item ID, and groups them by type for
 * lookup. With the validity check, each entry's item must resolve through the game item table to
 * costume data of the same type, or the build fails before any grouping. Entries are never placed
 * in the base keyed dictionary, and GetItem reads only the grouping.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using Evdebex.GameItem;
using Evdebex.Xml;

namespace Evdebex.Customize
{
	[XmlRootAttribute("CharacterCustomize")]
	[XmlOption(UsingFlags.Client | UsingFlags.Server)]
	public class CharacterCustomizeContainer
	{
		[XmlArray("Customize"), XmlArrayItem("Data")]
		public List<CustomizeItemData> items;
	}

	public class CharacterCustomizeTable : BaseTable<int, CustomizeItemData, CharacterCustomizeContainer, CharacterCustomizeTable>
	{
		private Dictionary<CostumeType, List<CustomizeItemData>> dataTable = new Dictionary<CostumeType, List<CustomizeItemData>>();

		protected override bool Build(ref string message, CharacterCustomizeContainer container, bool checkValidity)
		{
			if (checkValidity)
			{
				try
				{
					foreach (var item in container.items)
					{
						// check that the item's costume type matches the customize type
						if (((CostumeItemData)GameItemTable.Instance.GetItemData(item.itemId)).costumeType != item.type)
						{
							message += string.Format("Build Failed : {0}\n", XmlFileName);
							message += string.Format("  [Cause: Item[{0}] has Invalid Type !]\n", item.itemId);
							return false;
						}
					}
				}
				catch (System.Exception ex)
				{
					// An item that is not costume data, or a null lookup result, throws during the
					// cast or the member access, and the exception text goes into the message.
					message += string.Format("Build Failed : {0}\n", XmlFileName);
					message += string.Format("  [Cause: {0}]\n", ex.ToString());
					return false;
				}
			}

			// type에 number당 data를 분리해서 따로 검색용 list에 보관한다
			for (int i = 0; i < container.items.Count; ++i)
			{
				var item = container.items[i];
				List<CustomizeItemData> typeDatas = null;
				// Entries keep file order within each type's list, and calling Build again without
				// Release appends them a second time.
				dataTable.TryGetValue(item.type, out typeDatas);

				if (typeDatas == null)
				{
					typeDatas = new List<CustomizeItemData>();
					dataTable.Add(item.type, typeDatas);
				}

				typeDatas.Add(item);
			}

			return true;
		}

		public List<CustomizeItemData> GetItem(CostumeType type)
		{
			// Returns null, not an empty list, for a type with no entries.
			List<CustomizeItemData> items = null;
			dataTable.TryGetValue(type, out items);
			return items;
		}

		public override void Release()
		{
			items.Clear();
			dataTable.Clear();
		}
	}

	public class CustomizeItemData
	{
		[XmlAttribute("CustomizeType")]
		public CostumeType type;

		[XmlAttribute("ItemID")]
		public int itemId;
	}
}
