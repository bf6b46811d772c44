/// <summary>
/// Shared string ids and sprite names of the glove equip marks, each spelled after its constant's name
/// (TEXFORMAT_EQUIP_NUM takes the slot number).
/// </summary>
public static class GLOBAL
{
    public const string SCENE_CLAN_GLOVE_CLAN_DEFENCE_STRIPE = "Scene_Clan_Glove_ClanDefence_Stripe";
    public const string TCH_SHOP_FRAME_CLAN_EQUIP = "TCH_Shop_Frame_ClanEquip";
    public const string TCH_SHOP_FRAME_EQUIP = "TCH_Shop_Frame_Equip";
    public const string TEXFORMAT_EQUIP_NUM = "Common_EquipNum_{0}";
}
