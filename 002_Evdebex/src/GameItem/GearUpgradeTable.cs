/*
 * Serves gear upgrade experience, price and bonus rate. Build indexes the upgrade rows by their
 * string key and the add-rate rows by sub grade. The getters rebuild the key from a target and a
 * material and return 0 when nothing matches.
 */
using System.Collections.Generic;
using Evdebex.Xml;

namespace Evdebex.GameItem
{
	// @note: NOTICE - 요 테이블은 Key값을 'GetKey(Target.Rarity, Target.Level, Material.Rarity, Material.Level)'을 사용되도록 했으니 이대로 놔두고 다른 키 체계가 필요하면 새로 모듈을 생성하시오.
	public class GearUpgradeTable : BaseTable<string, GearUpgradeItemData, GearUpgradeContainer, GearUpgradeTable>
	{
    protected override bool Build(ref string message, GearUpgradeContainer container, bool checkValidity)
    {
			foreach (GearUpgradeItemData data in container.items)
			{
				// A repeated key fails only when checkValidity is set; otherwise a later row
				// replaces the earlier one.
				if (checkValidity && items.ContainsKey(data.key))
				{
					message += string.Format("Build Failed : {0}\n", XmlFileName);
					message += string.Format("  [Cause: Duplicate Key : {0}]\n", data.key);
					return false;
				}

				items[data.key] = data;
			}
			
			addRateData.Clear();
			// Dictionary.Add throws on a repeated sub grade, and Build does not catch it.
			foreach (GearUpgradeAddRateData data in container.addRates)
			{
				addRateData.Add(data.GearSubGrade, data);
			}
			
    	return true;
    }

		public float GetAddRate(PremiumGearType subGrade)
		{
			float addRate = 0f;
			
			GearUpgradeAddRateData addRateData = null;
			this.addRateData.TryGetValue(subGrade, out addRateData);
			if (addRateData != null)
			{
				// AddRate is a percentage, so 15 gives 0.15f; a sub grade with no row gives 0.
				addRate = addRateData.AddRate * 0.01f;
			}

			return addRate;
		}

		public static string GetKey(GearItem target, GearItem material)
    {
      if (target == null || material == null)
        return null;

      return GetKey(target.Rarity, (int)target.level, material.Rarity, (int)material.level);
    }

    public static string GetKey(int targetGrade, int targetLevel, int materialGrade, int materialLevel)
    {
      // Target rarity 3, level 5 and material rarity 2, level 1 give "3|5|2|1", which has to match
      // a Key attribute in the XML.
      return string.Format("{0}|{1}|{2}|{3}", targetGrade, targetLevel, materialGrade, materialLevel);
    }

    public GearUpgradeItemData GetUpgradeData(GearItem target, GearItem material)
    {
      string key = GetKey(target, material);
      // A null target or material yields a null key, and so no data.
      if (key == null)
        return null;

      GearUpgradeItemData result = null;
			items.TryGetValue(key, out result);
      return result;
    }

    public int GetUpgradeExp(GearItem target, GearItem material)
    {
      GearUpgradeItemData data = GetUpgradeData(target, material);
      return data == null ? 0 : data.UpgradeExp;
    }

    public int GetUpgradePrice(GearItem target, GearItem material)
    {
      GearUpgradeItemData data = GetUpgradeData(target, material);
      return data == null ? 0 : data.UpgradePrice;
    }
    
    public override void Release()
    {
			// Only the upgrade rows are cleared here; addRateData is reset at the next Build.
			Items.Clear();
    }
    
    private Dictionary<PremiumGearType, GearUpgradeAddRateData> addRateData = new Dictionary<PremiumGearType, GearUpgradeAddRateData>();
	}
}
