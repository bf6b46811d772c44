/*
 * Sends a message named by action to a receiver that subclasses supply, once, when the event fires
 * in play mode. Broadcast also reaches the receiver's children. An empty param sends no argument,
 * and receivers without a handler are tolerated.
 */
using UnityEngine;
using JaltaVan;

public abstract class USSendMessageEventBase : USEventBase {
	public string action = "OnSignal";
	public string param;

	public bool broadcast;

	public override void FireEvent(){
		if (!Application.isPlaying)
			return;

		if (receiver == null)
			return;

		if (broadcast) {
			if (string.IsNullOrEmpty (param))
				receiver.BroadcastMessage (action, SendMessageOptions.DontRequireReceiver);
			else
				receiver.BroadcastMessage (action, param, SendMessageOptions.DontRequireReceiver);
		} else {
			if (string.IsNullOrEmpty (param))
				receiver.SendMessage (action, SendMessageOptions.DontRequireReceiver);
			else
				receiver.SendMessage (action, param, SendMessageOptions.DontRequireReceiver);
		}
	}

	public override void ProcessEvent(float deltaTime)
	{
	}

	public void SetParam(string newParam)
	{
		param = newParam;
	}

	public abstract GameObject receiver { get; }
}
