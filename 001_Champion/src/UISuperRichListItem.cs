/*
 * Binds one row of a recycled item list to its data, showing the item's icon and markers for not
 * purchased, equipped and selected. A click forwards the row to the owner's listener and then
 * marks the row selected.
 */
using UnityEngine;
using Evdebex.SuperRich;

public class UISuperRichListItem : MonoBehaviour {

	[SerializeField]
	private UITexture _icon;

	[SerializeField]
	private GameObject _disableCheck;

	[SerializeField]
	private GameObject _equipCheck;

	[SerializeField]
	private GameObject _selectCheck;

	private System.Action<UISuperRichListItem> _onClick;

	private UIRecyclingDragScrollView _dragScrollView;
	public SuperRichData	_itemData;

	public void init(SuperRichData item, bool isEquip, bool isPurchase, System.Action<UISuperRichListItem> click_listener)
	{
		_itemData = item;

		// With null data the method returns before the listener and visuals are set, so the row
		// keeps whatever it showed before.
		if (_itemData == null) {
			return;
		}

		_onClick = click_listener;

		_icon.mainTexture = TextureExtensions.GetResourceIcon(_itemData);

		// The disable marker is shown for items that are not purchased.
		_disableCheck.SetActive (!isPurchase);
		_equipCheck.SetActive(isEquip);
	}

	/// <summary>
	/// The listener runs before Select(true). A listener that clears every row's selection
	/// therefore still leaves this row selected.
	/// </summary>
	private void OnItemClick()
	{
		if (_onClick != null) {
			_onClick (this);
		}

		Select (true);
	}

	public bool IsEquip()
	{
		return _equipCheck.activeSelf;
	}

	/// <summary>
	/// Reports whether the disable marker is showing, which init turns on when isPurchase is false.
	/// </summary>
	public bool IsOwn()
	{
		return _disableCheck.activeSelf;
	}

	public void Select(bool bSel)
	{
		_selectCheck.SetActive(bSel);
	}

	/// <summary>
	/// Idempotent: it reuses a cached or existing drag component and adds one only when the object
	/// has none.
	/// </summary>
	public void SetDragScrollView()
	{
		if (_dragScrollView != null) {
			return;
		}

		_dragScrollView = gameObject.GetComponent<UIRecyclingDragScrollView> ();

		if (_dragScrollView == null) {
			_dragScrollView = gameObject.AddComponent<UIRecyclingDragScrollView> ();
		}
	}
}
