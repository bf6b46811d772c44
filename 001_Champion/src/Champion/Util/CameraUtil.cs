using UnityEngine;

namespace Champion.Util
{
	/// <summary>Camera helpers for scenes loaded over one another.</summary>
	public static class CameraUtil
	{
		/// <summary>
		/// Switches off the old scene's main cameras: the given one and the other cameras tagged
		/// MainCamera under the same root, so the newly loaded scene's camera is the main one.
		/// </summary>
		public static void DeactiveMainCameras(Camera oldMainCamera)
		{
			if (oldMainCamera == null)
				return;
			foreach (Camera camera in oldMainCamera.transform.root.GetComponentsInChildren<Camera>(true))
			{
				if (camera == oldMainCamera || camera.CompareTag("MainCamera"))
					camera.gameObject.SetActive(false);
			}
		}
	}
}
