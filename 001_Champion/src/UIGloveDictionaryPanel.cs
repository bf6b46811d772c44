/*
 * Drives the glove catalogue screen. On the first entry it groups every non-hidden gear entry from
 * the item table by main option type, after sorting by rarity descending, then order, then item
 * ID. It also fills the category dropdown. Later entries skip that work and only refresh. A
 * refresh rewrites the owned/total label and reinitializes the recycling scroll view for the
 * current category. Clicking a row moves the outline, shows details and, for Megapunch gloves,
 * plays a skill preview. Exiting reapplies the equipped glove and stops effects and sequences.
 */
using System;
using System.Collections.Generic;
using Evdebex.GameEvent;
using Evdebex.GameItem;
using Evdebex.Skill;
using Evdebex.StringTable;
using Evdebex.Xml;
using UnityEngine;
using Evdebex.Constants;
using JaltaVan;
using TelteRex;

/// <summary>
/// 글러브 도감
/// </summary>
public class UIGloveDictionaryPanel : UIPanelActivity
{
    [SerializeField] private UIDragView _dragView;
    [SerializeField] private UIPopupList _categoryMenu;
    [SerializeField] private UILabel _gloveCountText;
    [SerializeField] private UIRecyclingScrollView _scrollView;
    [SerializeField] private UIGearDetailView _gloveDetailView;

    /// <summary>
    /// Starts at the enum's zero value, the first entry added by OnInitCategory, until the dropdown
    /// changes.
    /// </summary>
    private MainOptionType _currentCategoryType;
    /// <summary>
    /// Built once and never cleared, so OnInitGearItemDataList must not run twice; _createItemlist
    /// guards this.
    /// </summary>
    private Dictionary<MainOptionType, List<GearItemData>> _categoryList = new Dictionary<MainOptionType, List<GearItemData>>();
    private GameObject outLineObj;
    private GameObject currentSelectedGloveObj;

    /// <summary>
    /// Set by OnRefreshGearItems; once it is true, OnEnter skips the build and only refreshes.
    /// </summary>
    private bool _createItemlist = false;

    public override void OnEnter()
    {
        base.OnEnter();

        if (_dragView != null)
            CameraExtension.instance.SetCameraDragTarget(_dragView);

        if (_createItemlist == true)
        {
            OnRefresh();
            return;
        }

        // The detail view is closed only on the first entry.
        _gloveDetailView.OnClose();
        
        OnInitGearItemDataList();   //도감에서 보여질 아이템 목록 초기화
        OnInitCategory();           //도감 탭 종류 초기화 
        OnRefresh();                //도감 화면 초기화
    }

    public void OnRefresh()
    {
        OnRefreshGloveCount();
        OnRefreshGearItems();
    }
    private void OnInitCategory()
    {
        _categoryMenu.Clear();
        // Adds one entry per integer from 0 through (int)HP, each cast to MainOptionType; a value
        // with no title gets an empty lookup key.
        for (int index = 0; index <= (int)MainOptionType.HP; index++)
        {
            _categoryMenu.AddItem(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(GetCategoryTitle((MainOptionType)index)) , (MainOptionType)index  );
        }

        // Runs only on the first entry, so the change handler is registered once.
        EventDelegate.Add(_categoryMenu.onChange, OnCategoryChange);
    }

    private void OnInitGearItemDataList()
    {
        List<GearItemData> gearItemDataList = GameItemTable.Instance.GetGearList();               //도감에 출력할 아이템 목록 ( 아이템 상세 정보 가지고 있음 )

        // Higher rarity comes first, then lower order, then lower itemID. For example, among two
        // rarity-5 gloves with order 2 and 1, the one with order 1 comes first.
        gearItemDataList.Sort((GearItemData a, GearItemData b) =>                                 //도감 아이템 목록 정렬부분
            {
                int res = 0;
                res = b.rarity.CompareTo(a.rarity);

                if (res != 0)
                    return res;

                res = a.order.CompareTo(b.order);

                if (res != 0)
                    return res;
                else
                    return (a.itemID.CompareTo(b.itemID));
            });
        
        for (int gearItem = 0; gearItem < gearItemDataList.Count; gearItem++)
        {
            if (gearItemDataList[gearItem].isHide)
                continue;

            CategoryItemData(gearItemDataList[gearItem]);               //도감 아이템을 카테고리별로 분류하는 코드 ( 타입은 주옵션 타입으로 함 )
        }
    }

    private void OnRefreshGloveCount()
    {
        // Fills the format with the owned count, then the total for the current category, for
        // example 3 and 12.
        _gloveCountText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_GlovesSupervise_GlovesCostState", new object[] { GetKeepItemCount(_currentCategoryType), GetTotalItemCount(_currentCategoryType) });       //현재 선택되어있는 탭이랑 연결해서 몇 개의 글러브를 보유하고 있는지 갱신해주는 코드
    }

    private void OnRefreshGearItems()
    {
        // The row count equals the current category's list size; ResetPosition scrolls back to the
        // start.
        _scrollView.Initialization(GetTotalItemCount(_currentCategoryType), OnScrolling);
        _scrollView.ResetPosition();
        _createItemlist = true;
    }

    private void OnScrolling(UIRecyclingListItem item, int index)
    {
        if (item == null || item.target == null)
            return;
        
        UIGloveShopListItem shopListItem = item.GetComponent<UIGloveShopListItem>();
        if(shopListItem == null)
            return;

        // Every row is shrunk to 78% on x and y.
        shopListItem.gameObject.transform.localScale = new Vector3(0.78f,0.78f,1);

        if (_categoryList.ContainsKey(_currentCategoryType) == false)
        {
            return;
        }

        List<GearItemData> datas = _categoryList[_currentCategoryType];             //현재 선택된 카테고리 아이템리스트
        if (datas == null || datas.Count <= 0 || datas.Count <= index)
            return;

        // Skips rebinding when the row already shows this entry; SetDragScrollView is then also
        // skipped.
        if (shopListItem.currentGearItemData == datas[index])           //프리팹에 연결된 아이템 정보와 리스트에 들어가있는 아이템 정보가 같으면 초기화하지 않는다.
            return;

        shopListItem.initDictionary(datas[index], gameObject);
        shopListItem.SetDragScrollView();
    }

    public void OnListItemClick(GameObject clickObject)         //글러브 도감 프리팹 클릭했을 때 동작
    {
        if (clickObject == null)
            return;

        currentSelectedGloveObj = clickObject;

        // The outline moves even if the clicked object lacks a list item component.
        RefreshOutLineObject(clickObject);

        UIGloveShopListItem listItem = clickObject.GetComponent<UIGloveShopListItem>();
        if (listItem == null)
            return;

        if (listItem.currentGearItemData != null)
        {
            _gloveDetailView.OnShowDictionary(listItem.currentGearItemData.itemID);

            SkillAnimation(listItem.currentGearItemData);
        }
    }

    /// <summary>
    /// Creates the outline once, under the first clicked object; later calls reparent it and reset
    /// its scale and position.
    /// </summary>
    private void RefreshOutLineObject(GameObject parent)
    {
        if (parent == null)
            return;

        if (outLineObj == null)
        {
            string resourcePath = MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "GloveOutline");
            outLineObj = GameObjectUtils.AttatchObject(parent.transform, resourcePath);
        }

        outLineObj.SetActive(true);

        outLineObj.transform.parent = parent.transform;
        outLineObj.transform.localScale = Vector3.one;
        outLineObj.transform.localPosition = Vector3.zero;
    }

    private void CategoryItemData(GearItemData itemData)                            //도감에서 보여줄 아이템 밀어넣음
    {
        // Appends to the type's list or creates one; duplicates are not filtered.
        if (_categoryList.ContainsKey(itemData.mainOptionType))
        {
            List<GearItemData> temp = _categoryList[itemData.mainOptionType];
            temp.Add(itemData);
        }
        else
        {
            List<GearItemData> temp = new List<GearItemData>();
            temp.Add(itemData);

            _categoryList.Add(itemData.mainOptionType, temp);
        }
    }

    private void SkillAnimation(GearItemData itemData)
    {
        // Only GEAR entries of type Megapunch get a preview. The skill ID is parsed from the
        // OpenGroup option's Param, and a non-numeric Param ends the method.
        if (itemData.category != GameItemCategory.GEAR || itemData.mainOptionType != MainOptionType.Megapunch)
            return;

        GearOption gearOption = GearOptionTable.FindOption(itemData, GearOptionGroupType.OpenGroup);
        if (gearOption == null)
            return;

        int skillID = 0;
        if (!Int32.TryParse(gearOption.Param, out skillID))
            return;

        SkillItemData skillInfo = MonoSingleton<SkillManager>.instance.GetSkillItemData(skillID);
        if (skillInfo == null)
            return;
        
        //기존에 플레이하고있던 시퀀스 중지
        MonoSingleton<SequenceManager>.instance.Stop();

        // The plain preview name is tried first; an empty returned name means nothing played. Both
        // callbacks return the player to idle.
        string sequenceName = MonoSingleton<SequenceManager>.instance.PlayToSkillPreview(string.Format("SkillShopPreview_{0}", skillInfo.Skill_Param), GameManager.player, null, 0, 1, UnityEngine.PlayMode.StopSameLayer, (seq) =>
        {
            GameManager.player.Idle();
        });

        if (string.IsNullOrEmpty(sequenceName) == true)
        {
            //Plus 시퀀스가 존재하지 않는다면 LR타입 사용
            MonoSingleton<SequenceManager>.instance.PlayToSkillPreview(string.Format("SkillShopPreview_{0}_{1}", skillInfo.Skill_Param, UnityEngine.Random.Range(0, 2) == 0 ? "L" : "R")
                        , GameManager.player, null, 0, 1, UnityEngine.PlayMode.StopSameLayer, (seq) =>
                        {
                            GameManager.player.Idle();
                        }
                );
        }
    }

    private string GetCategoryTitle(MainOptionType type)        //MainOptionType에 따라 보여지는 글러브 타입이 달라짐
    {
        switch (type)
        {
            case MainOptionType.JAB:
                return "Scene_Gloves_GloveDictionary_GlovesTypeDesc_Power_Jab";
            case MainOptionType.HOOK:
                return "Scene_Gloves_GloveDictionary_GlovesTypeDesc_Power_Hook";
            case MainOptionType.UPPERCUT:
                return "Scene_Gloves_GloveDictionary_GlovesTypeDesc_Power_Uppercut";
            case MainOptionType.Megapunch:
                return "Scene_Gloves_GloveDictionary_GlovesTypeDesc_Megapunch";
            case MainOptionType.HP:
                return "Scene_Gloves_GloveDictionary_GlovesTypeDesc_HP";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Counts the category entries whose itemID the inventory reports as purchased.
    /// </summary>
    private int GetKeepItemCount(MainOptionType type)           //현재 선택되어 있는 탭에 GloveCount가 몇 개인지 보여줌 ( 상점에서 산 아이템만 보유 중으로 취급해서 표시 )
    {
        if (_categoryList.ContainsKey(type) == false)
            return 0;

        int result = 0;
        List<GearItemData> mainOptionItemList = _categoryList[type];
        for (int index = 0; index < mainOptionItemList.Count; index++)
        {
            if (MaldivesInventory.IsPurchasedItem(mainOptionItemList[index].itemID))
            {
                ++result;
            }
        }

        return result;
    }


    private int GetTotalItemCount(MainOptionType type)              
    {
        if (_categoryList.ContainsKey(type))
            return _categoryList[type].Count;

        return 0;
    }

    private void OnCategoryChange()
    {
        // The dropdown's data holds the MainOptionType boxed in OnInitCategory.
        MainOptionType type = (MainOptionType)_categoryMenu.data;
        // Reselecting the same category does nothing and plays no sound.
        if (_currentCategoryType == type)
            return;

        AudioController.Play("UI_ButtonDown");
        _currentCategoryType = type;
        _scrollView.ResetPosition();
        OnRefresh();
    }

    public override void OnExit()
    {
        base.OnExit();
        // Restores the equipped glove on the player and clears the preview effects and sequences
        // started here.
        MonoSingleton<GameItemManager>.instance.ApplyMyEquipGlove();
        EffectObject.DespawnAll();
        MonoSingleton<SequenceManager>.instance.Stop();
    }

    public void OnGloveShopClick()
    {
        UIPanelManager.ShowInAppPurchase(3);
    }

    public void OnHelpBtnClick()
    {
        UIPopupUtil.ShowHelpPopup(HelpPopupType.GloveDictionary, true);
    }
}
