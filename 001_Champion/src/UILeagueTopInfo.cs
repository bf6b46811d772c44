/*
 * Shows a member's league and knockout win counts from DivisionLeagueManager's LeagueTopInfo
 * table. Set first reactivates the root and both labels, then either handles a missing member or
 * writes both counts, optionally hiding each counter whose value is zero along with its extra
 * objects. It ends by flagging the listed NGUI grids and tables to reposition with inactive
 * children skipped, so the layouts close the gaps left by hidden parts.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UILeagueTopInfo : MonoBehaviour
{
    [SerializeField]
    private UILabelHelper labelLeague;
    [SerializeField]
    private UILabelHelper labelKnockOut;
    [Header("League이 0일 경우 숨김처리할 오브젝트")]
    [SerializeField]
    private List<GameObject> hideThingsLeague;
    [Header("KnockOut이 0일 경우 숨김처리할 오브젝트")]
    [SerializeField]
    private List<GameObject> hideThingsKnockOut;
    [Header("값 설정 후 작동할 그리드/테이블(순차)")]
    [SerializeField]
    private List<UIGrid> gridList;
    [SerializeField]
    private List<UITable> tableList;
    public bool IsHideOnZero = true;

    /// <summary>
    /// DivisionLeague.TotlaWinCnt를 가져옴
    /// </summary>
    public void Set(long memberIdx)
    {
        // Both labels are required; without them nothing happens, not even the reactivation.
        if (!labelLeague || !labelKnockOut) return;
        Initialize();
        // A member missing from the table is treated as zero wins. The whole object is hidden when
        // IsHideOnZero is set; otherwise both labels show 0.
        if (!DivisionLeagueManager.instance.LeagueTopInfo.ContainsKey(memberIdx))
        {
            if (IsHideOnZero)
            {
                gameObject.SetActive(false);
            }
            else
            {
                labelLeague.DoRefresh(0);
                labelKnockOut.DoRefresh(0);
            }
            RepositionTargets();
            return;
        }
        var totalWinCnt = DivisionLeagueManager.instance.LeagueTopInfo[memberIdx];
        labelLeague.DoRefresh(totalWinCnt.div_win_cnt);
        labelKnockOut.DoRefresh(totalWinCnt.knock_win_cnt);
        if (IsHideOnZero)
        {
            // Each counter is judged on its own. League 3 with knockout 0 keeps the league label
            // and its objects shown and hides the knockout ones.
            bool show = totalWinCnt.div_win_cnt != 0;
            if(hideThingsLeague!=null)
                foreach (GameObject t in hideThingsLeague.Where(t => t != null))
                {
                    t.gameObject.SetActive(show);
                }
            labelLeague.gameObject.SetActive(show);
            show = totalWinCnt.knock_win_cnt != 0;
            if (hideThingsKnockOut != null)
                foreach (GameObject t in hideThingsKnockOut.Where(t => t != null))
                {
                    t.gameObject.SetActive(show);
                }
            labelKnockOut.gameObject.SetActive(show);
        }
        
        RepositionTargets();
    }

    void Initialize()
    {
        // Only the root and the two labels are reset here. Objects in the hide lists keep whatever
        // state the last zero check gave them.
        gameObject.SetActive(true);
        labelLeague.gameObject.SetActive(true);
        labelKnockOut.gameObject.SetActive(true);
    }
    void RepositionTargets()
    {
        if (gridList != null)
            foreach (var grid in gridList.Where(t => t != null))
            {
                // hideInactive makes the layout skip the children hidden above, and repositionNow
                // requests a new layout on the next update.
                grid.hideInactive = true;
                grid.repositionNow = true;

            }
        if (tableList != null)
            foreach (var table in tableList.Where(t => t != null))
            {
                table.hideInactive = true;
                table.repositionNow = true;
            }
    }
}
