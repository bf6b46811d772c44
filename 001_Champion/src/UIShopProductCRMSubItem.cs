/*
 * Fills one reward entry with its value label and icon, and sets a rarity label whose string id is
 * built from the first table that knows the reward id: gear, then gear material, then costume. If
 * none of them has the id, the string id stays null before the label is refreshed.
 */
using UnityEngine;
using Champion.UI;
using Evdebex.Xml;
using Evdebex;
using Evdebex.Shop;
using Evdebex.GameItem;
using Evdebex.Rewards;
using DG.Tweening;

public class UIShopProductCRMSubItem : MonoBehaviour
{
    [SerializeField] private UITexture _itemTexture;
    [SerializeField] private UILabelHelper _rarityText;
    [SerializeField] private UILabelHelper _valueText;
    private static string rarityID = "Icon_ NormalizationCRM_Grade_{0}";

    public void SetUI(RewardItem data)
    {
        _valueText.DoRefresh(data.VALUE);
        _itemTexture.SetTexture(data.GetIconName());

        // Cleared first, so a reused entry does not keep the previous reward's rarity and the null
        // checks below can tell whether a table has matched yet.
        _rarityText.StringId = null;

        var gearItem = GearItemTable.Instance.Get(data.ID);
        //기어
        if (gearItem != null)
        {
            // For example, a gear rarity of 3 fills the {0} of rarityID with "3".
            _rarityText.StringId = string.Format(rarityID,gearItem.rarity);
        }

        // The material table is checked only when the gear table did not match.
        if (_rarityText.StringId == null)
        {
            // 재료
            var gearMaterial = GearMaterialTable.Instance.Get(data.ID);

            if (gearMaterial != null)
            {
                _rarityText.StringId = string.Format(rarityID, gearMaterial.RarityValue);
            }
        }

        if (_rarityText.StringId == null)
        {
            //의상
            var costumeItemData = CostumeItemTable.Instance.Get(data.ID);
            if (costumeItemData != null)
            {
                _rarityText.StringId = string.Format(rarityID, costumeItemData.rarity);
            }
        }

        // The label refreshes once, after the lookup chain has picked its string id or left it
        // null.
        _rarityText.DoRefresh();
    }
}
