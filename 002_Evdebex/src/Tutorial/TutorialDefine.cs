/*
 * Enumerations for the tutorial system: check timings, flow and trigger kinds, tutorial
 * identifiers, and tutorial and indicator states. Each is a plain zero-based enum, so its first
 * member is the default and every stored number depends on declared order.
 */
namespace Evdebex.Tutorial
{
    public enum CheckTimingType
    {
        /// <summary>
        /// ENTER_MODE here is 0, while TriggerKindType.ENTER_MODE is 2; the names match but the
        /// numbers do not, so a cast between the two enums does not map one to the other.
        /// </summary>
        ENTER_MODE,
        EVENT_BUTTON_INTENSETRAINING_SUCCESS,
        EVENT_BUTTON_EXTREMETRAINING_SUCCESS,
        EVENT_BUTTON_TRAININGDONE_SUCCESS,
        EVENT_BUTTON_REWARDPOPUP_ORDER_SUCCESS,
        EVENT_BUTTON_REWARDPOPUP_GETITNOW_SUCCESS,
        BUTTON_REWARDBOXOPENPOPUP_CLAIMALL,
        CLIENTPROCESS_TRAININGDONE,
        BUTTON_MEMBERSHIP,
        BUTTON_BOXGRADEPOPUP_EXIT,
        EVENT_BUTTON_ARCADEEXHIBITIONMODEFIGHT_SUCCESS,
        EVENT_BUTTON_REWARDPOPUP_ORDER_SUCCESS_NOTUTORIALBOX,
        EVENT_BUTTON_REWARDPOPUP_PICKUP_SUCCESS,
        BUTTON_REWARDPOPUP_EXIT,
        BUTTON_WHEELS,
        BUTTON_ENTOURAGE,
        EVENT_BUTTON_OMEGA_FUSION_UNLOCK,
        FTUploadTutorial,
        END_TRY_SKILLTRAINING,
        FirstTimeBox,
        SKILLTRAIN,
        FourthTimeBox,
        GEAR_OMEGA_OPEN,
        CLICK_SKILL_TRAINING_TIMER,
        ENTER_SKILLTRAINING_SCENE,
        FifthTimeBox,
        MENU_RETURN,
        SecondTimeBox,
        SuperRichSecondTabGuide,
        SuperRichThirdTabGuide,
        TID37_ARCADE_Main_FIGHT_START_BTN_ST,
    }

    public enum FlowKindType
    {
        STORYTELLING,
        CUSTOM_QUICKMENU_USE,
        CUSTOM_TRAINING_WAITING
    }

    public enum TriggerKindType
    {
        TUTORIAL_COMPLETE,
        ACHIEVEMENT_COMPLETE,
        ENTER_MODE,
        EXIT_PREFAB,
        HOLDING_PROMOTERMATCH,
        HAVE_SAMEGEAR,
        UPGRADEREADY_SAMEGEAR,
        TAP_OBJECT,
        HAVE_SCOIN,
        GET_TIMEBOX,
        HAVE_VIPCOLLECTION,
        CURRENT_TIER,
        GETWAIT_SP,
        SP_TRAININGTIME,
        SP_TRAINING_POSSIBLE,
        BOX_DELIVERING,
        DELIVERYSHORTCUT_HAVEIT,
        PICKUP_USED
    }

    /// <summary>
    /// INVALID is 0, so an unset TutorialID reads as INVALID; inserting a member shifts every later
    /// number.
    /// </summary>
    public enum TutorialID
    {
        INVALID,
        MAXIMUM_LEVEL,
        ARCADE_NPC_1,
        ARCADE_NPC_2,
        SKILL_SHOP,
        GACHA,
        GLOVE_LEVEL_UP,
        GLOVE_EQUIP,
        CHAMPION_LEAGUE,
        CHAMPION_LEAGUE_POPUP,
        COACH,
        COSTUME,
        GLOVE_CHANGE,
        SURVIVAL_MODE,
        GLOVE_EXCEED,
        GLOVE_COMBINE,
        SUB_GLOVE_EQUIP,
        MEGAPUNCH,
        BREAKTIME,
        SKILL_EXPERIENCE,
        RELAY_MATCH,
        RELAY_MATCH_SPEED,
        RELAY_MATCH_AUTO_BUTTON,
        PROFILE,
        RELAY_MATCH_END,
        REVIEW,
        ID_2,
        ID_10,
        FUNCTION_BREAKTIME,
        Gacha_Select_Rare_Tab_03,
        ID_7,
        InGameMaximumLv,
        OpenBox_Tutorial,
    }

    /// <summary>
    /// NONE 0, PLAYING 1, CLEAR 2, WAIT 3; WAIT sorts after CLEAR, so a test such as state &gt;=
    /// CLEAR also matches WAIT.
    /// </summary>
    public enum eTutorialState
    {
        NONE,
        PLAYING,
        CLEAR,
        WAIT
    }

    /// <summary>
    /// Has the same first three numbers as eTutorialState, minus WAIT, so a cast between the two
    /// keeps NONE, PLAYING and CLEAR; a cast of WAIT (3) gives a value with no name here.
    /// </summary>
    public enum eiNDICATORState
    {
        NONE,
        PLAYING,
        CLEAR
    }
}
