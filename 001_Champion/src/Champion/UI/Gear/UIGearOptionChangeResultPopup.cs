/*
 * Shows the result of a gear option change as a popup and reveals the gear's options one at a
 * time. OnCreate reads the resulting gear, lock names, price and currency type from the Intent,
 * destroys effects left from an earlier showing, and calls Set. Set hides every option slot and
 * queues one GearOptionResult for each matched option, adding a rarity effect and a longer
 * duration for options at max rarity. Update then walks that queue, waiting out each entry's
 * duration before activating the next slot and its effect. The one-more buttons are enabled by
 * comparing the player's coin count with the cost for the current lock count, and
 * OnOneMoreOptionChange hands control back to the opener's callback and closes the popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TelteRex;
using Evdebex.GameItem;
using Evdebex.Xml;
using Evdebex.StringTable;
using Champion.UI.Gear;

namespace Champion.UI.Gear
{
    public class UIGearOptionChangeResultPopup : UIPopupActivity
    {
        /// <summary>
        /// Effect prefabs that Set clones for options at max rarity: rarity D uses _effectA, C uses
        /// _effectS, B uses _effectSS and A uses _effectSSS.
        /// </summary>
        [SerializeField]
        private GameObject _effectA;
        [SerializeField]
        private GameObject _effectS;
        [SerializeField]
        private GameObject _effectSS;
        [SerializeField]
        private GameObject _effectSSS;
        /// <summary>
        /// Only one of these two is shown: the hard button when CASH_TYPE is true, the soft button
        /// otherwise.
        /// </summary>
        [SerializeField]
        private GameObject _softPurchaseBtn;
        [SerializeField]
        private GameObject _hardPurchaseBtn;
        /// <summary>
        /// Parent for cloned effects; Set resets each clone to zero local position and unit scale
        /// under it.
        /// </summary>
        [SerializeField]
        private Transform _effectSpawnObject;
        /// <summary>
        /// Option display slots; slot i shows the i-th option from GetGearOptions, and a null slot
        /// is skipped without shifting that pairing.
        /// </summary>
        [SerializeField] 
        private UIGearOption[] items = null;
        [SerializeField]
        private UIGearListItem	_gearlistItem = null;
        [SerializeField]
        private UIGearItem  _gearItem = null;

        GearItem gear;
        GearItemData gearItemData;

        /// <summary>
        /// Callback from the opener's ONE_MORE intent entry, run by OnOneMoreOptionChange.
        /// </summary>
        [SerializeField]
        private Action _oneMore;

        /// <summary>
        /// Playback state for Update: isPlay gates it, curIndex is the queue entry being shown and
        /// curTime is the seconds spent on it so far.
        /// </summary>
        bool isPlay = false;
        int curIndex = 0;
        float curTime = 0.0f;

        /// <summary>
        /// Seconds each revealed option waits before the next appears; options with a rarity effect
        /// use _maxDuration instead.
        /// </summary>
        [SerializeField]
        private float _normalDuration = 0.5f;
        [SerializeField]
        private float _maxDuration = 1f;

        /// <summary>
        /// Reveal queue in slot order, rebuilt on each OnCreate; an entry may own a cloned effect,
        /// which OnCreate destroys before rebuilding.
        /// </summary>
        private List<GearOptionResult> _playGearOption = new List<GearOptionResult>();

        [SerializeField]
        private GameObject[] _objLock;

        [SerializeField]
        private UICustomButton oneMoreSoftButton;
        [SerializeField]
        private UILabel oneMoreSoftPriceText;
        [SerializeField]
        private UICustomButton oneMoreHardButton;
        [SerializeField]
        private UILabel oneMoreHardPriceText;
        /// <summary>
        /// Price shown on both one-more labels, and whether the purchase is cash (hard) or soft,
        /// both as passed in by the opener.
        /// </summary>
        private int price = 0;
        private bool bCashType = false;
        /// <summary>
        /// Names of locked options from LOCK_NAME_01 to LOCK_NAME_04; an empty entry means that row
        /// was not locked.
        /// </summary>
        List<string> listLock = new List<string>();

        /// <summary>
        /// The lock names are loaded before the cost is computed because GetCurCheckCount reads
        /// listLock to pick the fix rate.
        /// </summary>
        public override void OnCreate(Intent it = null)
        {
            this.gear = it["RESULT_GEAR"] as GearItem;
            _oneMore = it["ONE_MORE"] as System.Action;
            gearItemData = GearItemTable.Items[this.gear.id];
            listLock.Clear();
            listLock.Add( (string)it["LOCK_NAME_01"] );
            listLock.Add( (string)it["LOCK_NAME_02"] );
            listLock.Add( (string)it["LOCK_NAME_03"] );
            listLock.Add( (string)it["LOCK_NAME_04"] );
            price = (int)it["PRICE"];
            bCashType = (bool)it["CASH_TYPE"];

            _softPurchaseBtn.SetActive( !bCashType );
            _hardPurchaseBtn.SetActive( bCashType );

            oneMoreSoftPriceText.text = this.price.ToString();
            oneMoreHardPriceText.text = this.price.ToString();

            // The coin balance stays zero when the item is absent or is not an InventoryItem, so
            // both one-more buttons are then disabled unless the cost is zero or less.
            int havevalue = 0;
            var item = MaldivesInventory.Find(Evdebex.GameItem.ConsumeItemTable.Instance.GetOCointItemID());
            InventoryItem inventroyItem = null;
            if( null != item )
            {
                inventroyItem = item as InventoryItem;
            }
            if( null != inventroyItem  )
            {
                havevalue = inventroyItem.ItemValue;
            }

            // The base dismantle coin count is scaled by the fix rate for this rarity and lock
            // count, with a separate formula for cash purchases; both buttons are enabled from the
            // same result.
            GearOptionFixRate gearOptionFixRate = GearOptionChangeTable.Instance.GetGearOptionFixRate(gearItemData.rarity, GetCurCheckCount());
            int needOCOIN = Evdebex.Common.CommonLogicFunc.GetGearCanDismantleOCoinCount(false, gear, gearItemData);
            needOCOIN = bCashType ? GearOptionChangeTable.Instance.CalcValueOCoin(gearOptionFixRate, needOCOIN) : GearOptionChangeTable.Instance.CalcOCoin(gearOptionFixRate, needOCOIN);

            oneMoreSoftButton.isEnabled = ( havevalue >= needOCOIN );
            oneMoreHardButton.isEnabled = ( havevalue >= needOCOIN );

            for( int i = 0; i < this._objLock.Length; ++i )
            {
                this._objLock[i].SetActive(false);
            }

            // Effects cloned by an earlier showing are destroyed and the queue is cleared before
            // Set appends new entries; otherwise old slots would replay.
            for( int i = 0; i < this._playGearOption.Count; ++i )
            {
                if( null != this._playGearOption[i].effect )
                {
                    GameObject.Destroy( this._playGearOption[i].effect );
                }
            }
            this._playGearOption.Clear();
            this._gearlistItem.init(this.gearItemData);
            this.Set(this.gear, this.gear.level);
            this._gearItem.Set( this.gear );
            this.curIndex = 0;
            this.curTime = 0.0f;
            this.isPlay = false;

            // Playback starts by showing the first queued option at once; with no matched options
            // isPlay stays false and Update does nothing.
            if( this._playGearOption.Count > curIndex )
            {
                this.isPlay = true;
                if( null != this._playGearOption[curIndex].effect )
                {
                    this._playGearOption[curIndex].effect.SetActive( true );
                }

                this._playGearOption[curIndex].option.gameObject.SetActive( true );
            }

            // Lock marks are cleared on every slot first, then set on each slot whose option name
            // equals a non-empty lock name; a name that matches several slots marks all of them.
            for( int j = 0; j < items.Length; ++j )
            {
                if( null != items[j] )
                {
                    items[j].SetLockMark( false );
                }
            }
            for( int i = 0; i < this.listLock.Count; ++i )
            {
                if( String.IsNullOrEmpty( this.listLock[i] ) )
                {
                    continue;
                }
                for( int j = 0; j < items.Length; ++j )
                {
                    if( null != items[j] && items[j].GetOptionName().Equals( this.listLock[i] ) )
                    {
                        items[j].SetLockMark( true );
                    }
                }
            }
        }

        /// <summary>
        /// Counts the non-empty lock names, so the result is between zero and four.
        /// </summary>
        int GetCurCheckCount()
        {
            int count = 0;

            for( int i = 0; i < this.listLock.Count; ++i )
            {
                if( !String.IsNullOrEmpty( this.listLock[i] ) )
                {
                    ++count;
                }
            }

            return count;
        }

        /// <summary>
        /// Once curTime reaches the current entry's duration, the next slot and its effect are
        /// activated. With _normalDuration 0.5 at about 60 frames a second, a plain option waits
        /// roughly 30 frames before the next appears; after the last entry's time runs out, isPlay
        /// turns false.
        /// </summary>
        private void Update()
        {
            if( !this.isPlay )
            {
                return;
            }

            if( this.curIndex < this._playGearOption.Count )
            {
                if( this.curTime < this._playGearOption[curIndex].duration )
                {
                    this.curTime += Time.deltaTime;
                }
                else
                {
                    this.curTime = 0.0f;
                    this.curIndex += 1;
                    if( this.curIndex >= this._playGearOption.Count )
                    {
                        this.isPlay = false;
                        return;
                    }
                    if( null != this._playGearOption[curIndex].effect )
                    {
                        this._playGearOption[curIndex].effect.SetActive( true );
                    }
                    this._playGearOption[curIndex].option.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Gathers the gear's options group by group in enum order, skipping groups with none, then
        /// drops the first BonusAttr option; returns null for a null gear.
        /// </summary>
        private List<GearOption> GetGearOptions(GearItem gearItem)
        {
            if(gearItem == null)
                return null;
            List<GearOption> options = new List<GearOption>();
            foreach(GearOptionGroupType type in EnumUtil<GearOptionGroupType>.Instance.EnumValues)
            {
                GearOption[] temp = GearOptionTable.FindOptions(gearItem, type);
                if (temp == null || temp.Length == 0) continue;
                options.AddRange(temp);
            }

            // The break is required because removing from a List inside foreach makes the next
            // enumeration step throw; it also means only one BonusAttr option is removed.
            foreach(GearOption item in options)
            {
                if(item.GroupType == GearOptionGroupType.BonusAttr)
                {
                    options.Remove(item);
                    break;
                }
            }

            return options;
        }

        /// <summary>
        /// Fills and hides each slot, then queues a reveal entry for every slot that received an
        /// option.
        /// </summary>
        public void Set(GearItem gearItem, int gearLevel)
        {
            List<GearOption> gearOption = GetGearOptions(gearItem);
            if(items != null)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    UIGearOption item = items[i];
                    if( item == null )
                        continue;
                    GearOption match = null;
                    // Default-group options show the gear level clamped to 1..MaxLevel, so level 0
                    // shows as 1; options in other groups use their own level index from the gear.
                    int myGearLevel = Mathf.Clamp(gearLevel, 1, gearItem.MaxLevel);
                    if( gearOption != null && i < gearOption.Count )
                    {
                        match = gearOption[i];
                        if( match != null && match.GroupType != GearOptionGroupType.Default )
                            myGearLevel = gearItem.GetOptionLevelIndex( match );
                    }

                    items[i].Set( match, myGearLevel );
                    // Slots stay hidden until OnCreate or Update activates them from the queue.
                    items[i].gameObject.SetActive( false );

                    if(match == null)
                        continue;

                    GearOptionResult gearOptionResult = new GearOptionResult();
                    gearOptionResult.option = items[i].gameObject;
                    gearOptionResult.duration = this._normalDuration;

                    GameObject effect = null;

                    // Only options at max rarity get an effect, and with it the longer
                    // _maxDuration; rarities other than D, C, B and A get none.
                    if(match.Rarity == (int)EnumDefineOfGear.Rarity.D && match.IsMaxRarity)
                    {
                        effect = GameObject.Instantiate(this._effectA);
                    }
                    else if(match.Rarity == (int)EnumDefineOfGear.Rarity.C && match.IsMaxRarity)
                    {
                        effect = GameObject.Instantiate(this._effectS);
                    }
                    else if(match.Rarity == (int)EnumDefineOfGear.Rarity.B && match.IsMaxRarity)
                    {
                        effect = GameObject.Instantiate(this._effectSS);
                    }
                    else if(match.Rarity == (int)EnumDefineOfGear.Rarity.A && match.IsMaxRarity)
                    {
                        effect = GameObject.Instantiate(this._effectSSS);
                    }

                    if(effect != null)
                    {
                        effect.transform.SetParent(this._effectSpawnObject);
                        effect.transform.localPosition = Vector3.zero;
                        effect.transform.localScale = Vector3.one;

                        gearOptionResult.effect = effect;
                        gearOptionResult.duration = this._maxDuration;
                    }

                    this._playGearOption.Add(gearOptionResult);
                }
            }
        }

        /// <summary>
        /// Runs the opener's callback and then closes this popup; with no callback, nothing happens
        /// and the popup stays open.
        /// </summary>
        public void OnOneMoreOptionChange()
        {
            if(this._oneMore != null)
            {
                this._oneMore();
                OnCancel();
            }
        }

        public override void OnClose()
        {
        }

        public override void OnCancel()
        {
            base.OnCancel();
        }
    }
}
