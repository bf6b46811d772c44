/*
 * Keeps the signed-in player's item inventory in memory, split into one container per item
 * category and indexed by serial number. Init clears everything, loads the set of gear ids ever
 * purchased, then adds inventory and gear lists through the same Add path used at runtime. Adding
 * or removing an item keeps three structures in step: the category container, an
 * item-id-to-serials table, and a map from grade-up target ids to owned serials. Static helpers
 * answer ownership, count, expiry and purchase questions, and they return null, zero or false when
 * the inventory instance is not available.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Champion.Game;
using Evdebex;
using Evdebex.Experience;
using Evdebex.GameItem;
using Evdebex.GearSet;
using Evdebex.Xml;
using TelteRex.Util;
using UnityEngine;

namespace TelteRex
{
  public class MaldivesInventory : MaldivesBase<MaldivesInventory>
  {
    /// <summary>
    /// Holds the items of one category. The dictionary gives lookup by serial, the list keeps
    /// insertion order for callers, and the set records which serials are time-limited.
    /// </summary>
    public class ItemContainer
    {
      private Dictionary<long, GameItem> itemTable = new Dictionary<long, GameItem>();
      private List<GameItem> itemList = new List<GameItem>();
      private HashSet<long> timeLimits = new HashSet<long>();
      /// <summary>
      /// Returns the container's own list, so callers see later adds and removes, and changes they
      /// make bypass the serial index.
      /// </summary>
      public List<GameItem> items
      {
        get { return itemList; }
      }

      public ItemContainer()
      {
      }

      /// <summary>
      /// Null items and serials already present are ignored, so adding the same item twice leaves a
      /// single entry.
      /// </summary>
      public void Add(GameItem item)
      {
        if (item == null)
          return;
        if (itemTable.ContainsKey(item.sn))
          return;

        itemTable.Add(item.sn, item);
        itemList.Add(item);

        InventoryItem inventoryItem = item as InventoryItem;
        // Only inventory items with an expiry other than DateTime.MaxValue are tracked as
        // time-limited.
        if (inventoryItem != null)
          if (IsTimeLimit(inventoryItem))
            timeLimits.Add(item.sn);
      }

      public void Remove(GameItem item)
      {
        if (item == null)
          return;
        Remove(item.sn);
      }

      /// <summary>
      /// All three structures are cleared for the serial together. An unknown serial is a no-op.
      /// </summary>
      public void Remove(long sn)
      {
        GameItem item = Find(sn);
        if (item == null)
          return;

        itemTable.Remove(sn);
        itemList.Remove(item);
        timeLimits.Remove(sn);
      }

      public GameItem Find(long sn)
      {
        GameItem item = null;
        itemTable.TryGetValue(sn, out item);
        return item;
      }

      public bool Contains(long sn)
      {
        return (Find(sn) != null);
      }
      public void Clear()
      {
        itemTable.Clear();
        itemList.Clear();
        timeLimits.Clear();
      }
      /// <summary>
      /// Appends this container's time-limited items to the caller's list, so one list can be
      /// filled from every category in turn.
      /// </summary>
      public void CompileTimeLimitItems(List<InventoryItem> items)
      {
        foreach (long key in timeLimits)
        {
          InventoryItem item = Find(key) as InventoryItem;
          if (item == null)
            return;
          items.Add(item);
        }
      }
    }

    private bool initialized = false;
    /// <summary>
    /// Containers are created on first request by GetContainer(category) and never removed. Reset
    /// empties them but keeps them.
    /// </summary>
    private Dictionary<GameItemCategory, ItemContainer> _container = new Dictionary<GameItemCategory, ItemContainer>();
    /// <summary>
    /// Maps an item id to the serials owned with that id. Sets emptied by RemoveTable stay in the
    /// map, so lookups must also check Count.
    /// </summary>
    private Dictionary<int, HashSet<long>> _ItemTable = new Dictionary<int, HashSet<long>>();
    /// <summary>
    /// Ids of gear the player has ever acquired. It is seeded from the server's experience records
    /// and grows through SetPurchasedGear.
    /// </summary>
    private HashSet<int> _PurchasedItems = new HashSet<int>();
    private List<int> _newGearItems = new List<int>();
    private List<int> _beforePurchasedItems = new List<int>();

    /// <summary>
    /// Keyed by a gear's GradeUpID, the gear it can be upgraded into, and holding serials of owned
    /// items that upgrade to that id.
    /// </summary>
    private Dictionary<int, HashSet<long>> upgradableItems = new Dictionary<int,HashSet<long>>();

    /// <summary>
    /// Raised once per gear id, the first time an added item's id is not yet in the purchased set.
    /// </summary>
    public event Action<int> AcquiredForTheFirstTime;

    /// <summary>
    /// Compares b to a, so sorting puts the latest expiry first. An item expiring next week comes
    /// before one expiring tomorrow.
    /// </summary>
    public static int CompareTimeLimitItemFunc(InventoryItem a, InventoryItem b)
    {
      return b.ExpireDateTime.CompareTo(a.ExpireDateTime);
    }

    /// <summary>
    /// Returns null when the id has no item data. Otherwise it resolves the category and never
    /// returns null.
    /// </summary>
    protected ItemContainer GetContainer(int itemID)
    {
      GameItemData item = GameItemTable.Instance.GetItemData(itemID);
      if (item == null)
        return null;

      return GetContainer(item.category);
    }
    protected ItemContainer GetContainer(GameItemCategory category)
    {
      ItemContainer value = null;
      _container.TryGetValue(category, out value);
      if (value == null)
      {
        value = new ItemContainer();
        _container.Add(category, value);
      }
      return value;
    }

    /// <summary>
    /// The order matters. The purchased set is filled before items are added, so ids already
    /// purchased do not raise AcquiredForTheFirstTime or enter the new-gear list. `initialized` is
    /// set only after loading, so loaded items are not flagged as new.
    /// </summary>
    public override void Init(Intent it)
    {
      Reset();

      List<InventoryItem> items = it["USER_INVENTORY"] as List<InventoryItem>;
      List<GearItem> gear = it["GEAR_LIST"] as List<GearItem>;
      List<ExperienceData> purchasedGears = it["PURCHASED_GEARS"] as List<ExperienceData>;
      Init(purchasedGears);
      Add(items);
      Add(gear);

      base.Init(it);
      initialized = true;

      RefreshEquipBrandItems(it["EQUIPPED_GEAR_SLOT"] as List<GearSlotItem>);
    }
    /// <summary>
    /// Keeps only GEAR-type experience records, using their subtype as the gear id.
    /// </summary>
    private void Init(List<ExperienceData> experienceList)
    {
      var result = from p in experienceList
                   where p.ExperienceType == eExperience.GEAR
                   select p.ExperienceSubType;
      _PurchasedItems = new HashSet<int>(result);
    }

    private void Reset()
    {
      _ItemTable.Clear();
      foreach (var item in _container)
      {
        item.Value.Clear();
      }

      _PurchasedItems.Clear();
      initialized = false;
    }

    /// <summary>
    /// Brand levels are first reset to zero on every glove, so repeated calls do not accumulate.
    /// Then each glove in an equipped slot whose brand matches the currently equipped brand
    /// receives the current brand level.
    /// </summary>
    public void RefreshEquipBrandItems(List<GearSlotItem> gloveSlotList)
    {
      GearBrandType brand = VipManager.instance.GetCurEquipBrandType();
      byte curEquipBrandLevel = (byte)VipManager.instance.GetCurEquipBrandLevel();
      ItemContainer container = MaldivesInventory.Instance.GetContainer(GameItemCategory.GLOVE);
      if (container != null)
      {
        for (int i = 0; i < container.items.Count; i++)
        {
          ((GearItem)container.items[i]).BrandLevel = 0;
        }

        for (int i = 0; i < gloveSlotList.Count; i++)
        {
          GearItem item = (GearItem)container.Find(gloveSlotList[i].GloveSn);
          if (item != null && brand == ((GearItemData)item.itemData).brandtype)
          {
            item.BrandLevel += curEquipBrandLevel;
          }
        }
      }
    }

    /// <summary>
    /// A repeated id returns before the event fires, so each id is announced and listed as new at
    /// most once.
    /// </summary>
    private void SetPurchasedGear(int itemID)
    {
      if (_PurchasedItems.Contains(itemID))
      {
        return;
      }
      _PurchasedItems.Add(itemID);

      if (AcquiredForTheFirstTime != null)
      {
        AcquiredForTheFirstTime(itemID);
      }
      _newGearItems.Add(itemID);
    }

    /// <summary>
    /// Snapshots the current purchased ids as the baseline for later comparison, then empties the
    /// new-gear list.
    /// </summary>
    public void ClearNewGearItems()
    {
      _newGearItems.Clear();

      _beforePurchasedItems.Clear();
      _beforePurchasedItems.AddRange(_PurchasedItems);
    }

    /// <summary>
    /// Returns the live list, not a copy.
    /// </summary>
    public List<int> GetNewGearItems()
    {
      return _newGearItems;
    }

    public List<int> GetBeforePurchasedItems()
    {
      return _beforePurchasedItems;
    }

    /// <summary>
    /// The local removal happens only when the server reports success. The caller's callback runs
    /// either way, after the removal.
    /// </summary>
    public void DeleteExpiredItems(OnActionResult result, InventoryItem gameItem)
    {
      GameItemService.RequestDeleteExpiredItem((delete_result) =>
      {
        if (delete_result.isSuccess)
        {
          Remove(gameItem);
        }

        if (result != null)
        {
          result.Invoke(delete_result);
        }
      }, gameItem);
    }

    public void Add(List<GearItem> items)
    {
      if (items == null || items.Count == 0)
      {
        return;
      }
      for (int i = 0; i < items.Count; i++)
      {
        Add(items[i]);
      }
    }
    public void Add(List<InventoryItem> items)
    {
      if (items == null || items.Count == 0)
      {
        return;
      }
      for (int i = 0; i < items.Count; i++)
      {
        Add(items[i]);
      }
    }
    /// <summary>
    /// The new-item notification is skipped during Init, because `initialized` is still false while
    /// the initial lists are loaded.
    /// </summary>
    public void Add(GameItem item)
    {
      _Add(item);

      if (initialized)
        NotificationExtension.SetNewItem(item);
    }

    /// <summary>
    /// Returns false for null, for an id with no item data, or for a zero count. A CONSUME item
    /// with ItemValue 0 is therefore never stored. On success the container, id table, purchased
    /// set and upgrade map are updated in that order.
    /// </summary>
    protected bool _Add(GameItem item)
    {
      if (item == null)
        return false;

      ItemContainer container = GetContainer(item.id);
      if (container == null)
        return false;
      if (GetItemCount(item) == 0)
        return false;

      container.Add(item);
      AddTable(item.id, item.sn);
      SetPurchasedGear(item.id);

      AddUpgradable(item);

      return true;

    }

    /// <summary>
    /// Only items whose data is GearItemData and whose GradeUpID exists in the gear table are
    /// recorded.
    /// </summary>
    private void AddUpgradable(GameItem item)
    {
      if (item == null)
        return;

      GearItemData data = item.GetItemData<GearItemData>();
      if (data == null)
        return;

      bool upgradable = GearItemTable.Instance.Exists(data.GradeUpID);
      if (upgradable == false)
        return;

      HashSet<long> container = null;
      if (upgradableItems.TryGetValue(data.GradeUpID, out container) == false)
      {
        container = new HashSet<long>();
        upgradableItems.Add(data.GradeUpID, container);
      }

      if (container.Contains(item.sn) == false)
      {
        container.Add(item.sn);
      }
    }

    /// <summary>
    /// Looks up by the same GradeUpID key used when adding. It does nothing if no set exists for
    /// it.
    /// </summary>
    private void RemoveUpgradable(GameItem item)
    {
      if (item == null)
        return;

      GearItemData data = item.GetItemData<GearItemData>();
      if (data == null)
        return;

      HashSet<long> container = GetUpgradable(data.GradeUpID);
      if (container != null)
      {
        container.Remove(item.sn);
      }
    }

    /// <summary>
    /// True when the player owns at least one item that upgrades into the given gear id.
    /// </summary>
    public bool IsExistUpgradable(int gearItemId)
    {
      HashSet<long> container = GetUpgradable(gearItemId);
      return container != null && container.Count > 0;
    }

    private HashSet<long> GetUpgradable(int gearItemId)
    {
      HashSet<long> container = null;
      upgradableItems.TryGetValue(gearItemId, out container);
      return container;
    }

    /// <summary>
    /// Returns null when nothing was ever registered for the id, and an empty list when the
    /// registered serials are no longer found in the GLOVE container.
    /// </summary>
    public List<GearItem> GetUpgradableItems(int gearItemId)
    {
      List<GearItem> returnValue = null;

      HashSet<long> container = null;
      upgradableItems.TryGetValue(gearItemId, out container);
      if (container != null)
      {
        returnValue = new List<GearItem>();
        foreach (long sn in container)
        {
          GearItem item = GetItem(GameItemCategory.GLOVE, sn) as GearItem;
          if (item == null)
            continue;

          returnValue.Add(item);

        }
      }

      return returnValue;
    }

    /// <summary>
    /// Returns every GEAR-category item with the given id, in container order, and an empty list
    /// when there are none.
    /// </summary>
    public List<GearItem> GetOwnedGears(int gearItemId)
    {
      List<GearItem> returnValue = null;

      ItemContainer container = MaldivesInventory.Instance.GetContainer(GameItemCategory.GEAR);
      if (container != null)
      {
        returnValue = new List<GearItem>();
        for (int i = 0; i < container.items.Count; i++)
        {
          GearItem item = container.items[i] as GearItem;
          if (item == null || item.id != gearItemId)
            continue;

          returnValue.Add(item);
        }
      }

      return returnValue;
    }

    /// <summary>
    /// For COSTUME and COIN ids, an item already owned with the same id is removed first. Removal
    /// drops its serial from the container, so a new item with that same serial falls through to
    /// Add rather than merging. For other categories, an item whose serial already exists is
    /// updated in place: its value is summed and its dates are replaced. For example, 3 held plus 2
    /// received gives 5.
    /// </summary>
    public void IncreaseInventoryItem(InventoryItem newItem)
    {
      //기존에 유저가 동일한 의상 혹은 동일한 동전을 보유중이었으면 기존 아이템을 삭제해주어야 한다.
      GameItemData ProductItemData = GameItemTable.Instance.GetItemData(newItem.id);
      if (ProductItemData != null && ProductItemData.category == GameItemCategory.COSTUME)
      {
        GameItem UserInventoryItem = Find(newItem.id);
        if (UserInventoryItem != null)
        {
          Remove(UserInventoryItem);
        }
        else
          NotificationExtension.SetNewCostume(new List<CostumeItemData>() { ProductItemData as CostumeItemData });
      }
      if (ProductItemData != null && ProductItemData.category == GameItemCategory.COIN)
      {
        GameItem UserInventoryItem = Find(newItem.id);
        if (UserInventoryItem != null)
        {
          Remove(UserInventoryItem);
        }
      }

      ItemContainer container = GetContainer(newItem.id);
      if (container == null)
        return;
      InventoryItem findInventoryItem = container.Find(newItem.sn) as InventoryItem;
      if (findInventoryItem == null)
      {
        Add(newItem);
      }
      else
      {
        findInventoryItem.ItemValue += newItem.ItemValue;
        findInventoryItem.PurchasedDateTime = newItem.PurchasedDateTime;
        findInventoryItem.ExpireDateTime = newItem.ExpireDateTime;
      }
    }
    /// <summary>
    /// Duplicate serials for an id are ignored, so the set holds each serial once.
    /// </summary>
    protected void AddTable(int itemID, long sn)
    {
      HashSet<long> value = null;
      _ItemTable.TryGetValue(itemID, out value);
      if (value == null)
      {
        value = new HashSet<long>();
        _ItemTable.Add(itemID, value);
      }
      if (value.Contains(sn))
      {
        return;
      }
      value.Add(sn);
    }
    protected void RemoveTable(int itemID, long sn)
    {
      HashSet<long> value = null;
      _ItemTable.TryGetValue(itemID, out value);
      if (value == null)
      {
        return;
      }
      if (value.Contains(sn) == false)
      {
        return;
      }
      value.Remove(sn);
    }

    /// <summary>
    /// Resolves the item by category and serial, then follows the same removal path as passing the
    /// item itself.
    /// </summary>
    public void Remove(GameItemCategory category, long sn)
    {
      GameItem item = _GetItem(category, sn);
      Remove(item);
    }

    /// <summary>
    /// Returns early when the serial is not in the item's category container, so the id table and
    /// upgrade map are touched only for stored items.
    /// </summary>
    public void Remove(GameItem item)
    {
      if (item == null)
        return;

      ItemContainer container = GetContainer(item.id);
      if (container == null)
        return;
      if (container.Contains(item.sn) == false)
      {
        return;
      }
      container.Remove(item);
      RemoveTable(item.id, item.sn);
      RemoveUpgradable(item);
    }

    /// <summary>
    /// Removes and re-adds the item so all indexes reflect its current data, without raising a
    /// new-item notification. If its count is now zero, _Add rejects it and it stays removed.
    /// </summary>
    public void Refresh(GameItem item)
    {
      if (item == null)
        return;

      Remove(item);
      _Add(item);
    }

    /// <summary>
    /// Overwrites the stored value of the first EXP item with the given id. It does not add to the
    /// value.
    /// </summary>
    public void RefreshMaterialCount(int materialID, int count)
    {
      ItemContainer container = GetContainer(GameItemCategory.EXP);
      if (container == null)
        return;

      for (int i = 0; i < container.items.Count; i++)
      {
        InventoryItem material = container.items[i] as InventoryItem;
        if (material.id == materialID)
        {
          material.ItemValue = count;
          break;
        }
      }
    }

    /// <summary>
    /// For CONSUME and EXP ids, the result is the sum of ItemValue across all stacks with that id.
    /// Stacks of 3 and 5 give 8. For other categories it is the number of owned serials. It returns
    /// 0 when the inventory is unavailable.
    /// </summary>
    public static int GetItemCount(int itemID)
    {
      int value = 0;
      if (MaldivesInventory.Available)
      {
        GameItemData gameItemData = GameItemTable.Instance.GetItemData(itemID);
        if (gameItemData != null)
        {
          if (gameItemData.category == GameItemCategory.CONSUME || gameItemData.category == GameItemCategory.EXP)
          {
            ItemContainer container = MaldivesInventory.Instance.GetContainer(gameItemData.category);
            if (container != null)
            {
              for (int i = 0; i < container.items.Count; i++)
              {
                InventoryItem item = container.items[i] as InventoryItem;
                if (item == null || item.id != itemID)
                  continue;

                value += item.ItemValue;
              }
            }
            return value;
          }
        }

        HashSet<long> datas = MaldivesInventory.Instance.GetTable(itemID);
        if (datas != null)
        {
          value = datas.Count;
        }
      }
      return value;
    }

    public static int GetItemCount(GameItemCategory category)
    {
      ItemContainer container = MaldivesInventory.Instance.GetContainer(category);
      return (container != null ? container.items.Count : 0);
    }

    /// <summary>
    /// Sums the stack value of each CONSUME item whose consume table entry has the requested type.
    /// </summary>
    public static int GetItemCount(ConsumeType type)
    {
      int totalCount = 0;
      List<GameItem> consumeItems = GetItems(GameItemCategory.CONSUME);
      if (consumeItems != null)
      {
        for (int i = 0; i < consumeItems.Count; i++)
        {
          GameItem item = consumeItems[i];
          ConsumeItemData table = ConsumeItemTable.Instance.Get(item.id);
          if (table == null || table.consumeType != type)
            continue;

          totalCount += GetItemCount(item);
        }
      }
      return totalCount;
    }

    /// <summary>
    /// Every item counts as 1, except inventory items in the CONSUME category, which count as their
    /// ItemValue.
    /// </summary>
    public static int GetItemCount(GameItem item)
    {
      int value = 1;
      if (item == null)
      {
        return 0;
      }
      InventoryItem inventoryItem = item as InventoryItem;
      if (inventoryItem != null)
      {
        GameItemData gameItemData = GameItemTable.Instance.GetItemData(item.id);
        if (gameItemData != null && gameItemData.category == GameItemCategory.CONSUME)
        {
          value = inventoryItem.ItemValue;
        }
      }
      return value;
    }

    private HashSet<long> GetTable(int itemID)
    {
      HashSet<long> list = null;
      if (_ItemTable != null)
      {
        _ItemTable.TryGetValue(itemID, out list);
      }
      return list;
    }

    /// <summary>
    /// Returns any one owned item with the id, in hash-set order, so which serial is returned is
    /// not fixed when several are owned.
    /// </summary>
    public static GameItem Find(int itemID)
    {
      if (MaldivesInventory.Available == false)
        return null;

      HashSet<long> table = MaldivesInventory.Instance.GetTable(itemID);
      if (table == null || table.Count == 0)
        return null;

      ItemContainer container = MaldivesInventory.Instance.GetContainer(itemID);

      foreach (long sn in table)
      {
        GameItem item = container.Find(sn);
        if (item != null)
          return item;
      }

      return null;
    }

    public static List<GameItem> FindAll(int itemID)
    {
      if (MaldivesInventory.Available == false)
        return null;

      HashSet<long> table = MaldivesInventory.Instance.GetTable(itemID);
      if (table == null || table.Count == 0)
        return null;
      ItemContainer container = MaldivesInventory.Instance.GetContainer(itemID);
      List<GameItem> resultItemList = new List<GameItem>();
      foreach (long sn in table)
      {
        GameItem item = container.Find(sn);
        if (item != null)
          resultItemList.Add(item);
      }

      return resultItemList;
    }

    /// <summary>
    /// Returns null when the inventory is unavailable or holds no consumables, and an empty list
    /// when none match the type.
    /// </summary>
    public static List<GameItem> FindAll(ConsumeType consumeType)
    {
      if (MaldivesInventory.Available == false)
        return null;

      List<GameItem> consumeItems = GetItems(GameItemCategory.CONSUME);
      if (consumeItems == null || consumeItems.Count == 0)
        return null;

      List<GameItem> resultItemList = new List<GameItem>();
      for(int i = 0; i < consumeItems.Count; i ++)
      {
        GameItem item = consumeItems[i];
        ConsumeItemData table = ConsumeItemTable.Instance.Get(item.id);
        if (table == null || table.consumeType != consumeType)
          continue;

        resultItemList.Add(item);
      }
      
      return resultItemList;
    }

    public static GameItem GetItem(GameItemCategory category, long sn)
    {
      if (MaldivesInventory.Available == false)
        return null;

      return MaldivesInventory.Instance._GetItem(category, sn);
    }
    /// <summary>
    /// Hands out the container's live list, as ItemContainer.items does.
    /// </summary>
    public static List<GameItem> GetItems(GameItemCategory category)
    {
      if (MaldivesInventory.Available == false)
        return null;

      ItemContainer container = MaldivesInventory.Instance.GetContainer(category);
      return (container != null ? container.items : null);
    }
    protected GameItem _GetItem(GameItemCategory category, long sn)
    {
      ItemContainer container = GetContainer(category);
      if (container == null)
      {
        return null;
      }
      return container.Find(sn);
    }

    /// <summary>
    /// True only when an item with this serial is currently stored under the category of the item's
    /// id.
    /// </summary>
    public static bool IsValid(GameItem item)
    {
      if (item == null)
      {
        return false;
      }
      GameItemData itemdata = GameItemTable.Instance.GetItemData(item.id);
      if (itemdata == null)
        return false;

      return (MaldivesInventory.GetItem(itemdata.category, item.sn) != null);
    }

    /// <summary>
    /// Null counts as not expired. The expiry is compared against the current UTC time.
    /// </summary>
    public static bool IsExpired(InventoryItem item)
    {
      if (item == null)
        return false;

      return (item.ExpireDateTime < CommonUtil.UTCNow);
    }
    /// <summary>
    /// The result is clamped at zero. An item that expired five minutes ago yields TimeSpan.Zero,
    /// and a null item also yields zero.
    /// </summary>
    public static TimeSpan GetRemainTime(InventoryItem item)
    {
      TimeSpan remain_time = TimeSpan.Zero;
      if (item != null)
      {
        remain_time = item.ExpireDateTime - CommonUtil.UTCNow;
        if (remain_time < TimeSpan.Zero)
        {
          remain_time = TimeSpan.Zero;
        }
      }

      return remain_time;
    }

    /// <summary>
    /// DateTime.MaxValue marks an item with no expiry.
    /// </summary>
    public static bool IsTimeLimit(InventoryItem item)
    {
      return (item as InventoryItem) != null && (item.ExpireDateTime != DateTime.MaxValue);
    }

    public static bool IsPurchasedItem(int itemID)
    {
      if(MaldivesInventory.Available == false || MaldivesInventory.Instance._PurchasedItems == null)
      {
        return false;
      }

      return MaldivesInventory.Instance._PurchasedItems.Contains(itemID);
    }

    public static bool IsOwnItem(int itemID)
    {
      return GetItemCount(itemID) > 0;
    }
    /// <summary>
    /// True when no id in the list has a count of zero or less. An empty list gives true.
    /// </summary>
    public static bool IsOwnItem(List<int> itemID)
    {
      return itemID.Any(t => GetItemCount(t) <= 0) == false;
    }

    /// <summary>
    /// Returns a copy of the purchased ids, so callers cannot change the stored set.
    /// </summary>
    public static List<int> GetPurchasedGloves()
    {
      List<int> list = null;
      if (MaldivesInventory.Available && MaldivesInventory.Instance._PurchasedItems != null)
      {
        list = new List<int>(MaldivesInventory.Instance._PurchasedItems);
      }
      return list;
    }

    /// <summary>
    /// Ids without gear data are skipped. Each purchased gear of the given rarity adds one.
    /// </summary>
    public int GetPurchasedGloveCount(int rarity)
    {
      int returnValue = 0;

      foreach (int id in _PurchasedItems)
      {
        GearItemData data = GameItemTable.Instance.GetGear(id);

        if (data != null)
        {
          if(data.rarity == rarity)
            returnValue++;
        }
      }

      return returnValue;
    }

    /// <summary>
    /// Collects time-limited items from every category container, then sorts them latest expiry
    /// first.
    /// </summary>
    public static List<InventoryItem> GetTimeLimitItems()
    {
      if (MaldivesInventory.Available == false)
        return null;

      List<InventoryItem> items = new List<InventoryItem>();
      var enumerator = MaldivesInventory.Instance._container.GetEnumerator();
      while(enumerator.MoveNext())
      {
        var container = enumerator.Current.Value;
        container.CompileTimeLimitItems(items);
      }
      items.Sort(CompareTimeLimitItemFunc);

      return items;
    }

    public static GearItemData GetOmegaLaboratoryTargetGear(int setID, TargetCategory category)
    {
      if (MaldivesInventory.Available == false)
        return null;

      if (MaldivesInventory.Instance._PurchasedItems == null)
        return null;

      return OmegaLaboratoryTable.Instance.GetTargetGear(MaldivesInventory.Instance._PurchasedItems, setID, category);
    }

    /// <summary>
    /// Builds placeholder GearItems that carry only each purchased id. It is true when the gear set
    /// table finds a set for that collection.
    /// </summary>
    public static bool CanOmegaEffect()
    {
      if (MaldivesInventory.Available == false)
        return false;

      if (MaldivesInventory.Instance._PurchasedItems == null)
        return false;

      List<GearItem> items = new List<GearItem>();
      foreach (int id in MaldivesInventory.Instance._PurchasedItems)
      {
        items.Add(new GearItem()
        {
          id = id,
        });
      }
      return GearSetTable.Instance.GetGearSet(items) != null;
    }
  }
}
