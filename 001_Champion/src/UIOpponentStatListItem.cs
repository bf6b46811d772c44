/*
 * Fills one row that compares a stat between the player and an opponent. Init stores both stat
 * records, rates each side against the other, then writes each side's label and arrow sprite. A
 * side whose record is null keeps its current label and sprite. Reset sets both labels to "0" and
 * hides both arrows.
 */
using UnityEngine;
using Evdebex.StringTable;
using Evdebex.Constants;

public class UIOpponentStatListItem : MonoBehaviour
{
	[SerializeField]
	private UILabel _stat_player;
	[SerializeField]
	private UISprite _stat_player_rise;
	[SerializeField]
	private UILabel _stat_target;
	[SerializeField]
	private UISprite _stat_target_rise;

	private OpponentCompare.CompareStatData _playerStat;
	private OpponentCompare.CompareStatData _targetStat;
	private eAdvanceRatio _playerRatio;
	private eAdvanceRatio _targetRatio;

	public void Init (OpponentCompare.CompareStatData player, OpponentCompare.CompareStatData target)
	{
		_playerStat = player;
		_targetStat = target;

		// The ratio is taken in both directions so each side reads from its own view: player 12
		// against target 10 rates the player Climb or Soar and the target Slump or Sink.
		_playerRatio = GetDeclineRatio (_playerStat, _targetStat);
		_targetRatio = GetDeclineRatio (_targetStat, _playerStat);

		InitPlayer ();
		InitTarget ();

		// In replay wait mode the target label is switched on even if it starts hidden.
		if (MonoSingleton<GameManager>.instance.CheckGameMode (GameType.ReplayWaitMode) && _stat_target != null) {
			_stat_target.gameObject.SetActive (true);
		}
	}

	private void InitPlayer ()
	{
		if (_playerStat == null) {
			return;
		}

		if (_stat_player != null) {
			_stat_player.text = GetStatText (_playerStat, _playerRatio);
		}
		SetStatRise (_stat_player_rise, _playerRatio);
	}

	private void InitTarget ()
	{
		if (_targetStat == null) {
			return;
		}

		if (_stat_target != null) {
			_stat_target.text = GetStatText (_targetStat, _targetRatio);
		}
		SetStatRise (_stat_target_rise, _targetRatio);
	}

	public void Reset ()
	{
		if (_stat_player != null) {
			_stat_player.text = "0";
		}

		if (_stat_target != null) {
			_stat_target.text = "0";
		}

		SetStatRise (_stat_player_rise, eAdvanceRatio.Equal);
		SetStatRise (_stat_target_rise, eAdvanceRatio.Equal);
	}

	private string GetCategoryText (StatCategory category)
	{
		var key = string.Format ("Scene_MatchReady_Title_{0}", category.ToString ());
		return StringTable.Instance.GetItem (key);
	}

	private string GetStatText (OpponentCompare.CompareStatData statData, eAdvanceRatio ratio)
	{
		var statColor = GetStatColor (ratio);
		var strValue = string.Empty;
		// A positive extraLevel uses the longer format with the sum and the extra part, so
		// training 8 and extra 2 pass 10 and 2; otherwise only trainingLevel is shown.
		if (statData.extraLevel > 0) {
			strValue = StringTable.Instance.Format ("Scene_MatchReady_StatsValue_with_GloveStats", statData.trainingLevel + statData.extraLevel, statData.extraLevel);
		} else {
			strValue = StringTable.Instance.Format ("Scene_MatchReady_StatsValue", statData.trainingLevel);
		}
		// The color key chosen from the ratio is used as the format template that wraps the value
		// text.
		return StringTable.Instance.Format (statColor, strValue);
	}

	private string GetStatColor (eAdvanceRatio ratio)
	{
		switch (ratio) {
		case eAdvanceRatio.Soar:
		case eAdvanceRatio.Climb:
			return "Scene_MatchReady_StatsValue_Color_High";
		case eAdvanceRatio.Sink:
		case eAdvanceRatio.Slump:
			return "Scene_MatchReady_StatsValue_Color_Low";
		case eAdvanceRatio.Equal:
			return "Scene_MatchReady_StatsValue_Color_Equal";
		}
		// Any ratio outside the listed cases falls back to the equal color.
		return "Scene_MatchReady_StatsValue_Color_Equal";
	}

	private void SetStatRise (UISprite sprite, eAdvanceRatio ratio)
	{
		if (sprite == null) {
			return;
		}

		// Equal shows no arrow; every other ratio shows the sprite and takes its image from the
		// ratio.
		if (ratio == eAdvanceRatio.Equal) {
			sprite.cachedGameObject.SetActive (false);
			return;
		}

		sprite.cachedGameObject.SetActive (true);
		sprite.spriteName = ratio.GetAdvanceRatioImage ();
	}

	private eAdvanceRatio GetDeclineRatio (OpponentCompare.CompareStatData player, OpponentCompare.CompareStatData target)
	{
		// A missing side on either end counts as equal, so no arrow and the equal color are used.
		if (player == null || target == null) {
			return eAdvanceRatio.Equal;
		}

		// Comparison uses the total of training and extra levels, the same total shown in the
		// label.
		int playerStat = player.trainingLevel + player.extraLevel;
		int targetStat = target.trainingLevel + target.extraLevel;

		if (playerStat == targetStat) {
			return eAdvanceRatio.Equal;
		}

		// The criterion comes from the constant table and is cast to int before comparing.
		int abilityDifference = (int)ConstantTable.Instance.Get (ConstantsType.DECLINE_RATIO_CRITERION);
		if (playerStat > targetStat) {
			// Only a ratio strictly above the criterion counts as large: 30 against 10 gives 3,
			// which picks Soar only if 3 exceeds the criterion, else Climb.
			return GetPercent (playerStat, targetStat) > abilityDifference ? eAdvanceRatio.Soar : eAdvanceRatio.Climb;
		}
		else {
			return GetPercent (targetStat, playerStat) > abilityDifference ? eAdvanceRatio.Sink : eAdvanceRatio.Slump;
		}
	}

	private int GetPercent (int decr, int sour)
	{
		sour = sour <= 0 ? 1 : sour;
		// Integer division runs before FloorToInt, so 25 and 10 give 2; a divisor of zero or below
		// is replaced by 1, and a negative result is clamped to 0.
		return Mathf.Max (0, Mathf.FloorToInt (decr / sour));
	}
}
