/*
 * Fills one option row, made of a name label, a value label, a rarity sprite and skill icons, from
 * a gear option and its level value, and records which tooltip a press on the row should open.
 * Every public setter first clears both tooltip sources, so a row reused for a locked or unknown
 * option cannot open an old tooltip. Set with a value sends skill options to SetSkill and all
 * other options to SetNormal. The overloads that also take a previous value run the single-value
 * form and then may overwrite the value label. All label text passes through SetText, which either
 * assigns the text directly or inserts it into a string-table format.
 */
using UnityEngine;
using Champion.UI;
using Evdebex.GameItem;
using Evdebex.Skill;
using Evdebex.Stat;
using Evdebex.StringTable;
using Evdebex.Xml;

/// <summary>
/// 사용 중지
/// UIGearOptionItem 를 사용하세요.
/// </summary>
[System.Obsolete("UIGearOptionItem 을 사용해야 하는 것 같음")]
public class UIGloveOptionItem : MonoBehaviour
{
    [SerializeField]
    protected UILabelHelper _LabelName = null;

    [SerializeField]
    protected UILabelHelper _LabelValue = null;

    [SerializeField]
    protected UILabelHelper _labelOffsetValue = null;
    
    [SerializeField]
    protected UISprite _spriteArrow = null;
    
    [SerializeField]
    protected UISprite _spriteGrade = null;
        /// <summary>
    /// 특성 스킬 아이콘을 재활용하기위해.. 부여됐던 옵션에 대응하는 스킬 아이콘 이미지
    /// </summary>
    [SerializeField]
    protected UISprite _skillIcon;

    [SerializeField]
    protected UITexture iconSkill;

    /// <summary>
    /// _uiTable의 경우는 text로 하면 너무 복잡해져서.. 테이블로 하려고 추가
    /// </summary>
    [SerializeField]
    protected UITable _uiTable;

    /// <summary>
    /// 고유특성용 설명 레이블
    /// </summary>
    [SerializeField]
    protected UILabel _desc = null;

    /// <summary>
    /// Set only by SetNormal, and only for options that have a string id. When present, it wins
    /// over the skill id in OnTooltipPress.
    /// </summary>
    GearOption GearOptionForTooltip;
    /// <summary>
    /// -1 means there is no skill tooltip. Any id above -1 opens the skill tooltip.
    /// </summary>
    int skillIdForTooltip = -1;

    private void Start()
    {
        //사용하지않는 변수로 Active 되어있음, 에디터에서 Active false로 설정 시 코드 수정 [scene_equip_info]
        if (_spriteArrow != null)
            _spriteArrow.gameObject.SetActive(false);
    }

	public void SetLockLevel(int unlockLevel)
	{
        skillIdForTooltip = -1;
        GearOptionForTooltip = null;
        // Only the name label changes, so the value label keeps whatever text it had before. The
        // unlock level is the format argument.
        if (_LabelName != null)
            _LabelName.SetTextWithId("Popup_GlovesInfo_GlovesStatsValue_Hide", unlockLevel);
	}
	
	public void SetLockExceed(int exceedCount)
	{
        skillIdForTooltip = -1;
        GearOptionForTooltip = null;
        if (_LabelName != null)
            _LabelName.SetTextWithId("Popup_GlovesInfo_GlovesStatsValue_Hide_LimitedOverCome", exceedCount);
	}
	
	public void SetLockInvalid()
	{
        skillIdForTooltip = -1;
        GearOptionForTooltip = null;
        if (_LabelName != null)
            _LabelName.SetTextWithId("Popup_GlovesInfo_GlovesStatsValue_Default");
	}

	public void Set(GearOption option)
    {
        skillIdForTooltip = -1;
        GearOptionForTooltip = null;
        // A null option leaves the labels unchanged, but the tooltips are still cleared.
        if (option == null)
            return;
        // This format id wraps the placeholder value text in SetText.
        string optionValueFormatStringId = "Popup_GlovesInfo_GlovesOption_Unknown";
        string optionName = GearOptionTable.GetOptionName(option.Type, option.Param);
        //열쇠 옵션일 경우 옵션 이름 옆에 "(자동 부여)" 텍스트 추가 
        //지극히 개인적인 판단이지만 텍스트 추가는 함수에 하고, param 으로 옵션을 받는 것이 좋을 것 같다.
        if (option.GroupType == GearOptionGroupType.MASTER_KEY)
        {
            optionName += BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Common_GlovesOptionName_Fix");
        }
        string optionValue = BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Common_GlovesStatsValue_ExpressWay_Unknown");

        SetOptionName(optionName);
        SetOptionValue(optionValue, optionValueFormatStringId);

        UIOptionAppearInfo optionAppear = GetComponentInChildren<UIOptionAppearInfo>();
        if (optionAppear != null)
            optionAppear.Init(option);            
    }

	public void Set(GearOption option, int value)
    {
        skillIdForTooltip = -1;
        GearOptionForTooltip = null;
        // The option is read before any null check, so it must not be null here.
        bool isSkillOption = option.Type == GearOptionType.SKILL;
        if (isSkillOption)
            SetSkill(option, value);
        else
            SetNormal(option, value);
    }

    public void Set(GearOption option, int value, int prev)
    {
        skillIdForTooltip = -1;
        GearOptionForTooltip = null;
        bool isSkillOption = option.Type == GearOptionType.SKILL;
        if (isSkillOption)
            SetSkill(option, value, prev);
        else
            SetNormal(option, value, prev);
    }

    protected virtual void SetSkill(GearOption option, int value)
    {
        int param = 0;
        // Param must parse as an integer skill item id. Otherwise the method returns and the
        // labels keep their earlier text.
        if (int.TryParse(option.Param, out param) == false)
            return;

        SkillItemData skillData = MonoSingleton<SkillManager>.instance.GetSkillItemData(param);
        if (skillData == null)
            return;

        // The skill tooltip is enabled only once skill data has been found.
        skillIdForTooltip = skillData.Skill_ID;

        if (_spriteGrade != null)
        {
            _spriteGrade.spriteName = GearOptionTable.GetRarityIconName(option.Rarity);
        }

        if (iconSkill != null)
        {
            iconSkill.Set(skillData);
        }
        
        const string ColorStringID = "Popup_SkillInfo_SkillAbility_Color";
        string skillName = BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_GlovesInfo_GlovesOption_MegaPunch");
        string subName = GearOptionTable.GetOptionName(option.Type, option.Param);
        // When value equals the number of option values, the max-level format is used. For
        // example, with 5 values, value 5 gives the max text and value 3 gives the level format
        // filled with 3 and the name.
        subName = (option.OptionValues.Count == value)
            ? BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.Format("Popup_GlovesInfo_MegaPunch_Lv_Max", subName)
            : BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.Format("Popup_GlovesInfo_MegaPunch_Lv", value, subName);

        // The name and the value are both wrapped in the fixed skill color format rather than a
        // rarity color.
        SetOptionName(subName, ColorStringID);

		string optionValue = GearOptionTable.GetOptionValueString(option.Type, option.Param, value);
		SetOptionValue(optionValue, ColorStringID);
		// 새로고침해줘야 한다
		if (_uiTable != null)
			_uiTable.Reposition();
    }

    protected virtual void SetSkill(GearOption option, int value, int prev)
    {
        // The previous value is ignored here, so skill rows show only the current value unless a
        // subclass overrides this.
        SetSkill(option, value);
    }


    protected virtual void SetNormal(GearOption option, int value)
    {
        if (option == null)
            return;

		// The rarity decides both the color format for the name and value and the grade sprite.
		string colorStringID = GearOptionTable.GetRarityColorStringID(option.Rarity);
        if (_spriteGrade != null)
        {
            _spriteGrade.spriteName = GearOptionTable.GetRarityIconName(option.Rarity);
        }

        string optionName = GearOptionTable.GetOptionName(option.Type, option.Param);
        if (option.GroupType == GearOptionGroupType.MASTER_KEY)
        {
            optionName += BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Common_GlovesOptionName_Fix");
        }

        SetOptionName(optionName, colorStringID);
        string optionValue = GearOptionTable.GetOptionValueString(option.Type, option.Param, value);
        SetOptionValue(optionValue, colorStringID);

        if (_desc != null)
        {
            // 루트 오브젝트 SetActive가 모바일 GC의 원인이 되기 때문에 변경 해야함
            _desc.text = string.Empty;
            // The description format takes the string-table text for the option's StringID as its
            // argument.
            _desc.text = string.Format(BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Scene_EqiupTrade_UniqueOption_Desc"), BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem(option.StringID));
        }

        // Only options with a string id get an option tooltip on press.
        if (string.IsNullOrEmpty(option.StringID) == false)
        {
            GearOptionForTooltip = option;
        }
		// 새로고침해줘야 한다
		if (_uiTable != null)
			_uiTable.Reposition();
    }

    protected virtual void SetNormal(GearOption option, int value, int prev)
    {
        if (option == null)
            return;
        
        // The full single-value setup runs first. The value label is then written again below,
        // this time with the upgrade suffix.
        SetNormal(option, value);

        string colorStringID = GearOptionTable.GetRarityColorStringID(option.Rarity);
        string optionValue = GearOptionTable.GetOptionValueString(option.Type, option.Param, value);
		// option.paramInt is read as a stat type to look up the difference text between value and
		// prev.
		string upgradeSuffix = MonoSingleton<GameItemManager>.instance.GetGloveUpgradeValue((StatType)option.paramInt.Value, value, prev);
		if (string.IsNullOrEmpty(upgradeSuffix) == false)
		{
			// The suffix is appended directly with no separator. If it is empty, the plain value
			// text from the line above is used.
			optionValue = string.Format("{0}{1}", optionValue, upgradeSuffix);
		}
		SetOptionValue(optionValue, colorStringID);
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
    /// A null label is skipped. A null or empty format id assigns the text as is. Otherwise the
    /// text becomes the single argument of that format.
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
            var format = BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.Format(formatStringId, text);
            label.Text = format;
        }

    }

    public void Show(bool show)
    {
        if (gameObject == null)
            return;
        // The whole row object is turned on or off, and the container calls this for each row.
        gameObject.SetActive(show);
    }

    public void OnTooltipPress(GameObject obj)
    {
        // The option tooltip takes priority over the skill tooltip. If neither is set, nothing
        // opens.
        if (GearOptionForTooltip != null)
        {
            UIGloveOptionTooltip.OnTooltipStart(obj, GearOptionForTooltip);
        }
        else if (skillIdForTooltip > -1)
        {
            UISkillTooltip.OnTooltipStart(obj, skillIdForTooltip);
        }
    }

    public void OnTooltipRelease()
    {
        // The same priority as OnTooltipPress is used, so the tooltip that is closed matches the
        // one that was opened, as long as the fields have not changed in between.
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
