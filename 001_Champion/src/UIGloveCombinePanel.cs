/*
 * Drives the glove combine screen: the current glove (curItem) is the target, and the player picks
 * a second glove from the inventory as material. On entry, the labels are reset and the combine
 * button is disabled. The material list is then rebuilt from GEAR inventory items, filtered by
 * CheckCreatePossible and sorted, and handed to a recycling scroll view whose OnScrolling fills
 * rows on demand. Clicking a row stores CurStuff, enables the button, and shows the price and
 * success rate. OnCombineClick checks the exchange and sends the request, first asking for
 * confirmation when the main glove is involved. CombineResult then re-equips the main glove if
 * needed, shows a result popup and makes the produced glove the new target.
 */
using System;
using System.Collections.Generic;
using Evdebex.GameItem;
using UnityEngine;
using Evdebex.Common;
using Evdebex.Constants;
using Evdebex.StringTable;
using Evdebex.Xml;
using Evdebex.GameEvent;
using TelteRex;

/// <summary>
/// 글러브 합성
/// </summary>
public class UIGloveCombinePanel : UITabActivity
{
    [SerializeField]
    protected UIGloveListItem CombineTarget;
    [SerializeField]
    protected UIGloveListItem CombineStuff;
    [SerializeField]
    protected UIGloveListItem DefaultStuff;
    [SerializeField]
    protected UILabel CombineButton;
    [SerializeField]
    protected UILabel Notice;
    [SerializeField]
    protected UILabel PanelTitle;
    [SerializeField]
    protected TCImageButton tryBtn;
    [SerializeField]
    protected UILabel _successRateGuide;
    [SerializeField]
    protected UILabel _successRate;
    [SerializeField]
    private UILabelHelper _defaultGuideText;

    private GearItem CurStuff;

    private GearItem _CurItem;
    /// <summary>
    /// Setting curItem also refreshes curItemData from the item table, so the two stay paired;
    /// assigning null leaves curItemData at its previous value.
    /// </summary>
    private GearItem curItem
    {
        get { return _CurItem; }
        set
        {
            _CurItem = value;

            if (value != null)
                curItemData = GameItemTable.Instance.GetItemData(value.id) as GearItemData;
        }
    }

    /// <summary>
    /// Table data for curItem; CheckCreatePossible compares each candidate's rarity against it and
    /// rejects every candidate while it is null.
    /// </summary>
    private GearItemData curItemData;

    /// <summary>
    /// A single highlight object, created on first use and then reparented from row to row.
    /// </summary>
    private GameObject outLineObj = null;

    [SerializeField]
    private UIRecyclingScrollView _scrollview = null;

    /// <summary>
    /// Material candidates; each list index is the row index the scroll view passes to OnScrolling.
    /// </summary>
    private List<GearItem> _stuffGloves = null;

    /// <summary>
    /// The order matters: RefreshStuffGlovesData must run before RefreshStuffList and the guide
    /// toggle, because both read _stuffGloves.Count. CombineStuff stays visible only if a material
    /// is still selected from an earlier visit.
    /// </summary>
    public override void OnEnterPanel()
    {
        _successRateGuide.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Gloves_ConvertSuccessRate_Guide");

        //합성검사
        tryBtn.isEnabled = false;

        /// 합성할 글러브
        CombineButton.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_Hyphen");
        CombineStuff.gameObject.SetActive(CurStuff != null);
        CombineStuff.Reset();
        Notice.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_GlovesConvert_ConvertGuide");
        PanelTitle.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_GlovesConvert_SceneDes");

        //합성하기
        CombineTarget.Init(gameObject, curItem);

        DefaultStuff.Init(gameObject, curItem);

        // The rate shows 0 until a material is picked.
        SetRateText(0);

        RefreshStuffGlovesData();
        RefreshStuffList();

        // The guide text appears only when no glove qualifies as material.
        _defaultGuideText.gameObject.SetActive(_stuffGloves.Count <= 0);
    }

    public override void OnLeavePanel()
    {
    }

    public override void OnClose()
    {

    }

    private void RefreshStuffList()
    {
        // The row count is fixed to the current list size; OnScrolling is called for each visible
        // row with its index.
        _scrollview.Initialization(_stuffGloves.Count, OnScrolling);
    }

    /// <summary>
    /// Rows are recycled, so each call rebinds the row's data and decides again whether the outline
    /// belongs on it.
    /// </summary>
    private void OnScrolling(UIRecyclingListItem item, int index)
    {
        if (item == null || item.target == null)
            return;

        UIGloveShopListItem listitem = item.target.GetComponent<UIGloveShopListItem>();
        if (listitem == null)
            return;

        GearItem data = GetGearItem(index);
        if (data == null)
            return;

        listitem.init(data, gameObject, true);

        // The drag forwarder is added once per row object; recycled rows already carry it.
        if (listitem.gameObject.GetComponent<UIRecyclingDragScrollView>() == null)
            listitem.gameObject.AddComponent<UIRecyclingDragScrollView>();

        // The outline follows the selected material by serial number, not by row object. If a
        // recycled row that held the outline now shows another glove, the outline is hidden.
        if (CurStuff != null && CurStuff.sn == data.sn)
        {
            RefreshOutLineObject(listitem.transform);
        }
        else
        {
            if (outLineObj != null && listitem.transform.Equals(outLineObj.transform.parent))
                outLineObj.SetActive(false);
        }
    }

    /// <summary>
    /// After the first call the existing outline is shown, reparented and centred on the new row;
    /// the first call instantiates the prefab under the given parent.
    /// </summary>
    void RefreshOutLineObject(Transform parent)
    {
        if (outLineObj != null)
        {
            outLineObj.SetActive(true);

            outLineObj.transform.parent = parent;
            outLineObj.transform.localPosition = Vector3.zero;
            return;
        }

        string resourcePath = MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "GloveOutline");
        outLineObj = GameObjectUtils.AttatchObject(parent, resourcePath);
    }

    /// <summary>
    /// Reuses the list instance and casts each non-null GEAR category item to GearItem before
    /// filtering.
    /// </summary>
    void RefreshStuffGlovesData()
    {
        if (_stuffGloves != null)
        {
            _stuffGloves.Clear();
        }
        else
        {
            _stuffGloves = new List<GearItem>();
        }

        List<GameItem> items = MaldivesInventory.GetItems(GameItemCategory.GEAR);

        for (int i = 0; i < items.Count; i++)
        {
            if (items[i] == null)
                continue;

            GearItem item = (GearItem)items[i];

            if (CheckCreatePossible(item) == false)
                continue;

            _stuffGloves.Add(item);
        }

        _stuffGloves.Sort(GameItemManager.Sort);
    }

    GearItem GetGearItem(int index)
    {
        if (_stuffGloves == null || (index < 0 || index >= _stuffGloves.Count))
            return null;

        return _stuffGloves[index];
    }

    /// <summary>
    /// A glove qualifies only if it is not the target itself, is not flagged NotMaterial, has table
    /// data, matches the target's level and rarity, is not wear-disabled, is not in a gear slot, is
    /// not the main glove, and has not reached LimitBreakCount. For example, a level 5 target
    /// accepts only level 5 gloves of the same rarity.
    /// </summary>
    private bool CheckCreatePossible(GearItem item)
    {
        if (item == null || curItem == null)
            return false;

        if (item.sn == curItem.sn)
            return false;

        if (item.NotMaterial == true)
            return false;

        GearItemData data = GameItemTable.Instance.GetItemData(item.id) as GearItemData;
        if (data == null || curItemData == null)
            return false;

        if (curItem.level != item.level)
            return false;

        if (data.rarity != curItemData.rarity)
            return false;
               
        //착용중인 기어
        if ((data.disableMaterial & DisableMaterial.Wear) == DisableMaterial.Wear)
            return false;

        if (GameItemManager.instance.GetGearSlotItemFromSn(item.sn) != null)
            return false;

        //대표 글러브
        if (GameItemManager.instance.GetMainGlove().sn == item.sn)
            return false;

        if (item.GetCurrentLimitBreakCount() == CommonLogicFunc.LimitBreakCount)
            return false;
            

        return true;
    }

    /// <summary>
    /// Selecting a row sets CurStuff and enables the button before the table lookups. If either
    /// glove has no table entry, the method returns before the price and rate labels are updated.
    /// </summary>
    public void OnListItemClick(GameObject clickObject)
    {
        UIGloveShopListItem listItem = clickObject.GetComponent<UIGloveShopListItem>();
        if (listItem == null)
            return;

        //포인터에 담겨있는 글러브
        CurStuff = listItem.Item;

        //합성 버튼 활성화
        tryBtn.isEnabled = true;

        // 새글러브 생성

        CombineStuff.gameObject.SetActive(CurStuff != null);

        GearItemData mainItem = GameItemTable.Instance.GetItemData(curItem.id) as GearItemData;
        GearItemData subItem = GameItemTable.Instance.GetItemData(CurStuff.id) as GearItemData;

        if (mainItem == null || subItem == null)
            return;

        int combineRate = 0;
        // The rate depends only on the material; SetRateText clamps it to 0..100.
        combineRate = CommonLogicFunc.GetGloveCombineRarityUpRate(CurStuff);

        int combinePrice = CommonLogicFunc.CalcGearCombinePrice(curItem, CurStuff);

        // The "n0" format gives group separators and no decimals; for example, 12500 becomes
        // "12,500" under an English culture.
        CombineButton.text = combinePrice.ToString("n0");

        CombineStuff.Init(gameObject, CurStuff);

        SetRateText(combineRate);

        // The placeholder is hidden once a real material is shown.
        DefaultStuff.gameObject.SetActive(false);
    }

    public void OnDetailButtonClick()
    {
        // Opens the detail popup for the selected material only.
        if (CurStuff == null)
            return;

        //디테일창 생성
        GearItemData itemData = GameItemTable.Instance.GetItemData(CurStuff.id) as GearItemData;

        Intent intent = new Intent();
        intent.AddIntentData<GearItemData>("ITEM_DATA", itemData); // 아이템의 정보
        intent.AddIntentData<GearItem>("ITEM", CurStuff);
        intent.AddIntentData<bool>("IS_PLAYER", true);

        UIPopupUtil.ShowPopup("UIGloveDetailPopup", intent, true);
    }

    protected void SetRateText(int rate)
    {
        if (_successRate == null)
            return;

        // For example, 130 shows as 100 and -5 shows as 0.
        rate = Mathf.Clamp(rate, 0, 100);

        _successRate.text = rate.ToString();
    }

    /// <summary>
    /// 합성시킬
    /// </summary>
    public void OnCombineClick()
    {
        if (CurStuff == null)
            return;

        // Registered before the check so GameItemManager can call this method again. When the
        // check returns false, this call ends without sending a request.
        GameItemManager.instance.onExchangeReconfirm = OnCombineClick;

        var returnValue = GameItemManager.instance.CheckGearExchange(curItem.sn, CurStuff.sn);
        if(false == returnValue)
            return;

        // If either glove is the main glove, the request is sent only from the popup's confirm
        // callback; cancelling does nothing.
        if (GameItemManager.instance.GetMainGlove().sn == CurStuff.sn || GameItemManager.instance.GetMainGlove().sn == curItem.sn)
        {
            UIPopupUtil.ShowCommonPopup(
                                        BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_EquipmentGlovesGuide_Title")
                                        , BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_EquipmentGlovesGuide_Des")
                                        , true 
                                        , () =>             //확인
                                        {
                                            GameItemManager.instance.RequestGearExchange(curItem.sn, CurStuff.sn, CombineResult);
                                        }
                                        , null              //취소
                                        , null
                                        , null
                );

            return;

        }

        GameItemManager.instance.RequestGearExchange(curItem.sn, CurStuff.sn, CombineResult);
    }
        
    /// <summary>
    /// Handles the exchange response. A missing intent, or one lacking any of the EQUIP, RESULT or
    /// ITEM keys, is ignored.
    /// </summary>
    private void CombineResult(Intent it)
    {
        if (it == null)
            return;

        if (!it.Contains("EQUIP") || !it.Contains("RESULT") || !it.Contains("ITEM")) //인텐트 데이터가 정상적으로 잘 넘어왔는지 체크
            return;

        bool isEquipe = (bool)it["EQUIP"];
        bool isSuccess = (bool)it["RESULT"];
        GearItem item = it["ITEM"] as GearItem;

        //합성 결과 통신 후 정보 동기화 ////

        if (isEquipe)  //장착중이면
        {
            // When EQUIP is set, the main glove ID comes from the constant table, and the glove
            // with that ID is requested to be equipped.
            int mainGloveID = (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.EQUIP_ITEM_MainGlove];
            GearItem mainGearItem = GameItemManager.instance.GetGearItem(mainGloveID);//장착해야할 글러브

            if (mainGearItem != null)
                GameItemManager.instance.RequestItemEquip(mainGearItem.sn, 1);
        }

        Intent intent = new Intent();

        // The popup receives the old target and the material, captured before curItem is replaced
        // below.
        intent["MAIN_GLOVE"] = curItem;
        intent["SUB_GLOVE"] = CurStuff;
        intent["RESULT_GEAR"] = item;
        intent["EQUIP"] = isEquipe;

        UIPopupUtil.ShowPopup("CombineResultpopup",intent,true);

        // The result glove becomes the new target, and curItemData follows through the setter
        // unless the result is null. CurStuff is not cleared, and the button stays disabled until
        // another row is clicked.
        curItem = item;   // 합성된 글러브를 선택한 글러브로 설정

        tryBtn.isEnabled = false;
    }
}
