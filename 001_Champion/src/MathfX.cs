/// <summary>Small maths helpers of the fight rules.</summary>
public static class MathfX
{
    /// <summary>A percent bonus as a multiplier: 20 gives 1.2, -10 gives 0.9.</summary>
    public static float ValueToRate(float percent)
    {
        return 1f + percent * 0.01f;
    }
}
