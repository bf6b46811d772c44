/*
 * Shows tier rewards in a scroll list sorted by trophy count, highlights the player's tier and
 * springs the list to it.
 */
using Evdebex.MatchRound;
using Evdebex.Xml;
using System.Collections.Generic;
using UnityEngine;

public class RewardScrollPopup : UIPopupActivity 
{
    [SerializeField]
    private List<UIRewardScrollItem> listObject;

    [SerializeField]
    private UIScrollView scrollView;

    public override void OnCreate(Intent it)
    {
        List<TierData> tierList = TierTable.Instance.TierList;

        if (tierList == null)
            return;

        List<TierData> sortedList = new List<TierData>();
        sortedList.AddRange(tierList);
        sortedList.Sort(Compare);

        int index = 0;
        foreach(TierData list in sortedList)
        {
            // Tiers beyond the number of list objects are skipped.
            if (index >= listObject.Count)
                continue;

            UIRewardScrollItem item = listObject[index];
            if(item != null)
            {
                item.SetLabelTrophy(list.TierTrophy);
                SetBackGround(item, index);

                index++;
            }
        }
        // myTierGrade is treated as 1-based, both here and in SetBackGround.
        AutoScroll(MonoSingleton<DivisionLeagueManager>.instance.myTierGrade);
    }

    private void SetBackGround(UIRewardScrollItem scrollItem, int index)
    {
        // Grade 1 matches index 0. Only the matching item gets its background set; the others are
        // left untouched.
        if (MonoSingleton<DivisionLeagueManager>.instance.myTierGrade == index + 1)
        {
            scrollItem.SetBackGround(true);
        }
    }

    /// <summary>
    /// Scrolls so the item at 1-based position index sits at the panel's x origin. Example: an item
    /// at local x = 400 gives a spring target of -400 with strength 20.
    /// </summary>
    private void AutoScroll(int index)
    {
        int tabIndex = 1;
        foreach(UIRewardScrollItem item in listObject)
        {
            if(tabIndex == index)
            {
                float targetMove = item.transform.localPosition.x * -1;
                SpringPanel.Begin(scrollView.gameObject, new Vector3(targetMove, 0, 0), 20);
            }
            tabIndex++;
        }
    }

    private int Compare(TierData a, TierData b)
    {
        return a.TierTrophy.CompareTo(b.TierTrophy);
    }

    public override void OnClose() { }
}
