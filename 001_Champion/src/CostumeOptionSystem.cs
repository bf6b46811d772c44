using System.Collections.Generic;
using Evdebex.GameItem;

/// <summary>
/// The options of the costumes a boxer wears (each costume's OptionID lists option elements of a type and a
/// value): the values of one type add up, and read as a rate (a value of 80 is 0.8); an option no costume has
/// reads as the neutral rate 1 (the attack speed is multiplied by it).
/// </summary>
public class CostumeOptionSystem : CharacterComponent
{
    private readonly Dictionary<CostumeItemOption, int> values = new Dictionary<CostumeItemOption, int>();

    public CostumeOptionSystem(Character c) : base(c) { }

    /// <summary>Reads the options of the worn costumes (their inventory items), replacing the ones before.</summary>
    public void BuildItemOptions(List<InventoryItem> costumes)
    {
        values.Clear();
        List<CostumeItemData> items = GameItemManager.GetCostumeItemData(costumes);
        if (items == null) return;
        foreach (CostumeItemData item in items)
        {
            List<CostumeOptionElem> elems = item != null ? CostumeItemTable.Instance.GetCostumeOptionElemList(item.optionID) : null;
            if (elems == null) continue;
            foreach (CostumeOptionElem e in elems)
            {
                int sum;
                values.TryGetValue(e.TypeID, out sum);
                values[e.TypeID] = sum + e.ValueParam;
            }
        }
    }

    public bool IsExist(CostumeItemOption type)
    {
        return values.ContainsKey(type);
    }

    public float GetEquipCostumeOptionValue(CostumeItemOption type)
    {
        int sum;
        return values.TryGetValue(type, out sum) ? sum * 0.01f : 1f;
    }
}
