using UnityEngine;
using Champion.UI;
using System.Collections.Generic;
using Evdebex.Xml;
using Evdebex.Shop;
using Evdebex.StringTable;
using DG.Tweening;

/// <summary>
/// Panel that lists hireable staff, shows the selected one's details and animates the
/// commission-point bar toward the next unlock.
/// </summary>
public class UIStaffPanel : UIPanelActivity
{
    [SerializeField]
    private UIStaffInfo staffInfo;

    [SerializeField]
    private UIStaffControl staffControl;

    [SerializeField]
    private GameObject commisionObject;

    [SerializeField]
    private UINewMultipleScoringSlider commisionProgressBar;

    [SerializeField]
    private GameObject progressBarThumb;

    [SerializeField]
    private float progressDuration = 0.5f;

    [SerializeField]
    private string strUpSound;

    [SerializeField]
    private UISprite smallIcon;

    [SerializeField]
    private UIRecyclingScrollView scrollView;

    [SerializeField]
    private GameObject tooltipParentObject;

    private List<StaffProductItem> staffItem;

    private StaffProductItem current;

    /// <summary>
    /// The bar is seeded with the current point before UpdateCommission(false) runs, so prev equals
    /// current and no animation plays on entry.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();

        // Reset whether or not staff Admob log has been sent
        StaffService.hasSentAdmobLog = false;

        // Initialize commission
        commisionProgressBar.Init(MonoSingleton<StaffManager>.instance.GetCommisionPoint(), MonoSingleton<Constants>.instance.StaffCommissionPointMaxValue);
        UpdateCommission(false);

        InitializeStaffItemList();

        // The scroll view only asks for rows through OnScrolling, so staffItem must be filled
        // before this call.
        scrollView.Initialization(staffItem.Count, OnScrolling);
        if (staffItem.Count > 0)
        {
            StaffProductItem first = staffItem[0];

            // A StaffProductItem passed in the game context overrides the default first selection.
            if (MonoSingleton<GameManager>.instance.GetContext() is Intent intent)
            {
                if (intent.Contains("StaffProductItem"))
                {
                    first = intent.GetValue<StaffProductItem>("StaffProductItem");
                }
            }

            OnSelectStaff(first);
        }

        // Subscribed last so a refresh cannot fire while the list is still being built; OnExit
        // removes the same handler to avoid a stale callback on a closed panel.
        MonoSingleton<StaffManager>.instance.onStaffInfoRefresh += RefreshStaffInfo;
    }

    public override void OnExit()
    {
        MonoSingleton<StaffManager>.instance.onStaffInfoRefresh -= RefreshStaffInfo;

        base.OnExit();
    }

    /// <summary>
    /// Initialize staff item list
    /// </summary>
    private void InitializeStaffItemList()
    {
        // A copy is sorted so the table's own list order is left untouched.
        staffItem = new List<StaffProductItem>(StaffProductTable.Instance.GetStaffItemList());

        staffItem.Sort((StaffProductItem item1, StaffProductItem item2) =>
        {
            // Rows are ordered by LinkedId ascending, e.g. 3, 7, 12.
            return item1.LinkedId.CompareTo(item2.LinkedId);
        });
    }

    /// <summary>
    /// Set item on scroll
    /// </summary>
    /// <param name="item"></param>
    /// <param name="index"></param>
    private void OnScrolling(UIRecyclingListItem item, int index)
    {
        var listItem = item.GetComponent<StaffListItem>();
        // Recycled rows without a StaffListItem are left unfilled.
        if (listItem == null)
        {
            return;
        }

        listItem.Init(staffItem[index], OnSelectStaff);
    }

    /// <summary>
    /// Show info about selected staff
    /// </summary>
    /// <param name="productItem"></param>
    private void OnSelectStaff(StaffProductItem productItem)
    {
        // If same staff, return
        if (current == productItem)
        {
            return;
        }

        current = productItem;

        staffControl.Init(productItem);
        staffInfo.Init(productItem);

        // Re-set select overlay
        foreach (var item in scrollView.Items)
        {
            var listItem = item.GetComponent<StaffListItem>();
            // A row lacking a StaffListItem is skipped and the rest still get their overlay.
            if (listItem == null)
            {
                continue;
            }

            listItem.SetSelectOverlay(productItem);
        }

        // Set player's staff state to checked
        if (MonoSingleton<StaffManager>.instance.IsPlayerStaffOfTypeUnlocked(productItem.StaffOptionType))
        {
            MonoSingleton<StaffManager>.instance.SetStaffAsChecked(productItem.StaffID);
        }
    }

    /// <summary>
    /// Refresh all infos when unlocked or level-upped
    /// </summary>
    /// <param name="isUnlock">Whether or not staff is unlocked</param>
    private void RefreshStaffInfo(bool isUnlock)
    {
        staffControl.Refresh();
        staffInfo.Refresh();
        
        foreach (var item in scrollView.Items)
        {
            var listItem = item.GetComponent<StaffListItem>();
            // A row lacking a StaffListItem is skipped and the rest are still refreshed.
            if (listItem == null)
            {
                continue;
            }

            listItem.Refresh();
        }
        
        UpdateCommission(isUnlock);
    }

    /// <summary>
    /// Update commission point state
    /// </summary>
    /// <param name="isUnlock">Whether or not staff is unlocked</param>
    private void UpdateCommission(bool isUnlock)
    {
        // Once every staff is unlocked the commission block is hidden and no animation runs.
        bool isAllStaffUnlocked = MonoSingleton<StaffManager>.instance.IsAllStaffUnlocked();
        if (isAllStaffUnlocked)
        {
            commisionObject.SetActive(false);
            return;
        }

        commisionObject.SetActive(true);

        StaffProductItem data = MonoSingleton<StaffManager>.instance.GetNextUnlockStaff();
        if (data != null)
        {
            smallIcon.spriteName = data.SmallIconImg;
        }

        // After an unlock the bar is redrawn from the new point instead of tweening from the old
        // value.
        if (isUnlock)
        {
            ConsumeCommisionPointProgress();
        }
        else
        {
            // The bar's shown value is the previous point; it is cast to int to compare with the
            // stored point.
            int prevPoint = (int)commisionProgressBar.currentValue;
            int currentPoint = MonoSingleton<StaffManager>.instance.GetCommisionPoint();

            if (prevPoint < currentPoint)
            {
                PlayCommisionProgress(currentPoint);
            }
            else if (prevPoint > currentPoint)
            {
                PlayCommisionProgress(MonoSingleton<Constants>.instance.StaffCommissionPointMaxValue, ConsumeCommisionPointProgress);
            }
        }
    }

    /// <summary>
    /// Play commission progress bar
    /// </summary>
    /// <param name="value">Final commission point</param>
    /// <param name="onFinish">Callback after progress bar animation is finished</param>
    private void PlayCommisionProgress(int value, System.Action onFinish = null)
    {
        // A near-instant play ended at once snaps the bar to the target before the timed play
        // below.
        commisionProgressBar.Play(value, 0.01f);
        commisionProgressBar.EndImmediate();
        progressBarThumb.SetActive(false);
        AudioController.Play(strUpSound);

        // The thumb is hidden and the rising sound loops until this tween ends; the callback shows
        // the thumb again and stops the sound before chaining onFinish.
        commisionProgressBar.Play(value, progressDuration, () =>
        {
            progressBarThumb.SetActive(true);
            AudioController.Stop(strUpSound);

            onFinish?.Invoke();
        }, true);
    }

    /// <summary>
    /// Init and show commission point after staff is unlocked
    /// </summary>
    private void ConsumeCommisionPointProgress()
    {
        int point = MonoSingleton<StaffManager>.instance.GetCommisionPoint();

        // Snaps the bar to the remaining point, then replays the same value over progressDuration
        // with no callback.
        commisionProgressBar.Play(point, 0.01f);
        commisionProgressBar.EndImmediate();

        commisionProgressBar.Play(point, progressDuration, null, true);
    }

    /// <summary>
    /// Show tooltip on hover(desktop) or press(android)
    /// </summary>
    public void OnShowTooltip()
    {
        string title = StringTable.Instance.GetItem("Common_Tooltip_CommisionPoint_Title");
        string desc = StringTable.Instance.GetItem("Common_Tooltip_CommisionPoint_Desc");

        UITooltipCommon.Show(tooltipParentObject, title, desc);
    }

    /// <summary>
    /// Hide tooltip on hover(desktop) or press(android)
    /// </summary>
    public void OnHideTooltip()
    {
        UITooltipCommon.Hide();
    }
}
