/*
 * Shows or hides inspector-assigned GameObjects by whether the named content is unlocked, checked
 * each time the component is enabled: `activates` follow the flag and `deactivates` get its
 * opposite.
 */
using TelteRex.Util;
using UnityEngine;

namespace Champion.Game
{
	public class ContentsUnlockObject : MonoBehaviour
	{
		[SerializeField]
		string contentsName;

		[SerializeField]
		GameObject[] activates;

		[SerializeField]
		GameObject[] deactivates;

		void OnEnable()
		{
			Refresh();
		}

		void Refresh()
		{
			// Refreshed before reading so achievements met since the last check count now.
			GameManager.instance.RefreshContentsUnlock();
			bool unlock = ContentsUnlock.IsUnlock(contentsName);

			if (activates != null)
			{
				foreach (var activate in activates)
				{
					if(activate == null) { continue; }
					activate.SetActive(unlock);
				}
			}

			if (deactivates != null)
			{
				foreach (var deactivate in deactivates)
				{
					if (deactivate == null) { continue; }
					deactivate.SetActive(!unlock);
				}
			}
		}
	}
}
