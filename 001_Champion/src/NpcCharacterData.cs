/*
 * Character data for an NPC opponent, filled either from an arcade NPC record or from a real
 * player's data. The ArcadeNpcData constructor copies the fixed fields, cleans the gesture list
 * and raises the brand level of gear matching the NPC's VIP brand. Set(PcCharacterData) instead
 * copies name, level, country, stats and VIP from the player and chooses an online AI by the
 * player's leader score. Once a player is set, delayId reports that leader score for non-bots.
 * breakTimeData and GetDownReduceHp both look up the AI table by aiUID and fall back when no entry
 * exists.
 */
using System.Collections.Generic;
using UnityEngine;
using Evdebex.UserData;
using JaltaVan;
using Evdebex.Npc;
using Evdebex.Xml;
using Evdebex.GameItem;
using Evdebex.NpcMission;
using Evdebex.AI;
using Evdebex.CostumeSet;
using static XmlUtil;
using Evdebex.Security;

[System.Serializable]
public class NpcCharacterData : BaseCharacterData
{
    public int _UnlockCondition = 0;

    public int _NpcID;

    public bool _isTutorialNpc = false;


    /// <summary>
    /// アリーナの場合は注射データが入る。それ以外は装備データが入る
    /// </summary>
    public Evdebex.GameItem.GearItem outfitGear;
    public List<Evdebex.GameItem.GearItem> equippedGears;

    /// <summary>
    /// Empty arrays by default, so callers get an empty list instead of null when no intros or
    /// gestures are set.
    /// </summary>
    public JaltaVan.USSequencer[] _Intros = new JaltaVan.USSequencer[0];
    protected string[] _Gestures = new string[0];
    private string _BodyShape = string.Empty;

    public List<InventoryItem> costumeItems = new List<InventoryItem>();

    PcCharacterData pcData;
    ArcadeNpcData arcadeData;

    public NpcCharacterData()
    {
        // default ctor
    }

    public NpcCharacterData(ArcadeNpcData npcData)
    {
        arcadeData = npcData;
        _UnlockCondition = npcData.UnlockCondition;
        _NpcID = npcData.NpcID;
        // The display name comes from the string table with a key built from the NPC ID. For
        // example, ID 12 gives "Common_ArcadeNpcName_12".
        _Name = Evdebex.StringTable.StringTable.Instance.GetItem(string.Format("Common_ArcadeNpcName_{0}", npcData.NpcID));
        _AiIndex = npcData.Ai_Idx;
        _BodyShape = npcData.BodyShapeType;
        _Level = npcData.Level;
        SetStatData(npcData.stat);
        // Arcade NPCs use their NPC ID as the member index.
        _memberIdx = npcData.NpcID;
        HP = npcData.HealthCustom;
        Active = npcData.Active;
        SetSkills(npcData.skills, npcData.skillSlots);
        missionData = NpcMissionTable.Instance.GetMissionData(npcData.NpcMissionID);
        _isTutorialNpc = npcData.isTutorial;


        // "0" is treated like an empty value and means no gestures.
        if (!string.IsNullOrEmpty(npcData.Gestures) &&
            !npcData.Gestures.Equals("0"))
        {
            _Gestures = npcData.Gestures.Split(',');
            if (_Gestures != null)
            {
                for (int i = 0; i < _Gestures.Length; i++)
                // 인식이 잘 안되는 경향있어서 잘못닶인 문자은 없도록
                {
                    // Removes every space, not just leading ones. For example, "a, b" splits into
                    // "a" and " b", which become "a" and "b".
                    _Gestures[i] = _Gestures[i].Replace(" ", string.Empty);
                }
            }
        }

        outfitGear = npcData.outfitGear;
        equippedGears = npcData.equippedGears;
        _country = npcData.Country;

        costumeItems = npcData.GetCostumeItems();
        _vipInfo = npcData.vip;

        // PC側と異なり、装備込みのVIPなので、対象が当てはまったら個別に計算な
        if (_vipInfo != null && _vipInfo.data != null)
        {
            foreach (var gear in equippedGears)
            {
                // Each gear's itemData is cast to GearItemData. Only gear whose brandtype matches
                // the VIP brandtype gets the VIP level added to its BrandLevel.
                if (_vipInfo.data.brandtype == ((GearItemData)gear.itemData).brandtype)
                {
                    gear.BrandLevel += VipManager.instance.GetVipLevel(_vipInfo);
                }
            }
        }
    }

    public bool Active { get; private set; }

    public override int delayId
    {
        get
        {
            // A real (non-bot) player set through Set uses their leader score as the delay id.
            // Otherwise the base value applies.
            if (pcData != null && pcData.isBot == false)
                return (int)pcData.LeaderScore;

            return base.delayId;
        }
    }

    public override string bodyShape
    {
        get
        {
            return _BodyShape;
        }
    }

    public Evdebex.NpcMission.NpcMissionData missionData { get; private set; }



    public int npcID
    {
        get
        {
            return _NpcID;
        }
    }

    public Evdebex.AI.BreakTimeData breakTimeData
    {
        get
        {
            var d = Evdebex.AI.AiTable.Instance.Get(this.aiUID);
            if (d != null)
            {
                // Returns null when aiUID has no AI table entry.
                return Evdebex.AI.AiTable.GetBreakTimeData(d.breakTimeId);
            }
            return null;
        }
    }

    public bool isTutorialNpc
    {
        get
        {
            return _isTutorialNpc;
        }
    }


    public JaltaVan.USSequencer[] intros
    {
        get { return _Intros; }
    }

    public string[] gestures
    {
        get { return _Gestures; }
    }

    public ev_int HP { get; protected set; }

    public override Evdebex.GameItem.GearItem GetGearItem(int slotIndex)
    {
        if (equippedGears == null)
            return null;

        // Slot numbers are 1-based. For example, slot 1 maps to equippedGears[0], and slot 0 or
        // one past the list gives null.
        var index = slotIndex - 1;

        if (index < 0 || index >= equippedGears.Count)
            return null;

        return equippedGears[index];
    }

    /// <summary>
    /// NPCに相当するユーザーデータをセット
    /// </summary>
    public void Set(PcCharacterData data)
    {
        this.pcData = data;
        // data must be non-null. The AI is chosen by the player's leader score and replaces
        // whatever aiUID was set before.
        this.aiUID = MonoSingleton<AiManager>.instance.GetOnlineAi((int)data.LeaderScore);

        this.name = pcData.name;
        this.level = pcData.level;
        this.Country = pcData.NationID;
        SetStatData(pcData.stats);
        SetCharStatData(pcData.charStats);
        this._vipInfo = pcData.vipInfo;
    }
    public override float GetDownReduceHp()
    {
        var ai = AiTable.Instance.Get(aiUID);
        if (ai != null)
        {
            var downRecovery = AiTable.GetDownRecoveryData(ai.downRecoveryId);
            if (downRecovery != null)
            {
                // Uses the reduceHP of the AI's down-recovery entry. When the AI or that entry is
                // missing, the base value is used.
                return downRecovery.reduceHP;
            }
        }
        return base.GetDownReduceHp();
    }
}
