/*
 * Fills one row of a gear option list (name label, value label, rarity sprite and, for skill
 * options, a skill icon) and remembers what a press on the row should open as a tooltip. Every
 * public setter first clears the two tooltip fields, so a reused row never keeps the tooltip
 * target of an earlier option. The value-taking Set overloads send SKILL_LEVEL options to SetSkill
 * and all others to SetNormal. Both build their strings from GearOptionTable and pass them through
 * SetText, which wraps them in a localized format entry when a format id is given. OnTooltipPress
 * and OnTooltipRelease check the stored gear option first, then the skill id.
 */
using System;
using System.Collections.Generic;
using Champion.UI;
using Evdebex.Common;
using Evdebex.GameItem;
using Evdebex.StringTable;
using Evdebex.Xml;

using UnityEngine;


public class UIGearOptionItem : MonoBehaviour
{
	[SerializeField]
	protected UILabelHelper _LabelName;
	[SerializeField]
	protected UILabelHelper _LabelValue;
	[SerializeField]
	protected UILabelHelper _labelOffsetValue;
	[SerializeField]
	protected UISprite _spriteArrow;
	[SerializeField]
	protected UISprite _spriteGrade;
	[SerializeField]
	protected UISprite _skillIcon;

	[SerializeField]
	protected UITexture iconSkill;

    [SerializeField]
    protected UITable _uiTable;

    [SerializeField]
    protected UILabel _desc;

    /// <summary>
    /// Set only by SetNormal, and only when the option has a string id; when non-null it takes
    /// priority over the skill id in both tooltip handlers.
    /// </summary>
    private GearOption GearOptionForTooltip;

	/// <summary>
	/// -1 means no skill tooltip; SetSkill stores the looked-up skill's id here.
	/// </summary>
	private int skillIdForTooltip = -1;

    public UIGearOptionItem()
    {
    }

    /// <summary>
    /// The arrow sprite starts hidden; nothing in this class activates it again.
    /// </summary>
    void Start()
    {
        if(_spriteArrow != null)
        {
			_spriteArrow.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The lock setters only write a localized text into the name label, with the number filled in;
    /// the value label keeps whatever it showed before.
    /// </summary>
    public void SetLockLevel(int unlockLevel)
    {
		skillIdForTooltip = -1;
		GearOptionForTooltip = null;

		if(_LabelName != null)
        {
            _LabelName.SetTextWithId("Popup_GlovesInfo_GlovesStatsValue_Hide", unlockLevel);
        }
    }

    public void SetLockExceed(int exceedCount)
    {
		skillIdForTooltip = -1;
		GearOptionForTooltip = null;

		if (_LabelName != null)
        {
            _LabelName.SetTextWithId("Popup_GlovesInfo_GlovesStatsValue_Hide_LimitedOverCome", exceedCount);
        }
    }

    public void SetLockInvalid()
    {
		skillIdForTooltip = -1;
		GearOptionForTooltip = null;

		if (_LabelName != null)
        {
            _LabelName.SetTextWithId("Popup_GlovesInfo_GlovesStatsValue_Default");
        }
    }

	/// <summary>
	/// Shows an option whose value is not yet known: the name and the unknown value text are
	/// written to the labels.
	/// </summary>
	public void Set(GearOption option)
	{
		skillIdForTooltip = -1;
		GearOptionForTooltip = null;

		if (option == null)
			return;

		// The same unknown-state format id is used for both labels, so name and value get one
		// shared look.
		string colorId = "Popup_GlovesInfo_GlovesOption_Unknown";

		var optionName = GearOptionTable.GetOptionName(option.Type, option.Param);

		if (option.GroupType == GearOptionGroupType.OPTION_GROUP_FIX)
		{
			optionName += BaseTable<LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Common_GlovesOptionName_Fix");
		}

		var unknownValue = BaseTable<LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>
			.Instance.GetItem("Common_GlovesStatsValue_ExpressWay_Unknown");

		SetOptionName(optionName, colorId);
		SetOptionValue(unknownValue, colorId);

        // The tooltip component is searched in this row's children on every call; without one, the
        // row has no tooltip for an unknown option, because both tooltip fields stay cleared.
        var tooltipTrigger = gameObject.GetComponentInChildren<UIOptionAppearInfo>();
		if (tooltipTrigger != null)
        {
            tooltipTrigger.Init(option);
        }

	}

	/// <summary>
	/// No prev value is given here, so the non-skill path shows no upgrade difference.
	/// </summary>
	public void Set(GearOption option, int value)
	{
		skillIdForTooltip = -1;
		GearOptionForTooltip = null;

		var isSkill = option.Type == GearOptionType.SKILL_LEVEL;
		if (isSkill == true)
		{
			SetSkill(option, value);
		}
		else
		{
			SetNormal(option, value);
		}
	}

	/// <summary>
	/// With prev, the non-skill path appends an upgrade difference to the value; skill options
	/// ignore prev.
	/// </summary>
	public void Set(GearOption option, int value, int prev)
	{
		skillIdForTooltip = -1;
		GearOptionForTooltip = null;

		var isSkill = option.Type == GearOptionType.SKILL_LEVEL;
		if (isSkill == true)
		{
			SetSkill(option, value, prev);
		}
		else
		{
			SetNormal(option, value, prev);
		}
	}

	/// <summary>
	/// Both labels must be assigned, since they are written here without the null check that
	/// SetText does.
	/// </summary>
	public void Clear()
	{
		skillIdForTooltip = -1;
		GearOptionForTooltip = null;

		_LabelName.Text = string.Empty;
		_LabelValue.Text = string.Empty;
	}

	virtual protected void SetSkill(GearOption option, int value)
	{
		// Param holds the skill id as text; a non-numeric Param or an unknown skill returns early,
		// leaving the labels as they were and only the cleared tooltip fields changed.
		var skillIdAsInt = 0;
		if (int.TryParse(option.Param, out skillIdAsInt) == false)
			return;
		var skillItemData = MonoSingleton<SkillManager>.instance.GetSkillItemData(skillIdAsInt);
		if (skillItemData == null)
			return;

		// Storing the id enables the skill tooltip in OnTooltipPress.
		skillIdForTooltip = skillItemData.Skill_ID;

		if (_spriteGrade != null)
		{
			_spriteGrade.spriteName = GearOptionTable.GetRarityIconName(option.Rarity);
		}
		
		if (iconSkill != null)
			iconSkill.Set(skillItemData);

		var skillColorId = "Popup_SkillInfo_SkillAbility_Color";

		var optionTitle = BaseTable<LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>
			.Instance.GetItem("Popup_GlovesInfo_GlovesOption_MegaPunch");

		var skillName = GearOptionTable.GetOptionName(option.Type, option.Param);
		// A level equal to the count of OptionValues counts as max. For example, with 5 values,
		// value 5 uses the Lv_Max format with only the name, while value 3 uses the Lv format with
		// level 3 and the name.
		skillName = option.OptionValues.Count == value ?
			BaseTable<LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.Format("Popup_GlovesInfo_MegaPunch_Lv_Max", skillName) :
			BaseTable<LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.Format("Popup_GlovesInfo_MegaPunch_Lv", value, skillName);

		SetOptionName(skillName, skillColorId);

		var optionValue = GearOptionTable.GetOptionValueString(option.Type, option.Param, value);

		SetOptionValue(optionValue, skillColorId);

		// Repositioning the table lets the layout follow the new label sizes.
		if (_uiTable != null)
			_uiTable.Reposition();
	}

	/// <summary>
	/// prev plays no part for skills; the row looks the same as after the two-argument call.
	/// </summary>
	virtual protected void SetSkill(GearOption option, int value, int prev)
	{
		SetSkill(option, value);
	}
	
	virtual protected void SetNormal(GearOption option, int value)
	{
		if (option == null)
			return;

		// The rarity chooses the format id that styles both name and value.
		var rarityColorStringId = GearOptionTable.GetRarityColorStringID(option.Rarity);

		if (_spriteGrade != null)
		{
			_spriteGrade.spriteName = GearOptionTable.GetRarityIconName(option.Rarity);
		}

		var optionName = GearOptionTable.GetOptionName(option.Type, option.Param);

		// Options in the fixed group get a localized suffix after the name, the same as in
		// Set(GearOption).
		if (option.GroupType == GearOptionGroupType.OPTION_GROUP_FIX)
		{
			optionName += BaseTable<LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Common_GlovesOptionName_Fix");
		}

		SetOptionName(optionName, rarityColorStringId);

		var optionValue = GearOptionTable.GetOptionValueString(option.Type, option.Param, value);

		SetOptionValue(optionValue, rarityColorStringId);

		if (_desc != null)
		{
			_desc.text = string.Empty;
			// The option's localized string-id text is placed into a shared description format.
			_desc.text = string.Format(Evdebex.Xml.BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Scene_EqiupTrade_UniqueOption_Desc"), Evdebex.Xml.BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem(option.StringID));
		}

		// Only options with a string id get a glove tooltip; for the others both tooltip fields
		// stay cleared, so a press does nothing.
		if (string.IsNullOrEmpty(option.StringID) == false)
		{
			GearOptionForTooltip = option;
		}

        if (_uiTable != null)
            _uiTable.Reposition();
    }

	virtual protected void SetNormal(GearOption option, int value, int prev)
	{
		if (option == null)
			return;

		// The full normal layout is drawn first; the value label is then rewritten below with the
		// upgrade difference appended.
		SetNormal(option, value);

		var rarityColorStringId = GearOptionTable.GetRarityColorStringID(option.Rarity);

		var optionValue = GearOptionTable.GetOptionValueString(option.Type, option.Param, value);

		// paramInt is read as a stat type, and the manager returns a text for the change from prev
		// to value; it is appended only when not empty.
		var gearOffset = MonoSingleton<GameItemManager>.instance.GetGloveUpgradeValue((Evdebex.Stat.StatType)(option.paramInt.Value), value, prev);

		if (string.IsNullOrEmpty(gearOffset) == false)
		{
			optionValue = string.Format("{0}{1}", optionValue, gearOffset);
		}
		SetOptionValue(optionValue, rarityColorStringId);
	}

	protected void SetOptionName(string text, string formatStringId = null)
	{
		SetText(_LabelName, text, formatStringId);
	}

	protected void SetOptionValue(string text, string formatStringId = null)
	{
		SetText(_LabelValue, text, formatStringId);
	}

	/// <summary>
	/// With a non-empty format id, text becomes the argument of that localized format; with a null
	/// or empty id it is shown as is.
	/// </summary>
	protected void SetText(UILabelHelper label, string text, string formatStringId)
	{
		if (label == null)
			return;

		if (string.IsNullOrEmpty(formatStringId))
		{
			label.Text = text;
		}
		else
		{
			label.Text = BaseTable<LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.Format(formatStringId, text);
		}
	}

	public void Show(bool show)
    {
        if (gameObject == null)
            return;

        gameObject.SetActive(show);

    }

    /// <summary>
    /// The glove tooltip comes first; a skill tooltip starts only when no gear option is stored and
    /// the skill id is 0 or more.
    /// </summary>
    public void OnTooltipPress(GameObject obj)
	{
		if (GearOptionForTooltip != null)
		{
			UIGloveOptionTooltip.OnTooltipStart(obj, GearOptionForTooltip);
		}
		else if (skillIdForTooltip > -1)
		{
			Champion.UI.UISkillTooltip.OnTooltipStart(obj, skillIdForTooltip);
		}
	}

	/// <summary>
	/// Uses the same checks as OnTooltipPress, so the end call matches the started tooltip as long
	/// as no setter ran between press and release.
	/// </summary>
	public void OnTooltipRelease()
	{
		if (GearOptionForTooltip != null)
		{
			UIGloveOptionTooltip.OnTooltipEnd();
		}
		else if (skillIdForTooltip > -1)
		{
			UISkillTooltip.OnTooltipEnd();
		}
	}
}
