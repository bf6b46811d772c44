/*
 * Tracks "new" markers as slash-separated keys in the CommonUtil key store, and keeps a count on
 * each ancestor path of how many of its direct children are present, so a UI can ask whether
 * anything under a path such as Notification/Skill is new. Set writes a leaf flag and Reset
 * deletes it, and each then moves the parent count through SetCount. SetCount deletes a counter
 * when it reaches zero, recurses to its own parent only when the counter appears or disappears,
 * and raises onCountChange for each counter it changes. The nested classes and region methods
 * build per-feature keys and call Set, Reset, Exist or GetCount. Several also show a Notification
 * popup built from NotificationTable text and StringTable names.
 */
#region

using System.Text;
using System.Text.RegularExpressions;
using Champion.UI;
using Evdebex.Box;
using Evdebex.GameItem;
using Evdebex.GearSet;
using Evdebex.Shop;
using Evdebex.Skill;
using Evdebex.SkillTrainingCoach;
using Evdebex.StringTable;
using Evdebex.Vip;
using Evdebex.Xml;
using Evdebex.Achievement;
using Evdebex.PromoterMatch;
using TelteRex;
using TelteRex.Util;
using UnityEngine;

#endregion

namespace Champion.Game
{
    public static class NotificationExtension
    {
        /// <summary>
        /// Receives the counter key whose value changed; leaf flags set or reset directly never
        /// raise the event themselves.
        /// </summary>
        public delegate void EventFunc(string keyName);

        /// <summary>
        /// Matches the final "/segment" only when that segment is all word characters, so a key
        /// ending in a segment such as "-1" yields no parent.
        /// </summary>
        private static readonly Regex FindParentRegex = new Regex(@"\/\w*$");

        /// <summary>
        /// Format templates for leaf keys; each slash adds a level, and every level above the leaf
        /// becomes a counter that SetCount maintains.
        /// </summary>
        private class KeyName
        {
            public static readonly string Costume           = "Notification/Costume/{0}/{1}";
            public static readonly string Contents          = "Notification/Contents/{0}";
            public static readonly string Skill             = "Notification/Skill/Tree/{0}/{1}";
            public static readonly string Training          = "Notification/Training";
            public static readonly string GymPointMax       = "Notification/MaxGymPoint";
            public static readonly string Equipments        = "Notification/Equipments/{0}/{1}/{2}";
            public static readonly string EquipmentsOmega   = "Notification/OmegaSet";
            public static readonly string Mail              = "Notification/Mail";
            public static readonly string SocialInvite      = "Notification/SocialInvite";
            public static readonly string Achievement       = "Notification/Achievement/{0}/{1}";
            public static readonly string CanUpgradeCoach   = "Notification/CanUpgradeCoach";
            public static readonly string TimeBox           = "Notification/TimeBox/{0}";
            public static readonly string WinningReward     = "Notification/WinningReward";
            public static readonly string PromoterMatch     = "Notification/PromoterMatch";
            public static readonly string CRM               = "Notification/CRM/{0}";
            public static readonly string SystemMessage     = "Notification/Message/SystemMessage";
            public static readonly string Staff             = "Notification/Staff/{0}";
        }

        public static class CRM
        {
            /// <summary>
            /// For example, id 7 gives "Notification/CRM/7", whose parent counter is
            /// Notification/CRM.
            /// </summary>
            private static string GetKey(int id)
            {
                return string.Format(KeyName.CRM, id);
            }

            public static void Set(int id)
            {
                string keyName = GetKey(id);
                NotificationExtension.Set(keyName);
            }

            public static bool Exist(int id)
            {
                string keyName = GetKey(id);
                return NotificationExtension.Exist(keyName);
            }
        }

        public static class DefenseRecord
        {
            public static readonly string KeyNameNew = "Notification/DefenseRecord/New";

            /// <summary>
            /// Reduces a count to a single on/off flag, so the stored value never reflects how many
            /// records are new.
            /// </summary>
            public static void SetNewCount(int count)
            {
                if (count > 0)
                    Set(KeyNameNew);
                else
                    Reset(KeyNameNew);
            }

            public static void OnNotify()
            {
                Reset(KeyNameNew);
            }
        }
        
        public static class GroupMatch
        {
            private static readonly string KeyNameLeftMatch = "Notification/GroupMatch/LeftMatchCount";
            public static void SetLeftMatchCount(int count)
            {
                if (count > 0)
                    Set(KeyNameLeftMatch);
                else
                    Reset(KeyNameLeftMatch);
            }
        }

        public static class Sponsor
        {
            private static readonly string KeyName = "Notification/Sponsor";

            public enum Type
            {
                Invalid,
                New,
                Complete,
                Upgrade
            }

            /// <summary>
            /// Appends each argument as its own "/" segment, so enum values contribute their names;
            /// for example (New, 5, grade, 12) gives "Notification/Sponsor/New/5/&lt;grade&gt;/12".
            /// </summary>
            private static string GetKey(params object[] args)
            {
                StringBuilder keyName = new StringBuilder(KeyName);
                if (args != null && args.Length > 0)
                    foreach (var arg in args)
                        keyName.AppendFormat("/{0}", arg);
                return keyName.ToString();
            }

            public static void Set(Type type, int sponsorId, VipGradeType grade, int itemId)
            {
                string keyName = GetKey(type, sponsorId, grade, itemId);
                NotificationExtension.Set(keyName);
            }

            public static void Reset(Type type, int sponsorId, VipGradeType grade, int itemId)
            {
                string keyName = GetKey(type, sponsorId, grade, itemId);
                NotificationExtension.Reset(keyName);
            }

            public static bool Exist(Type type, int sponsorId, VipGradeType grade, int itemId)
            {
                string keyName = GetKey(type, sponsorId, grade, itemId);
                return NotificationExtension.Exist(keyName);
            }

            /// <summary>
            /// Uses the shorter key "Notification/Sponsor/&lt;type&gt;/&lt;sponsorId&gt;", a
            /// counter rather than a leaf, which exists while any grade or item beneath it is
            /// flagged; the loop starts at New so Invalid is never checked.
            /// </summary>
            public static bool Exist(int sponsorId)
            {
                for (Type type = Type.New; type <= Type.Upgrade; type++)
                {
                    string keyName = GetKey(type, sponsorId);
                    if (NotificationExtension.Exist(keyName))
                        return true;
                }

                return false;
            }

            /// <summary>
            /// Reads the counter one level above the item leaves, so the result is how many
            /// distinct item ids are currently flagged New for this sponsor and grade.
            /// </summary>
            public static int GetNewCount(int sponsorId, VipGradeType grade)
            {
                string keyName = GetKey(Type.New, sponsorId, grade);
                return GetCount(keyName);
            }
        }

        public static class GearSet
        {
            private static readonly string GearSetNotice = "Notification/GearSetNotice/{0}";
            private static readonly string GearSetHasSeen = "Notification/GearSetHasSeen/{0}";

            /// <summary>
            /// Does nothing once the set's seen marker exists, so a notice dismissed through
            /// ResetNotice is not raised again.
            /// </summary>
            public static void SetNotice(int id)
            {
                if (!IsShowNotice(id))
                {
                    return;
                }
                string keyName = string.Format(GearSetNotice, id);
                Set(keyName);
            }

            /// <summary>
            /// The seen marker goes through the same Set, so it is also counted under
            /// Notification/GearSetHasSeen and propagates up like any other flag.
            /// </summary>
            public static void ResetNotice(int id)
            {
                string noticeKey = string.Format(GearSetNotice, id);
                string seenKey = string.Format(GearSetHasSeen, id);
                Reset(noticeKey);
                Set(seenKey);
            }

            public static bool IsShowNotice(int id)
            {
                string seenKey = string.Format(GearSetHasSeen, id);
                if (Exist(seenKey))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }

            /// <summary>
            /// Clears notices for every set id below the current season's SetID, then raises the
            /// current one only while OmegaFusion is unlocked. For example, with SetID 3, ids 0 to
            /// 2 are cleared and id 3 may be set.
            /// </summary>
            public static void UpdateNotice()
            {
                var SetId = GearSetTable.Instance.CurrentSeason.SetID;

                for (int id = 0; id < SetId; id++)
                {
                    string noticeKey = string.Format(GearSetNotice, id);
                    if (Exist(noticeKey))
                    {
                        Reset(noticeKey);
                    }
                }
                if (ContentsUnlock.IsUnlock("OmegaFusion")) 
                {
                    SetNotice(SetId);
                }
            }
        }

        public static class Tournament
        {
            private static readonly string KeyNameClaim = "Notification/Tournament/Claim";
            public static void SetClaim(bool enable)
            {
                if (enable)
                    Set(KeyNameClaim);
                else
                    Reset(KeyNameClaim);
            }
        }

        /// <summary>
        /// Returns everything before the final segment; for example "Notification/Skill/Tree/3/101"
        /// gives "Notification/Skill/Tree/3". A key with no matching final segment splits into one
        /// element and yields null, which ends propagation.
        /// </summary>
        private static string GetParentKey(string keyName)
        {
            var elements = FindParentRegex.Split(keyName);
            if (elements != null && elements.Length > 1)
                return elements[0];
            return null;
        }

        public static event EventFunc onCountChange;

        /// <summary>
        /// Leaf flags are stored as bools, so this value is meaningful only for counter keys.
        /// </summary>
        public static int GetCount(string key)
        {
            return CommonUtil.GetInt(key, 0);
        }

        /// <summary>
        /// Keeps each counter equal to the number of its present direct children. A counter that
        /// drops to zero is deleted, which tells its parent to count one child fewer, and a counter
        /// created from absent tells its parent to count one more. A change that only moves an
        /// existing count between non-zero values stops here.
        /// </summary>
        private static void SetCount(string key, int delta)
        {
            if (delta == 0) return;

            int count  = CommonUtil.GetInt(key, 0);
            // Clamps at zero, so an extra decrement on an absent counter leaves the value
            // unchanged and returns early below.
            int newVal = Mathf.Max(count + delta, 0);
            if (count == newVal) return;

            bool notExist = newVal == 0;
            // Read before writing so that a counter coming into existence can be told apart from
            // one that only grows.
            bool newSet   = !CommonUtil.HasKey(key);
            if (notExist)
                CommonUtil.DeleteKey(key);
            else
                CommonUtil.SetInt(key, newVal);

            if (onCountChange != null)
                onCountChange(key);

            // Tracing a first Set of "Notification/Skill/Tree/3/101": the Tree/3 counter goes from
            // 0 to 1 as a new key, so Tree, Skill and Notification each go from 0 to 1 in turn. A
            // second skill in category 3 only raises Tree/3 to 2.
            string parentKey = GetParentKey(key);
            if (!string.IsNullOrEmpty(parentKey))
            {
                if (notExist)
                    SetCount(parentKey, -1);
                else if (newSet)
                    SetCount(parentKey, 1);
            }
        }

        /// <summary>
        /// Null or empty keys, which the key builders return for unknown data, are ignored. A key
        /// that is already set is also ignored, so its parent is never counted twice.
        /// </summary>
        public static void Set(this string keyName)
        {
            if (string.IsNullOrEmpty(keyName) || Exist(keyName))
                return;
            
            CommonUtil.SetBool(keyName, true);

            string parentKey = GetParentKey(keyName);
            if (!string.IsNullOrEmpty(parentKey)) SetCount(parentKey, 1);
        }

        /// <summary>
        /// Only a key that was present lowers its parent, and the parent is lowered only while it
        /// still exists, so repeated resets cannot drive counts out of step.
        /// </summary>
        public static void Reset(this string keyName)
        {
            if (string.IsNullOrEmpty(keyName) || !Exist(keyName))
                return;

            CommonUtil.DeleteKey(keyName);

            string parentKey = GetParentKey(keyName);
            if (Exist(parentKey)) SetCount(parentKey, -1);
        }

        /// <summary>
        /// True for both leaf flags and non-zero counters, since both are stored keys.
        /// </summary>
        public static bool Exist(this string key)
        {
            return CommonUtil.HasKey(key);
        }
        
        #region New Skill

        /// <summary>
        /// Returns null when the skill id is not in SkillTable, which makes the Set and Reset calls
        /// below do nothing.
        /// </summary>
        private static string GetSkillKey(int id)
        {
          SkillItemData data = SkillTable.Instance.Get(id);
          if (data == null)
            return null;

          return string.Format(KeyName.Skill, data.Category, id);
        }

        /// <summary>
        /// The popup is shown on every call, while the flag is set only once per skill.
        /// </summary>
        public static void SetUnlockNewSkill(int id)
        {
          Notification newskill = Notification.Create("UnlockSkill");
          var data = NotificationTable.Get("UnlockSkill");
          string skillName = StringTable.Instance.GetSkillName(id);
          string requestName = StringTable.Instance.Format(data.textIdSingular, skillName);
          newskill.SetText(requestName);
          newskill.Notify();
          
          string keyName = GetSkillKey(id);
          Set(keyName);
        }

        public static void SetGetNewSkill(int id)
        {
          Notification newskill = Notification.Create("SkillAcquisition");
          var data = NotificationTable.Get("SkillAcquisition");
          string skillName = StringTable.Instance.GetSkillName(id);
          string requestName = StringTable.Instance.Format(data.textIdSingular, skillName);
          newskill.SetText(requestName);
          newskill.Notify();

          string keyName = GetSkillKey(id);
          Set(keyName);
        }

        public static bool IsNewSkill(this int id)
        {
          string keyName = GetSkillKey(id);
          return Exist(keyName);
        }

        public static void ResetNewSkill(this int id)
        {
          string keyName = GetSkillKey(id);
          Reset(keyName);
        }

        #endregion New Skill

        #region Training

        public static void SetTraining()
        {
          Set(KeyName.Training);
        }

        public static void ResetTraining()
        {
          Reset(KeyName.Training);
        }

        public static void SetMaxGymPoint()
        {
            Set(KeyName.GymPointMax);
        }

        public static void ResetMaxGymPoint()
        {
            Reset(KeyName.GymPointMax);
        }

        #endregion

        #region Costume

        /// <summary>
        /// Keys costumes by type and item id, so each costume type gets its own counter.
        /// </summary>
        static string GetCostumeKey(CostumeItemData data)
        {
          if (data == null)
              return null;

          return string.Format(KeyName.Costume, data.costumeType, data.itemID);
        }

        /// <summary>
        /// Null entries give null keys and are skipped by Set.
        /// </summary>
        public static void SetNewCostume(System.Collections.Generic.List<CostumeItemData> unlocks)
        {
            if (unlocks == null || unlocks.Count == 0) return;

            for (int i = 0; i < unlocks.Count; ++i)
            {
                var item = unlocks[i];
                string keyName = GetCostumeKey(item);
                Set(keyName);
            }
        }

        public static void ResetNewCostume(this CostumeItemData costume)
        {
            string keyName = GetCostumeKey(costume);
            Reset(keyName);
        }

        /// <summary>
        /// Exactly one unlock gets text naming the costume; any other count keeps the
        /// notification's default text.
        /// </summary>
        public static void NotifyNewCostume(System.Collections.Generic.List<CostumeItemData> unlocks)
        {
            var notification = Notification.Create("UnlockCostume", unlocks.Count, true);
            if (unlocks.Count == 1)
            {
                var costume = unlocks[0];
                var data = NotificationTable.Get("UnlockCostume");
                if (data != null)
                {
                    string costumeName  = StringTable.Instance.GetItem(costume.nameID);
                    string requestName  = StringTable.Instance.Format(data.textIdSingular, costumeName);
                    notification.SetText(requestName);
                }
            }
            notification.Notify();
        }

        #endregion

        #region Equipments

        /// <summary>
        /// Only items in the Equipment category that have a GearItemTable row get a key, built from
        /// gear type, main option and item.sn. Each item instance therefore has its own flag,
        /// counted under its type and option.
        /// </summary>
        private static string GetKeyName(GameItem item)
        {
          if (item == null)
              return null;

          var itemData = GameItemTable.Instance.GetItemData(item.id);
          if (itemData == null || itemData.category != GameItemCategory.Equipment)
              return null;

          var gearData = GearItemTable.Instance.Get(item.id);
          if (gearData == null)
              return null;

          return string.Format(KeyName.Equipments,
                               gearData.gearItemType,
                               gearData.mainOptionType,
                               item.sn);
        }

        public static void SetNewItem(GameItem newItem)
        {
          string keyName = GetKeyName(newItem);
          Set(keyName);
        }

        public static void ResetNewItem(this GameItem newItem)
        {
          string keyName = GetKeyName(newItem);
          Reset(keyName);
        }

        /// <summary>
        /// Flags the omega entry only while omegaSet is null and CanOmegaEffect is true; any other
        /// state clears it.
        /// </summary>
        public static void SetOmegaEffect()
        {
          var data = PCDataManager.instance.omegaSet;
          if(data == null && MaldivesInventory.CanOmegaEffect())
          {
              Set(KeyName.EquipmentsOmega);
          }
          else
          {
              Reset(KeyName.EquipmentsOmega);
          }

        }

        #endregion Equipments

        #region Contents

        /// <summary>
        /// Runs only the first time for a name. For example, "OmegaFusion" sets
        /// "Notification/Contents/OmegaFusion" and shows "ContentsUnlockOmegaFusion" if that table
        /// entry exists.
        /// </summary>
        public static void SetNewContents(string contentsName)
        {
            string keyName = string.Format(KeyName.Contents, contentsName);
            if (Exist(keyName))
                return;
            Set(keyName);

            string notificationDataName = string.Format("ContentsUnlock{0}", contentsName);
            if (NotificationTable.Get(notificationDataName) != null)
            {
                Notification noti = Notification.Create(notificationDataName);
                noti.Notify();
            }
        }

        #endregion

      #region Mail

      public static void SetMail(int count)
      {
        if (count > 0)
            Set(KeyName.Mail);
        else
            Reset(KeyName.Mail);
      }

      #endregion

      #region Social

      public static void SetSocialInvite(bool set)
      {
        if (set)
          Set(KeyName.SocialInvite);
        else
          Reset(KeyName.SocialInvite);
      }

    #endregion

    #region Achievement

    /// <summary>
    /// The key uses the achievement's Tab as a level. The popup is shown only for a tab of zero or
    /// more, and a negative tab segment such as "-1" has no parent match, so its count stops at the
    /// tab level.
    /// </summary>
    public static void SetAchievement(int achievementId, bool set)
    {
      AchievementData data = null;
      AchievementTable.Items.TryGetValue(achievementId, out data);
      string keyName = string.Format(KeyName.Achievement, data.Tab, data.AchievementID);

      if (set)
      {
        Set(keyName);
        if (data.Tab >= 0)
        {
          Notification noti = Notification.Create("Achievement");
          noti.Notify();
        }
      }
      else
      {
        Reset(keyName);
      }
    }

    public static bool HasAchievement(int achievementId)
    {
      AchievementData data = null;
      AchievementTable.Items.TryGetValue(achievementId, out data);
      string keyName = string.Format(KeyName.Achievement, data.Tab, data.AchievementID);
      return Exist(keyName);
    }

    /// <summary>
    /// Marks that the coach can be upgraded only when IsCoachUpgradeCondition holds for this
    /// achievement; otherwise it leaves the flag untouched rather than clearing it.
    /// </summary>
    public static void CompleteAchievement(int achievementId)
    {
      if (!NotificationExtension.IsCoachUpgradeCondition(achievementId))
        return;

      SetCanUpgradeCoach(true);
    }

    /// <summary>
    /// Requires, in order, a coach status, no task in progress, a coach table row for the current
    /// level, a current training id at or past that row's MaxTrainingID, and that row's
    /// UpgradeCondition equal to this achievement id.
    /// </summary>
    private static bool IsCoachUpgradeCondition(int achievementId)
    {
      var coachStatus = TrainingManager.instance.GetCoachStatus();
      if (coachStatus == null)
        return false;

      if (coachStatus.TaskState != Evdebex.Coach.eTaskType.NONE)
        return false;

      SkillTrainingCoachTable.Items.TryGetValue(coachStatus.CurrentLevel, out var skillTrainingCoachItemData);
      if (skillTrainingCoachItemData == null)
        return false;

      if (coachStatus.currentTrainingID < skillTrainingCoachItemData.MaxTrainingID)
        return false;

      return skillTrainingCoachItemData.UpgradeCondition == achievementId;
    }

    public static void SetCanUpgradeCoach(bool set)
    {
      if (set)
        Set(KeyName.CanUpgradeCoach);
      else
        Reset(KeyName.CanUpgradeCoach);
    }


    #endregion


    #region TimeBox

    /// <summary>
    /// One flag per slot: while it is set, later calls for the same slot show no popup. The flag is
    /// written only after the popup is shown.
    /// </summary>
    public static void SetTimeBoxOpen(BoxData item, int slotId)
    {
      string keyName = string.Format(KeyName.TimeBox, slotId);
      if (Exist(keyName))
        return;

      Notification notification = Notification.Create("TimeBoxEnd");
      var data = NotificationTable.Get("TimeBoxEnd");
      string goType = StringTable.Instance.GetItem(item.BoxName);
      string goText = StringTable.Instance.Format(data.textIdSingular, goType);
      notification.SetText(goText);
      notification.Notify();

      Set(keyName);
    }

    public static void ResetTimeBoxOpen(int slotId)
    {
      string keyName = string.Format(KeyName.TimeBox, slotId);
      Reset(keyName);
    }

    #endregion


    #region WinningReward

    /// <summary>
    /// Sets the flag once the points reach UIWinningReward.REWARD_POINT_MAX and clears it below
    /// that.
    /// </summary>
    public static void SetWinningReward(int winningBoxPoint)
    {
      var key = KeyName.WinningReward;
      if (winningBoxPoint >= UIWinningReward.REWARD_POINT_MAX)
        NotificationExtension.Set(key);
      else
        NotificationExtension.Reset(key);
    }

    #endregion


    #region GeneratePromoterMatch

    /// <summary>
    /// Uses a single key for all promoter matches, so only the first match shows a popup until
    /// ResetGeneratePromoterMatch clears it; that reset does not read info.
    /// </summary>
    public static void SetGeneratePromoterMatch(PromoterMatchInfo info)
    {
      var keyName = KeyName.PromoterMatch;
      if (Exist(keyName))
        return;

      Notification notification = Notification.Create("GeneratePromoterMatch");
      var promoterMatchData = PromoterMatchTable.Instance.GetPromoterMatchData(info.MatchId);
      var data = NotificationTable.Get("GeneratePromoterMatch");
      string matchName = StringTable.Instance.GetItem(promoterMatchData.Match_Name);
      string goText = StringTable.Instance.Format(data.textIdSingular, matchName);
      notification.SetText(goText);
      notification.Notify();

      NotificationExtension.Set(keyName);
    }

    public static void ResetGeneratePromoterMatch(PromoterMatchInfo info)
    {
      var keyName = KeyName.PromoterMatch;
      NotificationExtension.Reset(keyName);
    }

    #endregion


    #region SystemMessage

    public static void SetSystemMessage(bool set)
    {
      if (set)
        NotificationExtension.Set(KeyName.SystemMessage);
      else
        NotificationExtension.Reset(KeyName.SystemMessage);
    }


    #endregion


    #region Staff

    /// <summary>
    /// Shows the popup on every call, then flags the staff id under Notification/Staff.
    /// </summary>
    public static void SetNewStaff(int staffId)
    {
      Notification notification = Notification.Create("StaffUnlockStaffButton");
      var notificationData = NotificationTable.Get("StaffUnlockStaffButton");
      var StaffData = StaffProductTable.Instance.GetStaffData(staffId);
      string staffName = StringTable.Instance.GetItem(StaffData.StaffName);
      string requestName = StringTable.Instance.Format(notificationData.textIdSingular, staffName);
      notification.SetText(requestName);
      notification.Notify();
      Set(string.Format(KeyName.Staff, staffId));
    }
    #endregion
  }
}
