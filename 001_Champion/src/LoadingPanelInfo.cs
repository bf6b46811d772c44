/*
 * Serializable records that pair a panel name with min/max level pairs, which default to 1.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelRangeInfo
{
    public int levelMin = 1;
    public int levelMax = 1;
}

[Serializable]
public class LoadingPanelInfo
{
    public string panelName;
    public LevelRangeInfo[] levelRangeInfos;
}
