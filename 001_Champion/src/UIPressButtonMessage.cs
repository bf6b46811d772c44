/*
 * Turns a press on this object into repeated SendMessage calls: one message on press, then, after
 * half a second, one after each 0.01 s wait until release or Stop ends the coroutine.
 */
using UnityEngine;

/// <summary>
/// Very simple script that will send a message when the UI button is pressed.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Message")]
public class UIPressButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnPress (bool isPressed)
	{
		if (isPressed && enabled)
        {
			Send();
			// StartCoroutine cannot run on an inactive object, so the repeat only starts while
			// this object is active in the hierarchy.
			if (gameObject.activeInHierarchy)
				StartCoroutine("SendRepeating");
        }
		else
		{
			StopCoroutine("SendRepeating");
		}
	}

	System.Collections.IEnumerator SendRepeating()
	{
		yield return YieldInstructionCache.WaitForSeconds(0.5f);
		while (true)
		{
			Send();
			yield return YieldInstructionCache.WaitForSeconds(0.01f);
		}
	}

	public void Stop()
	{
		StopCoroutine("SendRepeating");
	}

	void Send ()
	{
		if (string.IsNullOrEmpty(functionName))
			return;

		if (target == null)
			target = gameObject;
		target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
