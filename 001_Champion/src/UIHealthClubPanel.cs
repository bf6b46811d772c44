/*
 * Runs the health club training screen: a scrolling list of sporting goods, training slots the
 * player fills with them, a preview of the stat exp and gym point cost those slots would give, and
 * a character switcher. Picking goods marks the unlocked slots; a slot's UIHealthClubNavigation
 * then spawns the item and calls back here to refresh the preview, and OnConfirm sends the filled
 * slots to HealthClubManager.TryTraining. Gym state is read from the HealthClubManager cached in
 * hcm by OnEnter. A tutorial mode lifts chosen panels above a black backdrop by depth, and
 * ResetDepths restores the saved depths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Evdebex.Resource;
using Evdebex.StringTable;
using Evdebex.Xml;
using Evdebex.Gym;
using Evdebex.Stat;
using Champion.UI;

public class UIHealthClubPanel : UIPanelActivity
{
    [Header("Prefab")]
    public GameObject tapAniPrefab;
    /// <summary>
    /// Prefab cloned by UIHealthClubNavigation.OnSelect into a slot's spawn point.
    /// </summary>
    public GameObject healthClubItem;

    [Header("오른쪽 위 GoodsList")]
    [SerializeField]
    private UIRecyclingScrollView equipGoodsScrollView;
    [SerializeField]
    private UILabelHelper labelUnlockCount;

    [Header("오른쪽 아래 트레이닝 시퀀스?")]
    [SerializeField]
    private UITrainingSlot[] trainingSlot;

    [Header("confirm button")]
    [SerializeField]
    private UICustomButton btnConfirm;
    [SerializeField]
    private UILabelHelper labelCost;

    [Header("캐릭터 타입 및 이름")]
    [SerializeField]
    private UILabelHelper labelCharType;
    [SerializeField]
    private UILabelHelper LabelCharName;

    [Header("스탯 정보 버튼")]
    [SerializeField]
    private UISprite spriteStatBtn;
    /// <summary>
    /// The arrow sprite name doubles as the stat popup state: DOWN_ICON means the popup is open and
    /// UP_ICON means it is closed.
    /// </summary>
    private const string UP_ICON = "icon_up";
    private const string DOWN_ICON = "icon_down";

    [SerializeField]
    private UIHealthClubStatPopup statPopup;

    /// <summary>
    /// Cached in OnEnter; most methods read gym state through it.
    /// </summary>
    private HealthClubManager hcm;

    /// <summary>
    /// Scale applied to each list entry as it is bound in OnMyGoodsScrolling.
    /// </summary>
    private Vector3 vecListSportingGoodsSize = new Vector3(0.78f, 0.78f, 0.78f);

    /// <summary>
    /// Goods id picked in the list and waiting for a slot; 0 means no selection.
    /// </summary>
    public int selectingGoodsID;
    private int curIdx;
    /// <summary>
    /// 0 means no character is chosen yet. InitCharList then picks the one whose costume is
    /// equipped, and LoadScene falls back to the equipped face.
    /// </summary>
    private int curCharId;

    public int CurCharID
    {
        get
        {
            return this.curCharId;
        }
    }

    private List<int> listChar = new List<int>();
    /// <summary>
    /// Cleared and handed to every filled slot's item in OnRefreshSlots.
    /// </summary>
    private Dictionary<int, int> dicLastPersent = new Dictionary<int, int>();
    /// <summary>
    /// Maps each stat type to the summed exp of the filled slots; SetSimulationExp rebuilds it.
    /// </summary>
    private Dictionary<StatType, int> dicSimulationExp = new Dictionary<StatType, int>();

    [SerializeField]
    private UITable previewTable;
    [SerializeField]
    private GameObject previewTitle;
    [SerializeField]
    private UIHealthClubStatItem[] previewStatsItem;
    /// <summary>
    /// Gym point cost of the current slot set, passed to TryTraining. It stays 0 when no slot is
    /// filled or during the tutorial.
    /// </summary>
    private int useGymPoint = 0;

    [SerializeField]
    private GameObject[] objEnableCharSelect;
    [SerializeField]
    private GameObject[] objDisableCharSelect;

    [SerializeField]
    private GameObject objMyCharSelect;

    // 튜토리얼 진행을 위해 depth를 쉽게 제어하기위해 만든 Panel.
    [Header("튜토리얼 관련")]
    [SerializeField]
    private UIPanel blackBG;
    [SerializeField]
    private UIPanel rootPanel;
    [SerializeField]
    public UIPanel previewPanel;
    [SerializeField]
    public UIPanel confirmPanel;
    [SerializeField]
    public GameObject bubbleText;

    /// <summary>
    /// Depth panel of the first list entry, captured by OnMyGoodsScrolling; the tutorial highlights
    /// it first and then the training slot row.
    /// </summary>
    [HideInInspector]
    public UIPanel targetPanel;

    /// <summary>
    /// Original depths of panels raised during the tutorial, keyed by panel; ResetDepths writes
    /// them back and clears the dictionary.
    /// </summary>
    private Dictionary<UIPanel, int> savedDepthDic = new Dictionary<UIPanel, int>();
    private BoxCollider targetPanelCollider;

    private int tutorialID;

    private UIPanel targetTapani;

    /// <summary>
    /// Depth of the black backdrop; tutorial elements are placed at offsets above it.
    /// </summary>
    public int depthBG { get; private set; }

    public override void OnEnter()
    {
        base.OnEnter();
        DontRemove = true;

        // Captured here because every tutorial depth is set relative to the backdrop.
        depthBG = blackBG.depth;

        // Paired with the -= in OnExit so repeated entries do not stack handlers.
        MonoSingleton<OutGameTutorialManager>.instance.OnEndStoryTelling += StartTutorial;

        // The tap animation gets its own UIPanel so its depth can be set above the backdrop.
        targetTapani = (UnityEngine.Object.Instantiate(tapAniPrefab, transform) as GameObject).AddComponent<UIPanel>();
        targetTapani.gameObject.SetActive(false);
        blackBG.gameObject.SetActive(false);
        bubbleText.SetActive(false);
        statPopup.gameObject.SetActive(false);

        selectingGoodsID = 0;
        OnRefreshDeactiveNavigation();
        spriteStatBtn.spriteName = UP_ICON;

        // The marker shows when the displayed character is the equipped one; with no character
        // chosen yet, the equipped one is the one shown.
        if (this.curCharId == 0)
        {
            objMyCharSelect.SetActive(true);
        }
        else
        {
            objMyCharSelect.SetActive(curCharId == MonoSingleton<HealthClubManager>.instance.GetCurEquipFaceID());
        }

        RemoveAllSlots();

        for (int i = 0; i < trainingSlot.Length; ++i)
        {
            trainingSlot[i].objChangeBtn.SetActive(false);
        }

        hcm = MonoSingleton<HealthClubManager>.instance;

        // When gym data is already loaded, the screen is built now; otherwise the same steps run
        // in OnResultGymInfo once the request returns.
        if (hcm.init)
        {
            OnRefreshMyGoods();
            OnRefreshSlotCheckUnlock();

            InitCharList();

            SetSimulationExp();

            for (int i = 0; i < objEnableCharSelect.Length; ++i)
            {
                // The character arrows are usable only with more than one owned character.
                objEnableCharSelect[i].SetActive(MonoSingleton<HealthClubManager>.instance.GetMyCharCount() > 1);
            }

            for (int i = 0; i < objDisableCharSelect.Length; ++i)
            {
                objDisableCharSelect[i].SetActive(MonoSingleton<HealthClubManager>.instance.GetMyCharCount() <= 1);
            }

            // Stops any earlier LoadScene poll so only one runs.
            StopAllCoroutines();
            StartCoroutine(LoadScene());
        }
        else
        {
            hcm.OnRequestGymInfo(() =>
            {
                OnResultGymInfo();
            });
        }

        // The post-increment plays the entry at the current index before moving past it; the
        // tutorial flags and index are then reset. Example: index 1 plays tutorialValues[1], and
        // the index returns to 0.
        if (hcm.isTutorialEnd)
        {
            UIStorytelling.Play(hcm.tutorialValues[hcm.storyTellingIndex++], null);
            hcm.isTutorial = false;
            hcm.isTutorialEnd = false;
            hcm.storyTellingIndex = 0;
        }
    }

    private void StartTutorial(int _tutorialID, List<int> valueList)
    {
        tutorialID = _tutorialID;
        hcm.tutorialValues = valueList;

        hcm.isTutorial = true;

        blackBG.gameObject.SetActive(true);

        // Each depth is saved before it is changed so ResetDepths can undo it.
        savedDepthDic[rootPanel] = rootPanel.depth;
        if (targetPanel != null)
        {
            savedDepthDic[targetPanel] = targetPanel.depth;
            targetPanelCollider = targetPanel.GetComponent<BoxCollider>();
            targetPanelCollider.enabled = true;
            // With blackBG at depth 10, the target goes to 12 above the backdrop, the tap
            // animation to 13, and the root panel to 0 below it.
            targetPanel.depth = depthBG + 2;
        }
        rootPanel.depth = 0;

        // Scrolling is frozen so the highlighted first entry stays under the tap animation.
        equipGoodsScrollView.enabled = false;
        targetTapani.depth = depthBG + 3;

        // targetPanel is set by OnMyGoodsScrolling for index 0; the tap animation is not moved
        // while it is unset.
        MoveTapani(targetPanel != null ? targetPanel.transform : null);
    }

    /// <summary>
    /// Puts the first list entry back, turns scrolling on again and highlights the training slot
    /// row at depthBG + 1. Relies on targetPanel and targetPanelCollider having been set by
    /// StartTutorial.
    /// </summary>
    public void Tutorial2()
    {
        targetPanel.depth = savedDepthDic[targetPanel];
        equipGoodsScrollView.enabled = true;
        targetPanelCollider.enabled = false;

        targetPanel = trainingSlot[0].GetComponentInParent<UIPanel>();

        savedDepthDic[targetPanel] = targetPanel.depth;
        targetPanel.depth = depthBG + 1;

        MoveTapani(targetPanel.transform);
    }

    /// <summary>
    /// Called from UIHealthClubNavigation.OnSelect once goods are placed. It hides the tap
    /// animation, shows the speech bubble and lifts the preview panel.
    /// </summary>
    public void Tutorial3()
    {
        targetPanelCollider.enabled = false;
        bubbleText.SetActive(true);
        targetTapani.gameObject.SetActive(false);

        savedDepthDic[previewPanel] = previewPanel.depth;
        previewPanel.depth = depthBG + 2;
    }

    /// <summary>
    /// Restores the preview depth, then plays the next storytelling entry and continues with
    /// Tutorial5 when it ends.
    /// </summary>
    public void Tutorial4()
    {
        bubbleText.SetActive(false);
        previewPanel.depth = savedDepthDic[previewPanel];
        UIStorytelling.Play(MonoSingleton<HealthClubManager>.instance.tutorialValues[MonoSingleton<HealthClubManager>.instance.storyTellingIndex++], Tutorial5);
    }

    public void Tutorial5()
    {
        // The preview depth saved in Tutorial3 is still in savedDepthDic, so ResetDepths undoes
        // this second raise as well.
        previewPanel.depth = depthBG + 2;
        savedDepthDic[confirmPanel] = confirmPanel.depth;
        confirmPanel.depth = depthBG + 2;

        MoveTapani(confirmPanel.transform);
    }

    public void MoveTapani(Transform parent)
    {
        // A null parent leaves the animation where it is.
        if (parent == null) return;

        targetTapani.transform.position = parent.position;
        // Switching the object off and then on makes it go through enable again, even when it was
        // already active.
        targetTapani.gameObject.SetActive(false);
        targetTapani.gameObject.SetActive(true);
    }

    /// <summary>
    /// Restores every saved depth and destroys the tap animation's UIPanel component. OnConfirm
    /// calls it after a training request.
    /// </summary>
    void ResetDepths()
    {
        foreach (var kv in savedDepthDic)
        {
            kv.Key.depth = kv.Value;
        }
        savedDepthDic.Clear();

        if (targetTapani)
        {
            DestroyImmediate(targetTapani);
        }
    }

    /// <summary>
    /// Polls once per frame until the scene's node controller exists. It then shows the current
    /// character, or the equipped face when none is chosen, and ends.
    /// </summary>
    IEnumerator LoadScene()
    {
        while (true)
        {
            if (HealthClubNodeController.instance != null)
            {
                if (this.curCharId == 0)
                {
                    RefreshCharData(hcm.GetCurEquipFaceID());
                }
                else
                {
                    RefreshCharData(this.curCharId);
                }

                break;
            }

            yield return null;
        }
    }

    public void SetSimulationExp()
    {
        this.previewTitle.SetActive(false);
        this.useGymPoint = 0;

        for (int i = 0; i < previewStatsItem.Length; ++i)
        {
            this.previewStatsItem[i].gameObject.SetActive(false);
        }

        dicSimulationExp.Clear();

        int count = 0;
        int exp = 0;

        for (int i = 0; i < trainingSlot.Length; ++i)
        {
            if(trainingSlot[i].goodsItem == null)
            {
                continue;
            }

            count += 1;
            // The cast drops any fraction of getExp. Example: slots with Str 30, Str 20 and Dex 10
            // give {Str: 50, Dex: 10}, a count of 3 and two preview rows.
            exp = (int)trainingSlot[i].goodsItem.getExp;

            if (dicSimulationExp.ContainsKey(trainingSlot[i].GetCurStatType()))
            {
                dicSimulationExp[trainingSlot[i].GetCurStatType()] += exp;
            }
            else
            {
                dicSimulationExp.Add(trainingSlot[i].GetCurStatType(), exp);
            }
        }

        this.previewTitle.SetActive(dicSimulationExp.Keys.Count > 0);

        // Each stat type takes the next preview row, so previewStatsItem needs at least as many
        // rows as there are distinct stat types.
        int statPreviewIdx = 0;
        foreach (var stat in dicSimulationExp.Keys)
        {
            this.previewStatsItem[statPreviewIdx].gameObject.SetActive(true);

            this.previewStatsItem[statPreviewIdx].SetStatDataSimulation(MonoSingleton<HealthClubManager>.instance.GetCharStat(this.curCharId, stat), this.curCharId, dicSimulationExp[stat]);
            ++statPreviewIdx;
        }

        this.previewTable.Reposition();

        // Confirm is enabled only when at least one slot holds goods.
        this.btnConfirm.isEnabled = count > 0;

        // The tutorial shows a fixed cost text and leaves useGymPoint at 0. Otherwise the cost
        // comes from the gym table for the number of filled slots, or a hyphen is shown when none
        // are filled.
        if (hcm.isTutorial)
        {
            labelCost.StringId = "Tutorial_TrainingGoodsCost";
            labelCost.DoRefresh();
        }
        else
        {
            labelCost.StringId = "Common_Cost_Color";
            if (count > 0)
            {
                this.useGymPoint = BaseTable<int, TrainingCharcterData, GymContainer, GymTable>.Instance.GetRequiredGymPointForTraining(count);
                this.labelCost.DoRefresh(new object[] { this.useGymPoint });
            }
            else
            {
                this.labelCost.DoRefresh(new object[] { StringTable.Instance.GetItem("Common_Hyphen") });
            }
        }
    }

    public void OnConfirm()
    {
        List<int> goodsIDList = new List<int>();
        List<int> expIdxList = new List<int>();
        int filledCount = 0;

        for (int i = 0; i < trainingSlot.Length; ++i)
        {
            // A slot counts as filled when its spawn point has a child. Ids and chosen stat
            // indexes are added in slot order, so both lists line up.
            if (trainingSlot[i].spwan.childCount > 0)
            {
                goodsIDList.Add(trainingSlot[i].goodsItem.sgData.goods_id);
                expIdxList.Add(trainingSlot[i].statChangeIdx);
                ++filledCount;
            }
        }

        if (filledCount > 0)
        {
            // OnTrainingSuccess runs as the callback; the tutorial end and the depth reset below
            // happen right after the request is sent.
            hcm.TryTraining(useGymPoint, goodsIDList, expIdxList, curCharId, OnTrainingSuccess);

            if (hcm.isTutorial)
            {
                if (tutorialID != 0)
                {
                    MonoSingleton<OutGameTutorialManager>.instance.RequestEndToturial(tutorialID);
                }

                targetTapani.gameObject.SetActive(false);
            }

            // Runs on every confirm with a filled slot, whether or not the tutorial is active.
            ResetDepths();
        }
    }

    /// <summary>
    /// Closes the stat popup and points the arrow up; each part is skipped when its reference is
    /// missing.
    /// </summary>
    public void OffStatList()
    {
        if (spriteStatBtn == null) return;
        spriteStatBtn.spriteName = UP_ICON;

        if (statPopup == null) return;
        statPopup.gameObject.SetActive(false);
    }

    public void RemoveAllSlots()
    {
        if (trainingSlot == null) return;

        for (int i = 0; i < trainingSlot.Length; ++i)
        {
            trainingSlot[i].ResetUI();

            // Only the first child is destroyed, since OnSelect clears a slot's old items before
            // spawning a new one.
            if (trainingSlot[i].spwan.childCount > 0)
            {
                DestroyObject(trainingSlot[i].spwan.GetChild(0).gameObject);
            }
        }

        for (int i = 0; i < trainingSlot.Length; ++i)
        {
            trainingSlot[i].objChangeBtn.SetActive(false);
        }
    }

    /// <summary>
    /// After training, empties the slots and redraws goods, lock state and preview. It then reloads
    /// the player model and pushes the current character's stats to PCDataManager.
    /// </summary>
    private void OnTrainingSuccess()
    {
        OffStatList();
        RemoveAllSlots();
        OnRefreshMyGoods();
        OnRefreshSlotCheckUnlock();
        SetSimulationExp();
        HealthClubNodeController.instance.InitPlayer(this.curCharId);
        MonoSingleton<PCDataManager>.instance.RefreshStat(MonoSingleton<HealthClubManager>.instance.GetCurCharStat());
    }

    /// <summary>
    /// Works like OnTrainingSuccess, but it disables each slot's change button instead of resetting
    /// its UI. It also reopens the stat popup for the new character when the popup is open, and
    /// relabels the name and type.
    /// </summary>
    private void OnCharChange()
    {
        for (int i = 0; i < trainingSlot.Length; ++i)
        {
            trainingSlot[i].OnDisableChangeBtn();

            if (trainingSlot[i].spwan.childCount > 0)
            {
                DestroyObject(trainingSlot[i].spwan.GetChild(0).gameObject);
            }
        }

        for (int i = 0; i < trainingSlot.Length; ++i)
        {
            trainingSlot[i].objChangeBtn.SetActive(false);
        }

        OnRefreshMyGoods();
        OnRefreshSlotCheckUnlock();
        SetSimulationExp();

        HealthClubNodeController.instance.InitPlayer(this.curCharId);

        if (string.Equals(spriteStatBtn.spriteName, DOWN_ICON))
        {
            statPopup.SetStatPopup(this.curCharId);
        }

        // Example: character 3 reads Common_FACE_Name_3 and Common_FACE_Name_3_TypeGuide.
        string FaceNameID = string.Format("Common_FACE_Name_{0}", this.curCharId);
        LabelCharName.DoRefresh(new object[] { StringTable.Instance.GetItem(FaceNameID) });

        string FaceTypeGuideID = string.Format("Common_FACE_Name_{0}_TypeGuide", this.curCharId);
        labelCharType.DoRefresh(new object[] { StringTable.Instance.GetItem(FaceTypeGuideID) });
    }

    /// <summary>
    /// Example: slots holding goods 5, unlocked but empty, and locked give [5, 0]; locked empty
    /// slots are left out.
    /// </summary>
    public List<int> GetSlots()
    {
        List<int> idList = new List<int>();
        for (int i = 0; i < trainingSlot.Length; ++i)
        {
            if (trainingSlot[i].spwan.childCount > 0)
            {
                idList.Add(trainingSlot[i].goodsItem.sgData.goods_id);
            }
            else if (hcm.dicOpenSlot[trainingSlot[i].slotIdx].IsUnlock)
            {
                idList.Add(0);
            }
        }

        return idList;
    }

    public void OnRefreshSlots()
    {
        // The same cleared dictionary is passed to each filled slot's item in slot order.
        dicLastPersent.Clear();

        for (int i = 0; i < trainingSlot.Length; ++i)
        {
            if (trainingSlot[i].spwan.childCount > 0)
            {
                trainingSlot[i].goodsItem.OnRefreshSlot(dicLastPersent);
            }
        }
    }

    public void DestroyItem(GameObject obj)
    {
        // Unparenting first removes the object from the spawn point's childCount at once, because
        // Destroy only happens at the end of the frame. The refreshes below then treat the slot as
        // empty.
        obj.transform.SetParent(null);
        DestroyObject(obj);

        OnRefreshSlots();
        SetSimulationExp();
        OffStatList();
    }

    /// <summary>
    /// listChar follows the enumeration order of the dicCharStats keys. When no character is
    /// chosen, the first key with an equipped costume becomes current. curIdx then points at it, or
    /// keeps its old value if the id is not in the list.
    /// </summary>
    public void InitCharList()
    {
        listChar.Clear();
        foreach (int key in hcm.dicCharStats.Keys)
        {
            listChar.Add(key);
            if (MonoSingleton<GameItemManager>.instance.IsEquipCostume(key) && this.curCharId == 0)
            {
                this.curCharId = key;
            }
        }

        for (int i = 0; i < listChar.Count; ++i)
        {
            if (listChar[i] == this.curCharId)
            {
                this.curIdx = i;
                break;
            }
        }
    }

    /// <summary>
    /// Callback for the gym info request made in OnEnter; it repeats the build steps OnEnter runs
    /// when the data is already loaded.
    /// </summary>
    public void OnResultGymInfo()
    {
        OnRefreshMyGoods();
        OnRefreshSlotCheckUnlock();

        InitCharList();

        SetSimulationExp();

        StopAllCoroutines();
        StartCoroutine(LoadScene());

        for (int i = 0; i < objEnableCharSelect.Length; ++i)
        {
            objEnableCharSelect[i].SetActive(MonoSingleton<HealthClubManager>.instance.GetMyCharCount() > 1);
        }

        for (int i = 0; i < objDisableCharSelect.Length; ++i)
        {
            objDisableCharSelect[i].SetActive(MonoSingleton<HealthClubManager>.instance.GetMyCharCount() <= 1);
        }
    }

    // 장착 품목
    public void OnRefreshMyGoods()
    {
        // Unlock 된 Goods를 표시하도록 하기 위한 변수
        int unLockCount = 0;

        // The scroll view binds entries lazily through OnMyGoodsScrolling. Goods with goods_level
        // above 0 count as unlocked; with 3 of 8 goods at level 1 or more, the label gets 3 and 8.
        int count = hcm.listSportingGoods.Count;

        equipGoodsScrollView.Initialization(count, OnMyGoodsScrolling);
        for (int i = 0; i < count; ++i)
        {
            if (hcm.listSportingGoods[i].goods_level > 0)
            {
                ++unLockCount;
            }
        }

        labelUnlockCount.DoRefresh(new object[] { unLockCount, count });
    }

    /// <summary>
    /// Shows navigation markers only on slots marked unlocked in dicOpenSlot, and stores the picked
    /// goods id that UIHealthClubNavigation.OnSelect reads.
    /// </summary>
    public void OnRefreshActiveNavigation(int select)
    {
        int slotIdx = 0;
        for (int i = 0; i < trainingSlot.Length; ++i)
        {
            trainingSlot[i].navigation.SetActive(false);

            slotIdx = trainingSlot[i].slotIdx;
            if (hcm.dicOpenSlot.ContainsKey(slotIdx) && hcm.dicOpenSlot[slotIdx].IsUnlock)
            {
                trainingSlot[i].navigation.SetActive(true);
            }
        }

        selectingGoodsID = select;
    }

    /// <summary>
    /// Hides every marker and clears the selection.
    /// </summary>
    public void OnRefreshDeactiveNavigation()
    {
        for (int i = 0; i < trainingSlot.Length; ++i)
        {
            trainingSlot[i].navigation.SetActive(false);
        }

        selectingGoodsID = 0;
    }

    public UITrainingSlot GetTrainingSlot(int idx)
    {
        return trainingSlot[idx];
    }

    public delegate void OnSelectGoods(TrainingGoodsData data);

    public void OnRefreshSlotCheckUnlock()
    {
        for (int i = 0; i < trainingSlot.Length; ++i)
        {
            if (hcm.dicOpenSlot.ContainsKey(trainingSlot[i].slotIdx))
            {
                // The lock overlay shows on locked slots; slots missing from dicOpenSlot are left
                // untouched.
                trainingSlot[i].objLock.SetActive(hcm.dicOpenSlot[trainingSlot[i].slotIdx].IsUnlock == false);
                // Goods 갯수에따라 가격이 다를 수 있으니 그에 따른 처리.
                trainingSlot[i].labelUnLockPriceText.DoRefresh(new object[] { hcm.GetCurSlotPrice() });
            }
        }
    }

    /// <summary>
    /// Clears the highlight on every list entry currently under the scroll view.
    /// </summary>
    public void OnResetSelectImage()
    {
        UIHealthClubItem item = null;
        for (int i = 0; i < equipGoodsScrollView.transform.childCount; ++i)
        {
            item = equipGoodsScrollView.transform.GetChild(i).GetComponent<UIHealthClubItem>();
            if (item != null)
            {
                item.SetSelect(false);
            }
        }
    }

    /// <summary>
    /// Called by the scroll view for each bound entry; the depth panel of entry 0 becomes the
    /// tutorial's first target.
    /// </summary>
    private void OnMyGoodsScrolling(UIRecyclingListItem item, int index)
    {
        UIHealthClubItem healthClubItem = item.GetComponent<UIHealthClubItem>();
        if (healthClubItem == null) return;
        if (index == 0)
        {
            targetPanel = healthClubItem.depthControllPanel;
        }

        SportingGoods serverData = hcm.listSportingGoods[index];
        healthClubItem.SetSportingGoods(serverData, this, null);
        healthClubItem.transform.localScale = vecListSportingGoodsSize;
    }

    public void OnGoodsSelect(TrainingGoodsData data, SportingGoods serverData)
    {
        // Hands the chosen goods to the node controller for the current character.
        HealthClubNodeController.instance.Init(curCharId, data, serverData);
    }

    // 선택 해제
    public void OnSelectCancel()
    {
        selectingGoodsID = 0;
        OnResetSelectImage();
        OnRefreshDeactiveNavigation();
    }

    // 슬롯 구매 버튼
    public void OnSlotPurchese()
    {
        // The currency check runs the callback for the current slot price. The callback closes the
        // popup, requests the unlock and redraws the lock state once the request succeeds.
        ResourceShortage.CheckHardCurrency(hcm.GetCurSlotPrice(), () =>
        {
            MonoSingleton<UIPopupManager>.instance.ClosePopup();

            MonoSingleton<HealthClubManager>.instance.OnRequestUnlockSlot(() =>
            {
                this.OnRefreshSlotCheckUnlock();
            });
        });
    }

    /// <summary>
    /// Steps back through listChar and wraps from the first entry to the last. Example: with 3
    /// characters, index 0 becomes 2.
    /// </summary>
    public void OnLeftCharChange()
    {
        if (listChar.Count <= 1)
        {
            return;
        }

        this.curIdx--;
        if (this.curIdx < 0)
        {
            this.curIdx = listChar.Count - 1;
        }

        this.curCharId = listChar[this.curIdx];
        this.objMyCharSelect.SetActive(this.curCharId == MonoSingleton<HealthClubManager>.instance.GetCurEquipFaceID());
        OnCharChange();
    }

    /// <summary>
    /// Steps forward and wraps from the last entry to the first. Example: with 3 characters, index
    /// 2 becomes 0.
    /// </summary>
    public void OnRightCharChange()
    {
        if (listChar.Count <= 1)
        {
            return;
        }

        this.curIdx++;
        if (this.curIdx >= listChar.Count)
        {
            this.curIdx = 0;
        }

        this.curCharId = listChar[this.curIdx];
        this.objMyCharSelect.SetActive(this.curCharId == MonoSingleton<HealthClubManager>.instance.GetCurEquipFaceID());
        OnCharChange();
    }

    /// <summary>
    /// Toggles the arrow, then opens or hides the stat popup to match.
    /// </summary>
    public void OnEnableDetailPopup()
    {
        spriteStatBtn.spriteName = string.Equals(spriteStatBtn.spriteName, UP_ICON) ? DOWN_ICON : UP_ICON;

        if (string.Equals(spriteStatBtn.spriteName, DOWN_ICON))
        {
            statPopup.SetStatPopup(this.curCharId);
        }
        else
        {
            statPopup.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Reloads the model and name labels for charId without changing curCharId.
    /// </summary>
    public void RefreshCharData(int charId)
    {
        HealthClubNodeController.instance.InitPlayer(charId);
        string FaceNameID = string.Format("Common_FACE_Name_{0}", charId);
        LabelCharName.DoRefresh(new object[] { StringTable.Instance.GetItem(FaceNameID) });

        string FaceTypeGuideID = string.Format("Common_FACE_Name_{0}_TypeGuide", charId);
        labelCharType.DoRefresh(new object[] { StringTable.Instance.GetItem(FaceTypeGuideID) });
    }

    /// <summary>
    /// Restores the in-game player. It reloads the model, turns its PlayMaker FSM back on,
    /// reparents it under StageFloor when that object exists, and reapplies the equipped costume
    /// and glove.
    /// </summary>
    public override void OnExit()
    {
        HealthClubNodeController.instance.InitPlayer(this.curCharId);
        PlayMakerFSM playMakerFSM = GameManager.player.GetComponentInChildren<PlayMakerFSM>();
        if (playMakerFSM != null)
        {
            playMakerFSM.enabled = true;
        }
        GameObject stageFloor = GameObject.Find("StageFloor");
        if (stageFloor != null)
        {
            GameManager.player.transform.SetParent(stageFloor.transform);
        }

        MonoSingleton<GameItemManager>.instance.ApplyMyEquipCostume();
        MonoSingleton<GameItemManager>.instance.ApplyMyEquipGlove();

        MonoSingleton<OutGameTutorialManager>.instance.OnEndStoryTelling -= StartTutorial;
    }
}
