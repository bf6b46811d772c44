namespace Evdebex.GameItem
{
	/// <summary>
	/// Slots of a character's parts-name array, which is indexed by CostumeType; a gear (glove) item
	/// fills the gloves slot.
	/// </summary>
	public enum GameItemPartsNameIdx
	{
		GearPart = CostumeType.GLOVES,
	}
}
