/// <summary>
/// Help popup kinds with implicit values from zero, so inserting a member shifts every later value.
/// </summary>
public enum HelpPopupType
{
    GloveShop,
    SkillShop,
    TrainingShop,
    GloveDictionary,
    Opponent,
    OpponentArcade,
	SkillPreset,
	Clan,
    ClanJoin,
    ClanBenefits,
	ClanAttendRewardHelp,
	GearOptionChange,
    ClanRemainAttackCount,
    EventLeague,
    EventDifficultySelect,
	ClanSkill,
	ClanExhibition,
}
