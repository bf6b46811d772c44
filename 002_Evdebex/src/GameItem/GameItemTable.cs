/*
 * Central lookup of item definitions by item ID, held in a single shared instance. Build snapshots
 * the per-type tables (gear, consume, costume, material, shop entries and item info) and merges
 * the four item kinds into one dictionary. Along the way it gives each item its shop sort priority
 * and category data, and records the highest gear rarity. Lookups return null until Build has run,
 * and Release empties the collections so a later Build can refill them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evdebex.Xml;
using Evdebex.Database;
using Evdebex.Rewards;

namespace Evdebex.GameItem
{
	public class GameItemTable
	{
		public static GameItemTable Instance
		{
			get
			{
				return _instance;
			}
		}

		protected Dictionary<int, GameItemData> items;
		private List<CostumeItemData> costumeList;
		private List<ConsumeItemData> consumeList;
		private List<GearItemData> gearList;
		private List<GearMaterialData> materialList;
		private List<ShopItemData> shopItemList;
		private List<GameItemInfo> itemInfoList;

		public int GloveMaxRarity { get; private set; }

		/// <summary>
		/// Static to read-only
		/// </summary>
		private static readonly GameItemTable _instance = new GameItemTable();

		GameItemTable() { }

		public bool Build(ref string message)
		{
			var result = true;

			// Copies the current contents of each static table, so those tables must already be
			// loaded before this runs.
			costumeList = new List<CostumeItemData>(BaseTable<int, CostumeItemData, CostumeItemContainer, CostumeItemTable>.Items.Values);
			consumeList = new List<ConsumeItemData>(BaseTable<int, ConsumeItemData, ConsumeItemContainer, ConsumeItemTable>.Items.Values);
			gearList = new List<GearItemData>(BaseTable<int, GearItemData, GearItemContainer, GearItemTable>.Items.Values);
			shopItemList = new List<ShopItemData>(BaseTable<int, ShopItemData, ShopItemContainer, ShopItemTable>.Items.Values);
			itemInfoList = new List<GameItemInfo>(BaseTable<int, GameItemInfo, ItemContainer, ItemTable>.Items.Values);

			materialList = new List<GearMaterialData>(BaseTable<int, GearMaterialData, GearMaterialContainer, GearMaterialTable>.Items.Values);

			items = new Dictionary<int, GameItemData>();

			// The non-short-circuit & makes every category build even after one fails, so the
			// message collects all outcomes; the result is true only when all four succeed.
			return result
				& Build(ref message, gearList.ConvertAll<GameItemData>(glove => glove))
				& Build(ref message, consumeList.ConvertAll<GameItemData>(consume => consume))
				& Build(ref message, costumeList.ConvertAll<GameItemData>(costume => costume))
                & Build(ref message, materialList.ConvertAll<GameItemData>(costume => costume)); 
		}

		private bool Build(ref string message, List<GameItemData> list)
		{
			foreach (GameItemData data in list)
			{
				GameItemData item = data;
				// Item IDs must be unique across all categories; a duplicate ends this list with
				// false, leaving its earlier items already added.
				if (items.ContainsKey(item.itemID))
				{
					message += string.Format("Build Failed : GameItemTable\n");
					message += string.Format("  [Cause: itemID:{0} is Duplicate!]\n", item.itemID);
					return false;
				}

				ShopItemData sid = shopItemList.Find(product => product.itemID == item.itemID);
				// Only a positive shop priority is copied, taken from the first shop entry with
				// the same item ID.
				if (null != sid && 0 < sid.arrayPriority)
				{
					item.arrayPriority = sid.arrayPriority;
				}

				GameItemInfo gii = itemInfoList.Find(product => product.itemID == item.itemID);
				if (null != gii)
				{
					item.initCategory(gii.thirdPartyData);
				}

				// GloveMaxRarity is never reset by Build, so it keeps the highest gear rarity seen
				// across every call.
				if(item.category == GameItemCategory.GEAR)
				{
					GearItemData gearItem = data as GearItemData;
					if(GloveMaxRarity < gearItem.rarity)
					{
						GloveMaxRarity = gearItem.rarity;
					}
				}

				items.Add(item.itemID, item);
			}
			message += string.Format("Build Success : GameItemTable, {0} items\n", list.Count);
			return true;
		}

		public void Release()
		{
			// Collections are cleared rather than set to null, so later queries see empty data.
			if (null != items && items.Count > 0)
			{
				items.Clear();
			}
			if(null != shopItemList && shopItemList.Count > 0)
			{
				shopItemList.Clear();
			}
			if(null != gearList && gearList.Count > 0)
			{
				gearList.Clear();
			}
			if(null != costumeList && costumeList.Count > 0)
			{
				costumeList.Clear();
			}
			if (null != consumeList && consumeList.Count > 0)
			{
				consumeList.Clear();
			}
			if (null != itemInfoList && itemInfoList.Count > 0)
			{
				itemInfoList.Clear();
			}
            if (null != materialList && materialList.Count > 0)
            {
                materialList.Clear();
            }
		}

		public GameItemData GetItemData(int itemID)
		{
			GameItemData data = null;
			// Before Build has created the dictionary, every lookup returns null.
			if (null != items)
			{
				items.TryGetValue(itemID, out data);
			}
			return data;
		}

		public GameItemData FindItemByProductId(int productId)
		{
			ShopItemData sid = GetShopItemData(productId);
			if (null == sid)
			{
				return null;
			}
			return GetItemData(sid.itemID);
		}

		/// <summary>
		/// One item can be sold under several products, so every shop entry with that item ID is
		/// returned; the list is empty when none match.
		/// </summary>
		public List<ShopItemData> FindShopItemByItemId(int itemId)
		{
			List<ShopItemData> shopItemDataList = new List<ShopItemData>();

			foreach (ShopItemData data in shopItemList)
			{
				if (data.itemID == itemId)
				{
					shopItemDataList.Add(data);
				}
			}

			return shopItemDataList;
		}

		public ShopItemData GetShopItemData(int productId)
		{
			ShopItemData shopItemData = null;
			if (null != shopItemList)
			{
				// Linear search; the first entry with the product ID wins.
				shopItemData = shopItemList.Find(o=>o.productID == productId);
			}
			return shopItemData;
		}

		public ConsumeItemData GetConsumeItem(int itemId)
		{
			return GetItemData(itemId) as ConsumeItemData;
		}

		public List<CostumeItemData> GetCostumeList()
		{
			List<CostumeItemData> costumes = new List<CostumeItemData>();
			// Filters the merged dictionary by category, so the result holds only costumes that
			// passed Build.
			foreach (var item in items)
			{
				if (item.Value.category == GameItemCategory.COSTUME)
				{
					costumes.Add(item.Value as CostumeItemData);
				}
			}
			return costumes;
		}

		public List<GearItemData> GetGearList()
		{
			List<GearItemData> gears = new List<GearItemData>();
			foreach (var item in items)
			{
				if (item.Value.category == GameItemCategory.GEAR)
				{
					gears.Add(item.Value as GearItemData);
				}
			}

			return gears;
		}

		public GearItemData GetGear(int itemId)
		{
			return GetItemData(itemId) as GearItemData;
		}

		public IList<GameItemData> GetItemDataList()
		{
			List<GameItemData> data = new List<GameItemData>();
			foreach (var gameItemData in items.Values)
			{
				data.Add(gameItemData);
			}		
			return data;
		}

	}
}
