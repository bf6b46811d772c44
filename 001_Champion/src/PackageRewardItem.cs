/*
 * Shows one package reward slot: the reward image and count, a marker for the required grade, and
 * a cleared tint. Set fills in the reward first. SetClearLevel then shows the child named after
 * the achievement type and sets the required grade. Only after that is the match result compared
 * against that grade to choose the cleared look.
 */
using MatchRound = Evdebex.MatchRound;
using Champion.UI;
using Evdebex;
using Evdebex.Achievement;
using Evdebex.Rewards;
using Evdebex.Xml;
using UnityEngine;

public class PackageRewardItem : MonoBehaviour
{
    [SerializeField]
    private Color colorClear;
    [SerializeField]
    private UISprite spriteClear;
    [SerializeField]
    private UISprite spriteSlot;
    [SerializeField]
    private UITexture textureGear;
    [SerializeField]
    private UILabel labelRewardCount;
    [SerializeField]
    private Transform clearLevel;

    private UISprite curClear;
    /// <summary>
    /// The required grade, set by SetClearLevel from the achievement type's name. It keeps its
    /// previous value when the name matches none of the three arcade grades.
    /// </summary>
    private MatchRound.MatchResultGrade curGrade;

    public void Set(MatchRound.MatchResultGradeData clearGrade, RewardItem rewardItem, AchievementType type, bool unlock)
    {
        SetRewardItem(rewardItem);
        SetClearLevel(type);

        // The comparison uses enum values, so it depends on the order in which MatchResultGrade
        // declares its grades. Example: ARCADE_A_WINNING sets curGrade to A, and with unlock true
        // the slot is cleared when the result grade is A or any grade declared after it.
        bool clear = (clearGrade.Grade >= curGrade) && unlock;
        SetClear(clear);
    }

    private void SetRewardItem(RewardItem reward)
    {
        if (textureGear != null)
        {
            textureGear.Set(reward);
        }

        if (labelRewardCount != null)
        {
            labelRewardCount.text = reward.VALUE.ToString();
        }
    }

    private void SetClearLevel(AchievementType type)
    {
        // All markers are hidden first so that only the one for this type stays visible.
        for (int i = 0; i < clearLevel.childCount; ++i)
        {
            Transform child = clearLevel.GetChild(i);
            if (child)
            {
                child.gameObject.SetActive(false);
            }
        }

        string name = type.ToString();
        // If no child has the type's name, curClear and curGrade keep their values from the
        // previous Set.
        Transform clearBg = clearLevel.Find(name);
        if (clearBg != null)
        {
            clearBg.gameObject.SetActive(true);
            curClear = clearBg.GetComponent<UISprite>();

            if (name.CompareTo("ARCADE_S_WINNING") == 0)
            {
                curGrade = MatchRound.MatchResultGrade.S;
            }
            else if (name.CompareTo("ARCADE_A_WINNING") == 0)
            {
                curGrade = MatchRound.MatchResultGrade.A;
            }
            else if (name.CompareTo("ARCADE_B_WINNING") == 0)
            {
                curGrade = MatchRound.MatchResultGrade.B;
            }
        }
    }

    private void SetClear(bool clear)
    {
        spriteClear.gameObject.SetActive(clear);

        // A cleared slot tints the gear, the marker and the slot with colorClear; otherwise they
        // are reset to white.
        Color color = Color.white;
        if (clear)
        {
            color = colorClear;
        }

        if (textureGear != null)
        {
            textureGear.color = color;
        }

        if (curClear != null)
        {
            curClear.color = color;
        }

        if (spriteSlot != null)
        {
            spriteSlot.color = color;
        }
    }
}
