/*
 * Keeps the local player's sponsor list, answers questions about equip state, grade unlocks and
 * execution chances, and sends equip and upgrade requests through VipService. On a successful
 * request it replaces the list with the one the server returns. A notification table maps a
 * notification type plus an item or achievement id to the sponsor grades waiting on it. It is
 * built once from the list in InitNotificationTargets, and new-gear or completable-achievement
 * events that arrive before it is ready are queued in two sets and replayed afterwards. OnReset
 * unsubscribes from both events, empties the sets and the list, and drops the table so the next
 * Init rebuilds it. GetVipOption picks the sponsor data for a fighter, and Compile uses it to
 * queue that sponsor's assets for preloading.
 */
using DG.Tweening;
using TelteRex;
using Evdebex;
using Evdebex.Achievement;
using Evdebex.GameItem;
using Evdebex.Rewards;
using Evdebex.StringTable;
using Evdebex.Vip;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Firebase.Analytics;

/// <summary>
/// Singleton that also acts as a preloadable, through Compile; the public members read or change
/// the single shared sponsor list.
/// </summary>
public sealed class VipManager : MonoSingleton<VipManager>, Champion.IPreloadable
{
    /// <summary>
    /// Receives the server result and the list returned with it; Equip calls it on both success and
    /// failure.
    /// </summary>
    public delegate void OnEquipResult(MaldivesResult result, List<VipInfo> listInfo);
    /// <summary>
    /// Same shape as OnEquipResult, used by Upgrade; the list is forwarded even when the request
    /// failed.
    /// </summary>
    public delegate void OnSetResult(MaldivesResult result, List<VipInfo> listInfo);
	public delegate List<VipInfo> SearchSponsorFunc(List<VipInfo> items);
    /// <summary>
    /// Shape of alterGetVipOption; the flag says whether the player's or the enemy's option is
    /// wanted.
    /// </summary>
    public delegate VipOption VipOptionFunc(bool player);

    /// <summary>
    /// One grade of one sponsor, stored in the notification table's lists as the thing a
    /// notification is raised or cleared for.
    /// </summary>
    private sealed class SponsorGrade
    {
        public int SponsorId;
        public VipGradeType Grade;
        public SponsorGrade(int id, VipGradeType grade)
        {
            SponsorId = id;
            Grade = grade;
        }
    }

    /// <summary>
    /// When assigned, GetVipOption returns this delegate's result and skips all of its own lookup,
    /// replay handling included.
    /// </summary>
    public VipOptionFunc    alterGetVipOption;

    private List<VipInfo>   _vipList = new List<VipInfo>();
    /// <summary>
    /// Stays an empty VipInfo until SetEnemyVipInfo is called; GetVipOption(false) reads it.
    /// </summary>
    private VipInfo         _enemyVipInfo = new VipInfo();
    /// <summary>
    /// Ids of first-time gear acquisitions seen while Initialized was false; a set, so repeats
    /// collapse, and InitNotificationTargets drains it.
    /// </summary>
    private HashSet<int>    acquiredGears = new HashSet<int>();
    /// <summary>
    /// Achievement ids that became completable while Initialized was false, drained the same way as
    /// acquiredGears.
    /// </summary>
    private HashSet<int>    achievements = new HashSet<int>();
    /// <summary>
    /// Notification type, then item or achievement id, then the sponsor grades affected; null means
    /// the table has not been built since the last reset.
    /// </summary>
    private Dictionary<Champion.Game.NotificationExtension.Sponsor.Type, Dictionary<int, List<SponsorGrade>>>
                            notificationTable = null;
    /// <summary>
    /// Used only for the player's rolls in Random; other characters roll through RandomExtensions.
    /// </summary>
    private FilteredRandomChance randomChance = new FilteredRandomChance();

    public List<VipInfo> vipList
    {
        get
        {
            return _vipList;
        }

        // Sorts the given list in place by Vip_ID, so every linear search below meets sponsors in
        // id order and the lowest equipped id wins.
        private set
        {
            _vipList = value;
            if (_vipList != null)
            {
                _vipList.Sort(SortById);
            }
        }
    }

    private bool Initialized
    {
        // The table can be built and still be empty, for example when every grade with option data
        // is already unlocked; this then stays false.
        get { return vipList != null && vipList.Count > 0 && notificationTable != null && notificationTable.Count > 0; }
    }

    /// <summary>
    /// A null entry compares equal to everything, so sorting does not throw, but nulls end up in no
    /// defined position.
    /// </summary>
    public static int SortById(VipInfo a, VipInfo b)
    {
        if (a == null || b == null)
        {
            return 0;
        }

        return a.Vip_ID.CompareTo(b.Vip_ID);
    }

    public static string GetGradeName(VipGradeType grade)
    {
        // The enum's name forms the key, e.g. Gold gives "Common_GradeDescForIcon_Gold".
        string key = string.Format("Common_GradeDescForIcon_{0}", grade);
        return StringTable.Instance.GetItem(key);
    }

    public void SetEnemyVipInfo(VipInfo info)
    {
        _enemyVipInfo = info;
    }

    public bool IsEquip(int id)
    {
        VipInfo info = GetVipInfo(id);
        return (info != null) && info.is_equipped;
    }

    public GearBrandType GetCurEquipBrandType()
    {
        // The -1 cast is returned when the list is null or nothing is equipped.
        GearBrandType type = (GearBrandType)(-1);

        if (vipList != null)
        {
            foreach (VipInfo info in vipList)
            {
                if (info.is_equipped)
                {
                    return info.data.brandtype;
                }
            }
        }

        return type;
    }

    public GearBrandType GetBrandType(int vipId)
    {
        GearBrandType type = (GearBrandType)(-1);

        if (vipList != null)
        {
            foreach (VipInfo info in vipList)
            {
                if (vipId == info.Vip_ID)
                {
                    return info.data.brandtype;
                }
            }
        }

        return type;
    }

    public string GetBrandName(int vipId)
    {
        // The empty string is returned when the id is not in the list.
        string name = string.Empty;

        if (vipList != null)
        {
            foreach (VipInfo info in vipList)
            {
                if (vipId == info.Vip_ID)
                {
                    return StringTable.Instance.GetItem(info.data.Name);
                }
            }
        }

        return name;
    }

    public int GetCurEquipBrandLevel()
    {
        int level = 0;

        if (vipList != null)
        {
            foreach (VipInfo info in vipList)
            {
                if (info.is_equipped)
                {
                    // Reuses the id-based GetVipLevel, which scans the list again for the same
                    // entry.
                    return GetVipLevel(info.Vip_ID);
                }
            }
        }

        return level;
    }

    public VipInfo GetCurrentEquip()
    {
        if (vipList != null)
        {
            foreach (VipInfo info in vipList)
            {
                if (info.is_equipped)
                {
                    return info;
                }
            }
        }

        return null;
    }

    public bool CanEquip(int vipId)
    {
        VipInfo info = GetVipInfo(vipId);
        // A sponsor can be equipped once its Bronze grade is unlocked.
        return (info != null) && info.IsUnlock(VipGradeType.Bronze);
    }

    /// <summary>
    /// True only when the grade below is unlocked (or is None or lower), this grade is still
    /// locked, its option names an unlock achievement present in AchievementTable, and that
    /// achievement can be completed or has already been rewarded.
    /// </summary>
    public bool CanUpgrade(int sponsorId, VipGradeType grade)
    {
        VipInfo info = GetVipInfo(sponsorId);
        if (info == null)
        {
            return false;
        }

        // Before upgrading a sponsor, check the previous grade first.
        VipGradeType prev = grade - 1;
        if (prev > VipGradeType.None && !info.IsUnlock(prev))
        {
            return false;
        }

        if (info.IsUnlock(grade))
        {
            return false;
        }

        VipOptionData optionData = info.data.GetOptionData(grade);
        // A grade with no option data, or whose unlock achievement is not in the table, has no
        // upgrade path.
        if (optionData == null || !AchievementTable.Items.ContainsKey(optionData.unlockId))
        {
            return false;
        }

        AchievementManager achieveManager = MonoSingleton<AchievementManager>.instance;
        int achievementId = optionData.unlockId;
        // A rewarded achievement still counts, so a grade whose achievement was claimed but not
        // yet applied stays upgradable.
        return achieveManager.CanComplete(achievementId) || achieveManager.IsRewarded(achievementId);
    }

    /// <summary>
    /// Reads only the static VipTable and not the player's list, so it says whether the grade can
    /// ever be unlocked, not whether it is.
    /// </summary>
    public bool IsUnlockable(int sponsorId, VipGradeType grade)
    {
        VipData vipData = VipTable.Instance.Get(sponsorId);
        if (vipData == null)
        {
            return false;
        }

        VipOptionData op = vipData.GetOptionData(grade);
        if (op == null)
        {
            return false;
        }

        return AchievementTable.Items.ContainsKey(op.unlockId);
    }

    public bool IsMax (int sponsorId, VipGradeType grade)
    {
        // Example: grade Gold is max when Gold is unlocked and the grade after Gold has no option
        // or no achievement in the table.
        bool isMax = !IsUnlockable(sponsorId, grade + 1);   // next upgrade is not exist.
        VipInfo sponsor = GetVipInfo(sponsorId);
        bool isUnlocked = sponsor != null && sponsor.IsUnlock(grade);   // current grade is unlocked.

        return isMax && isUnlocked;
    }

    /// <summary>
    /// Expects the sponsor to be in vipList and to have option data for unlockGrade; both are
    /// dereferenced without null checks, so callers check CanUpgrade first.
    /// </summary>
    public void Upgrade(int sponsorId, VipGradeType unlockGrade, OnSetResult callback)
    {
        VipInfo sponsorInfo = GetVipInfo(sponsorId);
        VipOptionData optionData = sponsorInfo.data.GetOptionData(unlockGrade);
        int achievementId = optionData.unlockId;
        VipService.RequestComplete(sponsorId, achievementId,
            (result, newList) =>
            {
                if (result.isSuccess)
                {
                    // Replaced before the notification work so the GetVipInfo calls below see the
                    // new unlock state.
                    this.vipList = newList;

                    var notiType = Champion.Game.NotificationExtension.Sponsor.Type.Upgrade;
                    // Can be null when the table was never built or holds nothing under this
                    // achievement, so the loop below treats that case as having no targets.
                    var notiTargets = GetNotificationTarget(notiType, achievementId);
                    // Only targets belonging to the upgraded sponsor are handled; other sponsors
                    // registered under the same achievement keep their notifications.
                    foreach (var target in notiTargets ?? new List<SponsorGrade>())
                    {
                        if (target.SponsorId == sponsorId)
                        {
                            var newInfo = GetVipInfo(target.SponsorId);
                            // A target whose grade is still locked in the new list keeps its
                            // Upgrade notification.
                            if (newInfo == null || !newInfo.IsUnlock(target.Grade))
                            {
                                continue;
                            }

                            // Clears the Upgrade notification, then clears the New notifications
                            // for each item collected by the just-unlocked grade's achievement.
                            Champion.Game.NotificationExtension.Sponsor.Reset(notiType, target.SponsorId, target.Grade, achievementId);

                            // Update (New) notification
                            var upgradedOption = newInfo.data.GetOptionData(target.Grade);
                            if (upgradedOption != null)
                            {
                                var collectAchievement = AchievementManager.GetCollectionData(upgradedOption.unlockId);
                                if (collectAchievement != null && collectAchievement.CollectList != null)
                                {
                                    foreach (var item in collectAchievement.CollectList)
                                    {
                                        Champion.Game.NotificationExtension.Sponsor.Reset(Champion.Game.NotificationExtension.Sponsor.Type.New, target.SponsorId, 
                                            target.Grade, item);
                                    }
                                }
                            }
                        }
                    }
                    
                    // Update Upgraded achievements
                    VipGradeType nextGrade = unlockGrade + 1;
                    // Read from the pre-request info's static data; if nextOption is null,
                    // CanUpgrade returns false, so its unlockId is never read.
                    var nextOption = sponsorInfo.data.GetOptionData(nextGrade);
                    // Unlocking this grade can make the next one upgradable at once, so its
                    // Upgrade notification is re-evaluated now instead of waiting for an
                    // achievement event.
                    if (CanUpgrade(sponsorId, nextGrade))
                    {
                        ValidateUpgradeNotifications(nextOption.unlockId);
                    }
                    
					AchievementManager.OnRefreshVip ();
                }
                else
                {
                    // On failure the list and notifications are left unchanged, but the callback
                    // below still runs.
                    UIPopupShortcut.CreateServerRequestFailed(result);
                }

                if (callback != null)
                {
                    callback(result, newList);
                }
            });
    }

	/// <summary>
	/// The list is replaced only on success; the callback gets the server result either way.
	/// </summary>
	public void Equip(int vip_id, VipManager.OnEquipResult result)
	{
		VipService.RequestEquip(vip_id, delegate (MaldivesResult start_result, List<VipInfo> newList)
		{
			if (start_result.isSuccess)
			{
				vipList = newList;
			}
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(start_result);
            }
			if (result != null)
			{
				result(start_result, newList);
			}
		});
	}

    /// <summary>
    /// Completes the set's achievement through AchievementManager, not VipService, and clears the
    /// set's Complete notification only on success.
    /// </summary>
    public void RequestCompleteSet(SponsorSetData set, Action<MaldivesResult, List<GameItemReward>> callback)
    {
        MonoSingleton<AchievementManager>.instance.RequestComplete(set.AchievementId,
            (result, status, rewards) =>
            {
                if (result.isSuccess)
                {
                    Champion.Game.NotificationExtension.Sponsor.Reset(Champion.Game.NotificationExtension.Sponsor.Type.Complete, 
                        set.SponsorId, set.Grade, set.AchievementId);
                }
                if (callback != null) callback(result, rewards);
            });
    }

	/// <summary>
	/// Linear search in id order; returns null when the list is null or has no such id.
	/// </summary>
	public VipInfo GetVipInfo(int vipId)
	{
        if (vipList != null)
        {
            foreach (var info in vipList)
            {
                if (vipId == info.Vip_ID)
                {
                    return info;
                }
            }
        }

        return null;
    }
	
	/// <summary>
	/// Counts the three option flags and the premium flag, so the result is 0 to 4; an unknown id
	/// gives 0. Example: option1 and premium unlocked gives 2.
	/// </summary>
	public int GetVipLevel(int vipId)
	{
        int level = 0;

        if (vipList != null)
        {
            foreach (VipInfo info in vipList)
            {
                if (vipId == info.Vip_ID)
                {
                    if (info.option1_unlock)
                    {
                        level += 1;
                    }
                    if (info.option2_unlock)
                    {
                        level += 1;
                    }
                    if (info.option3_unlock)
                    {
                        level += 1;
                    }
                    if (info.premium_unlock)
                    {
                        level += 1;
                    }
                    return level;
                }
            }
        }

        return level;
    }
	
	/// <summary>
	/// Same count as the id overload but read straight from the given info, which must not be null.
	/// </summary>
	public byte GetVipLevel(VipInfo info)
	{
	    byte level = 0;
	    
	    if (info.option1_unlock)
        {
            level += 1;
        }
        if (info.option2_unlock)
        {
            level += 1;
        }
        if (info.option3_unlock)
        {
            level += 1;
        }
        if (info.premium_unlock)
        {
            level += 1;
        }
        
	    return level;
	}
	
    /// <summary>
    /// Sums executionChance over the unlocked grades, skipping None and Item, using the data from
    /// VipTable rather than info.data. Example: with Bronze (5) and Silver (10) unlocked and Gold
    /// locked, the total is 15.
    /// </summary>
    public int GetTotalChance(VipInfo info)
    {
        int totalChance = 0;

        if (info != null)
        {
            VipData data = null;
            VipTable.Items.TryGetValue(info.Vip_ID, out data);
            if (data != null)
            {
                VipGradeType[] types = EnumUtil<VipGradeType>.Instance.EnumValues;
                foreach (var grade in types)
                {
                    if (grade == VipGradeType.None || grade == VipGradeType.Item)
                    {
                        continue;
                    }
                    
                    if (!info.IsUnlock(grade))
                    {
                        continue;
                    }
                    
                    var opt = data.GetOptionData(grade);
                    if (opt != null)
                    {
                        totalChance += opt.executionChance;
                    }
                }
            }
        }

        return totalChance;
    }
    
    /// <summary>
    /// Player-independent version: adds the chance of every grade at or below the given one,
    /// whatever is unlocked. Example: Gold adds Bronze, Silver and Gold but not PREMIUM; any grade
    /// outside those four gives 0.
    /// </summary>
    public static int GetTotalChance(VipData data, VipGradeType grade)
    {
        int totalChance = 0;

        if (data != null)
        {
            VipGradeType[] types = EnumUtil<VipGradeType>.Instance.EnumValues;
            foreach (var type in types)
            {
                if (type == VipGradeType.None || type == VipGradeType.Item)
                {
                    continue;
                }

                bool isSameGradeOrLowerGrade = false;
                switch (type)
                {
                    case VipGradeType.Bronze:   isSameGradeOrLowerGrade = grade == VipGradeType.PREMIUM || grade == VipGradeType.Gold || grade == VipGradeType.Silver || grade == VipGradeType.Bronze; break;
                    case VipGradeType.Silver:   isSameGradeOrLowerGrade = grade == VipGradeType.PREMIUM || grade == VipGradeType.Gold || grade == VipGradeType.Silver;                             break;
                    case VipGradeType.Gold:     isSameGradeOrLowerGrade = grade == VipGradeType.PREMIUM || grade == VipGradeType.Gold;                                                           break;
                    case VipGradeType.PREMIUM:  isSameGradeOrLowerGrade = grade == VipGradeType.PREMIUM;                                                                                        break;
                    default:                                                                                                                                                                    break;
                }
                if (!isSameGradeOrLowerGrade)
                {
                    continue;
                }

                var opt = data.GetOptionData(type);
                if (opt != null)
                {
                    totalChance += opt.executionChance;
                }
            }
        }

        return totalChance;
    }

    /// <summary>
    /// Returns null when the table is unbuilt, the type has no sub-table or the id has no entry;
    /// otherwise returns the stored list itself.
    /// </summary>
    private List<SponsorGrade> GetNotificationTarget(Champion.Game.NotificationExtension.Sponsor.Type type, int itemId)
    {
        if (notificationTable == null)
        {
            return null;
        }

        List<SponsorGrade> list = null;
        Dictionary<int, List<SponsorGrade>> subTable = null;
        notificationTable.TryGetValue(type, out subTable);
        if (subTable != null)
        {
            subTable.TryGetValue(itemId, out list);
        }

        return list;
    }

    /// <summary>
    /// Does nothing until the table exists; creates missing sub-tables and lists on demand and does
    /// not check for duplicate targets.
    /// </summary>
    private void AddNotificationTarget(Champion.Game.NotificationExtension.Sponsor.Type type, int itemId, SponsorGrade target)
    {
        if (notificationTable == null)
        {
            return;
        }

        List<SponsorGrade> list = null;
        Dictionary<int, List<SponsorGrade>> subTable = null;
        if (!notificationTable.TryGetValue(type, out subTable))
        {
            subTable = new Dictionary<int, List<SponsorGrade>>();
            notificationTable[type] = subTable;
        }
        if (!subTable.TryGetValue(itemId, out list))
        {
            list = new List<SponsorGrade>();
            subTable[itemId] = list;
        }
        list.Add(target);
    }

    /// <summary>
    /// Drops every target stored under the id for that type.
    /// </summary>
    private void RemoveNotificationTarget(Champion.Game.NotificationExtension.Sponsor.Type type, int itemId)
    {
        if (notificationTable == null)
        {
            return;
        }

        Dictionary<int, List<SponsorGrade>> subTable = null;
        if (notificationTable.TryGetValue(type, out subTable))
        {
            if (subTable != null)
            {
                subTable.Remove(itemId);
            }
        }
    }

    /// <summary>
    /// Builds the table once per reset. Each locked grade with option data gets an Upgrade target
    /// for its unlock achievement, New targets for each item that achievement collects, and
    /// Complete targets for each set containing the grade; notifications that already apply are
    /// raised now. Unlocked grades register nothing.
    /// </summary>
    private void InitNotificationTargets()
    {
        if (notificationTable != null)
        {
            return;
        }

        // With no sponsors the table stays null, so a later call can still build it.
        if (vipList == null || vipList.Count == 0)
        {
            return;
        }

        var levels = EnumUtil<VipGradeType>.Instance.EnumValues;
        // Created before the loop because AddNotificationTarget ignores calls while the table is
        // null.
        notificationTable = new Dictionary<Champion.Game.NotificationExtension.Sponsor.Type, Dictionary<int, List<SponsorGrade>>>();
        foreach (var info in vipList)
        {
            if (info == null)
            {
                continue;
            }

            foreach (VipGradeType vipGrade in levels)
            {
                // info.data is read without a null check, so each listed sponsor needs its data.
                var option = info.data.GetOptionData(vipGrade);
                if (option == null)
                {
                    continue;
                }

                int sponsorId = info.Vip_ID;
                SponsorGrade vipTarget = new SponsorGrade(sponsorId, vipGrade);
                if (!info.IsUnlock(vipGrade))
                {
                    if (AchievementTable.Items.ContainsKey(option.unlockId))
                    {
                        // add upgrade notification target

                        AddNotificationTarget(Champion.Game.NotificationExtension.Sponsor.Type.Upgrade, option.unlockId, vipTarget);
                        // The target is registered even when not yet upgradable, so a later
                        // completable event can raise the notification.
                        if (CanUpgrade(sponsorId, vipGrade))
                        {
                            Champion.Game.NotificationExtension.Sponsor.Set(Champion.Game.NotificationExtension.Sponsor.Type.Upgrade, 
                                sponsorId, vipGrade, option.unlockId);
                        }
                    }

                    // add new item notification target
                    var newAchievements = AchievementManager.GetCollectionData(option.unlockId);
                    if (newAchievements != null && newAchievements.CollectList != null)
                    {
                        foreach (var item in newAchievements.CollectList)
                        {
                            AddNotificationTarget(Champion.Game.NotificationExtension.Sponsor.Type.New, item, vipTarget);
                        }
                    }

                    // add complete set notification target
                    List<SponsorSetData> setIncludesCurrentVip = VipTable.Instance.GetSetList(sponsorId, vipGrade);
                    if (setIncludesCurrentVip != null)
                    {
                        foreach (var set in setIncludesCurrentVip)
                        {
                            if (AchievementTable.Items.ContainsKey(set.AchievementId))
                            {
                                AddNotificationTarget(Champion.Game.NotificationExtension.Sponsor.Type.Complete, set.AchievementId, vipTarget);
                                // Raised now only when the set's achievement is already
                                // completable; otherwise the Complete target waits for a
                                // BecameCompletable event.
                                if (MonoSingleton<AchievementManager>.instance.CanComplete(set.AchievementId))
                                {
                                    Champion.Game.NotificationExtension.Sponsor.Set(Champion.Game.NotificationExtension.Sponsor.Type.Complete, 
                                        sponsorId, vipGrade, set.AchievementId);
                                }
                            }
                        }
                    }
                }
            }
        }

         // Process gear gained before the notification table was initialized.
        if (acquiredGears != null && acquiredGears.Count > 0)
        {
            // Copied and cleared before replaying, because the handler may add the id back when
            // Initialized is still false, and a set cannot change while it is iterated.
            var list = new List<int>(acquiredGears);
            acquiredGears.Clear();
            foreach (var item in list)
            {
                OnAcquireNewGear(item);
            }
        }

        // Process achievements completed before the notification table was initialized.
        if (achievements != null && achievements.Count > 0)
        {
            var list = new List<int>(achievements);
            achievements.Clear();
            foreach (var item in list)
            {
                OnAchievementBecameCompletable(item);
            }
        }
    }

    private void OnAcquireNewGear(int itemId)
    {
        // Queued while not Initialized; a repeated id falls through to the lookup, which finds
        // nothing while the table is null.
        if (!Initialized && !acquiredGears.Contains(itemId))
        {
            acquiredGears.Add(itemId);
            return;
        }

        var type = Champion.Game.NotificationExtension.Sponsor.Type.New;
        var targets = GetNotificationTarget(type, itemId);
        if (targets != null)
        {
            foreach (var info in targets)
            {
                // Raises the New notification on each sponsor grade whose unlock achievement
                // collects this item.
                Champion.Game.NotificationExtension.Sponsor.Set(type, info.SponsorId, info.Grade, itemId);
            }
        }
    }

    private void OnAchievementBecameCompletable(int achievementId)
    {
        // Same queuing rule as OnAcquireNewGear, so early events are held until the table is
        // built.
        if (!Initialized && !achievements.Contains(achievementId))
        {
            achievements.Add(achievementId);
            return;
        }

        // Complete notifications are raised for every target, while Upgrade targets are filtered
        // again through CanUpgrade.
        ValidateCompleteNotifications(achievementId);
        ValidateUpgradeNotifications(achievementId);
    }

    private void ValidateCompleteNotifications(int achievementId)
    {
        var completeType = Champion.Game.NotificationExtension.Sponsor.Type.Complete;
        var completeTargets = GetNotificationTarget(completeType, achievementId);
        if (completeTargets != null)
        {
            foreach (var info in completeTargets)
            {
                Champion.Game.NotificationExtension.Sponsor.Set(completeType, info.SponsorId, info.Grade, achievementId);
            }
        }
    }

    private void ValidateUpgradeNotifications(int achievementId)
    {
        var type = Champion.Game.NotificationExtension.Sponsor.Type.Upgrade;
        var targets = GetNotificationTarget(type, achievementId);
        if (targets != null)
        {
            foreach (var info in targets)
            {
                // The previous grade may still be locked, so the achievement alone is not enough
                // to offer the upgrade.
                if (!CanUpgrade(info.SponsorId, info.Grade))
                {
                    continue;
                }

                Champion.Game.NotificationExtension.Sponsor.Set(type, info.SponsorId, info.Grade, achievementId);
            }
        }
    }

    /// <summary>
    /// Precedence: the override delegate, then replay profiles, then the player's equipped sponsor
    /// or the stored enemy info.
    /// </summary>
    public VipOption GetVipOption(bool player)
    {
        if (alterGetVipOption != null)
        {
            return alterGetVipOption(player);
        }

        VipOption option = new VipOption();

        // For the player this is null when nothing is equipped.
        VipInfo info = player ? GetCurrentEquip() : _enemyVipInfo;
        
        // During a replay the recorded profiles replace both the player's and the enemy's live
        // info.
        if (ReplayManager.instance.replaying)
        {
            info = player ? 
                NewReplayManager.instance.playerProfile.VipData :
                NewReplayManager.instance.enemyProfile.VipData;
        }

        option.Set(info);
        return option;
    }

    /// <summary>
    /// The list comes from the intent under "VIP_INFO_LIST" through an as-cast, so a value of
    /// another type leaves it null and no table is built.
    /// </summary>
    public override void Init(Intent it)
    {
        vipList = it["VIP_INFO_LIST"] as List<VipInfo>;
        // Built before subscribing, so events from this point on find the table already in place
        // when the list is not empty.
        InitNotificationTargets();

        // Subscribed on every Init; OnReset unsubscribes, so Init and OnReset must alternate to
        // avoid doubled handlers.
        MaldivesInventory.Instance.AcquiredForTheFirstTime += OnAcquireNewGear;
        MonoSingleton<AchievementManager>.instance.BecameCompletable += OnAchievementBecameCompletable;
    }

    public override void OnReset()
    {
        // Each singleton is checked for availability first, so a reset during teardown does not
        // touch one that is gone.
        if (MaldivesInventory.Available)
        {
            MaldivesInventory.Instance.AcquiredForTheFirstTime -= OnAcquireNewGear;
        }

        if (MonoSingleton<AchievementManager>.available)
        {
            MonoSingleton<AchievementManager>.instance.BecameCompletable -= OnAchievementBecameCompletable;
        }

        if (acquiredGears != null)
        {
            acquiredGears.Clear();
        }

        if (achievements != null)
        {
            achievements.Clear();
        }

        // Cleared in place, so the list object received at Init is emptied as well.
        if (vipList != null)
        {
            vipList.Clear();
        }

        // Nulling the table lets the next InitNotificationTargets rebuild it and makes Initialized
        // false, so events are queued again.
        notificationTable = null;
    }

    /// <summary>
    /// Resolves the boxer that owns the object, picks the player or enemy option, and adds the
    /// sponsor's enter animation, buff effect and enter-effect sequences to the preload.
    /// </summary>
    public void Compile(GameObject owner, PreloadData preload)
    {
        Character target = GameManager.GetBoxer(owner);
        bool player = GameManager.IsPlayer(target);
        VipOption option = GetVipOption(player);

        // Nothing is preloaded when no sponsor data resolves, for example an empty enemy info.
        if (option == null || option.data == null)
        {
            return;
        }

        VipData data = option.data;

        preload.AddAnimation(data.enterAnim);
        preload.AddEffect(data.buffEffect);

        // Sequences are looked up only when an enter effect is named.
        if (!string.IsNullOrEmpty(data.enterEffect))
        {
            string[] seqs = SequenceManager.GetSequenceName(data.enterEffect, target, SideType.Invalid);
            if (seqs != null)
            {
                foreach (var seq in seqs)
                {
                    preload.AddSequence(seq);
                }
            }
        }
    }

    /// <summary>
    /// Returns the achievement that unlocks the grade after sponsor.Current, or null when that
    /// grade has no option data.
    /// </summary>
    private Achievement GetProgressing(VipInfo sponsor)
    {
        Achievement match = null;

        if (sponsor != null && sponsor.data != null)
        {
            VipGradeType nextGrade = sponsor.Current + 1;
            var optionData = sponsor.data.GetOptionData(nextGrade);
            if (optionData != null)
            {
                match = MonoSingleton<AchievementManager>.instance.GetAchievement(optionData.unlockId);
            }
        }

        return match;
    }

    /// <summary>
    /// Keeps every item tied at the highest Current grade, in input order, and skips items at None.
    /// Example: Silver, Gold, Gold gives the two Gold items.
    /// </summary>
    public static List<VipInfo> GetHighestGrade(List<VipInfo> items)
    {
        VipGradeType highest = VipGradeType.None;
        List<VipInfo> result = new List<VipInfo>();

        if (items != null)
        {
            foreach (var item in items)
            {
                // Lower grades are skipped; a higher grade empties the result before being added,
                // so only the top tier remains.
                if (item.Current == VipGradeType.None || item.Current < highest)
                {
                    continue;
                }

                if (item.Current > highest)
                {
                    result.Clear();
                    highest = item.Current;
                }

                result.Add(item);
            }
        }

        return result;
    }

    /// <summary>
    /// Keeps the items tied at the highest current/complete ratio of their next-grade achievement;
    /// items with no such achievement are skipped.
    /// </summary>
    public static List<VipInfo> GetHighestProgress(List<VipInfo> items)
    {
        // Starting at 0 means items with no progress are kept when no item has any.
        float highest = 0f;
        List<VipInfo> result = new List<VipInfo>();

        if (items != null)
        {
            foreach (var item in items)
            {
                Achievement match = MonoSingleton<VipManager>.instance.GetProgressing(item);
                if (match == null)
                {
                    continue;
                }

                // A completeCount of 0 gives infinity, or NaN when currentCount is also 0; NaN
                // fails both comparisons below and is added without clearing.
                float progress = match.currentCount / (float)match.completeCount;
                if (progress < highest)
                {
                    continue;
                }

                if (progress > highest)
                {
                    result.Clear();
                    highest = progress;
                }

                result.Add(item);
            }
        }

        return result;
    }

    /// <summary>
    /// Sorts a copy, so the caller's list keeps its order.
    /// </summary>
    public static List<VipInfo> GetSortedById(List<VipInfo> items)
    {
        List<VipInfo> result = new List<VipInfo>(items);
        if (result != null)
        {
            result.Sort(SortById);
        }

        return result;
    }

    /// <summary>
    /// The player's rolls go through the shared FilteredRandomChance instance, while every other
    /// character uses a plain RandomExtensions roll.
    /// </summary>
    public bool Random(Character target, float chance01)
    {
        if (GameManager.IsPlayer(target))
        {
            return randomChance.Next(chance01);
        }
        else
        {
            return RandomExtensions.Random01(chance01);
        }
    }
}
