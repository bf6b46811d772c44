/*
 * Shows the top clans of one league at a time, taking the list for the selected Gold, Silver or
 * Bronze tab from ClanManager's clanDivisionTopRankingList, keyed by the enum value. When the
 * table's maximum division is 1, the tip is shown, Bronze is selected and the league buttons are
 * hidden. Otherwise the buttons are shown and the tab matching the own clan's division is
 * selected. Each selection checks one button and rebuilds the list.
 */
using static Assets.Scripts.Maldives_PH2.ClanService;
using Evdebex;
using Evdebex.Clan;
using Evdebex.GameCustomData;
using UnityEngine;

public class UIClanTopRankingTab : ClanRankingPanel<ClanTopRankingItem>
{
	/// <summary>
	/// Bronze, Silver and Gold hold 1, 2 and 3, matching the Division values cast below and the
	/// dictionary keys.
	/// </summary>
	public enum ClanLeagueTabIdx
	{
		Invalid,
		Bronze,
		Silver,
		Gold,
	}

	[SerializeField]
	private GameObject _guideObject;

	[SerializeField]
	private GameObject rankingTitleBarObj;
	[SerializeField]
	private UIPanel rankingListPanel;

	[SerializeField]
	private UITabButton goldLeagueTabBtn;
	[SerializeField]
	private UITabButton silverLeagueTabBtn;
	[SerializeField]
	private UITabButton bronzeLeagueTabBtn;

	[SerializeField]
	private GameObject tipObject;

	ClanLeagueTabIdx currentLeagueTabIdx = ClanLeagueTabIdx.Invalid;

	protected override void OnEnterPanel(Intent intent)
	{
		currentLeagueTabIdx = ClanLeagueTabIdx.Invalid;

		// base.OnEnterPanel builds from whatever _rankingList held from an earlier entry, and the
		// tab chosen below replaces it. With no clanDivisionInfo and more than one division, no
		// tab is chosen and that earlier list stays.
		base.OnEnterPanel(intent);

		var maxDivision = GameCustomTable.Instance.GetClanTopRankingMaxDivision();

		if (tipObject != null)
			tipObject.SetActive(maxDivision == 1);

		if (maxDivision == 1)
		{
			OnBronzeLeagueTabClick();

			goldLeagueTabBtn.gameObject.SetActive(false);
			silverLeagueTabBtn.gameObject.SetActive(false);
			bronzeLeagueTabBtn.gameObject.SetActive(false);
		}
		else
		{
			goldLeagueTabBtn.gameObject.SetActive(true);
			silverLeagueTabBtn.gameObject.SetActive(true);
			bronzeLeagueTabBtn.gameObject.SetActive(true);

			if (MonoSingleton<ClanManager>.instance.clanDivisionInfo != null)
			{
				switch ((ClanLeagueTabIdx)MonoSingleton<ClanManager>.instance.clanDivisionInfo.Division)
				{
					case ClanLeagueTabIdx.Bronze:
						OnBronzeLeagueTabClick();
						break;
					case ClanLeagueTabIdx.Silver:
						OnSilverLeagueTabClick();
						break;
					case ClanLeagueTabIdx.Gold:
						OnGoldLeagueTabClick();
						break;
					// Any other division, including 0, falls back to Bronze.
					default:
						OnBronzeLeagueTabClick();
						break;
				}
			}
		}
	}

	public void OnGoldLeagueTabClick()
	{
		SetTabInfo(isGoldOn: true, isSilverOn: false, isBronzeOn: false);
	}

	public void OnSilverLeagueTabClick()
	{
		SetTabInfo(isGoldOn: false, isSilverOn: true, isBronzeOn: false);
	}

	public void OnBronzeLeagueTabClick()
	{
		SetTabInfo(isGoldOn: false, isSilverOn: false, isBronzeOn: true);
	}

	private void SetTabInfo(bool isGoldOn, bool isSilverOn, bool isBronzeOn)
    {
		goldLeagueTabBtn.isChecked = isGoldOn;
		silverLeagueTabBtn.isChecked = isSilverOn;
		bronzeLeagueTabBtn.isChecked = isBronzeOn;

		if (isGoldOn)
			currentLeagueTabIdx = ClanLeagueTabIdx.Gold;
		else if (isSilverOn)
			currentLeagueTabIdx = ClanLeagueTabIdx.Silver;
		else
			currentLeagueTabIdx = ClanLeagueTabIdx.Bronze;

		OnRefreshDivisionRankingList();
	}

	/// <summary>
	/// A missing dictionary or league key only clears the scroll view. Otherwise the guide shows
	/// for an empty list, and OnCreateList builds one row per clan.
	/// </summary>
	private void OnRefreshDivisionRankingList()
    {
		if (MonoSingleton<ClanManager>.instance.clanDivisionTopRankingList == null ||
				!MonoSingleton<ClanManager>.instance.clanDivisionTopRankingList.ContainsKey((int)currentLeagueTabIdx))
		{
			_scrollview.RemoveAll();
			return;
		}

		_rankingList = MonoSingleton<ClanManager>.instance.clanDivisionTopRankingList[(int)currentLeagueTabIdx];
		_guideObject.SetActive(_rankingList.Count <= 0);
		
		OnCreateList();
	}

	protected override void OnCreateCompleted()
    {
    }

    protected override void OnLeavePanel()
    {
    }

    protected override void OnClose()
    {
    }

    protected override void InitItem(UIRecyclingListItem item, int index)
    {
        if (item == null)
            return;

        var listItem = item.GetComponent<UIClanTopRankingListItem>();

        if (listItem != null)
            listItem.Initalization(_rankingList[index]);
    }
}
