/*
 * Drives the time box row. When enabled, it asks TimeBoxService for the player's time box data and
 * passes a successful result to the winning-reward display. A timeout sends the request again, and
 * any other failure shows a server-failure popup. Static helpers pick the tier from the player's
 * division score, or from score 0 without ranking data, and then that tier's winning box.
 */
using UnityEngine;

using Champion.UI;

using Evdebex;
using Evdebex.Event;

using Evdebex.Rewards;
using Evdebex.UserData;

using Evdebex.Xml;

using TelteRex;
using TelteRex.Consts;



public class TimeBox : MonoBehaviour
{
	[SerializeField]
	UITimeBoxItem[] timeBoxSlots;

	[SerializeField]
	UIWinningReward winningReward;

	public TimeBox()
	{ }

	public void Enter()
	{
		TimeBoxService.RequestTimeBoxInfo(OnTimeBoxInfoResult);
	}

	// Nothing else called Enter: the slots ask for their boxes each time the row shows.
	void OnEnable()
	{
		Enter();
	}

	/// <summary>
	/// Resets the time box open notification for every assigned slot when the object first wakes.
	/// </summary>
	void Awake()
	{
		foreach (UITimeBoxItem slot in timeBoxSlots)
			if (slot != null) Champion.Game.NotificationExtension.ResetTimeBoxOpen(slot.SlotId);
	}

	/// <summary>
	/// Uses the service's stored data without a new request.
	/// </summary>
	public void UpdateTimeBoxInfo()
	{
		PlayerTimeBox timeBox = TimeBoxService.TimeBoxData;
		RefreshTimeBox(timeBox);
	}

	/// <summary>
	/// A null time box leaves the reward display as it is.
	/// </summary>
	public void RefreshTimeBox(PlayerTimeBox timeBox)
	{
		if (timeBox == null)
		{
			return;
		}

		winningReward.Refresh(timeBox);
	}

	public void OnClickRewardInfo()
	{
		UIPopupUtil.ShowPopup("RewardScrollPopup", null, true);
	}

	/// <summary>
	/// A timeout sends the same request again, and this repeats for as long as timeouts keep coming
	/// back; other failures end in the popup.
	/// </summary>
	public void OnTimeBoxInfoResult(MaldivesResult result, PlayerTimeBox timeBox)
	{
		if (result.isSuccess)
		{
			RefreshTimeBox(timeBox);
		}
		else if (result.Equals(ClientErrorResultCode.TimeoutError))
		{
			Enter();
		}
		else
		{
			UIPopupShortcut.CreateServerRequestFailed(result);
		}
	}

	public static Evdebex.MatchRound.TierData GetTierData()
	{
		// Without ranking data, or without the player's entry in it, the tier is looked up with
		// score 0. The score is cast to int before the lookup.
		DivisionRanking divLeagueInfo = DivisionLeagueManager.instance.curRanking;
		Evdebex.MatchRound.TierData tierData = null;

		if (divLeagueInfo != null && divLeagueInfo.MyData != null)
		{
			tierData = BaseTable<int, Evdebex.MatchRound.TierData, Evdebex.MatchRound.TierContainer, Evdebex.MatchRound.TierTable>.Instance.GetBoxData((int)divLeagueInfo.MyData.SCORE, 0);
		}
		else
		{
			tierData = BaseTable<int, Evdebex.MatchRound.TierData, Evdebex.MatchRound.TierContainer, Evdebex.MatchRound.TierTable>.Instance.GetBoxData(0, 0);
		}

		return tierData;
	}

	/// <summary>
	/// Returns null when no tier data was found; otherwise it returns the box named by the tier's
	/// WPBoxID.
	/// </summary>
	public static Evdebex.Box.BoxData GetWinningBoxData()
	{
		Evdebex.MatchRound.TierData tierData = GetTierData();

		if (tierData != null)
		{
			return BaseTable<int, Evdebex.Box.BoxData, Evdebex.Box.BoxContainer, Evdebex.Box.BoxTable>.Instance.GetBoxData(tierData.WPBoxID);
		}

		return null;
	}
}
