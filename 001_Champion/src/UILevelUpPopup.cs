/*
 * Shows the character level reached and lists the rewards for it. Levels up to 100 show a plain
 * level label. Higher levels show a tier mark plus the level within the tier, and the skill point
 * guide. The level comes from the Intent's LEVEL entry. Rewards come from level-up achievements:
 * the grid is emptied before a reward row is created for each item. Cancelling is handled as OK.
 */
using UnityEngine;

using Champion.UI;

using Evdebex;
using Evdebex.StringTable;
using Evdebex.Constants;
using Evdebex.Xml;
using Evdebex.Rewards;
using Evdebex.Achievement;

using System.Collections.Generic;

using LocalizedStrings = Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>;

public class UILevelUpPopup : UIPopupActivity
{
    [SerializeField] UIGrid grid;

    [SerializeField] UIScrollView scrollView;

    [SerializeField] protected PlayMakerFSM _FSM;

	[SerializeField] GameObject basic;
	[SerializeField] UILabelHelper levelLabel;
	[SerializeField] UITexture mark;

	[SerializeField] GameObject effect;
	[SerializeField] UILabelHelper effectLevel;
	[SerializeField] UITexture effectMark;

	[SerializeField] UILabelHelper descLevel;
	[SerializeField] GameObject objSkillIcon;
	[SerializeField] GameObject objMailSendIcon;

	[SerializeField] UITable table;

    public override void OnCreate(Intent it)
    {
        int level = (int)it["LEVEL"];
        // Levels are grouped into blocks of 100, and each block above the first gets its own mark
        // texture.
        int basicLevel  = 100;



        mark.gameObject.SetActive(false);
        basic.SetActive(false);
        effect.SetActive(false);
        objSkillIcon.SetActive(false);
        objMailSendIcon.SetActive(false);
        if(level <= basicLevel) {
            basic.SetActive(true);
            levelLabel.DoRefresh(level);
            descLevel.DoRefresh(LocalizedStrings.Instance.GetItem("Event_CharacterLvUp_RewardGuide_TotalStat"));
        } else {
            // Examples: level 201 gives effectLv 1, the effect display and group "Level2". Level
            // 200 gives effectLv 0, label 100 and group "Level1". Level 250 gives label 50 and
            // group "Level2".
            int effectLv = level % basicLevel;
            mark.gameObject.SetActive(true);

            string textGroup = string.Empty;

            if(effectLv == 1) {
                effect.SetActive(true);
                effectLevel.DoRefresh(effectLv);
                textGroup = string.Format("Level{0}", level / basicLevel);
            } else if(effectLv == 0) {
                basic.SetActive(true);
                levelLabel.DoRefresh(basicLevel);
                textGroup = string.Format("Level{0}", level / basicLevel - 1);
            } else {
                basic.SetActive(true);
                levelLabel.DoRefresh(effectLv);
                textGroup = string.Format("Level{0}", level / basicLevel);
            }

            mark.SetTexture(textGroup);
            effectMark.SetTexture(textGroup);
            objMailSendIcon.SetActive(true);
            objSkillIcon.SetActive(true);
            // The skill point value is read as a double from the constant table and cast to int
            // before formatting.
            var strSkillPoint = string.Format(LocalizedStrings.Instance.GetItem("Event_CharacterLvUp_RewardGuide_SkillPoint"), (int)((BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>)ConstantTable.Instance)[ConstantsType.LevelupSkillPoint]); 
            descLevel.DoRefresh(strSkillPoint);
        }



        if(grid != null) {
            // Old reward rows are destroyed so the rows from an earlier level are not mixed with
            // the new ones.
            foreach(Transform item in grid.transform) {
                GameObjectUtils.SafeDestroy(item.gameObject);
            }
        }
        List<RewardItem> rewardItems = null;
        List<AchievementData> datas = MonoSingleton<AchievementManager>.instance.GetLevelUpAchievement(level);
        if(datas != null){
            for (int i = 0; i < datas.Count; i++)
            {
                AchievementData item = datas[i];

                // Only CharacterLevelup missions count. Every matching achievement adds all items
                // of its reward package as rows.
                if (item.missionType != MissionType.CharacterLevelup)
                {
                    continue;
                }

                rewardItems = Evdebex.Xml.BaseTable<int, List<RewardItem>, RewardContainer, RewardTable>.Instance.GetPackageItem(item.reward_package_id);

                if (rewardItems != null)
                {
                    for (int n = 0; n < rewardItems.Count; n++)
                    {
                        RewardListItem itemObj = RewardListItem.Create(grid.transform, "RewardListItem", rewardItems[n]);
                    }
                }
            }
        }
        SetOnOK( it );
    }

    /// <summary>
    /// Cancel is routed to OnOK, so closing by cancel acts like confirming.
    /// </summary>
    public override void OnCancel()
    {
        OnOK();
    }

    public override void OnClose()
    {
    }

    public override void OnUpdate()
	{
    }
}
