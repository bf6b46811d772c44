/*
 * Runs the menu shown between rounds. Show clears the request flag, shows the buttons and guide
 * text, and sets each choice to a use-from-inventory or buy-with-cash state. It also links the
 * split scene to the BreakTime_Base sequence and starts a countdown that skips the break when it
 * ends. Picking recovery or rage consumes an owned item or buys one through the shop service. The
 * choice reaches the game manager's break-time system only after the server succeeds; on failure
 * the choice resets to None. OnValidateMessage reads the static target and selection to show
 * either a result line or a boxer's next-round line.
 */
using UnityEngine;
using Champion.UI;
using Evdebex.GameItem;
using Evdebex.StringTable;
using Evdebex.Xml;
using Evdebex.Shop;
using System.Collections;
using System.Collections.Generic;
using TelteRex;

public class UIBreakTimeButtonEvent : MonoBehaviour
{
    /// <summary>
    /// Inspector wiring for one choice: the item button and owned-count label are used when the
    /// player holds the consumable, otherwise the cash button and price label.
    /// </summary>
    [System.Serializable]
    struct SelectionButtonContainer
    {
        public BreakTimeSelectionEnum type;
        public GameObject buttonItem;
        public UILabelHelper labelAmount;
        public GameObject buttonCash;
        public UILabelHelper labelPrice;
    }

    /// <summary>
    /// Static, so shared by every instance; this class never assigns them and reads them only in
    /// OnValidateMessage.
    /// </summary>
    public static Character currentTarget;
    public static BreakTimeSelectionEnum currentSelection;

    [SerializeField]
    SelectionButtonContainer[] selections;

    [SerializeField]
    GameObject _breakTimeMenu;

    [SerializeField]
    GameObject splitScene;

    [SerializeField]
    UILabel _descLabel;

    [SerializeField]
    GameObject _DescObject;

    [SerializeField]
    GameObject[] _BoxerMessageObjects;

    [SerializeField]
    UILabelHelper[] _BoxerMessageLabels;

    [SerializeField]
    UILabel _countDownLabel;

    /// <summary>
    /// Set while a consume or buy request is pending; RequestSelection ignores clicks until the
    /// server callback clears it.
    /// </summary>
    protected bool _isRequesting = false;

    /// <summary>
    /// Always true, so the countdown guide text and the CountDown coroutine are always used.
    /// </summary>
    private bool useCountDown
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Write-only toggle that does nothing when no split scene is assigned.
    /// </summary>
    bool ShowSplitScene
    {
        set
        {
            if(splitScene != null)
            {
                splitScene.SetActive(value);
            }
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
        // Cleared on every show so a flag left over from an earlier break cannot block selection.
        _isRequesting = false;

        ShowMenuButtons();

        if(useCountDown)
        {
            SetMenuDesc(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("InGameBreak_Guide_CountDown"));
        }
        else
        {
            SetMenuDesc(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("InGameBreak_Guide_SelectMenu"));
        }
        
        InitSelections();

        InitSplitScene();

        BeginCountDown();
    }

    void InitSelections()
    {
        if(selections == null)
        {
            return;
        }

        foreach (SelectionButtonContainer container in selections)
        {
            // GetConsumeType throws for anything but recovery or rage, so every configured
            // container must use one of those two.
            ConsumeType type = GetConsumeType(container.type);
            int count = MaldivesInventory.GetItemCount(type);
            bool usable = count > 0;

            if(container.buttonItem != null)
            {
                container.buttonItem.SetActive(usable);
            }

            if(container.buttonCash != null)
            {
                container.buttonCash.SetActive(!usable);
            }

            if(usable)
            {
                if (container.labelAmount != null)
                {
                    container.labelAmount.DoRefresh(count);
                }
            }
            else if(container.labelPrice != null)
            {
                // The price comes from the shop table entry for the product id taken from
                // Constants; a missing entry leaves the label unchanged.
                int productId = GetProductId(container.type);
                ShopData productData = BaseTable<int, ShopData, ShopContainer, ShopTable>.Instance.Get(productId);

                if (productData != null)
                {
                    container.labelPrice.DoRefresh(productData.priceAmount);
                }
            }
        }
    }

    void InitSplitScene()
    {
                if (splitScene == null)
                {
                    return;
                }

                // Hidden first; it becomes visible only while the sequence plays.
                ShowSplitScene = false;

                JaltaVan.USSequencer seq = MonoSingleton<SequenceManager>.instance.GetSequence("BreakTime_Base");
                if (seq == null)
                {
                    return;
                }

                // If the sequence is already playing, the split scene shows at once; otherwise it
                // waits for PlaybackStarted. Both handlers unsubscribe themselves, so each runs
                // once per subscription.
                seq.PlaybackStopped += OnSelectionFinished;

                if (seq.IsPlaying)
                {
                    ShowSplitScene = true;
                }
                else
                {
                    seq.PlaybackStarted += OnSelectionStarted;
                }
    }

    void OnSelectionStarted(JaltaVan.USSequencer seq)
    {
        seq.PlaybackStarted -= OnSelectionStarted;
        StartCoroutine(ShowSplitSceneDelay(true));
    }

    void OnSelectionFinished(JaltaVan.USSequencer seq)
    {
        seq.PlaybackStopped -= OnSelectionFinished;
        StartCoroutine(ShowSplitSceneDelay(false));
    }

    IEnumerator ShowSplitSceneDelay(bool show)
    {
        // The visibility change is applied one frame after the sequence event.
        yield return null;
        ShowSplitScene = show;
    }

    public void Hide()
    {
        gameObject.SetActive(false);

        EndCountDown();
    }

    public void ShowMenuButtons()
    {
        if (_breakTimeMenu == null)
        {
            return;
        }
        _breakTimeMenu.SetActive(true);
    }

    public void HideMenuButtons()
    {
        if (_breakTimeMenu == null)
        {
            return;
        }
        _breakTimeMenu.SetActive(false);
    }

    public void Select(BreakTimeSelectionEnum selection)
    {
        // When the GameManager singleton is unavailable nothing happens, and the menu buttons stay
        // visible.
        if (MonoSingleton<GameManager>.available == false)
        {
            return;
        }
        
        // The choice is stored before OnPlayerChose runs, so it is already in place for that call.
        MonoSingleton<GameManager>.instance.breakTimeSystem.pcSelectedIndex = selection;
        MonoSingleton<GameManager>.instance.breakTimeSystem.OnPlayerChose();
        HideMenuButtons();
    }
    

    void SetMenuDesc(string desc)
    {
        if (_DescObject) _DescObject.SetActive(true);

        // Guide text and boxer messages share one area, so showing the guide hides every boxer
        // message object.
        if (_BoxerMessageObjects != null)
        {
            for (int i = 0; i < _BoxerMessageObjects.Length; ++i)
                _BoxerMessageObjects[i].SetActive(false);
        }
        if (_descLabel == null)
        {
            return;
        }
        _descLabel.text = desc;
    }

    void SetBoxerMessage(string message, bool isPlayer)
    {
        if(_DescObject) _DescObject.SetActive(false);

        // Index 0 is the player's message object and label, and 1 is the opponent's, so both
        // arrays need at least two entries.
        int msgObjectIndex = (isPlayer ? 0 : 1);
        for (int i = 0; i < _BoxerMessageObjects.Length; ++i)
            _BoxerMessageObjects[i].SetActive(i == msgObjectIndex);

        _BoxerMessageLabels[msgObjectIndex].Text = message;
    }

    void SetSelectionMessage(Character character, BreakTimeSelectionEnum selected)
    {
        bool isBoxerMessage = false;
        string message = string.Empty;
        
        // Recovery and rage show a guide line; None shows the boxer's reply in a speech object;
        // any other value throws.
        switch (selected)
        {
            case BreakTimeSelectionEnum.KoHealthRecovery:
                message = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("InGameBreakEnd_Guide_TotalCure");
                break;
            case BreakTimeSelectionEnum.RageGauseRise:
                message = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("InGameBreakEnd_Guide_RageUp");
                break;
            case BreakTimeSelectionEnum.None:
                message = GetNextRoundMessage(character);
                isBoxerMessage = true;
                break;
            default:
                throw new System.NotSupportedException();
        }

        if (isBoxerMessage)
        {
            SetBoxerMessage(message, GameManager.IsPlayer(character));
        }
        else
        {
            SetMenuDesc(message);
        }
    }

    string GetNextRoundMessage(Character character)
    {
        string message = string.Empty;

        if (MonoSingleton<GameManager>.instance.isReplayMatch)
        {
            message = GetReplayRoundMessage(character);
        }
        else
        {
            message = GetInGameRoundMessage(character);
        }

        // The reply is wrapped by GetReplyString using the NpcNextRound color key.
        return StringTableExtension.GetReplyString(message, "InGameBreakEnd_Guide_NpcNextRound_Color");
    }

    string GetInGameRoundMessage(Character character)
    {
        string result = null;

        // The player uses its own reply. The opponent uses the searched opponent's reply when one
        // exists, otherwise an NPC message with a table fallback.
        if (GameManager.IsPlayer(character))
        {
            result = MonoSingleton<PCDataManager>.instance.Reply;
        }
        else if (MonoSingleton<GameManager>.instance.searchedData != null)
        {
            result = MonoSingleton<GameManager>.instance.searchedData.Reply;
        }
        else
        {
            result = GetRandomRoundMessage();
        }

        return result;
    }

    string GetReplayRoundMessage(Character character)
    {
        string result = null;

        // Replays use the recorded intro messages from the player and enemy profiles.
        if (GameManager.IsPlayer(character))
        {
                    result = MonoSingleton<NewReplayManager>.instance.playerProfile.IntroMsg;
        }
        else
        {
                    result = MonoSingleton<NewReplayManager>.instance.enemyProfile.IntroMsg;
        }
                
        return result;
    }

    string GetRandomRoundMessage()
    {
        string result = MonoSingleton<Npc>.instance.GetNextRoundMessage();

        // Null or empty NPC text falls back to the generic next-round guide string.
        if (string.IsNullOrEmpty(result))
        {
            result = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("InGameBreakEnd_Guide_NextRound");
        }

        return result;
    }

    public void OnValidateMessage()
    {
        SetSelectionMessage(currentTarget, currentSelection);
    }

    #region Click Events
    public void OnClickKoHealthRecoveryBtn()
    {
        // The countdown stops when a paid choice is clicked, before the server replies; the
        // failure paths pass BeginCountDown to their popups.
        RequestSelection(BreakTimeSelectionEnum.KoHealthRecovery);
        
        EndCountDown();
    }

    public void OnForceBreakTimeEvent(BreakTimeSelectionEnum selection)
    {
        // Forced choices skip consuming or buying and go straight to Select.
        Select(selection);

        EndCountDown();
    }

    public void OnClickRageGauseRiseBtn()
    {
        RequestSelection(BreakTimeSelectionEnum.RageGauseRise);

        EndCountDown();
    }

    public void OnClickSkipButton()
    {
        // Also reached when the countdown runs out.
        Select(BreakTimeSelectionEnum.None);

        EndCountDown();
    }
    #endregion

    void RequestSelection(BreakTimeSelectionEnum selected)
    {
                if (_isRequesting)
                {
                    return;
                }

                ConsumeType type = GetConsumeType(selected);
                // The owned count decides the path: consume when at least one is held, buy
                // otherwise.
                bool usable = MaldivesInventory.GetItemCount(type) > 0;

                if (usable)
                {
                    List<Evdebex.GameItem.GameItem> items = MaldivesInventory.FindAll(type);
                    InventoryItem item = null;

                    // Takes the first InventoryItem with a positive ItemValue. If none has one,
                    // item is left as the cast of the last entry, which may be null, and only a
                    // non-null item is consumed.
                    if (items != null && items.Count > 0)
                    {
                        foreach (Evdebex.GameItem.GameItem gameItem in items)
                        {
                            item = gameItem as InventoryItem;
                            if (item != null && item.ItemValue > 0)
                            {
                                break;
                            }
                        }
                    }

                    if (item != null)
                    {
                        RequestConsumeItem(item, selected);
                    }
                }
                else
                {
                    int productId = GetProductId(selected);
                    RequestBuyItem(productId, selected);
                }
    }

    ConsumeType GetConsumeType(BreakTimeSelectionEnum selected)
    {
        // Recovery maps to KO_CURE and rage to Rage_UP; None and any other value throw, so skip
        // choices must not reach this.
        switch(selected)
        {
            case BreakTimeSelectionEnum.KoHealthRecovery:
                return ConsumeType.KO_CURE;
            case BreakTimeSelectionEnum.RageGauseRise:
                return ConsumeType.Rage_UP;
            default:
                throw new System.NotSupportedException();
        }
    }

    int GetProductId(BreakTimeSelectionEnum selected)
    {
        // Products to buy when out of stock come from Constants: ChocobarItemId for recovery and
        // RageItemId for rage; other values throw.
        switch (selected)
        {
            case BreakTimeSelectionEnum.KoHealthRecovery:
                return MonoSingleton<Constants>.instance.ChocobarItemId;
            case BreakTimeSelectionEnum.RageGauseRise:
                return MonoSingleton<Constants>.instance.RageItemId;
            default:
                throw new System.NotSupportedException();
        }
    }

    void RequestConsumeItem(InventoryItem item, BreakTimeSelectionEnum selection)
    {
                // Blocks repeat clicks until the callback runs; one unit of the item with this
                // serial number is consumed.
                _isRequesting = true;
        
                MaldivesBase<MaldivesGameShop>.Instance.ConsumeGameItem(item.sn, 1, (MaldivesResult result, InventoryItem consumedItem) =>
                {
                    _isRequesting = false;
        
                    // On failure the stored choice resets to None, the current popup closes, and a
                    // failure popup gets BeginCountDown as its callback.
                    if (result.isSuccess == false)
                    {
                        MonoSingleton<GameManager>.instance.breakTimeSystem.pcSelectedIndex = BreakTimeSelectionEnum.None;
                        MonoSingleton<UIPopupManager>.instance.ClosePopup();
                        UIPopupShortcut.CreateServerRequestFailed(result, BeginCountDown);
                    }
                    else
                    {
                        Select(selection);

                        // A successful recovery also counts toward an active superrich mission.
                        if (selection == BreakTimeSelectionEnum.KoHealthRecovery)
                        {
                            if (MonoSingleton<SuperrichMissionManager>.instance.isMissionActive)
                            {
                                MonoSingleton<SuperrichMissionManager>.instance.CountChocobar();
                            }
                        }
                    }
                });
    }

    void RequestBuyItem(int productID, BreakTimeSelectionEnum selection)
    {
        ShopData data;
        // Unknown product ids return at once without setting the request flag.
        if (BaseTable<int, ShopData, ShopContainer, ShopTable>.Items.TryGetValue(productID, out data) == false)
        {
            return;
        }

        // If CheckMoney fails, the shortage popup gets BeginCountDown for both of its callbacks.
        bool canPaid = UIPopupShortcut.CheckMoney(data.priceAmount, true, true);
        if(canPaid)
        {
            _isRequesting = true;

            // Same callback handling as RequestConsumeItem, but one unit is bought and used with
            // cash.
            MaldivesBase<MaldivesGameShop>.Instance.UseGameItemByCash(productID, 1, (MaldivesResult result, InventoryItem consumedItem) =>
            {
                _isRequesting = false;

                if (result.isSuccess == false)
                {
                    MonoSingleton<GameManager>.instance.breakTimeSystem.pcSelectedIndex = BreakTimeSelectionEnum.None;
                    MonoSingleton<UIPopupManager>.instance.ClosePopup();
                    UIPopupShortcut.CreateServerRequestFailed(result, BeginCountDown);
                }
                else
                {
                    Select(selection);

                    if (selection == BreakTimeSelectionEnum.KoHealthRecovery)
                    {
                        if (MonoSingleton<SuperrichMissionManager>.instance.isMissionActive)
                        {
                            MonoSingleton<SuperrichMissionManager>.instance.CountChocobar();
                        }
                    }
                }
            });
        }
        else
        {
            UIPopupShortcut.ShowShortagePopup(BeginCountDown, BeginCountDown);
        }
    }

    void BeginCountDown()
    {
        if(useCountDown)
        {
            // Started by name so EndCountDown can stop it with StopCoroutine(string), which only
            // stops coroutines started by name.
            StartCoroutine("CountDown");
        }
    }

    public void EndCountDown()
    {
        // Hides and clears the label, then asks the round panel, when found, to update its round
        // text.
        _countDownLabel.gameObject.SetActive(false);
        _countDownLabel.text = string.Empty;

        if (useCountDown)
        {
            StopCoroutine("CountDown");
        }

        UIRoundPanel panel = MonoSingleton<UIPanelManager>.instance.FindPanel("RoundPanel") as UIRoundPanel;
        if(panel != null)
        {
            panel.UpdateRoundText();
        }
    }

    IEnumerator CountDown()
    {
        // After a one-second pause, 05 down to 01 show for a second each, so the skip fires about
        // six seconds after the start.
        WaitForSeconds wait = YieldInstructionCache.WaitForSeconds(1.0f);
        yield return wait;

        for (int i = 5; i > 0; i--)
        {
            _countDownLabel.gameObject.SetActive(true);
            _countDownLabel.text = string.Format("{0:D2}", i);
            yield return wait;
        }

        OnClickSkipButton();
    }
}
