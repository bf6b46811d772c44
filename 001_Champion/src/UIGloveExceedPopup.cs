/*
 * Popup for the glove exceed result. It reads the previous glove from the intent under
 * "PREV_GLOVE" and starts playing at creation. When the next animation stage is reached, it builds
 * the result view from the main and previous gloves.
 */
using Evdebex.GameItem;
using UnityEngine;

public class UIGloveExceedPopup : GloveActionResult
{
	private GearItem prevGlove;

	public override void OnCreate(Intent it)
	{
		base.OnCreate(it);
		prevGlove = it["PREV_GLOVE"] as GearItem;
		Play();
	}

	public override void OnClose()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			return;
		}
	}

	public override void OnCancel()
	{
		// Cancel from the Escape key is ignored only in the frame the key goes down; other cancels
		// reach the base handler.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			return;
		}
		base.OnCancel();
	}

	protected override void OnNextAnimation()
	{
		UIGloveExceedResult exceedResult = CreateResultObject<UIGloveExceedResult>();
		if (exceedResult != null)
		{
			exceedResult.Init(mainGlove, prevGlove);
			exceedResult.StartActions();
		}
	}

	public override void OnUpdate()
	{
	}
}
