/*
 * Shows or hides three marker objects on a gear button. Refresh hides all three, and the action
 * and new marks can then be shown one at a time.
 */
using UnityEngine;

public class UIGearButtonStateIcon : MonoBehaviour
{
	[SerializeField]
	private GameObject _actionMark;

	[SerializeField]
	private GameObject _newMark;

	[SerializeField]
	private GameObject _complateMark;

	public void Refresh()
	{
		_actionMark.SetActive(false);
		_newMark.SetActive(false);
		_complateMark.SetActive(false);
	}

	public void SetActionMark(bool visible)
	{
		_actionMark.SetActive(visible);
	}

	public void SetNewMark(bool visible)
	{
		_newMark.SetActive(visible);
	}
}
