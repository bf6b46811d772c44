/*
 * Shows a rank as a row of star sprites laid out by the grid: ShowRank destroys the stars it made
 * before, instantiates one prefab copy per star and repositions the grid.
 */
using Evdebex.Common;
using UnityEngine;
using System.Collections.Generic;

public class UIStarRank : UIGrid
{
    [SerializeField]
    private UISprite _rankStarPrefab;

    private List<GameObject> cacheList = new List<GameObject>();

    public void ShowRank(int rankIdx)
    {
        // Skips rebuilding when the requested value equals the current star count.
        if (rankIdx == cacheList.Count)
        {
            return;
        }

        ClearCache();

        rankIdx = rankIdx.Clamp(3, 0);

        for (int i = 0; i < rankIdx; ++i)
        {
            var startRankObj = GameObjectUtils.AttatchObject(transform, _rankStarPrefab.gameObject);
            cacheList.Add(startRankObj);
        }
        Reposition();
    }

    private void ClearCache()
    {
        foreach (var cacheObj in cacheList)
        {
            cacheObj.gameObject.SafeDestroy();
        }
        cacheList.Clear();
    }
}
