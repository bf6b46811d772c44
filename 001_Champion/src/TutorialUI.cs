using System;
using System.Collections;
using System.Collections.Generic;
using Champion.UI;
using Evdebex.StringTable;
using UnityEngine;

/// <summary>
/// The tutorial's layer over the game UI, driven by the tutorial FSM actions: the control, progress
/// and description captions (with a next button), a screen that dims and blocks input, restrictions
/// that leave only named controls of a panel usable until they are pressed, tooltips, and the
/// tutorial's sequence objects (loaded from Resources/Tutorial/Sequence) placed on widgets.
/// Targets are found by name: a panel of UIPanelManager, optionally an object under it, then a widget.
/// </summary>
public class TutorialUI : MonoBehaviour
{
	public const string SequencePath = "Tutorial/Sequence/";
	const int RaisedDepth = 1000;
	const int TooltipDepth = 1100;

	public static TutorialUI instance { get; private set; }

	[SerializeField] private UILabel _controlLabel;
	[SerializeField] private UILabel _progressLabel;
	[SerializeField] private UILabel _descriptionLabel;
	[SerializeField] private UITexture _descriptionTexture;
	[SerializeField] private UITexture _coachTexture;
	[SerializeField] private UIButton _nextButton;
	[SerializeField] private UISprite _screen;
	[SerializeField] private UILabel _tooltipTabDesc;
	[SerializeField] private string[] _gestureSequences = new string[0];

	private readonly List<GameObject> _sequences = new List<GameObject>();
	private readonly Dictionary<string, GameObject> _preloaded = new Dictionary<string, GameObject>();
	private readonly List<Collider> _disabledColliders = new List<Collider>();
	private readonly List<UIScrollView> _disabledScrolls = new List<UIScrollView>();
	private readonly Dictionary<UIWidget, int> _raisedWidgets = new Dictionary<UIWidget, int>();
	private readonly List<CheckButtonClick> _checks = new List<CheckButtonClick>();
	private readonly List<UITutorialToolTip> _tooltips = new List<UITutorialToolTip>();
	private bool _autoRestore;
	private Action _onClickScreen;

	public bool isNextButtonClicked { get; set; }
	public bool isTooltipSkipClicked { get; private set; }
	public bool isAutoScrollEnd { get; private set; }
	public GameObject autoScrollObject { get; private set; }

	/// <summary>The restricted controls not pressed yet.</summary>
	public int restrictionsCount { get; private set; }

	void Awake()
	{
		instance = this;
		if (_nextButton != null)
			UIEventListener.Get(_nextButton.gameObject).onClick = go => isNextButtonClicked = true;
		if (_screen != null)
		{
			UIEventListener.Get(_screen.gameObject).onClick = go => OnClickScreen();
			_screen.gameObject.SetActive(false);
		}
		ControlInfoActive(false);
		ProgressInfoActive(false);
		if (_descriptionLabel != null)
			_descriptionLabel.gameObject.SetActive(false);
		if (_tooltipTabDesc != null)
			_tooltipTabDesc.gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		RestoreDepth();
		if (instance == this)
			instance = null;
	}

	#region captions

	public void ControlInfoActive(bool active)
	{
		if (_controlLabel != null)
			_controlLabel.gameObject.SetActive(active);
	}

	public void ControlInfo(string text)
	{
		if (_controlLabel != null)
			_controlLabel.text = text;
	}

	public void ProgressInfoActive(bool active)
	{
		if (_progressLabel != null)
			_progressLabel.gameObject.SetActive(active);
	}

	public void ProgressInfo(string text)
	{
		if (_progressLabel != null)
			_progressLabel.text = text;
	}

	/// <summary>The description box: its text (a string key), an optional picture and coach picture from Resources.</summary>
	public void Description(string stringID, string textureName, string coachTextureName)
	{
		isNextButtonClicked = false;
		if (_descriptionLabel != null)
		{
			_descriptionLabel.gameObject.SetActive(true);
			_descriptionLabel.text = StringTable.Instance.GetItem(stringID);
		}
		SetTexture(_descriptionTexture, textureName);
		if (!string.IsNullOrEmpty(coachTextureName))
			SetTexture(_coachTexture, coachTextureName);
	}

	static void SetTexture(UITexture target, string resourceName)
	{
		if (target == null)
			return;
		target.gameObject.SetActive(!string.IsNullOrEmpty(resourceName));
		if (!string.IsNullOrEmpty(resourceName))
			target.mainTexture = Resources.Load<Texture2D>(resourceName);
	}

	#endregion

	#region screen and restrictions

	/// <summary>
	/// Shows or hides the screen that dims the game and takes its touches (white instead of black on
	/// request); onlyScreen hides just the dimming, keeping the input blocked.
	/// </summary>
	public void DisableScreen(bool disable, bool checkPopup, bool onlyScreen, Action onClickScreen, bool isWhiteColor)
	{
		_onClickScreen = onClickScreen;
		if (_screen == null)
			return;
		_screen.gameObject.SetActive(disable);
		_screen.depth = checkPopup ? RaisedDepth - 1 : RaisedDepth / 2;
		Color c = isWhiteColor ? Color.white : Color.black;
		c.a = onlyScreen ? 0f : 0.6f;
		_screen.color = c;
	}

	void OnClickScreen()
	{
		if (_tooltips.Count > 0 && _tooltipTabDesc != null && _tooltipTabDesc.gameObject.activeSelf)
		{
			foreach (UITutorialToolTip t in _tooltips)
				if (t != null) Destroy(t.gameObject);
			_tooltips.Clear();
			_tooltipTabDesc.gameObject.SetActive(false);
			isTooltipSkipClicked = true;
		}
		if (_onClickScreen != null)
			_onClickScreen();
	}

	/// <summary>
	/// Leaves only the named controls of the panel usable (ignored ones keep their state); each
	/// counts as a restriction until pressed, and with autoRestore the panel comes back once all
	/// are. False when the panel or a control is not found.
	/// </summary>
	public bool Restrictions(string panelName, string objectName, string[] enables, string[] ignores, bool autoRestore,
		CheckButtonClick.Trigger trigger, bool refreshDepth, bool scrollViewEnable, bool activeObject)
	{
		RestoreDepth();
		Transform panel = FindPanel(panelName);
		Transform root = FindTarget(panelName, objectName, null);
		if (panel == null || root == null)
			return false;

		_autoRestore = autoRestore;
		foreach (Collider c in panel.GetComponentsInChildren<Collider>(true))
		{
			if (c.enabled && !IsNamed(c.transform, enables) && !IsNamed(c.transform, ignores))
			{
				c.enabled = false;
				_disabledColliders.Add(c);
			}
		}
		if (!scrollViewEnable)
		{
			foreach (UIScrollView s in panel.GetComponentsInChildren<UIScrollView>(true))
			{
				if (s.enabled)
				{
					s.enabled = false;
					_disabledScrolls.Add(s);
				}
			}
		}

		bool success = true;
		if (enables == null)
			return success;
		foreach (string name in enables)
		{
			Transform target = FindChild(root, name);
			if (target == null)
			{
				success = false;
				continue;
			}
			if (activeObject && !target.gameObject.activeSelf)
				target.gameObject.SetActive(true);
			Collider collider = target.GetComponent<Collider>();
			if (collider != null)
				collider.enabled = true;
			if (refreshDepth)
				Raise(target);

			CheckButtonClick check = target.gameObject.AddComponent<CheckButtonClick>();
			check.trigger = trigger;
			check.onTriggered = OnRestrictedPressed;
			_checks.Add(check);
			restrictionsCount++;
		}
		return success;
	}

	void OnRestrictedPressed(GameObject go)
	{
		restrictionsCount = Mathf.Max(0, restrictionsCount - 1);
		if (_autoRestore && restrictionsCount == 0)
			RestoreDepth();
	}

	void Raise(Transform target)
	{
		foreach (UIWidget w in target.GetComponentsInChildren<UIWidget>(true))
		{
			if (_raisedWidgets.ContainsKey(w))
				continue;
			_raisedWidgets[w] = w.depth;
			w.depth += RaisedDepth;
		}
	}

	/// <summary>Lifts every restriction: controls, scroll views and depths come back.</summary>
	public void RestoreDepth()
	{
		foreach (Collider c in _disabledColliders)
			if (c != null) c.enabled = true;
		_disabledColliders.Clear();
		foreach (UIScrollView s in _disabledScrolls)
			if (s != null) s.enabled = true;
		_disabledScrolls.Clear();
		foreach (KeyValuePair<UIWidget, int> pair in _raisedWidgets)
			if (pair.Key != null) pair.Key.depth = pair.Value;
		_raisedWidgets.Clear();
		foreach (CheckButtonClick check in _checks)
			if (check != null) Destroy(check);
		_checks.Clear();
		restrictionsCount = 0;
	}

	/// <summary>Turns off every control of the panel but the named ones, or turns them all on; not restored later.</summary>
	public void ButtonColliderEnable(string panelName, string[] ignores, bool isAllColliderEnable)
	{
		Transform panel = FindPanel(panelName);
		if (panel == null)
			return;
		foreach (Collider c in panel.GetComponentsInChildren<Collider>(true))
			c.enabled = isAllColliderEnable || IsNamed(c.transform, ignores);
	}

	/// <summary>Turns the named objects of the panel on/off and their controls usable or not (only active ones if asked).</summary>
	public void UIChangeState(string panelName, string[] targets, bool isEnable, bool isActive, bool isActiveSelf)
	{
		Transform panel = FindPanel(panelName);
		if (panel == null || targets == null)
			return;
		foreach (string name in targets)
		{
			Transform t = FindChild(panel, name);
			if (t == null || (isActiveSelf && !t.gameObject.activeSelf))
				continue;
			Collider c = t.GetComponent<Collider>();
			if (c != null)
				c.enabled = isEnable;
			t.gameObject.SetActive(isActive);
		}
	}

	public void TryDisableCollider(string panelName, string objectName, string widgetName, bool isEnable)
	{
		Transform t = FindTarget(panelName, objectName, widgetName);
		Collider c = t != null ? t.GetComponent<Collider>() : null;
		if (c != null)
			c.enabled = isEnable;
	}

	/// <summary>The widget is on screen (and, when asked, its button can be pressed).</summary>
	public bool IsActiveWidget(string panelName, string objectName, string widgetName, bool checkButton)
	{
		Transform t = FindTarget(panelName, objectName, widgetName);
		if (t == null || !t.gameObject.activeInHierarchy)
			return false;
		if (!checkButton)
			return true;
		Collider c = t.GetComponent<Collider>();
		return c == null || c.enabled;
	}

	#endregion

	#region scrolling

	/// <summary>Makes the scroll view under the panel usable or not; false when it is not found.</summary>
	public bool ScrollViewControl(string panelName, string objectName, string scrollViewName, bool enable)
	{
		Transform t = FindTarget(panelName, objectName, scrollViewName);
		UIScrollView scroll = t != null ? t.GetComponentInChildren<UIScrollView>(true) : null;
		if (scroll == null)
			return false;
		scroll.enabled = enable;
		return true;
	}

	/// <summary>Brings the named item of the scroll view into view; the scroll ends at once here.</summary>
	public bool AutoScrollToWidget(string panelName, string scrollViewName, string itemName)
	{
		isAutoScrollEnd = false;
		autoScrollObject = null;
		Transform scroll = FindTarget(panelName, null, scrollViewName);
		Transform item = scroll != null ? FindChild(scroll, itemName) : null;
		if (item == null)
			return false;
		autoScrollObject = item.gameObject;
		isAutoScrollEnd = true;
		return true;
	}

	/// <summary>Brings the gear's item of the panel's scroll view into view, then calls onFinished.</summary>
	public void GearItemAutoScroll(string panelName, string objectName, int gearId, string scrollName, Action onFinished)
	{
		Transform scroll = FindTarget(panelName, objectName, scrollName);
		if (scroll == null)
			Debug.LogWarning("TutorialUI: no scroll view " + scrollName + " in " + panelName);
		if (onFinished != null)
			onFinished();
	}

	#endregion

	#region tooltips

	/// <summary>A tooltip with the string over the widget (moved by offset); false when the widget is not found.</summary>
	public bool ShowToolTip(string panelName, string objectName, string widgetName, bool isFixedWidth, int fixedSize, Vector3 offset, string stringID)
	{
		Transform target = string.IsNullOrEmpty(panelName) ? null : FindTarget(panelName, objectName, widgetName);
		if (!string.IsNullOrEmpty(panelName) && target == null)
			return false;
		UITutorialToolTip tooltip = UITutorialToolTip.OnCreate(stringID, isFixedWidth, TooltipDepth, fixedSize);
		if (tooltip == null)
			return false;
		if (target != null)
			tooltip.transform.position = target.position;
		tooltip.transform.localPosition += offset;
		_tooltips.Add(tooltip);
		return true;
	}

	/// <summary>After the delay, "touch to go on" shows; the next touch of the screen closes the tooltips.</summary>
	public void ActiveTooltipTabDesc(float delay)
	{
		isTooltipSkipClicked = false;
		StartCoroutine(ShowTabDesc(delay));
	}

	IEnumerator ShowTabDesc(float delay)
	{
		yield return new WaitForSeconds(delay);
		if (_tooltipTabDesc != null)
			_tooltipTabDesc.gameObject.SetActive(true);
		if (_screen != null && !_screen.gameObject.activeSelf)
			DisableScreen(true, true, true, null, false);
	}

	#endregion

	#region sequences

	/// <summary>Plays the sequence alone under the parent (a replay of the same name replaces it).</summary>
	public void PlayTutorialSequence(string parentName, string sequenceName, string panelName, string objectName, string widgetName,
		Vector3 offset, Vector3 rotation, Vector3 scale)
	{
		StopTutorialSequence(sequenceName);
		GameObject seq = PlaySequence(parentName, sequenceName, panelName, objectName, widgetName, offset, rotation);
		if (seq != null)
			seq.transform.localScale = scale;
	}

	/// <summary>Plays one more copy of the sequence beside those already playing.</summary>
	public void PlayMultiTutorialSequence(string parentName, string sequenceName, string panelName, string objectName, string widgetName,
		Vector3 offset, Vector3 rotation)
	{
		PlaySequence(parentName, sequenceName, panelName, objectName, widgetName, offset, rotation);
	}

	GameObject PlaySequence(string parentName, string sequenceName, string panelName, string objectName, string widgetName,
		Vector3 offset, Vector3 rotation)
	{
		if (TutorialManager.available && TutorialManager.instance.isAutoRemoveSequence)
			StopTutorialSequence(null);

		GameObject prefab;
		if (!_preloaded.TryGetValue(sequenceName, out prefab))
			prefab = Resources.Load<GameObject>(SequencePath + sequenceName);
		if (prefab == null)
		{
			Debug.LogWarning("TutorialUI: no sequence " + sequenceName);
			return null;
		}

		Transform parent = FindAnywhere(parentName);
		GameObject seq = (parent != null ? parent : transform).AttatchObject(prefab);
		seq.name = sequenceName;
		Transform target = string.IsNullOrEmpty(panelName) ? null : FindTarget(panelName, objectName, widgetName);
		if (target != null)
			seq.transform.position = target.position;
		seq.transform.localPosition += offset;
		seq.transform.localEulerAngles = rotation;
		_sequences.Add(seq);
		return seq;
	}

	/// <summary>Stops the sequences of that name, or all of them when no name is given.</summary>
	public void StopTutorialSequence(string sequenceName)
	{
		for (int i = _sequences.Count - 1; i >= 0; i--)
		{
			GameObject seq = _sequences[i];
			if (seq != null && !string.IsNullOrEmpty(sequenceName) && seq.name != sequenceName)
				continue;
			if (seq != null)
				Destroy(seq);
			_sequences.RemoveAt(i);
		}
	}

	/// <summary>Loads the in-game gesture sequences ahead so the fight does not wait for them.</summary>
	public void PreloadGestureSequences()
	{
		foreach (string name in _gestureSequences)
		{
			GameObject prefab = Resources.Load<GameObject>(SequencePath + name);
			if (prefab != null)
				_preloaded[name] = prefab;
		}
	}

	public void DestroyPreloadGestures()
	{
		_preloaded.Clear();
	}

	#endregion

	/// <summary>
	/// Completes the achievement on the server, shows its rewards if asked, then sends the tutorial
	/// the finish event (or the failure event when the server refused).
	/// </summary>
	public void DoAchievementComplete(int achievementID, bool showRewardPopup, string finishEvent, string failureEvent)
	{
		MonoSingleton<AchievementManager>.instance.RequestForceComplete(achievementID, (result, status, rewards) =>
		{
			if (!result.isSuccess)
			{
				SendTutorialEvent(failureEvent);
				return;
			}
			Achievement achievement = MonoSingleton<AchievementManager>.instance.GetAchievement(achievementID);
			if (showRewardPopup && achievement != null && achievement.data.Rewards != null && achievement.data.Rewards.Count > 0)
			{
				for (int i = 0; i < achievement.data.Rewards.Count; i++)
				{
					bool last = i == achievement.data.Rewards.Count - 1;
					UIPopupUtil.InsertRewardPopup(achievement.data.Rewards[i], null, null, () => { if (last) SendTutorialEvent(finishEvent); });
				}
				return;
			}
			SendTutorialEvent(finishEvent);
		});
	}

	static void SendTutorialEvent(string eventName)
	{
		if (!string.IsNullOrEmpty(eventName) && TutorialManager.available)
			TutorialManager.instance.SendEvent(eventName);
	}

	#region finding

	static Transform FindPanel(string panelName)
	{
		if (string.IsNullOrEmpty(panelName) || !UIPanelManager.available)
			return null;
		UIPanelActivity panel = UIPanelManager.instance.FindPanel(panelName);
		return panel != null ? panel.transform : null;
	}

	/// <summary>The panel, then the object under it (if named), then the widget under that (if named).</summary>
	static Transform FindTarget(string panelName, string objectName, string widgetName)
	{
		Transform t = FindPanel(panelName);
		if (t != null && !string.IsNullOrEmpty(objectName))
			t = FindChild(t, objectName);
		if (t != null && !string.IsNullOrEmpty(widgetName))
			t = FindChild(t, widgetName);
		return t;
	}

	/// <summary>A descendant by path ("A/B") or by name at any depth.</summary>
	static Transform FindChild(Transform root, string name)
	{
		if (root == null || string.IsNullOrEmpty(name))
			return null;
		Transform byPath = root.Find(name);
		if (byPath != null)
			return byPath;
		foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
			if (t.name == name)
				return t;
		return null;
	}

	Transform FindAnywhere(string name)
	{
		if (string.IsNullOrEmpty(name))
			return null;
		Transform t = FindChild(transform, name);
		for (int i = 0; t == null && i < UIRoot.list.Count; i++)
			t = FindChild(UIRoot.list[i].transform, name);
		return t;
	}

	static bool IsNamed(Transform t, string[] names)
	{
		if (names == null)
			return false;
		foreach (string n in names)
		{
			if (!string.IsNullOrEmpty(n) && (t.name == n || t.name == n.Substring(n.LastIndexOf('/') + 1)))
				return true;
		}
		return false;
	}

	#endregion
}
