/*
 * Fills the levelup-fail popup from one glove item. Nothing is set when the item is null or its
 * table data is not gear data.
 */
using UnityEngine;

public class UIGloveLevelupFail : MonoBehaviour
{
	[SerializeField]
	private UILabelHelper _LabelDesc;

	[SerializeField]
	private UILabelHelper _LabelGloveName;

	[SerializeField]
	private UILabelHelper _LabelGloveLevel;

	[SerializeField]
	private UILabelHelper _LabelGloveBonus;

	[SerializeField]
	private UIGloveSlotData _uiGloveSlot;

	public void Init(Evdebex.GameItem.GearItem gloveItem)
	{
		if (gloveItem == null)
		{
			return;
		}
		int exp = gloveItem.Exp;
		// The shown bonus is the glove's exp minus the last recorded bonus rate. For example, exp
		// 12 and rate 10 gives 2 in the description, while the bonus label shows the full 12.
		int bonus = exp - GameItemManager.LastGloveBonusRate;
		Evdebex.GameItem.GearItemData gearItemData = Evdebex.GameItem.GameItemTable.Instance.GetItemData(gloveItem.id) as Evdebex.GameItem.GearItemData;
		if (gearItemData != null)
		{
			_LabelDesc.DoRefresh(bonus);
			_LabelGloveName.DoRefresh(Evdebex.StringTable.StringTable.Instance.GetItem(gearItemData.nameID));
			_LabelGloveLevel.DoRefresh(gloveItem.level);
			_LabelGloveBonus.DoRefresh(exp);
			if (_uiGloveSlot != null)
			{
				_uiGloveSlot.Init(gearItemData, gloveItem, true, true);
			}
		}
	}

	public void OnCloseClick()
	{
		MonoSingleton<UIPopupManager>.instance.ClosePopup();
	}
}
