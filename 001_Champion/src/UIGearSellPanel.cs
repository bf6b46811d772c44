/*
 * Runs a two-tab panel for selling or dismantling gear. On entry it resets the cost state held
 * statically by UIGearManagePanel and zeroes both price displays. It then gives each of two scroll
 * panels an Intent that marks it as the sell list or the dismantle list, and opens the tab chosen
 * by an IS_SELL flag in the game context. The scroll panels report totals back through
 * OnChangeSellCost and OnChangeDecompositionCost, which enable an action button only for a nonzero
 * total. Selling goes from OnGearSell through an optional reconfirm popup and a cost popup to
 * OnMultipleGloveSell, and OnMultipleGearDecomposition applies the same validity and premium-gear
 * checks. Both server callbacks reapply the main glove, refresh both lists and zero the costs.
 */
using System;
using System.Collections.Generic;
using Champion.UI;
using Evdebex;
using Evdebex.Common;
using Evdebex.GameItem;
using Evdebex.StringTable;
using Evdebex.Xml;
using UnityEngine;

public class UIGearSellPanel : UIPanelActivity
{
	public override void OnEnter()
	{
		base.OnEnter();
		// The static reset runs first; the two zero-cost calls that follow also disable both
		// action buttons until a scroll panel reports a nonzero total.
		UIGearManagePanel.InitSellCost();
		this.OnChangeSellCost(0L);
		this.OnChangeDecompositionCost(0L);
		GearSellMode gearSellMode = (GearSellMode)MonoSingleton<GameModeManager>.instance.FindModeByType(GameType.GearSellMode);
		// Both scroll panels receive this panel as ROOT_PANEL and SELL_PANEL true. Only
		// DECOMPOSITION_STATE differs: false for the sell list and true for the dismantle list
		// below.
		Intent sellContext = new Intent();
		sellContext["ROOT_PANEL"] = this;
		sellContext["SELL_PANEL"] = true;
		sellContext["DECOMPOSITION_STATE"] = false;
		this._scrollPanel.OnEnterPanel(sellContext);
		Intent decompositionContext = new Intent();
		decompositionContext["ROOT_PANEL"] = this;
		decompositionContext["SELL_PANEL"] = true;
		decompositionContext["DECOMPOSITION_STATE"] = true;
		this._scrollDecompositionPanel.OnEnterPanel(decompositionContext);
		// The sell tab is the default, so a missing context or a context without IS_SELL opens
		// selling. Only IS_SELL false opens the dismantle tab.
		bool isSell = true;
		Intent context = MonoSingleton<GameManager>.instance.GetContext();
		if (context != null && context.Contains("IS_SELL"))
		{
			isSell = (bool)context["IS_SELL"];
		}
		this.SetMenu((!isSell) ? eGearSellState.DECOMPOSITION : eGearSellState.SELL);
	}

	/// <summary>
	/// A zero total disables the sell button, and any other total, for example 1500, enables it.
	/// The display plays with 0.5f here, against 0.1f for dismantling.
	/// </summary>
	public void OnChangeSellCost(long cost)
	{
		if (this.scoringSellPrice != null)
		{
			this.scoringSellPrice.Play(cost, 0.5f);
		}
		this._btnSell.isEnabled = cost != 0L;
	}

	public void OnChangeDecompositionCost(long cost)
	{
		if (this.scoringDecompositionPrice != null)
		{
			this.scoringDecompositionPrice.Play(cost, 0.1f);
		}
		this._btnDismantle.isEnabled = cost != 0L;
	}

	/// <summary>
	/// An empty selection shows a failure popup and returns without calling either callback.
	/// Otherwise the prices are summed, for example items costing 100, 250 and 400 give 750.
	/// NotMaterial is ORed across the items, so a single flagged item routes through the reconfirm
	/// popup, whose cancel also goes to onCancel.
	/// </summary>
	public void OnGearSell(UIPopupActivity.OnClickAction onSellClick, UIPopupActivity.OnClickAction onCancel)
	{
		if (UIGearManagePanel.GearSellList.Count <= 0)
		{
			string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GlovesSellFail_Title");
			string description = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GlovesSellFail_Des_UnSelect");
			UIPopupUtil.ShowCommonPopup(title, description, true, null);
			return;
		}
		long price = 0L;
		bool hasNotMaterial = false;
		for (int i = 0; i < UIGearManagePanel.GearSellList.Count; i++)
		{
			GearItem gearItem = UIGearManagePanel.GearSellList[i];
			GearItemData itemData = GameItemTable.Instance.GetItemData(gearItem.id) as GearItemData;
			price += CommonLogicFunc.GetGloveSellCost(gearItem, itemData);
			hasNotMaterial |= gearItem.NotMaterial;
		}
		if (hasNotMaterial)
		{
			string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GlovesSellReconfirm_Title");
			string description = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GlovesSellReconfirm_Desc");
			UIPopupUtil.ShowCommonPopup(title, description, true, delegate
			{
				this.ShowGearSellPopup(price, onSellClick, onCancel);
			}, onCancel, null, null);
		}
		else
		{
			this.ShowGearSellPopup(price, onSellClick, onCancel);
		}
	}

	/// <summary>
	/// price is formatted with "n0", so it gets group separators and no decimals, for example 12345
	/// becomes "12,345" in a culture that uses commas.
	/// </summary>
	private void ShowGearSellPopup(long price, UIPopupActivity.OnClickAction onSellClick, UIPopupActivity.OnClickAction onCancel)
	{
		Intent intent = new Intent();
		intent["TITLE"] = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GlovesSell_Title");
		intent["CONTENT"] = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GlovesSell_Des");
		intent["COST_BTN_NAME"] = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_GlovesSupervise_Button_Sell");
		intent["COST_VALUE"] = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_SubGlovesEquip_GoldCost_Color", new object[]
		{
			price.ToString("n0")
		});
		intent["COST_TYPE"] = "G";
		// Delegate.Combine appends OnMultipleGloveSell after the caller's handler, so confirming
		// runs the caller's handler first and then the sell sequence. If onSellClick is null, only
		// OnMultipleGloveSell is invoked.
		intent["COST_BTN_CLICK"] = (onSellClick = (UIPopupActivity.OnClickAction)Delegate.Combine(onSellClick, new UIPopupActivity.OnClickAction(this.OnMultipleGloveSell)));
		intent["ON_CANCEL"] = onCancel;
		UIPopupUtil.ShowPopup("CommonCostPopup", intent, true);
	}

	/// <summary>
	/// Snapshots the serial numbers of the current selection, and the premium-check lambdas capture
	/// that snapshot. If CheckGloveSell rejects the list, nothing further happens. If any exclusive
	/// or omega items are present, a confirmation popup must be accepted before RequestSell runs.
	/// </summary>
	public void OnMultipleGloveSell()
	{
		List<long> sellList = new List<long>();
		for (int i = 0; i < UIGearManagePanel.GearSellList.Count; i++)
		{
			sellList.Add(UIGearManagePanel.GearSellList[i].sn);
		}
		if (!MonoSingleton<GameItemManager>.instance.CheckGloveSell(sellList))
		{
			return;
		}
		MonoSingleton<GameItemManager>.instance.CheckGearPremiumCount(sellList, delegate(int exclusiveCount, int omegaCount)
		{
			if (exclusiveCount > 0 || omegaCount > 0)
			{
				UIPopupShortcut.ShowPremiumGearCheckPopup(UIPremiumGearCheckPopup.GearCheckType.Sell, exclusiveCount, omegaCount, delegate
				{
					this.RequestSell(sellList);
				});
			}
			else
			{
				this.RequestSell(sellList);
			}
		});
	}

	public void OnMultipleGearDecomposition()
	{
		List<long> decompositionList = new List<long>();
		for (int i = 0; i < UIGearManagePanel.GearDecompositionList.Count; i++)
		{
			decompositionList.Add(UIGearManagePanel.GearDecompositionList[i].sn);
		}
		// The dismantle list passes through the same CheckGloveSell gate that selling uses.
		if (!MonoSingleton<GameItemManager>.instance.CheckGloveSell(decompositionList))
		{
			return;
		}
		MonoSingleton<GameItemManager>.instance.CheckGearPremiumCount(decompositionList, delegate(int exclusiveCount, int omegaCount)
		{
			if (exclusiveCount > 0 || omegaCount > 0)
			{
				UIPopupShortcut.ShowPremiumGearCheckPopup(UIPremiumGearCheckPopup.GearCheckType.Dismantle, exclusiveCount, omegaCount, delegate
				{
					this.RequestDecomposition(decompositionList);
				});
			}
			else
			{
				this.RequestDecomposition(decompositionList);
			}
		});
	}

	/// <summary>
	/// A null or empty list sends no request. The callback ignores the result and refreshes both
	/// scroll panels, not only the sell list. It then resets the rarity buttons and the sell
	/// totals.
	/// </summary>
	private void RequestSell(List<long> sells)
	{
		if (sells == null || sells.Count == 0)
		{
			return;
		}
		MonoSingleton<GameItemManager>.instance.RequestGearSell(sells, delegate(TelteRex.MaldivesResult result)
		{
			this.OnGearCostume();
			this._scrollPanel.RefreshSellGearItems();
			this._scrollDecompositionPanel.RefreshDismantleGearItems();
			this._scrollPanel.ResetRaritySelectButton();
			this.OnChangeSellCost(0L);
			UIGearManagePanel.InitSellCost();
		});
	}

	/// <summary>
	/// Mirrors RequestSell for the dismantle list. In addition, its callback plays DISMANTLE_SOUND.
	/// </summary>
	private void RequestDecomposition(List<long> decompositions)
	{
		if (decompositions == null || decompositions.Count == 0)
		{
			return;
		}
		MonoSingleton<GameItemManager>.instance.RequestGearDecomposition(decompositions, delegate(TelteRex.MaldivesResult result)
		{
			this.OnGearCostume();
			this._scrollDecompositionPanel.RefreshDismantleGearItems();
			this._scrollPanel.RefreshSellGearItems();
			this._scrollDecompositionPanel.ResetRaritySelectButton();
			this.OnChangeDecompositionCost(0L);
			UIGearManagePanel.InitDecompositionCoast();
			AudioController.Play(DISMANTLE_SOUND);
		});
	}

	/// <summary>
	/// Returns silently when the item manager is unavailable or no main glove exists. Otherwise it
	/// reapplies the main glove to the player.
	/// </summary>
	private void OnGearCostume()
	{
		if (!MonoSingleton<GameItemManager>.available)
		{
			return;
		}
		GearItem mainGlove = MonoSingleton<GameItemManager>.instance.GetMainGlove();
		if (mainGlove == null)
		{
			return;
		}
		MonoSingleton<GameItemManager>.instance.ApplyGlove(GameManager.player, mainGlove);
	}

	/// <summary>
	/// tabLabelKeys is indexed by the same i as the buttons, so button i gets label key i. _menuObj
	/// must be at least as long as _menuButton, and more than two buttons would index past
	/// tabLabelKeys. Button i is selected when i equals the numeric value of menu, and it then uses
	/// the "On" label format instead of the "Off" one.
	/// </summary>
	public void SetMenu(eGearSellState menu)
	{
		List<string> tabLabelKeys = new List<string>();
		tabLabelKeys.Add("Common_Sell");
		tabLabelKeys.Add("Common_DisMantle");
		for (int i = 0; i < this._menuButton.Length; i++)
		{
			bool isSelected = i == (int)menu;
			this._menuButton[i]._background.SetActive(isSelected);
			this._menuObj[i].SetActive(isSelected);
			if (isSelected)
			{
				this._menuButton[i]._label.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_EquipSell_On_TabButton", new object[]
				{
					BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(tabLabelKeys[i])
				});
			}
			else
			{
				this._menuButton[i]._label.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_EquipSell_Off_TabButton", new object[]
				{
					BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(tabLabelKeys[i])
				});
			}
		}
	}

	public void OnClickLeftSell()
	{
		this.SetMenu(eGearSellState.SELL);
	}

	public void OnClickLeftDecomposition()
	{
		this.SetMenu(eGearSellState.DECOMPOSITION);
	}

	/// <summary>
	/// The empty-list notice shows only when count is exactly 0.
	/// </summary>
	public void SetSellGearListCount(int count)
	{
		this._notGearNotice_Sell.SetActive(count == 0);
	}

	public void SetDismantleGearListCount(int count)
	{
		this._notGearNotice_Dismantle.SetActive(count == 0);
	}

	/// <summary>
	/// Tab buttons, paired by index with _menuObj and with the label keys in SetMenu.
	/// </summary>
	[SerializeField]
	private UIGearMenuButton[] _menuButton;

	[SerializeField]
	private GameObject[] _menuObj;

	/// <summary>
	/// The sell list, entered with DECOMPOSITION_STATE false.
	/// </summary>
	[SerializeField]
	private UIGearManagePanel _scrollPanel;

	[SerializeField]
	private UIScoringNaturalNumber scoringSellPrice;

	/// <summary>
	/// The dismantle list, entered with DECOMPOSITION_STATE true.
	/// </summary>
	[SerializeField]
	private UIGearManagePanel _scrollDecompositionPanel;

	[SerializeField]
	private UIScoringNaturalNumber scoringDecompositionPrice;

	[SerializeField]
	private GameObject _sellButton;

	[SerializeField]
	private GameObject _notGearNotice_Sell;

	[SerializeField]
	private GameObject _notGearNotice_Dismantle;

	[SerializeField]
	private UICustomButton _btnSell;

	[SerializeField]
	private UICustomButton _btnDismantle;

	public eSortOrder currentSortOrder;

	private const string DISMANTLE_SOUND = "Global_UI_GearBreak";
}
