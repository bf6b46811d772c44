/*
 * Fills an evaluation row: SetLabels writes the title, rank and score text as given, and
 * SetBackSprite swaps the background sprite by name.
 */
using UnityEngine;

public class UIEvaluationItem : MonoBehaviour
{
	[SerializeField]
	protected UILabel titleLabel;
	[SerializeField]
	protected UILabel rankLabel;
	[SerializeField]
	protected UILabel scoreLabel;
	[SerializeField]
	protected UISprite backSprite;

	public void SetLabels(string title, string rank, string score)
	{
		titleLabel.text = title;
		rankLabel.text = rank;
		scoreLabel.text = score;
	}
	public void SetBackSprite(string spriteName)
	{
		backSprite.spriteName = spriteName;
	}
}
