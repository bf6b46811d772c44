using System;
using System.Collections;
using TelteRex.Util;

using Evdebex.GameAuth;
using System.Collections.Generic;

/// <summary>
/// 코드리뷰에는 C#파일만 체크하므로, iOS기반 obj-c로 작성된 코드는 존재하지 않습니다.<br/>
/// XCode 프로젝트에는 관련 코드가 존재합니다. (<code>[ProjectDir]/unity/Assets/Plugins/iOS/GameCenter.mm</code>)<br/>
/// </summary>
public static class GameCenter
{
	/// <summary>
	/// Nothing in the code shown ever sets this to a non-null value.
	/// </summary>
	public static GameCenterAuth authData { get; private set; }

	/// <summary>
	/// 유니티 GameCenter 플러그인을 이용해 게임센터에 로그인을 시도합니다.<br/>
	/// playerFailedToAuthenticateEvent - 인자는 NSError in byte array<br/>
	/// </summary>
	public static IEnumerator DoAuthenticateLocalPlayer(
		bool shouldShowLoginScreenIfNotAuthenticated
		, Action playerAuthenticatedEvent
		, Action<string> playerFailedToAuthenticateEvent
		)
	{
		yield break;
	}

	public static bool IsPlayerAuthenticated()
	{
		return false;
	}

	/// <summary>
	/// True only when a stored player id exists and matches the live identifier, which needs
	/// authentication as well.
	/// </summary>
	public static bool CheckPlayerIdentifier()
	{
		if (string.IsNullOrEmpty(CommonUtil.GetLastGameCenterPlayerId()))
		{
			return false;
		}
		return IsPlayerAuthenticated() && CommonUtil.GetLastGameCenterPlayerId() == PlayerIdentifier();
	}

	/// <summary>
	/// Clears authData and never invokes either callback.
	/// </summary>
	public static IEnumerator DoGenerateIdentityVerificationSignature(
		Action generateIdentityVerificationSignatureSucceededEvent
		, Action<string> generateIdentityVerificationSignatureFailedEvent
		)
	{
		authData = null;
		yield break;
	}

	public static string PlayerIdentifier()
	{
		return string.Empty;
	}

	public static void ShowAchievements()
	{
	}

	public static void ShowLeaderboards()
	{
	}

	public static void SubmitScore(string id, int score)
	{
	}

	public static void ReportAchievement(string id, float percent)
	{
	}

	public static void ShowCustomNotificationBanner(string title, string desc, float duration)
	{
	}
}
