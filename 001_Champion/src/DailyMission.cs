/*
 * Keeps daily mission progress as the raw count minus baseCount, and outside initialisation sends
 * an update request only when that value changes; RefreshMissionCount folds the local-minus-server
 * gap into baseCount.
 */
using UnityEngine;
using Evdebex.Achievement;
using Evdebex.DailyMission;

/// <summary>
/// 일일미션 
/// </summary>
public class DailyMission : Achievement
{
    public DailyMission(AchievementData data) : base(data)
    {
    }

    public override void Refresh(int count, bool isInit = false)
    {
        if (isInit == false)
        {
            count = count - baseCount;
            if (currentCount != count)
            {
                currentCount = count;
                //요청동기화
                DailyMissionService.RequestUpdateDailyMission(id, count, null);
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

        // Example: baseCount 10, currentCount 7, serverCount 5 gives baseCount 12 and currentCount
        // 5, so a later raw count of 17 refreshes to 5, matching the server.
        int missionCount = currentCount - serverCount;
        baseCount = baseCount + missionCount;
        currentCount = serverCount;
    }
}
