/*
 * Skill preview panel. On entry it reads a SkillItemData stored under "SKILL" in the scene
 * manager's context and shows its localized name and description. Without a context or skill, the
 * labels are left as they are.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Champion.UI.Boxer;
using Evdebex.Skill;
using Evdebex;
using Evdebex.MatchRound;
using Evdebex.Xml;
using Evdebex.StringTable;
using Evdebex.Tournament;

namespace Champion.UI
{
	public class UISkillPreviewPanel : UIPanelActivity
	{
		[SerializeField]
		private UILabelHelper labelSkillName;

		[SerializeField]
		private UILabelHelper labelSkillDesc;

		private SkillItemData skill;

		public UISkillPreviewPanel()
			: base()
		{
		}

		public override void OnEnter()
		{
			base.OnEnter();

			Intent context = MonoSingleton<GameManager>.instance.sceneManager.GetContext();
			if (context != null)
			{
				this.skill = context.GetValue<SkillItemData>("SKILL");
			}

			if (null != skill)
			{
				if (labelSkillName != null)
				{
					labelSkillName.DoRefresh(new object[] { StringTable.Instance.GetItem(skill.Name) });
				}
				if (labelSkillDesc != null)
				{
					labelSkillDesc.DoRefresh(new object[] { StringTable.Instance.GetItem(skill.SkillDescID) });
				}
			}
		}

		/// <summary>
		/// Both the game manager's back handling and the mode manager's Back are called, in that
		/// order.
		/// </summary>
		public void OnClickExit()
		{
			MonoSingleton<GameManager>.instance.OnBackButton();
			MonoSingleton<GameModeManager>.instance.Back();
		}
	}
}
