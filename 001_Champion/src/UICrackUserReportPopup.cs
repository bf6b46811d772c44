/*
 * Shows the TITLE and CONTENTS strings from the intent plus the player's cracker report count,
 * then registers the intent's OK and cancel handlers. Each label is set only when it is assigned.
 */
using UnityEngine;

public class UICrackUserReportPopup : UIPopupActivity
{
	[SerializeField]
	private UILabel _title;

	[SerializeField]
	private UILabel _message;

	[SerializeField]
	private UILabelHelper _reportCount;

	public override void OnCreate(Intent it)
	{
		string title = (string)it["TITLE"];
		string message = (string)it["CONTENTS"];

		InitUIData(title, message);

		SetOnOK(it);
		SetOnCancel(it);
	}

	public override void OnClose()
	{
	}

	public override void OnOK()
	{
		base.OnOK();
	}

	private void InitUIData(string title, string message)
	{
		if (_title != null)
		{
			_title.text = title;
		}
		if (_message != null)
		{
			_message.text = message;
		}
		if (_reportCount != null)
		{
			int crackerReportCount = MonoSingleton<PCDataManager>.instance.CrackerReportCount;
			_reportCount.DoRefresh(crackerReportCount);
		}
	}
}
