/*
 * Opens a glove reward result from Intent data. OK and cancel handlers are registered first, then
 * the title, sprite name, optional SKIP flag and the first reward's ID go to the GloveResult view.
 * A missing or empty ITEMS list leaves the view uninitialized. Close and cancel do nothing in a
 * frame where Escape was pressed.
 */
using Evdebex.GameItem;
using Evdebex.Rewards;
using Evdebex.StringTable;
using UnityEngine;

public class UIGloveResultPopup : UIPopupActivity
{
	[SerializeField]
	private GloveResult result;

	public override void OnCreate(Intent it)
	{
		string title = (string)it["TITLE"];
		string spriteName = it["SPRITENAME"] as string;

		bool skip = false;
		if (it.Contains("SKIP"))
			skip = (bool) it["SKIP"];
		
		SetOnOK(it);
		SetOnCancel(it);


		var items = it["ITEMS"] as System.Collections.Generic.List<GameItemReward>;
		if (items == null || items.Count == 0)
			return;

		result.Init(
			title,
			spriteName,
			skip,
            items[0].ID);
	}

	public override void OnClose()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			return;
		}
		UIPopupShortcut.TryAchievementToastPopup();
	}

	public override void OnCancel()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			return;
		}
		base.OnCancel();
	}

	public void OnClosePopup()
	{
		OnCancel();
	}
}
