/*
 * Slides an attack-info tooltip between a hidden spot at x -300 and a shown spot at x 310, both at
 * y -130, and fills its result label. TryMovingTooltip flips toolTipState and tweens the object
 * over 0.3 s. ButtonAlphaAnimation wraps that move with changes to the panel alpha, and
 * InitInfoToolTip puts everything back to the hidden state. SetAttackResult picks one localized
 * result word from an AttackResult.
 */
using Champion.UI;
using Evdebex.GameItem;
using Evdebex.Rewards;
using Evdebex.StringTable;
using TelteRex;
using TelteRex.Util;
using Evdebex.Shop;
using Evdebex.Xml;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIAttackInfoTooltip : MonoBehaviour
{
	private enum AttackInfoState
	{
		OnSlide,
		OffSlide
	}

	[SerializeField]
	protected UILabel attackResultLabel;
	[SerializeField]
	protected UILabel attackResultValue;
	[SerializeField]
	protected UILabel normalDamageLabel;
	[SerializeField]
	protected UILabel normalDamageValue;
	[SerializeField]
	protected UILabel upperDamageLabel;
	[SerializeField]
	protected UILabel upperDamageValue;
	[SerializeField]
	protected UILabel skillDamageLabel;
	[SerializeField]
	protected UILabel skillDamageValue;
	[SerializeField]
	protected UILabel weavingDamageLabel;
	[SerializeField]
	protected UILabel weavingDamageValue;
	[SerializeField]
	protected UILabel totalDamageLabel;
	[SerializeField]
	protected UILabel totalDamageValue;
	[SerializeField]
	protected UIPanel tweenAlpha;
	[SerializeField]
	protected BoxCollider boxCollider;
	private const float delay = 0.3f;
	/// <summary>
	/// Starts at OffSlide to match the x -300 position that InitInfoToolTip sets, so the first
	/// TryMovingTooltip call slides the tooltip in.
	/// </summary>
	private UIAttackInfoTooltip.AttackInfoState toolTipState = UIAttackInfoTooltip.AttackInfoState.OffSlide;
	private bool firstShowToolTip = true;

	public UIAttackInfoTooltip()
	{
	}

	public void InitInfoToolTip()
	{
		// Any running TweenPosition is destroyed first, so it cannot keep moving the object after
		// the position below is set.
		TweenPosition component = base.GetComponent<TweenPosition>();
		if (component != null)
		{
			UnityEngine.Object.Destroy(component);
		}
		this.boxCollider.enabled = true;
		base.transform.localPosition = new Vector3(-300f, -130f, 0f);
		this.tweenAlpha.alpha = 1f;
		this.firstShowToolTip = true;
		this.toolTipState = UIAttackInfoTooltip.AttackInfoState.OffSlide;
	}

	private void OnSlideAttackInfo()
	{
		// Started by name with the state from before the move, and the coroutine picks its alpha
		// order from that value.
		base.StartCoroutine("ButtonAlphaAnimation", this.toolTipState);
	}

	public void TryMovingTooltip()
	{
		// Each call flips the state. The collider is off while the tooltip is shown and back on
		// while it is hidden.
		if (this.toolTipState == UIAttackInfoTooltip.AttackInfoState.OffSlide)
		{
			TweenPosition.Begin(base.gameObject, 0.3f, new Vector3(310f, -130f, 0f));
			this.toolTipState = UIAttackInfoTooltip.AttackInfoState.OnSlide;
			this.boxCollider.enabled = false;
		}
		else
		{
			TweenPosition.Begin(base.gameObject, 0.3f, new Vector3(-300f, -130f, 0f));
			this.toolTipState = UIAttackInfoTooltip.AttackInfoState.OffSlide;
			this.boxCollider.enabled = true;
		}
	}

	private IEnumerator ButtonAlphaAnimation(UIAttackInfoTooltip.AttackInfoState state)
	{
		this.firstShowToolTip = false;
		// Waits one frame before changing anything.
		yield return null;
		// When sliding in (the state was OffSlide), alpha drops to 0 at once. When sliding out,
		// alpha returns to 1 only after a 0.3 s wait, the same length as the tween, so it
		// reappears once the move ends.
		if (state == UIAttackInfoTooltip.AttackInfoState.OffSlide)
		{
			this.tweenAlpha.alpha = 0f;
			this.TryMovingTooltip();
		}
		else
		{
			this.TryMovingTooltip();
			yield return YieldInstructionCache.WaitForSeconds(0.3f);
			this.tweenAlpha.alpha = 1f;
		}
		yield break;
	}

	private void SetAttackResult(AttackResult result)
	{
		// MegaPunch shows the MegaPunch text and skips every other check.
		if (result.type == AttackResultType.MegaPunch)
		{
			this.attackResultValue.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_SkillPractice_LastDamageBox_Guide_ValueColor", new object[]
			{
				BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Details_GameResult_MegaPunch")
			});
		}
		else
		{
			// Without MegaPunch, later checks overwrite earlier ones, so Blocked wins over
			// Counter, Counter over Critical, and Critical over Normal. For example, isHit and
			// isCritical with type Block ends as Blocked. Critical is used only when isCounter is
			// false, and if no check matches, the label keeps its old text.
			if (result.isHit)
			{
				this.attackResultValue.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_SkillPractice_LastDamageBox_Guide_ValueColor", new object[]
				{
					BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_SkillPractice_LastDamageBox_DecisionGuide_Normal")
				});
			}
			if (result.isCounter)
			{
				this.attackResultValue.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_SkillPractice_LastDamageBox_Guide_ValueColor", new object[]
				{
					BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_SkillPractice_LastDamageBox_DecisionGuide_Counter")
				});
			}
			else if (result.isCritical)
			{
				this.attackResultValue.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_SkillPractice_LastDamageBox_Guide_ValueColor", new object[]
				{
					BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_SkillPractice_LastDamageBox_DecisionGuide_Critical")
				});
			}
			if (result.type == AttackResultType.Block || result.type == AttackResultType.PerfectBlock)
			{
				this.attackResultValue.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_SkillPractice_LastDamageBox_Guide_ValueColor", new object[]
				{
					BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_SkillPractice_LastDamageBox_DecisionGuide_Blocked")
				});
			}
		}
	}
}
