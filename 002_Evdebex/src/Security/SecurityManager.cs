/*
 * Collects detection messages in a process-wide singleton and hands them to registered callbacks;
 * it also offers shared random-number helpers. AddMessage queues a message and raises a detection
 * flag. Update later passes the queue to the message callback and empties it, while
 * UpdateDownloadGameData runs the game-data callback and lowers the flag. The two run
 * independently, so the flag stays raised until UpdateDownloadGameData finds a callback.
 */
using System.Collections.Generic;
using System;

namespace Evdebex.Security
{
    public class SecurityMessage
    {
        private object _key;
        private object _org_value;
        private object _enc_value;

        private string _message = "";

        #region Constructor
        /// <summary>
        /// Keeps the four values exactly as given; they are set only here.
        /// </summary>
        public SecurityMessage(object key, object org_value, object enc_value, string message)
        {
            _key = key;
            _org_value = org_value;
            _enc_value = enc_value;
            _message = message;
        }
        #endregion
    }

    public class SecurityManager
    {
        public delegate void NotifySecurityMessage(List<string> cont_message);

        #region SecurityDelegate
        public NotifySecurityMessage _notify_security_delegate = null;
        public Action _notify_update_download_gamedata = null; // 다운로드 게임 데이타 갱신
        #endregion SecurityDelegate

        #region membervariable
        Random _random = new Random();                          // 난수용. ( 너무 자주 돌려서 쓸 일이 없음. 따라서 하나만 쓰도록 한다 )

        List<string> _msgList = new List<string>();
        #endregion membervariable

        #region singleton

        // ============================================================
        // singleton
        // ------------------------------------------------------------
        private static readonly SecurityManager _instance = new SecurityManager();

        public static SecurityManager Instance
        {
            get 
            {
                return _instance;
            }
        }
        #endregion singleton

        #region Property
        public NotifySecurityMessage NotifySecurityDelegate
        {
            get { return _notify_security_delegate; }
            set { _notify_security_delegate = value; }
        }

        public Action NotifyUpdateDownloadGameData
        {
            get { return _notify_update_download_gamedata; }
            set { _notify_update_download_gamedata = value; }
        }

        private bool _isDetectMemoryCheat;
        public bool IsDetectMemoryCheat
        {
            get { return _isDetectMemoryCheat; }
        }
        #endregion Property

        #region Constructor
        private SecurityManager()
        {

        }
        #endregion Constructor



        #region method
        public void Update()
        {
            if (_msgList.Count != 0)
            {
                // The delegate must be set whenever messages are queued, because it is invoked
                // without a null check. It receives the same list that is cleared right after, so
                // a handler that keeps the messages must copy them.
                _notify_security_delegate(_msgList);
                _msgList.Clear();
            }
        }

        public void UpdateDownloadGameData()
        {
            // With no callback registered the flag stays set, so a later call still triggers the
            // reload once a callback is assigned.
            if (_isDetectMemoryCheat == true && _notify_update_download_gamedata != null)
            {
                _notify_update_download_gamedata();
                _isDetectMemoryCheat = false;
            }
        }

        public void AddMessage(string message)
        {
            _msgList.Add(message);
            _isDetectMemoryCheat = true;
        }


        /// <summary>
        /// 랜덤 난수 얻어 오기 
        /// </summary>
        public int Random(int max_value)
        {
            // The result ranges from 0 to max_value - 1.
            return _random.Next(max_value);
        }

        /// <summary>
        /// 바이트 난수 획득
        /// </summary>
        public byte RandomByte()
        {
            return (byte)_random.Next(256);
        }

        /// <summary>
        /// Ushort 난수 획득
        /// </summary>
        public ushort RandomUshort()
        {
            return (ushort)_random.Next(65536);
        }

        /// <summary>
        /// Uint 난수 획득
        /// </summary>
        public uint RandomUint()
        {
            // Joins two 16-bit draws as the high and low halves: 0x1234 and 0xABCD give
            // 0x1234ABCD. The int shift goes negative for high halves from 0x8000 up, but the cast
            // to uint keeps the bits.
            return (uint)( (_random.Next(65536) << 16) | (_random.Next(65536)) );        
        }

        public ulong RandomUlong()
        {
            // Uses the same scheme with four 16-bit draws; each shift by 16 moves the earlier
            // draws toward the top, so the first draw fills the highest 16 bits.
            return (
                    ((((ulong)_random.Next(65536) << 16 | ((uint)_random.Next(65536))) << 16 | ((uint)_random.Next(65536))) << 16) | ((uint)_random.Next(65536))
                    );
        }
        #endregion method
    }
}
