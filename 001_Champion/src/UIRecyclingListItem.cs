using UnityEngine;

/// <summary>
/// One row of a UIRecyclingScrollView. The view fills it for a data index through its
/// callback; target is the row's content (the row itself unless set).
/// </summary>
public class UIRecyclingListItem : MonoBehaviour
{
	[SerializeField]
	GameObject _target;

	/// <summary>The data index the row shows now (-1: none).</summary>
	public int index { get; set; }

	public GameObject target
	{
		get { return _target != null ? _target : gameObject; }
	}
}
