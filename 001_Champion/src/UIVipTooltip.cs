/*
 * Shows one shared VIP tooltip, stored in static fields and attached under whatever object is
 * hovered. OnTooltipStart builds the prefab instance when needed and fills its name and
 * description from the string and constant tables. It then places the tooltip with UpdatePosition.
 * OnTooltipEnd only deactivates the instance; OnDisable then destroys it, and OnDestroy clears the
 * statics so the next start builds a new one.
 */
using UnityEngine;
using System.Collections.Generic;
using Evdebex.Xml;
using Evdebex.StringTable;
using Evdebex.Vip;
using Evdebex.Constants;

public class UIVipTooltip : MonoBehaviour
{
	static UIPanel _panelCache;
    public static void OnTooltipStart(GameObject Target, VipInfo vipInfo, bool isPlayer)
    {
        if (Target == null || vipInfo == null || vipInfo.data == null)
            return;

        _vipInfo = vipInfo;
        _vipData = vipInfo.data;

        // Created when no instance is alive or the current one is hidden and awaiting destruction.
        // OnDisable destroys the instance, so every tooltip shown after OnTooltipEnd is built fresh.
        if (_instance == null || !_instance.gameObject.activeInHierarchy)
        {
            // The parent panel is looked up only when a new instance is built, so an existing
            // instance keeps the depth it got from its first target.
            _parentPanel = NGUITools.FindInParents<UIPanel>(Target);
            _instance = GameObjectUtils.AttatchObject<UIVipTooltip>(Target.transform, Resources.Load("Prefabs/UI/UIItems/UIVipTooltip") as GameObject);

            _panelCache = _instance.GetComponent<UIPanel>();
        }

        if (_instance == null)
        {
            return;
        }

        if (_parentPanel != null)
        {
            _instance.transform.parent = Target.transform;
            // Adding 10 draws the tooltip above the hovered panel; for example, a parent at depth
            // 5 puts the tooltip at 15.
            _panelCache.depth = _parentPanel.depth + 10;
        }

        _instance.skillName.DoRefresh(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(_vipData.Name));


        float variationValue = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.VIP_TRIGGER_CONDITION_EASY_BASE_VALUE);
        string variationText = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("VIPTriggerCondition_Disabled_Value", variationValue);

        // Only the player's own tooltip gets the staff bonus: the sponsor value is added to the
        // base value, and the text switches from the disabled string to the activated one.
        if (isPlayer && MonoSingleton<StaffManager>.instance.IsPlayerStaffOfTypeActive(Evdebex.Shop.StaffOptionType.LOBBY_VIP_CHANCE_AID))
        {
            variationValue += MonoSingleton<Constants>.instance.StaffSponsorActiveEasyValue;
            variationText = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("VIPTriggerCondition_Activated_Value", variationValue);
        }

        // The item description receives, in this order, the total chance, the condition text, the
        // brand name and the VIP level as its format arguments.
        _instance.skillDesc.DoRefresh(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(_vipData.ItemDesc, MonoSingleton<VipManager>.instance.GetTotalChance(_vipInfo), variationText, MonoSingleton<VipManager>.instance.GetBrandName(_vipData.Id) , MonoSingleton<VipManager>.instance.GetVipLevel(_vipInfo) ));

        UpdatePosition(Target);
    }

    /// <summary>
    /// Requires _instance to exist, so it is only safe after OnTooltipStart has created it.
    /// </summary>
    public static void UpdatePosition(GameObject target)
    {
        var boxCollider = target.GetComponent<BoxCollider>();
        if (boxCollider != null)
        {
            // Lifts the tooltip by half the collider height, which is the top edge of a collider
            // centred on the target.
            _instance.transform.localPosition = new Vector3(0.0f, boxCollider.size.y * 0.5f, 0.0f);
        }
        else
        {
            _instance.transform.localPosition = Vector3.zero;
        }

        _instance._tooltip.transform.position = NGUIMath.GetTooltipPosition(_instance._tooltip);
    }
    public static void OnTooltipEnd()
    {
        if (_instance != null)
        {
            _instance.gameObject.SetActive(false);
        }
    }

    [SerializeField]
    UILabelHelper skillName;

    [SerializeField]
    UILabelHelper skillDesc;

    [SerializeField]
    UIWidget _tooltip;

    static UIVipTooltip _instance;

    static UIPanel _parentPanel;

    static VipInfo _vipInfo;

    static VipData _vipData;

    public void OnDestroy()
    {
        // A destroyed copy that is no longer the current instance must not clear the statics that
        // belong to the live tooltip.
        if (_instance != null && _instance != this)
            return;

        _instance = null;
        _panelCache = null;
        _vipInfo = null;
        _vipData = null;
    }

    void OnDisable()
    {
        Destroy(gameObject);
    }
}
