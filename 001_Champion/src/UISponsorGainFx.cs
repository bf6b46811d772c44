/*
 * Shows a toast particle effect for gaining sponsored gear and sets its icon from the gear's
 * brand. Show hides the object for an item that is missing or not PROM_GEAR; otherwise it
 * activates the object and picks a sprite by brand.
 */
using UnityEngine;

using Evdebex.SystemMessage;
using Evdebex.GameItem;

/**
 * @Desc    스폰서 획득 안내 팝업 연출용 파티클
 */
public class UISponsorGainFx : MonoBehaviour
{
    private const string JAB_BRAND_SPRITE_NAME = "toast_vip_stingbee";
    private const string HOOK_BRAND_SPRITE_NAME = "toast_vip_widestep";
    private const string UPPERCUT_BRAND_SPRITE_NAME = "toast_vip_sharkjaw";
    private const string MEGAPUNCH_BRAND_SPRITE_NAME = "toast_vip_megapunch";

    [SerializeField] private UISprite sponsorIcon;

    public void Show(GearItemData gearItemData)
    {
        if (null == gearItemData || gearItemData.premiumGear != PremiumGearType.PROM_GEAR)
        {
            Hide();
            return;
        }

        gameObject.SetActive(true);

        // The sprite is set again on every Show, so a reused effect reflects the latest item's
        // brand.
        sponsorIcon.spriteName = GetSpriteName(gearItemData.brandtype);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Maps each of the four known brands to its sprite constant; any other brand yields
    /// string.Empty as the sprite name.
    /// </summary>
    private string GetSpriteName(GearBrandType brand)
    {
        switch (brand)
        {
            case GearBrandType.Jab:
                return JAB_BRAND_SPRITE_NAME;
            case GearBrandType.Hook:
                return HOOK_BRAND_SPRITE_NAME;
            case GearBrandType.Uppercut:
                return UPPERCUT_BRAND_SPRITE_NAME;
            case GearBrandType.MEGAPUNCH:
                return MEGAPUNCH_BRAND_SPRITE_NAME;
            default:
                return string.Empty;
        }
    }
}
