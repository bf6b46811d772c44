/*
 * Mode shared by the gear screens, which JoinedModes maps onto it. It holds the menu mode and the
 * items picked for upgrade or exchange. On entry it makes sure the gear-upgrade table is loaded.
 * After the next completed scene change it sends "idle" to GearObjectController once.
 */
using Champion.SceneManagement;
using Evdebex;
using UnityEngine;

public class GearManagementMode : GameMode
{
	private eMenuMode _menuMode;

	public bool isOn;
	/// <summary>The glove the detail view sent to the upgrade, and to the exchange or grade-up.</summary>
	public Evdebex.GameItem.GearItem _upgradeTargetGearItem, _exchangeTargetGearItem;
	public GearManagementMode() : base(GameType.GearManagementMode) { }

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

		if (!MonoSingleton<ContainerLoader>.instance.IsLoaded(Evdebex.Xml.BaseTable<string, Evdebex.GameItem.GearUpgradeItemData, Evdebex.GameItem.GearUpgradeContainer, Evdebex.GameItem.GearUpgradeTable>.Instance))
		{
			MonoSingleton<ContainerLoader>.instance.Load(Evdebex.Xml.BaseTable<string, Evdebex.GameItem.GearUpgradeItemData, Evdebex.GameItem.GearUpgradeContainer, Evdebex.GameItem.GearUpgradeTable>.Instance, null);
		}
		// One-shot subscription: the handler removes itself on its first call, so each entry
		// triggers one "idle" event.
		GameManager.instance.onSceneChangeEnd += OnSceneChangeEnd;
	}

    private void OnSceneChangeEnd(GameSceneData scene)
	{
        GameManager.instance.onSceneChangeEnd -= OnSceneChangeEnd;
		GearObjectController.SendEvent("idle");
	}

    public override void OnLeaveMode()
    {
        base.OnLeaveMode();
		isOn = false;
	}

	public override bool Back()
	{
		// Returns false, unlike GearResultMode, which returns true.
		return false;
	}

}
