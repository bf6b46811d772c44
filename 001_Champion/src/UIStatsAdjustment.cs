/*
 * Popup that builds one slider per StatType for either the player or the enemy, lets the values be
 * adjusted, and writes them back on OK. InitStats destroys the previous sliders and starts
 * DelayCreate, which waits one fixed update, then fills the grid from the chosen boxer's training
 * levels and asks the grid to reposition. The queue keeps sliders in StatType index order, and
 * StatsUpdate and OnOK depend on that by counting through the queue. OnChangeCharClick swaps the
 * target and rebuilds.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Evdebex.Stat;

public class UIStatsAdjustment : UIPopupActivity
{
    #region Inspector Field
    public GameObject _statsSliderPrefab;
    public GameObject _gridObject;

    [SerializeField]
    private UILabel selectCharLabel;
    [SerializeField]
    private UILabel selectCharBtnLabel;
    #endregion Inspector Field
    
    /// <summary>
    /// Chooses whose stats are shown and written back; starts as the player and is flipped by
    /// OnChangeCharClick.
    /// </summary>
    private bool isPlayer = true;

    /// <summary>
    /// Sliders in creation order, so the position in the queue is the StatType index.
    /// </summary>
    private Queue<GameObject> uiStatsSliderQueue = new Queue<GameObject> ();

    #region Public Field
    /// <summary>
    /// Display name and slider maximum for a stat; StatsUpdate uses maxValue as the slider maximum.
    /// </summary>
    public struct StatsData
    {
        public string name;
        public float maxValue;
    
        public StatsData(string _name, float _maxValue)
        {
            name = _name;
            maxValue = _maxValue;
        }
    }
    #endregion

    /// <summary>
    /// Indexed by StatType cast from an int; the Dictionary indexer throws KeyNotFoundException for
    /// any StatType with no entry here.
    /// </summary>
    public static Dictionary<StatType, StatsData> statsNameMapping = new Dictionary<StatType, StatsData>()
    {
        {StatType.STAT_ATK_JAB, new StatsData("잽류 공격력", 50)},
        {StatType.STAT_ATK_HOOK, new StatsData("훅류 공격력", 50)},
        {StatType.STAT_ATK_UPPERCUT, new StatsData("어퍼컷류 공격력", 50)},
        {StatType.STAT_SAFE_JAB, new StatsData("잽류 방어력", 30)},
        {StatType.STAT_SAFE_HOOK, new StatsData("훅류 방어력", 30)},
        {StatType.STAT_SAFE_UPPERCUT, new StatsData("어퍼컷류 방어력", 30)},
        {StatType.STAT_COMBO_JAB, new StatsData("잽 콤비네이션 능력", 10)},
        {StatType.STAT_COMBO_HOOK, new StatsData("훅 콤비네이션 능력", 10)},
        {StatType.STAT_COMBO_UPPERCUT, new StatsData("어퍼컷 콤비네이션 능력", 10)},
        {StatType.STAT_DQ_JAB, new StatsData("잽류 치명타 능력", 30)},
        {StatType.STAT_DQ_HOOK, new StatsData("훅류 치명타 능력", 30)},
        {StatType.STAT_DQ_UPPERCUT, new StatsData("어퍼컷류 치명타 능력", 30)},
        {StatType.STAT_SPEED_JAB, new StatsData("잽류 공격 속도", 10)},
        {StatType.STAT_SPEED_HOOK, new StatsData("훅류 공격 속도", 10)},
        {StatType.STAT_SPEED_UPPERCUT, new StatsData("어퍼컷류 공격 속도", 10)},
        {StatType.STAT_ENV_HEALTH_MAX, new StatsData("최대 체력", 50)},
        {StatType.STAT_ENV_INSTABILITY_RECOVER, new StatsData("안정시 회복능력", 50)}        
    };
    

    /// <summary>
    /// Parents a new slider to the grid, copies this component's local position with z forced to
    /// -3, and resets the scale to 1. The value comes from the boxer's training level, and the
    /// maximum comes from GetMaxStatLevel rather than the mapping's maxValue.
    /// </summary>
    private GameObject CreateSlider(int statTypeCount, ref BoxerStats stats)
    {
        GameObject go = (GameObject)Instantiate(_statsSliderPrefab);
        go.transform.parent = _gridObject.transform;

        Vector3 v = transform.localPosition;
        v.z = -3;
        go.transform.localPosition = v;
        go.transform.localScale = new Vector3(1, 1, 1);

        UIStatsSlider recipe = (UIStatsSlider)go.GetComponentInChildren<UIStatsSlider>();
        if(recipe != null)
        {
            recipe.SetStatsName(statsNameMapping[(StatType)statTypeCount].name);
            recipe.InitSliderValue(stats.GetTrainingLevel((StatType)statTypeCount), Evdebex.Common.CommonLogicFunc.GetMaxStatLevel((StatType)statTypeCount));
        }

        return go;
    }

    /// <summary>
    /// Same setup as the other overload, but the name and values are passed in directly.
    /// </summary>
    private GameObject CreateSlider(string name, int currentValue, int maxValue)
    {
        GameObject go = (GameObject)Instantiate(_statsSliderPrefab);
        go.transform.parent = _gridObject.transform;

        Vector3 v = transform.localPosition;
        v.z = -3;
        go.transform.localPosition = v;
        go.transform.localScale = new Vector3(1, 1, 1);

        UIStatsSlider recipe = (UIStatsSlider)go.GetComponentInChildren<UIStatsSlider>();
        if(recipe != null)
        {
            recipe.SetStatsName(name);
            recipe.InitSliderValue(currentValue, maxValue);
        }

        return go;
    }
    
    /// <summary>
    /// Returns unchanged if either the player or the enemy is missing, even though only one is
    /// shown. Destroying and clearing the old sliders first stops repeated calls from piling up
    /// sliders in the grid.
    /// </summary>
    public void InitStats()
    {
        if (GameManager.player == null || GameManager.enemy == null)
        {
            return;
        }

        if (uiStatsSliderQueue != null && uiStatsSliderQueue.Count > 0) 
        {
            foreach(GameObject go in uiStatsSliderQueue)
            {
                GameObjectUtils.SafeDestroy(go);
            }
            uiStatsSliderQueue.Clear();
        }
        
        StartCoroutine(DelayCreate());
    }

    /// <summary>
    /// isPlayer is read only after the wait, so a switch made before then picks the new target.
    /// </summary>
    private IEnumerator DelayCreate()
    {
        // to avoid exception
        yield return YieldInstructionCache.WaitForFixedUpdate;

        BoxerStats stats = isPlayer ? GameManager.player.stats : GameManager.enemy.stats;
        
        // With n StatType values, indices 0 through n-1 are cast to StatType, one slider each.
        int statTypeCount = EnumUtil<StatType>.Instance.EnumCount;


        for(int i = 0; i < statTypeCount; i++)
        {
            uiStatsSliderQueue.Enqueue(CreateSlider(i, ref stats));
        }

        // Refresh
        UIGrid grid = _gridObject.GetComponent<UIGrid>();
        // Flags the UIGrid to lay out the new children.
        grid.repositionNow = true;
    }

    /// <summary>
    /// Reads PCDataManager stats whatever isPlayer is, and uses the mapping's maxValue as the
    /// maximum. The counter advances only for sliders that have a UIStatsSlider.
    /// </summary>
    public void StatsUpdate()
    {
        // 투자된 pc스탯 수치 업데이트
        int statTypeCount = 0;
        foreach(GameObject go in uiStatsSliderQueue)
        {
            UIStatsSlider component = go.GetComponentInChildren<UIStatsSlider>();
            if(component)
            {
				int level = MonoSingleton<PCDataManager>.instance.stats[(StatType)statTypeCount].STAT_LEVEL;
                component.SetStatsName(statsNameMapping[(StatType)statTypeCount].name);
                component.InitSliderValue(level, (int)statsNameMapping[(StatType)statTypeCount].maxValue);     
                statTypeCount++;       
            }
        }
    }

    /// <summary>
    /// Opening the popup builds the sliders for the current target.
    /// </summary>
    public override void OnCreate(Intent it)
    {
        // StatsSlider 초기화
        InitStats();
    }

    public override void OnClose()
    {
    }

    public override void OnUpdate()
    {
    }

    /// <summary>
    /// Both branches flip isPlayer, set the label to the new target and rebuild the sliders.
    /// </summary>
    void OnChangeCharClick(GameObject target)
    {
        if (isPlayer)
        {
            // change npc
            selectCharLabel.text = "NPC";
            isPlayer = !isPlayer;
            InitStats();
        }
        else
        {
            // change player
            selectCharLabel.text = "PLAYER";
            isPlayer = !isPlayer;
            InitStats();
        }
        
    }

    /// <summary>
    /// Copies each slider's value into a new StatData, using queue position as the StatType. For
    /// the player, it also writes PCDataManager, applies the data to the character and sends it
    /// through test_training. For the enemy, it applies the data to the enemy and to the selected
    /// Npc when one exists.
    /// </summary>
    public override void OnOK()
    {
        base.OnOK();
        
        int testType = 0;
        StatData result = new StatData(0);

        foreach(GameObject go in uiStatsSliderQueue)
        {
            UIStatsSlider component = go.GetComponentInChildren<UIStatsSlider>();

            result[(StatType)testType].STAT_LEVEL = component.currentSliderValue;

            if (isPlayer)
            {
                MonoSingleton<PCDataManager>.instance.stats[(StatType)testType].STAT_LEVEL = component.currentSliderValue;
            }
            
            testType++;
        }

        if (isPlayer)
        {
            GameManager.player.characterData.SetStatData(result);
            GameManager.player.SetStats(GameManager.player.characterData);
            GameService.test_training(result);
        }
        else
        {
            GameManager.enemy.characterData.SetStatData(result);
            GameManager.enemy.SetStats(GameManager.enemy.characterData);
            if (MonoSingleton<Npc>.available && MonoSingleton<Npc>.instance.selected != null)
                MonoSingleton<Npc>.instance.selected.SetStatData(result);
        }
    }
}
