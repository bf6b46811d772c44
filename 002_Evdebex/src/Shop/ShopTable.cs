/*
 * Loads the ShopContainer rows into the shared table keyed by productID. The first duplicate ID or
 * failed Add stops the build with a failure message, and rows added before it stay in the table.
 */
namespace Evdebex.Shop
{
  using System;
  using Xml;

  public class ShopTable : BaseTable<int, ShopData, ShopContainer, ShopTable>
  {
    protected override bool Build(ref string message, ShopContainer container, bool checkValidity)
    {
      foreach (var item in container.items)
      {
        // Checked before Add so a duplicate gets its own message instead of the exception text.
        if (ShopTable.items.ContainsKey(item.productID))
        {
          message += string.Format("Build Failed : {0}\n", XmlFileName);
          message += string.Format("  [Cause: Vipiv:{0} is Duplicate!]\n", item.productID);
          return false;
        }

        try
        {
          ShopTable.items.Add(item.productID, item);
        }
        catch (Exception e)
        {
          message += string.Format("Build Failed : {0}\n", XmlFileName);
          message += string.Format("  [Cause: {0}]\n", e);
          return false;
        }
      }
      message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);
      return true;
    }

    public override void Release()
    {
      items.Clear();
    }
  }
}
