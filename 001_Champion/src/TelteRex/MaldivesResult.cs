using Evdebex.ExceptionCode;
using TelteRex.Consts;
using TelteRex.LitJson;

namespace TelteRex
{
	/// <summary>
	/// Outcome of a server call or an SDK step: success, or an error with its level, its origin
	/// (tag), a code and the text the server or the client gave.
	/// </summary>
	public class MaldivesResult
	{
		public enum ErrorLevel
		{
			NONE,
			ERROR,
			FATAL,
		}

		public enum ErrorTag
		{
			UNDEFINED,
			CLIENT,
			SERVER,
			NETWORK,
			KAKAO,
		}

		public bool isSuccess { get; private set; }
		public ErrorLevel errorLevel { get; private set; }
		public ErrorTag errorTag { get; private set; }
		public int errorCode { get; private set; }
		public string detailMessage { get; private set; }
		/// <summary>Extra values a step attaches to its result (e.g. a store's own code).</summary>
		public JsonData data { get; private set; }

		public static MaldivesResult CreateSuccess()
		{
			return new MaldivesResult { isSuccess = true };
		}

		public static MaldivesResult CreateError(ErrorLevel level, ErrorTag tag, int code = 0, string message = null)
		{
			return new MaldivesResult { errorLevel = level, errorTag = tag, errorCode = code, detailMessage = message };
		}

		public static MaldivesResult CreateError(ClientErrorResultCode code, string message)
		{
			return CreateError(ErrorLevel.ERROR, ErrorTag.CLIENT, (int)code, message);
		}

		public void SetData(JsonData value)
		{
			data = value;
		}

		/// <summary>True for a server error with that code.</summary>
		public bool Equals(ExceptionCodes code)
		{
			return !isSuccess && errorTag == ErrorTag.SERVER && errorCode == (int)code;
		}

		/// <summary>True for a client error with that code.</summary>
		public bool Equals(ClientErrorResultCode code)
		{
			return !isSuccess && errorTag == ErrorTag.CLIENT && errorCode == (int)code;
		}

		public override string ToString()
		{
			return isSuccess ? "SUCCESS" : string.Format("{0}/{1}/{2}: {3}", errorLevel, errorTag, errorCode, detailMessage);
		}
	}
}
