/*
 * Base for skill popups. OnCreate reads SKILL_ID from the intent, looks up the static skill data
 * and enables the preview button only when the skill's Skill_Param resolves to an attack
 * attribute. Derived classes call base.OnCreate first, so skill and skillId are set before their
 * own setup runs. Preview opens the SkillPreview scene with the skill data and logs the action.
 */
using UnityEngine;
using Evdebex.Xml;
using Evdebex;
using Evdebex.GameItem;
using Evdebex.Skill;

namespace Champion.UI
{
    public class UISkillPopupBase : MonoBehaviour
    {
        protected SkillItemData skill { get; private set; }

        // Local Value
        protected int skillId
        {
            // Gives 0 when no skill data is loaded.
            get { return skill != null ? skill.Skill_ID : 0; }
        }

        [SerializeField]
        private UIButton buttonPreview = null;

        public virtual void OnCreate(Intent it)
        {
            int skill_id = it.GetValue<int>("SKILL_ID"); // skill id

            skill = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.Get(skill_id);

            UpdatePreviewButtonState();
        }

        protected void UpdatePreviewButtonState()
        {
            if (buttonPreview == null)
                return;

            bool enable = false;

            if (skill != null)
            {
                // A preview is possible only when an attack attribute can be found for the skill's
                // Skill_Param.
                AttackAttribute attr = AttackAttributeTable.FindAttackAttribute(skill.Skill_Param);

                enable = (attr != null);
            }

            buttonPreview.isEnabled = enable;
        }

        public void OnClickPreview()
        {
            Intent it = new Intent();
            it.AddIntentData<SkillItemData>("SKILL", skill);
            MonoSingleton<GameManager>.instance.Goto("SkillPreview", it);
            // Logs player level, member index, leader score, current skill points, used skill
            // points and this skill's id, in that order.
            LogManager.instance.UserAction(LogBase.ActionName.SKILL_PREVIEW, new string[] {
            PCDataManager.instance.level.ToString(),
            PCDataManager.instance.MEMBER_IDX.ToString(),
            PCDataManager.instance.LeaderScore.ToString(),
            PCDataManager.instance.SkillPoint.ToString(),
            SkillManager.instance.GetUseSkillPoint().ToString(),
                skillId.ToString()});
        }
    }
}
