/*
 * Shows a gear with its options, the player's coin balance against the base coin requirement, and
 * the cash option change price. OnEnterPanel takes the gear and parent panel from the panel parcel
 * and calls UpdateOptions. UpdateOptions reads the coin count, enables the change button when the
 * balance covers the requirement, and fills the option containers at the current or max level.
 */
using TelteRex;
using Evdebex.GameItem;
using Evdebex.StringTable;
using Evdebex.Xml;
using Champion.UI;
using Champion.UI.Gear;
using UnityEngine;

/// <summary>
/// Tab showing a gear's options with their unscaled costs.
/// </summary>
public class UIGearOptionChangeValueTab : UITabActivity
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
		/// Unlike UIGearOptionChangeTab, the costs here are never scaled by a fix rate, and the
		/// price label shows the cash price (GetGearOptionChangePrice called with true).
		/// </summary>
		private void UpdateOptions()
        {
            // The coin balance stays zero when the item is absent or is not an InventoryItem,
            // which disables the change button unless the requirement is zero or less.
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
            int needOCOIN = Evdebex.Common.CommonLogicFunc.GetGearCanDismantleOCoinCount(false, this.gear, gearData);
            // The format receives the balance, then the requirement; the Complete string is used
            // once the balance covers the requirement.
            if( havevalue >= needOCOIN )
            {
                _materialLabel.text = string.Format(StringTable.Instance.GetItem("Scene_EquipGradeUp_ValueRate_Complete"), havevalue, needOCOIN);
            }
            else
            {
                _materialLabel.text = string.Format(StringTable.Instance.GetItem("Scene_EquipGradeUp_ValueRate"), havevalue, needOCOIN);
            }
            this._btnOptionChange.isEnabled = (havevalue >= needOCOIN);

            this._priceLabel.text = string.Format(StringTable.Instance.GetItem("Common_RewardExpressWay_Gold"), Evdebex.Common.CommonLogicFunc.GetGearOptionChangePrice(true, this.gear, gearData) );

			if (_styleMaxLevel != null)
			{
				// Style index 1 marks the max-level view and 0 the current level; both option
				// containers below use the matching level.
				int index = this.ShowMaxLevel ? 1 : 0;
				_styleMaxLevel.Select( index );
			}
			if (gearOptions != null)
			{
				gearOptions.Set(gear);
			}
			// Here the table is repositioned before the two option containers are filled.
			gearTable.Reposition();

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

        public void OnOptionChange()
        {
            
        }

		public override void OnClose()
	    {
	    }


	    /// <summary>
	    /// Unlike UIGearOptionChangeTab, this neither resets BrandLevel nor touches any lock state;
	    /// it only loads the gear and refreshes.
	    /// </summary>
	    public override void OnEnterPanel()
	    {
            this._gearOptionChangePanel = this.Parcel["PARENT"] as UIGearOptionChangePanel;
	        this.gear = this.Parcel["GEAR_ITEM"] as GearItem;
            this.gearData = GearItemTable.Items[this.gear.id];
            this.UpdateOptions();
	    }

	    public override void OnLeavePanel()
	    {
	    }
}
