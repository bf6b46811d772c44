/// <summary>
/// A chance roll that evens out streaks: each failed roll carries its chance over to the next one, and a
/// success spends one whole, so over many rolls the successes match the chance.
/// </summary>
public class FilteredRandomChance
{
    private float carry;

    /// <summary>True with about chance01 (0..1) odds.</summary>
    public bool Next(float chance01)
    {
        if (chance01 <= 0f) return false;
        if (chance01 >= 1f) return true;
        bool hit = UnityEngine.Random.value < chance01 + carry * chance01;
        carry = hit ? 0f : UnityEngine.Mathf.Min(carry + 1f, 1f / chance01);
        return hit;
    }
}
