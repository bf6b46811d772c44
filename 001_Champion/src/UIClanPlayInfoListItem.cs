/*
 * Fills a row's title and value labels from the two strings it is given.
 */
using UnityEngine;

public class UIClanPlayInfoListItem : MonoBehaviour
{
	[SerializeField] private UILabel title;
	[SerializeField] private UILabel value;

	public void Initialization(string _title, string _value)
	{
		title.text = _title;
		value.text = _value;
	}
}
