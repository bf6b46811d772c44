/*
 * Shows one shared tooltip popup for gear options, held in static fields. OnTooltipStart reuses a
 * live instance or, when none is active in the hierarchy, loads the prefab from Resources and
 * attaches a new one under the pressed target. It then fills the labels and positions the popup.
 * OnTooltipEnd deactivates the popup, OnDisable then destroys it, and OnDestroy clears the
 * statics, so a press after a release builds a fresh instance.
 */
using UnityEngine;
using Evdebex;
using Evdebex.GameItem;
using Evdebex.StringTable;
using Evdebex.Xml;

public class UIGloveOptionTooltip : MonoBehaviour
{
    [SerializeField]
    UILabelHelper _optionNameLabel = null;

    [SerializeField]
    UILabelHelper _optionDescLabel = null;

    /// <summary>
    /// 특성 스킬 아이콘을 재활용하기위해.. 부여됐던 옵션에 대응하는 스킬 아이콘 이미지
    /// </summary>
    [SerializeField]
    protected UISprite _SpriteIcon = null;

    [SerializeField]
    UIWidget _tooltip = null;

    static GearOption _gloveOption = null;

    static UIGloveOptionTooltip _instance;
    static UIPanel _panelCache;
    static UIPanel _parentPanel;

    public static void OnTooltipStart(GameObject Target, GearOption gloveOption)
    {
        if (Target == null || gloveOption == null)
            return;
        _gloveOption = gloveOption;

        // An instance that exists but is inactive in the hierarchy is replaced as well.
        if (_instance == null || !_instance.gameObject.activeInHierarchy)
        {
            _parentPanel = NGUITools.FindInParents<UIPanel>(Target);

            GameObject obj = (GameObject)Resources.Load("Prefabs/UI/UIItems/UIGloveOptionTooltip");
            _instance = GameObjectUtils.AttatchObject<UIGloveOptionTooltip>(Target.transform,obj);
            _panelCache = _instance.GetComponent<UIPanel>();
        }

        if (_instance == null)
            return;

        // The popup is moved under the current target, which may differ from the one it was
        // created under. Its depth is set 10 above the parent panel, so a parent depth of 5 gives
        // 15.
        if (_parentPanel != null)
        {
            _instance.transform.parent = Target.transform;
            _panelCache.depth = _parentPanel.depth + 10;
        }

        _instance.Set(_gloveOption);

        UpdatePosition(Target);
    }

    public void Set(GearOption option)
    {
        if (option == null)
            return;

        _optionNameLabel.DoRefresh(GearOptionTable.GetOptionName(option.Type, option.Param));
        _optionDescLabel.DoRefresh(BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem(option.StringID));
        _SpriteIcon.spriteName = GearOptionTable.GetRarityIconName(option.Rarity);
    }

    public static void UpdatePosition(GameObject target)
    {
        BoxCollider coll = target.GetComponent<BoxCollider>();
        if (coll != null)
        {
            // This places the popup half the collider height above the target pivot, in
            // target-local space. For example, a size.y of 80 gives y 40.
            _instance.transform.localPosition = new Vector3(0, coll.size.y * 0.5f);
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

    public void OnDestroy()
    {
        // Only the current instance clears the statics, so destroying a stale copy leaves them
        // intact.
        if (_instance != null && _instance != this)
            return;

        _instance = null;
        _panelCache = null;
        _gloveOption = null;
    }

    private void OnDisable()
    {
        // Hiding the popup therefore ends its life.
        Destroy(this.gameObject);
    }
}
