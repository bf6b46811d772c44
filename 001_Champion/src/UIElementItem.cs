/*
 * Holds the four labels of an element row and exposes each one through a read-only property that
 * returns the same public field.
 */
using UnityEngine;
using TelteRex;
using Evdebex.EventLeague;

public class UIElementItem : MonoBehaviour
{
	public UILabel _elementName;
	public UILabel _score;
	public UILabel _rank;
	public UILabel _vulnerable;

	public UILabel elementName
	{
		get
		{
			return _elementName;
		}
	}

	public UILabel score
	{
		get
		{
			return _score;
		}
	}

	public UILabel rank
	{
		get
		{
			return _rank;
		}
	}

	public UILabel vulnerable
	{
		get
		{
			return _vulnerable;
		}
	}
}
