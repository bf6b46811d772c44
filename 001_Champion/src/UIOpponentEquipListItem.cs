/*
 * Shows one VIP entry in a slot and sends clicks back with the stored entry and its data.
 */
using UnityEngine;
using Evdebex.Vip;

public class UIOpponentEquipListItem : MonoBehaviour
{
	[SerializeField]
  	private UIGloveSlotData slotData;

    private VipData itemData;
    private VipInfo item;
	
	private OnItemClick onClick;
 
	public void Init(VipData vipData, VipInfo item, OnItemClick OnClick, bool isLevel = true)
	{
		this.itemData = vipData;
        this.item = item;
		onClick = OnClick;

        // Without a slot widget the data and callback are still stored, so clicks are still
        // forwarded.
        if (slotData == null)
        {
            return;
        }

		slotData.Init(itemData, item, true, isLevel);

	}

	public void OnSlotClick()
	{
		// Clicks are ignored until Init has given both a callback and the data.
		if(onClick == null || itemData == null) 
			return;
	
		onClick(item, itemData);
	}

	public delegate void OnItemClick(VipInfo item, VipData itemData);
}
