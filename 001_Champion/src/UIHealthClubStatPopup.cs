/*
 * Lists a character's stats in a recycling scroll view. SetStatPopup collects the character's
 * entries from HealthClubManager.dicCharStats, leaves out the MAX_ and INIT_ stat types, shows the
 * popup and sizes the scroll view. OnScrolling then fills each visible row through
 * UIHealthClubStatItem.SetStatData, using the parent panel's current character. Two further
 * methods switch between the max-on and max-off objects.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class UIHealthClubStatPopup : MonoBehaviour
{
	[SerializeField]
	UIHealthClubPanel _parent;
	[SerializeField]
	UIRecyclingScrollView _scrollView;

    [SerializeField] GameObject objMaxOn;
    [SerializeField] GameObject objMaxOff;

	HealthClubManager hcm;
	/// <summary>
	/// Rebuilt on each SetStatPopup call and read by index in OnScrolling, so its count has to
	/// match the count given to the scroll view.
	/// </summary>
	List<Evdebex.Stat.StatItem> listCurStat = new List<Evdebex.Stat.StatItem>();
	List<Evdebex.Stat.StatItem> listAddStat = new List<Evdebex.Stat.StatItem>();

	public void SetStatPopup(int curCharId)
	{
		hcm = HealthClubManager.instance;
		listCurStat.Clear();



		foreach (var item in hcm.dicCharStats[curCharId].Values)
		{
			Evdebex.Stat.StatType type = item.STAT_ID;

			if (type == Evdebex.Stat.StatType.MAX_HP ||
				type == Evdebex.Stat.StatType.MAX_SP ||
				type == Evdebex.Stat.StatType.MAX_MENTAL ||
				type == Evdebex.Stat.StatType.MAX_ATTACK ||
				type == Evdebex.Stat.StatType.MAX_DEFENCE ||
				type == Evdebex.Stat.StatType.MAX_DECOY ||
				type == Evdebex.Stat.StatType.INIT_HP ||
				type == Evdebex.Stat.StatType.INIT_SP ||
				type == Evdebex.Stat.StatType.INIT_MENTAL)
				continue;

			listCurStat.Add(item);
		}

		gameObject.SetActive(true);


		_scrollView.Initialization(listCurStat.Count, OnScrolling);
		
	}

    public void OnObjMaxOn()
    {
        objMaxOn.SetActive(true);
        objMaxOff.SetActive(false);
    }

    public void OnObjMaxOff()
    {
        objMaxOn.SetActive(false);
        objMaxOff.SetActive(true);
    }

    void OnScrolling(UIRecyclingListItem item, int index)
	{
		var origin = item.GetComponent<UIHealthClubStatItem>();

		// Rows without the stat item component are left untouched.
		if (origin == null)
			return;

		origin.gameObject.SetActive(true);
		// The character comes from _parent.CurCharID, not from the ID passed to SetStatPopup.
		origin.SetStatData(listCurStat[index], _parent.CurCharID, null);
	}

	public void OnRefresh()
	{
	}
}
