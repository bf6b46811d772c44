/// <summary>Gear enums kept under one name. Rarity is an option's grade (GearOption.Rarity), lowest (D, 1) to highest (A).</summary>
public static class EnumDefineOfGear
{
    public enum Rarity
    {
        D = 1,
        C,
        B,
        A,
    }
}
