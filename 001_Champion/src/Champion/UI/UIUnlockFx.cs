/*
 * Shows an unlock effect object only while its key reports that it exists, and keeps it hidden
 * until scene loading finishes plus a short delay. Enabling it resets the key and refreshes the
 * linked notification icons, and disabling it forces the object inactive.
 */
using UnityEngine;
using System.Collections;
using Champion.Game;

namespace Champion.UI {
	public class UIUnlockFx : MonoBehaviour
	{
		[SerializeField] public string key;
		[SerializeField] UINotificationIcon[] refreshIcons;
		[SerializeField] float delayAfterLoading = 0.5f;

		void Awake()
		{
			if (!key.Exist())
			{
				gameObject.SetActive(false);
				return;
			}

			if (!GameManager.instance.sceneManager.isDone)
			{
				gameObject.SetActive(false);
				// The coroutine runs on the panel manager because this object was just
				// deactivated, and an inactive object cannot run coroutines itself.
				UIPanelManager.instance.StartCoroutine ( WaitForLoading() );
			}
		}

		void OnEnable()
		{
			if (!gameObject.activeSelf) {
				return;
			}

			if (!key.Exist())
			{
				gameObject.SetActive(false);
				return;
			}

			key.Reset();
			for (int i = 0; i < refreshIcons.Length; i++)
				refreshIcons[i].Refresh ();
		}

		void OnDisable()
		{
			if (!gameObject.activeSelf) {
				return;
			}
			gameObject.SetActive(false);
		}

		IEnumerator WaitForLoading()
		{
			yield return new WaitUntil(() => GameManager.instance.sceneManager.isDone);
			yield return YieldInstructionCache.WaitForSeconds(delayAfterLoading);
			gameObject.SetActive(true);
		}
	}
}
