/*
 * Shows a gear item's detail popup and picks its one action button from the player's inventory and
 * the shop. OnCreate reads the item either by id, which gives catalog data shown at max level, or
 * as an owned GearItem shown at its own level. It then fills the title, acquisition text, option
 * group and option guides. Last, it chooses between going to gear management, going to the shop or
 * showing no button. The chosen handler is stored as the base popup's OK action, and GotoUpgrade
 * and GotoShop each close the popup before navigating. The option background is resized one frame
 * after setup.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Evdebex.Shop;
using Evdebex.StringTable;

namespace Champion.UI.Gear {
    public class UIGearDetailPopup : UIPopupActivity {
        /// <summary>
        /// Where the popup was opened from; it only decides which user-action logs are sent.
        /// Invalid is also the value when the intent carries no FLOW_TYPE.
        /// </summary>
        public enum FlowType {
            Invalid,
            Sponsor,
            GameMessage
        }

        [Header("Common")]
        [SerializeField] private UILabelHelper labelTitle;
        [SerializeField] private UILabelHelper labelDesc;

        [Header("Gear")]
        [SerializeField] private Transform gearItemPos;
        [SerializeField] private GameObject gearPrefab;
        [SerializeField] UIGearOptionGroupContainer gearOption;
        [SerializeField] private UIGrid gridGuide;
        [SerializeField] private UIToggle[] gearOptionGuide;
        [SerializeField] private UIWidget optionBackground;
        [SerializeField] private UIWidget[] optionContents;
        [SerializeField] UILabelHelper gearLevelText;

        [Header("Button")]
        [SerializeField] private UIButton buttonOK;
        [SerializeField] private UILabelHelper labelButtonText;
        [SerializeField] private string stringIdHave;
        [SerializeField] private string stringIdUpgrade;
        [SerializeField] private string stringIdShop;

        private UIGearItem gearItem;
        private int itemId;
        private Evdebex.GameItem.GearItem item;

        private FlowType flowType;

        #region Flow
        /// <summary>
        /// Owned copy to open in gear management; it is filled only when the inventory lookup in
        /// OnCreate runs.
        /// </summary>
        private Evdebex.GameItem.GearItem inventoryItem;
        /// <summary>
        /// Filled by ShopService.IsSale together with shopCategory, which is later passed to the
        /// shop shortcut.
        /// </summary>
        private bool purchasable;
        private ShopCategory shopCategory;
        #endregion

        /// <summary>
        /// ITEM_ID wins over ITEM when both are present; with neither, itemId stays 0 and no view
        /// is built.
        /// </summary>
        public override void OnCreate(Intent it) {
            if(it.Contains("ITEM_ID")) {
                itemId = it.GetValue<int>("ITEM_ID");
                InitWithItemId(itemId);
            } else if(it.Contains("ITEM")) {
                item = it.GetValue<Evdebex.GameItem.GearItem>("ITEM");
                itemId = item.id;
                InitWithItem(item);
            }

            if(it.Contains("FLOW_TYPE")) {
                flowType = it.GetValue<FlowType>("FLOW_TYPE");
            }

            // When the item counts as purchased and the popup comes from Sponsor, the inventory
            // and shop lookups are skipped. inventoryItem then stays null and purchasable stays
            // false, so the flow falls to the hidden-button branch below.
            bool isPurchaseItem = TelteRex.MaldivesInventory.IsPurchasedItem(itemId);
            bool isGiftedItem = false;
            if(!isPurchaseItem || flowType != FlowType.Sponsor) {
                // An owned copy takes priority, and an upgradable copy is looked up only when none
                // is owned. Only the owned case marks the item as gifted.
                inventoryItem = GetHaveItem();

                if(inventoryItem == null) {
                    inventoryItem = GetUpgradableItem();
                } else {
                    isGiftedItem = true;
                }

                purchasable = ShopService.IsSale(itemId, out shopCategory);
            }

            // Button priority is owned item, then upgradable item, then shop sale, otherwise no
            // button. A flow with no case in a branch leaves the log name Invalid, and nothing is
            // sent.
            LogBase.ActionName logActionName = LogBase.ActionName.Invalid;
            if(isGiftedItem) {
                SetButton(GotoUpgrade, stringIdHave);
            } else if(inventoryItem != null) {
                SetButton(GotoUpgrade, stringIdUpgrade);

                switch(flowType) {
                    case FlowType.Sponsor: 
                        logActionName = LogBase.ActionName.SPONSOR_GEARPOPUP_OPEN_GOGEAR;
                        break;
                }
            }
            // 상점에서 구매 가능
            else if(purchasable) {
                SetButton(GotoShop, stringIdShop);

                switch(flowType) {
                    case FlowType.Sponsor: 
                        logActionName = LogBase.ActionName.SPONSOR_GEARPOPUP_OPEN_GOSHOP;
                        break;

                    case FlowType.GameMessage: 
                        logActionName = LogBase.ActionName.SYSMESSAGE_INFOPOPUP_GOSHOP;
                        break;
                }
            }
            else {
                SetButton(null, null);

                switch(flowType) {
                    case FlowType.Sponsor: 
                        logActionName = LogBase.ActionName.SPONSOR_GEARPOPUP_OPEN_DEFAULT;
                        break;
                }
            }

            if(logActionName != LogBase.ActionName.Invalid) 
                LogManager.instance.UserAction(logActionName);
        }

        // 장착 장비에 대한 정보보기
        private void InitWithItemId(int itemId) {
            // Catalog view: the level label shows max level over max level, for example 10/10,
            // because there is no owned item to take a level from.
            Evdebex.GameItem.GearItemData itemData = Evdebex.GameItem.GameItemTable.Instance.GetItemData(itemId) as Evdebex.GameItem.GearItemData;

            gearItem = GameObjectUtils.AttatchObject<UIGearItem>(gearItemPos, gearPrefab);
            int maxLevel = itemData.GetMaxLevel();
            if (gearItem != null) {
                gearItem.Set(itemData);
            }
            if (gearLevelText != null)
                gearLevelText.DoRefresh(maxLevel, maxLevel);

            SetTitle(itemData);
            SetDesc(itemData);
            SetOption(itemData);
        }

        // 인벤토리에 장착한 중인 장비 정보 보기
        private void InitWithItem(Evdebex.GameItem.GearItem item) {
            // Owned view: the level label shows the item's own level against its max, for example
            // 4/10. The icon gets the instance, so it can show level and max-level marks.
            Evdebex.GameItem.GearItemData itemData = Evdebex.GameItem.GameItemTable.Instance.GetItemData(item.id) as Evdebex.GameItem.GearItemData;

            gearItem = GameObjectUtils.AttatchObject<UIGearItem>(gearItemPos, gearPrefab);
            if (gearItem != null) {
                gearItem.Set(item);
            }
            if (gearLevelText != null)
                gearLevelText.DoRefresh(item.level, item.MaxLevel);
            
            SetTitle(itemData);
            SetDesc(itemData);
            SetOption(item);
        }

        private void SetTitle(Evdebex.GameItem.GearItemData gearData) {
            if(labelTitle == null) {
                return;
            }

            // Looks up the name key in the string table; null data clears the label instead.
            string title = gearData != null ? Evdebex.StringTable.StringTable.Instance.GetItem(gearData.nameID) : string.Empty;
            labelTitle.DoRefresh(title);
        }

        private void SetDesc(Evdebex.GameItem.GearItemData gearData) {
            if(labelDesc == null) {
                return;
            }

            // Same lookup as the title but with the acquisition path key.
            string desc = gearData != null ? Evdebex.StringTable.StringTable.Instance.GetItem(gearData.acquisitionPath) : string.Empty;
            labelDesc.DoRefresh(desc);
        }

        private void SetOption(Evdebex.GameItem.GearItemData gearData) {
            int maxLevel = gearData.GetMaxLevel();

            if(gearOption != null) {
                gearOption.Set(gearData);
            }

            // 렙6에 오픈되는 옵션 그룹 아이디
            for(int optionGroupIndex = 0; optionGroupIndex < 5; optionGroupIndex++) {
                int optionGroupId = gearData.GetOptionGroupId(optionGroupIndex);
                List<Evdebex.GameItem.GearOption> targetList = Evdebex.GameItem.GearOptionTable.Instance.GetOptions(optionGroupId);
                bool isLevel6 = targetList != null && targetList.Any(p => p.GroupType == Evdebex.GameItem.GearOptionGroupType.SoloMax);

                ShowOptionGuide(optionGroupIndex, isLevel6);
            }

            StartCoroutine(UpdateBackgroundDelay());
        }

        // 인벤토리에 장착한 중인 장비 정보에서 옵션을 보여줌
        private void SetOption(Evdebex.GameItem.GearItem item) {
            // 슬롯의 레벨업은 변경되므로
            if(gearOption != null) {
                gearOption.Set(item);
            }

            // For an owned item every guide toggle is turned off.
            if(gearOptionGuide != null) {
                for(int i = 0, end = gearOptionGuide.Length; i < end; i++) {
                    ShowOptionGuide(i, false);
                }
            }

            StartCoroutine(UpdateBackgroundDelay());
        }

        private void ShowOptionGuide(int index, bool show) {
            // Out-of-range indexes are ignored, so callers may loop over more slots than there are
            // toggles.
            if(gearOptionGuide == null || index < 0 || index >= gearOptionGuide.Length) {
                return;
            }

            UIToggle target = gearOptionGuide[index];
            if(target != null) {
                target.value = show;
            }
        }

        private void SetButton(OnClickAction action, string stringId) {
            // A null or empty string id hides the button. The action is still stored, so
            // SetButton(null, null) also clears any earlier handler.
            bool isShow = !string.IsNullOrEmpty(stringId);
            if(buttonOK != null) {
                buttonOK.gameObject.SetActive(isShow);
            }
            this._onOK = action;  // 나중에 close에 호출됨.

            if(!isShow) {
                return;
            }

            if(labelButtonText != null) {
                labelButtonText.SetTextWithId(stringId);
            }
        }
        #region Event
        public override void OnClose() {
        }
        #endregion

        #region Element Method
        private Evdebex.GameItem.GearItem GetUpgradableItem() {
            // Returns the first upgradable copy after ordering by GameItemManager.Sort, or null
            // when there is none.
            List<Evdebex.GameItem.GearItem> list = TelteRex.MaldivesBase<TelteRex.MaldivesInventory>.Instance.GetUpgradableItems(this.itemId);
            if(list == null || list.Count == 0) {
                return null;
            }

            if(list.Count > 1) {
                list.Sort(GameItemManager.Sort);
            }

            return list[0];
        }

        private Evdebex.GameItem.GearItem GetHaveItem() {
            // Same selection as GetUpgradableItem, but over owned copies.
            List<Evdebex.GameItem.GearItem> list = TelteRex.MaldivesBase<TelteRex.MaldivesInventory>.Instance.GetOwnedGears(this.itemId);
            if(list == null || list.Count == 0) {
                return null;
            }

            if(list.Count > 1) {
                list.Sort(GameItemManager.Sort);
            }

            return list[0];
        }

        private void GotoUpgrade() {
            // The popup is closed before navigating. The item serial is added only when an
            // inventory copy was found; otherwise gear management opens with an empty intent.
            MonoSingleton<UIPopupManager>.instance.ClosePopup();

            Intent intent = new Intent();
            if(inventoryItem != null) {
                intent.AddIntentData("ItemSn", inventoryItem.sn);
            }
            MonoSingleton<GameManager>.instance.Goto("GearManagementMode", intent);
            
            switch(flowType) {
                case FlowType.Sponsor:
                    LogManager.instance.UserAction(LogBase.ActionName.SPONSOR_GEARPOPUP_GOGEAR);
                    break;
            }
        }

        private void GotoShop() {
            MonoSingleton<UIPopupManager>.instance.ClosePopup();

            Intent intent = new Intent();
            // Sends the category that IsSale reported in OnCreate.
            intent.AddIntentData("ShopCategory", shopCategory);

            MonoSingleton<GameManager>.instance.Goto("ShopShortcut", intent);
            
            switch(flowType) {
                case FlowType.Sponsor:
                    LogManager.instance.UserAction(LogBase.ActionName.SPONSOR_GEARPOPUP_GOSHOP);
                    break;

                case FlowType.GameMessage:
                    LogManager.instance.UserAction(LogBase.ActionName.SYSMESSAGE_INFOPOPUP_BUTTON_GOSHOP);
                    break;
            }
        }
        #endregion

        #region Backgound Resize
        private IEnumerator UpdateBackgroundDelay() {
            // Waits one frame, so the active states set during option setup have applied before
            // heights are measured.
            yield return null;

            UpdateBackground();
        }

        /// <summary>
        /// Sets the background to the summed content height, then repositions the guide grid to fit
        /// it.
        /// </summary>
        public void UpdateBackground() {
            if(optionBackground == null) {
                return;
            }
            optionBackground.height = this.CalcBackgroundHeight();

            if(gridGuide != null) {
                gridGuide.Reposition();
            }
        }

        private int CalcBackgroundHeight() {
            // Sums the heights of option widgets active in the hierarchy. For example, active
            // widgets of 120 and 80 with an inactive one of 60 give 200, and no widgets give 0.
            int height = 0;
            if(optionContents != null) {
                foreach(UIWidget widget in this.optionContents) {
                    if(!widget.gameObject.activeInHierarchy) {
                        continue;
                    }

                    height += widget.height;
                }
            }

            return height;
        }
        #endregion
    }
}
