using System;

/// <summary>
/// Runs a purchase step only when the player has what it costs; otherwise the shortage popup
/// (shop or gold exchange) is shown and the step waits for the player's next try.
/// </summary>
public static class ResourceShortage
{
	/// <summary>Cash: onEnough runs when the player holds price.</summary>
	public static void CheckHardCurrency(long price, Action onEnough)
	{
		if (UIPopupShortcut.CheckMoney(price, true) && onEnough != null)
			onEnough();
	}

	/// <summary>
	/// Gold: onEnough runs when the player holds price. Short of gold, onUseHardCurrency (when
	/// given) is offered as paying with cash instead; else the gold exchange popup opens.
	/// </summary>
	public static void CheckSoftCurrency(long price, Action onEnough, Action onUseHardCurrency = null)
	{
		if (UIPopupShortcut.CheckMoney(price, false, onUseHardCurrency == null))
		{
			if (onEnough != null)
				onEnough();
		}
		else if (onUseHardCurrency != null)
		{
			Evdebex.StringTable.StringTable table = Evdebex.StringTable.StringTable.Instance;
			UIPopupUtil.ShowCommonPopup(table.GetItem("FeedbackToast_NotEnoughResources"), table.GetItem("FeedbackToast_NotEnoughResources"),
				CommonPopupType.OK_CANCEL, () => onUseHardCurrency(), () => { });
		}
	}

	/// <summary>Gear inventory: onEnough runs when count more items fit.</summary>
	public static void CheckInventory(int count, Action onEnough)
	{
		if (UIPopupShortcut.CheckGearInventory(count) && onEnough != null)
			onEnough();
	}
}
