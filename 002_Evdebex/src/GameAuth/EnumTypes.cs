using System;

namespace Evdebex.GameAuth
{
	/// <summary>
	/// Members are implicit, so ANDROID is 0 and IOS is 1; inserting a member would shift stored or
	/// sent values.
	/// </summary>
	public enum OSType
	{
		ANDROID,
		IOS,
		UNKNOWN,
	}

    /// <summary>
    /// Implicit values: APP_STORE 0, GOOGLE_PLAY 1, ONE_STORE 2, so appending keeps existing codes
    /// intact.
    /// </summary>
    public enum MarketType
    {
        APP_STORE,
        GOOGLE_PLAY,
        ONE_STORE,
        Google,
        APPLE,
    }

    /// <summary>
    /// Starts at 1, so a default-initialised field holds 0, which names no member.
    /// </summary>
    public enum UserType
    {
        REST_USER = 1,
        NEWBIE_USER = 2,
        NORMAL_USER = 3,
        UNKNOWN = 4,
    }

    /// <summary>
    /// Codes are explicit and not contiguous: 3 is unused and GUEST sits apart at 99, so only named
    /// values are valid.
    /// </summary>
    public enum PlatformType
    {
        Invalid = 0,
        Kakao = 1,
        Naver = 2,
        Facebook = 4,
        OneAccount = 5,
        GameCenter = 6,
        GooglePlay = 7,

        GUEST = 99,
        UNKNOWN = 100,
        FacebookAndroid = 101,
        PlatformNone = 102,
        GAME_CENTER = 103,
        GOOGLE_PLAY_GAMES = 104,
    }


    /// <summary>
    /// 유저 상태
    /// </summary>
    public enum UserStateType
    {
        /// <summary>
        /// Only Invalid is pinned; the rest count up from it, making New 1 through Withdraw 6, so
        /// new states belong at the end.
        /// </summary>
        Invalid = 0,        // 미정 상태
        New,                // 신규유저
        Normal,             // 일반
        Comeback,           // 복귀유저
        Ban,                // 차단상태
        WaitWithdraw,       // 탈퇴요청후대기상태
        Withdraw,           // 탈퇴완료상태
    }

    /// <summary>
    /// 유저상태 사유. NONE 은 NORMAL일때
    /// </summary>
    public enum UserStateReason
    {
        /// <summary>
        /// Etc is pinned to 6, which is also the value the implicit count gives after
        /// illegalProgram; inserting a member above it would make two names share 6.
        /// </summary>
        None = 0,
        BadManners,                 // 불량유저
        PersonateAdministrator,     // 운영자 사칭
        Trick,                      // 부정행위
        Abusing,                    // 계정 악용
        CashTrade,                  // 현금거래
        illegalProgram,             // 불법 프로그램
        Etc = 6,                    // 기타
    }

    /// <summary>
    /// 계정 연동 처리 결과
    /// </summary>
    public enum PlatformLinkType
    {
        /// <summary>
        /// LINK_SUCCESS is 0, so an unset result reads as success.
        /// </summary>
        LINK_SUCCESS = 0,
        EXIST_PLATFORM_LINK, //이미 등록된 계정입니다. 복구를 진행하시겠습니까?
        NEW,
        ALREADY,
        ALREADY_EXIST,
        LINKED,
        NEW_LINKED,
    }


    #region Obsolete

    /// <summary>
    /// 채널링 연동 작업 종류
    /// </summary>
    [Obsolete("삭제 예정. 계정 연동 확인, 계정 연동 요청 함수를 분리할 예정")]
    public enum ChannellingOpertion
    {
        /// <summary>
        /// Deprecated, but keep the explicit values while any caller still sends them.
        /// </summary>
        NONE = 0,
        LINK = 1,
        GET_ID = 2
    }

    /// <summary>
    /// 로그인 타입
    /// </summary>
    [Obsolete("삭제 예정.")]
    public enum LoginType
    {
        /// <summary>
        /// Deprecated values stay reserved; SIGN_UP_GUEST keeps 3 even though CONVERT_CHANNELLING
        /// must not be used.
        /// </summary>
        GUEST = 0,
        CHANNELLING_USER = 1,
        [Obsolete("Don't Use")] CONVERT_CHANNELLING = 2,
        SIGN_UP_GUEST = 3   // 복구에 의해 강제적으로 처리 한 게스트 회원가입
    }

    #endregion

}
