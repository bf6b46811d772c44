using System.Collections.Generic;
using Evdebex.GameItem;
using Champion.Skill;
using Evdebex.Level;
using Evdebex.Skill;
using Evdebex.Stat;
using Evdebex.UserData;
using Evdebex.Vip;

/// <summary>
/// Clone is shallow: the copy shares the same skills list, skill preset, stat objects, VIP info and
/// omega set as the source, so mutating one through a reference affects both.
/// </summary>
[System.Serializable]
public class BaseCharacterData : System.ICloneable
{
  //캐릭터 이름
  public string _Name;
  //레벨
  public int _Level;
  //장착 아이템
  public string _Parts;
  //국가정보
  public string _country;
  //타이틀 ID
  public long _memberIdx;
  //vip 정보
  public VipInfo _vipInfo;
  protected OmegaSet _omegaSet;
	
  /// <summary>
  /// 장착한 스킬정보
  /// </summary>
  public List<Evdebex.Skill.BaseSkillItem> skills { get; protected set; }
  public SkillPreset skillPreset { get; protected set; }
  public virtual void SetSkills(List<Evdebex.Skill.BaseSkillItem> equipSkills, List<Evdebex.Skill.SkillSlotItem> slots)
  {
    // Keeps the caller's list by reference, so later changes to that list show up here; the other
    // overload copies into its own list instead.
    skills = equipSkills;
    // The preset is rebuilt from the default id on every call, so slots from an earlier call never
    // survive; null slots leaves an empty default preset.
    skillPreset = new SkillPreset(SkillManager.DefaultPresetId);
    if(slots != null)
      for(int i=0; i<slots.Count; ++i)
        skillPreset.Set(slots[i]);
  }

  public virtual void SetSkills(List<SkillItem> equipSkills, List<SkillSlotItem> slots)
  {
    // Reuses the existing list, so anyone holding a reference to skills sees it emptied and
    // refilled rather than replaced.
    if(skills == null)
      skills = new List<BaseSkillItem>();
    else
      skills.Clear();
    
    if(equipSkills != null)
      foreach(SkillItem info in equipSkills)
        skills.Add(info);

    skillPreset = new SkillPreset(SkillManager.DefaultPresetId);
    if(slots != null)
      for(int i=0; i<slots.Count; ++i)
        skillPreset.Set(slots[i]);
  }

  public virtual GamePlayData playData{
    get { return null; }
    set { }
  }

  public virtual int delayId{
    get {
      // Returns 0 when no AI row exists for aiUID, which covers player characters whose aiUID was
      // never set.
      var data = Evdebex.Xml.BaseTable<int, Evdebex.AI.AiData, Evdebex.AI.AiDataContainer, Evdebex.AI.AiTable>.Instance.Get(aiUID);
      if(data != null)
        return data.delayId;
      return 0;
    }
  }
  
  /**
  * 아이템 포션/부활 시간 감소 퍼센트 얻기
  */
  public virtual float GetDownReduceHp()
  {
    return 0;
  }
  #region properties
  /// <summary>
  /// Character 이름정보 
  /// </summary>
  public string name
  {
    get { return _Name; }
    set { _Name = value; }
  }
  /// <summary>
  /// Character Agency Member idx
  /// </summary>
  public long memberIdx
  {
    get { return _memberIdx; }
    set { _memberIdx = value;}
  }
  /// <summary>
  /// 장착 아이템 정보
  /// </summary>
  public string parts
  {
    get { return _Parts; }
    set { _Parts = value; }
  }

  /// <summary>
  /// 차량 타입
  /// </summary>
  public virtual string bodyShape
  {
    get { return null; }
  }

  /// <summary>
  /// ※편의 프로퍼티 : 장착 아이템 정보
  /// </summary>
  public string[] partsName
  {
    // Parts are separated by newline or semicolon; "a;b\nc" gives three names, and adjacent
    // separators yield empty entries. Throws if _Parts is null.
    get { return _Parts.Split('\n', ';'); }
  }

  /// <summary>
  /// 캐릭터 레벨 정보
  /// </summary>
  public int level
  {
    get { return _Level; }
    set { _Level = value; }
  }

  /// <summary>
  /// Starts as a zero stat set so stats is never null before SetStatData; SetStatData stores the
  /// given object itself, null included.
  /// </summary>
  StatData _Stats = new StatData(0);
  /// <summary>
  /// 스탯 정보 : 엔진 파워, 서스펜션 힘, 피니쉬 스핀, 차량무게
  /// </summary>
  public StatData stats
  {
    get { return _Stats; }
  }

  /// <summary>
  /// DB에서 지정한 설정값을 그대로 셋팅
  /// </summary>
  /// <param name="data"></param>
  public void SetStatData(StatData data)
  {
    _Stats = data;
  }

  StatData _CharStats = new StatData(0);
  /// <summary>
  /// 캐릭터에게 할당된 스탯
  /// </summary>
  public StatData charStats
  {
    get { return _CharStats; }
  }
  /// <summary>
  /// DB에서 할당된 캐릭터 고유 스탯
  /// </summary>
  /// <param name="data"></param>
  public void SetCharStatData(StatData data)
  {
    _CharStats = data;
  }

  /// <summary>
  /// 국가 코드 정보
  /// </summary>
  public string Country
  {
    get { return _country; }
    set { _country = value; }
  }

  /// <summary>
  /// 캐릭터의 AI 인덱스
  /// </summary>
  public int aiUID
  {
    get { return _AiIndex; }
    set { _AiIndex = value; }
  }
  #endregion

  #region Member Variables
  public int _AiIndex;
  #endregion

  public object Clone()
  {
    return MemberwiseClone();
  }

  public virtual bool isBot
  {
    get {
      return false;
    }
  }

  public virtual int skillAppearAddPercent
  {
    get {
      return 0;
    }
  }

  public VipInfo vipInfo
  {
    get { return _vipInfo; }
  }

  public OmegaSet omegaSet
  {
    get { return _omegaSet; }
    protected set { _omegaSet = value; }
  }
  public virtual GearItem GetGearItem(int slotIndex)
  {
    return null;
  }
  
  public virtual GearItem GetMainGearItem()
  {
    // Base GetGearItem returns null, so this is null unless a subclass supplies gear.
    return GetGearItem(GameItemManager.GloveMainSlotIndex);
  }
}
