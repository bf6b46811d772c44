/*
 * Mode for choosing a tutorial opponent with both boxers hidden; its Initialization replaces the
 * base one with ShowBoxers and a null camera mode. OnSelected selects the NPC, dims the screen and
 * asks ArcadeService to start a game for that npcID and mission level, entering InGameTutorialMode
 * only when the request succeeds.
 */
using Evdebex.Npc;
using UnityEngine;
using TelteRex.Util;
using TelteRex;

public class InGameTutorialSelectMode : GameMode
{
    public InGameTutorialSelectMode() : base(GameType.InGameTutorialSelectMode)
    {

    }

    public override bool isShowPlayer
    {
        get
        {
            return false;
        }
    }

    public override bool isShowEnemy
    {
        get
        {
            return false;
        }
    }

    public override void Initialization()
    {
        ShowBoxers();
        if (GameModeManager.available)
        {
            GameModeManager.instance.ApplyCameraMode(null);
        }
    }

    public void OnSelected(NpcCharacterData selected)
    {
        Npc.instance.SelectNpc(selected.npcID);
        UIWaitResponse.instance.Dimmed(true, 0.47f);
        ArcadeService.StartGame(Npc.instance.selected.npcID, Npc.instance.selectedMission.MissionLevel, delegate (MaldivesResult result)
        {
            if (result.isSuccess == false)
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
                return;
            }
            GameManager.instance.ChangeGameMode(GameType.InGameTutorialMode);
        });

    }

}
