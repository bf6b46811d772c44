/*
 * Shows one of a skill's three ability slots in the skill detail popup. The slot has a level grid,
 * the current ability description and the price of the next upgrade. It lets the player stage
 * several level-ups before paying. Initialization picks the ability list for the slot and reads
 * the player's saved level. It can also restore a pending increase. OnSkillAbilityClick and
 * OnCancelAbilityIncrease change that pending count and ask the parent popup to refresh its
 * totals. GetTotalSkillPointPrice then prices only the staged levels.
 */
using Champion;
using Champion.UI;
using Evdebex;
using Evdebex.Skill;
using Evdebex.StringTable;
using Evdebex.Xml;
using System.Collections.Generic;
using UnityEngine;

public class UISkillAbilityItem : MonoBehaviour
{
    [SerializeField] UILabel _abilityTitle;
    [SerializeField] UILabel _curAbility;
    [SerializeField] UILabel _nextAbility;
    [SerializeField] UISprite _attributeSprite;
    [SerializeField] GameObject _effectObj;
    [SerializeField] UILabel _levelLabel;

    [SerializeField] GameObject _btnBuy;
    [SerializeField] UILabel _curSkillPointPrice;
    [SerializeField] GameObject _btnCancel;

    [SerializeField] UISkillAbilityGridItem[] _gridItem;

    BaseSkillItem skillItem;
    SkillItemData skillItemData;

    GameObject targetPanel;

    public Transform effectTransform
    {
        get
        {
            if (_effectObj == null)
                return null;
            return _effectObj.transform;
        }
    }

    int ability_id;
    /// <summary>
    /// This is the number of staged level-ups not yet bought. The saved level plus this value is
    /// the level shown in the grid and description.
    /// </summary>
    int abilityIncrease = 0;
    int curAbilityLevel = 0;
    int maxLevel;
    int _skill_id;
    List<SkillAbilityItemData> abilityList;

    UISkillDetailPopup parentPopup;

    public int abilityIncreaseCount { get { return abilityIncrease; } set { abilityIncrease = value; } }

    public int get_ability_id
    {
        get { return ability_id; }
    }

    /// <summary>
    /// beforeIncrease restores a staged count when the item is rebuilt. The target object must
    /// carry a UISkillDetailPopup, because later clicks call it to refresh.
    /// </summary>
    public void Initialization(int skill_id, int ability_index, GameObject target, int beforeIncrease = 0)
    {
        // All grid cells are cleared first, because SetLevelGrid never turns off an _on cell.
        for (int i = 0; i < _gridItem.Length; i++)
        {
            _gridItem[i].GetComponent<UISkillAbilityGridItem>()._on.SetActive(false);
            _gridItem[i].GetComponent<UISkillAbilityGridItem>()._off.SetActive(false);
            _gridItem[i].GetComponent<UISkillAbilityGridItem>()._tempOn.SetActive(false);
        }
        _skill_id = skill_id;

        targetPanel = target;
        parentPopup = target.GetComponent<UISkillDetailPopup>();

        abilityIncrease = beforeIncrease;

        skillItem = PCDataManager.instance.GetSkill(skill_id);
        skillItemData = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.Get(skill_id);
        if (skillItemData == null)
            return;

        this.ability_id = SkillExtension.defaultSkillAbilityId;

        // Only indexes 1 to 3 select a slot. Any other index keeps the default ability id and
        // leaves abilityList as it was, so on a fresh item the empty-list check below returns.
        switch (ability_index)
        {
            case 1:
                ability_id = skillItemData.AbilityId_01(0);
                curAbilityLevel = skillItem != null ? skillItem.AbilityLevel_1 : 0;
                abilityList = skillItemData.Ability_01;
                break;
            case 2:
                curAbilityLevel = skillItem != null ? skillItem.AbilityLevel_2 : 0;
                ability_id = skillItemData.AbilityId_02(0);
                abilityList = skillItemData.Ability_02;
                break;
            case 3:
                curAbilityLevel = skillItem != null ? skillItem.AbilityLevel_3 : 0;
                ability_id = skillItemData.AbilityId_03(0);
                abilityList = skillItemData.Ability_03;
                break;
        }

        if (abilityList == null || abilityList.Count <= 0)
            return;


        _btnBuy.SetActive(false);
        // abilityList is indexed by level, so the entry at curAbilityLevel describes the current
        // level and holds the price of the next upgrade.
        if (abilityList.Count > 0 && abilityList.Count > curAbilityLevel)
        {
            _abilityTitle.text = StringTableExtension.GetSkillAbilityName(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance, abilityList[curAbilityLevel]);

            maxLevel = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetAbilityMaxLevel(ability_id);

            // A max level of 0 or less marks an ability whose level is fixed. Reaching the max
            // shows the max text. Only below the max is the buy button shown, along with the next
            // price and the filled grid.
            if (maxLevel <= 0)
            {
                _levelLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SkillInfo_AbilityLv_Fix");
            }
            else if (curAbilityLevel == maxLevel)
            {
                _levelLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("TopMenu_StaminaMax_Color");
            }
            else
            {
                _btnBuy.SetActive(true);
                _curSkillPointPrice.text = string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Skill_Management_Btn_AbilityLevelupPrice"), abilityList[curAbilityLevel].UpgradePriceValue);
                SetLevelGrid(true, curAbilityLevel);
                _levelLabel.text = string.Empty;
            }
            _curAbility.text = SkillExtension.GetSkillAbilityDesc(skill_id, abilityList[curAbilityLevel], true);
        }

        _btnCancel.SetActive(false);
        // Restores a staged increase. Cells above the saved level are shown as temporary, and the
        // price comes from the staged level's entry. If the staged level has reached maxLevel, the
        // cancel button replaces buy.
        if (beforeIncrease != 0)
        {
            var curLv = curAbilityLevel + abilityIncrease;
            SetLevelGrid(false, curLv);
            _curSkillPointPrice.text = string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Skill_Management_Btn_AbilityLevelupPrice"), abilityList[curLv].UpgradePriceValue);
            var nextLv = curAbilityLevel + abilityIncrease;
            if (nextLv >= maxLevel)
            {
                _btnBuy.SetActive(false);
                _btnCancel.SetActive(true);
            }

        }
    }

    /// <summary>
    /// With init, the first level cells are turned on as owned. Otherwise, cells below level that
    /// are not already on are shown as temporary. In both cases every cell first gets _off active
    /// and _tempOn cleared.
    /// </summary>
    void SetLevelGrid(bool init, int level)
    {
        for (int i = 0; i < _gridItem.Length; i++)
        {
            _gridItem[i]._off.SetActive(true);
            _gridItem[i]._tempOn.SetActive(false);
        }
        if (init)
        {
            for (int i = 0; i < level; i++)
            {
                _gridItem[i]._on.SetActive(true);
            }
        }
        else
        {
            for (int i = 0; i < level; i++)
            {
                if (_gridItem[i]._on.activeSelf) continue;
                _gridItem[i]._tempOn.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Stages one more level, but only while the staged level is below maxLevel. For example, saved
    /// level 1 with maxLevel 3 moves to 2, then to 3, and the third click swaps buy for cancel.
    /// abilityList must have an entry for each level up to maxLevel.
    /// </summary>
    public void OnSkillAbilityClick()
    {
        var curLV = curAbilityLevel + abilityIncrease;

        if (curLV < maxLevel)
        {
            abilityIncrease++;
            curLV = curAbilityLevel + abilityIncrease;
            SetLevelGrid(false, curLV);
            _curAbility.text = SkillExtension.GetSkillAbilityDesc(_skill_id, abilityList[curLV], true);
            _curSkillPointPrice.text = string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Skill_Management_Btn_AbilityLevelupPrice"), abilityList[curLV].UpgradePriceValue);

            // The parent popup recomputes its totals after every staged change, and it may read
            // GetTotalSkillPointPrice from each slot.
            parentPopup.RefreshImmediateValueText();

            if (curLV >= maxLevel)
            {
                _btnBuy.SetActive(false);
                _btnCancel.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Drops every staged level and restores the grid, description and price of the saved level.
    /// </summary>
    public void OnCancelAbilityIncrease()
    {
        abilityIncrease = 0;
        SetLevelGrid(true, curAbilityLevel);
        _curAbility.text = SkillExtension.GetSkillAbilityDesc(_skill_id, abilityList[curAbilityLevel], true);
        _curSkillPointPrice.text = string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Skill_Management_Btn_AbilityLevelupPrice"), abilityList[curAbilityLevel].UpgradePriceValue);

        _btnBuy.SetActive(true);
        _btnCancel.SetActive(false);

        parentPopup.RefreshImmediateValueText();
    }

    /// <summary>
    /// Adds the price entry of each level below the staged level whose grid cell is not owned. For
    /// example, saved level 2 with 2 staged adds entries 2 and 3. An ability already at or above
    /// maxLevel costs 0.
    /// </summary>
    public int GetTotalSkillPointPrice()
    {
        if (curAbilityLevel >= maxLevel)
            return 0;

        var curLV = curAbilityLevel + abilityIncrease;
        int totalPrice = 0;

        for (int i = 0; i < curLV; i++)
        {
            if (_gridItem[i]._on.activeSelf) continue;
            if (abilityList != null)
            {
                totalPrice += abilityList[i].UpgradePriceValue;
            }
        }

        return totalPrice;
    }
}
