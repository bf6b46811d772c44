/*
 * Drives the lock and dim overlay on a costume slot, and can show a live remaining-time label for
 * a time-limited item. init hides everything, then checks the costume's achievement unlock and
 * ownership. A locked costume gets the lock only when no inventory copy exists, an unlocked but
 * unowned one gets the dim sprite and mark, and an owned one stays clear. The remaining time runs
 * in a coroutine started and stopped by name, and OnEnable and OnDisable keep its handle in step
 * with the object's active state.
 */
using UnityEngine;
using System.Collections;
using TelteRex;
using Evdebex.GameItem;
using System;


public class UICostumeOverLay : MonoBehaviour
{
    [SerializeField]
    private UISprite markSprite;
    [SerializeField]
    private UISprite blackSprite;
    [SerializeField]
    private UILabelHelper remainTimeLabel;
	
    private CostumeItemData itemData;

    private InventoryItem item;

    Coroutine updateCoroutine;

    public void init(CostumeItemData item) 
    {
        if (item == null) return;

        itemData = item;
        this.blackSprite.cachedGameObject.SetActive(false);
        this.markSprite.cachedGameObject.SetActive(false);
        
        ShowRemainTime(false);

        SettingOverlayIcon();
    }

    void SettingOverlayIcon()
    {
        var isOpened = AchievementManager.instance.IsUnlocked(itemData.achievementID);
        if (isOpened == false)
        {
            ActiveAchiveOverlayIcon();
            return;
        }
       
        var isOwned = GameItemManager.instance.IsOwnCostume(itemData.itemID);
        if (isOwned == false)
        {
            ActiveBuyOverlayIcon();
            return;
        }
    }  

    public void ActiveAchiveOverlayIcon()
    {
        // Also stores the inventory entry that the remaining-time code reads. When an entry
        // exists, both sprites stay hidden even while the achievement is locked.
        item = MaldivesInventory.Find(itemData.itemID) as InventoryItem;

        bool hasInvenItem = item != null;

        blackSprite.cachedGameObject.SetActive(!hasInvenItem);
        markSprite.cachedGameObject.SetActive(!hasInvenItem);

        if (!hasInvenItem)
            markSprite.spriteName = "equipmentback3_lock";
    }

    // 구매불가상태
    void ActiveBuyOverlayIcon()
    {
        // Clears the stored inventory entry, as this path is for costumes that are not owned.
        item = null;
        var isOpened = AchievementManager.instance.IsUnlocked(itemData.achievementID);

        ShowRemainTime(false);
        RefreshCashMark(!isOpened);
        blackSprite.cachedGameObject.SetActive(true);
    }
    
    void RefreshCashMark(bool isDiamond)
    {
        markSprite.cachedGameObject.SetActive(true);
        markSprite.spriteName = isDiamond ? "lock" : "lock";
        markSprite.ResetAspectRatio();
    }
    
    public void SetMarkActive(bool activate)
    {
        if (markSprite != null)
        {
            markSprite.cachedGameObject.SetActive(activate);
        }
    }

    bool CheckTimeLimit()
    {
        // Default costumes count as never time-limited, whatever the inventory says.
        if(GameItemManager.instance.isDefaultCostume(itemData))
        {
            return false;
        }

        return MaldivesInventory.IsTimeLimit(item);
    }

    void ShowRemainTime(bool show)
    {
        if (remainTimeLabel == null) return;

        // A request to show is dropped for costumes without a time limit; a request to hide always
        // proceeds.
        if (show == true && CheckTimeLimit() == false)
        {
            return;
        }

        remainTimeLabel.gameObject.SetActive(show); 
        
        if (show == true)
        {
            if (updateCoroutine == null)
            {
                // Started by method name so that StopCoroutine with the same string can end it;
                // renaming UpdateRemainTime breaks both calls.
                updateCoroutine = this.StartCoroutine("UpdateRemainTime");
            }
        }
        else
        {
            if (updateCoroutine != null)
            {
                this.StopCoroutine("UpdateRemainTime");
                updateCoroutine = null;
            }
        }
    }

    void UpdateRemainTimeText()
    {
        var remainTime = MaldivesInventory.GetRemainTime(item);
        UpdateRemainTimeText(remainTime);
    }

    void UpdateRemainTimeText(TimeSpan remainTime)
    {
        // 남은 시간각 표시
        string remainTimeText = Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetRemainTimeString(remainTime);
        remainTimeLabel.DoRefresh(remainTimeText);
    }
    
    IEnumerator UpdateRemainTime()
    {
        while (true)
        {
            var remain = MaldivesInventory.GetRemainTime(item);
            UpdateRemainTimeText(remain);

            // The loop ends only when the remaining time is exactly zero.
            if (remain == TimeSpan.Zero)
            {
                updateCoroutine = null;
                break;
            }

            // 갱신 시간 결정
            float updateTime = (remain.TotalSeconds > 120f) ? 60f : 1f;
            yield return YieldInstructionCache.WaitForSeconds(updateTime);
        }
    }

    void OnEnable()
    {
        if (item == null || remainTimeLabel == null)
            return;

        // Restarts the countdown after reactivation, since deactivating the object ends its
        // coroutines.
        if (remainTimeLabel.gameObject.activeSelf)
            this.StartCoroutine("UpdateRemainTime");
    }

    void OnDisable()
    {
        updateCoroutine = null;
    }
}
