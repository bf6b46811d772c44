/*
 * Shows one gear set in a popup: its name, description, season text and set effect, one item slot
 * per spawn target, a representative option, and purchase and season flags. OnCreate or the
 * next/prev buttons choose the current set, and InitData then rebuilds everything from it in a
 * fixed order. The order matters because InitGears sets targetGear, which InitOption reads through
 * rarity and maxLevel, and UpdateButtonState sets shop, which OnOK reads. Paging walks the sorted
 * list from the gear set table. The replay, preview and shop actions each pass the current set id
 * to the optional onBackup callback before leaving the popup.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Evdebex.Shop;
using Evdebex.GameItem;
using Evdebex.GearSet;
using Evdebex.StringTable;
using Evdebex.Xml;

using Champion.Game.Mode;

namespace Champion.UI.Gear
{
	public class UIGearSetDetailPopup : UIPopupActivity
	{
		#region private variables
		[SerializeField] private UILabelHelper labelSetName = null;
		[SerializeField] private UILabelHelper labelSetDesc = null;
		[SerializeField] private UILabelHelper labelSeason = null;
		[SerializeField] private UILabelHelper labelSetOption = null;

		[SerializeField] private GameObject gearSpawnPrefab = null;
		[SerializeField] private Transform[] gearSpawnTargets = null;

		/// <summary>
		/// Item views created on the first InitGears call, one per spawn target, and reused when
		/// paging to another set.
		/// </summary>
		private UIGearItem[] gearItems;

		[SerializeField] private UIGearOption setOption = null;

		[SerializeField] private UIToggle togglePurchsable = null;
		[SerializeField] private UIToggle toggleIsSeason = null;

		[SerializeField] private UILabelHelper labelPage = null;
		[SerializeField] private UIButton nextButton = null;
		[SerializeField] private UIButton prevButton = null;

		[SerializeField] private GameObject replayButton = null;
		[SerializeField] private UITable buttonTable = null;

		/// <summary>
		/// Optional callback from the intent; it receives the shown set's id before the popup
		/// navigates away.
		/// </summary>
		private Action<int> onBackup = null;

		// cache
		private List<GearSetData> dataList;
		private GearSetData data = null;
		private GearItemData targetGear = null;
		private GearOption optionRepresent = null;
		/// <summary>
		/// Shop category of the first target item found on sale, or null; set by UpdateButtonState
		/// and read by OnOK.
		/// </summary>
		private ShopCategory? shop = null;
		#endregion private variables

		#region private properties
		/// <summary>
		/// Rarity used to pick the set's options; it is 6 while no gear item has been resolved.
		/// </summary>
		private int rarity
		{
			get { return (targetGear != null) ? targetGear.rarity : 6; }
		}

		private int maxLevel
		{
			get { return (targetGear != null) ? targetGear.GetMaxLevel() : 1; }
		}

		/// <summary>
		/// Write-only: showing or hiding the replay button also repositions the button table so the
		/// remaining buttons close up.
		/// </summary>
		private bool hasCutscene
		{
			set
			{
				replayButton.SetActive(value);
				buttonTable.Reposition();
			}
		}
		#endregion private properties

		#region public methods
		/// <summary>
		/// Returns null when the set id is not in the gear set table, so callers must check before
		/// opening the popup; the keys must match the ones OnCreate reads.
		/// </summary>
		public static Intent CreateContext(int setId, Action<int> onBackup = null)
		{
			if(BaseTable<int, GearSetData, GearSetContainer, GearSetTable>.Instance.Exists(setId) == false)
				return null;

			Intent intent = new Intent();
			intent.AddIntentData("SET_ID", setId);
			intent.AddIntentData("ON_BACKUP", onBackup);

			return intent;
		}
		#endregion public methods

		#region public overried methods
		public override void OnCreate(Intent context)
		{
			data = null;
			targetGear = null;

			if(context != null && context.Contains("ON_BACKUP") == true) {
				onBackup = context.GetValue<Action<int>>("ON_BACKUP");
			}

			// Paging and the page label index into this sorted list; if SET_ID is missing or
			// unknown, data stays null and every init step returns early.
			dataList = BaseTable<int, GearSetData, GearSetContainer, GearSetTable>.Instance.GetSortedGearSetDatas();

			if(context != null && context.Contains("SET_ID") == true)
			{
				int setId = context.GetValue<int>("SET_ID");
				data = BaseTable<int, GearSetData, GearSetContainer, GearSetTable>.Instance.Get(setId);
			}

			InitData();
		}


		#endregion public overried methods

		#region private methods
		private void InitData()
		{
			InitSet();
			InitGears();
			InitOption();

			UpdateButtonState();
		}

		private void InitSet()
		{
			if(data == null)
				return;

			if(labelSetName != null)
			{
				string setName = StringTable.Instance.GetItem(data.NameId);
				labelSetName.DoRefresh(setName);
			}
			if(labelSetDesc != null)
			{
				string desc = StringTable.Instance.GetItem(data.DescId);
				labelSetDesc.DoRefresh(desc);
			}
			if(labelSeason != null)
			{
				string season = StringTable.Instance.GetItem(data.SeasonDescId);
				labelSeason.DoRefresh(season);
			}
			if (labelSetOption != null)
			{
				// The set effect is taken at Legendary rarity, and its value is shown at the
				// option's max level.
				int optionId = OmegaLaboratoryTable.Instance.GetOmegaSetEffect(data.ID, Evdebex.GameItem.Rarity.Legendary);
				GearOption gearOption = GearOptionTable.Find(optionId);

				string optionName = GearOptionTable.GetOptionName(gearOption.Type, gearOption.Param);
				string optionValue = GearOptionTable.GetOptionValueString(gearOption.Type, gearOption.Param,
				                                                          gearOption.GetOptionValueMaxLevel());

				labelSetOption.DoRefresh(string.Format("{0} {1}", optionName, optionValue));
			}
		}

		private void InitGears()
		{
			if(data == null)
				return;

			int spawnTargetLength = (gearSpawnTargets != null) ? gearSpawnTargets.Length : 0;
			// Views and press listeners are created only once, so paging does not stack duplicate
			// onPress handlers.
			if(this.gearItems == null)
			{
				this.gearItems = new UIGearItem[spawnTargetLength];
				for(int i=0; i<spawnTargetLength; i++)
				{
					Transform target = gearSpawnTargets[i];
					gearItems[i] = GameObjectUtils.AttatchObject<UIGearItem>(target, gearSpawnPrefab);

					UIEventListener listener = UIEventListener.Get(gearItems[i].gameObject);
					listener.onPress += OnPressItem;
				}
			}

			for(int i=0; i<spawnTargetLength; i++)
			{
				// Slot i maps to target category i + 1, e.g. the first spawn target shows the item
				// for category 1.
				TargetCategory targetCategory = (TargetCategory)(1 + i);
				int itemId = data.GetTargetItem(targetCategory);
				GearItemData gearData = BaseTable<int, GearItemData, GearItemContainer, GearItemTable>.Instance.Get(itemId);

				gearItems[i].Set(gearData);
				// targetGear is taken afresh for each set, so rarity and maxLevel come from the
				// current set's first resolved item.
				if(i == 0 || targetGear == null)
					targetGear = gearData;
			}
		}

		private void OnPressItem(GameObject go, bool state)
		{
			if(go == null)
				return;

			// Pressing shows a tooltip anchored at the item's parent; releasing hides it.
			if(state == true)
			{
				UIGearItem item = go.GetComponent<UIGearItem>();
				GearItemData data = item.ItemData;

				UIGearTooltip.Show(go.transform.parent, data);
			}
			else
				UIGearTooltip.Hide();
		}
		
		private void InitOption()
		{
			if(data == null)
				return;
			if(setOption == null)
				return;

			// rarity depends on targetGear, so this must run after InitGears.
			int[] options = data.GetOptions(rarity);
			if(options != null)
			{
				// The first option id that resolves in the option table becomes the
				// representative; ids not found there are skipped.
				foreach(int o in options)
				{
					GearOption option = ((BaseTable<int, GearOption, GearOptionContainer, Evdebex.GameItem.GearOptionTable>)Evdebex.GameItem.GearOptionTable.Instance).Get(o);
					if(option != null)
					{
						optionRepresent = option;
						break;
					}
				}
			}

			setOption.Set(optionRepresent, maxLevel);
		}

		public override void OnClose()
		{
		}

		public override void OnOK()
		{
			base.OnOK();

			// Navigates only when UpdateButtonState found one of the set's target items on sale.
			if(shop.HasValue == true)
			{
				if(onBackup != null)
					onBackup.Invoke(data.ID);

				Intent intent = new Intent();
				intent.AddIntentData("ShopCategory", shop.Value);

				GameManager.instance.Goto("ShopShortcut", intent);
			}
		}

		public void OnClickReplay()
		{
			if(onBackup != null)
				onBackup.Invoke(data.ID);

			UIPopupManager.instance.ClosePopup();
			// The popup is closed even when the set has no cutscene; otherwise the scene named by
			// CutScene is loaded with the set's sequences.
			if(string.IsNullOrEmpty(data.CutScene) == true)
				return;

			Intent intent = new Intent();
			intent.AddIntentData("SEQUENCE_NAME", data.Sequences);

			GameManager.instance.Goto(data.CutScene, intent);
		}

		public void OnClickPreview()
		{
			if(onBackup != null)
				onBackup.Invoke(data.ID);

			UIPopupManager.instance.ClosePopup();
			// The preview needs the representative option's integer parameter, which is passed on
			// as the option id together with the set's parts name.
			if(this.optionRepresent != null && this.optionRepresent.paramInt.HasValue == true)
			{
				int optionId = this.optionRepresent.paramInt.Value;
				Intent intent = MegaPunchPreviewMode.CreateContext(optionId, data.PartsName);
				
				GameManager.instance.Goto("MegaPunchPreview", intent);
			}
		}

		public void OnClickNext()
		{
			if(data == null)
				return;

			// Example: with 5 sets and the current one at index 4, index becomes 5 and the call
			// returns without change.
			int index = dataList.IndexOf(data);
			index += 1;
			if(index >= dataList.Count)
				return;

			data = dataList[index];
			InitData();
		}

		public void OnClickPrev()
		{
			if(data == null)
				return;

			// At index 0 the result is -1, so nothing changes.
			int index = dataList.IndexOf(data);
			index -= 1;
			if(index < 0)
				return;

			data = dataList[index];
			InitData();
		}

		private void UpdateButtonState()
		{
			if(data == null)
				return;

			// Reset on each refresh so a set with no item on sale does not keep the previous set's
			// shop.
			shop = null;
			ShopCategory tempShop = 0;

			int[] targetItems = data.GetTargetItems();
			if(targetItems != null)
			{
				foreach(int id in targetItems)
				{
					if(ShopService.IsSale(id, out tempShop) == true)
					{
						shop = tempShop;
						break;
					}
				}
			}

			if(togglePurchsable != null)
				togglePurchsable.value = (shop != null);

			if(toggleIsSeason != null)
			{
				// The season toggle is on only when this set is the current season's set.
				int seasonSetId = BaseTable<int, GearSetData, GearSetContainer, GearSetTable>.Instance.CurrentSeason.SetID;
				toggleIsSeason.value = (seasonSetId == data.ID);
			}

			int index = dataList.IndexOf(data);
			// Example: index 2 of 5 shows page 3 of 5 with both buttons enabled; at index 4 the
			// next button is disabled.
			if(labelPage != null)
				labelPage.DoRefresh(index + 1, dataList.Count);

			if(nextButton != null)
				nextButton.isEnabled = index + 1 < dataList.Count;
			if(prevButton != null)
				prevButton.isEnabled = index > 0;

			this.hasCutscene = string.IsNullOrEmpty(data.CutScene) == false;
		}
		#endregion private methods
	}
}
