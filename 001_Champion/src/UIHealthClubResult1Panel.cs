using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Evdebex.Xml;
using Evdebex.Gym;
using System.Linq;
using DG.Tweening;
using Champion.SceneManagement;
using Champion.UI;
using Evdebex.Common;
using Evdebex.Stat;
using System.Xml.Serialization;
using Evdebex.StringTable;

/// <summary>
/// Class UIHealthClubResult1Panel.
/// </summary>
public class UIHealthClubResult1Panel : UIPanelActivity
{
    /// <summary>
    /// The seq duration
    /// </summary>
    public float seqDuration = 1f;
    /// <summary>
    /// The obj_skip
    /// </summary>
    [SerializeField]
    private GameObject obj_skip;

    /// <summary>
    /// The obj_grade up
    /// </summary>
    [SerializeField]
    private GameObject obj_gradeUP;
    /// <summary>
    /// The obj_max exp
    /// </summary>
    [SerializeField]
    private GameObject obj_maxEXP;
    /// <summary>
    /// The obj_change exp
    /// </summary>
    [SerializeField]
    private GameObject obj_changeEXP;
    /// <summary>
    /// The obj_info
    /// </summary>
    [SerializeField]
    private GameObject obj_info;
    /// <summary>
    /// The obj_lv arrow
    /// </summary>
    [SerializeField]
    private GameObject obj_lvArrow;

    /// <summary>
    /// The labelobj_success
    /// </summary>
    [SerializeField]
    private DOTweenAnimation labelobj_success;
    /// <summary>
    /// The labelobj_grtsuccess
    /// </summary>
    [SerializeField]
    private DOTweenAnimation labelobj_grtsuccess;
    /// <summary>
    /// The labelobj_nochange
    /// </summary>
    [SerializeField]
    private DOTweenAnimation labelobj_nochange;
    /// <summary>
    /// The label_gtrpoint
    /// </summary>
    [SerializeField]
    private UILabelHelper label_gtrpoint;
    /// <summary>
    /// The label_lv
    /// </summary>
    [SerializeField]
    private UILabelHelper label_lv;
    /// <summary>
    /// The label_nextlv
    /// </summary>
    [SerializeField]
    private UILabelHelper label_nextlv;
    /// <summary>
    /// The label_stat
    /// </summary>
    [SerializeField]
    private UILabelHelper label_stat;
    /// <summary>
    /// The sprite_need repair
    /// </summary>
    [SerializeField]
    private UISprite sprite_needRepair;
    /// <summary>
    /// The label_name
    /// </summary>
    [SerializeField]
    private UILabelHelper label_name;
    /// <summary>
    /// The label_type
    /// </summary>
    [SerializeField]
    private UILabelHelper label_type;
    /// <summary>
    /// The slider_normal
    /// </summary>
    [SerializeField]
    private UISprite slider_normal;
    /// <summary>
    /// The slider_full
    /// </summary>
    [SerializeField]
    private UISprite slider_full;
    /// <summary>
    /// The slider_full_needgradeup
    /// </summary>
    [SerializeField]
    private UISprite slider_full_needgradeup;

    /// <summary>
    /// The grid
    /// </summary>
    [SerializeField]
    private UITable grid;
    /// <summary>
    /// The slider
    /// </summary>
    [SerializeField]
    private UIAdvancedScoringSlider slider;

    [SerializeField]
    [Tooltip("벨류 라벨은 액티브 변동이 없어 수동 Rewind가 필요합니다.")]
    DOTweenAnimation valueAnim;
    /// <summary>
    /// The arrow anim
    /// </summary>
    [SerializeField]
    private DOTweenAnimation arrowAnim;
    /// <summary>
    /// The result lv anim
    /// </summary>
    [SerializeField]
    private DOTweenAnimation resultLvAnim;
    /// <summary>
    /// The stat label anim
    /// </summary>
    [SerializeField]
    private DOTweenAnimation statLabelAnim;

    /// <summary>
    /// The total tasks
    /// </summary>
    List<TraningTask> totalTasks;
    /// <summary>
    /// The traning queue
    /// </summary>
    Queue<TraningTask> traningQueue;

    /// <summary>
    /// The before goods
    /// </summary>
    List<SportingGoods> beforeGoods;
    /// <summary>
    /// The after goods
    /// </summary>
    List<SportingGoods> afterGoods;
    /// <summary>
    /// The goods slots
    /// </summary>
    List<int> goodsSlots;
    /// <summary>
    /// The goods stats
    /// </summary>
    List<int> goodsStats;
    /// <summary>
    /// The exp list
    /// </summary>
    List<int> expList;
    /// <summary>
    /// The durability list
    /// </summary>
    List<int> durabilityList;
    /// <summary>
    /// The before stats
    /// </summary>
    StatData beforeStats;
    /// <summary>
    /// The after stats
    /// </summary>
    StatData afterStats;
    /// <summary>
    /// The grt success
    /// </summary>
    List<float> grtSuccess;
    /// <summary>
    /// The character identifier
    /// </summary>
    int charId;

    /// <summary>
    /// The is playing
    /// </summary>
    bool isPlaying = false;
    /// <summary>
    /// The current task
    /// </summary>
    TraningTask curTask;
    /// <summary>
    /// The saved intent
    /// </summary>
    Intent savedIntent;

    /// <summary>
    /// Awakes this instance.
    /// </summary>
    void Awake()
    {
        ResetSeq();
    }

    /// <summary>
    /// Called when [enter].
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        ResetSeq();
        slider.isChangeCurLv = false;
        MonoSingleton<GameManager>.instance.onSceneChangeEnd += Instance_onSceneChangeEnd;
    }

    /// <summary>
    /// Handles the <see cref="SceneChangeManager"/> event.
    /// </summary>
    /// <param name="scene">The scene.</param>
    void Instance_onSceneChangeEnd(GameSceneData scene)
    {
        SetUI();
        ResetSeq();
        HealthClubResultNodeController.instance.InitPlayer(charId);
        MakeQueue();
        obj_skip.SetActive(!MonoSingleton<HealthClubManager>.instance.isTutorial);
        Invoke("PlaySeq", 0.1f);
    }

    /// <summary>
    /// Handles the context.
    /// </summary>
    /// <param name="it">It.</param>
    public override void HandleContext(Intent it)
    {
        beforeGoods = (List<SportingGoods>)it["BEFORE_GOODS"];
        afterGoods = (List<SportingGoods>)it["AFTER_GOODS"];
        beforeStats = (StatData)it["BEFORE_STATS"];
        afterStats = (StatData)it["AFTER_STATS"];
        grtSuccess = (List<float>)it["GREAT_SUCCESS"];
        goodsSlots = (List<int>)it["GOODS_SLOTS"];
        goodsStats = (List<int>)it["GOODS_STATS"];
        expList = (List<int>)it["EXP_LIST"];
        durabilityList = (List<int>)it["DURABILITY"];
        charId = (int)it["CHAR_ID"];
		savedIntent = it;
    }

    /// <summary>
    /// Makes the queue.
    /// </summary>
    public void MakeQueue()
    {
        if (traningQueue == null)
        {
            traningQueue = new Queue<TraningTask>();
        }
        if (totalTasks == null)
        {
            totalTasks = new List<TraningTask>();
        }
        traningQueue.Clear();
        totalTasks.Clear();

        var trainingTable = BaseTable<int, TrainingCharcterData, GymContainer, GymTable>.Instance;

        var charStats = new Dictionary<StatType, int>();
        var expStats = new Dictionary<StatType, int>();

        var goodsDurability = new Dictionary<int, int>();

        // Each index i ties goodsSlots[i], goodsStats[i], expList[i] and grtSuccess[i] together,
        // so these lists must be parallel and at least goodsSlots.Count long.
        for (int i = 0; i < goodsSlots.Count; i++) // !!! required data 채우기== slotid 수만큼 돌면서
        {
            int tempID = goodsSlots[i];
            // A slot whose goods id is not in beforeGoods yields no task, so totalTasks can be
            // shorter than goodsSlots.
            if (!beforeGoods.Any(t => t.goods_id == tempID)) continue; // 재료 id에 해당하는 장착된 장비가 없다면 스킵

            var goods = beforeGoods.First(t => t.goods_id == tempID);
            // First throws if afterGoods lacks an id that beforeGoods has, so both lists must hold
            // the same goods ids.
            var goodsAfter = afterGoods.First(t => t.goods_id == tempID);

            var goodsData = trainingTable.GetTrainingGoodsData(goodsAfter.goods_id, goodsAfter.goods_level); // 조건에 맞는 장비 데이터를 먹인다
            var statIndex = goodsData.GoodsStats[goodsStats[i]]; // 장비 데이터에서 들어온 stat 타입으로 인덱스를 찾아온다
            var characterMaxLevel = BaseTable<int, TrainingCharcterData, GymContainer, GymTable>.Instance.GetTrainingCharcter(charId, statIndex);
            // 캐릭터에 training 데이터를 얻은 종류로 max 를 찾아낸다

            var goodsKey = goods.goods_id;

            var required = new List<float>();

            // Several slots may train the same stat. The running exp and level from an earlier
            // slot carry into the next, so gains add up instead of each restarting from
            // beforeStats.
            var curExp = expStats.ContainsKey(statIndex) ? expStats[statIndex] : beforeStats[statIndex].STAT_EXP;
            var curLv = charStats.ContainsKey(statIndex) ? charStats[statIndex] : beforeStats[statIndex].STAT_LEVEL;

            var maxLevel = goodsData.GoodsStatsCapacity[goodsStats[i]];
            // TrainingStatsLevelExp is indexed by level and gives the exp needed to leave that
            // level. It must have an entry for every level the loop can reach.
            var currentMaxExp = trainingTable.TrainingStatsLevelExp[curLv]; // 현재 레벨에서 필요한 경험치
            required.Add(currentMaxExp);

            var gradeUp = false;
            var lvUpError = false;

            // Leftover exp after the gain. This is what is spent in the level-up loop below.
            var target = curExp + expList[i];

            var resultLvTemp = curLv;

            // A zero gain skips the loop, so a stat already holding enough exp is never levelled
            // here.
            if (expList[i] != 0)
            {
                // Levels rise while the leftover covers the current requirement and neither the
                // goods cap nor the character cap is reached. Example: exp 80 + gain 50 = 130 with
                // requirements 100 then 120 gives one level-up with 30 left over. At the cap the
                // leftover stays in target uncapped.
                while (currentMaxExp <= target
                    && maxLevel > resultLvTemp
                    && characterMaxLevel > resultLvTemp)
                {
                    target -= currentMaxExp;
                    currentMaxExp = trainingTable.TrainingStatsLevelExp[++resultLvTemp];
                    // required ends up holding one threshold per level visited, starting with the
                    // current one. The slider uses it as its segment ends.
                    required.Add(currentMaxExp);

                    gradeUp = true;
                }
            }

            // This stores the running totals for the next slot that trains the same stat.
            expStats[statIndex] = target;
            charStats[statIndex] = resultLvTemp;

            // This value is overwritten on the next line, so the durability shown always comes
            // from beforeGoods and not from an earlier slot.
            var durabilityBefore = goodsDurability.ContainsKey(goodsKey) ? goodsDurability[goodsKey] : goods.durability;
            // Zero or negative durability before training marks the goods as needing repair.
            lvUpError = goods.durability <= 0; // 내구도가 적을 때
            durabilityBefore = goods.durability;

            goodsDurability[goodsKey] = durabilityBefore;

            TraningTask task = new TraningTask();
            task.statType = statIndex;
            task.isLvUp = gradeUp;
            task.isNeedRepair = lvUpError;
            task.resultLv = resultLvTemp;
            task.resultExp = target;
            task.characterMaxLv = characterMaxLevel;
            // Negative durability is shown as 0.
            task.durability = Mathf.Max(durabilityBefore, 0);
            // The cap state is checked at the level before training. PlaySeq reads it to decide
            // whether the slider animates at all.
            task.lvupError = BaseTable<int, TrainingCharcterData, GymContainer, GymTable>.Instance.IsStatMaxLevel(charId, statIndex, curLv, goodsAfter.goods_level);
            task.statValue = CommonLogicFunc.GetStatLevelToValue_forProfile(beforeStats[statIndex].STAT_ID, curLv);
            task.resultStatValue = CommonLogicFunc.GetStatLevelToValue_forProfile(beforeStats[statIndex].STAT_ID, resultLvTemp);
            task.afterGoods = goodsAfter;
            task.beforeGoods = goods;
            // grtSuccess above 1 later selects the great-success label in PopUpperTitle.
            task.grtpoint = grtSuccess[i];
            task.data = new UIAdvancedScoringSlider.ScoringData()
            {
                addValue = expList[i],
                curValue = curExp,
                curLv = curLv,
                endValues = required,
                maxLv = characterMaxLevel,
                onfinished = OnSliderFinished,
                onindexchanged = OnSliderIndexChaged,
            };

            totalTasks.Add(task);
            traningQueue.Enqueue(task);
        }
    }

    /// <summary>
    /// Plays the seq.
    /// </summary>
    public void PlaySeq()
    {
        // Once every task has played, the panel moves on to the summary screen, passing
        // totalTasks.
        if (traningQueue.Count == 0)
        {
            isPlaying = false;
            GotoNextScene();
            return;
        }
        // ResetSeq runs CancelInvoke, so it must come before the Invoke below or it would cancel
        // the next step.
        ResetSeq();
        isPlaying = true;
        curTask = traningQueue.Dequeue();

        HealthClubResultNodeController.instance.Init(charId, curTask.beforeGoods, curTask.durability);
        slider.Init(curTask.data);

        SetUI();
        grid.Reposition();

        // The next task is scheduled on a fixed timer whether or not the slider has finished, so
        // seqDuration must cover the slider animation.
        Invoke("PlaySeq", seqDuration);
        // The slider only animates when there is gain and the stat is not capped. Otherwise "no
        // change" plays.
        if (curTask.data.addValue != 0 && curTask.lvupError == GymError.NONE)
        {
            slider.Play();
        }
        else
        {
            labelobj_nochange.DORewind();
            labelobj_nochange.gameObject.SetActive(true);
            labelobj_nochange.DOPlay();
        }
    }

    /// <summary>
    /// Sets the exp bar.
    /// </summary>
    void SetExpBar()
    {
        valueAnim.GetComponent<UILabel>().color = Color.white;

        if (curTask.lvupError == GymError.IS_MAX)
        {
            slider_normal.gameObject.SetActive(false);
            slider_full.gameObject.SetActive(true);
            obj_maxEXP.SetActive(true);
        }
        else if (curTask.lvupError == GymError.OVER_MAX)
        {
            obj_gradeUP.SetActive(true);

            // The bar shows full while the stat waits for a grade-up at the goods cap.
            slider.value = 1;
        }
        else if (curTask.lvupError == GymError.NONE)
        {
            obj_changeEXP.SetActive(true);
        }

    }

    /// <summary>
    /// Sets the UI.
    /// </summary>
    void SetUI()
    {
        SetExpBar();

        label_type.DoRefresh(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(string.Format("Common_StatTypeInfo_{0}", curTask.statType)));
        label_name.DoRefresh(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(string.Format("Common_StatCategoryInfo_{0}", curTask.statType)));

        label_nextlv.DoRefresh(curTask.resultLv);
        label_lv.DoRefresh(curTask.data.curLv);
        label_stat.DoRefresh(curTask.statValue);
        sprite_needRepair.gameObject.SetActive(curTask.isNeedRepair);
    }

    /// <summary>
    /// Called when [slider index chaged].
    /// </summary>
    /// <param name="preLv">The pre lv.</param>
    /// <param name="nowLv">The now lv.</param>
    void OnSliderIndexChaged(int preLv, int nowLv)
    {
        // This re-checks the cap at each level reached during the animation, so the bar can stop
        // once the cap is hit mid-gain.
        var mm = BaseTable<int, TrainingCharcterData, GymContainer, GymTable>.Instance.IsStatMaxLevel(charId, curTask.statType, nowLv, curTask.afterGoods.goods_level);

        // This uses the stat id from afterStats, while the task itself was built from beforeStats.
        curTask.resultStatValue = CommonLogicFunc.GetStatLevelToValue_forProfile(afterStats[curTask.statType].STAT_ID, nowLv);

        if (mm == GymError.IS_MAX)
        {
            // The slider is stopped early so the capped state stays on screen.
            slider.ForceEnd();
            slider_normal.gameObject.SetActive(false);
            slider_full.gameObject.SetActive(true);
            obj_changeEXP.SetActive(false);
            obj_gradeUP.SetActive(false);
            obj_maxEXP.SetActive(true);
        }
        else if (mm == GymError.OVER_MAX)
        {
            slider.ForceEnd();
            slider_normal.gameObject.SetActive(false);
            obj_changeEXP.SetActive(false);
            obj_gradeUP.SetActive(true);
            obj_maxEXP.SetActive(false);

            slider_full_needgradeup.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Resets the seq.
    /// </summary>
    void ResetSeq()
    {
        obj_changeEXP.SetActive(false);
        obj_gradeUP.SetActive(false);
        obj_maxEXP.SetActive(false);

        labelobj_grtsuccess.gameObject.SetActive(false);
        labelobj_success.gameObject.SetActive(false);
        labelobj_nochange.gameObject.SetActive(false);
        obj_lvArrow.SetActive(false);

        slider_full.gameObject.SetActive(false);
        slider_normal.gameObject.SetActive(true);
        slider_full_needgradeup.gameObject.SetActive(false);

        // This restores the label's string id, since EffectStatText swaps in the numeric result.
        label_stat.StringId = "Scene_SportsGoodsTrainingDirect_Progressing_TrainingStatsStartValue";

        // This also cancels a pending PlaySeq. OnEnter and OnExit rely on that to stop the queue.
        CancelInvoke();
    }

    /// <summary>
    /// Called when [slider finished].
    /// </summary>
    void OnSliderFinished()
    {
        if (curTask.isLvUp)
        {
            PopupArrow();
        }
        else
        {
            PopUpperTitle();
        }
    }

    /// <summary>
    /// Pops the arrow.
    /// </summary>
    void PopupArrow()
    {
        obj_lvArrow.SetActive(true);
    }

    /// <summary>
    /// Pops the upper title.
    /// </summary>
    public void PopUpperTitle()
    {
        //point 값에 맞춰서 success/greatsuccess  보여줌
        var point = curTask.grtpoint;

        // The threshold is 1: a value of exactly 1 shows the plain success label.
        var target = point > 1 ? labelobj_grtsuccess : labelobj_success;

        if (target == labelobj_grtsuccess)
        {
            label_gtrpoint.DoRefresh(point);
        }

        // The rewind lets the tween replay each task, because the object may already be active.
        target.DORewind();
        target.gameObject.SetActive(true);
        target.DOPlay();
        isPlaying = false;
    }

    /// <summary>
    /// Effects the stat text.
    /// </summary>
    public void EffectStatText()
    {
        // valueAnim is never deactivated, so the tween must be restarted by hand to replay.
        valueAnim.DORestart(false);
        label_stat.DoRefresh(curTask.resultStatValue);
    }

    /// <summary>
    /// Called when [exit].
    /// </summary>
    public override void OnExit()
    {
        isPlaying = false;
        MonoSingleton<GameManager>.instance.onSceneChangeEnd -= Instance_onSceneChangeEnd;
        ResetSeq();
        CancelInvoke();
    }

    /// <summary>
    /// Gotoes the next scene.
    /// </summary>
    public void GotoNextScene()
    {
        // TASKS is added to the same intent, so the result screen also receives the goods, slots,
        // stats and action keys.
        savedIntent.AddIntentData("TASKS", totalTasks);
        MonoSingleton<GameManager>.instance.Goto("HealthClubResult2", savedIntent);
    }

    /// <summary>
    /// Struct TraningTask
    /// </summary>
    public struct TraningTask
    {
        /// <summary>
        /// The stat type
        /// </summary>
        public StatType statType;
        /// <summary>
        /// The is lv up
        /// </summary>
        public bool isLvUp;
        /// <summary>
        /// The is need repair
        /// </summary>
        public bool isNeedRepair;
        /// <summary>
        /// The data
        /// </summary>
        public UIAdvancedScoringSlider.ScoringData data;
        /// <summary>
        /// The after goods
        /// </summary>
        public SportingGoods afterGoods;
        /// <summary>
        /// The before goods
        /// </summary>
        public SportingGoods beforeGoods;
        /// <summary>
        /// The result lv
        /// </summary>
        public int resultLv;
        /// <summary>
        /// The result exp
        /// </summary>
        public int resultExp;
        /// <summary>
        /// The grtpoint
        /// </summary>
        public float grtpoint;
        /// <summary>
        /// The character maximum lv
        /// </summary>
        public int characterMaxLv;
        /// <summary>
        /// The durability
        /// </summary>
        public int durability;
        /// <summary>
        /// The lvup error
        /// </summary>
        public GymError lvupError;
        /// <summary>
        /// The stat value
        /// </summary>
        public long statValue;
        /// <summary>
        /// The result stat value
        /// </summary>
        public long resultStatValue;
    }
}
