/*
 * Runs the notice and service-status calls as coroutines on a singleton behaviour, and builds web
 * links from configuration. Creating a response object starts its request at once. Run then polls
 * it every frame, reporting an error or timeout to the failure callback and otherwise handing the
 * parsed result to the success callback. The two public requests add one fallback: a failure
 * toggles the persisted UseOrigin flag and issues the same request again against the alternate
 * host.
 */
using System; 
using System.Text; 
using System.Collections; 
using System.Collections.Generic;
using Evdebex.GameAuth; 
using Evdebex.StringTable; 
using Evdebex.Xml;
using Champion.Util;
using NorveVan.Model; 
using UnityEngine; 
using TelteRex.Consts;
namespace NorveVan
{ 
    
    public class NorveVanClient : MonoSingleton<NorveVanClient>
    {
        /// <summary> 게임 상태 요청</summary> 
        public void RequestGameStatus(Action<GetGameStatusResult> successCallback, Action<string> failedCallback)
        {
            // Fallback order: a failure with the flag off turns it on and retries once on the
            // alternate host, while a failure with it on turns it off and reports the error. A
            // flag left on from an earlier run therefore reports the first failure directly. A
            // success on the alternate host keeps the flag on for later requests.
            Action<string> retryCallback = delegate(string error)
            {
                if (NorveVanRequest.UseOrigin == true)
                {
                    NorveVanRequest.UseOrigin = false;

                    if (failedCallback != null)
                    {
                        failedCallback(error);
                    }
                }
                else
                {
                    NorveVanRequest.UseOrigin = true;

                    RequestGameStatus(successCallback, failedCallback);
                }
            };

            MonoBehaviorEx.StartCoroutine(this, Run(new GetGameStatusResponse(), successCallback, retryCallback), delegate(Exception e) { });
        }

        /// <summary> 공지사항 정보 요청 </summary>
        public void RequestNoticeUrl(Action<GetNoticeUrlResult> callback)
        {
            Action<string> retryCallback = delegate(string error)
            {
                // Uses the same toggle as the status request, but after a failure on the alternate
                // host the flag is cleared and the callback is not called.
                if( NorveVanRequest.UseOrigin == true )
                {
                    NorveVanRequest.UseOrigin = false;
                }
                else
                {
                    NorveVanRequest.UseOrigin = true;

                    RequestNoticeUrl(callback);
                }
            };

            MonoBehaviorEx.StartCoroutine(this, Run(new GetNoticeUrlResponse(), callback, retryCallback), delegate(Exception e) { });
        }

        private IEnumerator Run<RESULT>(NorveVanResponse response, Action<RESULT> successCallback, Action<string> failedCallback) where RESULT : NorveVanResult
        {
            while (!response.IsDone)
            {
                if (response.error == true)
                {
                    if (failedCallback != null)
                    {
                        failedCallback(response.errorMessage);
                    }
                    yield break;
                }
                else if (response.timeOut == true)
                {
                    if (response.canRetry == false)
                    {
                        if (failedCallback != null)
                        {
                            failedCallback(response.errorMessage);
                        }
                        yield break;
                    }
                    else
                    {
                        response.Retry();
                    }
                }
                yield return null;
            }
            if (response.error == true)
            {
                if (failedCallback != null)
                {
                    failedCallback(response.errorMessage);
                }
                yield break;
            }



            successCallback(response.Result as RESULT);

            yield break;
        }

        /// <summary>
        /// Hands over whatever Result holds on the first step, with no waiting; that value is null
        /// while the request is still pending.
        /// </summary>
        private IEnumerator RunCached<RESULT>(NorveVanResponse response, System.Action<RESULT> successCallback) where RESULT : NorveVanResult
        {
            successCallback(response.Result as RESULT);
            yield break;
        }


        public override void OnReset()
        {
        }

        /// <summary>
        /// Live and test use the same help-desk base, and any other environment throws.
        /// Player-supplied values and device data are URL-escaped before insertion, while config
        /// values are inserted as they are. A non-empty Help_Desk_Nation string-table entry adds an
        /// &amp;n= parameter.
        /// </summary>
        public static string GetCsUrl(string uid, string userName)
        {
            string urlCS = "https://helpdesk.blueharbor.example";
            string urlRealCS = "https://helpdesk.blueharbor.example";
            var webparameter = "game_name=GAME_ID_PLACEHOLDER&user_nickname=$NICKNAME$&user_app_id=$USN$&device_info=$DEVICEINFO$&game_ver=$GAMEVERSION$&os_ver=$OSVER$&platform=$MARKET$";
            var builder = new StringBuilder();
            var config = Settings<Configuration>.Instance.norveVanConfig;
            switch (Settings<Configuration>.Instance.PelvedexEnvironment)
            {
                case PelvedexEnvironment.Live:
                    builder.Append(urlRealCS);
                    break;
                case PelvedexEnvironment.Test:
                    builder.Append(urlCS);
                    break;
                default:
                    throw new Exception("대상서버 설정 에러");
            }

            webparameter = config.Substituir(webparameter);
            webparameter = webparameter.Replace("$USN$", WWW.EscapeURL(uid));
            webparameter = webparameter.Replace("$DEVICEINFO$", WWW.EscapeURL(SystemInfo.deviceModel));
            webparameter = webparameter.Replace("$OSVER$", WWW.EscapeURL(SystemInfo.operatingSystem));
            webparameter = webparameter.Replace("$NICKNAME$", WWW.EscapeURL(userName));
            builder.Append('?');
            builder.Append(config.Substituir(webparameter));
            string nationIndex = string.Empty;
            if (BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.IsExist("Help_Desk_Nation"))
            {
                nationIndex = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Help_Desk_Nation");
            }
            
            if (!string.IsNullOrEmpty(nationIndex))
            {
                builder.AppendFormat("&n={0}",nationIndex);
            }

            return builder.ToString();
        }

        /// <summary> 회원탈퇴 웹링크로 이동 </summary>  
        public void OpenWithdraw()
        {
            // The withdraw link comes from the Korean or English terms set chosen by the current
            // language. An empty link opens nothing.
            var config = Settings<Configuration>.Instance.norveVanConfig;
            var terms = config.GetTerms(StringTable.Language);

            if (string.IsNullOrEmpty(terms.cancel))
            {
                return;
            }
            Application.OpenURL(terms.cancel);
        }
    }
}
