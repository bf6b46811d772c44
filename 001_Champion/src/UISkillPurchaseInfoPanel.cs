/*
 * Shows skill purchase info inside a tab panel. Entering with an intent loads the skill's table
 * data by SKILL_ID, and the confirmation button closes the current popup through the popup
 * manager. GetAchievementRateFormat turns an achievement and its data into display text: either a
 * current-of-needed count or a fixed check text, chosen by the achievement type.
 */
using Champion;
using Evdebex.Achievement;
using Evdebex.Skill;
using UnityEngine;

public class UISkillPurchaseInfoPanel : UITabPanel
{
    #region Fields
    [SerializeField]
    private UILabel _unlockAchvText;
    [SerializeField]
    private UILabel _curAchvText;

    private int skill_id;
    private SkillItemData skillData;
    private AchievementData unlockAchievement;
    #endregion

    #region UIPanel
    protected override void OnEnterPanel(Intent intent)
    {
        // The intent must carry SKILL_ID; its value is cast straight to int.
        skill_id = (int)intent["SKILL_ID"];
        skillData = MonoSingleton<SkillManager>.instance.GetSkillItemData(skill_id);
    }

    protected override void OnLeavePanel()
    {
    }

    protected override void OnClose()
    {
    }
    #endregion

    #region UI Event Handling
    public void OnConfirmationClick() {
        MonoSingleton<UIPopupManager>.instance.ClosePopup();
    }
    #endregion

    #region String Format
    protected string GetAchievementRateFormat(Achievement achievement, AchievementData data)
    {
        // Returned unchanged when either argument is null or when the type is in neither group
        // below.
        string result = "ERROR";

        if (achievement == null || data == null)
            return result;

        switch (data.AchievementType)
        {
            case AchievementType.DISTANCE:
            case AchievementType.LIMBO_JUMP_DISTANCE:
            case AchievementType.LIMBO_SLIDE_DISTANCE:
            case AchievementType.RUN_STATUS_COMPLETE:
            case AchievementType.SWIMMING_SWIM_DISTANCE:
            case AchievementType.COLLECTION_TARGET_COUNT:
            case AchievementType.RUNNING_RECORD:
            case AchievementType.WALL_JUMP_COUNT:
            case AchievementType.FALL_DISTANCE:
            case AchievementType.CLIFF_HANG_DISTANCE:
            case AchievementType.ITEM_COLLECT:
            case AchievementType.ITEM_USE:
            case AchievementType.CLEAR_RUN_STATUS:
            case AchievementType.COMPLETE_ONE_WITH_NATURE_TIME:
            case AchievementType.COMPLETE_WITHOUT_RESURRECTION:
            case AchievementType.OTHERS_OVERTAKED_COUNT:
            case AchievementType.OVERTAKE_COUNT:
            case AchievementType.REPAIR_CREW_FOR_ONE_TIME:
            case AchievementType.RESURRECT_CREW:
            case AchievementType.WIN_COUNT:
            case AchievementType.WIN_GAME_AFTER_CRASH:
            case AchievementType.SKILL_LEARN_COUNT:
            case AchievementType.SKILL_LEVEL:
            case AchievementType.TRAINING_COUNT:
            case AchievementType.PLAY_COUNT:
            case AchievementType.LOGIN_COUNT:
            case AchievementType.EQUIPMENT_UPGRADE_COUNT:
            case AchievementType.FRIEND_COUNT:
                result = Evdebex.StringTable.StringTable.Instance.Format("Popup_SkillInfo_LearnMissionCondition_Title_AchievementRate", achievement.currentCount, achievement.completeCount);
                break;
            // These types show a fixed check text without counts.
            case AchievementType.DATE:
            case AchievementType.REPAIR_EQUIPMENT_COUNT:
            case AchievementType.FIRST_WIN_OR_LAST_LOSE:
            case AchievementType.CONTINUATION_WIN_OR_LOSE:
            case AchievementType.COACH_LEVEL:
            case AchievementType.ONLY_FISRT_ACCESS:
                result = Evdebex.StringTable.StringTable.Instance.GetItem("Popup_SkillInfo_LearnMissionCondition_Title_AchievementCheck");
                break;
        }

        return result;
    }
    #endregion
}
