/// <summary>Chance rolls and weighted picks over the engine's random numbers.</summary>
public static class RandomExtensions
{
    public const int InvalidIndex = -1;

    /// <summary>True with chance01 odds (0..1).</summary>
    public static bool Random01(this float chance01)
    {
        return chance01 > 0f && (chance01 >= 1f || UnityEngine.Random.value < chance01);
    }

    /// <summary>True with percent odds (0..100).</summary>
    public static bool RandomPercent(this float percent)
    {
        return Random01(percent * 0.01f);
    }

    public static bool RandomPercent(this int percent)
    {
        return Random01(percent * 0.01f);
    }

    /// <summary>An index picked with odds by weight, or InvalidIndex when no weight is positive.</summary>
    public static int GetRandomWeightedIndex(this float[] weights)
    {
        if (weights == null) return InvalidIndex;
        float sum = 0f;
        foreach (float w in weights) if (w > 0f) sum += w;
        if (sum <= 0f) return InvalidIndex;
        float pick = UnityEngine.Random.value * sum;
        int last = InvalidIndex;
        for (int i = 0; i < weights.Length; i++)
        {
            if (weights[i] <= 0f) continue;
            last = i;
            if (pick < weights[i]) return i;
            pick -= weights[i];
        }
        return last;
    }
}
