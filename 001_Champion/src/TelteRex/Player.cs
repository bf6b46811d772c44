using Evdebex.ExceptionCode;

namespace TelteRex
{
	/// <summary>Login and account codes that GameService tells apart.</summary>
	public static class Player
	{
		public const int InvalidGameToken = (int)ExceptionCodes.MEMBER_LOGIN_FAIL_INVALID_GAME_TOKEN;
		public const int BlockUser = (int)ExceptionCodes.LOGIN_BLOCK_USER;
		/// <summary>A link that made a new account on the default platform: the old player can be restored.</summary>
		public const int RestorePlayerInformation = 20010;
	}
}
