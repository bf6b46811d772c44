/*
 * Exposes two inspector-assigned marker objects as bool properties; reading returns the marker's
 * activeSelf and writing sets its active state.
 */
using UnityEngine;

public class UINoticeState : MonoBehaviour
{
	#region Inspector Field
	[SerializeField]
	private GameObject exclamationMark;
	[SerializeField]
	private GameObject newMark;
	#endregion Inspector Field
	
	public bool useExclamationMark
	{
		get { return exclamationMark.activeSelf; }
		set { exclamationMark.SetActive( value: value ); }
	}
	
	public bool useNewMark
	{
		get { return newMark.activeSelf; }
		set { newMark.SetActive( value: value ); }
	}
}
