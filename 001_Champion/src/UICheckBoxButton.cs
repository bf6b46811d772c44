using System.Collections.Generic;
using UnityEngine;

/// <summary>A check box: a click flips IsChecked, shows the check mark and runs onChange.</summary>
public class UICheckBoxButton : MonoBehaviour
{
    [SerializeField] private GameObject _checkMark;
    [SerializeField] private bool _checked;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    public bool IsChecked
    {
        get { return _checked; }
        set
        {
            _checked = value;
            if (_checkMark != null) _checkMark.SetActive(value);
        }
    }

    private void Start() { IsChecked = _checked; }

    private void OnClick()
    {
        IsChecked = !IsChecked;
        EventDelegate.Execute(onChange);
    }
}
