using Champion.SceneManagement;
using UnityEngine;

/// <summary>
/// The game's sound: builds the audio controller from its prefab, plays each scene's music and
/// ambience, and the named sounds the game asks for. The fight's cues (rounds, groggy, evade,
/// mega punch...) are empty hooks that play nothing.
/// </summary>
public static class SoundManager
{
	static string music;

	/// <summary>Builds the controller from Resources/{prefabName} (a bare one when it is missing).</summary>
	public static void Init(string prefabName)
	{
		if (AudioController.DoesInstanceExist())
			return;
		GameObject prefab = Resources.Load<GameObject>(prefabName);
		GameObject go = prefab != null ? (GameObject)Object.Instantiate(prefab) : new GameObject(prefabName);
		if (go.GetComponent<AudioController>() == null)
			go.AddComponent<AudioController>();
		Object.DontDestroyOnLoad(go);
	}

	/// <summary>Plays the scene's music (kept when it is the same) and ambience.</summary>
	public static void OnSceneEnter(GameSceneData scene)
	{
		if (scene == null || !AudioController.DoesInstanceExist())
			return;
		if (!string.IsNullOrEmpty(scene.bgm) && scene.bgm != music && Options.bgm)
		{
			music = scene.bgm;
			AudioController.PlayMusic(music, Options.bgmVolume);
		}
		AudioController.StopAmbienceSound();
		if (!string.IsNullOrEmpty(scene.ambienceSound))
			AudioController.PlayAmbienceSound(scene.ambienceSound);
	}

	public static void PlayRollUp(string soundName)
	{
		if (AudioController.DoesInstanceExist())
			AudioController.Play(soundName);
	}

	public static void StopRollUp(string soundName)
	{
		if (AudioController.DoesInstanceExist())
			AudioController.Stop(soundName);
	}

	public static void OnEnterLoading() { }
	public static void OnSuperRichLoadingPanelExit() { }
	public static void OnRoundStart() { }
	public static void OnRounding() { }
	public static void OnRoundEnd() { }
	public static void OnRoundResume() { }
	public static void OnGameEnd() { }
	public static void OnCameraFlashSpawned() { }
	public static void OnGroggyStart() { }
	public static void OnGroggyOut() { }
	public static void OnGroggyEnd() { }
	public static void OnPlayerRecoveryBegin() { }
	public static void OnPlayerRecoveryEnd() { }
	public static void OnEvade(Character target) { }
	public static void OnEvadeEnd() { }
	public static void OnMegaPunch() { }
}
