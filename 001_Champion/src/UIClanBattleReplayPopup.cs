/*
 * Shows a scrollable list of clan war battle records passed in through the Intent, with an
 * empty-state object when the list is null or empty. OnCreate reads the list and an optional
 * starting index, then OnCreateBattleList binds each recycled row to its battle and scrolls to
 * that index. Backup puts the list back into the Intent.
 */
using System.Collections.Generic;
using Evdebex.Clan;

public class UIClanBattleReplayPopup : UIPopupActivity
{
    
    #region Editor Properties

    [UnityEngine.SerializeField] private UIRecyclingScrollView scrollView;
    [UnityEngine.SerializeField] private UnityEngine.GameObject nonReplayRecordObj;

    #endregion
    
    #region Private Properties
    
    private List<ClanWarBattleInfo> battleList = null;
    
    // 현재 선택한 인덱스
    private int selectIndex = 0;

    #endregion
    
    #region Super Methods

    public override void OnCreate(Intent it)
    {
        // Without a BATTLE_LIST entry nothing is built, and the empty-state object keeps the state
        // it was authored with.
        if (!it.Contains("BATTLE_LIST"))
        {
            return;
        }

        if (it.Contains("SELECT_INDEX"))
        {
            selectIndex = (int)it["SELECT_INDEX"];
        }
        
        battleList = (List<ClanWarBattleInfo>)it["BATTLE_LIST"];
        nonReplayRecordObj.SetActive(this.battleList == null || !(this.battleList.Count > 0));
        
        OnCreateBattleList();
    }

    private void OnCreateBattleList()
    {
        if (this.battleList == null)
        {
            return;
        }
        
        // Rows are recycled, so this callback rebinds a row to battleList[index] each time it is
        // reused; a row without a UIClanBattleReplayListItem is left untouched.
        this.scrollView.Initialization(this.battleList.Count, (UIRecyclingListItem item, int index) =>
        {
            var component = item.GetComponent<UIClanBattleReplayListItem>();
            if (component != null)
            {
                component.Initialization(index, this.battleList[index], this);
            }
        });
        
        this.scrollView.AutoScroll(this.selectIndex, float.MaxValue, () =>
        {
            this.scrollView.RestrictWithinBounds(true);
        });

    }
    
    public override void OnClose() {}

    public override Intent Backup()
    {
        var param = base.Backup();
        param["BATTLE_LIST"] = this.battleList;
        return param;
    }

    #endregion


}
