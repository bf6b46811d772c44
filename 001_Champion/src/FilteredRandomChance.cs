/// <summary>
/// A chance roll that evens out streaks: each roll's odds are the chance plus what the earlier rolls fell
/// short of (or minus what they went over), so over many rolls the successes keep close to the chance.
/// </summary>
public class FilteredRandomChance
{
    private float owed;

    /// <summary>True with about chance01 (0..1) odds.</summary>
    public bool Next(float chance01)
    {
        if (chance01 <= 0f) return false;
        if (chance01 >= 1f) return true;
        float odds = UnityEngine.Mathf.Clamp01(chance01 + owed);
        bool hit = UnityEngine.Random.value < odds;
        owed = UnityEngine.Mathf.Clamp(owed + chance01 - (hit ? 1f : 0f), -1f, 1f);
        return hit;
    }
}
