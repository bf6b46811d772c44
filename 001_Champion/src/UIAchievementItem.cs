/*
 * Fills one achievement row's widgets from AchievementManager. Set sets the state sprite, then the
 * title, then the description. Each step asks IsRewarded for the same ID on its own. Every
 * serialized widget is optional, and a missing one only skips its part.
 */
using System.Collections.Generic;
using Evdebex.StringTable;
using Evdebex.Xml;
using UnityEngine;

public class UIAchievementItem : MonoBehaviour
{
    [SerializeField]
    protected UILabelHelper _LabelTitle;
    [SerializeField]
    protected UILabelHelper _LabelDesc;
    [SerializeField]
    protected UISprite _SpriteState;
    [SerializeField]
    protected UISprite _SpriteBackground;

    public void Set(int achievementID)
    {
        SetStateSprite(achievementID);
        SetTitle(achievementID);
        SetDesc(achievementID);
    }
    
    protected virtual void SetStateSprite(int achievementID)
    {
        // Rewarded achievements get the first sprite and background colour, others get the second
        // pair. Each widget is null-checked separately, so a row may omit either.
        var bIsSatisfied = MonoSingleton<AchievementManager>.instance.IsRewarded(achievementID);
        if (null != _SpriteState)
            _SpriteState.spriteName = bIsSatisfied ? "TCH_ShopGUI_ico_missionS" : "TCH_ShopGUI_ico_missionF";

        if (null != _SpriteBackground)
            _SpriteBackground.color = bIsSatisfied ? new Color(0.901f, 0.701f, 0.133f) : new Color(0.831f, 0.749f, 0.631f);
    }

    protected virtual void SetTitle(int achievementID)
    {
        if (null == _LabelTitle)
            return;

        var isSatisfied = MonoSingleton<AchievementManager>.instance.IsRewarded(achievementID);
        // The title is a string-table ID chosen by reward state and resolved by SetTextWithId.
        var text = isSatisfied
            ? "Popup_GlovesInfo_MissionCondition_Completed"
            : "Popup_GlovesInfo_MissionCondition_Yet";

        _LabelTitle.SetTextWithId(text);
    }

    protected virtual void SetDesc(int achievementID)
    {
        if (null == _LabelDesc)
            return;

        var isSatisfied = MonoSingleton<AchievementManager>.instance.IsRewarded(achievementID);
        var text = AchievementManager.GetDescText(achievementID);
        // Rewarded rows show only the formatted condition text. Unrewarded rows add the
        // achievement's rate after a space, or nothing after the space when GetAchievement returns
        // null.
        if (isSatisfied)
        {
            _LabelDesc.SetTextWithId("Scene_Costum_Condition_TitleColor", text);
        }
        else
        {
            var achievement = MonoSingleton<AchievementManager>.instance.GetAchievement(achievementID);
            var rate = null != achievement
                ? achievement.rate
                : string.Empty;

            _LabelDesc.Text = string.Format("{0} {1}", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Costum_Condition_TitleColor", text), rate);
        }
    }
}
