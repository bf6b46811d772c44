/*
 * Serializable descriptor that checks whether a notification key currently exists, can fill
 * placeholders in the key name first, and tests its reset flags bitwise against a requested flag.
 */
using System;
using UnityEngine;
using Champion.Game;

namespace Champion.UI
{
    [Serializable]
    public class NotificationIcon
    {
        public string keyName;
        public string valueName;
        public ResetFlag resetFlag;

        private string keyFormatName;

        public string key
        {
            get
            {
                // The raw keyName is used until Format has produced a non-empty name.
                return string.IsNullOrEmpty(keyFormatName) ? keyName : keyFormatName;
            }
        }

        public bool Match()
        {
            return NotificationExtension.Exist(key);
        }

        public void Format(params object[] args)
        {
            keyFormatName = string.Format(keyName, args);
        }

        public bool HasFlag( ResetFlag check )
        {
            // A check with several bits matches if any one of them is also set in resetFlag.
            int bit = (int)check & (int)resetFlag;
            return (bit != 0);
        }
    }
}
