/*
 * Adds a label for a skill point total to the notice markers; useSkillTotalPoint toggles the
 * label's object and SetPoint writes the number as text.
 */
using UnityEngine;

public class UISkillTreeNoticeState : UINoticeState 
{
	#region Inspector Field
	[SerializeField]
    private UILabel _skillTotalPoint;
	#endregion Inspector Field

	public bool useSkillTotalPoint
	{
		get { return _skillTotalPoint.gameObject.activeSelf; }
		set { _skillTotalPoint.gameObject.SetActive( value: value ); }
	}	
	
	public void SetPoint( int point)
    {
        _skillTotalPoint.text = point.ToString();
    }
}
