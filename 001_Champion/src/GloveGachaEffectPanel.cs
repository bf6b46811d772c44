/*
 * Plays the reveal sequence for glove gacha rewards stored in GloveGachaEffectMode's static
 * fields. OnEnter builds the reward cards once. StartProcess then resets the UI and sets up a
 * single card, a random-gacha card or one card per multi slot. It then runs the pre-sequence,
 * which lights the auras, shows the start UI and starts each card's auto event. Each card reports
 * back through OnAnimationComplete, and when the count reaches the purchased total the PlayMaker
 * FSM receives AnimationComplete. If a discounted follow-up offer exists, TryPurchaseGacha buys it
 * and restarts the same process with the new rewards.
 */
using Evdebex.GameItem;
using Evdebex.Gacha;
using Evdebex.Rewards;
using Evdebex.StringTable;
using Evdebex.Xml;
using System.Collections.Generic;
using UnityEngine;

public class GloveGachaEffectPanel : UIPanelActivity
{
    [SerializeField]
    private PlayMakerFSM fsm = null;

    [SerializeField]
    private GameObject oneProductRoot = null;

    [SerializeField]
    private GameObject[] multiProductRoots = null;

    [SerializeField]
    private GameObject[] product = null;

    [SerializeField]
    private GameObject[] startUI = null;

    [SerializeField]
    private GameObject[] endUI = null;

    [SerializeField]
    private GameObject tryButton = null;

    [SerializeField]
    private GameObject cylinderEffect = null;

    [SerializeField]
    private Transform seqParent = null;

    [SerializeField]
    private UILabel discountPrice = null;

    [SerializeField]
    private UILabel discountRate = null;

    [SerializeField]
    private GameObject itemPrefab = null;

    [SerializeField]
    private GameObject randomItemPrefab = null;

    private RandomGachaItem randomProduct = null;
    private GloveGachaItem oneProduct = null;
    private GloveGachaItem[] multiProduct = null;
    /// <summary>
    /// Reloaded from GloveGachaEffectMode.PurchaseItem on every InitUI and switched to the discount
    /// item by TryPurchaseGacha.
    /// </summary>
    private GachaPriceItem currectGacha = null;
    /// <summary>
    /// Counts finished card animations since the last InitUI; OnAnimationComplete compares it with
    /// the purchased total.
    /// </summary>
    private int animationEndCount = 0;

    /// <summary>
    /// True when GameItemManager lists the current gacha in RandomGachaPrice. A single reward then
    /// uses the random card, which also receives the retry purchase, and the end UI stays hidden.
    /// </summary>
    private bool isRandomProduct
    {
        get
        {
            if (currectGacha == null)
                return false;

            if (MonoSingleton<GameItemManager>.instance.RandomGachaPrice.ContainsKey(currectGacha.GachaIdx))
                return true;

            return false;
        }
    }

    #region [ OVERRIDE ]

    /// <summary>
    /// The three null checks make card creation run only once per panel, so re-entering reuses the
    /// cards. The random card and the regular single card share oneProductRoot, and ItemsSetting
    /// activates only one of them.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();

        if (randomProduct == null && oneProduct == null && multiProduct == null)
        {
            randomProduct = NGUITools.AddChild(oneProductRoot, randomItemPrefab).GetComponent<RandomGachaItem>();
            oneProduct = NGUITools.AddChild(oneProductRoot, itemPrefab).GetComponent<GloveGachaItem>();

            multiProduct = new GloveGachaItem[multiProductRoots.Length];
            for (int i = 0; i < multiProductRoots.Length; i++)
            {
                multiProduct[i] = NGUITools.AddChild(multiProductRoots[i], itemPrefab).GetComponent<GloveGachaItem>();
            }
        }

        StartProcess();
    }

    /// <summary>
    /// Hides the cylinder effect and zeroes the rotation of the object tagged MainCamera, if one
    /// exists, before the base exit.
    /// </summary>
    public override void OnExit()
    {
        cylinderEffect.SetActive(false);

        GameObject camObj = GameObject.FindGameObjectWithTag("MainCamera");
        if (camObj != null)
        {
            camObj.transform.localEulerAngles = Vector3.zero;
        }

        base.OnExit();
    }

    public override void Refresh()
    {
    }

    #endregion [ OVERRIDE ]

    /// <summary>
    /// True only for items found in GameItemTable with the GEAR category; an unknown id returns
    /// false.
    /// </summary>
    private bool IsMainOptionType(int id)
    {
        GameItemData item = GameItemTable.Instance.GetItemData(id);
        if (item == null || item.category != GameItemCategory.GEAR)
            return false;

        return true;
    }

    /// <summary>
    /// InitEndUI(true) hides every end UI object and InitStartUI(false) hides the start UI, so only
    /// the sequence shows them again. The retry button and its price appear only when a discount
    /// item was handed over.
    /// </summary>
    void InitUI()
    {
        animationEndCount = 0;
        currectGacha = GloveGachaEffectMode.PurchaseItem;

        cylinderEffect.SetActive(true);

        InitEndUI(true);
        InitStartUI(false);

        tryButton.SetActive(GloveGachaEffectMode.DiscountItem != null);
        if (GloveGachaEffectMode.DiscountItem != null)
        {
            GachaPriceItem discountGacha = GloveGachaEffectMode.DiscountItem;
            var discountRate = MonoSingleton<GameItemManager>.instance.GetDiscountRate(discountGacha);
            SetDiscount(discountGacha.PriceAmount, discountRate);
        }

        ItemsSetting();
    }

    /// <summary>
    /// Expects rate as a fraction: 0.25 becomes Mathf.RoundToInt(25.0) = 25 in the percent label.
    /// Either label may be unassigned and is then skipped.
    /// </summary>
    void SetDiscount(int price, float rate)
    {
        if (discountPrice != null)
        {
            discountPrice.text = StringTable.Instance.Format("Scene_Gacha_Button_Price", new object[] { price });
        }

        if (discountRate != null)
        {
            var discountPercent = Mathf.RoundToInt(rate * 100f);
            discountRate.text = StringTable.Instance.Format("Scene_GlovesShop_Button_Label_DiscountRate", new object[] { discountPercent });
        }
    }

    void StartProcess()
    {
        // InitUI must run first because the pre-sequence uses the cards it sets up.
        InitUI();

        PreSequenceStart();
    }

    void ItemsSetting()
    {
        // product[0] marks a single-item purchase and product[1] a multiple one.
        product[0].SetActive(currectGacha.SalesCount == 1);
        product[1].SetActive(currectGacha.SalesCount > 1);

        List<GameItemReward> itemList = GloveGachaEffectMode.RewardItemList;
        // Without rewards, the cards keep whatever visibility and content they had before.
        if (itemList == null) return;

        randomProduct.gameObject.SetActive(isRandomProduct);
        oneProduct.gameObject.SetActive(!isRandomProduct);

        var name = MonoSingleton<GameItemManager>.instance.GetGachaBoxImageName(currectGacha);
        Texture tex = TextureExtensions.LoadGachaBoxTexture(name);

        // For several rewards, the first reward whose ID matches the bonus item is held back for
        // the last multi slot and the others fill the slots from 0. Rewards A, B, Bonus, C put A,
        // B and C in slots 0 to 2 and Bonus in the last slot. RewardBonusItem must be set in this
        // case. With no match, lastItemID stays -1 and the last slot is filled only if that lookup
        // yields gear.
        if (itemList.Count > 1)
        {
            int lastItemID = -1;
            int multiIdx = 0;
            for (int i = 0; i < itemList.Count; i++)
            {
                if (GloveGachaEffectMode.RewardBonusItem.GameItemID == itemList[i].ID && lastItemID == -1)
                {
                    lastItemID = itemList[i].ID;
                }
                else
                {
                    GearItemData gearItem = GameItemTable.Instance.GetItemData(itemList[i].ID) as GearItemData;
                    multiProduct[multiIdx].Init(gearItem, tex, OnAnimationComplete);
                    multiIdx++;
                }
            }

            GearItemData lastGear = GameItemTable.Instance.GetItemData(lastItemID) as GearItemData;
            if (lastGear != null)
            {
                multiProduct[multiProduct.Length - 1].Init(lastGear, tex, OnAnimationComplete);
            }
        }
        else
        {
            if (isRandomProduct == true)
            {
                randomProduct.Init(itemList[0], tex, OnAnimationComplete, TryPurchaseGacha);
            }
            else
            {
                GearItemData gear = GameItemTable.Instance.GetItemData(itemList[0].ID) as GearItemData;
                oneProduct.Init(gear, tex, OnAnimationComplete);
            }
        }
    }

    void PreSequenceStart()
    {
        // Input stays blocked until the end of PreSequenceDone, which is called at once with no
        // sequencer.
        MonoSingleton<UIPanelManager>.instance.BlockInput();

        PreSequenceDone(null);
    }

    void PreSequenceDone(JaltaVan.USSequencer sequencer)
    {
        SendEventToFSM("PreEffectDone");

        List<GameItemReward> itemList = GloveGachaEffectMode.RewardItemList;
        if (itemList == null) return;

        // multiProduct is indexed by reward position, so multiProductRoots needs at least as many
        // entries as there are rewards. A single random card gets no aura.
        if (itemList.Count > 1)
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                multiProduct[i].ActiveAuraEffect();
            }
        }
        else
        {
            if (isRandomProduct == false)
                oneProduct.ActiveAuraEffect();
        }

        InitStartUI(true);
        MonoSingleton<UIPanelManager>.instance.UnblockInput();

        OnStartEventControl();
    }

    void OnAnimationComplete()
    {
        // Each card calls this once its stars are shown. With SalesCount 10 and BonusSalesCount 1,
        // the eleventh call sends AnimationComplete, hides the start UI and plays the reward
        // sound. Every call also resets the auto-event timers of the active cards.
        animationEndCount++;

        if (animationEndCount >= currectGacha.SalesCount + currectGacha.BonusSalesCount)
        {
            SendEventToFSM("AnimationComplete");
            InitStartUI(false);
            AudioController.Play("UI_Alarm_Reward");
        }

        OnResetEventControl();
    }

    public void TryPurchaseGacha()
    {
        // The discount item becomes the current gacha before the inventory check for its
        // SalesCount plus BonusSalesCount; the request is sent only from the confirmation popup's
        // OK action.
        currectGacha = GloveGachaEffectMode.DiscountItem;

        // 가챠 가능한 슬롯수
        if (UIPopupShortcut.CheckGearInventory(currectGacha.SalesCount + currectGacha.BonusSalesCount) == false)
            return;

        Intent it = new Intent();
        it.AddIntentData<eReaffirmedType>("ReaffirmedType", eReaffirmedType.Gacha);
        it.AddIntentData<int>("COST", currectGacha.PriceAmount);
        it.AddIntentData<GachaPriceItem>("GachaPriceItem", currectGacha);
        it.AddIntentData<UIPopupActivity.OnClickAction>("ON_OK", () =>
        {
            MonoSingleton<GameItemManager>.instance.RequestBuyGachaItem(currectGacha, currectGacha.PriceId, PurchaseComplate);
        });
        it.AddIntentData<UIPopupActivity.OnClickAction>("ON_CANCEL", null);
        UIPopupUtil.ShowPopup("CommonReaffirmedPopup", it);
    }

    /// <summary>
    /// Stores the new rewards in the same static fields ItemsSetting reads, sends BuyItem to the
    /// FSM and restarts the whole sequence.
    /// </summary>
    void PurchaseComplate(Intent it)
    {
        List<GameItemReward> itemList = it["ITEMS"] as List<GameItemReward>;
        GachaItemSaleInfo bonusItem = it["BONUSITEM"] as GachaItemSaleInfo;

        GloveGachaEffectMode.RewardItemList = itemList;
        GloveGachaEffectMode.RewardBonusItem = bonusItem;

        SendEventToFSM("BuyItem");
        StartProcess();
    }

    /// <summary>
    /// Uses the same card choice as ItemsSetting: every multi slot up to the reward count,
    /// otherwise the random card or the single card.
    /// </summary>
    void OnStartEventControl()
    {
        List<GameItemReward> itemList = GloveGachaEffectMode.RewardItemList;

        if (itemList.Count > 1)
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                multiProduct[i].eventControl.StartEvent();
            }
        }
        else
        {
            if (isRandomProduct == true)
            {
                randomProduct.eventControl.StartEvent();
            }
            else
            {
                oneProduct.eventControl.StartEvent();
            }
        }
    }

    void OnResetEventControl()
    {
        List<GameItemReward> itemList = GloveGachaEffectMode.RewardItemList;

        if (itemList.Count > 1)
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                multiProduct[i].eventControl.ResetTimer();
            }
        }
        else
        {
            if (isRandomProduct == true)
            {
                randomProduct.eventControl.ResetTimer();
            }
            else
            {
                oneProduct.eventControl.ResetTimer();
            }
        }
    }

    /// <summary>
    /// Starts the open animation on every multi card. A card whose collider is already disabled
    /// ignores the call, so opened cards are not replayed.
    /// </summary>
    public void OnImmediatlyOpen()
    {
        if (multiProduct != null)
        {
            for (int i = 0; i < multiProduct.Length; i++)
            {
                multiProduct[i].OnAnimationStart();
            }
        }
    }

    void ShowEndUI()
    {
        InitEndUI(false);
    }

    /// <summary>
    /// End UI objects are shown only when isStart is false and the gacha is not a random one.
    /// </summary>
    void InitEndUI(bool isStart)
    {
        for (int i = 0; i < endUI.Length; i++)
        {
            endUI[i].SetActive(!isStart && !isRandomProduct);
        }
    }

    void InitStartUI(bool isStart)
    {
        for (int i = 0; i < startUI.Length; i++)
        {
            startUI[i].SetActive(isStart);
        }
    }

    void SendEventToFSM(string eventName)
    {
        // Empty event names are dropped before they reach the FSM.
        if (string.IsNullOrEmpty(eventName))
            return;

        fsm.SendEvent(eventName);
    }

    void OnPlayAudio(string audioName)
    {
        AudioController.Play(audioName);
    }
}
