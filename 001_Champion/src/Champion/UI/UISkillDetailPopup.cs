/*
 * Detail popup for one skill. It shows the skill's name, type, description, level, equip state and
 * max-level mark, plus up to three ability rows where the player queues increases that cost skill
 * points. After the base class resolves the skill from SKILL_ID, OnCreate takes the parent skill
 * tree panel from the intent, looks up the owned skill item and fills every view. The upgrade
 * button either sends the queued increases to SkillService and then refreshes this popup and the
 * parent panel, or, when points are short, offers to switch to skill coach mode. In that case the
 * queued counts are first saved in static fields, which the next OnCreate passes to the rows and
 * then zeroes.
 */
using UnityEngine;
using System.Collections.Generic;
using Evdebex.Xml;
using Evdebex;
using Evdebex.GameItem;
using Champion.UI.Skill;
using TelteRex;
using Evdebex.GameEvent;
using Evdebex.Skill;
using Evdebex.StringTable;

namespace Champion.UI
{
    public class UISkillDetailPopup : UISkillPopupBase
    {
        /// <summary>
        /// Saved increase counts for abilities 2 and 3, shared by all instances; they are set
        /// before leaving for training mode and reset by OnCreate and OnExit.
        /// </summary>
        static public int _abilityIncrease02 = 0;
        static public int _abilityIncrease03 = 0;
        
        [SerializeField] UILabel _title;
        [SerializeField] private UITexture iconSkill;

        [SerializeField] private GameObject _masterIcon;
        [SerializeField] private GameObject _skillActionEffect;

        [SerializeField] private UILabel _skillName;
        [SerializeField] private UILabel _skillLevel;
        [SerializeField] private UILabel _skillDesc;
        [SerializeField] private UISprite _lockSprite;

        [SerializeField] private GameObject _equipObj;

        [SerializeField] private GameObject _abilityListObj;
        /// <summary>
        /// Rows 0, 1 and 2 stand for Ability_01, Ability_02 and Ability_03 and are indexed
        /// directly, so the list needs at least three entries.
        /// </summary>
        [SerializeField] private List<UISkillAbilityItem> skillAbilityList = new List<UISkillAbilityItem>();
        [SerializeField] private UILabel _equipBtnText;
        [SerializeField] private UILabel _immediatelyGold;
        [SerializeField] private UIButton buttonUpgrade;

        /// <summary>
        /// Null when the player does not own this skill, which switches the popup to its locked
        /// look.
        /// </summary>
        private BaseSkillItem skillItem;
        /// <summary>
        /// False when the skill is not owned. Otherwise it compares total level with the ability
        /// max level; for example, 10 of 10 counts as max.
        /// </summary>
        private bool isMaxLevel
        {
            get
            {
                bool isMax = false;

                if (skillItem != null)
                {
                    int skillLv = skillItem.GetSkillTotalLevel();
                    int maxLv = skillItem.GetSkillAbilityMaxLv();

                    isMax = skillLv >= maxLv;
                }

                return isMax;
            }

        }

        /// <summary>
        /// Queried from the current skill preset on every read, so it follows equip changes; false
        /// when there is no preset.
        /// </summary>
        private bool equipped
        {
            get
            {
                Champion.Skill.SkillPreset presetSkill = PCDataManager.instance.GetSkillPreset();

                return presetSkill != null && presetSkill.IsEquipped(skillId);
            }
        }

        private UISkillTreePanel _parentPanel;

        // 스킬 유효텍스트 변화 체크
        static public int _abilityIncrease01 = 0; //이후 페이지 이동 이벤트 체크
  
        /// <summary>
        /// Set by OnApplicationQuit so that OnDisable does not call into the parent panel while the
        /// application is shutting down.
        /// </summary>
        private bool quiting = false;

        
        #region Update Ui

        private void UpdateEquip()
        {
            if (_equipObj != null)
            {
                _equipObj.SetActive(equipped);
            }

            if (_equipBtnText != null)
            {
                // The button label offers the opposite of the current state: unequip when
                // equipped, equip otherwise.
                string stringTable = equipped ? "Scene_Skill_Management_Btn_UnEquip" : "Scene_Skill_Management_Btn_Equip";

                _equipBtnText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(stringTable);
            }
        }

        private void UpdateTitleText()
        {
            if (_title != null)
            {
                string stringTable = isMaxLevel ? "Popup_SkillInfo_Title_MaxLv" : "Popup_SkillInfo_Title";

                _title.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(stringTable);
            }
        }


        public override void OnCreate(Intent it)
        {
            base.OnCreate(it);

            bool bEffectPlay = (bool)it["EFFECT_PLAY"];
            
            // The parent panel is used later for equipping, refreshes after an upgrade and the
            // exit notification.
            _parentPanel = (UISkillTreePanel)it["SKILL_TREE_PANEL"];
            
            // Looks up the player's own copy of the skill; a null result marks the skill as not
            // owned.
            skillItem = PCDataManager.instance.GetSkill(skillId);
            
            if (iconSkill != null)
            {
                iconSkill.Set(skill);
            }


            // Fills the name format string with the localized skill type name and the skill name.
            _skillName.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_SkillInfo_SkillName_Color",
                BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetSkillTypeName(skill.Skill_Type), BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetSkillName(skillId));
            _skillDesc.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(skill.SkillDescID);
            
            UpdateEquip();
            UpdateTitleText();
            UpdateLevelText();
            UpdateMasterIcon();
            
            // Rows are set up with the static saved counts before those counts are zeroed at the
            // end of this method.
            SetSkillAbilityData();
            RefreshImmediateValueText();

            _abilityListObj.SetActive(true);

            // An unowned skill hides the ability rows it has just set up, grays the icon and shows
            // the lock sprite.
            if (skillItem == null)
            {
                _abilityListObj.SetActive(false);

                if (iconSkill != null)
                {
                    iconSkill.color = Color.gray;
                }

                _lockSprite.gameObject.SetActive(true);
            }


           

            // Zeroed after the rows have used them, so a later popup starts with no saved
            // increases.
            _abilityIncrease01 = 0;
            _abilityIncrease02 = 0;
            _abilityIncrease03 = 0;
        }

        /// <summary>
        /// Each row is shown only when its ability list has entries. Row index n gets ability
        /// number n+1 and the matching static count.
        /// </summary>
        private void SetSkillAbilityData()
        {
            // ability 1
            if (skill.Ability_01 != null && skill.Ability_01.Count > 0)
            {
                skillAbilityList[0].gameObject.SetActive(true);
                skillAbilityList[0].Initialization(skill.Skill_ID, 1, this.gameObject, _abilityIncrease01);
            }
            else
            {
                skillAbilityList[0].gameObject.SetActive(false);
            }

            // ability 2
            if (skill.Ability_02 != null && skill.Ability_02.Count > 0)
            {
                skillAbilityList[1].gameObject.SetActive(true);
                skillAbilityList[1].Initialization(skill.Skill_ID, 2, this.gameObject, _abilityIncrease02);
            }
            else
            {
                skillAbilityList[1].gameObject.SetActive(false);
            }

            // ability 3
            if (skill.Ability_03 != null && skill.Ability_03.Count > 0)
            {
                skillAbilityList[2].gameObject.SetActive(true);
                skillAbilityList[2].Initialization(skill.Skill_ID, 3, this.gameObject, _abilityIncrease03);
            }
            else
            {
                skillAbilityList[2].gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Does nothing for an unowned skill; otherwise the parent panel handles the equip.
        /// </summary>
        public void OnClickEquip()
        {
            if (skillItem == null)
                return;

            _parentPanel.OnSkillEquip(skillItem);
        }

        /// <summary>
        /// Does nothing without skill data or with no queued increases. It then compares the
        /// player's skill points with the summed price of every row.
        /// </summary>
        public void OnImmediatelyClick()
        {
            if (this.skill == null)
                return;

            if (GetTotalIncreaseCount() <= 0)
                return;

            if (PCDataManager.instance.SkillPoint < GetTotalSkillPointPrice())
            {
                //스킬 수련하러 가기.

                UIPopupActivity.OnClickAction ok = () =>
                {
                    // Saves the queued counts before the mode change, so the next OnCreate can
                    // give them back to the rows.
                    _abilityIncrease01 = skillAbilityList[0].abilityIncreaseCount;
                    _abilityIncrease02 = skillAbilityList[1].abilityIncreaseCount;
                    _abilityIncrease03 = skillAbilityList[2].abilityIncreaseCount;

                    GameManager.instance.ChangeGameMode(GameType.SkillCoachMode);

                };

                UIPopupUtil.ShowCommonPopup(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_Skill_Management_GoTraining_Title"),
                    BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_Skill_Management_GoTraining_Desc"), true, ok);
            }
            else
            {
                // Sends the ability id and queued count of all three rows in one request,
                // including rows with a count of zero.
                SkillService.AbilityUpdate(skillId,
                                         skillAbilityList[0].get_ability_id, skillAbilityList[0].abilityIncreaseCount,
                                         skillAbilityList[1].get_ability_id, skillAbilityList[1].abilityIncreaseCount,
                                         skillAbilityList[2].get_ability_id, skillAbilityList[2].abilityIncreaseCount,
                    (TelteRex.MaldivesResult result, Evdebex.Skill.SkillItem skill) =>
                    {
                        if (result.isSuccess)
                        {
                            // Uses the item returned by the server, so level checks and texts
                            // reflect the new level.
                            skillItem = skill;

                            // Rebuilds the rows with the static counts, which OnCreate zeroed
                            // unless they were set since.
                            SetSkillAbilityData();

                            OnLevelChanged();
                            RefreshImmediateValueText();
                            if (_parentPanel != null)
                            {
                                _parentPanel.RefreshSkillList();
                                _parentPanel.RefreshNewSkill();
                                _parentPanel.RefreshTabNewSkill();
                                _parentPanel.RefreshTabPoint();
                                _parentPanel.RefreshSkillSlot();
                            }

                            // Plays the level-up effect under this skill's selected slot in the
                            // parent panel, resets its local position and scale, and removes it
                            // after two seconds.
                            GameObject obj = Instantiate(_parentPanel.skillLevelUpEffect) as GameObject;
                            obj.transform.SetParent(_parentPanel.GetSelectGameObject(skillId).transform);
                            obj.transform.localPosition = Vector3.zero;
                            obj.transform.localScale = Vector3.one;
                            DestroyObject(obj, 2.0f);
                        }
                        else
                        {
                            // On failure only the server error popup is shown; the queued counts
                            // and texts stay as they were.
                            UIPopupShortcut.CreateServerRequestFailed(result);
                        }
                    }
                );
            }
        }

        private void UpdateMasterIcon()
        {
            if (_masterIcon != null)
            {
                _masterIcon.SetActive(isMaxLevel);
            }
        }
        private void UpdateLevelText()
        {
            if (_skillLevel != null)
            {
                string textLevel = string.Empty;

                if (skillItem != null)
                {
                    // Level text cases: an unowned skill shows the no-level text, max level shows
                    // the max text, and anything else formats the display level.
                    if (isMaxLevel)
                    {
                        textLevel = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SkillInfo_SkillLevel_LvMax");
                    }
                    else
                    {
                        int skillLevel = skillItem.GetDisplaySkillLevel();

                        textLevel = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_SkillInfo_SkillLevel", skillLevel);
                    }
                }
                else
                {
                    textLevel = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SkillInfo_LevelNone");
                }

                _skillLevel.text = textLevel;
            }
        }
        #endregion

        #region Event Handle

        /// <summary>
        /// Refreshes only the views that depend on level: the title, the master icon and the level
        /// text.
        /// </summary>
        public void OnLevelChanged()
        {
            UpdateTitleText();
            UpdateMasterIcon();
            UpdateLevelText();
        }

        public void OnEquipChanged()
        {
            UpdateEquip();

        }

        #endregion

        /// <summary>
        /// Clears the queued count on every row and the saved static counts; deactivation then runs
        /// OnDisable, which notifies the parent panel.
        /// </summary>
        public void OnExit()
        {
            for(int i=0;i< skillAbilityList.Count;i++)
            {
                skillAbilityList[i].abilityIncreaseCount = 0;
            }

            gameObject.SetActive(false);

            _abilityIncrease01 = 0;
            _abilityIncrease02 = 0;
            _abilityIncrease03 = 0;
        }

        /// <summary>
        /// At max level the upgrade button is disabled and "-" is shown. Otherwise the total price
        /// is shown, and the button is enabled only when it is above zero, so with nothing queued
        /// the price is 0 and the button is off.
        /// </summary>
        public void RefreshImmediateValueText()
        {
            if (isMaxLevel)
            {
                buttonUpgrade.isEnabled = false;
                _immediatelyGold.text = "-";
            }
            else
            {
                int totalSkillPointPrice = GetTotalSkillPointPrice();
                _immediatelyGold.text = totalSkillPointPrice.ToString();
                buttonUpgrade.isEnabled = totalSkillPointPrice > 0 ? true : false;
            }
        }

        /// <summary>
        /// Sums the queued counts of every row, hidden ones included.
        /// </summary>
        public int GetTotalIncreaseCount()
        {
            int count = 0;
            for (int i = 0; i < skillAbilityList.Count; i++)
            {
                count += skillAbilityList[i].abilityIncreaseCount;
            }
            return count;
        }

        /// <summary>
        /// Sums each row's own price for its queued increases; OnImmediatelyClick and
        /// RefreshImmediateValueText compare or show this total.
        /// </summary>
        public int GetTotalSkillPointPrice()
        {
            int count = 0;
            for (int i = 0; i < skillAbilityList.Count; i++)
            {
                count += skillAbilityList[i].GetTotalSkillPointPrice();
            }
            return count;
        }

        /// <summary>
        /// Whenever the popup is hidden, outside application quit, the parent panel clears its slot
        /// selection and is told the detail popup has closed.
        /// </summary>
        public void OnDisable()
        {
            if (quiting == true)
            {
                return;
            }

            // 무조건 선택된 스킬 슬롯을 초기화
            if (_parentPanel != null)
            {
                _parentPanel.isSelectSkillSlot = false;
                _parentPanel.OnDetailPopupExit();
            }
        }

        void OnApplicationQuit()
        {
            quiting = true;
        }
    }
}
