/*
 * Groups combine-result gear items by rarity and gear type, and picks result candidates for a
 * target and a material. Build looks up each combine row's item in GameItemTable and appends it,
 * with its probability, brand and main option, to the list under that key. CombineList returns
 * either the target's grade-up item or a filtered list taken from one rarity above. Release
 * empties every list and then the dictionary.
 */
using System;
using System.Collections.Generic;
using Evdebex.Xml;
using System.Linq;

namespace Evdebex.GameItem
{
    public class GearCombineTable : BaseTable<KeyValuePair<byte, GearItemType>, List<RandomItemData>, GearCombineContainer, GearCombineTable>
    {

        protected override bool Build(ref string message, GearCombineContainer container, bool checkValidity)
        {
            try
            {
                if (items == null)
                {
                    items = new Dictionary<KeyValuePair<byte, GearItemType>, List<RandomItemData>>();
                }
                else
                {
                    items.Clear();
                }

                List<RandomItemData> randomData = null;
                foreach (GearCombineData combineItem in container.items)
                {
                    GearItemData targetData = GameItemTable.Instance.GetGear(combineItem.itemID);
                    // The gear type comes from the looked-up item, not from the combine row.
                    KeyValuePair<byte, GearItemType> key = new KeyValuePair<byte, GearItemType>(combineItem.rarity, targetData.gearItemType);
                    
                    randomData = null;
                    if (!items.TryGetValue(key, out randomData))
                    {
                        randomData = new List<RandomItemData>();
                        items.Add(key, randomData);
                    }
                    randomData.Add(new RandomItemData() { Item = combineItem.itemID, Probability = (ulong)combineItem.Proability,Brand = targetData.brandtype, Mainoptiontype = targetData.mainOptionType });                    
                }
                // items.Count counts (rarity, type) groups, not rows.
                message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);
                return true;
            }
            catch (Exception e)
            {
                // Any exception in the loop lands here, and the groups added before it stay in
                // items.
                message += string.Format("Build Failed : {0} \n", XmlFileName);
                return false;
            }
        }

        /// <summary>
        /// 조합결과의 대상이 될 수 있는 아이템 리스트를 반환한다.
        /// </summary>
        /// <param name="targetItem">타겟이 될 아이템.</param>
        /// <param name="materialItem">재료로 들어갈 아이템.</param>        
        public List<RandomItemData> CombineList(GearItemData targetItem, GearItemData materialItem)
        {
            try
            {
                List<RandomItemData> returnList = new List<RandomItemData>();

                // When target and material are the same item, the result is only its grade-up
                // item, with Probability left at its default 0. If the gear table has no entry for
                // it, the normal search runs instead.
                if (targetItem.itemID == materialItem.itemID)
                {
                    GearItemData data = GearItemTable.instance.Get(targetItem.itemID);

                    if (data != null)
                    {
                        returnList.Add(new RandomItemData() { Item = data.GradeUpID});
                        return returnList;
                    }
                }
               
                // A target of rarity 2 searches key (3, its gear type), and the target's and the
                // material's own IDs are removed from the candidates.
                IEnumerable<RandomItemData> enume = Get(new KeyValuePair<byte, GearItemType>((byte)(targetItem.rarity + 1), targetItem.gearItemType)).Where(data => ((int)data.Item != targetItem.itemID) && ((int)data.Item != materialItem.itemID));
                

                // Each filter narrows the list only when both inputs agree: a shared brand keeps
                // only that brand, and a shared main option keeps only that option.
                if (targetItem.brandtype == materialItem.brandtype)
                {
                    enume = enume.Where(subitem => subitem.Brand == targetItem.brandtype);                    
                }

                if (targetItem.mainOptionType == materialItem.mainOptionType)
                {
                    enume = enume.Where(subitem => subitem.Mainoptiontype == targetItem.mainOptionType);
                }

                return enume.ToList();
            }
            catch (Exception e)
            {
                // Any exception here yields null, including one from the lookup or from the
                // deferred filtering that ToList runs.
                return null;
            }
        }

        public override void Release()
        {
            if (items == null)
            {
                return;
            }

            foreach (KeyValuePair<KeyValuePair<byte,GearItemType>, List<RandomItemData>> enumerator in items)
            {
                if (enumerator.Value != null)
                {
                    enumerator.Value.Clear();
                }
            }
            items.Clear();
        }
    } 
}
