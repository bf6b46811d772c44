/*
 * On creation, fills every UIGearMaterialItem under the material group. Each one gets the material
 * table row for its own meterialItemID and the matching inventory count. OnClose does nothing.
 */
using Evdebex;
using Evdebex.GameItem;
using TelteRex;
using UnityEngine;

/// <summary>
///장갑 승급 재료인 아이템으로 사용되었을때 보여지는 팝업
/// </summary>
public class UIGearGradeUpMaterialPopup : UIPopupActivity
{
    [SerializeField]
    private GameObject _meterialGroup;

    public override void OnCreate(Intent it)
    {
        if (_meterialGroup != null)
        {
            foreach (UIGearMaterialItem item in _meterialGroup.GetComponentsInChildren<UIGearMaterialItem>())
            {
                GearMaterialData meterialItem =
                    Evdebex.Xml.BaseTable<int, Evdebex.GameItem.GearMaterialData, Evdebex.GameItem.GearMaterialContainer, Evdebex.GameItem.GearMaterialTable>.Items[item.meterialItemID];
                item.Refresh(meterialItem, MaldivesInventory.GetItemCount(item.meterialItemID));
            }
        }
    }

    public override void OnClose()
    {
    }
}
