/// <summary>Small number helpers used as extensions.</summary>
public static class NumberExtension
{
    /// <summary>Keeps value between the two bounds, given in either order (rank.Clamp(3, 0) is 0 to 3).</summary>
    public static int Clamp(this int value, int bound1, int bound2)
    {
        int min = bound1 < bound2 ? bound1 : bound2;
        int max = bound1 < bound2 ? bound2 : bound1;
        return value < min ? min : (value > max ? max : value);
    }

    /// <summary>The whole part of a number (fractions dropped).</summary>
    public static int Integer(this double value)
    {
        return (int)value;
    }
}
