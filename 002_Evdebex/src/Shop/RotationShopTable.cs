/*
 * Groups rotation shop rows by GroupID at build time and uses them for weighted draws. Within a
 * group, only rows whose BuyTier equals the caller's tier take part, and their Rate values act as
 * weights. GettableRate reports one product's share as a percentage, and GetRewardItem picks a
 * product at random by those weights. RotationShopDataGroup is rebuilt on each Build and cleared
 * on Release.
 */
namespace Evdebex.Shop
{
  using System;
  using System.Collections.Generic;
  using Xml;
  using GameItem;

  public class RotationShopTable : BaseTable<int, RotationShopData, RotationShopContainer, RotationShopTable>
  {
    public Dictionary<int, List<RotationShopData>> RotationShopDataGroup
    { get; private set; }

    #region implemented abstract members of BaseTable
    protected override bool Build(ref string message, RotationShopContainer container, bool checkValidity)
    {
      // A fresh dictionary on each build, so rows from an earlier build do not carry over.
      RotationShopDataGroup = new Dictionary<int, List<RotationShopData>>();
      for (int idx = 0; idx < container.groups.Count; idx++)
      {
        var t = container.groups[idx];
        if (RotationShopDataGroup.ContainsKey(t.GroupID) == false)
        {
          RotationShopDataGroup.Add(t.GroupID, new List<RotationShopData>());
        }
        RotationShopDataGroup[t.GroupID].Add(t);
      }
      message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);
      return true;
    }
    #endregion

    /// <summary>
    /// Sums Rate over the group's rows of the given tier, then returns the product's Rate divided
    /// by that sum, times 100. Example: tier rates 10, 30 and 60 give 30 for the product whose rate
    /// is 30. Returns 0 for an unknown group, or when no row of that tier has the product.
    /// </summary>
    public float GettableRate(int group_id, int tier, int itemid)
    {
      if (RotationShopDataGroup.ContainsKey(group_id) == false)
      {
        return 0;
      }
      var data = RotationShopDataGroup[group_id];
      int sum = 0;
      foreach (var t in data)
      {
        if (tier == t.BuyTier)
        {
          sum += t.Rate;
        }
      }
      foreach (var t in data)
      {
        if (tier == t.BuyTier)
        {
          // The cast to float happens before the division, so 30 / 100 yields 0.3 rather than
          // integer 0.
          if (itemid == t.ProductID)
            return (float)t.Rate / sum * 100;
        }
      }
      return 0;
    }

    /// <summary>
    /// Returns 0 for an unknown group; otherwise it draws one row of the given tier, weighted by
    /// Rate, and returns its ProductID.
    /// </summary>
    public int GetRewardItem(int group_id, int tier)
    {
      if (RotationShopDataGroup.ContainsKey(group_id) == false)
      {
        return 0;
      }
      var data = RotationShopDataGroup[group_id];
      List<RandomItemData> items = new List<RandomItemData>();
      foreach (var t in data)
      {
        if (tier == t.BuyTier)
        {
          items.Add(new RandomItemData()
            {
              Probability = (ulong)t.Rate, 
              Item = t
            });
        }
      }
      var item = GameItemRandomChoice.ChoiceOne(items);
      var rotationshopdata = (item.Item as RotationShopData);
      return rotationshopdata.ProductID;
    }

    public override void Release()
    {
      items.Clear();
      // The group dictionary is null until the first Build, hence the check.
      if (null != RotationShopDataGroup)
      {
        RotationShopDataGroup.Clear();
      }
    }
  }
}
