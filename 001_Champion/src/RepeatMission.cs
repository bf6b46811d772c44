/*
 * Tracks a repeatable mission's progress relative to baseCount. Refresh stores the raw count minus
 * baseCount and, outside initialisation, calls AchievementService.UpdateRepeatAchievement only
 * when that value differs. RefreshMissionCount rebases on the server's count. Both methods return
 * early when data is null.
 */
using UnityEngine;
using Evdebex.Achievement;
using Evdebex.DailyMission;

/// <summary>
/// 일반미션
/// </summary>
public class RepeatMission : Achievement
{
    public RepeatMission(AchievementData data) : base(data)
    {
    }

    public override void Refresh(int count, bool isInit = false)
    {
        if (data == null)
        {
            return;
        }

        if (isInit == false)
        {
            count = count - baseCount;
            if (currentCount != count)
            {
                currentCount = count;
                //요청동기화
                AchievementService.UpdateRepeatAchievement(id, count, null);
            }
        }
        else
        {
            currentCount = count - baseCount;
        }
    }

    public override void RefreshMissionCount(int serverCount)
    {
        if (data == null)
        {
            return;
        }

        // Shifting baseCount by the local-minus-server gap keeps later Refresh calls continuing
        // from serverCount; e.g. base 0, current 4, server 3 gives base 1 and current 3.
        int missionCount = currentCount - serverCount;
        baseCount = baseCount + missionCount;
        currentCount = serverCount;
    }

}
