using System;

/// <summary>
/// The sequences an attack plays by its outcome (one set for the player's attacks, one for the computer's):
/// a down, a miss, a block, or a hit (critical, counter or plain); an empty name plays none.
/// </summary>
[Serializable]
public class AttackSequeceData
{
    public string hit;
    public string counter;
    public string critical;
    public string block;
    public string miss;
    public string down;

    public void Compile(PreloadData data)
    {
        foreach (string name in new[] { hit, counter, critical, block, miss, down })
            data.AddSequence(name);
    }

    public string GetSequenceName(AttackResult result)
    {
        string name;
        if (result.isDown) name = down;
        else if (result.isMiss) name = miss;
        else if (result.type == AttackResultType.Block || result.type == AttackResultType.PerfectBlock || result.type == AttackResultType.BlockBreak) name = block;
        else if (!result.isHit) name = null;
        else if (result.isCritical && !string.IsNullOrEmpty(critical)) name = critical;
        else if (result.isCounter && !string.IsNullOrEmpty(counter)) name = counter;
        else name = hit;
        return string.IsNullOrEmpty(name) ? null : name;
    }
}
