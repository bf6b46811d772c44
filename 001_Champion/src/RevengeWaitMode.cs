/*
 * Handles revenge matches against an opponent taken from the match log. On OnFight,
 * RevengeWaitMode checks protection through MatchService and then asks RevengeService to start the
 * match for the selected match-log item. Success switches to RevengeFightMode; failure shows a
 * shield guide or an error popup and refreshes the revenge log. RevengeFightMode starts the AI and
 * replay recording, fills the enemy result data from the searched opponent and sends the result to
 * the server. The server callback prepares the result screen with the changed leader score and
 * notifies achievements. Both classes rely on GameManager.selectedMatchLogItem staying set from
 * the wait mode through the fight.
 */
using System.Collections.Generic;
using TelteRex;
using Evdebex;
using Evdebex.MatchRound;
using Evdebex.StringTable;
using Evdebex.UserData;
using Evdebex.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RevengeFightMode : PvPFightMode
{
    public RevengeFightMode() : base(GameType.RevengeFightMode)
    {
    }

    public override bool pausable { get { return true; } }
    public override MatchType matchType { get { return MatchType.REVENGE; } }

    protected override void StartGame()
    {
        base.StartGame();

        AiManager.OnGameStart();
        // Unlike the event fight, a revenge match also starts replay recording once the base start
        // and the AI start have run.
        MonoSingleton<ReplayManager>.instance.OnStartRecord();
    }

    protected override void WriteGameResultEnemyData()
    {
        // Stats and gear come from searchedData, so it must still be set when the match ends.
        // Skills are read from the enemy character itself.
        GameManager.enemy.gameResultAttribute.Stat = MonoSingleton<GameManager>.instance.searchedData.stats;
        GameManager.enemy.gameResultAttribute.Skills = GameManager.enemy.GetAllSkillItem();
        GameManager.enemy.gameResultAttribute.equippedGlove = MonoSingleton<GameManager>.instance.searchedData.equipGearItem;
        GameManager.enemy.gameResultAttribute.equippedGloveSlot1 = MonoSingleton<GameManager>.instance.searchedData.GetGearItem(1);
        GameManager.enemy.gameResultAttribute.equippedGloveSlot2 = MonoSingleton<GameManager>.instance.searchedData.GetGearItem(2);
    }

    protected override void RequestGameResult()
    {
        // Without a selected match-log item no result request is sent, so no result screen is
        // prepared.
        if (MonoSingleton<GameManager>.instance.selectedMatchLogItem == null) return;

        //결과 창에서 보여줄 리벤지 정보를 서버로 전송
        RevengeService.RequestGameResult(MonoSingleton<GameManager>.instance.selectedMatchLogItem,
            delegate(MaldivesResult result, List<PlayLog> logList, MatchResult matchResult, long changedLeaderScore, bool changeWeek)
            {
                if (!result.isSuccess)
                {
                    OnRequestGameResultError(result);
                    return;
                }

                // Both long values are narrowed to int. The last argument is the current leader
                // score from PCDataManager, read when the callback runs.
                MonoSingleton<GameManager>.instance.PrepareGameResult(ModeId,
                    (int) changedLeaderScore, matchResult, false, changeWeek, (int) MonoSingleton<PCDataManager>.instance.LeaderScore);

                ShopService.ResetShopProductData();
                MonoSingleton<PlayLogManager>.instance.RefreshPlayLog(logList);

                // Achievement checks run only on success, after the result is prepared and the
                // logs are refreshed.
                AchievementManager.OnMatchEnd(MatchType.REVENGE);
                AchievementManager.OnLootedGold();
                AchievementManager.OnRefreshItem();
                AchievementManager.OnAlarm();
                AchievementManager.OnAlways();
            });
    }

    public override bool DismissMode()
    {
        // Dismissing jumps to the menu and reports true.
        MonoSingleton<GameManager>.instance.Goto("Menu");
        return true;
    }
}

public class RevengeWaitMode : GameMode
{
    public RevengeWaitMode() : base(GameType.RevengeWaitMode)
    {
    }

    public override bool isShowEnemy
    {
        get { return true; }
    }

    public override void PreProcessor()
    {
        // Only stops camera following; this replaces the base preprocessing.
        MonoSingleton<GameManager>.instance.gameCamera.isFollowing = false;
    }

    public override void Initialization()
    {
        base.Initialization();
    }

    public override void OnEnterMode()
    {
        // Initialization and the wait motion both run before the base entry, and the panel refresh
        // comes last.
        Initialization();
        ApplyWaitMotion();
        base.OnEnterMode();
        MonoSingleton<UIPanelManager>.instance.RefreshCurPanel();
    }

    public override void OnLeaveMode()
    {
        ApplyDefaultIdle();
        base.OnLeaveMode();
    }

    protected void CheckResult(MaldivesResult result)
    {
        if (result.isSuccess)
        {
            StartFight();
        }
        else
        {
            UIPopupShortcut.ShowErrorCode(result.errorTag, result.errorCode);
        }
    }

    public void OnFight()
    {
        // When CheckProtected returns true, starting is left to CheckResult, which is passed in as
        // the callback and starts the fight only on success. A false return starts the fight at
        // once.
        if (MatchService.CheckProtected(CheckResult))
        {
            return;
        }
        StartFight();
    }

    private void StartFight()
    {
        // Nothing is requested without a selected match-log item, and no popup is shown.
        if (MonoSingleton<GameManager>.instance.selectedMatchLogItem == null)
        {
            return;
        }

        RevengeService.RequestGameStart(MonoSingleton<GameManager>.instance.selectedMatchLogItem,
            delegate(MaldivesResult result)
            {
                if (result.isSuccess)
                {
                    AudioController.Stop("BGM_Main");
                    AudioController.Play("Referee_Fight");
                    MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.RevengeFightMode);
                }
                else
                {
                    // Code 90001 gets the gold shield guide popup and super protection gets the
                    // battle shield guide. Any other failure gets the generic request-failed
                    // popup.
                    if (result.errorCode == 90001)
                    {
                        string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>
                       .Instance.GetItem("Popup_GoldShielderGuide_Title");
                        string desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>
                           .Instance.GetItem("Popup_GoldShielderGuide_Desc");
                        UIPopupUtil.ShowImagePopup(title, desc,
                            ImageType.Texture, "Textures/Reward_Icon/TCH_InappGUI_itm_Goldshield");
                    }
                    else if (result.errorCode == (int)Evdebex.ExceptionCode.ExceptionCodes.PLAYER_SUPER_PROTECTION)
                    {
                        string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>
                        .Instance.GetItem("Popup_SuperShielderGuide_Title");
                        string desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>
                            .Instance.GetItem("Popup_SuperShielderGuide_Desc");
                        UIPopupUtil.ShowImagePopup(title, desc,
                            ImageType.Texture, "Textures/Reward_Icon/TCH_InappGUI_itm_Battleshield");
                    }
                    else
                    {
                        UIPopupShortcut.CreateServerRequestFailed(result);
                    }
                    // Every failure, whichever popup was shown, refreshes the revenge log for this
                    // member and the item's MATCH_SN.
                    MonoSingleton<RevengeMatchManager>.instance.RefreshRevengeMatchLog(
                                                           MonoSingleton<PCDataManager>.instance.MEMBER_IDX,
                                                           MonoSingleton<GameManager>.instance.selectedMatchLogItem.MATCH_SN);
               }
            });
    }

    public override bool DismissMode()
    {
        // Clears the searched opponent data before reporting true.
        MonoSingleton<GameManager>.instance.searchedData = null;
        return true;
    }
}
