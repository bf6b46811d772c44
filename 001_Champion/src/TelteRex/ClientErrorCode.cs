namespace TelteRex
{
	/// <summary>Codes of the login steps that fail on the client before any server answer.</summary>
	public static class ClientErrorCode
	{
		public const int InvalidPlatform = 20001;
		public const int AuthenticateFailed = 20002;
		public const int InvalidGameToken = 20003;
	}
}
