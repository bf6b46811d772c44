/// <summary>Looks of a clan win point's back face.</summary>
public enum BackWinPointSpriteType
{
    OPAQUE_GRAY,
    TRANSLUCENT_WHITE,
    TRANSLUCENT_WHITE_OUTLINE,
}
