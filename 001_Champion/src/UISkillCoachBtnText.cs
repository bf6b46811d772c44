using UnityEngine;

/// <summary>
/// The caption of the skill coach button that the out-game tutorial attaches; the tutorial can
/// write its own text over it.
/// </summary>
public class UISkillCoachBtnText : MonoBehaviour
{
	[SerializeField]
	private UILabel _label;

	public void SetText(string text)
	{
		if (_label != null)
			_label.text = text;
	}
}
