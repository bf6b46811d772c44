/*
 * Holds a division ranking list and a lookup table by member index, and recomputes derived data
 * lazily. Set stores the list and raises the dirty flag. MyRank, MyData, Tier, Get and the
 * single-entry Set run Invalidate first. Invalidate sorts by descending SCORE, rebuilds the table,
 * finds the local player's entry and stamps every entry with its 1-based position and a tier.
 * Count, the indexer and ToString do not invalidate, so they show the list in its current order,
 * which may not be sorted yet. Parse builds an instance from a JSON array.
 */
using Evdebex.DivisionLeague;
using Evdebex.UserData;
using TelteRex.LitJson;
using System.Collections.Generic;
using System.Linq;

using Evdebex.MatchRound;

public class DivisionRanking
{
    /// <summary>
    /// False for an empty instance, so reads do nothing until Set supplies a list.
    /// </summary>
    bool dirty = false;
    List<DivisionRankingProfileData> items = new List<DivisionRankingProfileData>();
    Dictionary<long, DivisionRankingProfileData> table = new Dictionary<long, DivisionRankingProfileData>();
    DivisionRankingProfileData myData;

    public DivisionRanking()
    { }

    public DivisionRanking(List<DivisionRankingProfileData> ranking)
    {
        Set(ranking);
    }

    public int Count
    {
        get
        {
            return items != null ? items.Count : 0;
        }
    }

    public int MyRank
    {
        get
        {
            if (dirty) Invalidate();
            // Returns 0 when the local player has no entry in the list.
            return MyData != null ? MyData.Tierrank : 0;
        }
    }

    public DivisionRankingProfileData MyData
    {
        get
        {
            if (dirty) Invalidate();
            return myData;
        }

        private set
        {
            myData = value;
        }
    }

    public int Tier
    {
        get
        {
            if (dirty) Invalidate();
            // Falls back to tier 1 when the local player is not ranked.
            return MyData != null ? MyData.Tier : 1;
        }
    }

    public DivisionRankingProfileData this[int index]
    {
        get
        {
            if (items != null && index >= 0 && index < items.Count)
            {
                return items[index];
            }

            return null;
        }
    }

    public void Set(List<DivisionRankingProfileData> rankings)
    {
        // Keeps the caller's list by reference, so the later Sort reorders the caller's list too.
        this.items = rankings;
        this.dirty = true;
    }

    void Invalidate()
    {
        // Cleared first, so the property reads made inside this method do not call it again.
        dirty = false;
        if (items == null || items.Count == 0)
        {
            myData = null;
            // With an empty list the table becomes null, which is why Get and Set use
            // null-conditional access or recreate it.
            table = null;
            return;
        }

        items.Sort(
            delegate (DivisionRankingProfileData o1, DivisionRankingProfileData o2)
            {
                // Compares o2 to o1, which gives descending order. For example, scores 50 and 80
                // end up as 80 first and 50 second.
                return ((DivisionRankingItem)o2).SCORE.CompareTo(((DivisionRankingItem)o1).SCORE);
            }
        );

        // ToDictionary throws if two entries share a MEMBER_IDX, so member indices must be unique
        // within the list.
        table = items.ToDictionary(p => ((DivisionRankingItem)p).MEMBER_IDX);



        table?.TryGetValue(PCDataManager.instance.MEMBER_IDX, out myData);
        var tier = 1;
        // The tier comes from the local player's score only, and the loop below writes this same
        // tier onto every entry.
        if (myData != null)
            tier = TierTable.Instance.GetMyTier((int)((DivisionRankingItem)myData).SCORE);//xmlから選択

        for (var i = 0; i < items.Count; i++)
        {
            // Rank is the 1-based position after sorting, so the highest score gets Tierrank 1.
            items[i].Tierrank = i + 1;
            items[i].Tier = tier;
        }
    }

    public DivisionRankingProfileData Get(long memberIdx)
    {
        DivisionRankingProfileData item = null;
        if (dirty) Invalidate();

        table?.TryGetValue(memberIdx, out item);
        return item;
    }

    public void Set(DivisionRankingProfileData ranking)
    {
        if (ranking == null)
            return;

        // Brings the list up to date before the replacement, so the removal works on current data.
        if (dirty) Invalidate();

        if (items != null)
        {
            // Drops any existing entry for the same member before appending, which keeps one entry
            // per member. The dirty flag set below makes the next read re-sort and re-rank the
            // list.
            items.RemoveAll(p => ((DivisionRankingItem)p).MEMBER_IDX == ((DivisionRankingItem)ranking).MEMBER_IDX);
            items.Add(ranking);
        }

        if (table == null)
            table = new Dictionary<long, DivisionRankingProfileData>();

        table[((DivisionRankingItem)ranking).MEMBER_IDX] = ranking;
        dirty = true;
    }

    public override string ToString()
    {
        string text = string.Empty;

        // Numbers entries by their current order without checking the dirty flag, so the ranks
        // shown match sorted order only after an invalidation.
        var rank = 1;
        foreach (var item in items)
            text += string.Format("MEMBER_IDX : {0}, Name : {1}, Rank : {2} , Score : {3}\n",
                ((DivisionRankingItem)item).MEMBER_IDX, item.USER_NAME, rank++, ((DivisionRankingItem)item).SCORE);

        return text;
    }

    public static DivisionRanking Parse(JsonData data)
    {
        // A null JSON value yields an empty ranking instead of null.
        DivisionRanking result = new DivisionRanking();
        if (data != null)
        {
            List<DivisionRankingProfileData> ranking = data.ParseArray<DivisionRankingProfileData>();
            result.Set(ranking);
        }

        return result;
    }
}
