/*
 * Shows one gear item in a glove slot and sends clicks back to the owner with the stored item and
 * its data.
 */
using UnityEngine;
using Evdebex.GameItem;

public class UIOpponentGloveListItem : MonoBehaviour
{
	[SerializeField]
  	private UIGloveSlotData _slotData;

    private GearItemData _itemData;
    private GearItem _item;
	
	private OnGloveClick _onClick;
 
	public void Init(GearItemData itemData, GearItem item, OnGloveClick OnClick, bool isLevel = true)
	{
		_itemData = itemData;
        _item = item;
		_onClick = OnClick;

        // Without a slot widget nothing is drawn, but the item, data and callback are still
        // stored.
        if (_slotData == null)
        {
            return;
        }

		_slotData.Init(_itemData, _item, true, isLevel);

	}

	public void OnGloveSlotClick()
	{
		// A click before Init, or after Init with null data or no callback, does nothing.
		if(_onClick == null || _itemData == null) 
			return;
	
		_onClick( _item, _itemData );
	}

	public delegate void OnGloveClick(GearItem item, GearItemData itemData);
}
