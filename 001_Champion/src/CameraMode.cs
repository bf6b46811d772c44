using Champion.SceneManagement;
using UnityEngine;

/// <summary>
/// The game camera's setup by mode (GameModeManager's component): applies a CameraModes row of
/// GameSceneTable by name, showing and hiding the scene's objects by the row's tags.
/// </summary>
public class CameraMode : MonoBehaviour
{
	public string currentModeName { get; private set; }

	public void ApplyCameraMode(string modeName)
	{
		Champion.SceneManagement.CameraMode mode = MonoSingleton<GameManager>.instance.sceneManager.Table.GetCameraMode(modeName);
		if (mode == null)
			return;

		currentModeName = mode.name;
		SetActiveByTags(mode.showTags, true);
		SetActiveByTags(mode.hideTags, false);
	}

	private static void SetActiveByTags(string[] tags, bool active)
	{
		if (tags == null)
			return;
		foreach (string tag in tags)
			foreach (GameObject go in GameObject.FindGameObjectsWithTag(tag))
				go.SetActive(active);
	}
}
