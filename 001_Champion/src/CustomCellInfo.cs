/// <summary>A named cell size of UICustomGrid: children with this name take these width and height.</summary>
[System.Serializable]
public class CustomCellInfo
{
    public string name;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
}
