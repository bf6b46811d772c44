/*
 * Shows the outcome of a training run and offers repair, training again, or going back.
 * HandleContext stores the intent data and builds the list of goods whose durability is zero, one
 * entry per goods_id, together with their table data in the same order. If any goods need repair,
 * a coroutine recomputes the repair price every second and marks goods whose repair time has
 * passed. OnEnter calls RefreshUI, which reads slots and tasks, so HandleContext must already have
 * filled them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Champion.SceneManagement;
using Evdebex.Gym;
using Evdebex.Xml;
using Champion;
using Assets.Scripts.Maldives_PH2;
using Champion.Advertisement;
using Evdebex.Common;
using Champion.UI;
using System;
using DG.Tweening;
using TelteRex.Util;

/// <summary>
/// Class UIHealthClubResult2Panel.
/// </summary>
public class UIHealthClubResult2Panel : UIPanelActivity
{
    /// <summary>
    /// The button_ repair all
    /// </summary>
    [SerializeField]
    private GameObject btn_RepairAll;

    /// <summary>
    /// The button_ repair all_ ad
    /// </summary>
    [SerializeField]
    private GameObject btn_RepairAll_Ad;

    /// <summary>
    /// Container for the action buttons; RefreshUI and OnExit hide it, and ShowBtns shows it again
    /// after a delay.
    /// </summary>
    [SerializeField]
    GameObject btns;

    /// <summary>
    /// Shows the price total that UpdateRepairTime computes on each tick.
    /// </summary>
    [SerializeField]
    UILabelHelper label_RepairCost;

    [SerializeField]
    UILabelHelper label_TraningCost;

    /// <summary>
    /// The items
    /// </summary>
    [SerializeField]
    List<UIHealthClubResultItem> items;

    [SerializeField]
    UICustomButton btn_Refair;

    [SerializeField]
    UICustomButton btn_TrainingAgain;

    /// <summary>
    /// Shown only while the tutorial runs; the repair and train-again buttons are hidden during the
    /// tutorial instead.
    /// </summary>
    [SerializeField]
    GameObject tutorialTapAni;

    /// <summary>
    /// Only this animation's delay and duration are read, to time when the buttons appear.
    /// </summary>
    [SerializeField]
    DOTweenAnimation sampleTargetAnim;

    /// <summary>
    /// The goods
    /// </summary>
    List<SportingGoods> goods;
    /// <summary>
    /// The goods need fix
    /// </summary>
    List<SportingGoods> goodsNeedFix;
    /// <summary>
    /// The slots
    /// </summary>
    List<int> slots;
    /// <summary>
    /// The stats
    /// </summary>
    List<int> stats;
    /// <summary>
    /// The tasks
    /// </summary>
    List<UIHealthClubResult1Panel.TraningTask> tasks;
    /// <summary>
    /// The character identifier
    /// </summary>
    int charId;
    /// <summary>
    /// The use gym point
    /// </summary>
    int useGymPoint = 0;

    /// <summary>
    /// Last total from UpdateRepairTime, charged by RepairAll; it stays 0 until the coroutine's
    /// first pass.
    /// </summary>
    long cachedPrice = 0;

    /// <summary>
    /// Taken from the ACTION intent entry, passed on to TryTraining and invoked by Back.
    /// </summary>
    System.Action success;

    /// <summary>
    /// Runs parallel to goodsNeedFix; UpdateRepairTime walks both with one counter, so their order
    /// and length must match.
    /// </summary>
    List<TrainingGoodsData> goodsData;

    /// <summary>
    /// Called when [enter].
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        RefreshUI();
        // Removed again in OnExit, so repeated enters do not stack handlers.
        MonoSingleton<GameManager>.instance.onSceneChangeEnd += Instance_onSceneChangeEnd;

        tutorialTapAni.SetActive(MonoSingleton<HealthClubManager>.instance.isTutorial);
        btn_Refair.gameObject.SetActive(!MonoSingleton<HealthClubManager>.instance.isTutorial);
        btn_TrainingAgain.gameObject.SetActive(!MonoSingleton<HealthClubManager>.instance.isTutorial);
    }

    /// <summary>
    /// Handles the <see cref="SceneChangeManager"/> event.
    /// </summary>
    /// <param name="scene">The scene.</param>
    void Instance_onSceneChangeEnd(GameSceneData scene)
    {
        HealthClubNodeController.instance.InitPlayer(charId, "PC_SportsGoods_TrainingEnd");
        // The ad button's state comes from IsAdReady alone, not from the paid button's state.
        btn_RepairAll.SetActive(goodsNeedFix.Count > 0);
        btn_RepairAll_Ad.SetActive(IsAdReady());
    }

    /// <summary>
    /// Determines whether [is ad ready].
    /// </summary>
    /// <returns><c>true</c> if [is ad ready]; otherwise, <c>false</c>.</returns>
    private bool IsAdReady()
    {
        MonoSingleton<AdManager>.instance.curAdName = "GymGoodsRepair";
        if (HealthClubService.adGymGoodsRepair == null || !MonoSingleton<AdManager>.instance.IsReady(HealthClubService.adGymGoodsRepair.ID))
        {
            return false;
        }

        // With no ad condition set, the ad button shows even when nothing needs repair; otherwise
        // it needs at least one broken item.
        if (!HealthClubService.adConditionadGymGoodsRepair.HasValue)
        {
            return true;
        }

        return goodsNeedFix.Count > 0;
    }

    /// <summary>
    /// Handles the context.
    /// </summary>
    /// <param name="it">It.</param>
    public override void HandleContext(Intent it)
    {
        // Every key is optional; a field whose key is missing keeps its earlier value.
        if (it.Contains("AFTER_GOODS"))
        {
            goods = (List<SportingGoods>)it["AFTER_GOODS"];

            goodsNeedFix = new List<SportingGoods>();
            // Only durability exactly 0 counts, and duplicates are dropped: two entries for
            // goods_id 5 give one entry.
            foreach (var item in goods.Where(t => t.durability == 0))
            {
                if (!goodsNeedFix.Any(t => t.goods_id == item.goods_id))
                {
                    goodsNeedFix.Add(item);
                }
            }

            goodsData = goodsNeedFix.Select(t => BaseTable<int, TrainingCharcterData, GymContainer, GymTable>.Instance.GetTrainingGoodsData(t.goods_id, t.goods_level)).ToList();
        }

        if (it.Contains("GOODS_SLOTS"))
        {
            slots = (List<int>)it["GOODS_SLOTS"];
        }

        if (it.Contains("GOODS_STATS"))
        {
            stats = (List<int>)it["GOODS_STATS"];
        }

        if (it.Contains("CHAR_ID"))
        {
            charId = (int)it["CHAR_ID"];
        }

        if (it.Contains("ACTION"))
        {
            success = (Action)it["ACTION"];
        }

        if (it.Contains("TASKS"))
        {
            tasks = (List<UIHealthClubResult1Panel.TraningTask>)it["TASKS"];
        }

        // If AFTER_GOODS was never supplied, the list is null and the paid repair button stays
        // hidden.
        if (goodsNeedFix != null)
        {
            var ff = goodsNeedFix.Count > 0;
            btn_RepairAll.SetActive(ff);
            if (ff)
            {
                StartCoroutine(UpdateRepairTime());
            }
        }
        else
        {
            btn_RepairAll.SetActive(false);
        }
    }

    /// <summary>
    /// Repairs all.
    /// </summary>
    public void RepairAll()
    {
        // The repair request runs inside the hard-currency check for cachedPrice. On completion it
        // hides both repair buttons, marks the items repaired, resets durability and stops the
        // price coroutine.
        ResourceShortage.CheckHardCurrency(cachedPrice, () =>
        {
            MonoSingleton<HealthClubManager>.instance.OnRequestRepair(
                goodsNeedFix.Select(t => t.goods_id).ToList(),
                () =>
                {
                    btn_RepairAll.SetActive(false);
                    btn_RepairAll_Ad.SetActive(false);
                    items.ForEach(item => item.SetRepaired());
                    goodsNeedFix.ForEach(item => MonoSingleton<HealthClubManager>.instance.ResetDurability(item.goods_id));
                    StopAllCoroutines();
                }, false);
        });
    }

    /// <summary>
    /// Trainings the again.
    /// </summary>
    public void TrainingAgain()
    {
        // useGymPoint was set by RefreshUI from the slot count.
        MonoSingleton<HealthClubManager>.instance.TryTraining(useGymPoint, slots, stats, charId, success);
    }

    /// <summary>
    /// Called when [exit].
    /// </summary>
    public override void OnExit()
    {
        base.OnExit();
        items.ForEach(item => item.SetEmpty());

        MonoSingleton<GameManager>.instance.onSceneChangeEnd -= Instance_onSceneChangeEnd;
        StopAllCoroutines();

        btns.gameObject.SetActive(false);
    }

    /// <summary>
    /// Backs this instance.
    /// </summary>
    public void Back()
    {
        // Backing out of the tutorial clears isTutorial and sets isTutorialEnd before leaving.
        if (MonoSingleton<HealthClubManager>.instance.isTutorial)
        {
            MonoSingleton<HealthClubManager>.instance.isTutorial = false;
            MonoSingleton<HealthClubManager>.instance.isTutorialEnd = true;
        }

        MonoSingleton<GameManager>.instance.OnBackButton();
        // The stored callback runs after OnBackButton has been called.
        if (success != null)
        {
            success();
        }
    }

    /// <summary>
    /// Refreshes the UI.
    /// </summary>
    void RefreshUI()
    {
        useGymPoint = BaseTable<int, TrainingCharcterData, GymContainer, GymTable>.Instance.GetRequiredGymPointForTraining(slots.ToList().Count);
        label_TraningCost.DoRefresh(useGymPoint);

        btns.gameObject.SetActive(false);

        // Items beyond the task count are cleared: with 3 tasks and 5 items, items 3 and 4 are
        // emptied.
        for (int i = tasks.Count; i <= items.Count - 1; i++)
        {
            items[i].SetEmpty();
        }

        byte index = 0;
        bool anyRecentBroken = false;

        if (tasks != null)
        {
            for (; index < tasks.Count; index++)
            {
                // Tasks fill items in order; any item that reports a recent break makes the
                // buttons wait longer.
                items[index].SetUI(tasks[index], charId);

                if (items[index].isRecentBroken) anyRecentBroken = true;
            }
        }

        float delay = 0f;
        // Example: delay 0.5 and duration 0.3 give 0.5 + 0.6 = 1.1 seconds when something broke,
        // else 0.5.
        if (anyRecentBroken)
        {
            delay = sampleTargetAnim.delay + (sampleTargetAnim.duration * 2f);
        }
        else
        {
            delay = sampleTargetAnim.delay;
        }

        Invoke("ShowBtns", delay);
    }

    void ShowBtns()
    {
        btns.gameObject.SetActive(true);
    }

    /// <summary>
    /// Called when [ad reward].
    /// </summary>
    public void OnAdReward()
    {
        // Follows the same completion steps as RepairAll, without the currency check and with true
        // as the last argument.
        MonoSingleton<HealthClubManager>.instance.OnRequestRepair(
            goodsNeedFix.Select(t => t.goods_id).ToList(),
            () =>
            {
                btn_RepairAll.SetActive(false);
                btn_RepairAll_Ad.SetActive(false);
                items.ForEach(item => item.SetRepaired());
                goodsNeedFix.ForEach(item => MonoSingleton<HealthClubManager>.instance.ResetDurability(item.goods_id));
                StopAllCoroutines();
            }, true);
    }

    /// <summary>
    /// Runs until StopAllCoroutines is called; each pass recomputes the total repair price.
    /// </summary>
    IEnumerator UpdateRepairTime()
    {
        while (true)
        {
            if (label_RepairCost != null)
            {
                long total = 0;
                int ii = 0;
                var fff = false;
                foreach (var item in goodsNeedFix)
                {
                    // ii advances with the foreach, pairing each broken item with its table data.
                    var goodsItem = goodsData[ii++];

                    // Repair ends RepairTime seconds after repair_time. Example: repair started
                    // 240 seconds ago with RepairTime 600 gives rest 360, and
                    // GetImmediatlyPrice(360) is added to the total.
                    var end = item.repair_time
                        .AddSeconds(goodsItem.RepairTime);
                    var rest = (end - CommonUtil.UTCNow).TotalSeconds;
                    // Finished repairs reset durability and add nothing to the price.
                    if (end <= (CommonUtil.UTCNow))
                    {
                        MonoSingleton<HealthClubManager>.instance.ResetDurability(item.goods_id);
                    }
                    else
                    {
                        total += CommonLogicFunc.GetImmediatlyPrice(rest);
                        fff = true;
                    }

                    // At exactly zero seconds left, durability is reset but the items are only
                    // marked repaired once rest turns negative.
                    if (rest < 0)
                    {
                        foreach (var uihealthItem in items.Where(t => t.goodsId == item.goods_id))
                        {
                            uihealthItem.SetRepaired();
                        }
                    }
                }

                cachedPrice = total;
                // When every repair has finished, fff stays false, so the button hides and the
                // price is 0.
                btn_RepairAll.SetActive(fff);
                label_RepairCost.DoRefresh(total);
            }

            yield return YieldInstructionCache.WaitForSeconds(1f);
        }
    }
}
