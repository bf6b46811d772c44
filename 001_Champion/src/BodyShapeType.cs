/// <summary>Body shapes of a fighter model (a player's opponent card uses the medium one).</summary>
public enum BodyShapeType
{
    Shape_M,
}
