/*
 * Ties the notice base-info request to GetNoticeUrlResult. It takes its timeout and retry budget
 * from the shared NetworkSettings instead of the base defaults of 15 seconds and no retries.
 */
using System; 
using Champion.Util;
using TelteRex.LitJson;

namespace NorveVan.Model
{
    public class GetNoticeUrlResponse : NorveVanResponse
    {
        protected override Type requestType
        {
            get
            {
                return typeof(GetNoticeUrlRequest);
            }
        }

        protected override Type resultType
        {
            get
            {
                return typeof(GetNoticeUrlResult);
            }
        }

        public GetNoticeUrlResult GetNoticeUrlResult
        {
            get
            {
                return Result as GetNoticeUrlResult;
            }
        }

        protected override float timeOutSecond
        {
            get
            {
                return Settings<NetworkSettings>.Instance.TimeoutSeconds;
            }
        }
        /// <summary>
        /// The base constructor reads this value, so it must not depend on anything set in a
        /// derived constructor.
        /// </summary>
        protected override int retryCountMax
        {
            get
            {
                return Settings<NetworkSettings>.Instance.RetryCountMax;
            }
        }
    }
}
