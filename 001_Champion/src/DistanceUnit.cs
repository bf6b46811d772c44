/// <summary>
/// Three distance units with implicit values: Pixels 0, Inches 1, Centimeters 2.
/// </summary>
public enum DistanceUnit
{
    Pixels,
    Inches,
    Centimeters
}
