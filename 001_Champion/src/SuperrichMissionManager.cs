/*
 * Tracks one mission bet for a fight. StartMission clears every counter and sets the mission. The
 * fight then calls the Count, Update and Set methods, and each of them stores its value and calls
 * Refresh, which sends the current count to the tooltip given by SetIngameTooltip. Once the player
 * has won, IsSuccess compares the stored or computed values with the mission value, and IsAdReady
 * depends on that result. ResetMission drops the mission, the counters and the tooltip.
 */
using Champion.Advertisement;
using Evdebex.Advertisement;
using Evdebex.Rewards;
using Evdebex.StringTable;
using Evdebex.SuperRich;

/// <summary>
/// The property mission bet on before a challenger fight: it counts what the fight does (energy
/// drinks, mega punches, rounds, HP left, KO) and tells at the end whether the mission succeeded.
/// </summary>
public class SuperrichMissionManager : MonoSingleton<SuperrichMissionManager>
{
	SuperRichMission mission;
	/// <summary>
	/// These counters are fed by the fight. ResetMission sets them all back to zero, so every
	/// mission started with StartMission counts from zero.
	/// </summary>
	int chocobarCount, megaCount, round, hpRate;
	bool isKOWin;
	/// <summary>
	/// ResetMission clears this field, and StartMission calls ResetMission, so a tooltip set before
	/// StartMission is lost and must be set again afterwards.
	/// </summary>
	UIInGameSuperrichMissionTooltip tooltip;

	public bool isMissionActive { get; private set; }

	public int MissionId { get { return mission != null ? mission.Id : 0; } }
	public string MissionName { get { return GetMissionDesc(mission); } }
	public int MissionValue { get { return mission != null ? mission.MissionValue : 0; } }

	/// <summary>Missions counted during the fight (shown with a counter).</summary>
	public bool IsCountMission
	{
		get
		{
			if (mission == null)
				return false;
			switch (mission.MissionKind)
			{
				case eSuperRichMissionKind.WIN_CHOCOBAR_WITHIN:
				case eSuperRichMissionKind.WIN_USE_MEGA:
				case eSuperRichMissionKind.WIN_BEDOWN_WITHIN:
				case eSuperRichMissionKind.WIN_BEATEN_WITHIN:
					return true;
				default:
					return false;
			}
		}
	}

	public static string GetMissionDesc(SuperRichMission mission)
	{
		return mission == null ? string.Empty : StringTable.Instance.Format(mission.MissionName, mission.MissionValue);
	}

	public void StartMission(SuperRichMission newMission)
	{
		ResetMission();
		mission = newMission;
		// A null mission leaves the manager inactive, so IsSuccess then returns false.
		isMissionActive = newMission != null;
	}

	public void ResetMission()
	{
		mission = null;
		isMissionActive = false;
		chocobarCount = megaCount = round = hpRate = 0;
		isKOWin = false;
		tooltip = null;
	}

	public void SetIngameTooltip(UIInGameSuperrichMissionTooltip target)
	{
		tooltip = target;
		Refresh();
	}

	public void CountChocobar() { chocobarCount++; Refresh(); }
	public void CountUseMega() { megaCount++; Refresh(); }
	public void UpdateRound(int currentRound) { round = currentRound; Refresh(); }
	public void UpdateHPRate(int rate) { hpRate = rate; Refresh(); }
	public void SetIsKOWin(bool koWin) { isKOWin = koWin; Refresh(); }

	/// <summary>
	/// Reads mission without a null check, so callers must check it first, as Refresh does. Down
	/// counts and hit counts are read live from the fight results instead of being counted here.
	/// </summary>
	int Count
	{
		get
		{
			switch (mission.MissionKind)
			{
				case eSuperRichMissionKind.WIN_CHOCOBAR_WITHIN: return chocobarCount;
				case eSuperRichMissionKind.WIN_USE_MEGA: return megaCount;
				case eSuperRichMissionKind.WIN_BEDOWN_WITHIN:
					return GameManager.player != null ? GameManager.player.gameResultAttribute.GetTotalDownCount() : 0;
				case eSuperRichMissionKind.WIN_BEATEN_WITHIN:
					if (GameManager.enemy == null)
						return 0;
					Evdebex.MatchRound.GameResultAttribute hits = GameManager.enemy.gameResultAttribute;
					// Hits taken are the enemy's landed jabs, hooks and uppercuts; for example, 3,
					// 2 and 1 give 6.
					return hits.jabHitCount + hits.hookHitCount + hits.uppercutHitCount;
				default: return 0;
			}
		}
	}

	/// <summary>Whether the mission's condition holds (the fight must be won).</summary>
	public bool IsSuccess()
	{
		if (!isMissionActive || mission == null || !MonoSingleton<GameManager>.instance.isPlayerWin)
			return false;
		int value = mission.MissionValue;
		switch (mission.MissionKind)
		{
			case eSuperRichMissionKind.WIN_CHOCOBAR_WITHIN:
			case eSuperRichMissionKind.WIN_BEDOWN_WITHIN:
			case eSuperRichMissionKind.WIN_BEATEN_WITHIN:
				// These are at-most missions. With a value of 5, a count of 5 passes and a count
				// of 6 fails.
				return Count <= value;
			case eSuperRichMissionKind.WIN_USE_MEGA: return megaCount >= value;
			case eSuperRichMissionKind.KOWIN_ROUND_WITHIN: return isKOWin && round <= value;
			// The KO must come in exactly that round; with a value of 3, a KO in round 2 fails.
			case eSuperRichMissionKind.KOWIN_ROUND: return isKOWin && round == value;
			case eSuperRichMissionKind.WIN_HP_RATE: return hpRate >= value;
			case eSuperRichMissionKind.KOWIN_ATTACKTYPE: return isKOWin;
			default: return false;
		}
	}

	public RewardItem GetReward()
	{
		return mission == null ? new RewardItem() : new RewardItem(mission.RewardType, 0, mission.Reward);
	}

	public bool IsAdReady()
	{
		AdUnitData ad = AdTable.Instance.Get(AdManager.Name.SuperRichMissionBonus);
		return isMissionActive && IsSuccess() && ad != null && AdManager.available && AdManager.instance.IsReady(ad.ID);
	}

	void Refresh()
	{
		if (tooltip == null || mission == null || !IsCountMission)
			return;
		int count = Count;
		// WIN_USE_MEGA is the only at-least counter. The third argument marks it as reached (3 of
		// 3), and the fourth marks an at-most count over its limit (4 of 3).
		bool atMost = mission.MissionKind != eSuperRichMissionKind.WIN_USE_MEGA;
		tooltip.UpdateMissionInfo(count, mission.MissionValue, !atMost && count >= mission.MissionValue, atMost && count > mission.MissionValue);
	}
}
