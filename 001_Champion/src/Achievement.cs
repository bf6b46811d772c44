using Evdebex.Achievement;
using Evdebex.StringTable;

/// <summary>
/// One achievement or mission as the player has it: its table row and progress. currentCount is
/// the progress shown (the raw count less baseCount); completeCount is the count to reach.
/// </summary>
public class Achievement
{
	public AchievementData data;
	public int currentCount;
	public int baseCount;
	public bool isRewarded;

	public Achievement(AchievementData data)
	{
		this.data = data;
	}

	public int id { get { return data != null ? data.AchievementID : 0; } }

	public AchievementType type { get { return data != null ? data.AchievementType : default(AchievementType); } }

	public int completeCount { get { return data != null ? data.TargetCount : 0; } }

	public bool canComplete { get { return data != null && !isRewarded && currentCount >= completeCount; } }

	/// <summary>Progress as "current/target".</summary>
	public string rate { get { return string.Format("{0}/{1}", System.Math.Min(currentCount, completeCount), completeCount); } }

	public string desc { get { return GetDescText(data); } }

	public virtual void Refresh(int count, bool isInit = false)
	{
		currentCount = count - baseCount;
	}

	public virtual void RefreshMissionCount(int serverCount)
	{
		currentCount = serverCount;
	}

	/// <summary>The achievement's description from the string table, with its target count.</summary>
	public static string GetDescText(AchievementData data)
	{
		if (data == null)
			return string.Empty;
		return StringTable.Instance.Format(string.Format("Achievement_Desc_{0}", data.AchievementID), new object[] { data.AchievementValue });
	}
}
