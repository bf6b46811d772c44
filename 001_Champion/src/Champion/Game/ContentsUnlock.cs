/*
 * Tracks which entries of ContentsUnlockTable are unlocked and stores each unlock as a boolean
 * under a "ContentsUnlock/<id>" key through CommonUtil. Init scans the table first: entries whose
 * achievements all qualify are unlocked now, and the rest wait in a pending list that Refresh
 * checks again later. Each unlock writes the flag, runs any callback registered for that id, and
 * posts a new-contents notice if the entry asks for one.
 */
using UnityEngine;
using TelteRex.Util;
using System.Collections.Generic;
using System;
using Evdebex.ContentsUnlock;
using Evdebex.GearSet;
using Evdebex.Xml;

namespace Champion.Game
{
    public class ContentsUnlock
    {
        /// <summary>
        /// Entries still locked; Refresh drops each one it unlocks, so an entry is unlocked at most
        /// once per Init.
        /// </summary>
        List<ContentsUnlockData> locks = new List<ContentsUnlockData>();
        Dictionary<string, Action> onUnlock = new Dictionary<string, Action>();

        static string GetKeyName(string contentsName)
        {
            // For example "OmegaFusion" becomes "ContentsUnlock/OmegaFusion".
            return string.Format("ContentsUnlock/{0}",contentsName);
        }

        static public void ResetForTest()
        {
        }

        static public bool IsUnlock(string contentsName)
        {
            var key = GetKeyName(contentsName);
            // Static, so callers can read the stored flag without an instance; an id never
            // unlocked reads as false.
            return CommonUtil.GetBool(key, false);
        }

        void SetUnlock(string contentsName)
        {
            var key = GetKeyName(contentsName);
            CommonUtil.SetBool(key, true);
            if (onUnlock.ContainsKey(contentsName))
            {
                // A registered id may hold a null callback, which is skipped.
                if (onUnlock[contentsName] != null)
                {
                    onUnlock[contentsName]();
                }
            }
        }

        public void Init()
        {
            // Clearing first keeps a repeated Init from listing entries twice.
            locks.Clear();
            var contentses = ContentsUnlockTable.Items.Values;
            foreach (var contents in contentses)
            {
                // Entries already unlocked are neither notified again nor kept pending.
                if (IsUnlock(contents.Id)) { continue; }
                if (CheckUnlock(contents))
                {
                    SetUnlock(contents.Id);
                    Notify(contents);
                }
                else
                {
                    locks.Add(contents);
                }
            }

            // Runs after the scan so the gear-set notice sees the unlocks made above.
            NotificationExtension.GearSet.UpdateNotice();

            var gearSetContentsName = "OmegaFusion";
            if (onUnlock.ContainsKey(gearSetContentsName) == false)
            {
                onUnlock.Add(gearSetContentsName,OnGearSetUnlock);
            }
        }

        void OnGearSetUnlock()
        {
            var season = GearSetTable.Instance.CurrentSeason;
            var currentEpisodeId = season.SetID;
            NotificationExtension.GearSet.SetNotice(currentEpisodeId);
        }

        /// <summary>
        /// Passes only if every achievement is rewarded or completable; an empty list passes at
        /// once. With [a, b], a rewarded and b neither, the result is false.
        /// </summary>
        bool CheckUnlock(ContentsUnlockData contents)
        {
            bool result = true;

            var achvIdList = contents.AchvIdList;

            for (int i = 0; i < achvIdList.Count; i++)
            {
                if (AchievementManager.instance.IsRewarded(achvIdList[i]) == false &&
                    AchievementManager.instance.CanComplete(achvIdList[i]) == false)
                {
                    return false;
                }
            }

            return result;
        }

        public void Refresh()
        {
            // Unlocked entries are removed after the loop, because removing from locks while
            // indexing it would skip the next entry.
            List<ContentsUnlockData> unlockedList = null;
            for (int i = 0; i < locks.Count; i++)
            {
                var contents = locks[i];
                if (CheckUnlock(contents))
                {
                    if (unlockedList == null)
                    {
                        unlockedList = new List<ContentsUnlockData>();
                    }

                    SetUnlock(contents.Id);
                    Notify(contents);
                    unlockedList.Add(contents);
                }
            }

            if (unlockedList != null)
            {
                for (int i = 0; i < unlockedList.Count; i++)
                {
                    locks.Remove(unlockedList[i]);
                }
            }
        }

        void Notify(ContentsUnlockData contents)
        {
            if (contents == null || contents.Notify == false) { return; }
            NotificationExtension.SetNewContents(contents.Id);
        }
    }
}
