/*
 * Intro component that preloads a loading panel three seconds after Start. When signalled, it
 * loads the character-creation scene, restarts, or shows the preloaded panel and switches to the
 * configured game mode.
 */
using UnityEngine;

[System.Obsolete("#16993 제거 예정")]
public class IntroMovie : MonoBehaviour
{
	[SerializeField]
	GameType type;

	[SerializeField]
	bool _createChar;

	[SerializeField]
	bool _restart;

	GameObject _preload;

	void Start()
	{
		Invoke("Preload", 3);
	}

	private void Preload()
	{
		_preload = MonoSingleton<GameManager>.instance.ProloadPanel("IntroGameLoadingPanel");
	}

	public void OnSignal()
	{
		// _createChar takes priority over _restart when both are set.
		if (_createChar)
			SceneManagerExtension.LoadScene("CreateCharacter");
		else if (_restart)
			TelteRexController.Instance.Restart();
		else
		{
			// The signal can arrive before Preload has run, so the panel is shown only if it has
			// already been loaded.
			if (_preload != null)
				_preload.SetActive(true);
			MonoSingleton<GameManager>.instance.ChangeGameMode(type);
		}
	}

	void Update()
	{
	}
}
