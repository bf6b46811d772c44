/// <summary>Equip slot kinds sent with an item equip request (a glove is kind 1).</summary>
public enum ItemSlotType
{
    Glove = 1,
}
