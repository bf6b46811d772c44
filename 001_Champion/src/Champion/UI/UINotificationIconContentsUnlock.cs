/*
 * A badge variant whose Find skips a matching item when its key is listed in conditions and
 * ContentsUnlock does not report the linked content as unlocked. The next matching item then
 * shows, or the badge hides if none is left.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Champion.Game;
namespace Champion.UI
{
    // 숨겨진 컨텐츠 유저가 보고 (잠금 해제) 
    public class UINotificationIconContentsUnlock : UINotificationIcon, ISerializationCallbackReceiver
    {
        [Serializable]
        public class LockCondition
        {
            public string NotificationName;
            public string ContentsName;
        }

        [UnityEngine.SerializeField]
        private LockCondition[] conditions;

        // <NotificationName,ContentsUnlockName>
        private Dictionary<string, string> conditionTable;       

        protected override NotificationIcon Find()
        {
            if (!isParentDisabled)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    var item = items[i];
                    var match = item.Match();
                    if (match)
                    {
                        if (IsLocked(item.key))
                            continue;

                        return item;
                    }
                }
            }
            return null;
        }

        // 아직 잠겨 있다면
        private bool IsLocked(string notificationName)
        {
            // A table that is not yet built, or a key not listed in it, counts as unlocked.
            if (conditionTable == null)
                return false;

            string contentsName = null;
            if (conditionTable.TryGetValue(notificationName, out contentsName) == false)
                return false;

            return ContentsUnlock.IsUnlock(contentsName) == false;
        }

        public void OnAfterDeserialize()
        {
            // Rebuilt from the serialized conditions array each time Unity deserializes the
            // component, since Unity does not serialize dictionaries. Each NotificationName must
            // be unique because Dictionary.Add throws on a duplicate key.
            conditionTable = new Dictionary<string, string>();
            foreach (LockCondition cond in conditions)
            {
                conditionTable.Add(cond.NotificationName, cond.ContentsName);
            }
        }

        public void OnBeforeSerialize()
        {
            // 사용안함
        }
    }
}
