/*
 * Lets the clan rename itself. OnCreate prefills the input's label with the current clan name,
 * shows the rename cost and currency icon, and sets the submit button. OnSubmitName runs the
 * hard-currency check, and RequestChangeName sends the input value to ClanManager, then closes the
 * popup and refreshes the parent tab.
 */
using Champion.UI;
using Evdebex.GameCustomData;
using Evdebex.Xml;
using UnityEngine;

public class UIClanNameChangePopup : UIPopupActivity
{
	[SerializeField]
	private UILabelHelper _price;

	[SerializeField]
	private UISprite _priceIcon;

	[SerializeField]
	private UICustomButton _submitBtn;

	[SerializeField]
	private UIInput _input;

	[SerializeField]
	private int _nameChangeProductID;

	private Evdebex.Shop.ShopBaseData _inappData;
	private string _changeName;
	private string _itemDesc;
	private System.Action _callBack;
	private UIClanManagementInfoTab _parent;

	public override void OnCreate(Intent it)
	{
		_parent = it["PARENT"] as UIClanManagementInfoTab;

		// Only the child label's text is set here, not _input.value, and OnInputText below
		// measures _input.value.
		UILabel componentInChildren = _input.GetComponentInChildren<UILabel>();

		if (componentInChildren != null)
		{
			componentInChildren.text = MonoSingleton<ClanManager>.instance.clanInfo.Name;
		}

		int changeName = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.
			Instance.GetClanChangeNameCost();

		_price.DoRefresh(changeName);

		_priceIcon.spriteName = MarlboroExtension.GetPriceIconName(BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanChangeNameCostCashTypeString());

		OnInputText();
	}

	public override void OnClose()
	{
	}

	public void OnSubmitName()
	{
		int clanChangeNameCost = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanChangeNameCost();

		ResourceShortage.CheckHardCurrency(clanChangeNameCost, delegate
		{
			this.RequestChangeName();
		});
	}

	private void RequestChangeName()
	{
		// The parent is refreshed after OnCancel, from inside ClanManager's reply callback.
		MonoSingleton<ClanManager>.instance.UpdateClanName(_input.value, delegate
		{
			OnCancel();
			_parent.OnRefresh();
		});
	}

	public void OnInputText()
	{
		int length = _input.value.Length;

		// The same 2 to 16 character rule as clan creation applies: 16 characters pass, 17 do not.
		_submitBtn.isEnabled = (length >= 2 && length <= 16);
	}
}
