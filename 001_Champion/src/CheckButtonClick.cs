using System;
using UnityEngine;

/// <summary>
/// Put by TutorialUI on a control the tutorial leaves usable: it reports the first press or click
/// (as its trigger says) once, then removes itself.
/// </summary>
public class CheckButtonClick : MonoBehaviour
{
	public enum Trigger
	{
		OnPress,
		OnClick,
	}

	public Trigger trigger;
	public Action<GameObject> onTriggered;

	void OnPress(bool pressed)
	{
		if (pressed && trigger == Trigger.OnPress)
			Fire();
	}

	void OnClick()
	{
		if (trigger == Trigger.OnClick)
			Fire();
	}

	void Fire()
	{
		Action<GameObject> callback = onTriggered;
		onTriggered = null;
		Destroy(this);
		if (callback != null)
			callback(gameObject);
	}
}
