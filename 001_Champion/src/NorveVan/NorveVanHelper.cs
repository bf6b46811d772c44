/*
 * Static notice and link helpers built around NorveVanClient. RequestNotice stores the latest
 * NoticeData, and the badge properties compare its stamp with the last-read stamps kept in
 * PlayerPrefs. The OnOpen methods advance those stamps when a notice screen opens. It also handles
 * once-a-day suppression of event notices, picks localized messages, formats maintenance times and
 * builds the feedback link.
 */
using System; 
using System.Collections.Generic; 
using Evdebex.GameAuth; 
using Evdebex.StringTable; 
using Champion.Util;
using NorveVan.Model; 
using UnityEngine; 
using TelteRex.Consts;

namespace NorveVan
{
    public static class NorveVanHelper
    {
        /// <summary> 게임 버전코드 </summary>
        public static string GameVersionCode;

        /// <summary> 리뷰버전(런칭전) 여부 체크 </summary>
        public static bool IsReveiwVersion
        {
            get
            {
                // Null or empty counts as false; otherwise the code must equal "5" exactly.
                return string.IsNullOrEmpty(GameVersionCode) ? false : GameVersionCode.Equals( "5" );
            }
        }

        private static readonly string NoticeListStampKeyName = "Notice/List/LastestStamp"; 
        private static readonly string NoticeLobbyStampKeyName = "Notice/Lobby/LastestStamp";

        /// <summary>
        /// Null until a successful notice request, and reset to null when the reply's code is
        /// non-zero. Every notice check treats null as no notice.
        /// </summary>
        private static NoticeData noticeData = null;
        private static long? noticeListStamp = null;
        private static long? noticeLobbyStamp = null;

        /// <summary> 로비의 공지사항 표시여부 </summary>
        public static bool ShowLobbyNotice
        {
            get
            {
                if (noticeData == null)
                {
                    return false;
                }

                // Needs both the lobby flag and a stamp newer than the last lobby stamp read. For
                // example, stored 100 and latest 120 gives true until OnOpenNoticeLobby stores
                // 120.
                return noticeData.Lobby && noticeData.LastestStamp > NoticeLobbyStamp;
            }
        }

        /// <summary> 공지사항 유무 체크 </summary>
        public static bool HasNotice
        {
            get
            {
                return noticeData != null;
            }
        }

        /// <summary> 새로운 공지사항 체크 </summary>
        public static bool HasNewNotice
        {
            get
            {
                if (noticeData == null)
                {
                    return false;
                }

                return noticeData.LastestStamp > NoticeListStamp;
            }
        }

        /// <summary>
        /// Loaded from PlayerPrefs on first use and then cached. A missing or unparsable value
        /// counts as 0, so any positive server stamp reads as new. The setter updates the cache and
        /// writes the preference.
        /// </summary>
        private static long NoticeListStamp
        {
            get
            {
                if( noticeListStamp == null)
                {
                    var stamp = PlayerPrefs.GetString(NoticeListStampKeyName);

                    long value = 0;

                    if(string.IsNullOrEmpty(stamp) == false)
                    {
                        long.TryParse(stamp, out value);
                    }

                    noticeListStamp = value;
                }

                return noticeListStamp.Value;
            }  

            set
            {
                noticeListStamp = value;

                PlayerPrefs.SetString(NoticeListStampKeyName, value.ToString());
            }
        }

        /// <summary>
        /// Uses the same lazy load and write-through as the list stamp, under its own key.
        /// </summary>
        private static long NoticeLobbyStamp
        {
            get
            {
                if (noticeLobbyStamp == null)
                {
                    var stamp = PlayerPrefs.GetString(NoticeLobbyStampKeyName);

                    long value = 0;

                    if (string.IsNullOrEmpty(stamp) == false)
                    {
                        long.TryParse(stamp, out value);
                    }

                    noticeLobbyStamp = value;
                }

                return noticeLobbyStamp.Value;
            }

            set
            {
                noticeLobbyStamp = value;

                PlayerPrefs.SetString(NoticeLobbyStampKeyName, value.ToString());
            }
        }

        /// <summary>Whether the server has notices for the game (the web notice list).</summary>
        public static bool hasWebNotice
        {
            get { return HasNotice; }
        }

        /// <summary>How many notices there are to show: the notice list counts once, when it has news or all are asked for.</summary>
        public static int LoadNotices(bool all)
        {
            // Example: with notices present but none new, all false gives 0 and all true gives 1.
            // Without notice data the result is always 0.
            return HasNotice && (all || HasNewNotice) ? 1 : 0;
        }

        /// <summary>Marks the notice list as read, then runs onClosed.</summary>
        public static void ShowNotices(Action onClosed)
        {
            OnOpenNoticeList();
            if (onClosed != null)
                onClosed();
        }

        private static readonly string DontShowEventNoticeKeyName = "Notice/Event/DontShow/";

        /// <summary>An event notice is shown unless it was marked not to show again today.</summary>
        public static bool CheckShowEventNotice(string url)
        {
            // The stored value is the local date as yyyyMMdd, so suppression ends when the date
            // changes. A URL that was never marked reads an empty string and is shown.
            return PlayerPrefs.GetString(DontShowEventNoticeKeyName + url) != DateTime.Now.ToString("yyyyMMdd");
        }

        public static void DontShowEventNotice(string url)
        {
            PlayerPrefs.SetString(DontShowEventNoticeKeyName + url, DateTime.Now.ToString("yyyyMMdd"));
        }

        public static void RequestNotice()
        {
            // The callback only runs on a parsed reply, so when the request fails, noticeData
            // keeps its previous value.
            NorveVanClient.instance.RequestNoticeUrl((GetNoticeUrlResult result) =>
            {
                if (result.IsSuccess == true)
                {
                    noticeData = result.Data;
                }
                else
                {
                    noticeData = null; 
                }
            });
        }

        /// <summary>
        /// Only builds the URL; no request is sent. The lobby flag chooses the endpoint, while the
        /// query and signature are the same for both.
        /// </summary>
        public static string GetNoticeViewUrl(PlatformType platform, string usn, long memberIdx, bool lobby)
        {
            GetNoticeViewRequest request = null;

            if(lobby)
            {
                request = new GetNoticeLobbyViewRequest();
            }
            else
            {
                request = new GetNoticeListViewRequest();
            }

            return request.GetUrl((int)platform, usn, memberIdx);
        }

        public static void OnOpenNoticeLobby()
        {
            // ShowLobbyNotice being true also guarantees that noticeData is non-null here.
            if( ShowLobbyNotice == true )
            {
                NoticeLobbyStamp = noticeData.LastestStamp;
            }
        }

        public static void OnOpenNoticeList()
        {
            // Records the newest stamp only when it is newer, so opening the list twice writes
            // only once.
            if(HasNewNotice == true)
            {
                NoticeListStamp = noticeData.LastestStamp;
            }
        }


        /// <summary>기본 시스템 언어에 해당하는 값을 반환</summary>
        public static string GetLocaleMessage(Dictionary<string, string> messages)
        {
            // Looks up the code from getLocaleCode and falls back to "en". A dictionary holding
            // neither key makes the indexer throw KeyNotFoundException.
            string message = null;

            string localeCode = getLocaleCode();

            if (messages.ContainsKey(localeCode) == true)
            {
                message = messages[localeCode];
            }
            else
            {
                message = messages["en"];
            }
            return message;
        }

        /// <summary> 점검시간을 문자열로 제작한다 </summary>
        public static string GetMaintenanceTime(object utcStartTime, object utcEndTime)
        {
            // Convert.ToDateTime parses with the current culture, and a null argument gives
            // DateTime.MinValue. ToLocalTime treats a parsed time of unspecified kind as UTC. The
            // output uses short culture formats, e.g. "(start date start time ~ end date end
            // time)".
            var begin = Convert.ToDateTime(utcStartTime).ToLocalTime();
            var end = Convert.ToDateTime(utcEndTime).ToLocalTime();

            var message = string.Format("({0} {1} ~ {2} {3})", begin.ToShortDateString(), begin.ToShortTimeString(), end.ToShortDateString(), end.ToShortTimeString());

            return message;
        }

        #region private method

        /// <summary>
        /// en_US and Common map to "en"; other names keep the part before the underscore. Chinese
        /// keeps the region too, so ko_KR gives "ko" and a name like zh_TW gives "zh-tw".
        /// </summary>
        private static string getLocaleCode()
        {
            LangId language = StringTable.Language;

            string code = "en";

            if (language != LangId.en_US && language != LangId.Common)
            {
                string[] wt = language.ToString().Split('_');
                code = wt[0];
                if (code.IndexOf("zh") > -1)
                    code += "-" + wt[1];
            }
            return code.ToLower();
        }
        #endregion


        public static string GetFeedbackUrl(long memberIdx)
        {
            string baseUrl = null;

            var config = Settings<Configuration>.Instance.norveVanConfig;

            // Live and test differ only in base address, and any other environment throws.
            switch (Settings<Configuration>.Instance.PelvedexEnvironment)
            {
                case PelvedexEnvironment.Live:
                    baseUrl = "http://event.blueharbor.example/gamereview";
                    break;
                case PelvedexEnvironment.Test:
                    baseUrl = "http://ts-event.blueharbor.example/gamereview";
                    break;
                default:
                    throw new Exception("대상서버 설정 에러");
            }

            // Example: memberIdx 42 gives gusn=42, with ssn and lang filled by Substituir.
            var webparameter = "ssn=$SSN$&lang=$LANG$&gusn=$GUSN$";
            var param = config.Substituir(webparameter);
            param = param.Replace("$GUSN$", memberIdx.ToString());
            return string.Format("{0}?{1}",baseUrl, param);
        }

    }
}
