/*
 * Lets the player lock some of a gear's options and pay to reroll the rest, showing the coin and
 * price cost of the current selection. OnEnterPanel loads the gear from the panel parcel, resets
 * the check marks and lock list, refreshes the display with UpdateOptions(true), and derives how
 * many options may be locked from the option rows left visible. Each OnCheckOption toggle adds or
 * removes an option id in listFixedOption and calls UpdateOptions(false), which scales coin and
 * price by the fix rate for the lock count. OnOptionChange checks soft currency and routes to
 * OptionChange, whose server callback swaps in the new gear, opens the result popup with the
 * locked names and refreshes the costs.
 */
using System;
using System.Collections.Generic;
using Champion.UI;
using Champion.UI.Gear;
using TelteRex;
using Evdebex.GameItem;
using Evdebex.StringTable;
using Evdebex.Xml;
using UnityEngine;

/// <summary>
/// Tab for rerolling gear options while keeping selected options locked.
/// </summary>
public class UIGearOptionChangeTab : UITabActivity
{
		GearItem gear;
		GearItemData gearData;
		[SerializeField]
		private UIGearListItem _myGearListItem = null;
		[SerializeField]
		private Champion.UI.Gear.UIGearOptionContainer _optionsNormal;
		[SerializeField]
        private Champion.UI.Gear.UIGearOptionContainer _optionsMega;
		[SerializeField]
		private UIGearOptionGroupContainer gearOptions;
		[SerializeField]
		private UITable gearTable;

		private bool ShowMaxLevel
		{
			get { 
					return _toggleShowMaxLevel != null && _toggleShowMaxLevel.value;
				}

			set { 
					if( _toggleShowMaxLevel != null )
						_toggleShowMaxLevel.value = value;
				}
		}
	
		[SerializeField]
		private UIToggle _toggleShowMaxLevel;
		[SerializeField]
		private UIWidgetStyleController _styleMaxLevel;
		[SerializeField]
        private UILabel _materialLabel;
        [SerializeField]
        private UILabel _priceLabel;

        [SerializeField]
        private UICustomButton _btnOptionChange;

        UIGearOptionChangePanel _gearOptionChangePanel;

		/// <summary>
		/// With bInit the costs are the unscaled base values and both soft and hard prices are set;
		/// otherwise they are scaled by the fix rate for the current check count, and only the soft
		/// price and button are updated.
		/// </summary>
		private void UpdateOptions(bool bInit)
        {
            if( bInit )
            {
                // _initOptions are hidden on the first refresh only.
                for( int i = 0; i < this._initOptions.Length; ++i )
                {
                    this._initOptions[i].SetActive( false );
                }
            }

            // The coin balance stays zero when the inventory has no such item or it is not an
            // InventoryItem.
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

            if (this._myGearListItem != null)
            {
                this._myGearListItem.init(gear, this.gameObject, true, new decimal(1), true);
            }

            if( bInit )
            {
                int needOCOIN = Evdebex.Common.CommonLogicFunc.GetGearCanDismantleOCoinCount(false, this.gear, gearData);
                if( havevalue >= needOCOIN )
                {
                    // The format receives the balance, then the requirement; the Complete string
                    // is used once the balance covers the requirement.
                    _materialLabel.text = string.Format(StringTable.Instance.GetItem("Scene_EquipGradeUp_ValueRate_Complete"), havevalue, needOCOIN);
                }
                else
                {
                    _materialLabel.text = string.Format(StringTable.Instance.GetItem("Scene_EquipGradeUp_ValueRate"), havevalue, needOCOIN);
                }
                this._btnOptionChange.isEnabled = (havevalue >= needOCOIN);
                this._priceLabel.text = string.Format(StringTable.Instance.GetItem("Common_RewardExpressWay_Gold"), Evdebex.Common.CommonLogicFunc.GetGearOptionChangePrice(false, this.gear, gearData) );
                
                this._btnOptionHardChange.isEnabled = ( havevalue >= needOCOIN );
                this._priceHardLabel.text = string.Format(StringTable.Instance.GetItem("Common_RewardExpressWay_Gold"), Evdebex.Common.CommonLogicFunc.GetGearOptionChangePrice(true, this.gear, gearData) );
            }
            else
            {
                // Base coin count and gear price both pass through the fix rate for this rarity
                // and lock count, matching the soft-purchase cost that the result popup computes.
                GearOptionFixRate gearOptionFixRate = GearOptionChangeTable.Instance.GetGearOptionFixRate(gearData.rarity, GetCurCheckCount());
                int needOCOIN = Evdebex.Common.CommonLogicFunc.GetGearCanDismantleOCoinCount(false, gear, gearData);
                needOCOIN = GearOptionChangeTable.Instance.CalcOCoin(gearOptionFixRate, needOCOIN);
                if( havevalue >= needOCOIN )
                {
                    _materialLabel.text = string.Format(StringTable.Instance.GetItem("Scene_EquipGradeUp_ValueRate_Complete"), havevalue, needOCOIN);
                }
                else
                {
                    _materialLabel.text = string.Format(StringTable.Instance.GetItem("Scene_EquipGradeUp_ValueRate"), havevalue, needOCOIN);
                }
                this._btnOptionChange.isEnabled = (havevalue >= needOCOIN);

                int gearPrice = Evdebex.Common.CommonLogicFunc.GetGearOptionChangePrice(false, this.gear, gearData);
                int price = GearOptionChangeTable.Instance.CalcPrice(gearOptionFixRate, gearPrice);
                this._priceLabel.text = string.Format(StringTable.Instance.GetItem("Common_RewardExpressWay_Gold"), price );
            }

            // Style index 1 marks the max-level view and 0 the current level; both option
            // containers use the matching level.
            if (_styleMaxLevel != null)
			{
				int index = this.ShowMaxLevel ? 1 : 0;
				_styleMaxLevel.Select( index );
			}
			if (gearOptions != null)
			{
				gearOptions.Set(gear);
			}

			if (_optionsNormal != null)
			{
				int viewLevel = this.ShowMaxLevel ? gear.MaxLevel : gear.level;
                _optionsNormal.Set(gear, viewLevel);
			}
            if (_optionsMega != null)
			{
				int viewLevel = this.ShowMaxLevel ? gear.MaxLevel : gear.level;
                _optionsMega.Set(gear, viewLevel);
			}
			
			// The table is repositioned last, after every child has been filled.
			gearTable.Reposition();
		}

        /// <summary>
        /// Switches to the gear sell mode with IS_SELL set to false.
        /// </summary>
        public void OnDismantle()
        {
            Intent context = new Intent();
            context["IS_SELL"] = false;
            MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.GearSellMode, context);
        }
        
		public void OnOptionList()
	    {
            Intent context = UIGearOptionChangeListPopup.CreateContext(this.gear);
		
		    UIPopupUtil.ShowPopup("GearOptionChangeListPopup", context, true);
	    }

        /// <summary>
        /// Recomputes the price from the current lock count, then lets ResourceShortage choose the
        /// currency: its first callback buys with soft currency ("G"), the second with cash ("C").
        /// The result popup receives this method as its one-more action, so another reroll keeps
        /// the same locks.
        /// </summary>
        public void OnOptionChange()
        {
            GearOptionFixRate gearOptionFixRate = GearOptionChangeTable.Instance.GetGearOptionFixRate(this.gearData.rarity, GetCurCheckCount());
            int gearPrice = Evdebex.Common.CommonLogicFunc.GetGearOptionChangePrice(false, this.gear, gearData);
            int price = GearOptionChangeTable.Instance.CalcPrice( gearOptionFixRate, gearPrice );
            
            ResourceShortage.CheckSoftCurrency( price,
                () => { this.OptionChange("G", price); },
                () => { this.OptionChange("C", price); }
            );
        }

        protected void OptionChange( string type, int price )
        {
            // Only "C" means cash; any other type string buys with soft currency.
            bool BuyByCash =  type.Equals("C");

            // listFixedOption carries the ids of the locked options; when the result is not a
            // success, the callback changes nothing.
            MonoSingleton<GameItemManager>.instance.RequestGearOptionChange(this.gear, this.listFixedOption, BuyByCash, false,
            (result, before, after) =>
            {
                if ( true == result.isSuccess )
                {
                    // The returned gear replaces the current one, with BrandLevel reset to 0 as in
                    // OnEnterPanel, and the parent panel is given the new gear too.
                    this.gear = after;

                    this.gear.BrandLevel = 0;
                    this.gearData = GearItemTable.Items[this.gear.id];

                    this._gearOptionChangePanel.SetGearItem(this.gear);

                    // 팝업창으로 뽑기 결과창을 띄운다.
                    string popupName = "GearOptionChangeResultPopup";
                    // The popup opens only when it is not already showing. Each lock name is the
                    // row's label text when its lock icon reports locked, and empty otherwise,
                    // which the popup treats as unlocked; CASH_TYPE is always false here.
                    if( false == MonoSingleton<UIPopupManager>.instance.IsShowPopup(popupName) )
                    {
                        Intent intentResult = new Intent();
                        intentResult.AddIntentData<GearItem>("RESULT_GEAR", this.gear);
                        intentResult.AddIntentData<System.Action>("ONE_MORE", OnOptionChange);
                        intentResult.AddIntentData<string>("LOCK_NAME_01", this._nameColor[0].GetComponent<UIGearOptionLockIconLink>().IsLock()? this._nameColor[0].text: string.Empty );
                        intentResult.AddIntentData<string>("LOCK_NAME_02", this._nameColor[1].GetComponent<UIGearOptionLockIconLink>().IsLock()? this._nameColor[1].text: string.Empty );
                        intentResult.AddIntentData<string>("LOCK_NAME_03", this._nameColor[2].GetComponent<UIGearOptionLockIconLink>().IsLock()? this._nameColor[2].text: string.Empty );
                        intentResult.AddIntentData<string>("LOCK_NAME_04", this._nameColor[3].GetComponent<UIGearOptionLockIconLink>().IsLock()? this._nameColor[3].text: string.Empty );
                        intentResult.AddIntentData<int>("PRICE", price );
                        intentResult.AddIntentData<bool>("CASH_TYPE", false );
                        
                        UIPopupUtil.ShowPopup( popupName, intentResult, true );
                    }

                    // Locks are kept after a reroll, so the costs are recomputed for the same lock
                    // count.
                    this.UpdateOptions(false);
                }
            });
        }

        public void OnOptionChangeHard()
        {
        }

		public override void OnClose()
	    {
	    }


	    /// <summary>
	    /// Check mark backgrounds are hidden before UpdateOptions(true) and counted after it, so
	    /// only backgrounds active after that refresh count toward the lock allowance.
	    /// </summary>
	    public override void OnEnterPanel()
	    {
            for(int i = 0; i < this._checkMarkBack.Length; ++i )
            {
                this._checkMarkBack[i].SetActive(false);
            }
            for( int i = 0; i < this._nameColor.Length; ++i )
            {
                this._nameColor[i].text = string.Empty;
            }

            this._gearOptionChangePanel = this.Parcel["PARENT"] as UIGearOptionChangePanel;
	        this.gear = this.Parcel["GEAR_ITEM"] as GearItem;
            this.gear.BrandLevel = 0;
            this.gearData = GearItemTable.Items[this.gear.id];
            this.UpdateOptions(true);

            for(int i =0; i < this._checkMark.Length; ++i )
            {
                this._checkMark[i].SetActive(false);
            }

            // One option must stay unlocked: with four active rows, up to three may be locked;
            // with none active, the allowance is -1 and every lock is refused.
            maxChangeOptionCount = 0;
            for(int i = 0; i < this._checkMarkBack.Length; ++i )
            {
                if( true == this._checkMarkBack[i].activeInHierarchy )
                {
                    ++maxChangeOptionCount;
                }
            }
            --maxChangeOptionCount;

            this.listFixedOption.Clear();

            // Every row returns to the unlocked tint; the _valueColor loop is bounded by
            // _nameColor.Length, so _valueColor needs at least that many entries.
            for( int i = 0; i < this._nameColor.Length; ++i )
            {
                this._nameColor[i].color = colorUnLock;
            }
            for( int i = 0; i < this._nameColor.Length; ++i )
            {
                this._valueColor[i].color = colorUnLock;
            }
	    }

	    public override void OnLeavePanel()
	    {
	    }

        /// <summary>
        /// Button handlers for the four option rows, mapping to indices 0 to 3.
        /// </summary>
        public void OnOptionCheck01()
        {
            this.OnCheckOption(0);
        }

        public void OnOptionCheck02()
        {
            this.OnCheckOption(1);
        }

        public void OnOptionCheck03()
        {
            this.OnCheckOption(2);
        }

        public void OnOptionCheck04()
        {
            this.OnCheckOption(3);
        }

        /// <summary>
        /// Adding a lock is refused with a toast once the lock count reaches maxChangeOptionCount,
        /// for example 3 of 3, while removing an existing lock always gets past this check. A row
        /// whose background lacks GetGearOptionID cannot be toggled.
        /// </summary>
        private void OnCheckOption( int index )
        {
            if( this.maxChangeOptionCount <= this.GetCurCheckCount() && false == this._checkMark[index].activeInHierarchy )
            {
                // 현재 최대 체크 횟수를 넘어감.
                string errMsg = StringTable.Instance.GetItem("FeedBackToast_OptionSelect_Fail");
                var toast = Toast.Create(errMsg);
                toast.Show();
                return;
            }

            var component = this._checkMarkBack[index].GetComponent<GetGearOptionID>();
            if( null == component )
            {
                return;
            }

            // The check mark, both row tints and the option id in listFixedOption change together,
            // and then the costs are refreshed for the new count.
            if( this._checkMark[index].activeInHierarchy )
            {
                this._checkMark[index].SetActive(false);
                this._nameColor[index].color = colorUnLock;
                this._valueColor[index].color = colorUnLock;
                this.listFixedOption.Remove( component.OptionID );
            }
            else
            {
                this._checkMark[index].SetActive(true);
                this._nameColor[index].color = colorLock;
                this._valueColor[index].color = colorLock;
                this.listFixedOption.Add( component.OptionID );
            }

            this.UpdateOptions(false);
        }

        private void UpdateCheckList()
        {

        }

        /// <summary>
        /// Counts check marks active in the hierarchy, so a mark under an inactive parent is not
        /// counted.
        /// </summary>
        private int GetCurCheckCount()
        {
            int count = 0;

            for( int i = 0; i < this._checkMark.Length; ++i )
            {
                if( true == this._checkMark[i].activeInHierarchy )
                {
                    ++count;
                }
            }

            return count;
        }

        /// <summary>
        /// Lock allowance set in OnEnterPanel, and the ids of locked options sent with the change
        /// request.
        /// </summary>
        int maxChangeOptionCount = 0;
        List<int> listFixedOption = new List<int>();

		[SerializeField]
        private UILabel _priceHardLabel;
		[SerializeField]
        private UICustomButton _btnOptionHardChange;

        /// <summary>
        /// Per-row arrays indexed 0 to 3 by OnCheckOption; _checkMarkBack holds each row's
        /// GetGearOptionID component.
        /// </summary>
        [SerializeField]
        private GameObject[] _checkMarkBack;

        [SerializeField]
        private GameObject[] _checkMark;

        [SerializeField]
        private GameObject[] _fixEffect;

        [SerializeField]
        private UILabel[] _nameColor;

        [SerializeField]
        private UILabel[] _valueColor;

        /// <summary>
        /// Row text tints for locked and unlocked options.
        /// </summary>
        private Color32 colorLock = new Color32(184, 194, 204, 255);
        private Color32 colorUnLock = new Color32(0, 240, 255, 255);

        [SerializeField]
        private GameObject[] _initOptions;
}
