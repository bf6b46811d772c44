/*
 * Shows one of a skill's three abilities as a row in the skill detail popup: its name, its
 * description at the owned level, a row of level pips, and the price of the next level.
 * Initialization must run first, because it reads the owned level and the ability data and sets
 * maxLevel, abilityList and parentPopup. Each click stages one more level in abilityIncrease
 * without buying it. The grid lights staged pips through _tempOn, and the price and description
 * follow the staged level. The parent popup is told to refresh after each change, and
 * GetTotalSkillPointPrice adds up the cost of every staged level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Evdebex.Skill;
using Evdebex.StringTable;
using Evdebex.Xml;

namespace Champion.UI.Skill
{
    public class UISkillAbilityItem : MonoBehaviour
    {
        [SerializeField] UILabel _abilityTitle = null;
        [SerializeField] UILabel _curAbility = null;
        [SerializeField] UILabel _nextAbility = null;
        [SerializeField] UISprite _attributeSprite = null;
        [SerializeField] GameObject _effectObj = null;
        [SerializeField] UILabel _levelLabel = null;
        [SerializeField] GameObject _btnBuy = null;
        [SerializeField] UILabel _curSkillPointPrice = null;
        [SerializeField] GameObject _btnCancel = null;
        /// <summary>
        /// One entry per level pip, indexed by level. SetLevelGrid and GetTotalSkillPointPrice
        /// index it up to the target level, so it needs at least maxLevel entries.
        /// </summary>
        [SerializeField] UISkillAbilityGridItem[] _gridItem = null;
        /// <summary>
        /// Colour codes passed to SkillExtension.GetSkillAbilityDesc: the upgrade colour is used
        /// once levels are staged, the default colour otherwise.
        /// </summary>
        [SerializeField] string colorCodeUpgrade = "00F0FF";
        [SerializeField] string colorCodeDefault = "FFFFFF";

        private BaseSkillItem skillItem = null;
        private SkillItemData skillItemData = null;
        private GameObject targetPanel = null;
        private int ability_id;
        /// <summary>
        /// Number of levels staged on top of curAbilityLevel but not yet bought.
        /// </summary>
        private int abilityIncrease;
        /// <summary>
        /// Owned ability level, 0 when the player has no such skill. It is also the index of the
        /// abilityList entry shown as current.
        /// </summary>
        private int curAbilityLevel;
        /// <summary>
        /// Maximum level from SkillTable. A value of 0 or less marks the ability as fixed.
        /// </summary>
        private int maxLevel;
        private int _skill_id;
        private List<SkillAbilityItemData> abilityList;
        private UISkillDetailPopup parentPopup;

        public Transform effectTransform 
        {
            get 
            {
                if (null == _effectObj)
                    return null;
                return _effectObj.transform;
            }
        }
        /// <summary>
        /// Setting this only changes the count; the grid, labels and buttons are not redrawn.
        /// </summary>
        public int abilityIncreaseCount
        {
            get
            {
                return this.abilityIncrease;
            }
            set
            {
                this.abilityIncrease = value;
            }
        }

        public int get_ability_id
        {
            get
            {
                return this.ability_id;
            }
        }

        /// <summary>
        /// beforeIncrease restores previously staged levels. Example: with owned level 1,
        /// beforeIncrease 2 and max 3, pips 1 and 2 light as staged, the price comes from
        /// abilityList[3], and because 3 &gt;= 3 the cancel button replaces the buy button.
        /// </summary>
        public void Initialization(int skill_id, int ability_index, GameObject target, int beforeIncrease = 0)
        {
            //hide all grid
            for (int i = 0; i < _gridItem.Length; i++)
            {
                // Clears all three pip states so nothing from an earlier call remains before the
                // level is known.
                _gridItem[i].gameObject.GetComponent<UISkillAbilityGridItem>()._on.SetActive(false);
                _gridItem[i].gameObject.GetComponent<UISkillAbilityGridItem>()._off.SetActive(false);
                _gridItem[i].gameObject.GetComponent<UISkillAbilityGridItem>()._tempOn.SetActive(false);
            }

            this._skill_id = skill_id;
            this.targetPanel = target;
            this.parentPopup = target.GetComponent<UISkillDetailPopup>();
            this.abilityIncrease = beforeIncrease;

            skillItem = MonoSingleton<PCDataManager>.instance.GetSkill(skill_id);
            skillItemData = SkillTable.Instance.Get(skill_id);
            // The early returns leave the labels and buttons as they were.
            if (null == skillItemData)
                return;

            // For an index other than 1 to 3, ability_id stays at the default and abilityList
            // keeps whatever it already held.
            ability_id = SkillExtension.defaultSkillAbilityId;

            switch (ability_index)
            {
                case 1:
                    ability_id = skillItemData.AbilityId_01(0);
                    curAbilityLevel = (null != skillItem) ? skillItem.AbilityLevel_1 : 0;
                    abilityList = skillItemData.Ability_01;
                    break;
                case 2:
                    curAbilityLevel = (null != skillItem) ? skillItem.AbilityLevel_2 : 0;
                    ability_id = skillItemData.AbilityId_02(0);
                    abilityList = skillItemData.Ability_02;
                    break;
                case 3:
                    curAbilityLevel = (null != skillItem) ? skillItem.AbilityLevel_3 : 0;
                    ability_id = skillItemData.AbilityId_03(0);
                    abilityList = skillItemData.Ability_03;
                    break;
                default:
                    break;
            }
            if (null == abilityList || abilityList.Count <= 0)
                return;
            
            // The buy button is shown again below only when a further level can be bought.
            _btnBuy.SetActive(false);
            if (abilityList.Count > 0 && abilityList.Count > curAbilityLevel)
            {
                _abilityTitle.text = StringTable.Instance.GetSkillAbilityName(abilityList[curAbilityLevel]);
                maxLevel = SkillTable.Instance.GetAbilityMaxLevel(ability_id);
                
                if (maxLevel <= 0)
                {
                   // A fixed ability gets a fixed-level label and no buy button or pips.
                   _levelLabel.text = StringTable.Instance.GetItem("Popup_SkillInfo_AbilityLv_Fix");
                }
                else if (curAbilityLevel == maxLevel)
                {
                    _levelLabel.text = StringTable.Instance.Format("Scene_Skill_Management_MAX");
                }
                else
                {
                   // Below max: shows the buy button, the price of the next level (entry
                   // curAbilityLevel) and one lit pip per owned level.
                   _btnBuy.SetActive(true);
                   _curSkillPointPrice.text = string.Format(StringTable.Instance.GetItem("Scene_Skill_Management_Btn_AbilityLevelupPrice"), abilityList[curAbilityLevel].UpgradePriceValue);
                   SetLevelGrid(true, curAbilityLevel);
                   _levelLabel.text = string.Empty;
                }
                _curAbility.text = GetAbilityDesc(curAbilityLevel, colorCodeDefault);
            }
            _btnCancel.SetActive(false);
            // Restores staged levels. The grid and price move to the staged level, while the
            // description stays at the owned level.
            if (0 != beforeIncrease)
            {
                int before = curAbilityLevel + abilityIncrease;
                SetLevelGrid(false, before);
                _curSkillPointPrice.text = string.Format(
                            StringTable.Instance.GetItem("Scene_Skill_Management_Btn_AbilityLevelupPrice"),
                            abilityList[before].UpgradePriceValue);
                
                int sum = curAbilityLevel + abilityIncrease;
                if (sum >= maxLevel)
                {
                    _btnBuy.SetActive(false);
                    _btnCancel.SetActive(true);
                }
            }            
        }

        /// <summary>
        /// With init true, lights _on for each owned pip below level. With init false, lights
        /// _tempOn for the pips below level that are not already on. Both first activate _off and
        /// clear _tempOn on every pip. _on is never switched off here, so owned pips stay lit.
        /// </summary>
        private void SetLevelGrid(bool init, int level)
        {
            for(int i=0;i<_gridItem.Length;i++)
            {
                _gridItem[i]._off.SetActive(true);
                _gridItem[i]._tempOn.SetActive(false);
            }

            if(init)
            {
                for(int i=0;i<level;i++)
                {
                    _gridItem[i]._on.SetActive(true);
                }
            }
            else
            {
                for (int i = 0; i < level; i++)
                {
                    if (_gridItem[i]._on.activeSelf == true)
                        continue;
                    
                    _gridItem[i]._tempOn.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Returns null when there is no list or the level is past its end; otherwise the text
        /// comes from SkillExtension in the given colour.
        /// </summary>
        private string GetAbilityDesc(int level, string colorCode)
        {
            SkillAbilityItemData item = null;
            if (null != abilityList && level < abilityList.Count)
                item = abilityList[level];
            
            if (null == item) 
                return null;

            return SkillExtension.GetSkillAbilityDesc(_skill_id, item, colorCode);
        }

        /// <summary>
        /// Stages one level per click while below maxLevel. Example: owned 1, max 3. The first
        /// click gives level 2: pip 1 is staged and the description and price come from entry 2.
        /// The second click reaches 3 and swaps buy for cancel. A third click does nothing.
        /// </summary>
        public void OnSkillAbilityClick()
        {
            int level = curAbilityLevel + abilityIncrease;
            if( level < maxLevel)
            {
                abilityIncrease++;
                level = curAbilityLevel + abilityIncrease;
                
                string desc_colorcode = abilityIncrease > 0 ? colorCodeUpgrade : colorCodeDefault;
                SetLevelGrid(false, level);
                _curAbility.text = GetAbilityDesc(level, desc_colorcode);
                _curSkillPointPrice.text = string.Format(
                        StringTable.Instance.GetItem("Scene_Skill_Management_Btn_AbilityLevelupPrice"),
                        abilityList[level].UpgradePriceValue);

                //Notify DetailPopup
                parentPopup.RefreshImmediateValueText();

                // Once max is reached no more levels can be staged, so only cancel is offered.
                if (level >= maxLevel)
                {
                    _btnBuy.SetActive(false);
                    _btnCancel.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Drops every staged level. SetLevelGrid(true) clears all _tempOn pips and relights the
        /// owned ones; the description and price return to the owned level and buy is shown again.
        /// </summary>
        public void OnCancelAbilityIncrease()
        {
            this.abilityIncrease = 0;
            this.SetLevelGrid(true, curAbilityLevel);
            _curAbility.text = GetAbilityDesc(curAbilityLevel, colorCodeDefault);
            _curSkillPointPrice.text = string.Format(
                        StringTable.Instance.GetItem("Scene_Skill_Management_Btn_AbilityLevelupPrice"),
                        abilityList[curAbilityLevel].UpgradePriceValue);

            _btnBuy.SetActive(true);
            _btnCancel.SetActive(false);

            //Notify DetailPopup
            parentPopup.RefreshImmediateValueText();
        }

        /// <summary>
        /// Returns 0 when nothing more can be bought, fixed abilities included, since the owned
        /// level is then at or above maxLevel. Otherwise it adds the price of each pip below the
        /// target level whose _on is not lit, which are the staged levels. Example: owned 1 and 2
        /// staged adds abilityList[1] and abilityList[2].
        /// </summary>
        public int GetTotalSkillPointPrice()
        {
            if (curAbilityLevel >= maxLevel)
                return 0;
            
            int level = curAbilityLevel + abilityIncrease;

            int accum = 0;
            for (int i = 0; i < level; i++)
            {
                if (_gridItem[i]._on.activeSelf)
                    continue;

                if (null != abilityList)
                    accum += abilityList[i].UpgradePriceValue;
            }
            return accum;   
        }
    }
}
