using System.Collections.Generic;
using Evdebex.GameItem;
using Evdebex.Rewards;
using TelteRex;
using TelteRex.LitJson;

/// <summary>
/// Puts what a reply granted into the local state before its callback runs: item rewards that the
/// server gave an inventory serial go into the inventory; an ack's wealth and user sections
/// refresh the profile.
/// </summary>
public static class RewardService
{
	public static void ApplyReward(GameItemReward reward)
	{
		if (reward == null || reward.InventorySN <= 0 || !MaldivesInventory.Available)
			return;
		InventoryItem item = new InventoryItem();
		item.sn = reward.InventorySN;
		item.id = reward.ID;
		item.ItemValue = reward.VALUE;
		item.PurchasedDateTime = reward.PurchaseTime;
		item.ExpireDateTime = reward.ExpireTime;
		MaldivesInventory.Instance.IncreaseInventoryItem(item);
	}

	public static void ApplyReward(List<GameItemReward> rewards)
	{
		if (rewards != null)
			foreach (GameItemReward reward in rewards)
				ApplyReward(reward);
	}

	public static void ApplyReward(JsonData ack)
	{
		if (ack != null && MonoSingleton<PCDataManager>.available)
			MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);
	}
}
