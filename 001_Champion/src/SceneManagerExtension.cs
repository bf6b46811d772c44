using UnityEngine.SceneManagement;

/// <summary>
/// Loads an engine scene by name in place of the current one.
/// </summary>
public static class SceneManagerExtension
{
	public static void LoadScene(string sceneName)
	{
		SceneManager.LoadScene(sceneName);
	}
}
