using Evdebex.Achievement;

/// <summary>One trophy of the trophy case: its name and description string ids, the model under
/// Prefabs/Trophy, and the achievement tab it stands for.</summary>
[System.Serializable]
public class TrophyData
{
    public string Name;
    public string Desc;
    public string ResourceName;
    public MissionTab Tab;
}
