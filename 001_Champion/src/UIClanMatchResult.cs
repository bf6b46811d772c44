/*
 * Fills the clan match result panel and animates its win-point markers. SetClanResultData stores
 * the analytics, stage info and acquired points, and builds one marker per configured maximum
 * under the win-point table. It then starts OnWinPointAnimation and writes the down-point, bonus,
 * penalty, total and spirit labels. The coroutine reads the markers and changedStageInfo later, so
 * both must be set before it passes its first wait.
 */
using Evdebex.Clan;
using Evdebex.GameCustomData;
using Evdebex.MatchRound;
using Evdebex.StringTable;
using Evdebex.Xml;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIClanMatchResult : MonoBehaviour
{
	[SerializeField]
	private GameObject clanMatchResultObj;

	[SerializeField]
	private UILabel downScoreText;

	[SerializeField]
	private UILabel megaBonusText;

	[SerializeField]
	private UILabel winText;

	[SerializeField]
	private UILabel downPenaltyText;

	[SerializeField]
	private UILabel acquireWinPointText;

	[SerializeField]
	private UILabel spritPointText;

	[SerializeField]
	private UIGrid resultInfoGrid;

	[SerializeField]
	private UITable winPointTable;

	/// <summary>
	/// Markers are kept in creation order, and each index is compared with changedStageInfo.Score
	/// to decide whether that marker shows filled.
	/// </summary>
	private List<ClanWinPointItem> clanWinPointItems = new List<ClanWinPointItem>();

	private ClanMatchAnalytics clanAnalytics;

	private ClanWarStageInfo changedStageInfo;

	private int _acquireWinPoint;

	/// <summary>
	/// Waits until the panel manager stops bringing a panel, then two more seconds, and reveals
	/// every marker's back. It then shows the fronts one at a time, waiting each marker's animation
	/// length plus 0.05 s so they play in sequence.
	/// </summary>
	private IEnumerator OnWinPointAnimation()
	{
		while (MonoSingleton<UIPanelManager>.instance.isBringing)
		{
			yield return null;
		}
		yield return new WaitForSeconds(2f);
		for (int i = 0; i < clanWinPointItems.Count; i++)
		{
			clanWinPointItems[i].ShowBackClanWinPoint(true);
		}
		winPointTable.Reposition();
		for (int j = 0; j < clanWinPointItems.Count; j++)
		{
			// With Score 3 and five markers, indices 0 to 2 show filled and indices 3 and 4 show
			// empty.
			clanWinPointItems[j].ShowFrontClanWinPoint(changedStageInfo.Score > j, true, true);
			clanWinPointItems[j].CalculateNextDepth();
			yield return new WaitForSeconds(clanWinPointItems[j].animationLength + 0.05f);
		}
	}

	public void SetClanResultData(ClanMatchAnalytics analytics, ClanWarStageInfo stageInfo, int acquireWinPoint)
	{
		clanAnalytics = analytics;
		changedStageInfo = stageInfo;
		_acquireWinPoint = acquireWinPoint;
		// Without a table no markers are created, and the coroutine's loops then have nothing to
		// animate.
		if (winPointTable != null)
		{
			for (int winPointMax = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanWarWinpointMax(), j = 0; j < winPointMax; j++)
			{
				ClanWinPointItem clanWinPointItem = GameObjectUtils.AttatchObject<ClanWinPointItem>(winPointTable.transform, MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "ClanWinPoint"));
				if (clanWinPointItem != null)
				{
					// Backs start hidden here and are revealed by the coroutine after its delay.
					clanWinPointItem.SelectClanWinPointAnimation(ClanWinPointAnimationType.PING_PONG);
					clanWinPointItem.ChangeBackSprite(BackWinPointSpriteType.OPAQUE_GRAY);
					clanWinPointItem.ShowBackClanWinPoint(false);
					clanWinPointItem.SetScale(0.65f);
					clanWinPointItem.CalculateNextDepth();
					clanWinPointItems.Add(clanWinPointItem);
				}
			}
			// The table is repositioned once, after every marker has been added.
			winPointTable.Reposition();
		}
		// The coroutine yields before it touches any marker, so the labels below are filled before
		// the animation starts.
		StartCoroutine("OnWinPointAnimation");
		int downPoint = 0;
		// Enemy downs in round 1 count double: one down in round 1 and one in round 2 give 1*2 + 1
		// = 3.
		downPoint += analytics.EnemyAnalytics.Round1DownCount * 2 + analytics.EnemyAnalytics.Round2DownCount + analytics.EnemyAnalytics.Round3DownCount;
		// A win with exactly one enemy down that ends in a clean or perfect KO adds 2, so a single
		// round-1 down becomes 2 + 2 = 4.
		if (analytics.isPlayerWin && analytics.EnemyAnalytics.GetTotalDownCount() == 1 && (analytics.isCleanKo || analytics.isPerfectKo))
		{
			downPoint += 2;
		}
		downScoreText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_ClanMatchResult_DownPoint", new object[1]
		{
			downPoint
		});
		// The configured bonus type picks which bonus line is shown, formatted with 1 when earned
		// and 0 otherwise. Any other value leaves megaBonusText unchanged.
		switch (BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanWarBattleBonusType())
		{
		case 1:
			megaBonusText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_ClanMatchResult_MegaDownPoint", new object[1]
			{
				analytics.PlayerAnalytics.megaPunchDownCount > 0 ? 1 : 0
			});
			break;
		case 2:
			// Cases 2 and 3 read the result from GameManager rather than from the analytics, and
			// they leave the label unset when no player result exists.
			if (GameManager.player != null && GameManager.player.gameResultAttribute != null)
			{
				megaBonusText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_ClanMatchResult_NotDownPoint", new object[1]
				{
					((bool)MonoSingleton<GameManager>.instance.isPlayerWin && GameManager.player.gameResultAttribute.GetTotalDownCount() <= 0) ? 1 : 0
				});
			}
			break;
		case 3:
			if (GameManager.player != null && GameManager.player.gameResultAttribute != null)
			{
				megaBonusText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_ClanMatchResult_1RoundWinPoint", new object[1]
				{
					GameManager.player.gameResultAttribute.is1RoundKoWin ? 1 : 0
				});
			}
			break;
		case 4:
			if (GameManager.player != null && GameManager.player.gameResultAttribute != null)
			{
				// For 450 of 600 HP this gives 75, and the bonus is earned only on a win when 75
				// meets the configured HP threshold.
				float hpPercent = (float)analytics.PlayerCurrentHP / (float)analytics.PlayerMaxHP * 100f;
				megaBonusText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_ClanMatchResult_EvadeCounterPoint", new object[1]
				{
					(analytics.isPlayerWin && hpPercent >= (float)BaseTable<Evdebex.Constants.ConstantsType, double, Evdebex.Constants.ConstantContainer, Evdebex.Constants.ConstantTable>.Instance.Get(Evdebex.Constants.ConstantsType.CLAN_BATTLE_EVADECOUNTER_CLEAR_HP_CONDITION)) ? 1 : 0
				});
			}
			break;
		}
		downPenaltyText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_ClanMatchResult_DownPenalty", new object[1]
		{
			analytics.PlayerAnalytics.GetTotalDownCount()
		});
		// The penalty label is hidden when the player was never downed.
		downPenaltyText.cachedGameObject.SetActive(analytics.PlayerAnalytics.GetTotalDownCount() > 0);
		acquireWinPointText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_ClanMatchResult_TotalPoint", new object[1]
		{
			changedStageInfo.Score
		});
		spritPointText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_ClanMatchResult_Spirit_Value", new object[1]
		{
			BaseTable<Evdebex.Constants.ConstantsType, double, Evdebex.Constants.ConstantContainer, Evdebex.Constants.ConstantTable>.Instance.Get(Evdebex.Constants.ConstantsType.CLAN_BATTLE_SPIRIT_MAX)
		});
		// The grid is repositioned last, so the layout reflects whether the penalty label is
		// visible.
		if (resultInfoGrid != null)
		{
			resultInfoGrid.Reposition();
		}
	}
}
