/*
 * Shows the details of one gear item, found by its serial number, and offers actions on it. Open
 * checks the serial against the inventory, stores it, resets the max-level toggle and calls
 * OnRefresh, which loads the item and its table data and then redraws the title, level, options,
 * lock, gear set and buttons. The fields glove, gearData, setData, representOption and setItem are
 * shared across those steps, so UpdateGearSet must run before UpdateGearSetOption. The button
 * handlers switch the game mode with the item passed in an intent, raise the equip, unequip or
 * close events, or send a lock request whose reply is broadcast to the UI.
 */
using System;
using Evdebex;
using Evdebex.GameItem;
using TelteRex;
using Evdebex.Xml;
using Evdebex.StringTable;
using Evdebex.Constants;
using Evdebex.GearSet;
using Champion;
using Champion.SceneManagement;
using Champion.UI;
using Champion.UI.Gear;
using GloveDataExtension;
using UnityEngine;

namespace Champion.UI.Gear
{
    public class UIGearDetailView : MonoBehaviour
    {
        #region Component

        [SerializeField]
        private UIGearListItem	_gearIcon = null;
        [SerializeField]
        private UIGearOptionGroupContainer options = null;
        [SerializeField]
        private UIToggle toggleShowMaxLevel = null;
        [SerializeField]
        private UIWidgetStyleController styleMaxLevel = null;
        [SerializeField]
        private UIToggle        _notMaterial = null;
        [SerializeField]
		private UIToggle        toggleMaxLevel = null;
		[SerializeField]
		private UIToggle        toggleEquip = null;

		[SerializeField]
		private UIButton        _upgradeButton = null;
		[SerializeField]
		private UIButton        _exchangeButtons = null;
		[SerializeField]
		private UIButton        _equipButton = null;
		[SerializeField]
		private UIButton        _unEquipButton = null;
        [SerializeField]
        private GameObject[]    _toggleBtn = null;
        [SerializeField]
		private GameObject	    _optionChange = null;

        [SerializeField]
		private UILabel		    _gloveName = null;

        [SerializeField]
        private UIWidgetStyleController stylePremium = null;

        [SerializeField]
        private UITable tableGloveName = null;

        [SerializeField]
		private UILabel		    _gloveLevel = null;
        [SerializeField]
        private UIScoringNaturalNumber scoringExp = null;

        [Header("Gear Set")]
        [SerializeField]
        private UIToggle toggleGearSet = null;
        [SerializeField]
        private UIToggle toggleGearSetActive = null;
        [SerializeField]
        private UIProgressBar progressGearSet = null;
        [SerializeField]
        private UIGearOption gearSetOption = null;
        [SerializeField]
        private Transform targetGearSetTooltip = null;

        #endregion

        public enum eSelect
        {
            NONE = 0,
            SLOT,
            LIST_ITEM,
            OPTION,
            LOOK,
        };

        public event Action<GearItem>   ClickEquip;
	    public event Action<GearItem>   ClickUnequip;

        public event Action<GearItem>   Closed;

        /// <summary>
        /// Serial of the shown gear; Open sets it to null for an unknown serial, and OnRefresh then
        /// returns without changing anything.
        /// </summary>
        private Nullable<Int64>		    gloveSn;
        private GearItem			    glove;		
        /// <summary>
        /// Filled from the item table in OnRefresh, then assigned again from the item itself in
        /// RefreshButtonState.
        /// </summary>
        private GearItemData		    gearData;
        private GearSetData setData;
        private GearOption representOption;
        /// <summary>
        /// Non-null only when the player's registered gear set is the set this gear belongs to; the
        /// tooltip then shows the player's set instead of the table entry.
        /// </summary>
        private GearSetItem setItem;

        /// <summary>
        /// Reads false when no toggle is assigned, and setting it has no effect then.
        /// </summary>
        private bool ShowMaxLevel
        {
            get { return (this.toggleShowMaxLevel != null && this.toggleShowMaxLevel.value); }
            set
            {
                if (this.toggleShowMaxLevel != null)
                    this.toggleShowMaxLevel.value = value;
            }
        }

        /// <summary>
        /// Needs glove to be set. Style index 1 marks the max-level view and 0 the current level.
        /// Options get MaxLevel or realLevel steps; for example a gear at level 3 of 10 shows 3
        /// steps, or 10 with the toggle on.
        /// </summary>
        private void UpdateOptions()
        {
            if (this.styleMaxLevel != null)
            {
                int index = (this.ShowMaxLevel ? 1 : 0);
                this.styleMaxLevel.Select(index);
            }

            if (this.options != null)
            {
                int stepCount = (this.ShowMaxLevel ? this.glove.MaxLevel : this.glove.realLevel);
                this.options.Set(this.glove, stepCount);
            }
        }

        /// <summary>
        /// Both the option list and the set option depend on ShowMaxLevel, so both are redrawn;
        /// representOption is kept as it is.
        /// </summary>
        public void OnChangeShowMaxLevel()
        {
            this.UpdateOptions();
            this.UpdateGearSetOption();
        }

        /// <summary>
        /// If the serial no longer resolves to an item, the previous display stays. glove and
        /// gearData must be assigned before the Update calls below, because each of them reads
        /// these fields.
        /// </summary>
        [MaldivesService(eMaldivesService.OnRefresh)]
		public void OnRefresh()
		{
			if(gloveSn.HasValue == false)
				return;

			GearItem found	= MonoSingleton<GameItemManager>.instance.GetGearItemFromSn(gloveSn.Value);
			if(found == null)
				return;
			this.glove		= found;
			this.gearData   = GameItemTable.Instance.GetGear(glove.id);

            if (this._gearIcon != null) 
                this._gearIcon.init(glove, gameObject, true, 1m, true);

            this.UpdateTitle();
			this.UpdateLevel();
            this.UpdateOptions();
            this.UpdateLock();
            this.UpdateGearSet();
			this.RefreshButtonState();
		}

        private void UpdateTitle()
        {
            if(this._gloveName != null)
                this._gloveName.text = StringTable.Instance.GetItem(gearData.nameID);

            if (this.stylePremium != null)
            {
                string styleId = EnumUtil<PremiumGearType>.Instance.GetEnumString(gearData.premiumGear);
                this.stylePremium.Select(styleId);
            }

            if (this.tableGloveName != null)
            {
                // The name and premium style can change the label's size, so the table is asked to
                // lay its children out again.
                this.tableGloveName.repositionNow = true;
            }
        }

        /// <summary>
        /// Finds the set containing this gear, picks its representative option and sets the
        /// registered and active toggles, the progress bar and the set option.
        /// </summary>
        private void UpdateGearSet()
        {
            // Gear Set Data
            setData = GearSetTable.Instance.Find(glove.id);
            // Reset here so that a gear with no set leaves no option from the previous gear.
            representOption = null;

            // 세트 등록여부
            GearSetItem playerSetItem = GameManager.player.GearSet;
            bool tryGearSet = (setData != null);
            bool activeGearSet = (tryGearSet && playerSetItem != null && setData.ID == playerSetItem.SetId);
            this.setItem = (activeGearSet ? playerSetItem : null);

            // 대표 효과
            if (setData != null)
            {
                // Uses the player's set rarity when the set is active, and otherwise a fixed
                // rarity of 6. The first option id that exists in the option table becomes the
                // representative option.
                int rarity = (activeGearSet ? playerSetItem.Rarity : 6);
                int[] options = setData.GetOptions(rarity);
                if (options != null)
                {
                    foreach (int optionId in options)
                    {
                        GearOption go = Evdebex.GameItem.GearOptionTable.Instance.Get(optionId);
                        if (go != null)
                        {
                            this.representOption = go;
                            break;
                        }
                    }
                }
            }

            // 등록 여부 UI
            if(toggleGearSet != null)
                toggleGearSet.value = tryGearSet;

            // 활성화 여부 UI
            if(toggleGearSetActive != null)
                toggleGearSetActive.value = activeGearSet;

            // For a gear outside any set, the progress bar and set option are left untouched after
            // the toggles are cleared.
            if(!tryGearSet)
                return;

            // 진행도 UI,(활성화 X)
            if (progressGearSet != null)
            {
                // The bar is hidden once the set is active. Otherwise it shows one minus the
                // progress, clamped to 0..1; for example a progress of 0.25 shows 0.75.
                progressGearSet.gameObject.SetActive(!activeGearSet);
                if (!activeGearSet)
                {
                    float setProgress = setData.GetProgress(MonoSingleton<GameItemManager>.instance.GetEquipGears());
                    progressGearSet.value = Mathf.Clamp01(1f - setProgress);
                }
            }

            // 대표 스탯
            this.UpdateGearSetOption();
        }

        /// <summary>
        /// The level is 1 when the player has no set. Otherwise it is the set's MaxLevel or Level,
        /// following the max-level toggle.
        /// </summary>
        private void UpdateGearSetOption()
        {
            GearSetItem playerSetItem = GameManager.player.GearSet;

            if (gearSetOption != null)
            {
                int level = 1;
                if (playerSetItem != null)
                    level = (this.ShowMaxLevel ? playerSetItem.MaxLevel : playerSetItem.Level);

                gearSetOption.Set(representOption, level);
            }
        }

        private void UpdateLock()
        {
            if (this._notMaterial != null)
                this._notMaterial.value = (glove != null && glove.NotMaterial);
        }

        private void UpdateLevel()
		{
            bool activeGlove = (glove != null);

            if (this._gloveLevel != null)
            {
                this._gloveLevel.gameObject.SetActive(activeGlove);
                if (activeGlove)
                    this._gloveLevel.text = StringTable.Instance.Format("Popup_GlovesInfo_LevelGuide", glove.realLevel, glove.MaxLevel);
            }

            if (scoringExp != null)
            {
                long exp = 0L;
                // The bar's upper bound comes from the constant table, not from the item.
                long maxExp = (int)(double)ConstantTable.Items[ConstantsType.MAX_GLOVE_EXP];

                if (glove != null)
                {
                    // A gear at max level shows a full bar whatever its stored Exp, and with no
                    // glove the bar shows 0.
                    exp = (glove.IsMaxLevel ? maxExp : glove.Exp);
                }

                scoringExp.Init(exp, 0L, maxExp);
            }
        }

        /// <summary>
        /// A request is sent only when the toggle differs from the item's stored flag, so
        /// UpdateLock writing the same value sends nothing. The callback ignores the result and
        /// broadcasts the returned item as "RefreshLockMark".
        /// </summary>
        public void OnChangeMaterialSelection()
        {
            if (glove == null || _notMaterial == null)
                return;
            if (_notMaterial.value != glove.NotMaterial)
            {
                GameItemService.RequestGearNotMaterial(glove.sn, _notMaterial.value, (result, resultGlove) =>
                {
                    UIManager.instance.Notify("RefreshLockMark", resultGlove);
                });
            }
        }

		public void OnClickUpgrade()
        {			
            ChangeGloveAction(GameType.GearUpgradeMode);
		}

        public void OnClickExchange()
		{
            ChangeGloveAction(GameType.GearGradeUpMode);
		}

        public void OnClickOptionChange()
        {
            ChangeGloveAction(GameType.GearOptionChangeMode);
        }

        /// <summary>
        /// Closes the current popup before switching mode and passes the shown gear under
        /// "TARGET_GEAR".
        /// </summary>
        private void ChangeGloveAction(GameType mode)
        {
            MonoSingleton<UIPopupManager>.instance.ClosePopup();

            Intent intent = new Intent();
            intent.AddIntentData<GearItem>("TARGET_GEAR", glove);

            MonoSingleton<GameManager>.instance.ChangeGameMode(mode, intent);
        }

		public void OnEquipInfoClick()
		{
            if (this.gearData == null)
                return;

            UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem("Popup_GlovesGainPath_Title"), StringTable.Instance.GetItem(this.gearData.acquisitionPath));
        }
        
		public void OnClickEquip()
		{
			if(ClickEquip != null)
				ClickEquip.Invoke(this.glove);
		}

		public void OnClickUnEquip()
		{
			if(ClickUnequip != null)
				ClickUnequip.Invoke(this.glove);
		}

        /// <summary>
        /// For a serial not found in the inventory, the view stays inactive and the earlier item
        /// fields are kept.
        /// </summary>
        public void Open(Int64 target)
        {
            if (MaldivesInventory.GetItem(GameItemCategory.GEAR, target) == null)
            {
                this.gloveSn = null;
                return;
            }

            this.gloveSn    = target;
            // Each open starts on the current-level view.
            this.ShowMaxLevel = false;

            OnRefresh();

            this.gameObject.SetActive(true);
        }

        /// <summary>
        /// Raises Closed after hiding the view, passing the last shown gear.
        /// </summary>
        public void Close()
        {
            this.gameObject.SetActive(false);

            if (null != this.Closed)
                this.Closed.Invoke(this.glove);
        }

		/// <summary>
		/// Hides the option-change object and every toggle button first. It then shows only the
		/// option-change object in GearModifyMode, or shows the toggle buttons and sets the button
		/// states in any other mode. _optionChange and _toggleBtn are used without null checks.
		/// </summary>
		private void RefreshButtonState()
        {
			if(glove == null)
				return;

			gearData = glove.GetItemData<GearItemData>();

			_optionChange.SetActive(false);
			for(int i = 0; i < _toggleBtn.Length; i++)
			{
				_toggleBtn[i].SetActive(false);
			}

            if (MonoSingleton<GameModeManager>.instance.curGameMode.ModeId == GameType.GearModifyMode)
            {   //옵션 변경
				_optionChange.SetActive(true);
            }
			else
			{   //강화,승급

				for(int i = 0; i < _toggleBtn.Length; i++)
				{
					_toggleBtn[i].SetActive(true);
				}

				if(toggleMaxLevel != null)
					toggleMaxLevel.value = glove.IsMaxLevel;

				//강화
				var parent = (glove.IsMaxLevel == false) ? _upgradeButton : _exchangeButtons;
				var disableType = (glove.IsMaxLevel == false) ? DisableUpgrade.IN_PROGRESS : DisableUpgrade.NOT_NEXT_GLOVE;

				if(parent != null)
					parent.isEnabled	= !gearData.IsDisableUpgrade(disableType);

				if(toggleEquip != null)
					toggleEquip.value = MonoSingleton<GameItemManager>.instance.IsEquip(glove);

			    if (_equipButton != null)
                {
                    _equipButton.isEnabled = MonoSingleton<GameItemManager>.instance.CanEquip(glove);

                    var customBtn = _equipButton.GetComponent<UICustomButton>();
                    if (customBtn != null)
                    {
                        // Chooses which message the button shows when pressed while disabled,
                        // based on the gear's disableEquip flag.
                        customBtn.SetDisableStringID(gearData.disableEquip ? "FeedBackToast_GearEquip_Fail" : "FeedbackToast_ArmorSlotUnlock");
                    }
                }  
					

				// The main glove can't be unequipped.
				if(_unEquipButton != null)

					_unEquipButton.isEnabled = (MonoSingleton<GameItemManager>.instance.IsMainGlove(glove) == false);
			}
        }

        #region Button Event

        /// <summary>
        /// An active set shows the player's set item and follows the max-level toggle; otherwise it
        /// shows the table's set data.
        /// </summary>
        public void OnPressSetTooltip()
        {
            if (setItem != null)
                UIGearSetTooltip.Show(targetGearSetTooltip, glove, setItem, this.ShowMaxLevel);
            else
                UIGearSetTooltip.Show(targetGearSetTooltip, glove, setData);
		}
        public void OnReleaseSetTooltip()
        {
            UIGearSetTooltip.Hide();
		}

        #endregion
    }
}
