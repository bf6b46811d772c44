/*
 * Ties the terms request to GetTermsResult and exposes the parsed reply as TermsResult. Timeout
 * and retry budget come from the shared NetworkSettings rather than the base defaults of 15
 * seconds and no retries. Building an instance starts the request right away.
 */
using System; using System.Text; using TelteRex.LitJson; using Champion.Util;

namespace NorveVan.Model
{
    public class GetTermsResponse : NorveVanResponse
    {
        protected override Type requestType
        {
            get
            {
                return typeof(GetTermsRequest);
            }
        }

        protected override Type resultType
        {
            get
            {
                return typeof(GetTermsResult);
            }
        }

        public GetTermsResult TermsResult
        {
            get
            {
                return Result as GetTermsResult;
            }
        }

        protected override float timeOutSecond
        {
            get
            {
                return Settings<NetworkSettings>.Instance.TimeoutSeconds;
            }
        }
        protected override int retryCountMax
        {
            get
            {
                return Settings<NetworkSettings>.Instance.RetryCountMax;
            }
        }
    }
}
