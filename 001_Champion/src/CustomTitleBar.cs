/// <summary>A title bar between groups of a custom scroll grid: a child tagged tagName is a bar barHeight high.</summary>
[System.Serializable]
public class CustomTitleBar
{
    public string tagName;
    public float barHeight;
}
