/*
 * Shows the gear that a gear exchange produced. OnCreate reads it from the intent's RESULT_GEAR
 * entry and passes it to both the spawned gear display and the option group.
 */
using Champion;
using UnityEngine;
using Evdebex.GameItem;

namespace Champion.UI.Gear
{
	public class UIGearExchangeResultPopup : GloveActionResult
	{
		[SerializeField] private Transform gearSpawnTarget;
		[SerializeField] private GameObject gearSpawnPrefab;
		[SerializeField] private UIGearOptionGroupContainer gearOptions;

		private UIGearItem gearItem;

        GearItem _resultGear;

		public override void OnCreate(Intent it)
		{
			base.OnCreate(it);

			_resultGear = it["RESULT_GEAR"] as GearItem;
			// The gear display is spawned under gearSpawnTarget only on the first OnCreate. Later
			// calls reuse that object and only give it the new gear.
			if(gearItem == null)
				gearItem = GameObjectUtils.AttatchObject<UIGearItem>(gearSpawnTarget, gearSpawnPrefab);
			
			if(gearItem != null)
				gearItem.Set(_resultGear);

			if(gearOptions != null)
				gearOptions.Set(_resultGear);
		}

		/// <summary>
		/// Returns to GearManagementMode with the result's sn, when there is one, so that screen can
		/// select it.
		/// </summary>
		public override void OnClose()
		{
			Intent it = new Intent();
            if (_resultGear != null)
                it.AddIntentData("ItemSn", _resultGear.sn);

            MonoSingleton<GameManager>.instance.Back("GearManagementMode", it);
		}
	}
}
