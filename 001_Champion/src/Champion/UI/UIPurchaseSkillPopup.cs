/*
 * Shows a popup for buying one skill from the skill tree, and carries out the purchase. OnCreate
 * reads the unlock state and the parent skill tree panel from the intent, writes the lock message,
 * then calls RefreshUI. RefreshUI fills the price, level, name, description and up to three
 * ability rows through either the clan branch or the normal branch. OnPurchaseClick checks
 * currency and skill points, then sends the clan or normal purchase request; on success the parent
 * panel is refreshed and this popup is hidden. Two static fields carry the skill ID across a
 * switch into training mode, and both are cleared whenever the popup opens or exits.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Maldives_PH2;
using TelteRex;
using Evdebex.Skill;
using Evdebex.Clan;
using Evdebex.StringTable;
using Champion.Game;

namespace Champion.UI
{
    public class UIPurchaseSkillPopup : UISkillPopupBase
    {
        /// <summary>
        /// Skill ID recorded when the player is sent to training for lack of skill points; zero
        /// means none is pending. It is static, so it outlives this popup, and OnCreate and OnExit
        /// both reset it to zero.
        /// </summary>
        public static int _skill_id;

        [SerializeField]
        private UISprite _skillIcon;

        [SerializeField]
        private UITexture iconSkill;

        [SerializeField]
        private GameObject _masterIcon;

        [SerializeField]
        private UILabel _skillName;

        [SerializeField]
        private UILabel _skillLevel;

        [SerializeField]
        private UILabel _skillDesc;

        [SerializeField]
        private UILabel price;

        [SerializeField]
        private UILabel priceInfo;

        [SerializeField]
        private UISprite priceIcon;

        [SerializeField]
        private UIToggle _showMaxLevel;

        [SerializeField]
        private UILabel unLockMessage;

        [SerializeField]
        private GameObject purchaseButton;

        [SerializeField]
        private List<UISkillOption> options;

        /// <summary>
        /// Skill tree panel that opened this popup, taken from the intent key SKILL_TREE_PANEL. The
        /// purchase callbacks refresh it and use its upgrade popup.
        /// </summary>
        private UISkillTreePanel _parentPanel;

        /// <summary>
        /// Color codes handed to each ability row: colorCodeMax when the max-level toggle is on,
        /// colorCodeDefault otherwise.
        /// </summary>
        [SerializeField]
        private string colorCodeMax;

        [SerializeField]
        private string colorCodeDefault;

        /// <summary>
        /// Whether the player data reports this skill as unlocked. It is set once per OnCreate and
        /// decides whether the purchase button is shown.
        /// </summary>
        private bool _unLock;

        public UIPurchaseSkillPopup()
        {
        }

        /// <summary>
        /// Sets up the popup for the skill held in the inherited skill field. base.OnCreate runs
        /// first because every later step reads this.skill. The intent must hold the parent panel
        /// under SKILL_TREE_PANEL, because the value is cast directly and a value of another type
        /// makes the cast throw.
        /// </summary>
        public override void OnCreate(Intent it)
        {
            base.OnCreate(it);
            this._unLock = MonoSingleton<PCDataManager>.instance.IsUnlockSkill(this.skill.Skill_ID);
            this.unLockMessage.text = string.Empty;
            this._parentPanel = (UISkillTreePanel)it["SKILL_TREE_PANEL"];
            // An unlocked skill is no longer new, so its badge is cleared and the panel redraws
            // both its per-skill and per-tab new markers.
            if (this._unLock)
            {
                NotificationExtension.ResetNewSkill(this.skill.Skill_ID);
                this._parentPanel.RefreshNewSkill();
                this._parentPanel.RefreshTabNewSkill();
            }
            // Only unlocked skills can be bought; locked ones hide the button and explain the
            // unlock condition instead.
            if (this._unLock)
            {
                this.purchaseButton.SetActive(true);
            }
            else
            {
                this.purchaseButton.SetActive(false);
                // A skill whose parent ID has no table entry is gated only by level, so the
                // message shows Unlock_LV as it is.
                if (!SkillTable.Instance.Exists(this.skill.Parent_Skill_ID))
                {
                    this.unLockMessage.text = string.Format(StringTable.Instance.GetItem("Scene_Skill_Management_UnlockConditionLV"), this.skill.Unlock_LV);
                }
                else
                {
                    Evdebex.Skill.SkillItemData skillItemData = SkillTable.Instance.GetSkillItemData(this.skill.Parent_Skill_ID);
                    this.unLockMessage.text = string.Empty;
                    if (skillItemData != null)
                    {
                        // With a parent skill, the message names that skill and shows Unlock_LV +
                        // 1, so Unlock_LV 4 is shown as 5. If the parent data comes back null, the
                        // message stays empty.
                        this.unLockMessage.text = string.Format(StringTable.Instance.GetItem("Scene_Skill_Management_UnlockConditionSkill"), StringTable.Instance.GetItem(skillItemData.Name), this.skill.Unlock_LV + 1);
                    }
                }
            }
            this.RefreshUI();
            // The statics are cleared after drawing, so any training detour recorded earlier is
            // dropped once this popup is opened again.
            UIPurchaseSkillPopup._beforeCheck = false;
            UIPurchaseSkillPopup._skill_id = 0;
        }

        /// <summary>
        /// Chooses the clan or normal layout. Both branches end by calling UpdateDefaultInfo and
        /// UpdateOptions, so either one fully redraws the popup.
        /// </summary>
        public void RefreshUI()
        {
            if (this.skill.IsClanSkill())
            {
                this.RefreshClanSkill();
            }
            else
            {
                this.RefreshNormalSkill();
            }
        }

        /// <summary>
        /// Draws a clan skill: the price, the clan button caption, the level line and the master
        /// icon, then the shared icon, name, description and ability rows.
        /// </summary>
        private void RefreshClanSkill()
        {
            short unlockClanLevel = 0;
            bool isLocked = (!SkillTable.Instance.GetUnlockClanLevel(this.skill.Skill_ID, out unlockClanLevel) || (MonoSingleton<ClanManager>.instance.clanInfo != null && unlockClanLevel > MonoSingleton<ClanManager>.instance.clanInfo.Level));
            string arg = StringTable.Instance.Format("Common_AchievementDesc_CLAN_LEVEL", new object[]
            {
                unlockClanLevel
            });
            object clanLevel = 0;
            if (MonoSingleton<ClanManager>.instance.clanInfo != null)
            {
                clanLevel = MonoSingleton<ClanManager>.instance.clanInfo.Level;
            }
            string arg2 = StringTable.Instance.Format("Common_AchievementRate", new object[]
            {
                clanLevel,
                unlockClanLevel
            });
            string key = (!isLocked) ? "Scene_Costum_Condition_Des_Completed" : "Scene_Costum_Condition_Des_Yet";
            // The price is formatted with n0, so 12500 becomes 12,500 under a culture that groups
            // digits with commas.
            this.price.text = StringTable.Instance.Format("Popup_PurchaseSkill_BuyValue", new object[]
            {
                this.skill.PurchasePriceValue.ToString("n0")
            });
            this.priceInfo.text = StringTable.Instance.GetItem("Popup_PurchaseSkill_ClanSkillOk_Button");
            // With the max-level toggle on, the level reads as max and the master icon shows;
            // otherwise a fixed level 1 is shown and the icon is hidden.
            if (this.MaxLevel)
            {
                this._skillLevel.text = StringTable.Instance.GetItem("Popup_PurchaseSkill_SkillLevel_LvMax");
                this._masterIcon.SetActive(true);
            }
            else
            {
                // Clan skills use the Popup_SkillInfo_SkillLevel key here, while normal skills use
                // Popup_PurchaseSkill_SkillLevel.
                this._skillLevel.text = StringTable.Instance.Format("Popup_SkillInfo_SkillLevel", new object[]
                {
                    1
                });
                this._masterIcon.SetActive(false);
            }
            this.UpdateDefaultInfo();
            this.UpdateOptions();
        }

        /// <summary>
        /// Draws the same widgets as the clan branch, but with the normal-skill caption and level
        /// key. The whole method is skipped when no skill is set, which leaves the widgets as they
        /// were.
        /// </summary>
        private void RefreshNormalSkill()
        {
            if (this.skill != null)
            {
                this.price.text = StringTable.Instance.Format("Popup_PurchaseSkill_BuyValue", new object[]
                {
                    this.skill.PurchasePriceValue.ToString("n0")
                });
                this.priceInfo.text = StringTable.Instance.GetItem("Popup_PurchaseSkill_SkillOk_Button");
                if (this.MaxLevel)
                {
                    this._skillLevel.text = StringTable.Instance.GetItem("Popup_PurchaseSkill_SkillLevel_LvMax");
                    this._masterIcon.SetActive(true);
                }
                else
                {
                    this._skillLevel.text = StringTable.Instance.Format("Popup_PurchaseSkill_SkillLevel", new object[]
                    {
                        1
                    });
                    this._masterIcon.SetActive(false);
                }
                this.UpdateDefaultInfo();
                this.UpdateOptions();
            }
        }

        /// <summary>
        /// Handles the buy button through three gates in order: currency, then skill points, then
        /// skill kind. A failed currency check returns early, and this method then shows no further
        /// popup.
        /// </summary>
        public void OnPurchaseClick()
        {
            long purchasePriceValue = this.skill.PurchasePriceValue;
            // Price types C and G both go through UIPopupShortcut.CheckMoney with the skill price;
            // any other type skips the currency check.
            bool flag = this.skill.PurchasePriceType == "C";
            if (flag)
            {
                bool flag2 = !UIPopupShortcut.CheckMoney(purchasePriceValue, true, true, false);
                if (flag2)
                {
                    return;
                }
            }
            else
            {
                bool flag3 = this.skill.PurchasePriceType == "G";
                if (flag3)
                {
                    bool flag4 = !UIPopupShortcut.CheckMoney(purchasePriceValue, true, true, false);
                    if (flag4)
                    {
                        return;
                    }
                }
            }
            // The player's SkillPoint is compared with the same PurchasePriceValue. When it is
            // lower, a popup offers to go to training instead of buying.
            bool flag5 = MonoSingleton<PCDataManager>.instance.SkillPoint < this.skill.PurchasePriceValue;
            if (flag5)
            {
                // The left button records the pending skill in both statics before switching the
                // game mode to SkillCoachMode, so the ID is already set when the mode change runs.
                UIPopupActivity.OnClickAction leftBtn = delegate()
                {
                    UIPurchaseSkillPopup._beforeCheck = true;
                    UIPurchaseSkillPopup._skill_id = this.skill.Skill_ID;
                    MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.SkillCoachMode);
                };
                UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem("Popup_Skill_Management_GoTraining_Title"), StringTable.Instance.GetItem("Popup_Skill_Management_GoTraining_Desc"), true, leftBtn, null, null, null);
            }
            else
            {
                // Clan skills need a confirmation popup whose button runs PurchaseClanSkill;
                // normal skills are requested at once.
                bool flag6 = this.skill.IsClanSkill();
                if (flag6)
                {
                    UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem("Scene_Skill_ClanCategory_BuyTitle"), StringTable.Instance.GetItem("Popup_Skill_ClanCategory_BuyGuide"), true, new UIPopupActivity.OnClickAction(this.PurchaseClanSkill), null, null, null);
                }
                else
                {
                    this.PurchaseNormalSkill();
                }
            }
        }

        private void PurchaseClanSkill()
        {
            // Skill_ID is narrowed to short for the clan request. On success the panel redraws and
            // this popup hides; on failure a server error popup is shown and this popup stays
            // open.
            MonoSingleton<ClanManager>.instance.RequestPurchaseClanSkill((short)this.skill.Skill_ID, delegate (MaldivesResult result, string remainMoneyType, long remainMoneyAmount, ClanSkillItem clanSkillItem)
            {
                bool isSuccess = result.isSuccess;
                if (isSuccess)
                {
                    this._parentPanel.RefreshUI();
                    this.OnExit();
                }
                else
                {
                    UIPopupShortcut.CreateServerRequestFailed(result, null, 0);
                }
            });
        }

        /// <summary>
        /// Requests the purchase. On success it hands off to the panel's upgrade popup for the same
        /// skill, then shows the acquired popup.
        /// </summary>
        private void PurchaseNormalSkill()
        {
            SkillService.PurchaseSkill(this.skill.Skill_ID, delegate (MaldivesResult result, Evdebex.Skill.SkillItem skill)
            {
                bool isSuccess = result.isSuccess;
                if (isSuccess)
                {
                    // Intent for the upgrade popup: the same skill ID, the panel itself, and
                    // EFFECT_PLAY set to false.
                    Intent intent = new Intent();
                    intent["SKILL_ID"] = this.skill.Skill_ID;
                    intent["EFFECT_PLAY"] = false;
                    intent["SKILL_TREE_PANEL"] = this._parentPanel;
                    this._parentPanel.RefreshUI();
                    // The panel is refreshed first so it reflects the purchase. The upgrade popup
                    // is then activated before its OnCreate runs, so it is live when it is set up.
                    this._parentPanel._upgradePopup.gameObject.SetActive(true);
                    this._parentPanel._upgradePopup.OnCreate(intent);
                    this.OnExit();
                    // The name and description are copied from this popup's labels, which are
                    // still filled because OnExit only deactivates the object.
                    Intent intent2 = new Intent();
                    intent2["SKILL_ID"] = this.skill.Skill_ID;
                    intent2["SKILL_NAME"] = this._skillName.text;
                    intent2["SKILL_DESC"] = this._skillDesc.text;
                    UIPopupUtil.ShowPopup("SkillAcquiredPopup", intent2, true);
                }
                else
                {
                    UIPopupShortcut.CreateServerRequestFailed(result, null, 0);
                }
            });
        }

        /// <summary>
        /// Fills the icon, the colored name and the description; each widget is skipped when it is
        /// not assigned.
        /// </summary>
        private void UpdateDefaultInfo()
        {
            if (this.iconSkill != null)
            {
                this.iconSkill.Set(this.skill);
            }
            if (this._skillName != null)
            {
                string skillTypeName = StringTable.Instance.GetSkillTypeName(this.skill.Skill_Type);
                string skillName = StringTable.Instance.GetSkillName(this.skill.Skill_ID);
                // The name is built from the skill-type name and the skill name through a color
                // format key.
                this._skillName.text = StringTable.Instance.Format("Popup_PurchaseSkill_SkillName_Color", new object[]
                {
                    skillTypeName,
                    skillName
                });
            }
            if (this._skillDesc != null)
            {
                this._skillDesc.text = StringTable.Instance.GetItem(this.skill.SkillDescID);
            }
        }

        /// <summary>
        /// Rows 0, 1 and 2 map to ability groups 1, 2 and 3 inside SetOption.
        /// </summary>
        private void UpdateOptions()
        {
            this.SetOption(this.skill, 0);
            this.SetOption(this.skill, 1);
            this.SetOption(this.skill, 2);
        }

        /// <summary>
        /// True only when the toggle exists and is on; a missing toggle means the normal level
        /// view.
        /// </summary>
        private bool MaxLevel
        {
            get
            {
                return this._showMaxLevel != null && this._showMaxLevel.value;
            }
        }

        /// <summary>
        /// Fills one ability row, and ignores any row index past the end of the options list. It
        /// reads the ability list for group optionIdx + 1 and takes its last entry in max view or
        /// its first entry otherwise. A null or empty list hides the row.
        /// </summary>
        private void SetOption(Evdebex.Skill.SkillItemData data, int optionIdx)
        {
            bool noOptionWidget = this.options == null || optionIdx >= this.options.Count;
            if (!noOptionWidget)
            {
                UISkillOption optionWidget = this.options[optionIdx];
                Evdebex.Skill.SkillAbilityItemData skillAbilityItemData = null;
                if (data != null)
                {
                    List<Evdebex.Skill.SkillAbilityItemData> abilityData = data.GetAbilityData(optionIdx + 1);
                    // For a list of five entries, max view uses index 4 and normal view uses index
                    // 0.
                    if (this.MaxLevel)
                    {
                        if (abilityData != null && abilityData.Count > 0)
                        {
                            skillAbilityItemData = abilityData[abilityData.Count - 1];
                        }
                    }
                    else
                    {
                        if (abilityData != null && abilityData.Count > 0)
                        {
                            skillAbilityItemData = abilityData[0];
                        }
                    }
                }
                bool hasAbility = skillAbilityItemData != null;
                // The row is shown only when an entry was found, and only then does it get its
                // color and data.
                optionWidget.SetActive(hasAbility);
                if (hasAbility)
                {
                    string colorCode = this.MaxLevel ? this.colorCodeMax : this.colorCodeDefault;
                    optionWidget.SetColorCode(colorCode);
                    optionWidget.SetOption(data, skillAbilityItemData);
                }
            }
        }

        /// <summary>
        /// Hides the popup and clears the training statics, so a later open starts with no pending
        /// skill.
        /// </summary>
        public void OnExit()
        {
            base.gameObject.SetActive(false);
            UIPurchaseSkillPopup._beforeCheck = false;
            UIPurchaseSkillPopup._skill_id = 0;
        }

        /// <summary>
        /// Set to true together with _skill_id when the player is sent to training, and reset to
        /// false on every open and exit of this popup.
        /// </summary>
        public static bool _beforeCheck = false;
    }
}
