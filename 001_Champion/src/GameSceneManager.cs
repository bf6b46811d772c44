using System;
using System.Collections;
using System.Collections.Generic;
using Champion;
using Champion.SceneManagement;
using Champion.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Goes from one game scene to another by name. The name is looked up in GameSceneTable and the
/// row is handed to the UI (panel, top menu) and then to the mode manager. Each visited scene is
/// kept with its context and the backups of its panel and mode, so Back returns to the previous
/// one as it was; a scene marked ResetBackup starts the history anew.
/// </summary>
public class GameSceneManager
{
	class Visit
	{
		public GameSceneData scene;
		public Intent context;
		public IBackup ui, mode;
	}

	GameSceneTable table;
	readonly List<Visit> history = new List<Visit>();

	public event SceneChangeEvent onSceneChanged;
	public event SceneChangeEvent onSceneChangeEnd;

	/// <summary>Row of the current scene; null before the first Goto.</summary>
	public GameSceneData sceneData { get; private set; }

	public string SceneName { get { return sceneData != null ? sceneData.name : string.Empty; } }

	/// <summary>False while a change is under way.</summary>
	public bool isDone { get; private set; }

	public bool canBack { get { return sceneData != null && sceneData.canBack && history.Count > 1; } }

	public GameSceneManager()
	{
		isDone = true;
	}

	public GameSceneTable Table
	{
		get
		{
			if (table == null)
				table = GameSceneTable.Load();
			return table;
		}
	}

	/// <summary>Forgets the scenes visited (on a restart of the game).</summary>
	public void Clear()
	{
		history.Clear();
		sceneData = null;
		isDone = true;
	}

	public Intent GetContext()
	{
		return history.Count > 0 ? history[history.Count - 1].context : null;
	}

	/// <summary>False when the name is not in the table (nothing changes then).</summary>
	public bool Goto(string sceneName, Intent context = null)
	{
		GameSceneData scene = Table.GetScene(sceneName);
		if (scene == null)
		{
			Debug.LogError("GameSceneManager: no scene " + sceneName);
			return false;
		}
		if (scene.resetBackup)
			history.Clear();
		else if (history.Count > 0)
			Backup(history[history.Count - 1]);
		history.Add(new Visit { scene = scene, context = context });
		Change(scene);
		return true;
	}

	/// <summary>Returns to the previous scene, with the given context or the one it had.</summary>
	public bool Back(Intent context = null)
	{
		if (history.Count < 2)
			return false;
		history.RemoveAt(history.Count - 1);
		Visit prev = history[history.Count - 1];
		if (context != null)
			prev.context = context;
		Change(prev.scene);
		Restore(prev);
		return true;
	}

	/// <summary>Returns to the last visit of the named scene, or goes there when it was not visited.</summary>
	public bool Back(string sceneName, Intent context)
	{
		int index = history.FindLastIndex(v => v.scene.name == sceneName);
		if (index < 0)
			return Goto(sceneName, context);
		history.RemoveRange(index + 1, history.Count - index - 1);
		if (context != null)
			history[index].context = context;
		Change(history[index].scene);
		Restore(history[index]);
		return true;
	}

	/// <summary>Keeps what the panel and the mode need to be shown again as they are.</summary>
	static void Backup(Visit visit)
	{
		GameModeManager modes = MonoSingleton<GameModeManager>.instance;
		visit.ui = UIManager.available ? UIManager.instance.Backup() : null;
		visit.mode = modes.curGameMode != null ? modes.Backup() : null;
	}

	static void Restore(Visit visit)
	{
		if (visit.ui != null && UIManager.available)
			UIManager.instance.Restore(visit.ui);
		if (visit.mode != null && MonoSingleton<GameModeManager>.instance.curGameMode != null)
			MonoSingleton<GameModeManager>.instance.Restore(visit.mode);
		visit.ui = visit.mode = null;
	}

	void Change(GameSceneData scene)
	{
		isDone = false;
		sceneData = scene;

		if (MonoSingleton<UIPanelManager>.available)
			MonoSingleton<UIPanelManager>.instance.Preload(scene.panelName);   // loaded, not shown: a mode's OnEnterMode may look its panel up
		MonoSingleton<GameModeManager>.instance.Change(scene);   // first: a panel's OnEnter reads the scene's mode
		if (UIManager.instance != null)
			UIManager.instance.Change(scene);
		SoundManager.OnSceneEnter(scene);

		if (onSceneChanged != null)
			onSceneChanged(scene);
		isDone = true;
		if (onSceneChangeEnd != null)
			onSceneChangeEnd(scene);
	}

	/// <summary>Loads the scene's panel ahead of a Goto.</summary>
	public void Preload(string sceneName)
	{
		GameSceneData scene = Table.GetScene(sceneName);
		if (scene != null)
			MonoSingleton<UIPanelManager>.instance.Preload(scene.panelName);
	}

	/// <summary>Adds an engine scene beside the current ones and hands it over once loaded.</summary>
	public void AddBackground(string sceneName, Action<Scene> onLoaded)
	{
		AsyncOperation op = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
		MonoSingleton<GameManager>.instance.StartCoroutine(WaitBackground(op, sceneName, onLoaded));
	}

	IEnumerator WaitBackground(AsyncOperation op, string sceneName, Action<Scene> onLoaded)
	{
		while (op != null && !op.isDone)
			yield return null;
		if (onLoaded != null)
			onLoaded(SceneManager.GetSceneByName(sceneName));
	}

	/// <summary>Applies the current scene's camera mode again (e.g. after a background scene was added).</summary>
	public void ChangeCamera()
	{
		if (sceneData != null && MonoSingleton<GameModeManager>.available)
			MonoSingleton<GameModeManager>.instance.ApplyCameraMode(sceneData.cameraMode);
	}

	public List<GameObject> GetTargetObjects(TargetTag tag)
	{
		return new List<GameObject>(GameObject.FindGameObjectsWithTag(tag.ToString()));
	}
}
