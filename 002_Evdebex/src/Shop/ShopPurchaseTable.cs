/*
 * Singleton that merges the loaded XML product tables into one lookup by product ID and one list
 * per ShopCategory. Build must run after all the source tables are loaded. It copies their values
 * into lists, sorts four of the lists by orderNo, then registers each category in turn, overlaying
 * price and config fields from the ShopTable row with the same productID. GetPurchaseData and
 * GetCashListLowOrderNumber read this state, and Release empties it.
 */
namespace Evdebex.Shop
{
  using System.Collections.Generic;
  using Xml;

  public sealed class ShopPurchaseTable
  {
    private static readonly ShopPurchaseTable _instance = new ShopPurchaseTable();

    public static ShopPurchaseTable Instance { get { return _instance; } }

    /// <summary>
    /// Each value is the new list made by ConvertAll, not the typed list field, though both hold
    /// the same product objects.
    /// </summary>
    public Dictionary<ShopCategory, List<ShopBaseData>> shopTableData { get; private set; }
    public List<ShopOrderData> orderList { get; private set; }
    public List<RotationProductData> rotationList { get; private set; }
    public List<BoxProductData> boxList { get; private set; }
    public List<OtherProductData> otherList { get; private set; }
    public List<NonShopProductData> nonShopList { get; private set; }
    public List<GoldProductData> goldList { get; private set; }
    public List<CashProductData> cashList { get; private set; }
    public List<CRMProductData> crmList { get; private set; }
    public List<SubScriptionProductData> subscriptionList { get; private set; }
    public List<CostumeBoxProductData> costumeBoxList { get; private set; }
    public List<StaffProductData> staffList { get; private set; }
    public List<ShopData> shopPurchaseList { get; private set; }

    /// <summary>
    /// Maps product ID to product across all categories, so two products with the same ID fail even
    /// when they are in different categories.
    /// </summary>
    protected Dictionary<int, ShopBaseData> shopitems;

    private ShopPurchaseTable()
    {
    }

    public bool Build(ref string message)
    {
      bool success = true;

      // The lists hold the same objects as the tables' Items, so the field overlay in the category
      // Build also changes the objects seen through the source tables.
      orderList = new List<ShopOrderData>(ShopOrderTable.Items.Values);
      rotationList = new List<RotationProductData>(RotationProductTable.Items.Values);
      boxList = new List<BoxProductData>(BoxProductTable.Items.Values);
      otherList = new List<OtherProductData>(OtherProductTable.Items.Values);
      goldList = new List<GoldProductData>(GoldProductTable.Items.Values);
      cashList = new List<CashProductData>(CashProductTable.Items.Values);
      crmList = new List<CRMProductData>(CRMProductTable.Items.Values);
      nonShopList = new List<NonShopProductData>(NonShopProductTable.Items.Values);
      subscriptionList = new List<SubScriptionProductData>(SubScriptionProductTable.Items.Values);
      costumeBoxList = new List<CostumeBoxProductData>(CostumeBoxProductTable.Items.Values);
      staffList = new List<StaffProductData>(StaffProductTable.Items.Values);

      // Must be filled before the category Build calls, because they search it for overlay rows.
      shopPurchaseList = new List<ShopData>(ShopTable.Items.Values);

      // Both dictionaries are created anew on each call, so a rebuild does not see IDs from an
      // earlier run.
      shopitems = new Dictionary<int, ShopBaseData>();

      shopTableData = new Dictionary<ShopCategory, List<ShopBaseData>>();

      // Sorting first fixes the order of the lists that shopTableData stores for those four
      // categories, because ConvertAll keeps element order.
      SortShopData();

      // ConvertAll upcasts each list to List<ShopBaseData>. The non-short-circuit &= still runs
      // every later category after one fails, and the result is false if any category failed.
      // orderList and shopPurchaseList are not registered as categories.
      success &= Build(ref message, rotationList.ConvertAll(new System.Converter<RotationProductData, ShopBaseData>((RotationProductData rotation) => { return rotation; })) , ShopCategory.ROTATION);
      success &= Build(ref message, boxList.ConvertAll(new System.Converter<BoxProductData, ShopBaseData>((BoxProductData box) => { return box; })), ShopCategory.BOX);
      success &= Build(ref message, otherList.ConvertAll(new System.Converter<OtherProductData, ShopBaseData>((OtherProductData other) => { return other; })), ShopCategory.OTHER);
      success &= Build(ref message, nonShopList.ConvertAll(new System.Converter<NonShopProductData, ShopBaseData>((NonShopProductData nonshop) => { return nonshop; })), ShopCategory.NONSHOP);
      success &= Build(ref message, goldList.ConvertAll(new System.Converter<GoldProductData, ShopBaseData>((GoldProductData gold) => { return gold; })), ShopCategory.GOLD);
      success &= Build(ref message, cashList.ConvertAll(new System.Converter<CashProductData, ShopBaseData>((CashProductData cash) => { return cash; })), ShopCategory.CASH);
      success &= Build(ref message, crmList.ConvertAll(new System.Converter<CRMProductData, ShopBaseData>((CRMProductData crm) => { return crm; })), ShopCategory.CRM);
      success &= Build(ref message, subscriptionList.ConvertAll(new System.Converter<SubScriptionProductData, ShopBaseData>((SubScriptionProductData subscription) => { return subscription; })), ShopCategory.SUBSCRIPTION);
      success &= Build(ref message, costumeBoxList.ConvertAll(new System.Converter<CostumeBoxProductData, ShopBaseData>((CostumeBoxProductData costumeBox) => { return costumeBox; })), ShopCategory.COSTUMEBOX);
      success &= Build(ref message, staffList.ConvertAll(new System.Converter<StaffProductData, ShopBaseData>((StaffProductData staff) => { return staff; })), ShopCategory.STAFF);

      return success;
    }

    /// <summary>
    /// Adds each item under its productID and overlays five fields from the matching ShopData row;
    /// products with no row keep their XML values. A duplicate returns false at once: items before
    /// it stay in shopitems, but the category never reaches shopTableData. Example: if a box and a
    /// gold product both use ID 500, BOX registers first and the GOLD build fails, leaving GOLD
    /// with no entry.
    /// </summary>
    protected bool Build(ref string message, List<ShopBaseData> list, ShopCategory type)
    {
      foreach (var item in list)
      {
        if (shopitems.ContainsKey(item.productID))
        {
          message += string.Format("Build Failed : GameItemTable\n");
          message += string.Format("  [Cause: itemID:{0} is Duplicate!]\n", item.productID);
          return false;
        }

        // Linear search for each product, so the cost grows with the number of products times the
        // number of shop rows.
        ShopData shopData = shopPurchaseList.Find(delegate (ShopData product)
        {
          return product.productID == item.productID;
        });
        
        if (shopData != null)
        {
          item.itemDesc = shopData.itemDesc;
          item.used = shopData.used;
          item.priceType = shopData.priceType;
          item.priceAmount = shopData.priceAmount;
          item.priceItemId = shopData.priceItemId;
        }

        shopitems.Add(item.productID, item);
      }

      shopTableData.Add(type, list);
      message += string.Format("Build Success : GameItemTable, {0} items\n", list.Count);
      return true;
    }

    /// <summary>
    /// Empties every list and both dictionaries but keeps them allocated, so GetPurchaseData
    /// returns null for every ID until Build runs again. The null checks let it run before the
    /// first Build.
    /// </summary>
    public void Release()
    {
      if (shopitems != null && shopitems.Count > 0)
      {
        shopitems.Clear();
      }
      if (rotationList != null && rotationList.Count > 0)
      {
        rotationList.Clear();
      }
      if (boxList != null && boxList.Count > 0)
      {
        boxList.Clear();
      }
      if (otherList != null && otherList.Count > 0)
      {
        otherList.Clear();
      }
      if (nonShopList != null && nonShopList.Count > 0)
      {
        nonShopList.Clear();
      }
      if (goldList != null && goldList.Count > 0)
      {
        goldList.Clear();
      }
      if (shopTableData != null && shopTableData.Count > 0)
      {
        shopTableData.Clear();
      }
      if (cashList != null && cashList.Count > 0)
      {
        cashList.Clear();
      }
      if (crmList != null && crmList.Count > 0)
      {
        crmList.Clear();
      }
      if (subscriptionList != null && subscriptionList.Count > 0)
      {
        subscriptionList.Clear();
      }
      if (orderList != null && orderList.Count > 0)
      {
        orderList.Clear();
      }
      if (shopPurchaseList != null && shopPurchaseList.Count > 0)
      {
        shopPurchaseList.Clear();
      }
      if (costumeBoxList != null && costumeBoxList.Count > 0)
      {
        costumeBoxList.Clear();
      }
      if (staffList != null && staffList.Count > 0)
      {
        staffList.Clear();
      }
    }

    /// <summary>
    /// Sorts ascending by orderNo. List.Sort is unstable, so products with equal orderNo may come
    /// out in any order; the other lists keep the order taken from their tables.
    /// </summary>
    private void SortShopData()
    {
      boxList.Sort(delegate(BoxProductData o1, BoxProductData o2) { return o1.orderNo.CompareTo(o2.orderNo); });
      otherList.Sort(delegate(OtherProductData o1, OtherProductData o2) { return o1.orderNo.CompareTo(o2.orderNo); });
      goldList.Sort(delegate(GoldProductData o1, GoldProductData o2) { return o1.orderNo.CompareTo(o2.orderNo); });
      costumeBoxList.Sort(delegate(CostumeBoxProductData o1, CostumeBoxProductData o2) { return o1.orderNo.CompareTo(o2.orderNo); });
    }

    /// <summary>
    /// Returns null before Build, after Release, or when no registered category has the ID.
    /// </summary>
    public ShopBaseData GetPurchaseData(int productId)
    {
      ShopBaseData data = null;
      if (shopitems != null)
      {
        shopitems.TryGetValue(productId, out data);
      }
      return data;
    }

    /// <summary>
    /// Returns the smallest orderNo in cashList, or 9999999 when the list is null or empty.
    /// Example: orderNo values 5, 2 and 8 give 2.
    /// </summary>
    public int GetCashListLowOrderNumber()
    {
      int lowOrderNumber = 9999999;
        
      if (cashList != null)
      {
        for (int i = 0; i < cashList.Count; i++)
        {
          if (lowOrderNumber > cashList[i].orderNo)
          {
            lowOrderNumber = cashList[i].orderNo;
          }
        }
      }
      return lowOrderNumber;
    }
  }
}
