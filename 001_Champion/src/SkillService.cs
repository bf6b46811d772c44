/*
 * Sends skill-related requests to the server and applies the replies to local player state. Each
 * static method packs its arguments into a JsonData payload and sends it with
 * TelteRexController.Instance.SendPacket to a "Skill/..." endpoint. The reply is handled in a
 * callback. On success, the callback parses fields from the ack and writes them into the
 * PCDataManager singleton (profile, wealth, skills or slots). Four of the six requests then run
 * AchievementManager refresh and alarm calls. The caller's delegate runs whether or not the
 * request succeeded.
 */
using Evdebex;
using Evdebex.Skill;
using Evdebex.UserData;
using TelteRex;
using TelteRex.LitJson;
using UnityEngine;

public class SkillService
{
    #region delegate
    /// <summary>
    /// Raised after a skill request completes; skill is null when result reports failure, because
    /// parsing only happens on success.
    /// </summary>
    public delegate void OnSkillAction(MaldivesResult result, SkillItem skill);
    /// <summary>
    /// Raised after an equip or unequip request; slot is null when the request failed.
    /// </summary>
    public delegate void OnSlotChange(MaldivesResult result, SkillSlotItem slot);
    public delegate void OnPurchaseSlot(MaldivesResult result);
    public delegate void OnResetSkillPoint(MaldivesResult result);
    public delegate void OnPresetSkillList(MaldivesResult result);
    #endregion

    #region HTTP 송신

    /// <summary>
    /// Updates up to three abilities of one skill. Ids are cast to short and increases to byte, so
    /// callers must keep ids within short range and increases within 0–255; the unchecked casts
    /// keep only the low bits of larger values.
    /// </summary>
    public static void AbilityUpdate(int skill_id, int id_1, int ability_increase_1, int id_2, int ability_increase_2, int id_3, int ability_increase_3, OnSkillAction resultAction)
    {
        JsonData data = new JsonData();
        data["SKILL_ID"] = (short)skill_id;
        data["ABILITY_ID_1"] = (short)id_1;
        data["ABILITY_1_INCREASE_VALUE"] = (byte)ability_increase_1;
        data["ABILITY_ID_2"] = (short)id_2;
        data["ABILITY_2_INCREASE_VALUE"] = (byte)ability_increase_2;
        data["ABILITY_ID_3"] = (short)id_3;
        data["ABILITY_3_INCREASE_VALUE"] = (byte)ability_increase_3;
        
        TelteRexController.Instance.SendPacket("Skill/requestUpdateSkillAbility", data, (result, req, ack) =>
        {
            SkillItem skill = null;
            if (result.isSuccess)
            {
                // The profile is refreshed from the whole ack before wealth and the updated skill
                // are applied.
                MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);

                var playerWealth = JsonMapper.ToObject<PlayerWealth>(ack["WEALTH_DATA"].ToJson());
                MonoSingleton<PCDataManager>.instance.InitPlayerWealth(playerWealth);
                skill = JsonMapper.ToObject<SkillItem>(ack["SKILL_DATA"].ToJson());
                MonoSingleton<PCDataManager>.instance.UpdateSkill(skill);

                // Achievement
                AchievementManager.OnRefreshSkill();
                AchievementManager.OnAlarm();

                // The play log list is optional in this reply and is refreshed only when the
                // server includes it.
                if (ack.ContainsKey("PLAY_LOG_LIST"))
                    MonoSingleton<PlayLogManager>.instance.RefreshPlayLog(ack["PLAY_LOG_LIST"].ParseArray<PlayLog>());

                // A second achievement pass covers skill training, followed by another alarm so
                // the new state is announced.
                AchievementManager.OnRefreshSkillTraining();
                AchievementManager.OnAlarm();
            }

            // Runs on failure too, with skill still null.
            if (resultAction != null)
                resultAction(result, skill);
        });
    }
    
    /// <summary>
    /// The slot index is sent as a byte.
    /// </summary>
    public static void PurchaseSlot(byte slotIdx, OnPurchaseSlot resultAction)
    {
        JsonData data = new JsonData();
        data["SLOT_IDX"] = slotIdx;
        TelteRexController.Instance.SendPacket("Skill/requestPurchaseSlot", data, (result, req, ack) =>
        {
            if (result.isSuccess)
            {
                MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);
                // The slot is added locally from the requested index, not from data in the ack.
                MonoSingleton<PCDataManager>.instance.AddSkillSlot(slotIdx);
                
                // Achievement
                AchievementManager.OnRefreshSkill();
                AchievementManager.OnAlarm();
            }
            if (resultAction != null)
                resultAction(result);
        });
    }

    /// <summary>
    /// Equips a skill into a slot of the given preset. The slot returned in SLOT_DATA replaces the
    /// local one, and no achievement calls follow.
    /// </summary>
    public static void EquipSkill(int skill_id, int slot_idx, byte skillPresetId, OnSlotChange resultAction)
    {
        JsonData data = new JsonData();
        data["SKILL_ID"] = (short)skill_id;
        data["SLOT_IDX"] = (byte)slot_idx;
        data["SKILL_PRESET_IDX"] = skillPresetId;
        TelteRexController.Instance.SendPacket("Skill/requestEquipSkill", data, (result, req, ack) =>
        {
            SkillSlotItem slotItem = null;
            if (result.isSuccess)
            {
                slotItem = JsonMapper.ToObject<SkillSlotItem>(ack["SLOT_DATA"].ToJson());
                MonoSingleton<PCDataManager>.instance.SetSkillSlot(slotItem);
            }

            if (resultAction != null)
                resultAction(result, slotItem);
        });
    }

    /// <summary>
    /// Mirrors EquipSkill without a skill id. The server's SLOT_DATA for the emptied slot replaces
    /// the local slot.
    /// </summary>
    public static void UnEquipSkill(int slot_idx, byte skillPresetId, OnSlotChange resultAction)
    {
        JsonData data = new JsonData();
        data["SLOT_IDX"] = (byte)slot_idx;
        data["SKILL_PRESET_IDX"] = skillPresetId;
        TelteRexController.Instance.SendPacket("Skill/requestUnEquipSkill", data, (result, req, ack) =>
        {
            SkillSlotItem slotItem = null;
            if (result.isSuccess)
            {
                slotItem = JsonMapper.ToObject<SkillSlotItem>(ack["SLOT_DATA"].ToJson());
                MonoSingleton<PCDataManager>.instance.SetSkillSlot(slotItem);
            }

            if (resultAction != null)
                resultAction(result, slotItem);
        });
    }

    /// <summary>
    /// Unlike AbilityUpdate, which calls UpdateSkill, the purchased skill is stored with SetSkill.
    /// </summary>
    public static void PurchaseSkill(int skill_id, OnSkillAction resultAction)
    {
        JsonData data = new JsonData();
        data["SKILL_ID"] = (short)skill_id;
        TelteRexController.Instance.SendPacket("Skill/requestPurchaseSkill", data, (result, req, ack) =>
        {
            SkillItem skill = null;
            if (result.isSuccess)
            {
                skill = JsonMapper.ToObject<SkillItem>(ack["SKILL_DATA"].ToJson());
                var playerWealth = JsonMapper.ToObject<PlayerWealth>(ack["WEALTH_DATA"].ToJson());
                MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);
                MonoSingleton<PCDataManager>.instance.InitPlayerWealth(playerWealth);
                MonoSingleton<PCDataManager>.instance.SetSkill(skill);

                // Achievement
                AchievementManager.OnRefreshSkill();
                AchievementManager.OnAlarm();
            }
            if (resultAction != null)
                resultAction(result, skill);
        });
    }

    /// <summary>
    /// Resets skill points for one category. The category goes out as an int with no narrowing
    /// cast.
    /// </summary>
    public static void RequestResetSkillPoint(int category, OnResetSkillPoint onResult)
    {
        JsonData data = new JsonData();
        data["SKILL_CATEGORY"] = category;
        
        TelteRexController.Instance.SendPacket("Skill/RequestResetSkill", data, (result, req, ack) =>
        {
            if (result.isSuccess)
            {
                // The full purchased-skill and slot lists are parsed so InitSkill can replace
                // local skill state as a whole.
                var skills = JsonMapper.ToObject<System.Collections.Generic.List<SkillItem>>(ack["SKILL_PURCHASED_DATA"].ToJson());
                var skillSlots = JsonMapper.ToObject<System.Collections.Generic.List<SkillSlotItem>>(ack["SKILL_SLOT_DATA"].ToJson());
                var playerWealth = JsonMapper.ToObject<PlayerWealth>(ack["WEALTH_DATA"].ToJson());
                // Only the USER_DATA sub-object is passed to RefreshProfile here, while the other
                // skill requests pass the whole ack.
                MonoSingleton<PCDataManager>.instance.RefreshProfile(ack["USER_DATA"], true);
                MonoSingleton<PCDataManager>.instance.InitPlayerWealth(playerWealth);
                MonoSingleton<PCDataManager>.instance.InitSkill(skills, skillSlots);

                // Achievement
                AchievementManager.OnRefreshSkill();
                AchievementManager.OnAlarm();
            }
            
            if (onResult != null)
                onResult(result);
        });
    }

    #endregion
}
