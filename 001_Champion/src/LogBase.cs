using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base for one logging backend. A subclass fills actionFuncTable, and any action without an entry
/// there is dropped without error.
/// </summary>
public class LogBase
{
    /// <summary>
    /// LogManager builds some names as text ("TUTORIAL_END_", "ACHIEVEMENT_END_", "INDICATOR_END_"
    /// plus an id) and parses them back into this enum. Renaming one of those members silently
    /// stops its event from being sent.
    /// </summary>
    public enum ActionName
    {
        /// <summary>
        /// Default left in place when parsing a name fails. No table maps it, so it is never
        /// forwarded.
        /// </summary>
        Invalid = 0,
        SKILL_PREVIEW = 1,
        GEAR_MAXLEVEL = 2,

        /// <summary>
        /// Obsolete members keep their slot so the explicit numbers after them do not shift. Using
        /// one produces a compiler warning.
        /// </summary>
        [System.Obsolete("don't use")]
        GAME_BALANCE = 3,

        SKILL_HELP = 4,
        LEAGUE_LEADERBOARD = 5, //리그에서 리더보드가 체크될 때 이벤트 발생. 2018.10.22 2.4.5기준.
        PROFILE_VIEW = 6, //프로필 체크될 때 이벤트 발생. 2018.10.22 2.4.5기준.
        GAME_GETBOX = 7, //SevenZip 으로 압축풀기를 완료하고 보상 상자를 받는 시점.
        START_GAME_GETBOX = 8, //압축 풀기를 시작하는 시점.
        DEFENSERECORD_VIEW = 9, //1:디펜스 기록 페이지가 열리는 경우.

        REPLAY_VIEW = 10, //1:리플레이 페이지가 열리는 경우.

        START_BOX_OPEN_5M = 11,
        START_BOX_OPEN_30M = 12,
        START_BOX_OPEN_3H = 13,
        START_BOX_OPEN_8H = 14,
        START_BOX_OPEN_12H = 15,
        START_BOX_OPEN_24H = 16,

        [System.Obsolete("don't use")]
        BOX_OPEN_5M = 17,

        [System.Obsolete("don't use")]
        BOX_OPEN_30M = 18,

        [System.Obsolete("don't use")]
        BOX_OPEN_3H = 19,

        [System.Obsolete("don't use")]
        BOX_OPEN_8H = 20,

        [System.Obsolete("don't use")]
        BOX_OPEN_12H = 21,

        [System.Obsolete("don't use")]
        BOX_OPEN_24H = 22,

        OBB_ERROR = 23, //1:OBB 압축풀기 도중 에러가 발생한 경우.

        /// <summary>
        /// BEGIN and END are bounds markers for this group. New members belong strictly between
        /// them so a range comparison against the pair still covers exactly the group.
        /// </summary>
        PERMISSION_GRANTED = 24, //*:앱의 Permission 요청을 긍정적으로 답변 하였을 때.
        PERMISSION_DENIED = 25, //*:앱의 Permission 요청을 부정적으로 답변 하였을 때.

        REPLAY_VIEW_SUCCESS = 26, //*:리플레이상세보기->성공일때.
        REPLAY_VIEW_FAIL = 27, //*:리플레이상세보기->실패일때.

        PHOTOMATCH_VIEW = 28, //사진인식 난이도 리스트.

        SHARE_DONE = 29,
        SHARE_SKIP = 30,

        STARTERPACK_POPUP_OPEN_AUTO = 31, //1: 자동 팝업 나올 때
        STARTERPACK_POPUP_OPEN_MANUAL = 32, //1: 메뉴 샵 들어가서 전설 스타터팩 있는 경우에 팝업 나올 때
        STARTERPACK_POPUP_CLOSE_AUTO = 33, //1: 자동 팝업 나올 때
        STARTERPACK_POPUP_CLOSE_MANUAL = 34, //1: 메뉴 샵 들어가서 전설 스타터팩 있는 경우에 팝업 나올 때
        STARTERPACK_POPUP_BUY_AUTO = 35, //1: 자동 팝업 나올 때
        STARTERPACK_POPUP_BUY_MANUAL = 36, //1: 메뉴 샵 들어가서 전설 스타터팩 있는 경우에 팝업 나올 때
        STARTERPACK_SHOP_BUY = 37, //1: 메뉴 > 상점 > 골드 팝업의 스타터팩구입 시

        FACEBOOK_POPUP_OPEN_AUTO = 38,
        FACEBOOK_POPUP_CLOSE_AUTO = 39,
        FACEBOOK_POPUP_CONNECT = 40,
        BLINDMATCHPOPUP_OPEN = 41,
        BLINDMATCH_PLAY_SUCCESS = 42,
        BLINDMATCH_PLAY_FAIL = 43,
        SYSMESSAGE_INFOPOPUP_GOSHOP = 44, //생명력 - 결제 ->15001 상점 이동
        SYSMESSAGE_INFOPOPUP_BUTTON_GOSHOP = 45, //생명력 - 상점으로 가기 버튼.
        PUSH_AGREE_SHOW = 46, //* 7.0 푸시알림 설정 팝업 오픈
        PUSH_AGREE_OK = 47, //* 7.0 푸시알림 설정 팝업 동의
        PUSH_AGREE_CANCEL = 48, //* 7.0 푸시알림 설정 팝업 취소

        OPTION_CHANGE_USE = 49, //옵션 설정 창을 조정 하였을 때.
        OPTION_VALUECHANGE_USE = 50, //옵션 설정 창에서 바꿀수 있는 옵션 (슬라이더,버튼등)을 조정 하였을 때.
        OPTION_QUALITY_CHANGE = 51, //품질 변경 (HIGH / LOW) 일때.

        SUBMATCH_BUTTON_USE = 52, ////SubMatch버튼누를때. 
        GROUPMATCH_BUTTON = 53, //(GroupMatch)GROUPMATCH_BUTTON버튼누를때.
        GROUPMATCH_START = 54, //(GroupMatch)GROUPMATCH_START GroupRun버튼누를때.

        //AD
        SPONSOR_PARAM_BEGIN = 55, //공채 스폰서 광고에 참여 했을때의 parameter들 start
        SPONSOR_OPTIONCHANCE = 56, //* 옵션체인지권구매버튼 클릭
        SPONSOR_OPTIONCHANCE_SUCCESS = 57, //* 옵션체인지권구매 완료
        SPONSOR_INFO_VIEW_EVENT_RENEWAL = 58,
        SPONSOR_INFO_VIEW_EVENT_UNRENEWED = 59, //공채 스폰서 광고에 참여 했을때의 parameter들 End
        SPONSOR_PARAM_END = 60,


        /// <summary>
        /// Second bounded group. Keep new members between BEGIN and END for the same reason.
        /// </summary>
        SPONSOR_NO_PARAM_BEGIN = 61, //공채 스폰서 광고에 참여 했을때의 parameter 가 없는 로그들 start
        SPONSOR_MAIN_VIEW_EVENT_RENEWAL = 62, //* 공채정보버튼클릭 - 갱신일 경우
        SPONSOR_MAIN_VIEW_EVENT_UNRENEWED = 63, //공채정보버튼클릭 - 미갱신일 경우
        SPONSOR_GEARPOPUP_OPEN_DEFAULT = 64, //* 스폰서가 초보이펙트일 경우  팝업이 뜸
        SPONSOR_GEARPOPUP_OPEN_GOSHOP = 65, //* 스폰서가 이벤트들일 경우 팝업이 뜸
        SPONSOR_GEARPOPUP_OPEN_GOGEAR = 66, //* 이펙트가 2개 다 장착돼 있고 모자라서 다른 이펙트가 지급될 경우 팝업이 뜸
        SPONSOR_GEARPOPUP_GOSHOP = 67, //* 상점 구매 버튼을 클릭했을 경우
        SPONSOR_GEARPOPUP_GOGEAR = 68, //* 장착 버튼을 클릭했을 경우
        SPONSOR_NO_PARAM_END = 69, // 공채 스폰서 광고에 참여 했을때의 parameter 가 없는 로그들 end


        /// <summary>
        /// Same bounding rule as above applies to the AdMob load and video events.
        /// </summary>
        ADMOB_EVENT_BEGIN = 70,
        ADMOB_LOAD_REQUEST = 71, //광고 로드 요청.

        ADMOB_LOAD_SUCCESS = 72, //광고 로드 성공.

        ADMOB_LOAD_FAIL = 73, //광고 로드 실패.

        ADMOB_VIDEO_START = 74, //보상형 비디오 실행.

        ADMOB_VIDEO_REWARD = 75, //보상형 비디오에 대한 보상 지급.

        ADMOB_VIDEO_LEFT = 76, //보상형 비디오를 보던 도중 중도 퇴장. 

        ADMOB_EVENT_END = 77,


        ADMOB_FUNCTION_SHOW = 78, //*: 보상 지급 전에 AD 요청 

        ADMOB_FUNCTION_USE = 79, //* : AD 요청에 대한 보상지급  


        DEADLINE_POPUP_OPEN = 80, //* 이벤트 아이템 DEADLINE 팝업창 진입

        DEADLINE_POPUP_BUY = 81, //* 이벤트 아이템 DEADLINE 팝업창에서 바로구입 버튼 누를때.


        MATCH_RESULT_ENTER = 82, //* 경기 결과 진입

        MATCH_RESULT_START_NO_AD = 83, //* 비공채선수, 경기 결과에서 시작하기

        MATCH_RESULT_RETRY_NO_AD = 84, //* 비공채선수, 경기 결과에서 다시하기

        MATCH_RESULT_FINISH_NO_AD = 85, //* 비공채선수, 경기 결과에서 종료하기

        MATCH_RESULT_AD = 86, //* 공채선수, 경기 결과에서 광고하기

        MATCH_RESULT_AD_WIN = 87, //* 공채선수, 경기 결과에서 광고하기에서 스폰서 승리를 선택 하였을 때

        MATCH_RESULT_START_AD = 88, //* 공채선수, 경기 결과에서 광고하기 시작하기

        MATCH_RESULT_RETRY_AD = 89, //* 공채선수, 경기 결과에서 광고하기 다시하기

        MATCH_RESULT_FINISH_AD = 90, //* 공채선수, 경기 결과에서 광고하기 종료하기


        [System.Obsolete("OBB 에러가 발생하는 유저만 권한 요청을 하도록 개선.퍼널에서 제외합니다.")]
        PERMISSION_CHECK = 91, //* : OBB 확장 파일을 다운로드하기 위해 필요한 저장소 접근 권한 여부 추가.
        [System.Obsolete("OBB 에러가 발생하는 유저만 권한 요청을 하도록 개선.퍼널에서 제외합니다.")]
        OBB_CHECK = 92, //* : OBB 확장 파일 다운로드에 대한 정상/에러 여부 추가.


        SPLASH_PLAY = 93, // 스플래시 로고 끝나는 시점.
        SERVER_CHECK = 94, // 서버 체크가 완료된 시점.
        RESOURCE_CHECK = 95, //리소스 리스트 체크가 완료된 시점.
        RESOURCE_DOWNLOAD = 96, //리소스 확장팩 다운로드가 완료된 시점.
        AUTH = 97, //리소스 다운로드(구글 리소스 포함) 완료하는 시점.
        GOOGLE_PLAY_CHECK = 98, //구글 플레이 서비스 체크(가능/불가능) 완료하는 시점.
        GOOGLE_PLAY_INIT = 99, //구글 플레이 서비스 초기화 완료하는 시점.

        SIGN_UP = 100, //회원가입 완료 시점.

        INTRO_CUTSCENE01 = 101, //인트로 컷씬 01 시작 시점
        INTRO_CUTSCENE01_SKIP = 102, //인트로 컷씬 01 중간에 스킵하는 시점
        INTRO_LOADING = 103, //로딩 시작 시점

        /// <summary>
        /// Tutorial step names must stay unique. OutGameTutorialManager ids reach this enum only
        /// through the TUTORIAL_END_ names below, not through these.
        /// </summary>
        TUTORIAL_CONTROL_JAB_L = 104,
        TUTORIAL_CONTROL_JAB_R = 105,
        TUTORIAL_CONTROL_JAB = 106,
        TUTORIAL_CONTROL_HOOK_L = 107,
        TUTORIAL_CONTROL_HOOK_R = 108,
        TUTORIAL_CONTROL_HOOK = 109,
        TUTORIAL_CONTROL_UPPER_L = 110,
        TUTORIAL_CONTROL_UPPER_R = 111,
        TUTORIAL_CONTROL_UPPER = 112,
        TUTORIAL_CONTROL_G1 = 113, //컨트롤러 설명 가드 화면2-1 : 가드 시작 할 때
        TUTORIAL_CONTROL_C7 = 114, //컨트롤러 설명 가드 화면2-2 : 컨트롤러 설명 가드 00
        TUTORIAL_CONTROL_C8 = 115, //컨트롤러 설명 가드 화면2-3 : 컨트롤러 설명 가드 01
        TUTORIAL_CONTROL_C9 = 116, //컨트롤러 설명 가드 화면2-4 : 컨트롤러 설명 가드 02
        TUTORIAL_CONTROL_C10 = 117, //컨트롤러 설명 가드 화면2-5 : 컨트롤러 설명 가드 03
        TUTORIAL_CONTROL_G2 = 118, //컨트롤러 설명 가드 화면2-6 : 컨트롤러 설명 가드 끝날 때
        TUTORIAL_CONTROL_C11 = 119, //컨트롤러 설명 가드 화면2-7 : 컨트롤러 설명 가드 01
        TUTORIAL_CONTROL_C12 = 120, //컨트롤러 설명 가드 화면2-8 : 컨트롤러 설명 가드 02
        TUTORIAL_CONTROL = 121, //트레이닝 컨트롤러 설명 화면 종료한 시점

        INTRO_CUTSCENE02 = 122, //인트로 컷신 02 시작 시점
        INTRO_CUTSCENE02_SKIP = 123, //인트로 컷신 02 스킵 시점
        INTRO_CUTSCENE03 = 124, //인트로 컷신 03 종료 시점

        CHARACTER_BODYTYPE = 125, //비만도 선택 후 확인한 시점
        CHARACTER_NAME = 126, //닉네임 설정 시점
        CHARACTER_CREATE = 127, //캐릭터 설정 완료 시점

        INTRO_CUTSCENE04 = 128, //인트로 컷신 04 종료 시점

        /// <summary>
        /// Suffix is the tutorial id padded to two digits by "{0:D2}", so id 1 becomes
        /// TUTORIAL_END_01. An id of 100 or more gives three digits and needs a member spelled that
        /// way.
        /// </summary>
        TUTORIAL_END_01 = 129, //튜토리얼 컷신01 종료
        TUTORIAL_END_12 = 130, //튜토리얼 컷신12 종료
        TUTORIAL_END_02 = 131, //튜토리얼 선수원하고도장찍기 종료 시점
        TUTORIAL_END_03 = 132, //튜토리얼 매니지먼트 클래스 종료 시점
        TUTORIAL_END_13 = 133, //튜토리얼 레벨업하기 종료 시점
        TUTORIAL_END_20 = 134, //튜토리얼 운동시키기 종료 시점
        TUTORIAL_END_21 = 135, //튜토리얼 베팅하기 종료 시점
        TUTORIAL_END_26 = 136, //튜토리얼 데뷔전 종료 시점
        TUTORIAL_END_27 = 137, //튜토리얼 리더보드 종료 시점
        TUTORIAL_END_28 = 138, //튜토리얼 리더보드 칭찬하기 종료 시점
        TUTORIAL_END_29 = 139, //튜토리얼 결과 목표달성(업적) 종료 시점

        /// <summary>
        /// Suffix is the achievement id exactly as passed to AchievementAction, with no padding.
        /// For example, 308001 becomes ACHIEVEMENT_END_308001.
        /// </summary>
        ACHIEVEMENT_END_308001 = 140, //업적 이벤트 최고점수 달성(저점자)
        ACHIEVEMENT_END_308002 = 141, //업적 이벤트 최고점수 달성(중점자)
        ACHIEVEMENT_END_308003 = 142, //업적 이벤트 최고점수 달성(고득점자)
        ACHIEVEMENT_END_500005 = 143, //업적 이벤트 플레이 기록 달성(생계)
        ACHIEVEMENT_END_500006 = 144, //업적 이벤트 플레이 기록 달성(고독)
        ACHIEVEMENT_END_500007 = 145, //업적 이벤트 플레이 기록 달성(무소유)
        ACHIEVEMENT_END_500008 = 146, //업적 이벤트 플레이 기록 달성(마왕)
        ACHIEVEMENT_END_500009 = 147, //업적 이벤트 플레이 기록 달성(돈복사)
        ACHIEVEMENT_END_500010 = 148, //업적 이벤트 플레이 기록 달성(자본주의)
        ACHIEVEMENT_END_500011 = 149, //업적 이벤트 플레이 기록 달성(자본주의의맛)
        /// <summary>
        /// Suffix is the indicator id unpadded, so 909 becomes INDICATOR_END_909.
        /// </summary>
        INDICATOR_END_909 = 150, //인디케이터 이벤트 업데이트 완료
        INDICATOR_END_910 = 151, //인디케이터 우편확인
        COMMUNITY_BTN01_CLICK = 152, //공식카페 버튼 클릭 시
        COMMUNITY_BTN02_CLICK = 153, //마지막경기보러가기 버튼 클릭 시
        INVITE_POPUP_OPEN = 154, //친구초대 팝업오픈 시 로그 발생
        INVITE_LINK_SEND = 155, //친구초대 링크를 전송 완료하였을 때 로그 발생
        ENTER_TEAM_SPONSOR = 156,
        ENTER_TEAM_SPONSOR_NEW = 157,
        GearOption = 158,
        GearOptionValue = 159,
        MATCH_RESULT_RETRY = 160,
        SHOP_ALARM_POPUP_CLOSE_BASE = 161,
        SHOP_ALARM_POPUP_CLOSE_FIRST = 162,
        SHOP_ALARM_POPUP_OPEN_BASE = 163,
        SHOP_ALARM_POPUP_OPEN_FIRST = 164,
        SHOP_PURCHASE_COMPLETE_PRODUCT_BASE = 165,
        SHOP_PURCHASE_COMPLETE_PRODUCT_FIRST = 166,
        SPONSOR_ICON_LIST = 167,
        SPONSOR_ICON_LIST_NEW = 168,
    }

    /// <summary>
    /// args are positional. Each caller in LogManager passes a fixed order per action, and a
    /// handler reads them by index.
    /// </summary>
    protected delegate void ActionFunction(ActionName name, params string[] args);
    /// <summary>
    /// Null until a subclass assigns it.
    /// </summary>
    protected Dictionary<ActionName, ActionFunction> actionFuncTable;

    public LogBase()
    {
    }

    /// <summary>
    /// Looks up the handler and runs it. Actions with no handler are ignored. If a subclass never
    /// assigns the table, this throws NullReferenceException instead.
    /// </summary>
    public virtual void UserAction(ActionName actionName, params string[] args)
    {
        ActionFunction func = null;
        actionFuncTable.TryGetValue(actionName, out func);
        if (func != null)
        {
            func(actionName, args);
        }
    }

    /// <summary>
    /// Null-safe, unlike UserAction. Returns false when the table was never assigned.
    /// </summary>
    public bool IsTrackingEvent(ActionName action)
    {
        if (actionFuncTable == null) return false;
        return actionFuncTable.ContainsKey(action);
    }
}
