using UnityEngine;

/// <summary>
/// The common message popup ("CommonPopup"): a title, a text and one or two buttons, from the
/// Intent keys of UIPopupUtil (TITLE, CONTENTS, POPUP_TYPE, ON_OK, ON_CANCEL, ON_OK_NAME,
/// ON_YES_NAME, ON_NO_NAME, SHOW_CLOSE_BUTTON / HIDE_CLOSE_BUTTON). OK alone unless a type
/// or a cancel action asks for two buttons.
/// </summary>
public class UICommonPopup : UIPopupActivity
{
	[SerializeField]
	protected UILabel _title;

	[SerializeField]
	protected UILabel _contents;

	[SerializeField]
	protected UIButton _okButton;

	[SerializeField]
	protected UIButton _cancelButton;

	[SerializeField]
	protected UIButton _closeButton;

	public override void OnCreate(Intent it)
	{
		SetOnOK(it);
		SetOnCancel(it);

		CommonPopupType type = it.Contains(UIPopupUtil.POPUP_TYPE) ? (CommonPopupType)it[UIPopupUtil.POPUP_TYPE]
			: _onCancel != null ? CommonPopupType.OK_CANCEL : CommonPopupType.OK;
		SetText(_title, it[UIPopupUtil.TITLE] as string);
		SetText(_contents, (it[UIPopupUtil.CONTENTS] ?? it[UIPopupUtil.CONTENT]) as string);

		bool yesNo = type == CommonPopupType.YES_NO;
		SetButton(_okButton, true, (yesNo ? it[UIPopupUtil.ON_YES_NAME] : it[UIPopupUtil.ON_OK_NAME]) as string, OnOK);
		SetButton(_cancelButton, type != CommonPopupType.OK, yesNo ? it[UIPopupUtil.ON_NO_NAME] as string : null, OnCancel);

		bool showClose = !(it.Contains(UIPopupUtil.HIDE_CLOSE_BUTTON) && (bool)it[UIPopupUtil.HIDE_CLOSE_BUTTON])
			&& (!it.Contains(UIPopupUtil.SHOW_CLOSE_BUTTON) || (bool)it[UIPopupUtil.SHOW_CLOSE_BUTTON]);
		SetButton(_closeButton, showClose, null, OnCancel);
	}

	public override void OnClose()
	{
	}

	static void SetText(UILabel label, string text)
	{
		if (label != null && text != null)
			label.text = text;
	}

	static void SetButton(UIButton button, bool show, string text, EventDelegate.Callback onClick)
	{
		if (button == null)
			return;
		button.gameObject.SetActive(show);
		EventDelegate.Set(button.onClick, onClick);
		if (text != null)
			SetText(button.GetComponentInChildren<UILabel>(true), text);
	}
}
