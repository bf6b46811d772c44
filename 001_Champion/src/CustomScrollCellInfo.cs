/// <summary>The cell size of a custom scroll grid.</summary>
[System.Serializable]
public class CustomScrollCellInfo
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
}
