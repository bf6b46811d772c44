using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A place on the UI that a tutorial step can attach its guide objects to. It registers itself with
/// IntroTutorialManager under its object's name; SetDepth raises the widgets under it (keeping their
/// order) so they draw above the tutorial's dimmed layer, and ResetDepth puts them back.
/// </summary>
public class AddTutorialUIPosition : MonoBehaviour
{
	private readonly Dictionary<UIWidget, int> _savedWidgets = new Dictionary<UIWidget, int>();
	private UIPanel _panel;
	private int _savedPanelDepth;

	protected virtual void Awake()
	{
		IntroTutorialManager manager = MonoSingleton<IntroTutorialManager>.instance;
		if (manager.GetAttachPositionGameObject(name) == null)
			manager.AddTutorialUIPosition(name, this);
	}

	public void SetDepth(int depth)
	{
		ResetDepth();
		_panel = GetComponent<UIPanel>();
		if (_panel != null)
		{
			_savedPanelDepth = _panel.depth;
			_panel.depth = depth;
		}

		UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);
		int min = int.MaxValue;
		foreach (UIWidget w in widgets)
			min = Mathf.Min(min, w.depth);
		foreach (UIWidget w in widgets)
		{
			_savedWidgets[w] = w.depth;
			w.depth = depth + (w.depth - min);
		}
	}

	public void ResetDepth()
	{
		foreach (KeyValuePair<UIWidget, int> pair in _savedWidgets)
		{
			if (pair.Key != null)
				pair.Key.depth = pair.Value;
		}
		_savedWidgets.Clear();

		if (_panel != null)
			_panel.depth = _savedPanelDepth;
		_panel = null;
	}
}
