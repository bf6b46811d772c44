/*
 * Character data for a player. It wraps a ProfileData and adds leader score, division, gold, VIP,
 * gear, costume and clan skill state. SetProfileData must run before any property that reads the
 * profile (experience, NationID, Thumbnail_Url, Reply, isVisibleProfile, isFriend, isBot), because
 * each one dereferences it. LoadReceivedEquipData parses costumes, the gear list and the main
 * glove from server JSON. RefreshEquipData then applies them to a Character through
 * GameItemManager. GetGearItem maps slot numbers onto the main glove and the sub gear list.
 */
using System.Collections.Generic;
using UnityEngine;
using Evdebex.UserData;
using System;

using Evdebex.Clan;
using Evdebex.Vip;
using Evdebex.SuperRich;
using Evdebex.GameItem;
using Evdebex.Security;
using Evdebex.CostumeSet;
using static Evdebex.Common.CommonLogicFunc;
using Evdebex.StringTable;
using Evdebex.ProfileItem;
using Evdebex.Xml;
using TelteRex.LitJson;

[Serializable]
public class PcCharacterData : BaseCharacterData
{
    private ProfileData profile;
    public long _leaderScore;
    /// <summary>
    /// New players start in division 1 until a value is assigned.
    /// </summary>
    public int _currentDivision = 1;

    private int _playCount;
    protected long _lootableGold = 0;
    protected int _rewardBoxCount;
    protected VipInfo _vipInfo = null;///< VIP状況
    protected long _lootedGold = 0;
    protected int _lootableGoldRandomSeed = 0;
    protected long _acquirableLeaderScore = 0;

    protected GearItem _equipGearItem = null;
    protected List<InventoryItem> _costumeList = null;

    protected List<GearItem> _subGloveList = null;
    protected List<GearItem> _armorItemList = null;

    protected CostumeSetInfoExt _costumeSetInfo;

    public List<ClanSkillItem> clanSkillList;
    public ClanSkillSlotItem clanSkillSlot;

    protected GamePlayData _playData;
    protected SuperRichSlot _superRichData = null;

    public SuperRichSlot SuperRichSlotData
    {
        get { return _superRichData; }
        set
        {
            _superRichData = value;
        }
    }

    public PcCharacterData()
    {
        // default ctor
    }

    /// <summary>
    /// Play data.
    /// </summary>
    public override GamePlayData playData
    {
        get
        {
            return _playData;
        }
        set
        {
            this._playData = value;
        }
    }

    public override int delayId
    {
        get
        {
            // The long leader score is cast to int for the delay id.
            return (int)LeaderScore;
        }
    }

    /// <summary>
    /// コスチューム
    /// </summary>
    public List<InventoryItem> costumeList
    {
        get
        {
            return _costumeList;
        }
        set
        {
            _costumeList = value;
        }
    }

    /// <summary>
    /// グラブ
    /// </summary>
    public GearItem equipGearItem
    {
        get
        {
            return _equipGearItem;
        }

        set
        {
            _equipGearItem = value;
        }
    }

    /// <summary>
    /// オプション
    /// </summary>
    public List<Evdebex.GameItem.GearItem> subGearItems
    {
        get
        {
            return _subGloveList;
        }
        set
        {
            _subGloveList = value;
        }
    }

    public CostumeSetInfoExt costumeSetInfo {
        get
        {
            return _costumeSetInfo;
        }
        set
        {
            _costumeSetInfo = value;
        }
    }

    public List<Evdebex.GameItem.GearItem> armorItem
    {
        get
        {
            return _armorItemList;
        }
        set
        {
            _armorItemList = value;
        }
    }

    public float experience
    {
        get
        {
            return profile.LevelExp;
        }
    }

    public long lootableGold
    {
        get
        {
            return _lootableGold;
        }
        set
        {
            _lootableGold = value;
        }
    }

    public VipInfo vipInfo
    {
        get
        {
            return _vipInfo;
        }
        set
        {
            this._vipInfo = value;
        }
    }


    public OmegaSet omegaSet
    {
        get
        {
            return _omegaSet;
        }
        set
        {
            this._omegaSet = value;
        }
    }

    public long lootedGold
    {
        get
        {
            return _lootedGold;
        }
        set
        {
            _lootedGold = value;
        }
    }

    public long acquirableLeaderScore
    {
        get
        {
            return _acquirableLeaderScore;
        }
        set
        {
            _acquirableLeaderScore = value;
        }
    }

    public int CurDivision
    {
        get { return _currentDivision; }
        set
        { _currentDivision = value; }
    }

    public long LeaderScore
    {
        get { return _leaderScore; }
        set
        { _leaderScore = value; }
    }

    public int PlayCount
    {
        get
        {
            return _playCount;
        }
        set
        {
            _playCount = value;
        }
    }

    public string NationID
    {
        get { return profile.NationID; }
    }

    public string Thumbnail_Url
    {
        get
        {
            return profile.ProfileImageUrl;
        }
        set
        {
            // The assigned value is converted by ProfileItemTable before it is stored, so the
            // getter returns the converted path, not the raw value.
            profile.ProfileImageUrl = ProfileItemTable.Instance.ParsingUrl2Path(value);//16.11.07 통합 파스를 프로필에 설정
        }
    }

    public string Reply
    {
        get
        {
            // Banned words are masked with '*' on every read, and the stored intro message stays
            // unchanged.
            return BannedWordTable.Instance.Replace(profile.IntroMessage, '*'); //親愛チェック
        }
    }

    public bool isVisibleProfile
    {
        get
        {
            return this.profile.IsVisibleProfileImg;
        }

    }

    public bool isFriend
    {
        get
        {
            // Friend status is looked up by member index on each read and is not cached.
            return TelteRex.MaldivesFriend.IsExist(profile.MemberIdx);
        }
    }

    #region override

    public override bool isBot
    {
        get
        {
            return Evdebex.Common.CommonLogicFunc.IsBotData(profile.MemberIdx);
        }
    }


    #endregion

    #region public method

    public void SetProfileData(ProfileData _profile)
    {
        // A null profile is ignored, and any profile set earlier is kept.
        if (_profile == null)
            return;

        this.profile = _profile;
        // Copies the profile's country, name, level and member index into the base fields, so
        // those stay in step with the profile.
        _country = profile.Country;
        _Name = profile.UserName;
        _Level = profile.Level;
        _memberIdx = _profile.MemberIdx;
    }

    public void SetPlayData(GamePlayData newData)
    {
        this.playData = newData;
    }

    /// <summary>
    /// gameDataのEquip情報をキャラクターに反映させるために一部のEquipデータをパース
    /// </summary>
    public void LoadReceivedEquipData(TelteRex.LitJson.JsonData equip)
    {
        if (equip == null)
            return;

        _costumeList = JsonMapper.ToObject<List<InventoryItem>>(equip["EQUIP_COSTUMES"].ToJson());
        _subGloveList = JsonMapper.ToObject<List<GearItem>>(equip["GEAR_LIST"].ToJson());
        // Must run after _subGloveList is assigned on the line above, because GetMainGlove
        // searches that list for the slot's glove serial.
        _equipGearItem = GetMainGlove(JsonMapper.ToObject<Evdebex.GameItem.GearSlotItem>(equip["GEAR_SLOT"].ToJson()));
    }

    public GearItem GetMainGlove(GearSlotItem item)
    {
        // Returns the first gear in the sub glove list whose sn equals the slot's GloveSn, or null
        // when none matches. _subGloveList must be non-null.
        var sn = item.GloveSn;
        foreach (GearItem gear in _subGloveList)
        {
            if (gear.sn == sn)
            {
                return gear;
            }
        }
        return null;
    }

    public void SetClanSkillDatas(List<ClanSkillItem> clan_skill_list, ClanSkillSlotItem clan_skill_slot)
    {
        this.clanSkillList = clan_skill_list;
        this.clanSkillSlot = clan_skill_slot;
    }



    /// <summary>
    /// キャラクターの装備を再度適用する。
    /// 基本的にGameItemからしか呼ばれない
    /// </summary>
    /// <param name="target">Target.</param>
    public void RefreshEquipData(Character target, bool applyCostume = true)
    {
        if (applyCostume)
        {
            // A null or empty costume list falls back to the default costumes instead of leaving
            // the target unchanged.
            if (this._costumeList != null && this._costumeList.Count > 0)
            {
                GameItemManager.ApplyCostumes(target, this._costumeList);
            }
            else
            {
                GameItemManager.ApplyDefaultCostumes(target);
            }
        }

        // The glove is applied only when it has a nonzero id and level.
        if (equipGearItem != null && equipGearItem.id != 0 && equipGearItem.level != 0)
        {
            // Bots may carry a glove with serial 0, but a player's glove needs a nonzero serial.
            // Gear options are applied only together with the glove.
            if (isBot == true || equipGearItem.sn != 0)
            {
                GameItemManager.instance.ApplyGlove(target, equipGearItem);
                GameItemManager.instance.ApplyGearOptions(target, subGearItems, omegaSet);
            }
        }
    }

    #endregion

    #region Others

    public override float GetDownReduceHp()
    {
        // プレイヤーのダメージ軽減値
        if (Constants.available)
        {
            // Uses the player ratio from Constants when that table is available, and the base
            // value otherwise.
            return Constants.instance.playerHpDeducationRatio;
        }
        return base.GetDownReduceHp();
    }

    #endregion

    public override GearItem GetGearItem(int slotIndex)
    {
        // The slot number equal to defaultSubGloveSlotCount returns the main glove. Other slots
        // are 1-based into subGearItems, so slot 1 maps to subGearItems[0].
        if (slotIndex == GameItemManager.defaultSubGloveSlotCount)
            return equipGearItem;

        var index = slotIndex - 1;
        if (index < 0 || subGearItems == null || index >= subGearItems.Count)
            return null;

        return subGearItems[index];
    }
}
