/*
 * Shows one omega set as a row in a list: the gear for each target slot, the set icon and title,
 * the set-effect text and the equip state. Init stores the set id and callbacks and then calls
 * RefreshUI, which runs InitTargetGear, InitDesc and InitButton in that order. InitTargetGear sets
 * the shared fields isSetActive, minRarity and setOption, and InitDesc reads all three, so
 * InitDesc must not run before it. A row marked as dummy skips RefreshUI, and a later Init clears
 * that mark.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Evdebex.GameItem;
using Champion.UI.Gear;

public class OmegaSetListItem : MonoBehaviour
{
    [Serializable]
    public class UITargetGear
    {
        public Evdebex.GearSet.TargetCategory category;
        public UIGearItem gearItemUI;
    }

    /// <summary>
    /// Each entry pairs a gear category with the slot widget that shows the gear for that category
    /// in this set.
    /// </summary>
    [SerializeField] private List<UITargetGear> targetGearUI;
    [SerializeField] private UIToggle toggleDummy;
    [SerializeField] private UIToggle toggleSetEffect;
    [SerializeField] private UIToggle toggleUnlock;
    [SerializeField] private UIToggle toggleEquip;
    [SerializeField] private UISprite setIcon;
    [SerializeField] private UILabelHelper[] labelTitle;
    [SerializeField] private UILabelHelper[] labelOptionDesc;
    [SerializeField] private UILabelHelper[] labelOptionValue;
    [SerializeField] private UILabel labelRarity;
    
    private int setId;
    private int minRarity;
    private GearOption setOption;
    
    /// <summary>
    /// The set-effect toggle holds the value, and the unlock toggle is made to match it on every
    /// read and write.
    /// </summary>
    private bool isSetActive
    {
        get
        {
            if (toggleUnlock.value != toggleSetEffect.value)
            {
                toggleUnlock.value = toggleSetEffect.value;
            }

            return toggleSetEffect.value;
        }

        set
        {
            toggleSetEffect.value = value;
            toggleUnlock.value = value;
        }
    }

    private bool isEquip
    {
        get { return toggleEquip.value; }
        set { toggleEquip.value = value; }
    }

    private OnClickEquip onClickEquip;
    private OnClickDetail onClickDetail;

    public void Init(int setId, OnClickEquip onClickEquip, OnClickDetail onClickDetail)
    {
        this.setId = setId;
        this.onClickEquip = onClickEquip;
        this.onClickDetail = onClickDetail;
        
        // A recycled row may have been a dummy before, so the mark is cleared first; otherwise
        // RefreshUI would return at once.
        toggleDummy.value = false;
        RefreshUI();
    }

    public void InitDummy()
    {
        toggleDummy.value = true;
    }

    public void RefreshUI()
    {
        if (toggleDummy.value)
        {
            return;
        }
        
        InitTargetGear();
        InitDesc();
        InitButton();
    }

    /// <summary>
    /// The set starts as active and becomes inactive as soon as one slot has no gear from the
    /// inventory. minRarity is the lowest rarity over all slots, fallback gear included. For
    /// example, slot rarities 3, 5 and 4 give minRarity 3, and the set effect is looked up for
    /// rarity 3.
    /// </summary>
    private void InitTargetGear()
    {
        isSetActive = true;
        minRarity = int.MaxValue;
        
        for (int i = 0; i < targetGearUI.Count; i++)
        {
            Evdebex.GearSet.TargetCategory targetCategory = targetGearUI[i].category;
            UIGearItem gearItemUI = targetGearUI[i].gearItemUI;
            GearItemData gearItemData = TelteRex.MaldivesInventory.GetOmegaLaboratoryTargetGear(setId, targetCategory);
            
            // A slot with no matching gear is shown greyed out, and the table's minimum gear for
            // that category is shown in its place.
            gearItemUI.SetDisabled(gearItemData == null);
            if (gearItemData == null)
            {
                gearItemData = OmegaLaboratoryTable.Instance.GetMinGear(setId, targetCategory);
                isSetActive = false;
            }
            gearItemUI.Set(gearItemData);
            
            if (gearItemData.rarity < minRarity)
            {
                minRarity = gearItemData.rarity;
            }
        }
        
        int option = OmegaLaboratoryTable.Instance.GetOmegaSetEffect(setId, (Rarity) minRarity);
        setOption = GearOptionTable.Find(option);
    }

    private void InitDesc()
    {
        OmegaLaboratoryData data = OmegaLaboratoryTable.Instance.Get(setId);
        setIcon.spriteName = data.OmegaSetImage;
        // An inactive set shows its icon in monochrome.
        setIcon.EffectType = isSetActive ? UIShaderEffectType.Default : UIShaderEffectType.Monochrome;
        RefreshAllLabel(labelTitle, Evdebex.StringTable.StringTable.Instance.GetItem(data.OmegaSetTitle));
        
        string optionName = GearOptionTable.GetOptionName(setOption.Type, setOption.Param);
        RefreshAllLabel(labelOptionDesc, optionName);

        // The option value and the rarity grade are shown only when every slot has gear; otherwise
        // the value label is blanked and the rarity label shows the "none" text.
        if (isSetActive)
        {
            string optionValue = GearOptionTable.GetOptionValueString(setOption.Type, setOption.Param, setOption.GetOptionValueMaxLevel());
            RefreshAllLabel(labelOptionValue, optionValue);
            
            labelRarity.text = Evdebex.StringTable.StringTable.Instance.GetItem(string.Format("Common_EquipGrade_{0}", minRarity));
        }
        else
        {
            RefreshAllLabel(labelOptionValue, string.Empty);
            labelRarity.text = Evdebex.StringTable.StringTable.Instance.GetItem("Scene_OmegaLaboratory_OmegaOptionGrade_None");
        }
    }

    /// <summary>
    /// Sends the same arguments to every label in the array, so one text can fill several labels at
    /// once.
    /// </summary>
    private void RefreshAllLabel(UILabelHelper[] labels, params object[] objs)
    {
        foreach (var label in labels)
        {
            label.DoRefresh(objs);
        }
    }

    private void InitButton()
    {
        OmegaSet currentSet = MonoSingleton<GameItemManager>.instance.GetOmegaSet();
        // The equip toggle is on only when the currently selected omega set has this row's id.
        isEquip = (currentSet != null && currentSet.set_id == setId);
    }

    /// <summary>
    /// Passes this row's set id to the panel's callback and does nothing if no callback was given.
    /// </summary>
    public void OnClickEquipButton()
    {
        if (onClickEquip != null)
        {
            onClickEquip(setId);
        }
    }

    public void OnClickDetailButton()
    {
        if (onClickDetail != null)
        {
            onClickDetail(setId);
        }
    }

    public delegate void OnClickEquip(int setId);
    public delegate void OnClickDetail(int setId);
}
