/*
 * An Achievement whose Refresh copies the given count straight into currentCount when data is set,
 * with no baseCount offset and no server request.
 */
using UnityEngine;
using Evdebex.Achievement;
using Evdebex.DailyMission;

// 도장깨기 무한모드
public class ContinuousMission : Achievement
{
    public ContinuousMission(AchievementData data) : base(data)
    {
    }

    public override void Refresh(int count, bool isInit)
    {
        if (data == null)
        {
            return;
        }

        //요청동기화(서버 요청 없음)
        currentCount = count;
    }
}
