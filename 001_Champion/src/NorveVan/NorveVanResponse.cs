using System; 
using TelteRex.LitJson; 
using UnityEngine;

namespace NorveVan
{
    public abstract class NorveVanResponse : IDisposable
    {
        private WWW _www;

        private NorveVanResult _result;
        private float _beginTime;
        private int _retryCount;

        protected abstract Type requestType { get; }
        protected abstract Type resultType { get; }

        internal NorveVanResponse()
        {
            var request = (NorveVanRequest)Activator.CreateInstance(requestType);
            www = request.CreateWWW();
            // retryCountMax is virtual and read during base construction, before any derived
            // constructor body runs.
            _retryCount = retryCountMax;
        }

        protected virtual float timeOutSecond { get { return 15; } }
        protected virtual int retryCountMax { get { return 0; } }
        /// <summary>
        /// A transport error takes priority over the timeout text. With no WWW, as after Result has
        /// parsed, this is null.
        /// </summary>
        public string errorMessage
        {
            get
            {
                if (www == null)
                {
                    return null;
                }

                if (www.error != null)
                {
                    return www.error;
                }
                if (timeOut == true)
                {
                    return string.Format("[NETWORK] Request TimeOut\nBEGIN: {0}\tTIMEOUT: {1}", _beginTime, timeOutSecond);
                }
                return null;
            }
        }
        public bool IsDone
        {
            get
            {
                return www == null ? false : www.isDone;
            }
        }
        public float Progress { get { return www.progress; } }
        public bool error { get { return !string.IsNullOrEmpty(errorMessage); } }
        public bool canRetry { get { return _retryCount > 0; } }
        /// <summary>
        /// Example: a request begun at 10.0 with a 5-second limit turns true at 15.0 and stays true
        /// until the WWW finishes.
        /// </summary>
        public bool timeOut { get { return IsDone == false && Time.realtimeSinceStartup >= _beginTime + timeOutSecond; } }
        public float waitingTime { get { return Time.realtimeSinceStartup - _beginTime; } }
        public string url { get { return www != null ? www.url : string.Empty; } }

        private WWW www
        {
            get
            {
                return _www;
            }

            set
            {
                _www = value;

                if( value != null )
                {
                    _beginTime = Time.realtimeSinceStartup;
                }
            }
        }

        public NorveVanResult Result
        {
            get
            {
                // While the WWW reports an error, this returns null without caching, so each read
                // checks again. Once parsed, the WWW is disposed, after which IsDone reads false
                // and url reads empty, but the cached result is still returned.
                if (_result == null && www != null && www.isDone)
                {
                    if (string.IsNullOrEmpty(www.error) == false)
                    {
                        return null;
                    }

                    _result = ParseResult(www.text);

                    if( www!= null )
                    {
                        www.Dispose();
                        www = null;
                    }
                }
                return _result;
            }
        }


        internal virtual NorveVanResult ParseResult(string json)
        {
            return JsonMapper.ToObject(json, resultType) as NorveVanResult;
        }

        #region Method
        public void Dispose()
        {
            if (www != null)
            {
                www.Dispose();
                www = null;
            }
        }

        public void Retry()
        {
            if (canRetry == false)
            {
                return;
            }

            _retryCount--;

            var retryUrl = url;

            if (www != null)
            {
                www.Dispose();
                www = null;
            }


            www = new WWW(retryUrl);
        }
        #endregion
    }
}
