/*
 * Sends the base class's message to the GameManager singleton's object, or skips sending when that
 * singleton is unavailable.
 */
using UnityEngine;
using JaltaVan;

[USequencerFriendlyName("Send Game Message")]
[USequencerEvent("Custom/Signal/Send Game Message")]
public class USSendGameMessageEvent : USSendMessageEventBase {
	public override GameObject receiver{ get { return (MonoSingleton<GameManager>.available) ? MonoSingleton<GameManager>.instance.gameObject : null; } }
}
