/*
 * Shows one stat row as a name label and a value label. The first overload writes both strings
 * directly. The second overload stores a stat type and row name and calls Refresh. Refresh then
 * builds both labels through the string table, using the player's training and extra levels for
 * that stat.
 */
using Evdebex;
using Evdebex.Common;
using Evdebex.Stat;
using Evdebex.StringTable;
using Evdebex.Xml;
using UnityEngine;

public class UIRowStatInfo : MonoBehaviour
{
    [SerializeField]
    private UILabel _categoryName;

    [SerializeField]
    private UILabel _statValue;

    private StatType _curType;
    private string curRowStatName;

    public void Initialization(string categoryName, string statValue)
    {
        _categoryName.text = categoryName;
        _statValue.text = statValue;
    }

    /// <summary>
    /// Keeps the type and name so a later Refresh can rebuild both labels without new arguments.
    /// </summary>
    public void Initialization(string rowStatName, StatType type)
    {
        _curType = type;
        curRowStatName = rowStatName;
        Refresh();
    }

    /// <summary>
    /// Picks one of two format strings depending on whether the player has extra levels for this
    /// stat; every shown number comes from GetStatLevelToValue at some level.
    /// </summary>
    public static string GetStatString_Format(StatType type)
    {
        long baseValue = CommonLogicFunc.GetStatLevelToValue(type, 0);
        int trainingLevel = GameManager.player.stats.GetTrainingLevel(type);
        int extraLevel = GameManager.player.stats.GetExtraLevel(type);
        int maxStatLevel = CommonLogicFunc.GetMaxStatLevel(type);
        StringTable stringTable = StringTable.Instance;
        if (extraLevel > 0)
        {
            // With bonus levels the label gets the value at training plus extra levels, the bonus
            // part, and the value at max level; the bonus is the difference against the
            // training-only value.
            return stringTable.Format("Scene_Profile_StatsTap_Stats_StatsValue_GlovesMirroredColor", CommonLogicFunc.GetStatLevelToValue(type, trainingLevel + extraLevel), CommonLogicFunc.GetStatLevelToValue(type, trainingLevel + extraLevel) - CommonLogicFunc.GetStatLevelToValue(type, trainingLevel), CommonLogicFunc.GetStatLevelToValue(type, maxStatLevel));
        }
        // Without extra levels, only the training-level value and the max-level value are shown.
        return stringTable.Format("Scene_Profile_StatsTap_Stats_StatsValue_BaseColor", CommonLogicFunc.GetStatLevelToValue(type, trainingLevel), CommonLogicFunc.GetStatLevelToValue(type, maxStatLevel));
    }

    /// <summary>
    /// Reads the fields set by the StatType overload of Initialization, so that overload must have
    /// run first.
    /// </summary>
    public void Refresh()
    {
        _categoryName.text = StringTable.Instance.Format("Scene_Profile_StatsTap_Stats_RowStatsNameColor", curRowStatName);
        _statValue.text = GetStatString_Format(_curType);
    }
}
