using System;
using TelteRex.LitJson;

namespace Evdebex.Common
{

    public class TCException
    {
        [JsonAttrib(Name = "EXCEPT_MSG")]
        public string EXCEPT_MSG { get; set; }

        [JsonAttrib(Name = "STACKTRACE")]
        public string STACKTRACE;

        [JsonAttrib(Name = "EXCEPT_TYPE")]
        // System Exception or Logic Error
        public string EXCEPT_TYPE;

        public TCException()
        {
            EXCEPT_MSG = "";
            STACKTRACE = "";
            EXCEPT_TYPE = "";
        }

        /// <summary>
        /// System Exception으로 생성하는 생성자
        /// </summary>
        /// <param name="e"></param>
        public TCException(Exception e)
        {
            EXCEPT_TYPE = "System Exception";
            // e.StackTrace는 Exception의 생성위치가 아닌, e를 발생시킨 위치가 된다.
            // 때문에 상위 Exception을 폐기하고 새로운 Exception을 생성하려면 
            // TCException 생성자를 이용해야한다.
            EXCEPT_MSG = e.ToString();
            // Null if e was never thrown.
            STACKTRACE = e.StackTrace;
        }

        /// <summary>
        /// Logic Error로 생성하는 생성자
        /// </summary>
        /// <param name="message"></param>
        public TCException(string message)
        {
            EXCEPT_TYPE = "Logic Error";
            EXCEPT_MSG = message;
            // Captured here, so the trace shows where this record was built.
            STACKTRACE = new System.Diagnostics.StackTrace().ToString();
        }

        public override string ToString()
        {
            // For example "[Logic Error] : bad id".
            return string.Format("[{0}] : {1}", EXCEPT_TYPE, EXCEPT_MSG);
        }
    }

}
