/*
 * Shows one ticket-shop reward with its cost, count, icon and, for some item kinds, a grade label,
 * and keeps a single selection across all items through a static field. Selecting an item runs the
 * callback given at setup, unmarks the previous selection and marks this one.
 */
using System;
using UnityEngine;
using Champion.UI;

public class UITicketEventMissionShopItem : MonoBehaviour
{
	public static UITicketEventMissionShopItem selectedTicketShopItem = null;

	[SerializeField] GameObject objSelected;
	[SerializeField] UILabelHelper labelPoint;
	[SerializeField] UILabelHelper labelCount;
	[SerializeField] UILabelHelper labelGrade;
	[SerializeField] UITexture texIcon;

	Action cb = null;

	public int index{ get; private set; }

	/// <summary>
	/// Selecting the item that is already selected unmarks and re-marks it, so it stays selected;
	/// the callback runs every time.
	/// </summary>
	public void OnSelect()
	{
		if (cb != null)
			cb ();

		if (selectedTicketShopItem != null)
			selectedTicketShopItem.DeSelect ();
		
		objSelected.SetActive (true);
		selectedTicketShopItem = this;
	}

	public void DeSelect()
	{
		objSelected.SetActive (false);
	}

	public void SetUI(Evdebex.TicketEvent.TicketEventReward rewardData, Action changedCallBack)
	{
		// A null reward returns before activation, so an item that was hidden beforehand stays
		// hidden.
		if (rewardData == null)
			return;

		cb = changedCallBack;
		index = rewardData.event_index;

		gameObject.SetActive(true);

		objSelected.SetActive (false);
		labelGrade.gameObject.SetActive (false);
		labelPoint.DoRefresh (rewardData.reward_ticket_count);
		labelCount.DoRefresh (rewardData.reward_item_count);

		// 이제야 드디어 아이콘을 뽑아낸다... 그럴싸한 객체를 하나 만든다. 외부에서 인식하려면 아이템타입+갯수가 있어야 하는것 같으니까...
		Evdebex.Rewards.RewardItem tempRewardItem = new Evdebex.Rewards.RewardItem (rewardData.item_type, rewardData.reward_item_id, rewardData.reward_item_count);
		texIcon.mainTexture = ResourceManager.LoadTexture (tempRewardItem.GetIconName());

		// Grade labels apply only to item type "I" with known data; an unknown item id returns
		// with the grade label still hidden.
		if (rewardData.item_type == "I")
		{
			// Rarity is formatted into this string id; for example, a rarity that formats as 3
			// yields Icon_EventPopup_Grade3.
			string temp = "Icon_EventPopup_Grade{0}";

			Evdebex.GameItem.GameItemData data = Evdebex.GameItem.GameItemTable.Instance.GetItemData (rewardData.reward_item_id);

			if (data == null)
				return;
			
			switch (data.category)
			{
			default:
				break;
			case Evdebex.GameItem.GameItemCategory.GEAR_ITEM:
				{
					// The type check keeps a category that disagrees with its data class from
					// showing a grade.
					if (data is Evdebex.GameItem.GearItemData)
					{
						Evdebex.GameItem.GearItemData gearData = data as Evdebex.GameItem.GearItemData;
						labelGrade.gameObject.SetActive (true);
						labelGrade.SetTextWithId (string.Format (temp, gearData.rarity));
					}
				}
				break;
			case Evdebex.GameItem.GameItemCategory.COSTUME_ITEM:
				{
					if (data is Evdebex.GameItem.CostumeItemData)
					{
						Evdebex.GameItem.CostumeItemData costumeData = data as Evdebex.GameItem.CostumeItemData;
						labelGrade.gameObject.SetActive (true);
						labelGrade.SetTextWithId (string.Format (temp, costumeData.rarity));
					}
				}
				break;
			case Evdebex.GameItem.GameItemCategory.GEAR_MATERIAL:
				{
					if (data is Evdebex.GameItem.GearMaterialData)
					{
						Evdebex.GameItem.GearMaterialData materialData = data as Evdebex.GameItem.GearMaterialData;
						labelGrade.gameObject.SetActive (true);
						labelGrade.SetTextWithId (string.Format (temp, materialData.RarityValue));
					}
				}
				break;
			}
		}
	}
}
