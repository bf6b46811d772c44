using UnityEngine;

public enum ClanMarkType
{
    BACK_GROUND,
    SYMBOL,
    DECO,
}

/// <summary>
/// Numbering starts at 1, so no grade has the default value 0.
/// </summary>
public enum ColorGrade
{
    COMMON = 1, // 일반
    RARE = 2,   // 우수
    SUPERIOR = 3, // 특수
    UNIQUE = 4, // 고급
    EPIC = 5,   // 영구
    LEGENDARY = 6, // 전설
}
