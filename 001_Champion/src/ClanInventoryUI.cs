/// <summary>
/// Serializable so Unity's inspector can assign these four labels on an owning component.
/// </summary>
[System.Serializable]
public class ClanInventoryUI {
   public UILabel blackGoldText;
   public UILabel chocoBarText;
   public UILabel rageText;
	public UILabel DrinkText;
}
