/*
 * Mode for gear modification, holding the item picked for option change. As in GearManagementMode,
 * entry subscribes a one-shot handler, which sends "ModifyAni" to GearObjectController after the
 * next scene change completes.
 */
using Champion.SceneManagement;
using Evdebex;
using UnityEngine;

public class GearModifyMode : GameMode
{
	/// <summary>The glove the detail view sent to the option change.</summary>
	public Evdebex.GameItem.GearItem _optionChangeItem;
	private eMenuMode _menuMode;

	public bool isOn;
	public GearModifyMode() : base(GameType.GearModifyMode) { }

	public eMenuMode menuMode
	{
		get
		{
			return this._menuMode;
		}
	}

	public void SetMenuMode(eMenuMode mode)
	{
		this._menuMode = mode;
	}

    public override void OnEnterMode()
    {
        base.OnEnterMode();
		isOn = true;

		GameManager.instance.onSceneChangeEnd += OnSceneChangeEnd;
	}

    private void OnSceneChangeEnd(GameSceneData scene)
	{
        GameManager.instance.onSceneChangeEnd -= OnSceneChangeEnd;
		GearObjectController.SendEvent("ModifyAni");
	}

    public override void OnLeaveMode()
    {
        base.OnLeaveMode();
		isOn = false;
	}
}
