/*
 * Fills one row of a training result list from a task record: stat and category names, level and
 * experience labels, a goods icon, and which status, gauge and repair objects are visible. SetUI
 * first calls ResetUI so those objects start hidden. It then turns on only the ones that the
 * task's error code, level-up flag, durability and bonus point call for. OnDisable resets the row
 * again, and SetRepaired later hides the repair markers. Callers can read goodsId and
 * isRecentBroken once SetUI has run.
 */
using System.Collections.Generic;
using Champion.UI;
using Evdebex.Gym;
using Evdebex.StringTable;
using Evdebex.Xml;
using UnityEngine;

public class UIHealthClubResultItem : MonoBehaviour
{
    [SerializeField] private UISlider slider_pre       = null;
    [SerializeField] private UISlider slider_result    = null;

    [SerializeField] private GameObject slider_max     = null;
    [SerializeField] private GameObject obj_empty      = null;
    [SerializeField] private GameObject obj_info       = null;

    [SerializeField] private GameObject obj_changeEXP  = null;
    [SerializeField] private GameObject obj_maxEXP     = null;
    [SerializeField] private GameObject obj_gradeupEXP = null;

    [SerializeField] private GameObject obj_success    = null;
    [SerializeField] private GameObject obj_grtsuccess = null;
    [SerializeField] private GameObject obj_nochange   = null;

    [SerializeField] private GameObject obj_repair     = null;
    [SerializeField] private GameObject obj_lvuparrow  = null;

    [SerializeField] private GameObject obj_neoRepair  = null;

    [SerializeField] private UILabelHelper label_statname  = null;
    [SerializeField] private UILabelHelper label_category  = null;
    [SerializeField] private UILabelHelper label_maxLv     = null;
    [SerializeField] private UILabelHelper label_curLv     = null;
    [SerializeField] private UILabelHelper label_resultLv  = null;
    [SerializeField] private UILabelHelper label_preExp    = null;
    [SerializeField] private UILabelHelper label_addExp    = null;
    [SerializeField] private UILabelHelper label_maxExp    = null;
    [SerializeField] private UILabelHelper label_grtPoint  = null;
    [SerializeField] private UILabelHelper label_stat      = null;

    [SerializeField] private UITable  grid                 = null;

    [SerializeField] private UITexture goodsIcon           = null;

    public int goodsId { get; private set; }

    /// <summary>
    /// Set to false only when the goods already had zero durability before the task, and set to
    /// true in every other case SetUI reaches. ResetUI and SetEmpty leave it unchanged.
    /// </summary>
    public bool isRecentBroken { get; private set; }

    /// <summary>
    /// Shows the placeholder without calling ResetUI, so goodsId, isRecentBroken and the status
    /// objects keep their previous values.
    /// </summary>
    public void SetEmpty()
    {
        this.obj_empty.SetActive(true);
        this.obj_info.SetActive(false);
    }

    public void SetUI(UIHealthClubResult1Panel.TraningTask task, int charId)
    {
        // The row may be reused, and the code below only ever activates objects, so earlier states
        // must be cleared first.
        ResetUI();
        this.goodsIcon.SetTexture(BaseTable<int, TrainingCharcterData, GymContainer, GymTable>.Instance.GetTrainingGoodsData(task.afterGoods.goods_id, task.afterGoods.goods_level).ImageSmall);
        this.label_statname.DoRefresh(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem($"Common_StatTypeInfo_{task.statType}"));
        this.label_category.DoRefresh(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem($"Common_StatCategoryInfo_{task.statType}"));
        this.label_maxLv.DoRefresh(task.characterMaxLv);
        this.label_curLv.DoRefresh(task.data.curLv);
        this.label_resultLv.DoRefresh(task.resultLv);
        this.label_preExp.DoRefresh(task.data.curValue);
        this.label_addExp.DoRefresh(task.data.addValue);
        // The maximum shown is the requirement at the result level, not the current level.
        this.label_maxExp.DoRefresh(MonoSingleton<HealthClubManager>.instance.GetRequiredEXP(task.resultLv));
        this.obj_lvuparrow.SetActive(task.isLvUp);
        this.obj_empty.SetActive(false);
        this.obj_info.SetActive(true);
        this.goodsId = task.afterGoods.goods_id;

        // The before-state is checked first, so goods that were already broken show obj_repair
        // even if the after-state is also zero.
        if (task.beforeGoods.durability == 0)
        {
            this.obj_repair.SetActive(true);
            this.isRecentBroken = false;
        }
        else if (task.afterGoods.durability == 0)
        {
            this.obj_neoRepair.SetActive(true);
            this.isRecentBroken = true;
        }
        else
        {
            this.isRecentBroken = true;
        }

        // Only these three codes set up a gauge. Any other error code leaves both sliders and the
        // max objects hidden.
        switch (task.lvupError)
        {
            case GymError.MaxLevelOnCharacter:
                SetGageOnMaxLvToCharLv();
                break;
            case GymError.MaxLevelOnGoods:
                SetGageOnMaxLvToGoodsLv();
                break;
            case GymError.Success:
                this.obj_changeEXP.SetActive(true);
                if (task.isLvUp)
                {
                    // A level-up can land exactly on a cap, so the new level is checked again
                    // against the character and goods limits.
                    GymError result = BaseTable<int, TrainingCharcterData, GymContainer, GymTable>.Instance.IsStatMaxLevel(charId, task.statType, task.resultLv, task.afterGoods.goods_level);
                    if (result != GymError.Success)
                    {
                        switch (result)
                        {
                            case GymError.MaxLevelOnCharacter:
                                SetGageOnMaxLvToCharLv();
                                break;
                            case GymError.MaxLevelOnGoods:
                                SetGageOnMaxLvToGoodsLv();
                                break;
                        }

                        // When a cap is reached, the experience-change marker is hidden again,
                        // even for an error code neither case handles.
                        this.obj_changeEXP.SetActive(false);
                    }
                    else
                    {
                        slider_result.gameObject.SetActive(true);
                        // Only the result bar is shown, because the previous fill belonged to the
                        // old level. With resultExp 30 and a required 120, the bar sits at 0.25.
                        slider_result.value = ((float)task.resultExp / MonoSingleton<HealthClubManager>.instance.GetRequiredEXP(task.resultLv));
                    }
                }
                else
                {
                    this.slider_pre.gameObject.SetActive(true);
                    this.slider_result.gameObject.SetActive(true);
                    // Both bars share the denominator endValues[0]. With curValue 40, resultExp 70
                    // and endValues[0] 100, the bars sit at 0.4 and 0.7.
                    this.slider_pre.value = ((float)task.data.curValue / task.data.endValues[0]);
                    this.slider_result.value = ((float)task.resultExp / task.data.endValues[0]);
                }
                break;
        }

        // The template is chosen before DoRefresh so the stat value is formatted with the matching
        // level-up or no-level-up text.
        this.label_stat.StringId = (task.isLvUp ? "Scene_SportsGoodsTrainingDirect_End_ResultLvUpValue" : "Scene_SportsGoodsTrainingDirect_End_ResultNoLvUpValue");
        this.label_stat.DoRefresh(task.resultStatValue);
        // "No change" wins over success when there is an error, or when experience did not move
        // and no level-up happened. Otherwise a grtpoint other than 1, such as 1.5, shows the
        // great-success marker with that value.
        if (task.lvupError != GymError.Success || (task.data.curValue == task.resultExp && !task.isLvUp))
        {
            this.obj_nochange.SetActive(true);
        }
        else if (task.grtpoint != 1f)
        {
            this.obj_grtsuccess.SetActive(true);
            this.label_grtPoint.DoRefresh(task.grtpoint);
        }
        else
        {
            this.obj_success.SetActive(true);
        }

        // Repositioning after all the toggles lets the table lay out only the children that ended
        // up active.
        grid.Reposition();
    }

    /// <summary>
    /// At the character cap, the full-gauge object and the max-experience marker are shown.
    /// </summary>
    private void SetGageOnMaxLvToCharLv()
    {
        this.slider_max.SetActive(true);
        this.obj_maxEXP.SetActive(true);
    }

    /// <summary>
    /// At the goods cap, the pre-training bar is forced full alongside the grade-up marker.
    /// </summary>
    private void SetGageOnMaxLvToGoodsLv()
    {
        this.obj_gradeupEXP.SetActive(true);
        this.slider_pre.gameObject.SetActive(true);
        this.slider_pre.value = 1f;
    }

    /// <summary>
    /// Clearing on disable keeps a re-enabled row from briefly showing the last task's markers.
    /// </summary>
    private void OnDisable()
    {
        this.ResetUI();
    }

    public void ResetUI()
    {
        this.obj_success.SetActive(false);
        this.obj_grtsuccess.SetActive(false);
        this.obj_nochange.SetActive(false);
        this.obj_changeEXP.SetActive(false);
        this.obj_gradeupEXP.SetActive(false);
        this.slider_max.SetActive(false);
        this.obj_maxEXP.SetActive(false);
        this.slider_pre.gameObject.SetActive(false);
        this.slider_result.gameObject.SetActive(false);
        this.obj_neoRepair.SetActive(false);
        this.obj_repair.SetActive(false);
    }

    /// <summary>
    /// Hides only the repair markers and leaves isRecentBroken and the rest of the row as they are.
    /// </summary>
    public void SetRepaired()
    {
        this.obj_repair.SetActive(false);
        this.obj_neoRepair.SetActive(false);
    }
}
