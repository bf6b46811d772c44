using System;
using System.Collections.Generic;
using Evdebex.Tutorial;
using TelteRex;
using UnityEngine;

/// <summary>
/// The FSM-driven tutorials: the player's tutorial progress (TUTORIAL_LIST of Game/requestGameData,
/// refreshed by Tutorial/RequestEndTutorial), the one tutorial playing (a prefab of FSMs from
/// Resources/Tutorial, named by TutorialTable's PrefabName or directly), the events and variables
/// the game hands to it, the fight options it allows, and the tutorial UI it shows.
/// </summary>
public class TutorialManager : MonoSingleton<TutorialManager>
{
	public const string TutorialPath = "Tutorial/";
	public const string TutorialUIPath = "Tutorial/TutorialUI";

	private static TutorialQueue _current;

	[SerializeField]
	private GuideTutorial _guide;

	[SerializeField]
	private int[] _gachaIdxTable = new int[0];

	private readonly Dictionary<int, TutorialProgress> _progress = new Dictionary<int, TutorialProgress>();
	private readonly Dictionary<TutorialOptionType, bool> _options = new Dictionary<TutorialOptionType, bool>();
	private TutorialID _currentID = TutorialID.INVALID;

	/// <summary>
	/// Whether tutorial rules apply now: a tutorial is playing, or the practice tutorial mode is on.
	/// </summary>
	public static bool Use
	{
		get
		{
			if (!available)
				return false;
			if (instance.isTutorial)
				return true;
			return MonoSingleton<GameManager>.available && MonoSingleton<GameManager>.instance.CheckGameMode(GameType.InGameTutorialMode);
		}
	}

	/// <summary>The tutorial playing, or null.</summary>
	public static TutorialQueue Current
	{
		get { return _current; }
	}

	public bool isTutorial
	{
		get { return _current != null; }
	}

	/// <summary>A tutorial's completion is on its way to the server.</summary>
	public bool isTutorialRequest { get; private set; }

	/// <summary>The tutorial to play once the current one stops (empty for none).</summary>
	public string reservationTutorial { get; set; }

	/// <summary>An FSM step is waiting for the player's input.</summary>
	public bool isCheckingInput { get; set; }

	/// <summary>The tutorial UI's sequences go when a step changes.</summary>
	public bool isAutoRemoveSequence { get; set; }

	/// <summary>The gacha products the gacha tutorial shows.</summary>
	public int[] GachaIdxTable
	{
		get { return _gachaIdxTable; }
	}

	public override void Init(Intent it)
	{
		_progress.Clear();
		List<TutorialProgress> list = it.Contains("TUTORIAL_LIST") ? it["TUTORIAL_LIST"] as List<TutorialProgress> : null;
		ApplyProgress(list);
	}

	public override void OnReset()
	{
		reservationTutorial = null;
		Stop();
		_progress.Clear();
		isTutorialRequest = false;
	}

	void ApplyProgress(List<TutorialProgress> list)
	{
		if (list == null)
			return;
		foreach (TutorialProgress p in list)
			_progress[p.TutorialID] = p;
	}

	public bool IsTutorialClear(TutorialID id)
	{
		TutorialProgress p;
		return _progress.TryGetValue((int)id, out p) && p.State == eTutorialState.CLEAR;
	}

	public bool CheckCurrentTutorial(TutorialID id)
	{
		return isTutorial && _currentID == id;
	}

	/// <summary>
	/// Plays the tutorial TutorialTable names for the id; onShown runs once it is on screen (not when
	/// there is none to play).
	/// </summary>
	public void Show(TutorialID id, Action onShown = null)
	{
		TutorialData data = TutorialTable.Instance.GetTutorial(id);
		if (data == null || string.IsNullOrEmpty(data.PrefabName))
			return;
		if (!ShowLocalTutorial(data.PrefabName, true))
			return;
		_currentID = id;
		if (onShown != null)
			onShown();
	}

	/// <summary>
	/// Plays the tutorial prefab of that name. While another plays it is refused, unless force stops
	/// that one first. False when nothing was started.
	/// </summary>
	public bool ShowLocalTutorial(string tutorialName, bool force)
	{
		if (isTutorial && !force)
			return false;

		GameObject prefab = Resources.Load<GameObject>(TutorialPath + tutorialName);
		if (prefab == null)
		{
			Debug.LogWarning("TutorialManager: no tutorial " + tutorialName);
			return false;
		}

		if (isTutorial)
			Stop(false);

		GameObject go = (GameObject)Instantiate(prefab);
		go.name = tutorialName;
		go.transform.SetParent(transform, false);
		TutorialQueue queue = go.GetComponent<TutorialQueue>();
		_current = queue != null ? queue : go.AddComponent<TutorialQueue>();
		_currentID = TutorialID.INVALID;
		_options.Clear();
		ShowUI();
		return true;
	}

	/// <summary>Makes the tutorial UI (guide captions, restrictions, sequences) if it is not there.</summary>
	public void ShowUI()
	{
		if (TutorialUI.instance != null)
			return;
		GameObject prefab = Resources.Load<GameObject>(TutorialUIPath);
		GameObject go = prefab != null ? (GameObject)Instantiate(prefab) : new GameObject("TutorialUI");
		if (go.GetComponent<TutorialUI>() == null)
			go.AddComponent<TutorialUI>();
		if (UIRoot.list.Count > 0)
			go.transform.SetParent(UIRoot.list[0].transform, false);
	}

	/// <summary>Stops the tutorial playing and takes its UI away; a reserved one plays next.</summary>
	public void Stop()
	{
		Stop(true);
	}

	void Stop(bool playReserved)
	{
		if (_current != null)
			Destroy(_current.gameObject);
		_current = null;
		_currentID = TutorialID.INVALID;
		_options.Clear();
		isCheckingInput = false;

		if (TutorialUI.instance != null)
		{
			TutorialUI.instance.StopTutorialSequence(null);
			TutorialUI.instance.RestoreDepth();
		}

		if (playReserved && !string.IsNullOrEmpty(reservationTutorial))
		{
			string next = reservationTutorial;
			reservationTutorial = null;
			ShowLocalTutorial(next, false);
		}
	}

	public void SendEvent(string eventName)
	{
		if (_current != null)
			_current.SendEvent(eventName);
	}

	public void SetFSMInt(string variableName, int value)
	{
		if (_current != null)
			_current.SetVariable(variableName, value);
	}

	public void SetFSMString(string variableName, string value)
	{
		if (_current != null)
			_current.SetVariable(variableName, value);
	}

	public void SetTutorialOption(TutorialOptionType type, bool isActive)
	{
		_options[type] = isActive;
	}

	/// <summary>Outside a tutorial nothing is held back; in one, an option is on until the tutorial turns it off.</summary>
	public bool IsTutorialOptionActive(TutorialOptionType type)
	{
		bool active;
		if (!isTutorial || !_options.TryGetValue(type, out active))
			return true;
		return active;
	}

	/// <summary>Tells the server the tutorial is complete and keeps the progress it sends back.</summary>
	public void TutorialStatComplete(TutorialID id, Action<MaldivesResult> callback)
	{
		isTutorialRequest = true;
		TutorialService.EndTutorial((int)id, (result, list) =>
		{
			isTutorialRequest = false;
			if (result.isSuccess)
				ApplyProgress(list);
			if (callback != null)
				callback(result);
		});
	}

	/// <summary>The round ended: a guide tutorial on screen is finished.</summary>
	public void GuideTutorialEnd()
	{
		if (_guide == null || !_guide.isProgress)
			return;
		Stop();
		_guide.TutorialComplete();
	}
}
