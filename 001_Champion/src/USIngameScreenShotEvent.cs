/*
 * Asks the ScreenShotManager singleton for an in-game screenshot once, when the event fires in
 * play mode.
 */
using Champion;
using UnityEngine;
using JaltaVan;

[USequencerFriendlyName("Ingame ScreenShot")]
[USequencerEvent("Custom/Super Rich/Ingame ScreenShot")]
public class USIngameScreenShotEvent : USEventBase {
	public override void	FireEvent()
	{
        if (!Application.isPlaying) return;

        MonoSingleton<ScreenShotManager>.instance.Shot(ScreenShotManager.ScrennShotEventType.InGame);
	}

    public override void ProcessEvent(float runningTime)
	{
	}
}
