using UnityEngine;
using Evdebex.AI;

/// <summary>
/// Getting up from a knockdown under the computer's control (every non-player boxer, and league matches):
/// its AI's DownRecoveryData gives how many downs it gets up from (a count drawn between CountMin and
/// CountMax) and how long it stays down (between TimeMin and TimeMax, plus TimePenalty for each earlier
/// down); past the count it stays down for the count-out.
/// </summary>
public class AiDownRecoverySystem : DownRecoverySystem
{
    private float standUpTime = float.MaxValue;

    public AiDownRecoverySystem(Character c) : base(c) { }

    private DownRecoveryData data
    {
        get
        {
            AiAgent agent = AiManager.available ? AiManager.instance.FindAgent(target) : null;
            AiData ai = agent != null ? agent.data : null;
            return ai != null ? AiTable.GetDownRecoveryData(ai.downRecoveryId) : null;
        }
    }

    public override void Start()
    {
        base.Start();
        if (!_isCountDownStart)
            return;
        _isDownRecovery = true;
        DownRecoveryData d = data;
        int count = d != null ? Random.Range(d.countMin, d.countMax + 1) : 3;
        float wait = d != null ? Random.Range(d.timeMin, d.timeMax) + d.timePenalty * (downCount - 1) : Random.Range(2f, 5f);
        standUpTime = downCount <= count ? Time.time + wait : float.MaxValue;
    }

    protected override void DownRecoveryPerformed()
    {
        base.DownRecoveryPerformed();
        if (_isDownRecovery && Time.time >= standUpTime && target.curHP > 0f)
        {
            standUpTime = float.MaxValue;
            RecoveryCompleted();
        }
    }

    public override void Reset()
    {
        base.Reset();
        standUpTime = float.MaxValue;
    }
}
