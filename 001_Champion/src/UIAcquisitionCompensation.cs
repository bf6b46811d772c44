/*
 * When enabled with searched data present, fills the score and loot rows and hides both ladder
 * rows. The score is the sum of the offense, defense and entertainer totals. The loot gold is
 * shown with its share of the prize money computed from it.
 */
using UnityEngine;

public class UIAcquisitionCompensation : MonoBehaviour
{
	public GameObject _gameScore;
	public GameObject _acquiredLadderScore;
	public GameObject _predatorySuccessGold;
	public GameObject _ladderScoreChanged;

	void OnEnable()
	{
		if (GameManager.instance.searchedData == null)
			return;

        float gameResultScore = GameLogicFunc.GetTotalOffenseScore() + GameLogicFunc.GetTotalDefenseScore() + GameLogicFunc.GetTotalEntertainerScore();
        // Percent of the configured maximum, rounded: 450 of 600 gives 0.75, shown as 75.
        float iGameResultScore = Mathf.Round((gameResultScore / Constants.instance.maxGameResultScore) * 100);
        SetText (_gameScore, string.Format ("{0} ({1}%)", gameResultScore, iGameResultScore), string.Empty);
        _acquiredLadderScore.SetActive (false);

        //약탈 골드 계산
        float tempPredictionGold = GameManager.instance.searchedData.lootableGold;
        float igetRatingGold = Mathf.Round((tempPredictionGold / GameLogicFunc.CalcPrizeMoney(GameManager.instance.searchedData.lootableGold)) * 100);
        SetText (_predatorySuccessGold, string.Format ("{0} ({1}%)", tempPredictionGold, igetRatingGold), string.Empty);
        _ladderScoreChanged.SetActive(false);
	}

	void SetText(GameObject target, string scoreText, string ratingText)
	{
		// Only children named ScoreLabel and RatingLabel are written, each wrapped in a color tag;
		// other labels stay as they are.
		UILabel[] labels = target.GetComponentsInChildren<UILabel>();

		if(labels != null && labels.Length > 0)
		{
			foreach(UILabel label in labels)
			{

				switch(label.name)
				{
					case "ScoreLabel":
						label.text = string.Format("[fbff00]{0}[-]", scoreText);
						break;

					case "RatingLabel":
						label.text = string.Format("[fbff00]{0}[-]", ratingText);
						break;
				}
			}
		}
	}
}
