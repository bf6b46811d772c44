/*
 * Tracks the player's and the current opponent's staff options and turns them into break-time
 * effects and ring-girl choices during a match. Player staff comes from server responses routed
 * through OnRequestStaffInfo, which fills playerStaffInfos and the commission point and then
 * raises onStaffInfoRefresh. Enemy staff is loaded from the opponent's match profile.
 * ResetBreakTimeSelectionData rolls one ring girl per side and clears the per-break flags.
 * GetSelectedRinggirl, SelectBreakTimeSelection and the suffix and prefab helpers then read those
 * rolls and flags.
 */
using Evdebex.MatchBot;
using Evdebex.Shop;
using Evdebex.Xml;
using TelteRex;
using TelteRex.Util;
using System;
using System.Collections.Generic;
using UnityEngine;

public class StaffManager : MonoSingleton<StaffManager>
{
    /// <summary>
    /// Formatted with a staff id to build the stored flag's key, so staff id 12 gives
    /// "CheckedStaff/12".
    /// </summary>
    private const string IS_STAFF_CHECKED_KEY = "CheckedStaff/{0}";

    private FilteredRandomChance _random;
    /// <summary>
    /// Created on first use and then reused by every random roll in this class.
    /// </summary>
    private FilteredRandomChance random
    {
        get
        {
            if (_random == null)
            {
                _random = new FilteredRandomChance();
            }
            return _random;
        }
    }

    public delegate void OnStaffInfoRefresh(bool isUnlock);
    /// <summary>
    /// Keyed by the option type from the product table, not by staff id, so each option type holds
    /// at most one entry per side.
    /// </summary>
    private Dictionary<StaffOptionType, StaffInfo> playerStaffInfos = new Dictionary<StaffOptionType, StaffInfo>();
    private Dictionary<StaffOptionType, StaffInfo> enemyStaffInfos = new Dictionary<StaffOptionType, StaffInfo>();

    /// <summary>
    /// Set only by ResetBreakTimeSelectionData through the Select*Ringgirl methods, and only to
    /// KoHealthRecovery, RageGauseRise or None.
    /// </summary>
    private BreakTimeSelectionEnum selectedPlayerRinggirl;
    private BreakTimeSelectionEnum selectedEnemyRinggirl;
    /// <summary>
    /// These two flags are set when SelectBreakTimeSelection grants an enemy effect and are cleared
    /// in ResetBreakTimeSelectionData. While a flag is set, the matching roll is skipped and the
    /// matching IsXStaffActive method returns false.
    /// </summary>
    private bool isEnergybarStaffActivated;
    private bool isRageStaffActivated;

    private int commissionPoint;
    public OnStaffInfoRefresh onStaffInfoRefresh;

    public int GetCommisionPoint()
    {
        return commissionPoint;
    }

    public StaffInfo GetPlayerStaffOfType(StaffOptionType type)
    {
        StaffInfo staff = null;
        playerStaffInfos.TryGetValue(type, out staff);
        return staff;
    }

    public bool IsPlayerStaffOfTypeActive(StaffOptionType type)
    {
        var staff = GetPlayerStaffOfType(type);
        if (staff == null)
        {
            return false;
        }

        // Active means the expiry time is still in the future by the UTC clock. Unlock state is
        // tracked separately.
        return CommonUtil.UTCNow < staff.expired_datetime;
    }

    public bool IsPlayerStaffOfTypeUnlocked(StaffOptionType type)
    {
        var staff = GetPlayerStaffOfType(type);
        if (staff == null)
        {
            return false;
        }

        return staff.unlock;
    }

    /// <summary>
    /// True while the bonus window after expiry is running. GetBonusExpireTimeOfType returns
    /// DateTime.MinValue whenever there is no such window.
    /// </summary>
    public bool IsPlayerStaffOfTypeBonus(StaffOptionType type)
    {
        return CommonUtil.IsExpired(GetBonusExpireTimeOfType(type)) == false;
    }

    /// <summary>
    /// A bonus end time exists only for a known staff whose normal time has expired and whose bonus
    /// flag is set. Its value is the expiry plus the product's BonusTime in minutes, so an expiry
    /// of 12:00 with BonusTime 30 gives 12:30. Every other case returns DateTime.MinValue.
    /// </summary>
    public DateTime GetBonusExpireTimeOfType(StaffOptionType type)
    {
        DateTime invalidTime = DateTime.MinValue;

        var staff = GetPlayerStaffOfType(type);
        if (staff == null)
        {
            return invalidTime;
        }

        if (CommonUtil.IsExpired(staff.expired_datetime) == false)
        {
            return invalidTime;
        }

        if (staff.bonus == false)
        {
            return invalidTime;
        }

        var staffProductData = BaseTable<int, StaffProductData, StaffProductContainer, StaffProductTable>.Instance.GetStaffData(staff.id);
        var bonusTimespan = new TimeSpan(0, staffProductData.BonusTime, 0);

        invalidTime = staff.expired_datetime + bonusTimespan;

        return invalidTime;
    }

    /// <summary>
    /// Checks every product-table staff item and stops at the first locked one. An empty table
    /// returns true.
    /// </summary>
    public bool IsAllStaffUnlocked()
    {
        var staffList = BaseTable<int, StaffProductData, StaffProductContainer, StaffProductTable>.Instance.GetStaffItemList();
        for (int i = 0; i < staffList.Count; i++)
        {
            if (IsPlayerStaffOfTypeUnlocked(staffList[i].StaffOptionType) == false)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the locked staff with the smallest LinkedId, or null when nothing is locked. Because
    /// the comparison is strict, the first item in table order wins a tie.
    /// </summary>
    public StaffProductItem GetNextUnlockStaff()
    {
        var staffList = BaseTable<int, StaffProductData, StaffProductContainer, StaffProductTable>.Instance.GetStaffItemList();
        StaffProductItem nextUnlockStaff = null;
        int minUnlock = int.MaxValue;
        for (int i = 0; i < staffList.Count; i++)
        {
            var staffData = staffList[i];
            if (minUnlock > staffData.LinkedId && !IsPlayerStaffOfTypeUnlocked(staffData.StaffOptionType))
            {
                nextUnlockStaff = staffData;
                minUnlock = staffData.LinkedId;
            }
        }
        return nextUnlockStaff;
    }

    public bool IsEnemyStaffOfTypeActive(StaffOptionType type)
    {
        StaffInfo staff = null;
        enemyStaffInfos.TryGetValue(type, out staff);
        if (staff == null)
        {
            return false;
        }

        return CommonUtil.UTCNow < staff.expired_datetime;
    }

    /// <summary>
    /// Returns false once the energybar flag is set for this break, even if the staff itself is
    /// still active.
    /// </summary>
    public bool IsEnergybarStaffActive()
    {
        if (isEnergybarStaffActivated)
        {
            return false;
        }
        return IsPlayerStaffOfTypeActive(StaffOptionType.energybar);
    }

    public bool IsRageStaffActive()
    {
        if (isRageStaffActivated)
        {
            return false;
        }
        return IsPlayerStaffOfTypeActive(StaffOptionType.hyperboost);
    }

    /// <summary>
    /// Records per device, through CommonUtil, that the player has seen this staff.
    /// SetPlayerStaffInfo reads the same key to decide whether to raise a new-staff notification.
    /// </summary>
    public void SetStaffAsChecked(int staffId)
    {
        CommonUtil.SetBool(string.Format(IS_STAFF_CHECKED_KEY, staffId), true);
    }

    public bool IsStaffChecked(int staffId)
    {
        return CommonUtil.GetBool(string.Format(IS_STAFF_CHECKED_KEY, staffId), false);
    }

    /// <summary>
    /// Rolls the opponent's free break-time effect. The energybar roll goes first, so when it
    /// succeeds the hyperboost roll is not made in this call. Each configured value is scaled by
    /// 0.01, so 30 becomes 0.3. A granted effect sets its flag, and that effect is not offered
    /// again until the next reset.
    /// </summary>
    public BreakTimeSelectionEnum SelectBreakTimeSelection()
    {
        if (isEnergybarStaffActivated == false && IsEnemyStaffOfTypeActive(StaffOptionType.energybar))
        {
            if (random.Next((float)MonoSingleton<Constants>.instance.StaffEnergyBarFreeValue * 0.01f))
            {
                isEnergybarStaffActivated = true;
                return BreakTimeSelectionEnum.KoHealthRecovery;
            }
        }

        if (isRageStaffActivated == false && IsEnemyStaffOfTypeActive(StaffOptionType.hyperboost))
        {
            if (random.Next((float)MonoSingleton<Constants>.instance.StaffHyperBoostFreeValue * 0.01f))
            {
                isRageStaffActivated = true;
                return BreakTimeSelectionEnum.RageGauseRise;
            }
        }

        return BreakTimeSelectionEnum.None;
    }

    /// <summary>
    /// Must run before each break's queries because the ring-girl choices and flags it sets drive
    /// GetSelectedRinggirl and SelectBreakTimeSelection. Only the player's ring girl is applied to
    /// the scene. An empty prefab path restores the default one, and the same possibly empty name
    /// is passed to the replay manager.
    /// </summary>
    public void ResetBreakTimeSelectionData()
    {
        isEnergybarStaffActivated = false;
        isRageStaffActivated = false;
        SelectPlayerRinggirl();
        SelectEnemyRinggirl();
        string ringgirlPrefab = GetRinggirlPrefab(selectedPlayerRinggirl);
        if (string.IsNullOrEmpty(ringgirlPrefab))
        {
            RingGirl.RestoreDefaultRinggirl();
        }
        else
        {
            RingGirl.ChangeRinggirl(ringgirlPrefab);
        }

        MonoSingleton<NewReplayManager>.instance.SetIntroRinggirlName(ringgirlPrefab);
    }

    /// <summary>
    /// When both staff options are active, a 0.5 roll decides between them. Otherwise the single
    /// active option is chosen, or None when neither is active.
    /// </summary>
    private void SelectPlayerRinggirl()
    {
        bool isHealActive = IsPlayerStaffOfTypeActive(StaffOptionType.energybar);
        bool isGaugeActive = IsPlayerStaffOfTypeActive(StaffOptionType.hyperboost);
        if (isHealActive && isGaugeActive)
        {
            if (random.Next(0.5f))
            {
                selectedPlayerRinggirl = BreakTimeSelectionEnum.KoHealthRecovery;
            }
            else
            {
                selectedPlayerRinggirl = BreakTimeSelectionEnum.RageGauseRise;
            }
        }
        else if (isHealActive)
        {
            selectedPlayerRinggirl = BreakTimeSelectionEnum.KoHealthRecovery;
        }
        else if(isGaugeActive)
        {
            selectedPlayerRinggirl = BreakTimeSelectionEnum.RageGauseRise;
        }
        else
        {
            selectedPlayerRinggirl = BreakTimeSelectionEnum.None;
        }
    }

    /// <summary>
    /// Follows the same rules as SelectPlayerRinggirl, using the opponent's staff entries.
    /// </summary>
    private void SelectEnemyRinggirl()
    {
        bool isHealActive = IsEnemyStaffOfTypeActive(StaffOptionType.energybar);
        bool isGaugeActive = IsEnemyStaffOfTypeActive(StaffOptionType.hyperboost);
        if (isHealActive && isGaugeActive)
        {
            if (random.Next(0.5f))
            {
                selectedEnemyRinggirl = BreakTimeSelectionEnum.KoHealthRecovery;
            }
            else
            {
                selectedEnemyRinggirl = BreakTimeSelectionEnum.RageGauseRise;
            }
        }
        else if (isHealActive)
        {
            selectedEnemyRinggirl = BreakTimeSelectionEnum.KoHealthRecovery;
        }
        else if (isGaugeActive)
        {
            selectedEnemyRinggirl = BreakTimeSelectionEnum.RageGauseRise;
        }
        else
        {
            selectedEnemyRinggirl = BreakTimeSelectionEnum.None;
        }
    }

    /// <summary>
    /// For a requested effect, returns that effect if the side's rolled ring girl matches or the
    /// side's matching staff is active. It returns None if the other effect was rolled, and
    /// otherwise falls back to the rolled value, which is then None. For example, if the player
    /// rolled RageGauseRise but energybar staff is active too, asking for KoHealthRecovery still
    /// returns KoHealthRecovery. Any other requested value returns the rolled ring girl unchanged.
    /// </summary>
    public BreakTimeSelectionEnum GetSelectedRinggirl(Character target, BreakTimeSelectionEnum selection)
    {
        if (GameManager.IsPlayer(target))
        {
            switch (selection)
            {
                case BreakTimeSelectionEnum.KoHealthRecovery:
                    if (selectedPlayerRinggirl == BreakTimeSelectionEnum.KoHealthRecovery || IsPlayerStaffOfTypeActive(StaffOptionType.energybar))
                    {
                        return BreakTimeSelectionEnum.KoHealthRecovery;
                    }
                    else if (selectedPlayerRinggirl == BreakTimeSelectionEnum.RageGauseRise)
                    {
                        return BreakTimeSelectionEnum.None;
                    }
                    break;
                case BreakTimeSelectionEnum.RageGauseRise:
                    if(selectedPlayerRinggirl == BreakTimeSelectionEnum.RageGauseRise || IsPlayerStaffOfTypeActive(StaffOptionType.hyperboost))
                    {
                        return BreakTimeSelectionEnum.RageGauseRise;
                    }
                    else if(selectedPlayerRinggirl == BreakTimeSelectionEnum.KoHealthRecovery)
                    {
                        return BreakTimeSelectionEnum.None;
                    }
                    break;
                default:
                    break;
            }
            return selectedPlayerRinggirl;
        }
        else
        {
            switch (selection)
            {
                case BreakTimeSelectionEnum.KoHealthRecovery:
                    if (selectedEnemyRinggirl == BreakTimeSelectionEnum.KoHealthRecovery || IsEnemyStaffOfTypeActive(StaffOptionType.energybar))
                    {
                        return BreakTimeSelectionEnum.KoHealthRecovery;
                    }
                    else if (selectedEnemyRinggirl == BreakTimeSelectionEnum.RageGauseRise)
                    {
                        return BreakTimeSelectionEnum.None;
                    }
                    break;
                case BreakTimeSelectionEnum.RageGauseRise:
                    if (selectedEnemyRinggirl == BreakTimeSelectionEnum.RageGauseRise ||IsEnemyStaffOfTypeActive(StaffOptionType.hyperboost))
                    {
                        return BreakTimeSelectionEnum.RageGauseRise;
                    }
                    else if (selectedEnemyRinggirl == BreakTimeSelectionEnum.KoHealthRecovery)
                    {
                        return BreakTimeSelectionEnum.None;
                    }
                    break;
                default:
                    break;
            }
            return selectedEnemyRinggirl;
        }
    }

    /// <summary>
    /// Picks the player staff whose bonus window is still running and ends soonest. It returns null
    /// when no entry qualifies.
    /// </summary>
    public StaffProductItem GetAlarmTargetStaff()
    {
        StaffProductItem itemData = null;
        DateTime min = DateTime.MaxValue;
        foreach(KeyValuePair<StaffOptionType, StaffInfo> info in playerStaffInfos)
        {
            
            var expireDateTime = GetBonusExpireTimeOfType(info.Key);
            if (CommonUtil.IsExpired(expireDateTime) == false && expireDateTime < min)
            {
                min = expireDateTime;
                itemData = BaseTable<int, StaffProductData, StaffProductContainer, StaffProductTable>.Instance.GetStaffData(info.Value.id);
            }
        }
        return itemData;
    }
    
    /// <summary>
    /// Uses the player's rolled ring girl with no per-request check.
    /// </summary>
    public string GetRinggirlSuffix()
    {
        return GetRinggirlSuffix(selectedPlayerRinggirl);
    }

    public string GetRinggirlSuffix(Character target, BreakTimeSelectionEnum selection)
    {
        return GetRinggirlSuffix(GetSelectedRinggirl(target, selection));
    }

    public string GetRinggirlPrefab(Character target, BreakTimeSelectionEnum selection)
    {
        return GetRinggirlPrefab(GetSelectedRinggirl(target, selection));
    }

    /// <summary>
    /// Returns an empty string for None and for any other unmapped value.
    /// </summary>
    private string GetRinggirlSuffix(BreakTimeSelectionEnum selectedStaff)
    {
        switch (selectedStaff)
        {
            case BreakTimeSelectionEnum.KoHealthRecovery:
                return "LV07";
            case BreakTimeSelectionEnum.RageGauseRise:
                return "LV06";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// An empty result tells ResetBreakTimeSelectionData to restore the default ring girl.
    /// </summary>
    private string GetRinggirlPrefab(BreakTimeSelectionEnum selectedStaff)
    {
        switch (selectedStaff)
        {
            case BreakTimeSelectionEnum.KoHealthRecovery:
                return "Prefabs/ringgirl_lv07/ringgirl_lv07";
            case BreakTimeSelectionEnum.RageGauseRise:
                return "Prefabs/ringgirl_lv06/ringgirl_lv06";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Both overloads route the server reply to OnRequestStaffInfo, so a successful purchase
    /// replaces the whole player staff set.
    /// </summary>
    public void RequestPurchase(int productId, bool isUnlock = false, bool isCash = false)
    {
        StaffService.RequestStaffPurchase(productId, isUnlock, isCash, OnRequestStaffInfo);
    }

    public void RequestPurchase(int staffId, int adId)
    {
        StaffService.RequestStaffAd(staffId, adId, OnRequestStaffInfo);
    }

    /// <summary>
    /// Replaces the opponent's staff set. A null list leaves it empty, and ids missing from the
    /// product table are skipped. Any staff not yet expired gets DateTime.MaxValue as its expiry,
    /// so it stays active for the whole match. Two entries mapping to the same option type make
    /// Dictionary.Add throw.
    /// </summary>
    public void SetEnemyStaffInfo(MatchUserProfile profile)
    {
        enemyStaffInfos.Clear();
        List<StaffInfo> staffInfoList = profile.staffList;
        if(staffInfoList == null)
        {
            return;
        }

        for (int i = 0; i < staffInfoList.Count; ++i)
        {
            var staffInfo = staffInfoList[i];
            StaffProductItem staffData = BaseTable<int, StaffProductData, StaffProductContainer, StaffProductTable>.Instance.GetStaffData(staffInfo.id);
            if (staffData == null)
            {
                continue;
            }

            if (CommonUtil.IsExpired(staffInfo.expired_datetime) == false)
            {
                staffInfo.expired_datetime = DateTime.MaxValue;
            }
            enemyStaffInfos.Add(staffData.StaffOptionType, staffInfo);
        }
    }

    public void ResetEnemyStaffInfo()
    {
        enemyStaffInfos.Clear();
    }

    /// <summary>
    /// Shared callback for Init, purchases and ad rewards. On success it replaces the player staff
    /// and commission point before raising onStaffInfoRefresh, so listeners read the new state. On
    /// failure it shows the server-failure popup and leaves the state unchanged.
    /// </summary>
    private void OnRequestStaffInfo(MaldivesResult result, List<StaffInfo> staffInfos, int commissionPoint, bool isUnlock)
    {
        if (result.isSuccess)
        {
            SetPlayerStaffInfo(staffInfos);
            SetCommissionPoint(commissionPoint);
            if (onStaffInfoRefresh != null)
            {
                onStaffInfoRefresh(isUnlock);
            }
        }
        else
        {
            UIPopupShortcut.CreateServerRequestFailed(result, null, 0);
        }
    }

    /// <summary>
    /// Clears and rebuilds the player's map, skipping ids the product table does not know. A
    /// new-staff notification is raised only for a linked staff (LinkedId above 0) that is unlocked
    /// and not yet marked as checked.
    /// </summary>
    public void SetPlayerStaffInfo(List<StaffInfo> staffInfos)
    {
        playerStaffInfos.Clear();
        for (int i = 0; i < staffInfos.Count; i++)
        {
            var staffInfo = staffInfos[i];
            StaffProductItem staffData = BaseTable<int, StaffProductData, StaffProductContainer, StaffProductTable>.Instance.GetStaffData(staffInfo.id);
            if (staffData == null)
            {
                continue;
            }

            playerStaffInfos.Add(staffData.StaffOptionType, staffInfo);

            if(staffData.LinkedId > 0 && staffInfo.unlock && IsStaffChecked(staffInfo.id) == false)
            {
                Champion.Game.NotificationExtension.SetNewStaff(staffInfo.id);
            }
        }
    }

    public void SetCommissionPoint(int commissionPoint)
    {
        this.commissionPoint = commissionPoint;
    }

    /// <summary>
    /// Requests the player's staff from the server once at initialization. Until that reply
    /// arrives, every player staff query reports nothing active or unlocked.
    /// </summary>
    public override void Init(Intent it)
    {
        base.Init(it);

        StaffService.RequestStaffInfo(OnRequestStaffInfo);
    }

    public override void OnReset()
    {

    }
}
