/*
 * Opponent snapshot holding profile text, a picture texture, gloves, armor, skills, clan skills,
 * VIP info, trophies, character and body type. Because it is a struct, a copy duplicates the
 * fields, but its List fields still refer to the same lists.
 */
using System.Collections.Generic;

public struct stOpponentData
{
	public string name;
	public string url;
	public string country;
	public UnityEngine.Texture picture;
	public Evdebex.GameItem.GearItem mainGlove;
	public List<Evdebex.GameItem.GearItem> subGloves;
	public List<Evdebex.GameItem.GearItem> armor;
	public List<Evdebex.Skill.BaseSkillItem> skills;
	public Champion.Skill.SkillPreset skillPreset;
	public List<Evdebex.Clan.ClanSkillItem> clanSkills;
	public Evdebex.Clan.ClanSkillSlotItem clanSkillSlot;
	public Evdebex.Vip.VipInfo vipInfo;
	public long trophy;
	public Evdebex.Skill.SkillItemData skill;
	public Character character;
	public OpponentType type;
	public BodyShapeType bodyType;
	public long memberIdx;
}
