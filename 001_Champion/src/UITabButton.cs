using System;
using UnityEngine;

/// <summary>
/// A tab's button: checked shows its "on" object (else its "off" one); a click checks it, runs
/// onTrigger and tells target "OnTabChanged" with this button.
/// </summary>
public class UITabButton : MonoBehaviour
{
	public int tabID;

	/// <summary>Labels that carry the tab's name.</summary>
	public UILabel[] _buttonText;

	public GameObject target;

	public Action onTrigger;

	[SerializeField]
	GameObject _onObject;

	[SerializeField]
	GameObject _offObject;

	bool _checked;

	public bool isChecked
	{
		get { return _checked; }
		set
		{
			_checked = value;
			if (_onObject != null)
				_onObject.SetActive(value);
			if (_offObject != null)
				_offObject.SetActive(!value);
		}
	}

	public void SetButtonText(string text)
	{
		if (_buttonText == null)
			return;
		foreach (UILabel label in _buttonText)
			if (label != null)
				label.text = text;
	}

	void OnClick()
	{
		isChecked = true;
		if (onTrigger != null)
			onTrigger();
		if (target != null)
			target.SendMessage("OnTabChanged", this, SendMessageOptions.DontRequireReceiver);
	}
}
