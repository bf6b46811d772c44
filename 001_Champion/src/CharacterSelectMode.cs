/*
 * Game mode for the arcade character-select screen: it is pausable, hides the player model, and
 * runs Initialization in PreProcessor. Its private handlers either ask ArcadeService to start a
 * game for the selected NPC's memberIdx and mission level, switching to the in-game tutorial mode
 * only on success, or switch straight to the glove shop.
 */
using Evdebex.Npc;
using UnityEngine;
using TelteRex.Util;
using Evdebex.Tutorial;
using TelteRex;

public class CharacterSelectMode : GameMode
{
	public NpcGroupData selectedNpcGroup = null;

    public CharacterSelectMode() : base(GameType.ArcadeCharacterSelect)
	{

	}

	public override bool pausable
	{
		get
		{
			return true;
		}
	}

	public override bool isShowPlayer
	{
		get
		{
			return false;
		}
	}

    public override void PreProcessor()
    {
        this.Initialization();
    }

    private void OnInGameTutorialStart()
    {
        UIWaitResponse.instance.Dimmed(true, 0.47f);
        ArcadeService.StartGame((int)Npc.instance.selected.memberIdx, Npc.instance.selectedMission.MissionLevel, delegate (MaldivesResult result)
        {
            if (result.isSuccess == false)
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
                return;
            }
            GameManager.instance.ChangeGameMode(GameType.InGameTutorialMode);
        });

    }

    private void OnMoveGlove()
    {
        GameManager.instance.ChangeGameMode(GameType.ShowGloveShop);
    }
}
