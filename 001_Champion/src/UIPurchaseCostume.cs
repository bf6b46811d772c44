/*
 * Drives a costume popup. Init stores the event target and the costume, finds the costume's set
 * members and shop product, then fills in descriptions, icons and buttons and plays a preview
 * animation, in that order. UpdateCostumeDesc must run before UpdateButtons because it caches
 * exclusiveName, which the single-equip button reads. Face costumes take their own path: it fills
 * option gauges and training stat totals from the health club manager, and OnDetailStats packs
 * per-stat breakdowns into an Intent for a stats popup. Button handlers forward clicks to the
 * target with SendMessage, so the target must handle DoSetItemEquip, DoEquip and TryPurchase.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

using Evdebex;
using Evdebex.Achievement;
using Evdebex.Common;
using Evdebex.GameItem;
using Evdebex.Shop;
using Evdebex.Stat;
using Evdebex.StringTable;
using Evdebex.Xml;

/// <summary>
/// 코스튬 구매 팝업 스크립트
/// </summary>
[System.Obsolete("사용 안하는것으로 판단되니 참조 정리 후 제거합시다.")]
public class UIPurchaseCostume : MonoBehaviour
{
    /// <summary>
    /// Turned off while this popup is enabled and turned back on when it is disabled, through
    /// OnEnable and OnDisable.
    /// </summary>
    [SerializeField] private GameObject HideObject;

    // description labels
    [SerializeField]private UILabelHelper labelCosutmeName;
    [SerializeField]private UILabelHelper labelCosutmeDependency;
    [SerializeField]private UILabelHelper labelCosutmeDesc;
    [SerializeField]private UILabelHelper labelCosutmeDesc2;

    [SerializeField]private UILabelHelper labelFaceName;
    [SerializeField] private UICostumeOptionGauge dmg = null;
    [SerializeField] private UICostumeOptionGauge speed = null;
    [SerializeField] private UICostumeOptionGauge stamina = null;
    [SerializeField] private GameObject ethnicityInfo;
    // icon 
    [Header("Icon")]
    [SerializeField]private GameObject containerForSingle;
    [SerializeField]private GameObject containerForEthnicity;
    /// <summary>
    /// Every entry gets the current costume in UpdateCostumeImage and is locked while the player
    /// does not own it.
    /// </summary>
    [SerializeField]private CostumeListItem[] productItems;
    [SerializeField]private GameObject[] equipMarks;
    [SerializeField]private GameObject[] hideMarks;

    // set items
    [SerializeField]private GameObject containerForSet;
    [SerializeField]private UITable tableSetItem;
    /// <summary>
    /// Slots are filled by position from costumeSet. Slots past the end of the set are hidden.
    /// </summary>
    [SerializeField]private CostumeListItem[] setItems;

    // equip buttons
    [Header("Equip")]
    [SerializeField]private UITable tableEquipButtons;
    [SerializeField]private GameObject containerForEquip;
    [SerializeField]private Champion.UI.UICustomButton buttonEquipSingle;
    [SerializeField]private Champion.UI.UICustomButton buttonEquipSet;
    [SerializeField]private UILabelHelper labelEquipSingle;

    // purchase buttons
    [Header("Purchase")]
    [SerializeField]private GameObject containerForPurchase;
    [SerializeField]private UILabelHelper labelCondition;
    [SerializeField]private	UIButton buttonPurchase;
    [SerializeField]private Champion.UI.UIPriceItem priceItem;

    /// <summary>
    /// Set by Init. Almost every update method reads item without a null check, so Init must run
    /// before any of them.
    /// </summary>
    private CostumeItemData item = null;
    /// <summary>
    /// Stays null when the costume has no product row, and then UpdateButtonsForPurchase hides the
    /// purchase container.
    /// </summary>
    private ShopData productData = null;
    /// <summary>
    /// All items that share the costume's setType. The list can be empty or null, and either case
    /// makes isSet false.
    /// </summary>
    private List<CostumeItemData> costumeSet = null;

    // 종족특성 연출용
    [SerializeField] private GameObject btnFaceDetail;
    /// <summary>
    /// Indexed in the same order as the seven stat totals built in SetSummaryData, so it must hold
    /// no more than seven labels.
    /// </summary>
    [SerializeField] private UILabelHelper[] labelFaceStatList;

    /// <summary>
    /// Receives SendMessage calls from the click handlers. It is assigned only in Init.
    /// </summary>
    private GameObject target;
    /// <summary>
    /// Name of the face item that the costume needs but that is not equipped. It is cleared and
    /// recomputed on every UpdateCostumeDesc call.
    /// </summary>
    private string exclusiveName;

    /// <summary>
    /// Part types that can depend on a particular face. GetExclusiveItemName only looks at these
    /// types.
    /// </summary>
    private static HashSet<CostumeType> depenencyTypes = new HashSet<CostumeType> { CostumeType.Glasses, CostumeType.Hat, CostumeType.HAIR };

    /// <summary>
    /// Hides HideObject while the popup is visible. OnDisable turns it back on.
    /// </summary>
    public void OnEnable()
    {
        if (HideObject != null)
        {
            HideObject.SetActive(false);
        }
    }

    public void OnDisable()
    {
        if (HideObject != null)
        {
            HideObject.SetActive(true);
        }
    }

    /// <summary>
    /// Toggling the GameObject also fires OnEnable or OnDisable, which flips HideObject.
    /// </summary>
    public void Show(bool show)
    {
        this.gameObject.SetActive(show);
    }

    /// <summary>
    /// Keeps its value in the set button's enabled flag and not in a field. When buttonEquipSet is
    /// unassigned, it always reads false and writes are dropped.
    /// </summary>
    private bool isCompleteSet { get { return buttonEquipSet != null && buttonEquipSet.isEnabled; } set { if (buttonEquipSet != null) buttonEquipSet.isEnabled = value; } }
    private bool isSet { get { return costumeSet != null && costumeSet.Count > 0; } }

    /// <summary>
    /// A Face1 costume counts as a face even when it also belongs to a set. UpdateCostumeImage
    /// checks isFace before isSet.
    /// </summary>
    private bool isFace { get { return item.costumeType == CostumeType.Face1; } }
    private bool showEthnicity { set { if (containerForEthnicity != null) containerForEthnicity.SetActive(value); } }
    private bool showSingle { set { if (containerForSingle != null) containerForSingle.SetActive(value); } }
    private bool showSet { set { if (containerForSet != null) containerForSet.SetActive(value); } }
    private bool showEquip { set { if (containerForEquip != null) containerForEquip.SetActive(value); } }

    private bool showPurchase { set { if (containerForPurchase != null) containerForPurchase.SetActive(value); } }

    // 코스튬 정보를 UI에 출력.
    void UpdateCostumeDesc()
    {
        string name		= string.Empty;
        string dependency = string.Empty;
        string desc		= string.Empty;

        // Cleared first so that a costume with no missing dependency shows no stale name from an
        // earlier Init.
        exclusiveName = null;

        bool isEquipCostume = MonoSingleton<GameItemManager>.instance.IsEquipCostume(item.itemID);

        if (item != null)
        {
            name = StringTable.Instance.GetItem(item.nameID);

            exclusiveName = GetExclusiveItemName(item);

            if (!string.IsNullOrEmpty(exclusiveName))
            {
                // Built only when GetExclusiveItemName found a face item that is needed but not
                // equipped.
                dependency = StringTable.Instance.Format("Scene_Costum_Dependency_Title", exclusiveName);
            }

            // The condition text comes from the achievement's description, and only when the
            // achievement exists and its table row is found. Otherwise labelCondition is cleared.
            if (AchievementManager.Exists(item.achievementID))
            {
                AchievementData achievementData = AchievementTable.Instance.Get(item.achievementID);

                if (achievementData != null)
                {
                    desc = Achievement.GetDescText(achievementData);
                }
            }
        }

        if (labelCosutmeName != null)
        {
            labelCosutmeName.DoRefresh(name);
        }

        if (labelCosutmeDependency != null)
        {
            // A costume with no dependency ID always gets an empty dependency label, even if a
            // name was built above.
            if(item.dependencyID != 0)
            {
                labelCosutmeDependency.DoRefresh(dependency);
            }
            else
            {
                labelCosutmeDependency.DoRefresh(string.Empty);
            }
        }

        if (labelCondition != null)
        {
            labelCondition.DoRefresh(desc);
        }

        // For faces this step then overwrites the description and dependency labels with
        // face-specific content.
        UpdateCostumeDescLabel();
    }

    // 코스튬 타입에 따라 다른 설명 정보를 UI에 출력.
    void UpdateCostumeDescLabel()
    {
        if (item == null)
            return;

        // Faces hide both text labels and show the ethnicity panel in their place.
        if (item.costumeType == CostumeType.Face1)
        {
            if (labelCosutmeDesc != null)
                labelCosutmeDesc.gameObject.SetActive(false);

            if (labelCosutmeDesc2 != null)
                labelCosutmeDesc2.gameObject.SetActive(false);

            if (labelCosutmeDependency != null)
                labelCosutmeDependency.DoRefresh(string.Empty);

            if (ethnicityInfo != null)
            {
                ethnicityInfo.gameObject.SetActive(true);
                SetEthnicityStats();
            }
        }
        else
        {
            string desc = StringTable.Instance.GetItem(item.descID);

            if (labelCosutmeDesc != null)
            {
                labelCosutmeDesc.gameObject.SetActive(true);
                labelCosutmeDesc.DoRefresh(desc);
            }

            if (labelCosutmeDesc2 != null)
            {
                // The second label lists the other parts this costume occupies. With no such parts
                // it is hidden.
                if (item.IntrudePartArray.Count == 0)
                {
                    labelCosutmeDesc2.gameObject.SetActive(false);
                }
                else
                {
                    System.Text.StringBuilder stringBuild = new System.Text.StringBuilder();
                    int count = item.IntrudePartArray.Count;
                    List<CostumeType> list = item.IntrudePartArray;
                    for (int i = 0; i < count; i++)
                    {
                        // Unknown, Face2 and Face3 entries are skipped. When one of them comes
                        // last, a trailing ", " is left behind and removed below.
                        if (list[i] == CostumeType.Unknown || list[i] == CostumeType.Face2 || list[i] == CostumeType.Face3)
                            continue;

                        // Part names are localized with a key built from the enum name. For
                        // example, CostumeType.TOP looks up Common_Costume_TOP.
                        string part = string.Format("Common_Costume_{0}", list[i].ToString());
                        stringBuild.Append(StringTable.Instance.GetItem(part));

                        if (i != (count - 1))
                        {
                            stringBuild.Append(", ");
                        }
                    }

                    labelCosutmeDesc2.gameObject.SetActive(true);
                    // Example: for [TOP, Face2], TOP is written with ", " after it because it is
                    // not the last index, Face2 is skipped, and the trailing separator is cut off,
                    // leaving one name.
                    labelCosutmeDesc2.DoRefresh((stringBuild.ToString().EndsWith(", ") ? stringBuild.Remove(stringBuild.Length - 2, 2) : stringBuild).ToString());
                }
            }

            // 외형정보창 감추기.
            if (ethnicityInfo != null)
            {
                ethnicityInfo.gameObject.SetActive(false);
            }
        }
    }

    #region HealthClubProcess
    /// <summary>
    /// Adds up the displayed value of each given stat for the current costume, each one converted
    /// from the health club level that GetDetermineStatValue looks up.
    /// </summary>
    public long GetStat_Sum(params StatType[] types)
    {
        long sum = 0;

        foreach(StatType type in types)
        {
            sum += GetDetermineStatValue(type, item.itemID);
        }

        return sum;
    }

    /// <summary>
    /// Turns the health club training level for this stat and face into a value with the profile
    /// conversion.
    /// </summary>
    public long GetDetermineStatValue(StatType type, int faceid)
    {
        int level = MonoSingleton<HealthClubManager>.instance.GetCurCharStatLevel(type, faceid);

        return CommonLogicFunc.GetStatLevelToValue_forProfile(type, level, 1);
    }

    /// <summary>
    /// Owned faces get seven totals, in the order attack, speed, reflex, defence, HP, opponent
    /// attack down and opponent combination down. Faces the player does not own get a localized
    /// locked text in every label, and their detail button is hidden.
    /// </summary>
    private void SetSummaryData()
    {
        bool isOwnCostume = MonoSingleton<GameItemManager>.instance.IsOwnCostume(item.itemID);
        if (isOwnCostume)
        {
            List<long> attackDetails = new List<long>();

            // Each total adds the base, left and right variants of one stat. HP adds HP and
            // HPFixed instead.
            long attack_total = GetStat_Sum(StatType.Attack, StatType.AttackLeft, StatType.AttackRight);
            attackDetails.Add(attack_total);

            long speed_total = GetStat_Sum(StatType.MoveAttackSpeed, StatType.MoveAttackSpeedLeft, StatType.MoveAttackSpeedRight);
            attackDetails.Add(speed_total);

            long reflex_total = GetStat_Sum(StatType.AvoidRate, StatType.AvoidRateLeft, StatType.AvoidRateRight);
            attackDetails.Add(reflex_total);

            long defence_total = GetStat_Sum(StatType.DefendRate, StatType.DefendRateLeft, StatType.DefendRateRight);
            attackDetails.Add(defence_total);

            long hp_total = GetStat_Sum(StatType.HP, StatType.HPFixed);
            attackDetails.Add(hp_total);

            long attackdown_total = GetStat_Sum(StatType.oppenetAttackDown, StatType.oppenetAttackDownLeft, StatType.oppenetAttackDownRight);
            attackDetails.Add(attackdown_total);

            long combinationdown_total = GetStat_Sum(StatType.oppenetCombinationDown, StatType.oppenetCombinationDownLeft, StatType.oppenetCombinationDownRight);
            attackDetails.Add(combinationdown_total);

            for (int i = 0; i < labelFaceStatList.Length; i++)
            {
                // attackDetails always has seven entries, so a longer label array would index past
                // its end.
                labelFaceStatList[i].DoRefresh(attackDetails[i]);
            }

            btnFaceDetail.SetActive(true);
        }
        else
        {
            for (int i = 0; i < labelFaceStatList.Length; i++)
            {
                labelFaceStatList[i].DoRefresh(StringTable.Instance.GetItem("CostumePanel_CharacterTrainingStatsInfo_StatsCategoryValueLocked"));
            }

            btnFaceDetail.SetActive(false);
        }
    }
    #endregion

    // 외형 정보를 UI에 출력.
    void SetEthnicityStats()
    {
        if (labelCosutmeDependency != null)
        {
            // The face title and the guide text are looked up with keys built from the item ID.
            string keyTitle = string.Format("Common_FACE_Type_{0}", item.itemID);
            labelCosutmeDependency.DoRefresh(StringTable.Instance.GetItem(keyTitle));
        }

        // 얼굴 loc 키값
        if (labelFaceName != null)
        {
            string key = string.Format("Common_FACE_Name_{0}_TypeGuide", item.itemID);
            labelFaceName.DoRefresh(StringTable.Instance.GetItem(key));
            labelCosutmeDependency.DoRefresh(string.Empty);
        }

        // Only DMG, SPEED and STAMINA options are applied. A gauge with no matching option keeps
        // whatever value it last showed.
        List<CostumeOptionElem> optionElems = CostumeItemTable.Instance.GetCostumeOptionElemList(item.optionID);
        foreach (CostumeOptionElem elem in optionElems)
        {
            switch (elem.TypeID)
            {
                case CostumeItemOption.DMG:
                    if (dmg != null)
                    {
                        dmg.SetOptionValue(elem.ValueParam, UICostumeOptionGauge.CostumeOptionType.DMG);
                    }
                    break;
                case CostumeItemOption.SPEED:
                    if (speed != null)
                    {
                        speed.SetOptionValue(elem.ValueParam, UICostumeOptionGauge.CostumeOptionType.Speed);
                    }
                    break;
                case CostumeItemOption.STAMINA:
                    if (stamina != null)
                    {
                        stamina.SetOptionValue(elem.ValueParam, UICostumeOptionGauge.CostumeOptionType.Stamina);
                    }
                    break;
                case CostumeItemOption.NONE:
                default:
                    break;
            }
        }

        // Stat totals come last and depend on whether the player owns this face.
        SetSummaryData();
    }

    // 코스튬 이미지를 UI에 출력.
    void UpdateCostumeImage()
    {
        if (productItems != null)
        {
            // Ownership is checked once because every product icon shows the same costume.
            bool isOwnCostume = MonoSingleton<GameItemManager>.instance.IsOwnCostume(item.itemID);

            foreach (CostumeListItem productItem in productItems)
            {
                productItem.Init(item, null, true);
                productItem.SetLocked(isOwnCostume == false);
            }
        }

        bool isHideCostume = MonoSingleton<GameItemManager>.instance.IsHideCostume(item.itemID);
        // An equipped costume that is also hidden shows the hide mark and not the equip mark.
        bool isEquipCostume = MonoSingleton<GameItemManager>.instance.IsEquipCostume(item.itemID)
            && isHideCostume == false;

        if (equipMarks != null)
        {
            foreach (GameObject mark in equipMarks)
            {
                mark.SetActive(isEquipCostume);
            }
        }

        if (hideMarks != null)
        {
            foreach (GameObject mark in hideMarks)
            {
                mark.SetActive(isHideCostume);
            }
        }

        // Decides which icon container is visible: face first, then set, then single.
        if (isFace)
        {
            UpdateCostumeImageForEthnicity();
        }
        else if (isSet)
        {
            UpdateCostumeImageForSet();
        }
        else
        {
            UpdateCostumeImageForSingle();
        }
    }

    /// <summary>
    /// Shows only the single-icon container.
    /// </summary>
    void UpdateCostumeImageForSingle()
    {
        showSingle = true;
        showEthnicity = false;
        showSet = false;
    }

    /// <summary>
    /// Shows only the ethnicity container.
    /// </summary>
    void UpdateCostumeImageForEthnicity()
    {
        showSingle = false;
        showEthnicity = true;
        showSet = false;
    }

    // 코스튬세트 이미지를 UI에 출력.
    void UpdateCostumeImageForSet()
    {
        // Only the set container is shown. Each slot below is locked or unlocked by its own
        // member's ownership, not by the current costume's.
        showSingle = false;
        showSet = true;
        showEthnicity = false;

        if (setItems != null)
        {
            for (int i = 0; i < setItems.Length; i++)
            {
                CostumeListItem setItem = setItems[i];
                if (setItem == null)
                    continue;

                CostumeItemData data = null;
                if (costumeSet != null && i < costumeSet.Count)
                {
                    data = costumeSet[i];
                }

                bool hasData = (data != null);
                // Empty slots are deactivated so the table can close the gaps when it repositions.
                setItem.gameObject.SetActive(hasData);

                if (!hasData)
                    continue;

                setItem.Init(data, null, false);

                bool isOwnCostume = MonoSingleton<GameItemManager>.instance.IsOwnCostume(data.itemID);
                setItem.SetLocked(isOwnCostume == false);
            }
        }

        if (tableSetItem != null)
        {
            // Repositioning comes after the slots are toggled so the layout follows the final set
            // of active slots.
            tableSetItem.Reposition();
        }
    }

    // UI 정보 갱신.
    void UpdateButtons()
    {
        // Owned costumes get equip buttons and all others get purchase buttons. The two containers
        // are never shown together.
        bool isOwnCostume = MonoSingleton<GameItemManager>.instance.IsOwnCostume(item.itemID);
        if (isOwnCostume)
        {
            UpdateButtonsForEquip();
        }
        else
        {
            UpdateButtonsForPurchase();
        }
    }

    // 장비 착용 UI 정보 갱신.
    void UpdateButtonsForEquip()
    {
        showEquip = true;
        showPurchase = false;

        // The single and set buttons are both updated before the table is repositioned, because
        // UpdateButtonEquipSet may hide the set button.
        UpdateButtonEquipSingle();
        UpdateButtonEquipSet();

        if (tableEquipButtons != null)
        {
            tableEquipButtons.Reposition();
        }
    }

    // 장비 착용 단일 버튼 정보 갱신.
    void UpdateButtonEquipSingle()
    {
        // The equipped check also picks the button label below, so it is read even when
        // buttonEquipSingle is unassigned.
        bool isEquipCostume = MonoSingleton<GameItemManager>.instance.IsEquipCostume(item.itemID);
        if (buttonEquipSingle != null)
        {
            string disableText = null;

            // An equipped costume gives the equipped message. Only an unequipped costume can get
            // the dependency message.
            if (isEquipCostume)
            {
                disableText = StringTable.Instance.GetItem("FeedbackToast_EquippedAvatar");
            }
            else if (!string.IsNullOrEmpty(exclusiveName))
            {
                // The dependency message needs three things: a cached exclusiveName from
                // UpdateCostumeDesc, a nonzero dependency ID, and an equipped face that is missing
                // or different from that ID.
                if (item.dependencyID != 0)
                {
                    CostumeItemData faceItem = MonoSingleton<GameItemManager>.instance.GetEquipCostume(CostumeType.Face1);
                    if (faceItem == null || faceItem.itemID != item.dependencyID)
                    {
                        disableText = StringTable.Instance.Format("Scene_Costum_CanNotApplyDepen_Desc", exclusiveName);
                    }
                }
            }
            if (!string.IsNullOrEmpty(disableText))
            {
                // Any message disables the button with that text. Without a message the button is
                // re-enabled, which undoes a disable left from an earlier costume.
                buttonEquipSingle.SetDisable(disableText);
            }
            else
            {
                buttonEquipSingle.isEnabled = true;
            }
        }

        if (labelEquipSingle != null)
        {
            string key = isEquipCostume ? "Scene_Costum_Button_OfEquipment" : "Scene_Costum_Button_Equipment";
            labelEquipSingle.SetTextWithId(key);
        }
    }

    // 장비 착용 세트 버튼 정보 갱신.
    void UpdateButtonEquipSet()
    {
        // Asks whether this costume's set is the one currently equipped.
        bool equipSetCostume = MonoSingleton<GameItemManager>.instance.IsEquipSetCostume(item.setType);
        if (buttonEquipSet != null)
        {
            // The set button only appears for set members, and its enabled state is the
            // completeness worked out in Init.
            buttonEquipSet.gameObject.SetActive(isSet);
            buttonEquipSet.isEnabled = isCompleteSet;

            // A complete set that is already equipped shows the selected message. An incomplete
            // set shows the cannot-apply message. A complete set that is not equipped gets no
            // message.
            if (isSet && isCompleteSet && equipSetCostume)
            {
                buttonEquipSet.SetDisable(StringTable.Instance.Format("Scene_Costum_Button_Equipment_SetSelected"));
            }
            else if (isSet && !isCompleteSet)
            {
                buttonEquipSet.SetDisable(StringTable.Instance.Format("Scene_Costum_CanNotApplySet_Title"));
            }
        }
    }

    // 상점 UI 정보 갱신.
    void UpdateButtonsForPurchase()
    {
        // The purchase container is shown only when Init found a shop entry for this costume.
        bool isAssigned = (productData != null);

        showEquip = false;
        showPurchase = isAssigned;

        if (isAssigned)
        {
            if (buttonPurchase != null)
                buttonPurchase.isEnabled = true;

            if (priceItem != null)
            {
                // 초대장비는 종류변경필요.
                if (productData.priceItemId == ConsumeItemTable.Instance.GetGiftReceitItemID())
                    priceItem.SetPrice("GiftReceit", productData.priceAmount);
                else
                    priceItem.SetPrice(productData.priceType, productData.priceAmount);
            }
        }
    }

    //입력한 코스튬을 입은 캐릭터의 가능한 모션 실행 
    void UpdateAnimation()
    {
        // Uses the player object's AnimationHelper. Without one, no preview plays.
        AnimationHelper animHelper = GameManager.player.GetComponent<AnimationHelper>();
        if (animHelper == null)
            return;

        string animation = string.Empty;

        // Head parts share one preview clip. Faces and any other types not listed return before
        // subscribing, so no end handler is left attached.
        switch (item.costumeType)
        {
            case CostumeType.HAIR:
            case CostumeType.Hat:
            case CostumeType.Glasses:
                animation = "idle_CosPreview_Head";
                break;
            case CostumeType.TOP:
                animation = "idle_CosPreview_Top";
                break;
            case CostumeType.Bottom:
                animation = "idle_CosPreview_Bottom";
                break;
            case CostumeType.SHOES:
                animation = "idle_CosPreview_Shoes";
                break;
            case CostumeType.Accessory:
                animation = "idle_CosPreview_Belt";
                break;
            default:
                return;
        }

        // The handler removes itself when it runs, so each preview leaves no lasting subscription.
        animHelper.onFinished += OnPreviewAnimEnd;
        animHelper.Play(animation, false);
    }

    /// <summary>
    /// Puts the player back in the "Shop_Idle" idle no matter which clip finished, then
    /// unsubscribes.
    /// </summary>
    void OnPreviewAnimEnd(string animName)
    {
        string animation = "Shop_Idle";

        GameManager.player.Idle(animation);
        AnimationHelper animHelper = GameManager.player.GetComponent<AnimationHelper>();
        if (animHelper == null)
            return;

        animHelper.onFinished -= OnPreviewAnimEnd;
    }

    #region 파츠종속 처리

    /// <summary>
    /// Returns the localized name of the required face when the costume is a hair, hat or glasses
    /// part and the equipped Face1 is missing or has a different ID. Returns null in every other
    /// case, including when the dependency ID has no table row.
    /// </summary>
    private string GetExclusiveItemName(CostumeItemData item)
    {
        bool isExclusivePart = depenencyTypes.Contains(item.costumeType);
        if(isExclusivePart)
        {
            CostumeItemData equippedItem = MonoSingleton<GameItemManager>.instance.GetEquipCostume(CostumeType.Face1);
            if (equippedItem == null || equippedItem.itemID != item.dependencyID)
            {
                var exclusiveItem = CostumeItemTable.Instance.Get(item.dependencyID);
                if (exclusiveItem != null)
                {
                    return StringTable.Instance.GetItem(exclusiveItem.nameID);
                }
            }
        }

        return null;
    }

    #endregion

    /// <summary>
    /// 외부에서 해당 팝업창의 초기화를 진행합니다.
    /// 초기화 진행시 해당 UI가 표기됩니다.
    /// </summary>
    /// <param name="target">UI 이벤트를 보낼 object 입니다.</param>
    /// <param name="item">착용/구매 할 코스튬의 데이터 입니다.</param>
    public void Init(GameObject target, CostumeItemData item)
    {
        this.target = target;
        this.item = item;

        // Set membership is found by setType. Completeness is only recalculated for sets, and the
        // set button is hidden for other costumes anyway.
        costumeSet = CostumeItemTable.Instance.findAllSetItem(item.setType);
        if (isSet)
        {
            isCompleteSet = MonoSingleton<GameItemManager>.instance.IsCompleteSetCostume(costumeSet);
        }

        // productData is cleared first and only assigned when a product exists, so a costume with
        // no product has no shop data.
        productData = null;
        CostumeProductData product = CostumeProductTable.Instance.Get(item.itemID);
        if (product != null)
        {
            productData = ShopTable.Instance.Get(product.productId);
        }

        // Order matters: UpdateCostumeDesc caches exclusiveName before UpdateButtons reads it.
        UpdateCostumeDesc();
        UpdateCostumeImage();
        UpdateButtons();

        UpdateAnimation();
    }

    public void OnCancel()
    {
        Show(false);
    }

    public void OnClickEquipSet()
    {
        // Passes the whole set list so the target can equip every member.
        target.SendMessage("DoSetItemEquip", costumeSet);
    }

    public void OnClickEquipSingle()
    {
        target.SendMessage("DoEquip");
    }

    public void OnClickPurchase()
    {
        target.SendMessage("TryPurchase");
    }

    // 코스튬세트 이미지 버튼에 마우스 콜백.
    public void OnSetIconPress()
    {
        if (UIEventTrigger.current != null)
        {
            // The set member index is read from the part of the pressed object's name after the
            // first underscore. For example, a trigger named Icon_2 opens the tooltip for
            // costumeSet[2].
            string[] split = UIEventTrigger.current.gameObject.name.Split(new char[] { '_' });
            int index;
            // Names without an underscore or with a non-numeric second part are ignored. The
            // parsed index must still be within costumeSet.
            if (split.Length > 1 && System.Int32.TryParse(split[1], out index))
            {
                CostumeItemData costumeItem = costumeSet[index];

                UICostumeItemTooltip.OnTooltipStart(UIEventTrigger.current.gameObject, costumeItem);
            }
        }
    }

    public void OnSetIconRelease()
    {
        // Ends the tooltip that OnSetIconPress started.
        UICostumeItemTooltip.OnTooltipEnd();
    }

    public void OnDetailStats()
    {
        // Uses the same seven stat groups as SetSummaryData, and TOTAL is their sum.
        long attack_total = GetStat_Sum(StatType.Attack, StatType.AttackLeft, StatType.AttackRight);
        long speed_total = GetStat_Sum(StatType.MoveAttackSpeed, StatType.MoveAttackSpeedLeft, StatType.MoveAttackSpeedRight);
        long reflex_total = GetStat_Sum(StatType.AvoidRate, StatType.AvoidRateLeft, StatType.AvoidRateRight);
        long defence_total = GetStat_Sum(StatType.DefendRate, StatType.DefendRateLeft, StatType.DefendRateRight);
        long hp_total = GetStat_Sum(StatType.HP, StatType.HPFixed);
        long attackdown_total = GetStat_Sum(StatType.oppenetAttackDown, StatType.oppenetAttackDownLeft, StatType.oppenetAttackDownRight);
        long combinationdown_total = GetStat_Sum(StatType.oppenetCombinationDown, StatType.oppenetCombinationDownLeft, StatType.oppenetCombinationDownRight);
        long summary = attack_total + speed_total + reflex_total + defence_total + hp_total + attackdown_total + combinationdown_total;

        const string popupName = "StatsPopup";
        // The character name key is built from the face item's ID.
        string charName = StringTable.Instance.GetItem(string.Format("Common_FACE_Name_{0}", item.itemID));

        // The popup is only opened if it is not already showing, so repeated clicks do not stack
        // copies.
        if (!MonoSingleton<UIPopupManager>.instance.IsShowPopup(popupName))
        {
            Intent intent = new Intent();
            intent.AddIntentData("ATTACK", GetAttackDetail(StatType.Attack, StatType.AttackLeft, StatType.AttackRight));
            intent.AddIntentData("SPEED", GetAttackDetail(StatType.MoveAttackSpeed, StatType.MoveAttackSpeedLeft, StatType.MoveAttackSpeedRight));
            intent.AddIntentData("REFLEX", GetAttackDetail(StatType.AvoidRate, StatType.AvoidRateLeft, StatType.AvoidRateRight));
            intent.AddIntentData("DEFENCE", GetAttackDetail(StatType.DefendRate, StatType.DefendRateLeft, StatType.DefendRateRight));
            intent.AddIntentData("HP", GetAttackDetail(StatType.HP, StatType.HPFixed));
            intent.AddIntentData("OPPENENT_ATTACKDOWN", GetAttackDetail(StatType.oppenetAttackDown, StatType.oppenetAttackDownLeft, StatType.oppenetAttackDownRight));
            intent.AddIntentData("OPPENENT_COMBINATIONDOWN", GetAttackDetail(StatType.oppenetCombinationDown, StatType.oppenetCombinationDownLeft, StatType.oppenetCombinationDownRight));
            intent.AddIntentData("TOTAL", summary.ToString());
            intent.AddIntentData("CHAR_NAME", charName);
            UIPopupUtil.ShowPopup(popupName, intent, true);
        }
    }

    /// <summary>
    /// Returns a positional list: first one combined value per type, then one extra value per type,
    /// then an original/training pair per type. For three types that is 3 + 3 + 6 = 12 strings.
    /// </summary>
    private List<string> GetAttackDetail(params StatType[] types)
    {
        List<string> detailStat = new List<string>();

        foreach (StatType type in types)
        {
            detailStat.Add(GetStat_Sum_popup(item.itemID, type).ToString());
        }
        foreach (StatType type in types)
        {
            detailStat.Add(GetStatString_Extra_popup(type));
        }
        foreach (StatType type in types)
        {
            detailStat.Add(GetOriginalStatValue_popup(type).ToString());
            detailStat.Add(GetCurTrainingStatValue_popup(type, item.itemID).ToString());
        }

        return detailStat;
    }

    /// <summary>
    /// Adds up the combined popup value of each stat type.
    /// </summary>
    public long GetStat_Sum_popup(int faceid, params StatType[] types)
    {
        long sum = 0;

        foreach (StatType type in types)
        {
            sum += GetDetermineStatValue_popup(type, faceid);
        }

        return sum;
    }

    /// <summary>
    /// Adds the player's training level, extra level and health club level together, then converts
    /// the sum once, using the non-profile conversion.
    /// </summary>
    public long GetDetermineStatValue_popup(StatType type, int faceid)
    {
        int level = GameManager.player.stats.GetTrainingLevel(type);
        int extraLevel = GameManager.player.stats.GetExtraLevel(type);
        int level2 = MonoSingleton<HealthClubManager>.instance.GetCurCharStatLevel(type, item.itemID);

        return CommonLogicFunc.GetStatLevelToValue(type, level + extraLevel + level2, 0);
    }

    /// <summary>
    /// Converts only the player's own training level.
    /// </summary>
    public long GetOriginalStatValue_popup(StatType type)
    {
        int level = GameManager.player.stats.GetTrainingLevel(type);

        return CommonLogicFunc.GetStatLevelToValue(type, level, 0);
    }

    /// <summary>
    /// Returns a string, unlike the other popup helpers, because it goes straight into the detail
    /// list.
    /// </summary>
    public string GetStatString_Extra_popup(StatType type)
    {
        int level = GameManager.player.stats.GetExtraLevel(type);

        return CommonLogicFunc.GetStatLevelToValue_forProfile(type, level, 1).ToString();
    }

    /// <summary>
    /// Converts only the health club level for this face, with the same profile conversion as
    /// GetDetermineStatValue.
    /// </summary>
    public long GetCurTrainingStatValue_popup(StatType type, int faceid)
    {
        int level = MonoSingleton<HealthClubManager>.instance.GetCurCharStatLevel(type, faceid);

        return CommonLogicFunc.GetStatLevelToValue_forProfile(type, level, 1);
    }
}
