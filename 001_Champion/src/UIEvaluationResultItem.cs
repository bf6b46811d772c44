/*
 * Fills a match result row with score, experience and gold text, then sets the rank sprite from
 * the current match grade.
 */
using UnityEngine;

using Evdebex;
using Evdebex.MatchRound;

public class UIEvaluationResultItem : MonoBehaviour
{
	[SerializeField]
	protected UILabel scoreLabel;
	[SerializeField]
	protected UILabel expLabel;
	[SerializeField]
	protected UILabel goldLabel;
	[SerializeField]
	protected GameObject tooltipParent;
	
	[SerializeField]
	protected UISprite rankSprite;

	private MatchResultGradeData[] rankTable;

	public void SetLabels(float score, string totalScore, string exp, string gold)
	{
		this.scoreLabel.text = totalScore;
		this.expLabel.text = exp;
		this.goldLabel.text = gold;

		InitSprite(score);
	}

	protected void InitSprite(float score)
	{
		var uiMatchResult = MonoSingleton<UIPanelManager>.instance.FindPanel("MatchResultPanel");
		// Leaves the rank sprite unchanged when the result panel is not found or has no rank table
		// yet.
		if (uiMatchResult == null)
		{
			return;
		}
		// The panel found must be a UIMatchResult, or the cast throws.
		if (((UIMatchResult)uiMatchResult).RankTable == null)
		{
			return;
		}

		this.rankTable = ((UIMatchResult)uiMatchResult).RankTable;

        rankSprite.SetMatchResultGrade(GameLogicFunc.GetMatchResultGrade());
    }

    public void OnPressTooltip()
    {
    }

    public void OnReleaseTooltip()
    {
    }
}
