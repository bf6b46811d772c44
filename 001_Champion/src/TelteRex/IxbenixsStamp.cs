/*
 * Holds the user's attendance stamp data from StampService and decides whether the stamp popup
 * should open. Init clears the opened flag and requests fresh data; IsStampPopup allows the popup
 * at most once per Init, only while rewards remain and the next attend time saved in local prefs
 * has passed, and then re-requests the data and saves the new next attend date.
 */
using Evdebex.GameAuth;
using Evdebex.Stamp;
using Evdebex.UserData;
using TelteRex.Util;
using System;
using System.Collections.Generic;

namespace TelteRex
{
    public class IxbenixsStamp : MaldivesBase<IxbenixsStamp>
    {
        /// <summary>
        ///     출석 스탬프 전시장 한줄당 보여줄 숫자
        /// </summary>
        public static readonly int columnLimit = 7;

        private bool isStampOpen = false;
        /// <summary>
        /// Local prefs key holding the next attend date as DateTime ticks, stored through SetFloat.
        /// </summary>
        private readonly string prefsKey = "StampAttendTime";

        public StampItemInfo stampInfo { get; private set; }

        public List<StampRewardItemInfo> stampItems
        {
            get { return stampInfo != null ? stampInfo.RewardInfo : null; }
        }

        public UserType stampType
        {
            get { return stampInfo != null ? stampInfo.StampType : UserType.UNKNOWN; }
        }

        public StampRewardItemInfo nextStampItem
        {
            get
            {
                // The reward for the next attendance is at index AttendCount; null when data is
                // missing or all rewards are reached. Example: 7 rewards and AttendCount 3 gives
                // stampItems[3], and AttendCount 7 gives null.
                if (stampItems == null || userStampCount < 0 || userStampCount >= stampItems.Count)
                    return null;
                return stampItems[userStampCount];
            }
        }

        public int userStampCount
        {
            get
            {
                return stampInfo != null ? stampInfo.AttendCount : 0;
            }
        }

        public override void Init(Intent it)
        {
            isStampOpen = false;

            SendAttendData(null);

            base.Init(it);
        }

        public bool IsStampPopup()
        {
            if (stampInfo == null || isStampOpen)
                return false;

            if (stampInfo.AttendCount >= stampItems.Count)
                return false;

            if (CheckStampTimer())
            {
                SendAttendData(result =>
                {
                    // stampInfo here is the one set by this response, since SendAttendData assigns
                    // it before calling back, so its NextAttendDate is saved.
                    if(result.isSuccess)
                        CommonUtil.SetFloat(prefsKey, stampInfo.NextAttendDate.Ticks);
                });

                // The popup is reported and the flag set right away, before the request completes.
                isStampOpen = true;
                return true;
            }

            return false;
        }

        private bool CheckStampTimer()
        {
            var next = CommonUtil.GetFloat(prefsKey);
            // A stored value of zero or less counts as due.
            if (next <= 0)
                return true;

            // Otherwise the value is read as DateTime ticks, and the popup is due once that time
            // is before CommonUtil.UTCNow.
            var nextpromotedate = new DateTime((long)next);
            return nextpromotedate < CommonUtil.UTCNow;
        }

        public void SendAttendData(OnActionResult complete)
        {
            StampService.RequestStampData(delegate (MaldivesResult result, StampItemInfo stamp)
            {
                // stampInfo is replaced only on success; complete, if given, always gets the
                // result.
                if (result.isSuccess)
                {
                    stampInfo = stamp;
                }

                if (complete != null)
                    complete(result);
            });
        }
    }
}
