/*
 * Builds the sponsor management screen: on entry it creates one list item per VIP entry under the
 * grid, or refreshes the existing items, then picks a default sponsor and redraws the detail area
 * from the current selection. The selection is held in two properties, Selection and
 * SelectionInfo, which only Select changes, and every change ends in UpdateSelectionInfo. That
 * method fills the texture, description and level label, then updates the list-button notification
 * and the equip button. Equipping goes through VipManager; on success a callback refreshes the
 * equip button, every list item and the item slots.
 */
using DG.Tweening;
using Evdebex.Constants;
using Evdebex.GameItem;
using Evdebex.Rewards;
using Evdebex.Shop;
using Evdebex.StringTable;
using Evdebex.Vip;
using Evdebex.Xml;
using TelteRex;
using System.Collections.Generic;
using UnityEngine;

namespace Champion.UI.Sponsor
{
    public class UISponsorManagePanel : UIPanelActivity, ISelectableContainer
    {
        [SerializeField]
        UITexture textureSponsor;
        [SerializeField]
        UILabelHelper labelDesc;
        [SerializeField]
        UINotificationIcon newIconListButton;
        [SerializeField]
        UICustomButton buttonEquip;
        [SerializeField]
        string stringIdLocked;
        [SerializeField]
        string stringIdEquipped;
        [SerializeField]
        UIGrid grid;
        [SerializeField]
        GameObject prefabListItem;
        [SerializeField]
        UIStaffEffect staffEffectUI;
        [SerializeField]
        UILabelHelper sponsorLevel;

        /// <summary>
        /// Keyed by Vip_ID; stays null until the first InitSponsorList, and that null check is how
        /// the panel knows whether the list was already built.
        /// </summary>
        Dictionary<int, UISponsorListItem> sponsorItems;

        /// <summary>
        /// Selection and SelectionInfo are set together in Select; SelectionInfo is null when the
        /// selected object is not a UISponsorListItem.
        /// </summary>
        public ISelectable Selection { get; private set; }
        public VipInfo SelectionInfo { get; private set; }

        public override void OnEnter()
        {
            base.OnEnter();

            // 스폰서 리스트를 초기화한다.
            InitSponsorList();
            // Must run after InitSponsorList, because SelectDefaultItem looks the default sponsor
            // up in sponsorItems.
            SelectDefaultItem();
            // 스폰서 UI 갱신
            if (staffEffectUI != null)
            {
                // The staff effect UI is handed UpdateSelectionInfo as a callback, so it can
                // trigger a redraw of the detail area.
                staffEffectUI.Init(UpdateSelectionInfo);
            }
            // Called explicitly because SelectDefaultItem only reaches Select when the default
            // sponsor has a list item; without this call the detail area would stay stale in that
            // case.
            UpdateSelectionInfo();
        }

        /// <summary>
        /// 스폰서 리스트를 초기화한다.
        /// </summary>
        public void InitSponsorList()
        {
            // On re-entry the existing items are only refreshed, so items are created once per
            // panel instance; entries added to vipList later get no list item.
            if (sponsorItems != null)
            {
                foreach (var item in sponsorItems.Values)
                {
                    item.Refresh();
                }
                return;
            }

            sponsorItems = new Dictionary<int, UISponsorListItem>();

            foreach (var item in VipManager.instance.vipList)
            {
                UISponsorListItem listItem = GameObjectUtils.AttatchObject<UISponsorListItem>(grid.transform, prefabListItem);
                // Items that fail to attach are skipped and get no dictionary entry, so they can
                // never be chosen as the default.
                if (listItem == null)
                    continue;

                listItem.Init(this, item);
                listItem.name = string.Format("Sponsor {0}", item.Vip_ID);

                // Indexer assignment: a later entry with the same Vip_ID replaces the earlier one
                // in the lookup.
                sponsorItems[item.Vip_ID] = listItem;
            }

            // 리스트 아이템 갱신.
            grid.repositionNow = true;
        }

        /// <summary>
        /// 기본 아이템을 선택한다.
        /// </summary>
        void SelectDefaultItem()
        {
            var defaultVip = GetDefaultSponsor();
            UISponsorListItem listItem = null;
            if (sponsorItems.TryGetValue(defaultVip.Vip_ID, out listItem))
            {
                // Clearing Selection when the default is already selected gets past Select's
                // equality check, so OnSelect and the redraw run again on re-entry; no OnDeselect
                // is sent in that case.
                if (Selection == (ISelectable)listItem)
                    Selection = null;

                Select(listItem);
            }
        }

        /// <summary>
        /// 기본으로 선정될 스폰서를 반환한다.
        /// </summary>
        VipInfo GetDefaultSponsor()
        {
            // The currently equipped sponsor always wins over the search functions below.
            VipInfo equipped = VipManager.instance.GetCurrentEquip();
            if (equipped != null)
                return equipped;

            List<VipInfo> vips = null;

            // The functions are tried in order, and the first element of the first non-empty
            // result is the default.
            VipManager.SearchSponsorFunc[] funcList = new VipManager.SearchSponsorFunc[]
            {
                VipManager.GetHighestGrade      // 장착 가능한 대상 16강 > 8강 > 4강 > 2강 > D
                ,VipManager.GetHighestProgress  // 장착 불가능한 대상 < 0% ... 100%>
                ,VipManager.GetSortedById       // 미해금 대상
            };

            foreach (var func in funcList)
            {
                // The loop returns on the first non-empty result, so at the start of each pass
                // vips is always null or empty, and every function receives the full vipList
                // rather than the previous function's output.
                if (vips == null  || vips.Count == 0)
                    vips = VipManager.instance.vipList;

                vips = func(vips);
                if (vips != null && vips.Count > 0)
                    return vips[0];
            }

            // Reached only when all three functions return nothing, for example with an empty
            // vipList.
            return null;
        }

        public void Select(ISelectable item)
        {
            // Selecting the item that is already selected does nothing, not even a redraw.
            if (Selection == item)
                return;

            var deselect = Selection;
            var listItem = item as UISponsorListItem;

            Selection = item;
            SelectionInfo = listItem != null ? listItem.SponsorInfo : null;

            // The new item gets OnSelect before the previous one gets OnDeselect.
            if (Selection != null)
                Selection.OnSelect();

            if (deselect != null)
                deselect.OnDeselect();

            UpdateSelectionInfo();
        }

        /// <summary>
        /// 선택된 스폰서 정보를 갱신한다.
        /// </summary>
        void UpdateSelectionInfo()
        {
            // 스폰서 텍스쳐
            var textureName = string.Empty;
            // With no selection, texture name and description stay empty, which hides the texture
            // and blanks the label.
            var description = string.Empty;

            if (SelectionInfo != null)
            {
                textureName = SelectionInfo.data.GetImageName(SelectionInfo.Current);
                int refinedChance = VipManager.instance.GetTotalChance(SelectionInfo);
                var descCondition = string.Empty;

                // The trigger factor is stored as a double in the constants table and shown as a
                // float.
                float factor = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.AchievementVipTriggerFactor);
                descCondition = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("VIPTriggerCondition_Disabled_Value", factor);

                // When the easy-activation staff option is active, the factor is raised and the
                // activated text replaces the disabled one; for example, factor 2 and
                // StaffSponsorActiveEasyValue 0.5 give the activated text formatted with 2.5.
                if (StaffManager.instance.IsPlayerStaffOfTypeActive(StaffOptionType.SponsorActiveEasy))
                {
                    factor += Constants.instance.StaffSponsorActiveEasyValue;
                    descCondition = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("VIPTriggerCondition_Activated_Value", factor);
                }
                
                // ItemDesc is a string-table format key that takes four arguments in this order:
                // total chance, condition text, brand name and VIP level.
                description = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(SelectionInfo.data.ItemDesc, refinedChance, descCondition
                                                                                                                                                                                                , VipManager.instance.GetBrandName(SelectionInfo.data.Id)
                                                                                                                                                                                                , VipManager.instance.GetVipLevel(SelectionInfo.data.Id));

                // Updated only when a sponsor is selected; with no selection, the level label
                // keeps its last value.
                sponsorLevel.DoRefresh(GetBrandLevelDesc(VipManager.instance.GetBrandType(SelectionInfo.Vip_ID)), VipManager.instance.GetVipLevel(SelectionInfo.Vip_ID));
            }

            // 텍스쳐
            if (textureSponsor != null)
            {
                // An empty texture name hides the texture object instead of setting an empty
                // texture.
                var isOn = !string.IsNullOrEmpty(textureName);
                textureSponsor.gameObject.SetActive(isOn);
                if (isOn)
                {
                    textureSponsor.SetTexture(textureName);
                }
            }
           
            // 설명
            if (labelDesc != null)
            {
                labelDesc.DoRefresh(description);
            }

            // Runs after the texture and description, even with no selection, so both buttons
            // always reflect the current SelectionInfo.
            UpdateNewIconListButton();
            UpdateEquipButton();
        }

        /// <summary>
        /// 브랜드 레벨 설명 문구를 가져온다.
        /// </summary>
        private string GetBrandLevelDesc(Evdebex.GameItem.GearBrandType type)
        {
            string desc = string.Empty;
            // Brand types not listed below return an empty string.
            switch (type)
            {
                case GearBrandType.Jab: desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_BoxBrandName_Jab");
                    break;
                case GearBrandType.Hook: desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_BoxBrandName_Hook");
                    break;
                case GearBrandType.Uppercut: desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_BoxBrandName_Uppercut");
                    break;
                case GearBrandType.Mega: desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_BoxBrandName_Mega");
                    break;
                default:
                    break;
            }
            return desc;
        }

        /// <summary>
        /// 새로운 아이템 아이콘을 갱신한다.
        /// </summary>
        void UpdateNewIconListButton()
        {
            if (newIconListButton == null)
                return;

            // The notification icon is hidden entirely when nothing is selected.
            var isOn = (SelectionInfo != null);
            newIconListButton.gameObject.SetActive(isOn);

            if (!isOn)
                return;

            newIconListButton.Format(SelectionInfo.Vip_ID);
            newIconListButton.Refresh();
        }

        /// <summary>
        /// 장착 버튼을 갱신한다.
        /// </summary>
        void UpdateEquipButton()
        {
            // Equipped takes precedence over locked; both labels come from string ids set in the
            // inspector.
            var isEquip = false;
            var canEquip = false;
            if (SelectionInfo != null)
            {
                isEquip = VipManager.instance.IsEquip(SelectionInfo.Vip_ID);
                canEquip = VipManager.instance.CanEquip(SelectionInfo.Vip_ID);
            }

            if (buttonEquip != null)
            {
                string disableLabel = null;
                if (isEquip)
                    disableLabel = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(stringIdEquipped);
                else if (!canEquip)
                    disableLabel = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(stringIdLocked);

                // The button is enabled only when the looked-up label is empty; any non-empty
                // label disables it and shows that text.
                if (string.IsNullOrEmpty(disableLabel))
                {
                    buttonEquip.isEnabled = true;
                }
                else
                {
                    buttonEquip.SetDisable(disableLabel);
                }
            }
        }

        /// <summary>
        /// 클릭 이벤트 : 리스트 버튼
        /// </summary>
        public void OnClickListButton()
        {
            if (SelectionInfo == null)
                return;

            var sponsorId = SelectionInfo.Vip_ID;

            // The selected sponsor's id is passed to the SponsorInfo screen under the intent key
            // "SPONSOR_ID".
            Intent intent = new Intent();
            intent.AddIntentData<int>("SPONSOR_ID", sponsorId);
            MonoSingleton<GameManager>.instance.Goto("SponsorInfo", intent);

            // The log action depends on whether a new notification exists for this sponsor at the
            // time of the click.
            var isNew = Champion.Game.NotificationExtension.Sponsor.Exist(sponsorId);
            var actionName = isNew ? LogBase.ActionName.SPONSOR_ICON_LIST_NEW : LogBase.ActionName.SPONSOR_ICON_LIST;
            LogManager.instance.UserAction(actionName, sponsorId.ToString());
        }

        /// <summary>
        /// 장착 버튼
        /// </summary>
        public void OnClickEquipButton()
        {
            // Clicking equip with no selection, or on the already equipped sponsor, does nothing.
            if (SelectionInfo == null || VipManager.instance.IsEquip(SelectionInfo.Vip_ID))
                return;

            var sponsorId = SelectionInfo.Vip_ID;
            VipManager.instance.Equip(sponsorId, (MaldivesResult result, List<VipInfo> sponsorList) => {
                // On failure the callback refreshes nothing.
                if (result.isSuccess)
                {
                    UpdateEquipButton();

                    foreach (var item in sponsorItems.Values)
                    {
                        // Each list item updates its own equip state by message name; only the
                        // equip button is redrawn here, not the whole detail area.
                        item.SendMessage("UpdateEquipState");
                    }
                    MonoSingleton<GameItemManager>.instance.UpdateSlot();
                }
            });
        }
    }
}
