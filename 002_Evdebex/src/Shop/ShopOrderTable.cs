/*
 * Loads the ShopOrderContainer rows into the shared table, keyed by their position in the file, so
 * the rows need no unique ID of their own.
 */
namespace Evdebex.Shop
{
  using System;
  using Xml;

  public class ShopOrderTable : BaseTable<int, ShopOrderData, ShopOrderContainer, ShopOrderTable>
  {
    protected override bool Build(ref string message, ShopOrderContainer container, bool checkValidity)
    {
      // Keys are 1-based positions, so the third Data element is stored under 3.
      int index = 1;
      foreach (var item in container.items)
      {
        try
        {
          ShopOrderTable.items.Add(index, item);
          index++;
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
