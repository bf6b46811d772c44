using Evdebex.StringTable;
using UnityEngine;

/// <summary>
/// The text bubble a tutorial step attaches to the screen; SetText takes a string-table key.
/// </summary>
public class TutorialTextGuideItem : MonoBehaviour
{
	[SerializeField]
	private UILabel _text;

	public void SetText(string stringID)
	{
		if (_text != null)
			_text.text = StringTable.Instance.GetItem(stringID);
	}
}
