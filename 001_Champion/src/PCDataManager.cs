/*
 * Keeps the local player's client-side state in one singleton. It holds the profile, currencies,
 * level and stamina, owned skills and skill presets, super-rich items, CRM shop offers, gym-point
 * regeneration and arcade NPC progress. Init(Intent) loads all of it from the login payload. After
 * that, RefreshProfile merges partial server JSON, and the smaller Init/Refresh methods replace
 * single blocks. Currency setters clamp to zero and tell the UI to redraw through "RefreshAssets".
 * The search cost is cached until LeaderScore changes. The skill and super-rich sections mirror
 * server data into the player's SkillSystem and into category indexes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Evdebex;
using Evdebex.Resource;
using Evdebex.GameItem;
using Evdebex.GameAuth;
using Evdebex.UserData;
using Evdebex.Stat;
using Evdebex.Npc;
using Evdebex.Advertisement;
using Evdebex.FaceInfo;
using Evdebex.Level;
using Evdebex.MatchRound;
using Evdebex.SuperRich;
using Evdebex.Skill;
using Evdebex.Shop;
using Evdebex.ProfileItem;
using Evdebex.Xml;
using Evdebex.Constants;
using Evdebex.ExtraIncome;
using Evdebex.MatchBot;
using Evdebex.Security;
using Evdebex.DivisionLeague;

using Champion;
using Champion.Game;
using Champion.UI;
using Champion.Advertisement;
using Champion.Skill;

using TelteRex;
using TelteRex.Core;
using TelteRex.LitJson;
using TelteRex.Util;


public class PCDataManager : MonoSingleton<PCDataManager>
{
	#region Search
	/// <summary>
	/// Cached league search cost. Null means it has not been looked up for the current LeaderScore.
	/// The LeaderScore setter resets it to null whenever the score actually changes.
	/// </summary>
	private int? SearchCost;
	/// <summary>
	/// Ad unit whose Value is the number of free searches left. It stays null until
	/// RefreshFreeSearch finds one.
	/// </summary>
	private Evdebex.Advertisement.AdUnit adFreeSearch;
	/// <summary>
	/// Ad ID of the "LeagueSearch" table row, resolved once. It is 0 when the row is missing.
	/// </summary>
	private int? adIdFreeSearch;

	/// <summary>
	/// Reads 0 until RefreshFreeSearch has fetched an ad unit.
	/// </summary>
	public int FreeSearchCount
	{
		get
		{
			return adFreeSearch != null ? adFreeSearch.Value : 0;
		}
	}

	/// <summary>
	/// Free searches win: any remaining free count returns 0 without touching the cache. Otherwise
	/// the cost comes from the MatchCostTable row closest to the current score, and is computed
	/// only on the first call after a score change.
	/// </summary>
	public int GetSearchCost()
	{
		if (FreeSearchCount > 0)
			return 0;

		if (!SearchCost.HasValue)
		{
			// LeaderScore is a long and is cast to int for the table lookup. A missing row caches
			// a cost of 0.
			MatchCostData costData = MatchCostTable.Instance.GetClosestValue((int)LeaderScore);
			if (costData != null)
				SearchCost = costData.SearchCost;
			else
				SearchCost = 0;
		}

		return SearchCost.Value;
	}

	/// <summary>
	/// Must run before FreeSearchCount reports anything other than 0. The ad ID is resolved only
	/// once, but the ad unit itself is fetched again from AdManager on every call, so the count
	/// reflects the manager's current state.
	/// </summary>
	public void RefreshFreeSearch()
	{
		if (!adIdFreeSearch.HasValue)
		{
			AdUnitData adData = AdTable.Instance.Get("LeagueSearch");
			adIdFreeSearch = adData != null ? adData.ID : 0;
		}

		adFreeSearch = Champion.Advertisement.AdManager.instance.Get(adIdFreeSearch.Value);
	}
	#endregion

	#region Skill
	/// <summary>
	/// Skill presets keyed by preset index. Only the SkillManager.DefaultPresetId preset is
	/// mirrored into the player's SkillSystem.
	/// </summary>
	private Dictionary<byte, SkillPreset> skillPresets = new Dictionary<byte, SkillPreset>();
	/// <summary>
	/// Owned skills keyed by Skill_ID. Presets store only IDs, and those IDs are resolved through
	/// this map.
	/// </summary>
	private Dictionary<int, Evdebex.Skill.SkillItem> skills = new Dictionary<int, Evdebex.Skill.SkillItem>();

	/// <summary>
	/// Replaces all skill state from server lists. Both lists are read through Count, so neither
	/// may be null. Skills are stored before slots because SetSkillSlot looks up each equipped ID
	/// in this map to add it to the SkillSystem. With the loops reversed, equipped skills would not
	/// reach the player.
	/// </summary>
	public void InitSkill(List<Evdebex.Skill.SkillItem> newSkills, List<SkillSlotItem> slots)
	{
		this.skills.Clear();
		this.skillPresets.Clear();

		// Strips the Default group from the live SkillSystem first, so skills equipped before the
		// reset do not linger alongside the new ones.
		if (GameManager.player != null && GameManager.player.skillSystem != null)
		{
			SkillSystem skillSys = GameManager.player.skillSystem;
			skillSys.RemoveSkill(SkillGroup.Default);
		}

		for (int i = 0; i < newSkills.Count; i++)
			this.SetSkill(newSkills[i]);

		for (int i = 0; i < slots.Count; i++)
			this.SetSkillSlot(slots[i]);
	}

	/// <summary>
	/// Unknown IDs return false. A root skill unlocks by player level. A child skill unlocks by its
	/// parent's total level and needs the parent to be owned. Example: a child with Unlock_LV 5 is
	/// locked when the parent's total is 4 and unlocked at 5.
	/// </summary>
	public bool IsUnlockSkill(int skillId)
	{
		SkillItemData data = SkillTable.Instance.Get(skillId);
		if (data == null) return false;
		// A skill counts as a root when its Parent_Skill_ID has no row in SkillTable.
		bool bFirstSkill = !SkillTable.Instance.Exists(data.Parent_Skill_ID);
		if (bFirstSkill)
		{
			return (this.level >= data.Unlock_LV);
		}
		else
		{
			Evdebex.Skill.SkillItem skill = this.GetSkill(data.Parent_Skill_ID);
			if (skill == null) return false;
			return skill.GetSkillTotalLevel() >= data.Unlock_LV;
		}
	}
	public bool IsOwnSkill(int skillId)
	{
		return skills.ContainsKey(skillId);
	}

	/// <summary>
	/// Only the default preset is checked, so a skill equipped only in another preset reads as not
	/// equipped.
	/// </summary>
	public bool IsEquipSkill(int skillId)
	{
		SkillPreset preset = this.GetSkillPreset();
		return (preset != null && preset.IsEquipped(skillId));
	}

	public Evdebex.Skill.SkillItem GetSkill(int id)
	{
		Evdebex.Skill.SkillItem item = null;
		if (this.skills != null)
			this.skills.TryGetValue(id, out item);
		return item;
	}

	public List<BaseSkillItem> GetEquipSkills()
	{
		return GetEquipSkills(SkillManager.DefaultPresetId);
	}

	/// <summary>
	/// Slots are walked in the preset's enumeration order. Slots whose equipped ID is not an owned
	/// skill are skipped, so the list can be shorter than the slot count. The list is empty when
	/// the preset does not exist.
	/// </summary>
	public List<BaseSkillItem> GetEquipSkills(byte presetIdx)
	{
		List<BaseSkillItem> list = new List<BaseSkillItem>();
		SkillPreset preset = GetSkillPreset(presetIdx);
		if (preset != null)
		{
			foreach (SkillSlotItem data in preset)
			{
				Evdebex.Skill.SkillItem item = this.GetSkill(data.EquippedSkillId);
				if (item != null) list.Add(item);
			}
		}

		return list;
	}

	/// <summary>
	/// Overwrites any entry with the same Skill_ID and ignores null. It does not touch the
	/// SkillSystem, which is why UpdateSkill wraps it.
	/// </summary>
	public void SetSkill(Evdebex.Skill.SkillItem newSkill)
	{
		if (newSkill == null)
			return;

		skills[newSkill.Skill_ID] = newSkill;
	}

	/// <summary>
	/// Use this instead of SetSkill after an upgrade. When the skill is equipped in the default
	/// preset, GameManager.player and its skillSystem must exist, because they are used without a
	/// null check.
	/// </summary>
	public void UpdateSkill(Evdebex.Skill.SkillItem newSkill)
	{
		if (newSkill == null)
			return;

		this.SetSkill(newSkill);

		// The equipped copy is removed and added again so the SkillSystem runs on the new
		// SkillItem object rather than the old one.
		SkillPreset preset = this.GetSkillPreset();
		if (preset != null && preset.IsEquipped(newSkill.Skill_ID))
		{
			SkillSystem skillSys = GameManager.player.skillSystem;
			skillSys.RemoveSkill(newSkill.Skill_ID);
			skillSys.AddSkill(SkillGroup.Default, newSkill);
		}

		//champ을 먼저 올렸을때 스킬이 스왑되지 않는 오류가 있었음. 스킬 업데이트 성공 했으니 갱신하는것들 갱신시켜주자.
		this.UpdateSkillUnlock(newSkill);
	}

	/// <summary>
	/// Flags a notification for every child skill whose Unlock_LV is at or below the parent's new
	/// total level. Children that were already unlocked before are flagged again, because the old
	/// level is not compared. Example: at a total of 6, children needing 3 and 6 are flagged and
	/// one needing 7 is not.
	/// </summary>
	private void UpdateSkillUnlock(Evdebex.Skill.SkillItem newSkill)
	{
		int skillTotalLEvel = newSkill.GetSkillTotalLevel();
		List<SkillItemData> childSkillList = GetChildSkill(newSkill);
		if (childSkillList == null) return;

		for (int i = 0; i < childSkillList.Count; i++)
		{
			SkillItemData skillLockInfo = childSkillList[i];
			var result = skillTotalLEvel >= skillLockInfo.Unlock_LV;
			if (result) NotificationExtension.SetUnlockNewSkill(skillLockInfo.Skill_ID);
		}
	}

	/// <summary>
	/// Scans the whole SkillTable for rows whose parent is this skill. It returns null, not an
	/// empty list, when none match, and callers must check for that.
	/// </summary>
	private static List<SkillItemData> GetChildSkill(Evdebex.Skill.SkillItem skill)
	{
		List<SkillItemData> searchList = null;
		foreach (SkillItemData skillLockInfo in SkillTable.Items.Values)
		{
			if (skill.Skill_ID == skillLockInfo.Parent_Skill_ID)
			{
				if (searchList == null) searchList = new List<SkillItemData>();
				searchList.Add(skillLockInfo);
			}
		}

		return searchList;
	}

	/// <summary>
	/// Adds the slot index to every existing preset, so all presets keep the same slot layout.
	/// </summary>
	public void AddSkillSlot(byte slotIdx)
	{
		foreach (var preset in skillPresets.Values)
			preset.Create(slotIdx);
	}

	public int GetSkillPresetCount()
	{
		return skillPresets.Count;
	}

	public SkillPreset GetSkillPreset()
	{
		return GetSkillPreset(SkillManager.DefaultPresetId);
	}

	public SkillPreset GetSkillPreset(byte slotIdx)
	{
		SkillPreset preset = null;
		if (this.skillPresets != null)
			this.skillPresets.TryGetValue(slotIdx, out preset);
		return preset;
	}

	/// <summary>
	/// Creates the preset the first time one of its slots arrives, so presets exist only for
	/// indexes the server has sent.
	/// </summary>
	public void SetSkillSlot(SkillSlotItem slot)
	{
		SkillPreset preset = GetSkillPreset(slot.SkillPresetIdx);
		if (preset == null)
		{
			preset = new SkillPreset(slot.SkillPresetIdx);
			skillPresets.Add(preset.presetIdx, preset);
		}

		// The previous occupant is read before Set overwrites it, so its skill can be taken out of
		// the SkillSystem below.
		SkillSlotItem oldSlot = preset.Get(slot.SlotIdx);
		preset.Set(slot);

		// Only the default preset drives the live SkillSystem. Example: slot 2 changing from skill
		// 101 to 205 removes 101 and adds 205, but only if 205 is owned. Other presets change data
		// only.
		if (preset.presetIdx == SkillManager.DefaultPresetId && GameManager.player != null && GameManager.player.skillSystem != null)
		{
			SkillSystem skillSys = GameManager.player.skillSystem;
			if (oldSlot != null)
				skillSys.RemoveSkill(oldSlot.EquippedSkillId);

			Evdebex.Skill.SkillItem skill = this.GetSkill(slot.EquippedSkillId);
			if (skill != null)
				skillSys.AddSkill(SkillGroup.Default, skill);
		}
	}
	#endregion

	#region Skill Super Rich
	/// <summary>
	/// Owned super-rich entries as sent by the server.
	/// </summary>
	private List<SuperRichInfo> retainSuperRichList
	{
		get
		{
			return _retainSuperRichList;
		}
		// Copies into the same backing list instead of swapping references, so a list obtained
		// from the getter sees the new contents. Null or empty input just clears it.
		set
		{
			_retainSuperRichList.Clear();
			if (value != null && value.Count > 0)
				_retainSuperRichList.AddRange(value);
		}
	}

	private List<SuperRichInfo> _retainSuperRichList = new List<SuperRichInfo>();
	/// <summary>
	/// Table rows of owned items grouped by category. It is rebuilt on each InitSuperRich and backs
	/// the count and list queries.
	/// </summary>
	private Dictionary<eSuperRichType, List<SuperRichData>> retainSuperRichDic = new Dictionary<eSuperRichType, List<SuperRichData>>();

	/// <summary>
	/// Rebuilds the category index, then replaces the owned list.
	/// </summary>
	public void InitSuperRich(List<SuperRichInfo> retain)
	{
		retainSuperRichDic.Clear();
		if (retain != null)
		{
			foreach(SuperRichInfo info in retain)
			{
				SuperRichData data = SuperRichTable.Instance.GetSuperRichData(info.id);
				// data.Category is read without a null check, so every owned ID must have a
				// SuperRichTable row. Duplicate IDs are added twice.
				if (!retainSuperRichDic.ContainsKey(data.Category))
					retainSuperRichDic[data.Category] = new List<SuperRichData>();

				retainSuperRichDic[data.Category].Add(data);
			}
		}

		// Runs even when retain is null, which leaves both the list and the index empty.
		retainSuperRichList = retain;
	}

	private SuperRichSlot purchaseSuperRich;

	/// <summary>
	/// Builds a preview of the equipped slots with one item swapped in, without changing what is
	/// actually equipped.
	/// </summary>
	public void SetPurchaseData(int nItemID)
	{
		SuperRichData purchaseData = SuperRichTable.Instance.GetSuperRichData(nItemID);
		purchaseSuperRich = new SuperRichSlot();
		// The current equipment is copied into a new slot object first, so SetItem changes only
		// the preview.
		equipSuperRich.copyTo(purchaseSuperRich);

		// When SetItem rejects the item, there is no preview and GetPurchaseData returns null.
		if(!purchaseSuperRich.SetItem(purchaseData))
			purchaseSuperRich = null;
	}

	public SuperRichSlot GetPurchaseData()
	{
		return purchaseSuperRich;
	}

	public void ClearPurchaseData()
	{
		purchaseSuperRich = null;
	}

	public SuperRichSlot GetMyEquipData()
	{
		return equipSuperRich;
	}

	//아이템이 장착되어 있는지...
	public bool IsEquipSuperRich(int itemID)
	{
		// A category holding -1 has nothing equipped, and in that case its dummy item reports as
		// equipped. Example: the house slot is -1 and itemID is the dummy house, so the result is
		// true. Otherwise the check is left to the slot.
		return  (equipSuperRich.equipped_house_item_id == - 1 && itemID == Constants.instance.SuperRich_Dummy_House) ||
				(equipSuperRich.equipped_vehicle_item_id == -1 && itemID == Constants.instance.SuperRich_Dummy_Vehicle) ||
				(equipSuperRich.equipped_staff_item_id == -1 && itemID == Constants.instance.SuperRich_Dummy_Staff) ||
				equipSuperRich.IsEquipSuperRich(itemID);
	}

	/// <summary>
	/// Returns null when there is no equipped slot or the stored ID has no table row.
	/// </summary>
	public SuperRichData GetEquipSuperRich(eSuperRichType type)
	{
		SuperRichData retVal = null;
		if (equipSuperRich != null)
		{
			int id = equipSuperRich.Get(type);
			retVal = SuperRichTable.Instance.Get(id);
		}

		return retVal;
	}

	/// <summary>
	/// Asynchronous. Ownership is replaced only on success and only when the reply carries
	/// SUPERRICH_INFO. A failure shows the standard server-error popup and keeps the old data. Init
	/// sends this request, so ownership queries see empty data until the reply arrives.
	/// </summary>
	public void RequestMySuperRichData()
	{
		TelteRexController.Instance.SendPacket("SuperRich/RequestSuperRichInfo",null, delegate (MaldivesResult request_result, JsonData req, JsonData ack) 
		{
			List<SuperRichInfo> resultList = null;
			if (request_result.isSuccess)
			{
                if(ack.ContainsKey("SUPERRICH_INFO"))
                {
                    // The sub-node is serialized back to JSON text so JsonMapper can map it into
                    // the typed list.
                    resultList = JsonMapper.ToObject<List<SuperRichInfo>>(ack["SUPERRICH_INFO"].ToJson());
                    InitSuperRich(resultList);
                }
			}
			else
			{
				if (request_result != null)
				{
					UIPopupShortcut.CreateServerRequestFailed(request_result, null, 0);
				}
			}
		});
	}

	/// <summary>
	/// Same flow as RequestMySuperRichData. A successful reply replaces the equipped slot object
	/// through SetEquipInfo.
	/// </summary>
	public void RequestMySuperRichSlot()
	{
		TelteRexController.Instance.SendPacket("SuperRich/RequestSuperRichSlot", null, delegate (MaldivesResult request_result, JsonData req, JsonData ack)
		{
			if (request_result.isSuccess)
			{
                if (ack.ContainsKey("SUPERRICH_SLOT"))
                {
                    SuperRichSlot slot = JsonMapper.ToObject<SuperRichSlot>(ack["SUPERRICH_SLOT"].ToJson());
                    SetEquipInfo(slot);
                }
			}
            else
            {
                if (request_result != null)
                {
                    UIPopupShortcut.CreateServerRequestFailed(request_result, null, 0);
                }
            }
        });
	}

	/// <summary>
	/// Linear scan over the owned list. It keeps scanning after a match, but the result is the
	/// same.
	/// </summary>
	public bool IsOwnSuperRich(int idx)
	{
		bool retVal = false;
		if (retainSuperRichList != null)
			retainSuperRichList.ForEach(delegate (SuperRichInfo o) { if (o.id == idx) { retVal = true; } });

		return retVal;
	}

	/// <summary>
	/// Returns 0 for categories with no owned items. The list allocated here is replaced by
	/// TryGetValue.
	/// </summary>
	public int GetRetainCount(eSuperRichType type)
	{
		List<SuperRichData> list = new List<SuperRichData>();
		if (retainSuperRichDic.TryGetValue(type, out list))
			return list.Count;

		return 0;
	}

	/// <summary>
	/// Falls back to the dummy house's scene when nothing usable is equipped, for example an ID of
	/// -1 with no table row. It returns null only if the dummy row is missing too.
	/// </summary>
	public string GetCurEquipHouseScene()
	{
		string scene = null;
		if (equipSuperRich != null)
		{
			SuperRichData data = SuperRichTable.Instance.GetSuperRichData(equipSuperRich.equipped_house_item_id);
			if (data != null)
				scene = data.SceneHouse;
		}

		// Also reached when the equipped row exists but has a null SceneHouse.
		if (scene == null)
		{
			SuperRichData data = SuperRichTable.Instance.GetSuperRichData(Constants.instance.SuperRich_Dummy_House);
			if (data != null)
				scene = data.SceneHouse;
		}
		return scene;
	}

	/// <summary>
	/// Same fallback as GetCurEquipHouseScene, but for any given slot, such as a purchase preview.
	/// </summary>
	public string GetHouseScene(SuperRichSlot slot)
	{
		string scene = null;
		if (slot != null)
		{
			SuperRichData data = SuperRichTable.Instance.GetSuperRichData(slot.equipped_house_item_id);
			if (data != null)
				scene = data.SceneHouse;
		}

		if (scene == null)
		{
			SuperRichData data = SuperRichTable.Instance.GetSuperRichData(Constants.instance.SuperRich_Dummy_House);
			if (data != null)
				scene = data.SceneHouse;
		}
		return scene;
	}

	/// <summary>
	/// Reads the searched opponent's slot from GameManager.instance.searchedData. Without a slot,
	/// or for an ID not in the table, it falls back to the dummy house.
	/// </summary>
	public string GetCurEquipHouseScene_opponent()
	{
		SuperRichSlot slot = GameManager.instance.searchedData.SuperRichSlotData;
		if (slot == null)
		{
			SuperRichData data = SuperRichTable.Instance.GetSuperRichData(MonoSingleton<Constants>.instance.SuperRich_Dummy_House);
			if (data != null)
				return data.SceneHouse;

			return null;
		}

		SuperRichData tem = SuperRichTable.Instance.GetSuperRichData(slot.equipped_house_item_id);
		if (tem == null)
			tem = SuperRichTable.Instance.GetSuperRichData(MonoSingleton<Constants>.instance.SuperRich_Dummy_House);
		return tem != null ? tem.SceneHouse : null;
	}

	/// <summary>
	/// The opponent counterpart of IsEquipSuperRich.
	/// </summary>
	public bool IsEquipSuperRich_opponent(int idx)
	{
		SuperRichSlot slot = GameManager.instance.searchedData.SuperRichSlotData;
		// With no opponent slot, all three dummies count as equipped. With a slot there is no -1
		// dummy fallback, which differs from the player's own check.
		if (slot == null)
			return Constants.instance.SuperRich_Dummy_House == idx ||
					Constants.instance.SuperRich_Dummy_Vehicle == idx ||
					Constants.instance.SuperRich_Dummy_Staff == idx;

		return slot.equipped_house_item_id == idx ||
				slot.equipped_staff_item_id == idx ||
				slot.equipped_vehicle_item_id == idx;
	}

	/// <summary>
	/// Returns the index's own list rather than a copy, so a caller that mutates it changes the
	/// index. It returns null rather than an empty list for a category with no items.
	/// </summary>
	public List<SuperRichData> GetRetainList(eSuperRichType type)
	{
		List<SuperRichData> retVal = new List<SuperRichData>();
		if (retainSuperRichDic.TryGetValue(type, out retVal))
		{
			return retVal;
		}

		return null;
	}

	public SuperRichSlot GetEquipData()
	{
		return equipSuperRich;
	}

	/// <summary>
	/// Starts as an empty slot so queries work before the server reply. SetEquipInfo stores
	/// whatever it receives, including null, which is why several readers check for null.
	/// </summary>
	SuperRichSlot equipSuperRich = new SuperRichSlot();

	/// <summary>
	/// Stores the slot reference as given, without copying it.
	/// </summary>
	public void SetEquipInfo(SuperRichSlot slot)
	{
		equipSuperRich = slot;
	}

	public int GetTotalStaffCount()
	{
		return GetRetainCount(eSuperRichType.SUPERRICH_PARTNER_STAFF);
	}

	/// <summary>
	/// Counts owned staff items whose update_date passes IsExpired and whose UTC calendar date is
	/// not today. Items updated earlier today are left out.
	/// </summary>
	public int GetAvailableStaffCount()
	{
		int retVal = 0;
		for (int i = 0; i < retainSuperRichList.Count; i++)
		{
			SuperRichInfo info = retainSuperRichList[i];
			SuperRichData data = SuperRichTable.Instance.GetSuperRichData(info.id);
			if (data.Category == eSuperRichType.SUPERRICH_PARTNER_STAFF && TelteRex.MaldivesBase<MaldivesEvent>.Instance.IsExpired(info.update_date))
			{
				DateTime now = TelteRex.Util.CommonUtil.UTCNow;
				if (!now.Date.Equals(info.update_date.Date))
					retVal++;
			}
		}
		return retVal;
	}

	/// <summary>
	/// Finds the first staff item that passes IsExpired and was updated today (UTC), and returns
	/// the next midnight after its update date. Example: an update at 14:30 today gives 00:00
	/// tomorrow. It returns DateTime.MinValue when no item matches.
	/// </summary>
	public DateTime GetNextStaffUpdateTime()
	{
		DateTime retVal = DateTime.MinValue;
		for (int i = 0; i < retainSuperRichList.Count; i++)
		{
			SuperRichInfo info = retainSuperRichList[i];
			SuperRichData data = SuperRichTable.Instance.GetSuperRichData(info.id);
			if (data.Category == eSuperRichType.SUPERRICH_PARTNER_STAFF && TelteRex.MaldivesBase<MaldivesEvent>.Instance.IsExpired(info.update_date))
			{
				DateTime now = TelteRex.Util.CommonUtil.UTCNow;
				if (now.Date.Equals(info.update_date.Date))//오늘임. 업데이트 되었다. 다음날을 찾아라
				{
					// Adds one day to the date part, so the time of day is dropped.
					retVal = info.update_date.Date + new TimeSpan(1, 0, 0, 0);
					break;	//날짜는 중복될수 없다. 고로 찾았으면 나가도 된다.
				}
			}
		}
		
		return retVal;
	}
	#endregion

	/// <summary>
	/// Set from FIRST_BILL_STATE during Init, and writable by callers through IsFirstPurchase.
	/// </summary>
	private bool _isFirstPurchase;

	public bool IsFirstPurchase
	{
		get
		{
			return _isFirstPurchase;
		}
		set
		{
			_isFirstPurchase = value;
		}
	}

	private bool isPublicDataChanged;
	private bool isProfileVisibleChanged;
	private bool isProfilePushAllowChanged;

	/// <summary>
	/// Character data holding stats and LeaderScore. The whole object is passed to the player by
	/// ApplyBoxerStats.
	/// </summary>
	private PcCharacterData _data = new PcCharacterData();

	private List<MatchLogItem> _logList;
	private DateTime? _goldProtectTime;
	protected int _winningStreakCount;

	public BaseCharacterData baseData {
		get
		{
			return _data;
		}
	}

	public Dictionary<int, long> FriendProgress { get; private set; }

	/// <summary>
	/// Platform account ID for the current login platform. It is empty when the platform has no
	/// info.
	/// </summary>
	public string UID {
		get
		{
			var platformInfo = GameService.GetPlatformInfo(GameService.loginPlatform);
			return platformInfo != null ? platformInfo.PlatformId : string.Empty;
		}
	}

	public long MEMBER_IDX {
		get
		{
			return profile != null ? profile.MemberIdx : 0;
		}
	}

	/// <summary>
	/// True only when the profile has a nonzero member index and a non-empty name.
	/// </summary>
	public bool Created {
		get
		{
			return MEMBER_IDX != 0 && !string.IsNullOrEmpty(userName);
		}
	}

	public bool reviewed {
		get
		{
			return (profile != null && profile.IsReview);
		}
	}

	private ProfileData profile;
	private PlayerWealth playerWealth;
	private PlayerWealthGymPoint playerWealthGymPoint;
	private InventoryItem kCoin;

	public PlatformType platform {
		get
		{
			return GameService.loginPlatform;
		}
	}

	public bool guestLogin {
		get
		{
			return GameService.isGuest;
		}
	}

	/// <summary>
	/// These profile getters and setters have no null guard and assume Init has already set
	/// profile.
	/// </summary>
	public int RankerMatchUseCount {
		get
		{
			return profile.RankerMatchUseCount;
		}
	}

	public int RankerMatchPoint {
		get { return profile.RankerMatchPoint; }
	}
	public byte CrackerReportCount {
		get
		{
			return profile.CrackerReportCount;
		}
		set
		{
			profile.CrackerReportCount = value;
		}
	}

	#region Resources
	/// <summary>
	/// Backing stores for currencies and level. They are read and assigned through implicit
	/// conversions to and from the primitive types of the public properties.
	/// </summary>
	private ev_long _Money;
	private ev_int _Cash;
	private ev_int _SCoin;

	private ev_int _BonusCash;
	private ev_long _AP;
	private ev_int _GloveCost;
	private ev_long _MaxChargeAp;
	private ev_short _Level;
	private ev_long _LevelExp;

	/// <summary>
	/// Negative values are clamped to 0, so -50 is stored as 0. The UI is notified only when the
	/// stored value actually changes.
	/// </summary>
	public long money {
		get
		{
			return _Money;
		}
		private set
		{
			long oldValue = _Money;
			_Money = System.Math.Max(0, value);
			if (_Money != oldValue)
				OnAssetChanged();
		}
	}

	/// <summary>
	/// Skipped while UIManager does not exist yet, so the setters can run during startup.
	/// </summary>
	void OnAssetChanged()
	{
		if (UIManager.instance != null)
			UIManager.instance.Notify("RefreshAssets");
	}

	private int cash {
		get
		{
			return _Cash;
		}

		set
		{
			int oldValue = cash;
			_Cash = Mathf.Max(0, value);
			if (_Cash != oldValue)
				OnAssetChanged();
		}
	}

	public int SCoin
	{
		get
		{
			return _SCoin;
		}
		set
		{
			int oldValue = _SCoin;
			_SCoin = Mathf.Max(0, value);
			if (_SCoin != oldValue)
				OnAssetChanged();
		}
	}

	private int bonusCash {
		get
		{
			return _BonusCash;
		}

		set
		{
			int oldValue = bonusCash;
			_BonusCash = Mathf.Max(0, value);
			if (_BonusCash != oldValue)
				OnAssetChanged();
		}
	}

	/// <summary>
	/// Sum of paid and bonus cash. Both parts are clamped to zero or more, so the sum is never
	/// negative.
	/// </summary>
	public long totalCash {
		get
		{
			return cash + bonusCash;
		}
	}

	public string userName {
		get
		{
			return profile != null ? profile.UserName : string.Empty;
		}
	}

	/// <summary>
	/// The setter also loads the maximum stamina for the new level from the level table. If the
	/// level has no row, the previous maximum stays.
	/// </summary>
	public int level {
		get
		{
			return _Level;
		}

		private set
		{
			_Level = (short)value;
			LevelData data = MaldivesLevelTable.GetItem(value);
			if (data != null)
				_MaxChargeAp = data.maxAp;
		}
	}

	public long experience {
		get
		{
			return _LevelExp;
		}
		private set
		{
			_LevelExp = value;
		}
	}

	public StatData stats {
		get
		{
			return _data.stats;
		}
	}

	public StatData charStats {
		get
		{
			return _data.charStats;
		}
	}
	#endregion

	public int inviteCount {
		get
		{
			return profile == null ? 0 : profile.FriendInviteCount;
		}
	}

	public string Country {
		get
		{
			if (profile != null && !string.IsNullOrEmpty(profile.Country))
				return profile.Country;
			return MaldivesNative.UnknownCountryCode;
		}
	}

	/// <summary>
	/// Setting the score through this property is what invalidates the cached search cost, so
	/// assign LeaderScore rather than _data.LeaderScore.
	/// </summary>
	public long LeaderScore {
		get
		{
			return _data.LeaderScore;
		}
		private set
		{
			if (_data.LeaderScore != value)
				SearchCost = null;
			_data.LeaderScore = value;
		}
	}

	public bool messageBlocked {
		get
		{
			if (_channelData == null) return false;
			return _channelData.messageBlocked;
		}
	}

	public bool isVisibleProfile {
		get
		{
			return profile.IsVisibleProfileImg;
		}
	}

	public long totalPriceKRW {
		get { return profile.TotalPriceKRW; }
	}

	public long ClanIdx {
		get
		{
			return profile.ClanIdx;
		}
		set
		{
			profile.ClanIdx = value;
		}
	}

	public long SpiritGold {
		get
		{
			return profile.SpiritGold;
		}
		set
		{
			profile.SpiritGold = value;
		}
	}

	public bool isFullStamina {
		get
		{
			return CurrentStamina >= MaxChargeStamina;
		}
	}

	public bool isStaminaLimited
	{
		get
		{
			return Evdebex.Xml.BaseTable<int, Evdebex.GameCustomData.GameCustomData, Evdebex.GameCustomData.GameCustomContainer, Evdebex.GameCustomData.GameCustomTable>.Instance.GetApChargeMaxLimit();
		}
	}
	public long CurrentStamina {
		get
		{
			return _AP;
		}
		// Unlike money and cash, stamina is not clamped.
		private set
		{
			long oldValue = _AP;
			_AP = value;
			if (_AP != oldValue)
				OnAssetChanged();
		}
	}

	public long MaxChargeStamina {
		get
		{
			return _MaxChargeAp;
		}
	}

	/// <summary>
	/// The ratio is clamped to 0..1. Example: 30 of 60 gives 0.5, and 80 of 60 still gives 1.
	/// </summary>
	public float CurrentStaminaRatio {
		get
		{
			return Mathf.Clamp01((float)CurrentStamina / (float)MaxChargeStamina);
		}
	}

	public string ThumbnailUrl {
		get
		{
			if (profile != null)
				return profile.ProfileImageUrl;
			return string.Empty;
		}
	}


	[Obsolete("혼란을 줄 수 있으니 사용을 금지합니다.")]
	public string NationID {
		get
		{
			if (profile != null && string.IsNullOrEmpty(profile.NationID) == false)
			{
				return profile.NationID;
			}
			return MaldivesNative.UnknownCountryCode;
		}
	}

	public int FriendPoint {
		get
		{
			return profile != null ? profile.FriendPoint : 0;
		}
	}

	public int FriendPointGachCount {
		get
		{
			return profile != null ? profile.FriendPointGachCount : 0;
		}
	}

	public string Reply {
		get
		{
			return profile != null ? profile.IntroMessage.GetReplyString() : string.Empty;
		}
	}

	public short WinningStreakCount {
		get
		{
			return profile == null ? (short)0 : profile.WinningStreakCount;
		}
	}

	public DateTime GoldProtectTime {
		get
		{
			return profile == null ? DateTime.MinValue : profile.GoldProtectExpireTime;
		}
	}

    public DateTime SuperProtectTime {
        get
        {
            return profile == null ? DateTime.MinValue : profile.ExpireSuperProtect;
        }
    }

    /// <summary>
    /// This and SuperProtectRemainTime go negative once the protection has expired.
    /// </summary>
    public TimeSpan GoldProtectRemainTime {
		get
		{
			return GoldProtectTime - Constants.UTCNow;
		}
	}

    public TimeSpan SuperProtectRemainTime {
        get
        {
            return SuperProtectTime - Constants.UTCNow;
        }
    }

    /// <summary>
    /// Zero when stamina is full. Otherwise it is LastApChargeTime plus the table's charge term,
    /// minus now. Example: last charge at 10:00 with a 5-minute term, read at 10:03, gives 2
    /// minutes. The result goes negative once a charge is due, which is what canChargeStamina tests
    /// for.
    /// </summary>
    public TimeSpan ChargeRemain {
		get
		{
			if (isFullStamina == true)
				return new TimeSpan(0L);

			if (profile == null)
				return new TimeSpan();

			var chargeTime = profile.LastApChargeTime + Evdebex.Xml.BaseTable<int, Evdebex.GameCustomData.GameCustomData, Evdebex.GameCustomData.GameCustomContainer, Evdebex.GameCustomData.GameCustomTable>.Instance.GetApChargeTerm();
			var diff = chargeTime - CommonUtil.UTCNow;

			return diff;
		}
	}

	public bool IsGoldProtect {
		get
		{
			return CommonUtil.UTCNow < GoldProtectTime;
		}
	}

	public bool IsSuperProtect {
		get
		{
			return CommonUtil.UTCNow < SuperProtectTime;
		}
	}

	/// <summary>
	/// Only cleared by OnBreakGoldProtect in this class. Subclasses can set it through the
	/// protected setter.
	/// </summary>
	bool _IsLootingProtect;
	public bool isLootingProtect {
		get
		{
			return _IsLootingProtect;
		}
		protected set
		{
			_IsLootingProtect = value;
		}
	}

	public bool canChargeStamina {
		get
		{
			if (profile == null)
				return false;

			return ChargeRemain.TotalSeconds <= 0;
		}
	}

	/// <summary>
	/// Gifts count as allowed only for the exact string "Y".
	/// </summary>
	public bool gameFriendGiftAllow {
		get
		{
			if (profile == null)
				return false;

			return profile.isAllowedGift.Equals("Y");
		}
	}

	/// <summary>
	/// Starts ten years ahead, so CanExtraIncome stays false until a successful claim stores the
	/// time the server returns. RefreshProfile updates profile.NextExtraIncomeTime but not this
	/// field.
	/// </summary>
	private DateTime _nextExtraIncomeReward = Constants.UTCNow.AddYears(10);

	#region 추가수입
	public TimeSpan ExtraIncomeRemainTime
	{
		get
		{
			return _nextExtraIncomeReward - Constants.UTCNow;
		}
	}

	public DateTime NextExtraIncomeTime
	{
		get { return _nextExtraIncomeReward; }
	}

	public bool CanExtraIncome
	{
		get
		{
			return ExtraIncomeRemainTime.TotalSeconds <= 0;
		}
	}

	public delegate void OnExtraIncomeReward(MaldivesResult result, ExtraIncomePriceData rewardData);

	/// <summary>Claims the extra income; a success also moves the next claim time to the one the server gives.</summary>
	public void GetExraIncomeReward(OnExtraIncomeReward result)
	{
		// The caller's callback runs on failure too. On failure the next claim time is left
		// unchanged.
		ExtraIncomeService.RequestExtraIncomeReward((r, reward, nextTime) =>
		{
			if (r.isSuccess)
				_nextExtraIncomeReward = nextTime;
			if (result != null)
				result(r, reward);
		});
	}
    #endregion

    public int GloveCost
	{
		get { return _GloveCost; }
		protected set { _GloveCost = value; }
	}
	#region Wealth

	/// <summary>
	/// Reads 0 while no wealth data is loaded.
	/// </summary>
	public int SkillPoint
	{
		get
		{
			return playerWealth != null ? playerWealth.Skill_point : 0;
		}

		// Ignored while playerWealth is null. InitPlayerWealth assigns this before replacing
		// playerWealth, so the value lands in the previous object. The new object already holds
		// the same value, because it was read from it.
		private set
		{
			if (playerWealth != null)
			{
				int oldValue = playerWealth.Skill_point;
				playerWealth.Skill_point = value;

				if (oldValue != value)
					OnAssetChanged();
			}
		}
	}

	/// <summary>
	/// Setting this also refreshes the max-gym-point notification once the "HealthClub" content is
	/// unlocked. Example: with a max of 100, setting 100 raises it and setting 99 clears it. The
	/// notification is updated even when the value is unchanged.
	/// </summary>
	public int GymPoint
	{
		get
		{
			return playerWealthGymPoint != null ? playerWealthGymPoint.gym_point : 0;
		}

		set
		{
			if (playerWealthGymPoint != null)
			{
				int oldValue = playerWealthGymPoint.gym_point;
				playerWealthGymPoint.gym_point = value;

				// The max comes from the CURRENCY_GYM_CHARGE_MAX_VALUE constant, truncated from
				// double to int.
				int data = value;
				int max = (int)Evdebex.Xml.BaseTable<Evdebex.Constants.ConstantsType, double, Evdebex.Constants.ConstantContainer, Evdebex.Constants.ConstantTable>.Instance.Get(Evdebex.Constants.ConstantsType.CURRENCY_GYM_CHARGE_MAX_VALUE);
				var isUnLock = ContentsUnlock.IsUnlock("HealthClub");

				if (isUnLock)
				{
					if (data >= max)
						NotificationExtension.SetMaxGymPoint();
					else
						NotificationExtension.ResetMaxGymPoint();
				}

				if (oldValue != value)
					OnAssetChanged();
			}				
		}
	}

	/// <summary>
	/// Stays at 0, and writes are ignored, until InitPlayerWealthKCoin supplies an inventory item.
	/// Writes change that item's ItemValue directly.
	/// </summary>
	public int KCoin
	{
		get
		{
			return kCoin != null ? kCoin.ItemValue : 0;
		}

		set
		{
			if (kCoin != null)
			{
				int oldValue = kCoin.ItemValue;
				kCoin.ItemValue = value;

				if (oldValue != value)
					OnAssetChanged();
			}
		}
	}

	public DateTime GymPointChargeTime
	{
		get
		{
			return playerWealthGymPoint != null ? playerWealthGymPoint.gym_point_charge_time : new DateTime();
		}
		private set
		{
			if (playerWealthGymPoint != null)
			{
				playerWealthGymPoint.gym_point_charge_time = value;
			}
		}
	}
	#endregion

	public int InventoryMaxCount {
		get { return profile.InventoryMaxCount; }
	}

	public int TimeZone {
		get { return profile.TimeZone; }
	}

	public int equipCostumeSetID {get;set;}

	public MatchUserProfile UserProfileBackUp {
		get { return _backUpUserProfile; }
		set { _backUpUserProfile = value; }
	}
	private MatchUserProfile _backUpUserProfile = new MatchUserProfile();

	/// <summary>
	/// Assigning a list rebuilds tableCRM keyed by crm_id, and assigning null clears it.
	/// ToDictionary throws on a duplicate crm_id.
	/// </summary>
	public List<CRMConditionInfo> crmList {
		get { return _CrmList; }
		private set {
			_CrmList = value;
			if (_CrmList != null)
			{
				tableCRM = _CrmList.ToDictionary(p => p.crm_id, p => p);
			} else
				tableCRM = null;
		}}
	private List<CRMConditionInfo> _CrmList;
	public List<ShopBaseData> crmEventData { get; private set; }
	public List<ShopBaseData> crmData { get; private set; }
	private Dictionary<int, CRMConditionInfo> tableCRM;

	/// <summary>
	/// Raised only from RefreshShop after a new list is applied, not from Init.
	/// </summary>
	public event Action CrmChanged;

	public OmegaSet omegaSet { get; private set; }

	#region SystemMsg

	public bool systemMsg_On
	{
		get
		{
			return _systemMsg_On;
		}
		set
		{
			_systemMsg_On = value;
		}
	}
	private bool _systemMsg_On;

	public string systemMsg_id
	{
		get
		{
			return _systemMsg_id;
		}
		private set
		{
			_systemMsg_id = value;
		}
	}
	private string _systemMsg_id = string.Empty;

	public string systemMsg_Titleid
	{
		get
		{
			return _systemMsg_Titleid;
		}
		private set
		{
			_systemMsg_Titleid = value;
		}
	}
	private string _systemMsg_Titleid = string.Empty;

	#endregion


	#region MonoSingleton

	/// <summary>
	/// Loads everything from the login payload. InitProfile reads fields of profile directly, so
	/// USER_DATA must be a ProfileData. The wealth entries may be missing, because their Init
	/// methods substitute defaults.
	/// </summary>
	public override void Init(Intent it)
	{
		profile = it["USER_DATA"] as ProfileData;
		InitProfile(profile);

		playerWealth = it["WEALTH_DATA"] as PlayerWealth;
		InitPlayerWealth(playerWealth);

		playerWealthGymPoint = it["WEALTH_GYM_POINT"] as PlayerWealthGymPoint;
		InitPlayerWealthGymPoint(playerWealthGymPoint);

		StatData stat = it["PLAYER_STAT"] as StatData;
		StatData charStat = it["CHARACTER_STAT"] as StatData;
		RefreshStat(stat, charStat);

		// InitSkill reads Count on both lists, so both entries must hold the expected list types.
		var skills = it["PURCHASED_SKILLS"] as List<Evdebex.Skill.SkillItem>;
		var slots = it["SKILL_SLOTS"] as List<SkillSlotItem>;
		InitSkill(skills, slots);

		var faceInfo = it["FACE_INFO_LIST"] as List<FaceInfoStatus>;
		RefreshFaceInfo(faceInfo);

		// The progress manager reads its own keys from the same intent.
		_progressMgr.Init(it);

		if (it.Contains("CRM_LIST")) // == Array of CRMConditionInfo
		{
			crmList = it["CRM_LIST"] as List<CRMConditionInfo>;
			RefreshCrmData();
		}

		if (it.Contains("PLAYER_LEAGUE_DATA")) // == DivisionRankingItem
		{
			DivisionRankingItem data = it.GetValue<DivisionRankingItem>("PLAYER_LEAGUE_DATA");
			if (data != null)
				LeaderScore = data.SCORE;
		}

		// Both requests are asynchronous. Until they answer, the equipped slot is the empty
		// default and the owned lists are whatever was loaded before.
		RequestMySuperRichSlot();
		RequestMySuperRichData();

		if (it.Contains("FIRST_BILL_STATE")) // == Boolean
			_isFirstPurchase = (bool)it["FIRST_BILL_STATE"];

		if (it.Contains("OMEGA_EFFECT"))
		{
			omegaSet = it["OMEGA_EFFECT"] as OmegaSet;
            NotificationExtension.SetOmegaEffect();
        }

		if (it.Contains("SYSTEMMSG_ON"))
			systemMsg_On = (bool)it["SYSTEMMSG_ON"];

		if (it.Contains("SYSTEMMSG_STRING_TITLE_ID"))
		{
			// The message ID is read only when the title ID is present, so the two keys are
			// expected together.
			systemMsg_Titleid = (string)it["SYSTEMMSG_STRING_TITLE_ID"];
			systemMsg_id = (string)it["SYSTEMMSG_STRING_MESSAGE_ID"];
		}

		// Mailing Service Update
		MailingService.GetStatus(null);
	}

	public override void OnReset()
	{
	}
	#endregion

	#region Init/Refresh
	/// <summary>
	/// Copies profile fields through the property setters, so clamping and UI notification apply.
	/// The level assignment also loads the maximum stamina. initData must not be null.
	/// </summary>
	public void InitProfile(ProfileData initData)
	{
		profile = initData;

		money = profile.Gold;
		cash = profile.Cash;
		bonusCash = profile.BonusCash;
		level = profile.Level;
		experience = profile.LevelExp;
		CurrentStamina = profile.AP;
		GloveCost = profile.GloveEquipCost;
		ClanIdx = profile.ClanIdx;
		equipCostumeSetID = profile.EquipCostumeSetId;

		_data.SetProfileData(profile);
	}

	/// <summary>
	/// Null input is replaced by a default PlayerWealth, so playerWealth is never null after this
	/// runs.
	/// </summary>
	public void InitPlayerWealth(PlayerWealth initData)
	{
		if (initData == null)
			initData = new PlayerWealth();

		SkillPoint = initData.Skill_point;
		SCoin = initData.SCoin;
		playerWealth = initData;
		OnAssetChanged();
	}

	/// <summary>
	/// Null input leaves the previous item and value untouched.
	/// </summary>
	public void InitPlayerWealthKCoin(InventoryItem initData)
	{
		if (initData == null)
			return;

		KCoin = initData.ItemValue;
		kCoin = initData;
		OnAssetChanged();
	}

	/// <summary>
	/// Null input becomes a default object. The regeneration coroutine is restarted only while
	/// points are below the max.
	/// </summary>
	public void InitPlayerWealthGymPoint(PlayerWealthGymPoint initData)
	{
		if (initData == null)
			initData = new PlayerWealthGymPoint();
		GymPoint = initData.gym_point;
		GymPointChargeTime = initData.gym_point_charge_time;

		int GymPointMaxValue = (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.CURRENCY_GYM_CHARGE_MAX_VALUE];
		// Stops every coroutine on this component, including an earlier UpdateGymPoint loop, so
		// two loops never add points at the same time.
		StopAllCoroutines();
		if (GymPoint < GymPointMaxValue)
		{
			StartCoroutine(UpdateGymPoint());
		}
		playerWealthGymPoint = initData;
		OnAssetChanged();
	}

	/// <summary>
	/// Each pass waits out whatever is left of the charge term since the last charge, adds the
	/// charge amount and stamps the charge time as now. Example: a 600-second term with the last
	/// charge 200 seconds ago waits 400 seconds. The constants are read once when the loop starts.
	/// </summary>
	private IEnumerator UpdateGymPoint()
	{
		int GymPointMaxValue = (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.CURRENCY_GYM_CHARGE_MAX_VALUE];
		float GymPointChargeTerm = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.CURRENCY_GYM_CHARGE_TIME_VALUE];
		int GymPointChargeValue = (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.CURRENCY_GYM_CHARGE_ADD_VALUE];
		int temp = 0;
		while (GymPoint < GymPointMaxValue)
		{
			// Elapsed time is measured from GymPointChargeTime, so a charge time already stored by
			// the server shortens the first wait.
			curChargeTIme = CommonUtil.UTCNow - GymPointChargeTime;
			addChargeTime = GymPointChargeTerm - (float)curChargeTIme.TotalSeconds;
			yield return YieldInstructionCache.WaitForSeconds(addChargeTime);
			temp = GymPoint + GymPointChargeValue;
			GymPointChargeTime = CommonUtil.UTCNow;
			// Overshooting the cap sets points to exactly the max and ends the loop. Example: max
			// 10, current 9, charge 2 gives 11, so the result is 10.
			if(temp> GymPointMaxValue)
			{
				GymPoint = GymPointMaxValue;
				break;
			}

			GymPoint += GymPointChargeValue;
		}
	}

	/// <summary>
	/// Working values of the regeneration loop. Only UpdateGymPoint writes them.
	/// </summary>
	private float addChargeTime;
	private TimeSpan curChargeTIme = new TimeSpan();

	/// <summary>
	/// Time left until the next gym-point charge, truncated to whole seconds. It is negative when
	/// the charge is overdue. Example: a 600-second term with 125.7 seconds elapsed gives 475
	/// seconds.
	/// </summary>
	public TimeSpan GetGymPointTerm()
	{
		TimeSpan curTimespan = CommonUtil.UTCNow - GymPointChargeTime;

		int GymPointChargeTerm = (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.CURRENCY_GYM_CHARGE_TIME_VALUE];
		int addTime = GymPointChargeTerm - (int)curTimespan.TotalSeconds;

		DateTime time = CommonUtil.UTCNow.AddSeconds(addTime);
		return time - CommonUtil.UTCNow;

	}

	/// <summary>
	/// Applies JSON stored by a deferred RefreshProfile call exactly once, then drops it. Nothing
	/// happens when nothing was deferred.
	/// </summary>
	public void RefreshProfile()
	{
		if (_refreshData == null)
			return;

		RefreshProfile(_refreshData);
		_refreshData = null;
	}

	protected JsonData _refreshData = null;

	/// <summary>
	/// Merges a partial server reply into the profile. Every key is optional. With immediately
	/// false, the JSON is only stored for RefreshProfile(), and it replaces any earlier deferred
	/// JSON instead of merging with it. Nothing is stored or applied while profile is null.
	/// </summary>
	public void RefreshProfile(JsonData json, bool immediately = true)
	{
		JsonData data = json;
		if (profile == null)
			return;

		if (immediately == false)
		{
			_refreshData = json;
			return;
		}

		// Any play log in the reply drops the cached gold-protect time.
		if (json.ContainsKey("PLAY_LOG_LIST"))
		{
			_goldProtectTime = null;
		}

		// Profile fields come from the USER_DATA sub-object when one is present, otherwise from
		// the reply itself. Wealth, gym point, score, omega and price item are always read from
		// the top level.
		if (json.ContainsKey("USER_DATA"))
			data = json["USER_DATA"];

		if (data.ContainsKey("USER_NAME"))
			profile.UserName = (string)data["USER_NAME"];

		if (data.ContainsKey("GAME_FRIEND_GIFT_ALLOW"))
			profile.isAllowedGift = (string)data["GAME_FRIEND_GIFT_ALLOW"];

		if (data.ContainsKey("CASH"))
		{
			profile.Cash = (int)data["CASH"];
			cash = profile.Cash;
		}

		if (data.ContainsKey("BONUS_CASH"))
		{
			profile.BonusCash = (int)data["BONUS_CASH"];
			bonusCash = profile.BonusCash;
		}

		if (data.ContainsKey("GOLD"))
		{
			profile.Gold = (long)data["GOLD"];
			money = profile.Gold;
		}

		if (data.ContainsKey("LEVEL"))
		{
			// JsonData converts to int first, and the value is then narrowed to the profile's
			// short field. The other (short)(int) and (byte)(int) reads work the same way.
			profile.Level = (short)(int)data["LEVEL"];
			level = profile.Level;
		}

		if (data.ContainsKey("LEVEL_EXP"))
		{
			profile.LevelExp = (long)data["LEVEL_EXP"];
			experience = profile.LevelExp;
		}

		if (data.ContainsKey("USER_INTRO_MSG"))
			profile.IntroMessage = (string)data["USER_INTRO_MSG"];

		// The server sends a URL, and the profile stores the path that ProfileItemTable derives
		// from it.
		if (data.ContainsKey("PROFILE_IMG_URL"))
			profile.ProfileImageUrl = ProfileItemTable.Instance.ParsingUrl2Path((string)data["PROFILE_IMG_URL"]);

		if (data.ContainsKey("COUNTRY"))
			profile.Country = (string)data["COUNTRY"];

		if (data.ContainsKey("VISIBLE_YN"))
			profile.IsVisibleProfileImg = (bool)data["VISIBLE_YN"];

		if (data.ContainsKey("AP"))
		{
			profile.AP = (long)data["AP"];
			CurrentStamina = profile.AP;
		}

		if (data.ContainsKey("FRIEND_POINT"))
			profile.FriendPoint = (int)data["FRIEND_POINT"];

		if (data.ContainsKey("FRIEND_POINT_GACHA_COUNT"))
			profile.FriendPointGachCount = (int)data["FRIEND_POINT_GACHA_COUNT"];

		// Time fields arrive as tick counts and are rebuilt with the DateTime(long ticks)
		// constructor.
		if (data.ContainsKey("LAST_AP_CHARGE_TIME"))
			profile.LastApChargeTime = new DateTime((long)data["LAST_AP_CHARGE_TIME"]);

		if (data.ContainsKey("NATION_ID"))
			profile.NationID = (string)data["NATION_ID"];

		if (data.ContainsKey("TIMEZONE"))
			profile.TimeZone = (short)(int)data["TIMEZONE"];

		if (data.ContainsKey("GOLD_PROTECT_EXPIRE_TIME"))
			profile.GoldProtectExpireTime = new DateTime((long)data["GOLD_PROTECT_EXPIRE_TIME"]);

        if (data.ContainsKey("EXPIRE_SUPER_PROTECT"))
            profile.ExpireSuperProtect = new DateTime((long)data["EXPIRE_SUPER_PROTECT"]);

        if (data.ContainsKey("WINNING_STREAK_COUNT"))
			profile.WinningStreakCount = (short)(int)data["WINNING_STREAK_COUNT"];

		if (data.ContainsKey("WINNING_BONUS_COUNT"))
			profile.WinningBonusCount = (byte)(int)data["WINNING_BONUS_COUNT"];

		if (data.ContainsKey("BREAK_TIME_HP_RECOVERY_COUNT"))
			profile.BreakTimeHpRecoveryCount = (short)(int)data["BREAK_TIME_HP_RECOVERY_COUNT"];

		if (data.ContainsKey("BREAK_TIME_RAGE_COUNT"))
			profile.BreakTimeRageCount = (short)(int)data["BREAK_TIME_RAGE_COUNT"];

		if (data.ContainsKey("GLOVE_EQUIP_COST"))
		{
			profile.GloveEquipCost = (byte)(int)data["GLOVE_EQUIP_COST"];
			GloveCost = profile.GloveEquipCost;
		}

		if (data.ContainsKey("NEXT_EXTRA_INCOME_TIME"))
			profile.NextExtraIncomeTime = new DateTime((long)data["NEXT_EXTRA_INCOME_TIME"]);

		if (data.ContainsKey("ALL_STAT_LEVEL"))
			profile.AllStatLevel = (short)(int)data["ALL_STAT_LEVEL"];

		if (data.ContainsKey("LAST_DIVISION_WEEK_IDX"))
			profile.LastDivisionWeekIdx = (short)(int)data["LAST_DIVISION_WEEK_IDX"];

		if (data.ContainsKey("FRIEND_INVITE_COUNT"))
			profile.FriendInviteCount = (int)data["FRIEND_INVITE_COUNT"];

		if (data.ContainsKey("RANKER_MATCH_POINT"))
			profile.RankerMatchPoint = (short)(int)data["RANKER_MATCH_POINT"];

		if (data.ContainsKey("INVENTORY_MAX_COUNT"))
			profile.InventoryMaxCount = (int)data["INVENTORY_MAX_COUNT"];

		if (data.ContainsKey("TOTAL_PRICE_KRW"))
			profile.TotalPriceKRW = (long)data["TOTAL_PRICE_KRW"];

		if (data.ContainsKey("RANKER_MATCH_USE_COUNT"))
			profile.RankerMatchUseCount = (short)(int)data["RANKER_MATCH_USE_COUNT"];

		if (data.ContainsKey("EXPIRE_RANKER_MATCH_PROTECT"))
			profile.ExpireRankerMatchProtect = new DateTime((long)data["EXPIRE_RANKER_MATCH_PROTECT"]);

		if (data.ContainsKey("IS_REVIEW"))
			profile.IsReview = (bool)data["IS_REVIEW"];

		if (data.ContainsKey("SPIRIT_GOLD"))
			profile.SpiritGold = (long)data["SPIRIT_GOLD"];

		if (data.ContainsKey("CRACKER_REPORT_COUNT"))
			profile.CrackerReportCount = (byte)(int)data["CRACKER_REPORT_COUNT"];

		if (data.ContainsKey("CLAN_IDX"))
			profile.ClanIdx = (long)data["CLAN_IDX"];

        // The priced item is refreshed in the shared inventory rather than stored here.
        if (json.ContainsKey("PRICE_ITEM"))
        {
            InventoryItem item = JsonMapper.ToObject<InventoryItem>(json["PRICE_ITEM"].ToJson());
            MaldivesInventory.Instance.Refresh(item);
        }

		// When no wealth data can be read, the current wealth is kept. When it can,
		// InitPlayerWealth replaces it wholesale.
		PlayerWealth wealth = json.ToObject<PlayerWealth>("WEALTH_DATA");
		if (wealth != null)
		{
			InitPlayerWealth(wealth);
		}

		// Reapplying gym points restarts the regeneration coroutine with the new charge time.
		PlayerWealthGymPoint wealthGymPoint = json.ToObject<PlayerWealthGymPoint>("WEALTH_GYM_POINT");
		if (wealthGymPoint != null)
		{
			InitPlayerWealthGymPoint(wealthGymPoint);
		}

		// Goes through the LeaderScore setter, so a changed score drops the cached search cost.
		if (json.ContainsKey("STAR_POINT_CURRENT"))
			LeaderScore = (long)json["STAR_POINT_CURRENT"];

        if (json.ContainsKey("OMEGA_EFFECT"))
            omegaSet = JsonMapper.ToObject<OmegaSet>(json["OMEGA_EFFECT"].ToJson());

        // Always fires once at the end, even when the reply changed nothing.
        OnAssetChanged();
	}

	/// <summary>
	/// The omega notification is set whenever this is called, whatever the JSON contained.
	/// </summary>
	public void RefreshOmegaSetData(JsonData json)
	{
		omegaSet = json.ToObject<OmegaSet>("OMEGA_EFFECT");
		NotificationExtension.SetOmegaEffect();
	}

	/// <summary>
	/// Writes the current score into outgoing JSON under the same key RefreshProfile reads it from.
	/// </summary>
	public void SetLeaderScore(JsonData json)
	{
		json["STAR_POINT_CURRENT"] = LeaderScore;
	}

    /// <summary>
    /// Only a CRM list that deserializes to non-null replaces the current one. Listeners are told
    /// after both buckets have been rebuilt.
    /// </summary>
    public void RefreshShop(JsonData ack)
	{
		if (ack.ContainsKey("CRM_LIST"))
		{
			var list = JsonMapper.ToObject<List<CRMConditionInfo>>(ack["CRM_LIST"].ToJson());
			if (list != null)
			{
				crmList = list;

				RefreshCrmData();
				if (CrmChanged != null)
					CrmChanged();
			}
		}
	}

	/// <summary>
	/// Rebuilds both buckets in place with Clear, so references already handed out see the new
	/// contents. Null entries and IDs missing from CRMProductTable are skipped.
	/// </summary>
	private void RefreshCrmData()
	{
		if (crmEventData != null)
			crmEventData.Clear();
		else
			crmEventData = new List<ShopBaseData>();

		if (crmData != null)
			crmData.Clear();
		else
			crmData = new List<ShopBaseData>();

		if (crmList == null)
			return;

		for (int i = 0; i < crmList.Count; ++i)
		{
			var inCRM = crmList[i];
			if (inCRM == null)
				continue;

			var crmItemData = CRMProductTable.Instance.GetCRMData(inCRM.crm_id);
			if (crmItemData == null)
				continue;

			// Event-type products go to crmEventData and every other type goes to crmData.
			if (crmItemData.CRMType == CRMCategory.Event)
				crmEventData.Add(crmItemData);
			else
				crmData.Add(crmItemData);
		}

		// Both buckets are sorted by ascending orderNo, for example 3, 1, 2 becomes 1, 2, 3. Every
		// entry must be a CRMProductData for the casts to succeed.
		crmEventData.Sort((data1, data2) =>
		{
			return (data1 as CRMProductData).orderNo.CompareTo((data2 as CRMProductData).orderNo);
		});

		crmData.Sort((data1, data2) =>
		{
			return (data1 as CRMProductData).orderNo.CompareTo((data2 as CRMProductData).orderNo);
		});
	}

	/// <summary>
	/// Returns null before any CRM list has been assigned, or for an unknown ID.
	/// </summary>
	public CRMConditionInfo GetCrmInfo(int crmId)
	{
		CRMConditionInfo info = null;
		if (tableCRM != null)
			tableCRM.TryGetValue(crmId, out info);
		return info;
	}

	#endregion

	/// <summary>
	/// Clears only local state. profile.GoldProtectExpireTime is untouched, so IsGoldProtect still
	/// follows the server time.
	/// </summary>
	public void OnBreakGoldProtect()
	{
		_goldProtectTime = null;
		isLootingProtect = false;
	}

	/// <summary>
	/// Sends only the profile-visibility change. The dirty flag is cleared only on success, so a
	/// failed send is repeated on the next call.
	/// </summary>
	public void RequestUpdateChanges()
	{
		if (isProfileVisibleChanged)
			UserDataService.RequestChangeUserProfileVisible(profile.IsVisibleProfileImg, (result) =>
			{
				if (result.isSuccess)
				{
					isProfileVisibleChanged = false;
				} else
				{
					UIPopupShortcut.CreateServerRequestFailed(result);
				}
			});
	}

	#region 유틸
	/// <summary>
	/// A member index of 0 never matches, so this is false until a profile with a nonzero index is
	/// loaded.
	/// </summary>
	public bool IsMyself(long target)
	{
		return MEMBER_IDX != 0 && MEMBER_IDX == target;
	}

	/// <summary>
	/// The balance to compare against comes from the GetMoney extension on the price-type string.
	/// priceItemId selects an item-based currency where needed.
	/// </summary>
	public bool CanPurchase(string priceType, long price, int priceItemId = 0)
	{
		return priceType.GetMoney(priceItemId) >= price;
	}

	/// <summary>
	/// Applies cached init data at most once and then clears it. The equipped costume is reapplied
	/// in either case.
	/// </summary>
	public void ResetCharacter()
	{
		if (GameManager.instance.cachedInitGameData != null)		// 캐시데이터가 있으면 시작별에 해라.
		{
			Init(GameManager.instance.cachedInitGameData);
			GameManager.instance.cachedInitGameData = null;
		}

		GameItemManager.instance.ApplyMyEquipCostume();
	}

	/// <summary>
	/// A null stat skips everything, including charStat. Both results are pushed to the live
	/// player.
	/// </summary>
	public void RefreshStat(StatData stat, StatData charStat)
	{
		if (stat == null)
			return;

		_data.SetStatData(stat);
		_data.SetCharStatData(charStat);
		ApplyBoxerStats();
	}

	/// <summary>
	/// Updates only the character stats and keeps the player stats.
	/// </summary>
	public void RefreshStat(StatData charStat)
	{
		if (charStat == null)
			return;

		_data.SetCharStatData(charStat);
		ApplyBoxerStats();
	}

	/// <summary>
	/// Appends to GameItemManager's face dependency list without clearing it first.
	/// </summary>
	private void RefreshFaceInfo(List<FaceInfoStatus> depenInfo)
	{
		if (depenInfo != null)
		{
			foreach (FaceInfoStatus outInfo in depenInfo)
			{
				FaceDependencyData data = new FaceDependencyData();
				data.faceItemID = outInfo.Face_Item_ID;
				data.defaultAccID = outInfo.Acc_Item_ID;
				data.defaultHairID = outInfo.Hair_Item_ID;
				data.defaultMustacheID = outInfo.Mustache_Item_ID;
				GameItemManager.instance.FaceDependencyInfoFromServer.Add(data);
			}
		}
	}

	/// <summary>
	/// Does nothing while there is no player. Stats loaded earlier reach the player on the next
	/// call.
	/// </summary>
	public void ApplyBoxerStats()
	{
		if (GameManager.player != null)
			GameManager.player.SetStats(_data);
	}

	/// <summary>
	/// Changes the visibility locally and marks it dirty. The server hears about it only when
	/// RequestUpdateChanges runs.
	/// </summary>
	public void ChangeProfileVisible(bool isVisible)
	{
		if (profile == null)
			return;

		profile.IsVisibleProfileImg = isVisible;
		isProfileVisibleChanged = true;
	}
	#endregion

	/// <summary>
	/// Inclusive level range check. Example: with min 10 and max 20, levels 10 and 20 pass and 21
	/// fails. It returns false while the singleton is unavailable.
	/// </summary>
	public static bool CheckValidLevel(int minLevel, int maxLevel)
	{
		if (!PCDataManager.available)
			return false;

		int level = PCDataManager.instance.level;

		if (minLevel > level)
			return false;

		if (level > maxLevel)
			return false;

		return true;
	}


	#region NPC Clear
	/// <summary>
	/// Arcade NPC progress. Every member of this section delegates to it.
	/// </summary>
	private ArcadeProgressManager _progressMgr = new ArcadeProgressManager();


	public bool hasClearedNpc { 
		get
		{
			return _progressMgr.hasFirstClear;
		}
	}

	/// <summary>
	/// True when the group of the first-cleared opponent is fully cleared and that difficulty has
	/// no next group.
	/// </summary>
	public bool hasClearLevel
	{
		get
		{
			if (!hasClearedNpc) return false;

			var firstGroup = ArcadeNpcTable.Instance.GetOpponentGroup(_progressMgr.clearOpponent.NpcID);
			if (firstGroup == null || !_progressMgr.IsGroupClear(firstGroup.GroupID, firstGroup.Difficult))
				return false;

			var next = ArcadeNpcTable.Instance.GetNextGroup(firstGroup.Difficult, firstGroup.GroupID);
			return next == null;
		}
	}

	public ArcadeNpcData nextOpponent
	{
		get
		{
			return _progressMgr.nextOpponent;
		}
	}

	public void RefreshClearNpc(ArcadeClearProgress clearNpc)
	{
		if (clearNpc == null) return;
		
		_progressMgr.RefreshProgress(clearNpc);
	}

	public bool isUnlockGroup(int groupIdx, int difficult)
	{
		return _progressMgr.IsGroupUnlock(groupIdx, difficult);
	}

	public bool IsDifficultyClear(int difficulty)
	{
		return _progressMgr.IsDifficultyClear(difficulty);
	}

	public bool IsClearNpc(int npcId)
	{
		return _progressMgr.IsOpponentClear(npcId);
	}

	public bool isUnlockNpc(int npcID)
	{
		return _progressMgr.IsOpponentUnlock(npcID);
	}

	public ArcadeNpcData firstClearOpponent
	{
		get { return _progressMgr.clearOpponent; }
	}

	public ArcadeNpcData unlockOpponent
	{
		get { return _progressMgr.unlockOpponent; }
	}

	public ArcadeNpcData currentOpponent
	{
		get { return _progressMgr.currentOpponent; }
	}

	/// <summary>
	/// Checks against the inclusive difficulty range of ArcadeNpcTable and ignores progress.
	/// </summary>
	public bool IsDifficultyExist(int difficulty)
	{
		return (difficulty >= ArcadeNpcTable.Instance.difficultyMin) && (difficulty <= ArcadeNpcTable.Instance.difficultyMax);
	}

	public bool IsDifficultyUnlock(int difficulty)
	{
		return _progressMgr.IsDifficultyUnlock(difficulty);
	}

	public void SelectOpponent(int npcID)
	{
		_progressMgr.SetNextOpponent(npcID);
	}

	public int FindOpponent(NpcGroupData groupData)
	{
		return _progressMgr.FindOpponent(groupData);
	}

	/// <summary>
	/// This method and OnShowOpponentFirstClear reset the pending unlock and first-clear markers
	/// once the UI has shown them.
	/// </summary>
	public void OnShowUnlockOpponent()
	{
		_progressMgr.ResetUnlockOpponent();
	}

	public void OnShowOpponentFirstClear()
	{
		_progressMgr.ResetFirstClearOpponent();
	}

	public bool HasStorytelling(ArcadeNpcData npc)
	{
		return _progressMgr.HasStorytelling(npc);
	}

	public int GetStorytellingId(ArcadeNpcData npc)
	{
		return _progressMgr.GetStorytellingId(npc);
	}

	#endregion

	#region Channel File Animation

	/// <summary>
	/// Read by messageBlocked, which returns false while this is null.
	/// </summary>
	[Obsolete("정리 요망")]
	private TelteRex.Channel.ChannelUserData _channelData;

	#endregion
}
