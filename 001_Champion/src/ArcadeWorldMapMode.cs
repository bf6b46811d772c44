/// <summary>
/// The arcade world map: the arcade's NPCs on a map. Choosing one makes it the arcade opponent and
/// goes to its exhibition, where the fight is started.
/// </summary>
public class ArcadeWorldMapMode : GameMode
{
	public ArcadeWorldMapMode() : base(GameType.ArcadeWorldMap) { }

	public override bool pausable { get { return true; } }

	public override void OnEnterMode()
	{
		base.OnEnterMode();
		Initialization();
		MonoSingleton<UIPanelManager>.instance.RefreshCurPanel();
	}

	public void OnSelected(NpcCharacterData npc)
	{
		MonoSingleton<Npc>.instance.selectArcadeNpcID = npc.npcID;
		MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.ArcadeExhibitionMode);
	}

	/// <summary>The map's clear and unlock sequences have played; the map simply stays.</summary>
	public void OnFinishedAllSequences() { }
}
