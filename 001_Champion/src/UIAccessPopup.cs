/*
 * Shows an access popup that, when Next is pressed, asks an Android Java activity to request
 * permissions and then polls it every half second until it reports done. Completion is stored in
 * PlayerPrefs, read back through hasPermissions, and then the caller's callback runs.
 */
using System.Collections;
using UnityEngine;

public class UIAccessPopup : MonoBehaviour
{
	public static bool closedPopup = false;

	[SerializeField] private UIButton nextButton;

	private static readonly string HasSeenAccessPopupKey = "HasSeenAccessPopup";

	//in seconds
	private static float REQUEST_DONE_CHECK_INTERVAL = 0.5f;

	private System.Action onRequestDone;

	public void Request(System.Action callback)
	{
		onRequestDone = callback;

		gameObject.SetActive(true);
	}

	public void OnNextButton()
	{
		// Disabled so that repeated taps do not start a second polling coroutine.
		nextButton.isEnabled = false;
		StartCoroutine(RequestPermission());
	}

	private IEnumerator RequestPermission()
	{
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.pelvedex.maldives.UnityPlayerActivity");
		unityPlayer.CallStatic("RequestPermission");
		while (true)
		{
			yield return YieldInstructionCache.WaitForSeconds(UIAccessPopup.REQUEST_DONE_CHECK_INTERVAL);
			bool isRequestPermissionDone = true;
			isRequestPermissionDone = unityPlayer.CallStatic<bool>("GetIsRequestPermissionDone");
			if (isRequestPermissionDone)
			{
				unityPlayer.Dispose();
				hasPermissions = true;
				gameObject.SetActive(false);
				break;
			}
		}

		if (onRequestDone != null)
		{
			onRequestDone();
		}
	}

	public static bool hasPermissions
	{
		// True once the key exists in PlayerPrefs, whatever value it stores.
		get { return PlayerPrefs.HasKey(HasSeenAccessPopupKey); }
		private set
		{
			if (value)
			{
				PlayerPrefs.SetInt(HasSeenAccessPopupKey, 1);
			}
			else
			{
				PlayerPrefs.DeleteKey(HasSeenAccessPopupKey);
			}
			PlayerPrefs.Save();
		}
	}
}
