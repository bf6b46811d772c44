/*
 * Displays one gear material: its icon texture, rarity background, localized type label and owned
 * count.
 */
using UnityEngine;

using Evdebex.Xml;
using Evdebex.StringTable;
using Evdebex.GameItem;
using TelteRex;

public class UIGearMaterialItem : MonoBehaviour
{
    [SerializeField]
    int _materialItemID = 0;
    public int meterialItemID
    {
        get { return _materialItemID; }
    }

    [SerializeField]
    UITexture icon = null;

    [SerializeField]
    UIGearSlotData _uiGearData = null;

    [SerializeField]
    UILabel _count = null;

    public void Refresh(GearMaterialData data, int count)
    {
        // Counts above 999 display as 999+; 999 itself still shows in full.
        _count.text = count > 999 ? "999+" : count.ToString();

        icon.mainTexture = ResourceManager.LoadTexture(data.iconName);

        _uiGearData.background.SetBackground(data.Rarity);
        _uiGearData.typeLabel.text = StringTable.Instance.GetItem(data.MaterialTypeDesc);
    }
}
