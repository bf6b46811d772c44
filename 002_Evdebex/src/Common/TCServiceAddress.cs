using System;
using Evdebex.Common;

namespace Evdebex.Common
{
	/// <summary>
	/// Catalogue of server request paths, each written as "Controller/Action" with no host.
	/// Top-level members are const, so the compiler copies their values into every caller; after
	/// changing one, rebuild every assembly that reads it. Paths are matched exactly, so keep each
	/// string's spelling and letter case as it is.
	/// </summary>
	public class TCServiceAddress
	{
#region Public Compomnent

		/// <summary>
		/// Sits outside every controller region. The "Public" prefix places it on its own server
		/// controller, apart from GameAuth and UserData.
		/// </summary>
		public const string url_requestResourcesInfo = "Public/RequestResourcesInfo";

#endregion

#region Auth

		/// <summary>
		/// Holds static readonly fields rather than const, so these values are read at run time and
		/// are not copied into callers. Switching them to const would change that.
		/// </summary>
		public static class Auth
		{
			/// <summary>
			/// Login belongs to the GameAuth controller. Session refresh and channelling
			/// immigration further down use the same controller prefix.
			/// </summary>
			public static readonly string requestLogin = "GameAuth/Login";
			public static readonly string requestLogout = "GameAuth/Logout";
			/// <summary>
			/// Links the current account to an external platform account. It shares the GameAuth
			/// controller with login.
			/// </summary>
			public static readonly string requestLink = "GameAuth/SetPlatformLink";
			/// <summary>
			/// Withdraw and CancelWithdraw form a pair on the same controller. Rename both together
			/// so the cancel call still reaches the same controller.
			/// </summary>
			public static readonly string requestWithdraw = "GameAuth/Withdraw";
			public static readonly string requestCancelWithdraw = "GameAuth/CancelWithdraw";
			/// <summary>
			/// Fetches a seed value from the server. It lives under GameAuth next to login, so it
			/// goes through the same controller as the auth flow.
			/// </summary>
			public static readonly string requestXignCodeSeed = "GameAuth/RequestXignCodeSeed";
		}
#endregion

#region Mail

		/// <summary>
		/// Grouped access to mail routes. Most mail paths are still flat constants further down in
		/// this class.
		/// </summary>
		public static class Mail
		{
			/// <summary>
			/// Holds the same string as url_requestDeleteMail below. The two names point to one
			/// server route, so a change to one must be copied to the other.
			/// </summary>
			public const string RequestDelete = "Mail/DeleteMail";
		}
		
		/// <summary>
		/// 메일 목록을 요청합니다.
		/// </summary>
		public const string url_requestDownloadMailList = "Mail/DownloadMailList";

		/// <summary>
		/// 우정포인트 메일 목록을 요청합니다.
		/// </summary>
		public const string url_requestDownloadFriendPointMailList = "Mail/DownloadFriendPointMailList";

		/// <summary>
		/// 메일 읽음 처리
		/// </summary>
		public const string url_requestReadMail = "Mail/ReadMail";

		/// <summary>
		/// Same value as Mail.RequestDelete. Callers may use either name, and both must stay
		/// identical.
		/// </summary>
		public const string url_requestDeleteMail = "Mail/DeleteMail";

		/// <summary>
		/// 장갑선택 보상 아이템 받기
		/// </summary>
		public const string url_readGloveSelectMail = "Mail/ReadGloveSelectMail";


		/// <summary>
		/// 읽지 않은 메일 갯수 요청
		/// </summary>
		public const string url_requestGetUnreadMailCount = "Mail/GetUnreadMailCount";
		/// <summary>
		/// 읽지 않은 우정포인트 메일 갯수 요청
		/// </summary>
		public const string url_requestGetUnreadFriendPointMailCount = "Mail/GetUnreadFriendPointMailCount";
#endregion


#region User Data

		/// <summary>
		/// Sent under the UserData controller, not GameAuth, even though it is about the session's
		/// timezone.
		/// </summary>
		public const string url_requestChangeTimezone = "UserData/ChangeTimezone";
		#region Credits

		/// <summary>
		/// The region calls this Credits, but the path goes to the GameAuth controller, next to
		/// login and logout.
		/// </summary>
		public const string url_requestUpdateSession = "GameAuth/UpdateSession";
		#endregion Credits

#endregion


#region Version Checker

		/// <summary>
		/// The "R3" prefix is a controller of its own, apart from GameAuth. It is the only path
		/// here that uses it.
		/// </summary>
		public const string url_VersionChecker_CheckGameVersion = "R3/CheckGameVersion";

		/// <summary>
		/// Although it sits in the version-checker region, this is a GameAuth route.
		/// </summary>
		public const string url_requestChannellingImmigration = "GameAuth/ChannellingImmigration";
#endregion


#region User Data

		/// <summary>
		/// Whole user data download. UserCustomData and GameCustomData below are separate
		/// controllers and need their own requests.
		/// </summary>
		public const string url_requestDownloadUserData = "UserData/DownloadUserData";

		/// <summary>
		/// Game-wide custom data, served by the GameCustomData controller. It is not the per-user
		/// custom data.
		/// </summary>
		public const string url_requestDownloadGameCustomData = "GameCustomData/DownloadGameCustomData";

		/// <summary>
		/// Per-user custom data. Its write counterpart is url_requestChangeUserCustomData on the
		/// same controller.
		/// </summary>
		public const string url_requestDownloadUserCustomData = "UserCustomData/DownloadUserCustomData";

		/// <summary>
		/// 파티 멤버 목록
		/// </summary>
		public const string url_requestDownloadPartyMemberList = "UserParty/DownloadPartyMemberList";

		/// <summary>
		/// 닉네임 변경
		/// </summary>
		public const string url_requestChangeUserName = "UserData/ChangeUserName";

		/// <summary>
		/// 게임 친구 선물 수신거부 변경
		/// </summary>
		public const string url_requestChangeGameFriendGiftAllow = "UserData/ChangeGameFriendGiftAllow";

		/// <summary>
		/// Money 변경
		/// </summary>
		public const string url_requestChangeMoney = "UserData/ChangeMoney";

		/// <summary>
		/// AP 변경
		/// </summary>
		public const string url_requestChangeAp = "UserData/ChangeAp";

		/// <summary>
		/// ChangePublicData and ChangePublicData2 are separate server actions. The 2 suffix is part
		/// of the route name and cannot be dropped.
		/// </summary>
		public const string url_requestChangePublicData = "UserData/ChangePublicData";
		
		/// <summary>
		/// A distinct action from ChangePublicData. Keep both while the server exposes both.
		/// </summary>
		public const string url_requestChangePublicData2 = "UserData/ChangePublicData2";

		/// <summary>
		/// Writes to UserCustomData, not UserData. Pair it with the download on line 98.
		/// </summary>
		public const string url_requestChangeUserCustomData = "UserCustomData/ChangeUserCustomData";

		/// <summary>
		/// 파티 상태 변경
		/// </summary>
		public const string url_requestChangePartyMemberState = "UserParty/ChangePartyMemberState";

		/// <summary>
		/// COCO 태그 상태 변경
		/// </summary>
		public const string url_requestChangePartyMemberStateByCocoTag = "UserParty/ChangePartyMemberStateByTag";

		/// <summary>
		/// redmine 2514 알림 허용 설정
		/// </summary>
		public const string url_requestChangeNotificationAllow = "UserData/ChangeNotificationAllow";
		#endregion


		#region Bill
		/// <summary>
		/// redmine 1028 [CBT] 빌링 아이템 정보 요청
		/// </summary>
		public const string url_requestPurchasable = "Bill/RequestPurchasable";

		/// <summary>
		/// redmine 1028 [CBT] 결재 요청
		/// </summary>
		public const string url_requestPurchaseIab = "Bill/PurchaseIab";

		/// <summary>
		/// redmine 1028 [CBT] 결재 요청을 서버에 보낸 이후 앱에서 결재를 취소 하면 서버로 취소를 알림
		/// </summary>
		public const string url_requestPurchaseCancel = "Bill/RequestPurchaseCancel";
		#endregion

		#region User App Review
		/// <summary>
		/// redmine 834 앱 리뷰 보상
		/// </summary>
		public const string url_requestOpenReview = "UserData/OpenReview";
		#endregion
		#region User Exp
		/// <summary>
		/// 캐릭터 레벨업 요청
		/// </summary>
		public const string url_requestChangeUserExp = "UserLevel/UpdateUserLevel";
		#endregion

#region Gachapon
		/// <summary>
		/// redmine 1260 튜토리얼 % 빠른 시작하기
		/// </summary>
		public const string url_requestDownloadGachaInfo = "Gachapon/DownloadGachaInfo";
		/// <summary>
		/// redmine 3299 IDX OR ID 선택적 가차요청 할수있게 수정 
		/// id 아원일땐 IDX또는ID로 가차타입 반환 
		/// IDX아원일땐 IDX로만 타입 반환 
		/// 확장형태로 작성.
		/// </summary>
		public const string url_requestDownloadGachaInfoByIdx = "Gachapon/DownloadGachaInfoByIdx";

		/// <summary>
		/// redmine 1260 튜토리얼 % 상품 구매요청
		/// </summary>
		public const string url_requestBuyGachaItem = "Gachapon/BuyGachaItem";
		
		/// <summary>
		/// redmine 1260 튜토리얼 % 유저 티켓 보유현황  요청
		/// </summary>
		public const string url_requestDownloadGachaTicketHoldings = "Gachapon/UserTicketHoldings";
#endregion

#region Weekly Score Rank

		/// <summary>
		/// 내 주간 랭킹 정보 조회
		/// </summary>
		public const string url_requestDownloadWeeklyScoreRank = "WeeklyScoreRank/DownloadWeeklyScoreRank";

		/// <summary>
		/// 내 주간 랭크 기존 점수보다 높으면 갱신
		/// </summary>
		public const string url_requestChangeWeeklyScoreRank = "WeeklyScoreRank/ChangeWeeklyScoreRank";
#endregion Weekly Score Rank

#region scoreboard

		/// <summary>
		/// 챕터 점수 보드 정보 요청
		/// </summary>
		public const string url_requestDownloadChapterScoreBoard = "ScoreBoard/DownloadChapterScoreBoard";
		/// <summary>
		/// 스테이지 진행도 보드 정보 요청
		/// </summary>
		public const string url_requestDownloadStageProgressBoard = "ScoreBoard/DownloadStageProgressBoard";
		/// <summary>
		/// 친구 스테이지 점수 보드 정보 요청
		/// </summary>
		public const string url_requestDownloadFriendStageScoreBoard = "ScoreBoard/DownloadFriendStageScoreBoard";
		/// <summary>
		/// 유저 스코어 보드 추가
		/// </summary>
		public const string url_requestChangeScoreBoard = "ScoreBoard/ChangeScoreBoard";
#endregion

#region Stamp
		/// <summary>
		/// 스탬프 이벤트 정보 요청
		/// </summary>
		public const string url_requestStampEventData = "Stamp/Event";
		/// <summary>
		/// 스탬프 보상 요청
		/// </summary>
		public const string url_requestStampAttendReward = "Stamp/Attend";
#endregion
		
		/// <summary>
		/// 쿠폰 사용 처리
		/// </summary>
		public const string url_requestSendCouponCode = "Coupon/UseCoupon";

		/// <summary>
		/// redmine 3094 유저 인트로 변경 요청
		/// </summary>
		public const string url_requestChangeUserIntroduction = "UserData/ChangeUserIntro";
#region Bill Goods Information
		/// <summary>
		/// redmine 3137 유저의 결재정보를 요청한다.
		/// </summary>
		public const string url_requestDownloadBillGoodsInfo = "Bill/DownloadBillGoodsInformation";
#endregion

#region GameItem - Expired Item

		/// <summary>
		/// 시간 만료된 아이템 정리 요청
		/// 아이템을 조회하기 전에 남아 있는 만료된 아이템이 없는지 요청하여 아이템을 삭제 처리한다.
		/// </summary>
		public const string url_requestDeleteExpiredItems = "GameItem/DeleteExpiredGameitem";

		/// <summary>
		/// 프로필 공개 여부 변경 요청
		/// </summary>
		public const string url_requestChangeUserProfileVisible = "UserData/ChangeUserProfileVisible";

		/// <summary>
		/// Under UserData, but grouped with the expired-item routes in this region.
		/// </summary>
		public const string url_requestPlayedUserData = "UserData/PlayedUserData";

#endregion

#region ArcadeMatch
		
		/// <summary>
		/// 아케이드 매치 시작
		/// </summary>
		public const string url_ArcadeMatchStart = "ArcadeMatch/requestGameStart";

		/// <summary>
		/// 아케이드 매치 종료
		/// </summary>
		public const string url_ArcadeMatchResult = "ArcadeMatch/requestGameResult";

		/// <summary>
		/// 아케이드 매치 보상 관련된 정보 요청
		/// </summary>
		public const string url_ArcadeClearProgress = "ArcadeMatch/requestClearProgress";

		/// <summary>
		/// [친구맞대결] 아케이트 모드 현재 진행한 친구를 제외한 친구 랭킹 리스트
		/// </summary>
		public const string url_ArcadeFriendClearProgress = "ArcadeMatch/requestFriendClearProgress";

		/// <summary>
		/// 아케이드 매치 보상 수령
		/// </summary>
		public const string url_RequestArcadeReward = "ArcadeMatch/RequestArcadeReward";
#endregion

#region ChallengerMatch

		/// <summary>
		/// 인간과의 대결 시작
		/// </summary>
		public const string url_ChallengerMatchStart = "ChallengerMatch/requestGameStart";

		#region Staff Mission
		/// <summary>
		/// 인간과의 대결 스탭 미션
		/// </summary>
		public const string url_ChallengerMatchStaffMission = "ChallengerMatch/requestStaffMission";

		/// <summary>
		/// Filed inside the Staff Mission region, but it is a ChallengerMatch route.
		/// </summary>
		public const string url_requestMatchPlayer = "ChallengerMatch/requestMatchPlayer";

		/// <summary>
		/// 인간과의 대결 종료
		/// </summary>
		public const string url_ChallengerMatchResult = "ChallengerMatch/requestGameResult";
#endregion
#endregion

#region BaseMatch

		/// <summary>
		/// 게임 시작시 상대 유저의 데이터를 요청합니다.
		/// </summary>
		public const string url_requestMatchPlayerData = "BaseMatch/requestMatchPlayerData";
		
		/// <summary>
		/// 게임 결과 데이터를 전송합니다.
		/// </summary>
		public const string url_requestBaseMatchResult = "BaseMatch/requestGameResult";
		#endregion

#region RankerMatch.

		/// <summary>
		/// 강자와의 대결 상대 리스트 요청
		/// </summary>
		public const string url_requestRankerMatchPickPlayer = "RankerMatch/requestPickPlayer";

		/// <summary>
		/// 강자와의 대결 게임시작 
		/// </summary>
		public const string url_requestRankerMatchStart = "RankerMatch/requestRankerMatchGameStart";

		/// <summary>
		/// 강자와의 대결 결과완료
		/// </summary>
		public const string url_requestRankerMatchResult = "RankerMatch/requestRankerMatchGameResult";

		/// <summary>
		/// 강자와의 대결 BreakTime 결과
		/// </summary>
		public const string url_requestRankerMatchBreakTimeAction = "MatchBase/RequestBreakTimeAction";
		#endregion

#region Break Protect

		/// <summary>
		/// 파괴 방어권 사용(비매칭 횟수 상관없이 방어권 1개 소모됨)
		/// </summary>
		public const string url_requestBreakProtect = "ChallengerMatch/breakProtect";

		/// <summary>
		/// 황금 파괴 방어권 사용(비매칭 횟수 상관없이 방어권 1개 소모됨)
		/// </summary>
		public const string url_requestBreakGoldProtect = "ChallengerMatch/breakGoldProtect";
		#endregion

#region Revenge Match

		#region SuperProtect

		/// <summary>
		/// 슈퍼파괴방어권
		/// </summary>
		public const string url_requestBreakSuperProtect = "ChallengerMatch/breakSuperProtect";
		#endregion
		#region Revenge Match

		/// <summary>
		/// 결투 상대 요청
		/// </summary>
		public const string url_requestRevengePlayer = "RevengeMatch/requestRevengePlayer";

		/// <summary>
		/// 게임 시작
		/// </summary>
		public const string url_requestRevengeStart = "RevengeMatch/requestGameStart";

		/// <summary>
		/// 게임 결과 보고
		/// </summary>
		public const string url_requestRevengeResult = "RevengeMatch/requestGameResult";

		/// <summary>
		/// 인간과의 대결 결투 로그 요청
		/// </summary>
		public const string url_requestChallengerMatchLog = "RevengeMatch/requestMatchLog";

		/// <summary>
		/// 결투 가능 횟수 요청
		/// </summary>
		public const string url_requestRevengeCount = "RevengeMatch/requestRevengeCount";
		#endregion

#region Common RewardBreak PrevDay DownRecovey  RetryWinBonus, AdWinBonus,
		/// <summary>
		/// 파괴 보상 받기
		/// </summary>
		public const string url_ChallengerBreakTimeAction = "MatchBase/RequestBreakTimeAction";

		/// <summary>
		/// 리벤지 파괴 보상 받기
		/// </summary>
		public const string url_RevengeBreakTimeAction = "MatchBase/RequestBreakTimeAction";

		/// <summary>
		/// 전날 파괴 보상 받기
		/// </summary>
		public const string url_DownRecoveryAction = "MatchBase/requestDownRecovery";

		/// <summary>
		/// 추가 보상 받기
		/// </summary>
		public const string url_requestAdWinSave = "MatchBase/requestAdWinSave";

		/// <summary>
		/// Another MatchBase route. The break-time actions for ranker, challenger and revenge
		/// matches also map to MatchBase/RequestBreakTimeAction. Changing that shared path affects
		/// all three names.
		/// </summary>
		public const string url_requestRetryWinningBonus = "MatchBase/RequestRetryWinningBonus";
		#endregion
#endregion

#region TCChallengeMatch 관련 [불러오기]

		/// <summary>
		/// 쉼표 ',' 으로 구분해서 DivCode를 보냅니다.
		/// </summary>
		public const string url_getMatchLog = "MatchBase/GetMatchLog";

		/// <summary>
		/// Like GetMatchLog above, this is a MatchBase read. It is not tied to one match mode.
		/// </summary>
		public const string url_getDivisionRankingProfileData = "MatchBase/GetDivisionRankingProfileData";
#endregion

#region Social Match

		/// <summary>
		/// 소셜 매치 상대 추출
		/// </summary>
		public const string url_requestSocialMatchPickPlayer = "SocialMatch/requestPickPlayer";

		/// <summary>
		/// 소셜 매치 게임시작
		/// </summary>
		public const string url_requestSocialMatchStart = "SocialMatch/requestMatchStart";

		/// <summary>
		/// 소셜 매치 결과를 전송.
		/// </summary>
		public const string url_requestSocialMatchResult = "SocialMatch/requestMatchGameResult";
#endregion

#region Game Script

		/// <summary>
		/// StatID는 float 값으로 전송됩니다. ( 서버에서 캐스팅이 필요)
		/// </summary>
		public const string url_requestGameData = "Game/requestGameData";
		
		/// <summary>
		/// Under the Game controller, not UserData, even though it updates the profile.
		/// </summary>
		public const string url_requestUpdateProfileUrl = "Game/UpdateProfileUrl";


		/// <summary>
		/// 게임 이벤트 정보
		/// </summary>
		public const string url_requestGameEvent = "Game/RequestGameEvent";
#endregion

#region 훈련소

		#region 훈련소 시작
		/// <summary>
		/// 코치 리스트 요청 ( 코치 선택 )
		/// </summary>
		public const string url_requestCoachList = "Training/requestCoaches";

		/// <summary>
		/// 코치 검색
		/// </summary>
		public const string url_requestFindCoach = "Training/requestFindCoach";
		/// <summary>
		/// 코치 고용
		/// </summary>
		public const string url_requestEmployCoach = "Training/requestEmployCoach";
		#endregion

		#region 코치테이블 다운로드
		/// <summary>
		/// 코치 테이블 다운로드
		/// </summary>
		public const string url_requestDownloadCoachTable = "Training/DownloadCoachTable";
		#endregion

		#region 코치 레벨업
		/// <summary>
		/// 코치 레벨업
		/// </summary>
		public const string url_requestTrainingCoach = "Training/requestCoachLevelUp";
		#endregion

		#region 훈련 시작
		/// <summary>
		/// 훈련시작
		/// </summary>
		public const string url_requestTrainingStart = "Training/requestWorkStart";

		
		/// <summary>
		/// 훈련즉시 완료 
		/// </summary>
		public const string url_requestWorkImmediateDone = "Training/requestWorkImmediateDone";

		/// <summary>
		/// 훈련 완료
		/// </summary>
		[System.ObsoleteAttribute("사용하지 않음. 정리 예정")]
		public const string url_requestWorkDone = "Training/requestWorkDone";

		/// <summary>
		/// 훈련 강제 취소
		/// </summary>
		[System.ObsoleteAttribute("사용하지 않음. 정리 예정")]
		public const string url_requestWorkRelease = "Training/requestWorkRelease";

		/// <summary>
		/// 훈련 강제 취소
		/// </summary>
		[System.ObsoleteAttribute("사용하지 않음. 정리 예정")]
		public const string url_requestWorkCancel = "Training/requestWorkCancel";
		#endregion

		#region Stats

		/// <summary>
		/// 스텟 현황 및 정보 리스트
		/// </summary>
		public const string url_requestStatStus = "Training/requestStatStatus";

		/// <summary>
		/// 스탯 레벨업
		/// </summary>
		public const string url_requestStatUpgrade = "Training/requestStatUpgrade";

		/// <summary>
		/// 스타 등급으로만 코치 확보 요청
		/// </summary>
		public const string url_requestEmployCoachByStar = "Training/requestEmployCoachByStar";

		/// <summary>
		/// 스탯 상점에서 구매 요청
		/// </summary>
		public const string url_requestStatPurchase = "Training/requestStatPurchase";
		#endregion



#endregion

#region 스킬 트리
		/// <summary>
		/// 스킬 구입
		/// </summary>
		public const string url_requestPurchaseSkill = "Skill/requestPurchaseSkill";

		/// <summary>
		/// 스킬 묶음 구입
		/// </summary>
		public const string url_requestPurchaseSkillList = "Skill/requestPurchaseSkillList";

		/// <summary>
		/// 스킬 업그레이드 시작
		/// </summary>
		public const string url_requestStartUpgradeAbility = "Skill/requestStartUpgradeAbility";

		/// <summary>
		/// 스킬 업그레이드 취소
		/// </summary>
		public const string url_requestCancelUpgradeAbility = "Skill/requestCancelUpgradeAbility";

		/// <summary>
		/// 스킬 업그레이드 완료
		/// </summary>
		public const string url_requestCompleteUpgradeAbility = "Skill/requestCompleteUpgradeAbility";

		/// <summary>
		/// 보유 스킬 릴리즈
		/// </summary>
		public const string url_requestReleaseUpgradeAbility = "Skill/requestReleaseUpgradeAbility";

		/// <summary>
		/// 스킬 장착
		/// </summary>
		public const string url_requestEquipSkill = "Skill/requestEquipSkill";

		/// <summary>
		/// 스킬 장착 제거
		/// </summary>
		public const string url_requestUnEquipSkill = "Skill/requestUnEquipSkill";

		/// <summary>
		/// 보유스킬 요청
		/// </summary>
		public const string url_requestSkillAllData = "Skill/requestSkillAllData";

		/// <summary>
		/// 슬롯 구입
		/// </summary>
		public const string url_requestPurchaseSlot = "Skill/requestPurchaseSlot";

		/// <summary>
		/// 스킬 즉시 완료
		/// </summary>
		public const string url_requestUpgradeImmediately = "Skill/requestUpgradeImmediately";

		/// <summary>
		/// 스킬 레벨업
		/// </summary>
		public const string url_requestUpdateSkillAbility = "Skill/requestUpdateSkillAbility";

		/// <summary>
		/// 스킬 프리셋 변경요청
		/// </summary>
		public const string url_requestChangeSkillPreset = "Skill/RequestChangeSkillPreset";

		/// <summary>
		/// 스킬 프리셋 구매요청
		/// </summary>
		public const string url_requestPurchasePreset = "Skill/RequestPurchasePreset";

		/// <summary>
		/// 스킬 페이지 데이터 요청
		/// </summary>
		public const string url_requestGetSkillSlotList = "Skill/RequestGetSkillSlotList";

		/// <summary>
		/// 스킬 초기화 요청
		/// </summary>
		public const string url_requestResetSkill = "Skill/RequestResetSkill";

#endregion

#region 착용/장착 장비 변경 서비스

		/// <summary>
		/// 선수 장갑,코스튬, 프로필사진, URL 반영 전체 갱신 요청
		/// </summary>
		public const string url_requestItemEquipAll = "GameItem/requestItemEquipAll";

		/// <summary>
		/// 임의의 선수 장갑, 코스튬, 프로필사진, URL 반영 부분 갱신 요청
		/// </summary>
		public const string url_requestItemEquip = "GameItem/requestItemEquip";

		/// <summary>
		/// 장갑 색상 변경 요청
		/// </summary>
		public const string url_requestItemColorUpdate = "GameItem/requestItemColorUpdate";
#region 코스튬 리스트 요청

		/// <summary>
		/// 보유 코스튬 아이템 리스트
		/// </summary>
		public const string url_requestPurchasedCostumes = "/GameItem/requestPurchaseCostume";
#endregion
#endregion

#region 장비

		/// <summary>
		/// 장비 도감 반환
		/// </summary>
		public const string url_requestGears = "GameItem/requestGears";

		/// <summary>
		/// 장비 레벨업요청
		/// </summary>
		public const string url_requestGearLevelup = "GameItem/requestGearLevelup";

		/// <summary>
		/// 장비 조합 
		/// </summary>
		public const string url_requestGearCombine = "GameItem/requestGearCombine";

		/// <summary>
		/// 보유 장비 목록 반환
		/// </summary>
		public const string url_requestPurchasedGears = "GameItem/requestPurchasedGears";

		/// <summary>
		/// 보유장비 슬롯 - 트레이닝 장비 슬롯 
		/// </summary>
		public const string url_requestUpdateGearSlot = "GameItem/requestUpdateGearSlot";
		/// <summary>
		/// 보유 장비 슬롯 - 트레이닝 장비 슬롯 released
		/// </summary>
		public const string url_requestReleaseGearSlot = "GameItem/requestReleaseGearSlot";

		/// <summary>
		/// 장비 판매
		/// </summary>
		public const string url_requestGearSell = "GameItem/requestGearSell";

		/// <summary>
		/// 장비 폐급처리
		/// </summary>
		public const string url_requestGearDonate = "GameItem/requestGearDonate";

		/// <summary>
		/// 하이브리드 옵션 교체 요청 
		/// </summary>
		public const string url_requestChangeGearOption = "GameItem/requestChangeGearOption";

		/// <summary>
		/// 비전투형 옵션교체
		/// </summary>
		public const string url_requestChangeGearNotMaterial = "GameItem/requestChangeGearNotMaterial";

		#region 보유 장비 목록 반환
		/// <summary>
		/// 보유 장비 목록 반환 
		/// </summary>
		public const string url_requestDownloadAllInventory = "GameItem/DownloadAllInventory";

		/// <summary>
		/// 게임 재화 목록 정보 받기
		/// </summary>
		public const string url_requestDownloadGameiteminfos = "Gameitem/DownloadGameitemInfo";

		/// <summary>
		/// 상품 인벤토리 받기
		/// </summary>
		public const string url_requestDownloadGameshopProductList = "Gameitem/DownloadGameshopProduct";

		/// <summary>
		/// 유저 재화 정보 받기
		/// </summary>
		public const string url_requestDownloadUserInventory = "Gameitem/DownloadUserInventory";

		/// <summary>
		/// 상품 결제  요청
		/// </summary>
		public const string url_requestPurchaseGameShopProduct = "Gameitem/PurchaseGameshopProduct";

		/// <summary>
		/// 게임 아이템 소모
		/// </summary>
		public const string url_requestConsumeGameitem = "Gameitem/ConsumeGameitem";

		/// <summary>
		/// 클랜 아이템 소모
		/// </summary>
		public const string url_requestConsumeClanitem = "Gameitem/ConsumeClanitem";

		/// <summary>
		/// 캐쉬 -> 골드 환전
		/// </summary>
		public const string url_requestExchangeGoldByCash = "Gameitem/ExchangeGoldByCash";
#endregion


		/// <summary>
		/// 인벤토리 보유 장비 슬롯 - 트레이닝 장비 슬롯 
		/// </summary>
		public const string url_requestPurchaseInventory = "GameItem/PurchaseInventory";
		#endregion

#region 스탯 초기화권
		/// <summary>
		/// 스탯 초기화권
		/// </summary>
		public const string url_purchaseStatReset = "GameItem/PurchaseStatReset";
#endregion

#region 장갑선택

		/// <summary>
		/// 장갑선택
		/// </summary>
		public const string url_purchaseGloveSelect = "GameItem/PurchaseGloveSelect";
#endregion

#region 장갑쇼아이디 변경

		/// <summary>
		/// 장갑쇼아이디 변경
		/// </summary>
		public const string url_requestChangeGloveShowID = "GameItem/requestChangeGloveShowID";
#endregion

#region 메인장비 슬롯 등록 요청

		/// <summary>
		/// 메인장비 슬롯 등록 
		/// </summary>
		public const string url_requestMainGearSlot = "GameItem/requestMainGearSlot";
#endregion

		#region 장비 승급 요청
		/// <summary>
		/// 장비 승급
		/// </summary>
		public const string url_requestGearGradeUp = "GameItem/requestGearGradeUp";
		#endregion

		#region 장비 분해
		/// <summary>
		/// 장비분해
		/// </summary>
		public const string url_requestDismantleGear = "GameItem/requestDismantleGear";
		#endregion
		#region 오메가셋 선택

		/// <summary>
		/// 오메가 셋 선택 
		/// </summary>
		public const string url_requestSelectOmegaSet = "GameItem/requestSelectOmegaSet";
#endregion
#region 업적

		/// <summary>
		/// 업적 항목을 등록합니다.
		/// </summary>
		public const string url_requestAchievementRegister = "Achievement/RequestAchievementRegister";

		/// <summary>
		/// 업적 리스트를 다운로드 합니다.
		/// </summary>
		public const string url_requestAchievementList = "Achievement/RequestAchievementList";

		/// <summary>
		/// 업적목록 달성처리
		/// </summary>
		public const string url_requestAchievementComplete = "Achievement/RequestAchievementComplete";


		/// <summary>
		/// 반복형 업적 리스트 조회
		/// </summary>
		public const string url_requestRepeatAchievementList = "Achievement/RequestRepeatAchievementList";

		/// <summary>
		/// 반복형 업적 완료 처리
		/// </summary>
		public const string url_requestRepeatAchievementComplete = "Achievement/RequestCompleteRepeatAchievement";

		/// <summary>
		/// [outgame-6850] 반복형 업적 업데이트
		/// </summary>
		public const string url_requestRepeatAchievementUpdate = "Achievement/RequestUpdateRepeatAchievement";
#endregion

#region Social
		#region Social Point

		/// <summary>
		/// 스태미너 보내기
		/// </summary>
		public const string url_requestSendStamina = "Social/RequestSendStamina";
		#endregion

		#region Social League
		/// <summary>
		/// 소셜리그 초대
		/// </summary>
		public const string url_requestSocialLeagueInvite = "Social/RequestLeagueInvite";
		/// <summary>
		/// 소셜리그 보상 획득 요청
		/// </summary>
		public const string url_requestSocialLeaguePrevReward = "Social/RequestPrevReward";
		#endregion
#endregion

#region Division League
		/// <summary>
		/// 디비전 랭킹 조회
		/// </summary>
		public const string url_requestDivisionLeagueRanking = "DivisionLeague/RequestDivisionRanking";
		/// <summary>
		/// 디비전 랭킹 상위값 조회
		/// </summary>
		public const string url_requestDivisionTopRanking = "DivisionLeague/RequestDivisionTopRanking";
		/// <summary>
		/// 디비전 리그 보상 수령
		/// </summary>
		public const string url_requestDivisionLeaguePrevReward = "DivisionLeague/RequestPrevReward";
#endregion
#region 캐릭터

		/// <summary>
		/// 캐릭터 생성 
		/// </summary>
		public const string url_requestCreateCharacter = "Character/RequestCreateCharacter";

		/// <summary>
		/// 캐릭터 테이블 정보 요청
		/// </summary>
		public const string url_requestCharacterData = "Character/RequestCharacterData";

		/// <summary>
		/// 스테이터스 정보 요청
		/// </summary>
		public const string url_requestStatData = "Character/RequestStatData";

		/// <summary>
		/// Activeted, Equiped Items 정보 요청
		/// </summary>
		public const string url_requestEquipData = "Character/RequestEquipData";

		/// <summary>
		/// Skills 정보 요청
		/// </summary>
		public const string url_requestSkillData = "Character/RequestSkillData";


		/// <summary>
		/// Leagues 정보 요청
		/// </summary>
		public const string url_requestLeagueData = "Character/RequestLeagueData";

		/// <summary>
		/// 글러브 성장을 위한 로그 저장
		/// </summary>
		public const string url_requestLogChangeGlove = "Character/RequestLogChangeGlove";

		/// <summary>
		/// 2102 아이콘,영웅의방패 선택정보 변경
		/// </summary>
		public const string url_requestChangeUserProfile = "Character/requestChangeUserProfile";

		/// <summary>
		/// 닉네임 유효성 체크
		/// </summary>
		public const string url_requestValidateNickname = "Character/requestCheckValidateNickname";

		/// <summary>
		/// 닉네임 추천 요청
		/// </summary>
		public const string url_requestRecommendNickname = "Character/RequestRecommendNickname";
#endregion

#region 글러브 대여

		/// <summary>
		/// 서버시간기준으로 대여 가능한 글러브리스트
		/// </summary>
		public const string url_requestRentableGloveList = "GloveRental/RequestRentableGloveList";

		/// <summary>
		/// 글러브 대여
		/// </summary>
		public const string url_requestGloveRental = "GloveRental/RequestGloveRental";
#endregion

#region 기록실

		/// <summary>
		/// 기록실 요청
		/// </summary>
		public const string url_requestProfile = "Profile/RequestProfile";

		/// <summary>
		/// 기록실 플레이 기록
		/// </summary>
		public const string url_requestPlayRecord = "Profile/RequestPlayRecord";
#endregion

#region Extra Income

		/// <summary>
		/// 다음 보상 시간 요청
		/// </summary>
		public const string url_requestNextExtraIncomeTime = "ExtraIncome/RequestNextExtraIncomeTime";

		/// <summary>
		/// 보상 요청
		/// </summary>
		public const string url_requestExtraIncomeReward = "ExtraIncome/RequestExtraIncomeReward";
#endregion

		#region test

		/// <summary>
		/// 	// check [only_in_newtrainingcenter]
		/// </summary>
		public const string url_testTraining = "Training/testTraining";
		/// <summary>
		/// 	// 유저의 정보를 삭제하고, 캐릭터 생성화면으로 9
		/// </summary>
		public const string url_testDeleteUser = "test/testDeleteUser";
		/// <summary>
		/// Routes under the "test" controller. Build flavours that lack them on the server will
		/// fail these calls.
		/// </summary>
		public const string url_testLevelup = "test/testLevelUp";
		/// <summary>
		/// Test-controller route. It sits beside url_testLevelup and url_testDeleteUser.
		/// </summary>
		public const string url_testChangeStamina = "test/testChangeStamina";
		/// <summary>
		/// Test-controller route for rank data. Its scope is separate from url_testDeleteUser.
		/// </summary>
		public const string url_testDeleteUserRank = "test/testDeleteUserRank";

		#endregion
#region Daily Mission
		/// <summary>
		/// 일일 미션 갱신
		/// </summary>
		public const string url_requestUpdateDailyMission = "DailyMission/RequestUpdateDailyMission";

		/// <summary>
		/// 일일 미션 완료 요청
		/// </summary>
		public const string url_requestCompletedDailyMission = "DailyMission/RequestCompletedDailyMission";

		/// <summary>
		/// 나의 일일 미션 요청
		/// </summary>
		public const string url_requestGetDailyMission = "DailyMission/RequestGetDailyMission";
#endregion

#region Tutorial

		/// <summary>
		/// 튜토리얼 완료 요청
		/// </summary>
		public const string url_requestEndTutorial = "Tutorial/RequestEndTutorial";

		#region Indicator
		/// <summary>
		/// 튜토리얼 지시어 상태 조회
		/// </summary>
		public const string url_requestGetIndicator = "Tutorial/RequestGetIndicator";

		/// <summary>
		/// 튜토리얼 지시어 갱신
		/// </summary>
		public const string url_requestStartIndicator = "Tutorial/RequestStartIndicator";

		/// <summary>
		/// 튜토리얼 지시어 완료
		/// </summary>
		public const string url_requestEndIndicator = "Tutorial/RequestEndIndicator";

		/// <summary>
		/// 튜토리얼 지시어 강제 세팅(퀘스트 시작)
		/// </summary>
		public const string url_requestSetIndicator = "Tutorial/RequestSetIndicator";
		#endregion

#endregion

#region Notification

		/// <summary>
		/// 푸쉬 메세지 리스트 요청
		/// </summary>
		public const string url_requestNotifications = "Notification/RequestNotifications";
		/// <summary>
		/// 푸쉬 메세지 수신여부 갱신
		/// </summary>
		public const string url_requestUpdateNotificationAllow = "Notification/RequestUpdateNotificationAllow";
		/// <summary>
		/// 푸쉬 메세지 수신여부 Nofi 테이블 고유 키 일괄 적용 (타입별 설정 2/20)
		/// </summary>
		public const string url_requestUpdateNotificationAllowAll = "Notification/RequestUpdateNotificationUpdateAll";
		/// <summary>
		/// 푸쉬 메세지 심야 수신여부 갱신
		/// </summary>
		public const string url_requestUpdateNotificationMidnightAllow = "Notification/RequestUpdateNotificationMidnightAllow";
#endregion

#region SystemMessage
		/// <summary>
		/// 메세지 리스트 요청 (시스템 관련 우선)
		/// </summary>
		public const string url_requestMessageList = "SystemMessage/RequestMessageList";

		/// <summary>
		/// 시스템 메세지 리스트 요청
		/// </summary>
		public const string url_requestSystemMessageList = "SystemMessage/RequestSystemMessageList";

		/// <summary>
		/// 게임 알림 메세지
		/// </summary>
		public const string url_requestGameMessageList = "SystemMessage/RequestGameMessageList";
		/// <summary>
		/// [outgame-660] CRM 상단 띄우기 팝업 호출 (기획63 CRM 상단 띄우기 로직 수정하기)
		/// </summary>
		public const string url_requestCRMShowPopup = "UnexpectedPopup/RequestCRMShowPopup";

#endregion

#region Cheat Log

		/// <summary>
		/// 메모리 핵 감지했을시 로그 전송
		/// </summary>
		public const string url_writeMemoryCheatLog = "CheatLog/WriteMemoryCheat";

		/// <summary>
		/// 메모리 해킹툴 ACE 등록을 위해
		/// </summary>
		public const string url_requestDownloadGameData = "CheatLog/DownloadGameData";
#endregion

#region Replay

		/// <summary>
		/// 리플레이 요청
		/// </summary>
		public const string url_requestReplayData = "Replay/RequestReplayData";

		/// <summary>
		/// 리플레이 크랙 신고
		/// </summary>
		public const string url_reportCrackUser = "Replay/ReportCrackUser";
#endregion

#region Clan

		/// <summary>
		/// 클랜 추천 리스트
		/// </summary>
		public const string url_getClanRecommendList = "Clan/GetClanRecommendList";

		/// <summary>
		/// 리그 순위 정보
		/// </summary>
		public const string url_getClanLeaderBoard = "Clan/GetClanLeaderBoard";

		/// <summary>
		/// 클랜 시즌제 리그 순위
		/// </summary>
		public const string url_getClanLeaderBoardSeason = "Clan/GetClanLeaderBoardSeason";

		/// <summary>
		/// 개인 명예의 전당 리스트
		/// </summary>
		public const string url_getClanHonor = "Clan/GetClanHonor";

		/// <summary>
		/// 클랜 가입신청자 리스트
		/// </summary>
		public const string url_getClanJoinReqList = "Clan/GetClanJoinReqList";

		/// <summary>
		/// 클랜 초대 수신자 리스트
		/// </summary>
		public const string url_getClanJoinRecvList = "Clan/GetClanJoinRecvList";

		/// <summary>
		/// 클랜 초대 수신자 정보 삭제
		/// </summary>
		public const string url_deleteClanJoinRecvHistory = "Clan/DeleteClanJoinRecvHistory";

		/// <summary>
		/// 클랜 생성 및 가입
		/// </summary>
		public const string url_createClan = "Clan/CreateClan";

		/// <summary>
		/// 클랜 멤버 가입(초대에만 사용)
		/// </summary>
		public const string url_joinClanMember = "Clan/JoinClanMember";

		/// <summary>
		/// 클랜 가입 신청 철회
		/// </summary>
		public const string url_joinCancelClanMember = "Clan/JoinCancelClanMember";

		/// <summary>
		/// 가입 승인 또는 초대 수락
		/// </summary>
		public const string url_acceptClanMember = "Clan/AcceptClanMember";

		/// <summary>
		/// 클랜 멤버 추방
		/// </summary>
		public const string url_expelClanMember = "Clan/ExpelClanMember";

		/// <summary>
		/// 클랜 가입 거부 / 초대 거절
		/// </summary>
		public const string url_rejectClanMember = "Clan/RejectClanMember";

		/// <summary>
		/// 클랜 탈퇴
		/// </summary>
		public const string url_leaveClanMember = "Clan/LeaveClanMember";

		/// <summary>
		/// 내 클랜 데이터 요청
		/// </summary>
		public const string url_getMyClanInfo = "Clan/GetMyClanInfo";

		/// <summary>
		/// 클랜 프로필 화면
		/// </summary>
		public const string url_getClanProfileInfo = "Clan/GetClanProfileInfo";

		/// <summary>
		/// 이름 또는 ID로 검색
		/// </summary>
		public const string url_searchClan = "Clan/SearchClan";

		/// <summary>
		/// 클랜 창고 정보 요청
		/// </summary>
		public const string url_getClanInventory = "Clan/GetClanInventory";

		/// <summary>
		/// 클랜 이름 중복 조회
		/// </summary>
		public const string url_checkClanNameDuplicate = "Clan/CheckClanNameDuplicate";

		/// <summary>
		/// 클랜 멤버 직책 변경
		/// </summary>
		public const string url_changeClanMemberPosition = "Clan/ChangeClanMemberPosition";

		/// <summary>
		/// 클랜 대표 위임
		/// </summary>
		public const string url_delegateClanMaster = "Clan/DelegateClanMaster";

		/// <summary>
		/// 클랜 가입 허용 옵션 변경
		/// </summary>
		public const string url_changeClanOption = "Clan/ChangeClanOption";

		/// <summary>
		/// 클랜 심볼 마크 변경
		/// </summary>
		public const string url_changeSymbolMark = "Clan/ChangeSymbolMark";

		/// <summary>
		/// 클랜 이름 변경
		/// </summary>
		public const string url_changeClanName = "Clan/ChangeClanName";

		/// <summary>
		/// 클랜 공지 변경
		/// </summary>
		public const string url_updateClanNotice = "Clan/UpdateClanNotice";

		/// <summary>
		/// 클랜 소개 변경
		/// </summary>
		public const string url_updateClanIntroduction = "Clan/UpdateClanIntroduction";

		/// <summary>
		/// 금일 보상 요청
		/// </summary>
		public const string url_requestClanDailyReward = "Clan/RequestClanDailyReward";

		/// <summary>
		/// 기부 보상 요청
		/// </summary>
		public const string url_requestDonationReward = "Clan/RequestDonationReward";

		/// <summary>
		/// 클랜 창고- 기부
		/// </summary>
		public const string url_donateItem = "Clan/DonateItem";

		/// <summary>
		/// 시즌 종료 보상 일괄 수령
		/// </summary>
		public const string url_requestSeasonReward = "Clan/RequestSeasonReward";

		/// <summary>
		/// 클랜워 매칭 상대 요청
		/// </summary>
		public const string url_requestMatchingClan = "Clan/RequestMatchingClan";
		/// <summary>
		/// 클랜워 상대 이름으로 검색 요청
		/// </summary>
		public const string url_requestMatchingClanByName = "Clan/RequestMatchingClanByName";

		/// <summary>
		/// 클랜전 현재 정보 및 몇턴인지
		/// </summary>
		public const string url_getClanWarInfo = "Clan/GetClanWarInfo";

		/// <summary>
		/// 클랜전 타겟 상대 유저 정보
		/// </summary>
		public const string url_getClanWarTargetUserInfo = "Clan/GetClanWarTargetUserInfo";

		/// <summary>
		/// 게임 시작
		/// </summary>
		public const string url_requestGameStart = "Clan/RequestGameStart";

		/// <summary>
		/// 게임 끝
		/// </summary>
		public const string url_requestGameResult = "Clan/RequestGameResult";

		/// <summary>
		/// [firstday] 수비팀 정보 - 스킬셋 정보
		/// </summary>
		public const string url_getDefenceInfo = "Clan/GetDefenceInfo";

		/// <summary>
		/// [firstday] 수비팀 정보 - 스킬셋 정보 업데이트
		/// </summary>
		public const string url_updateDefenceSkillInfo = "Clan/UpdateDefenceSkillInfo";

		/// <summary>
		/// [firstday] 수비팀 정보 - 장갑 정보 업데이트
		/// </summary>
		public const string url_updateDefenceGloveInfo = "Clan/UpdateDefenceGloveInfo";

		/// <summary>
		/// [firstday] 수비팀 정보 - 강화석 아이템 슬롯 변경
		/// </summary>
		public const string url_updateDefenceItemSlot = "Clan/UpdateDefenceItemSlot";

		/// <summary>
		/// [firstday] 클랜전 종료(보상)
		/// </summary>
		public const string url_requestClanWarEnd = "Clan/RequestClanWarEnd";

		/// <summary>
		/// [firstday] 지난 시즌 클랜 보상
		/// </summary>
		public const string url_requestClanPrevReward = "Clan/RequestClanPrevReward";

		/// <summary>
		/// [firstday] 클랜 랭킹
		/// </summary>
		public const string url_getClanLeagueRanking = "Clan/GetClanLeagueRanking";

		/// <summary>
		/// [firstday] 클랜 랭킹 새로고침
		/// </summary>
		public const string url_requestRefreshMyClanRanking = "Clan/RequestRefreshMyClanRanking";

		/// <summary>
		/// 진행중인 경기 스테이지별 쉴드 +
		/// </summary>
		public const string url_getClanWarStageList = "Clan/GetClanWarStageList";

		/// <summary>
		/// 지난 클랜전 전투로그 기록
		/// </summary>
		public const string url_requestClanWarLog = "Clan/RequestClanWarLog";

		/// <summary>
		/// 클랜전 매칭취소
		/// </summary>
		public const string url_cancelMatching = "Clan/CancelMatching";

		/// <summary>
		/// 매칭 취소 후 결과받기
		/// </summary>
		public const string url_getMatchingCancelResult = "Clan/GetMatchingCancelResult";

		/// <summary>
		/// 최근 전투 상대배틀 로그 소식지
		/// </summary>
		public const string url_getStageBattleList = "Clan/GetStageBattleList";

		/// <summary>
		/// 전투 결과 메세지
		/// </summary>
		public const string url_getClanWarResult = "Clan/GetClanWarResult";

		/// <summary>
		/// 클랜 출석
		/// </summary>
		public const string url_attendClanStamp = "Clan/AttendClanStamp";

		/// <summary>
		/// 클랜 출석 보상
		/// </summary>
		public const string url_recvRewardClanStamp = "Clan/RecvRewardClanStamp";

		/// <summary>
		/// 블랙골드 1일 1회 G 보내주기
		/// 출석과 유사함.
		/// 레이스 불안정함.
		/// </summary>
		public const string url_sendSpiritGold = "Clan/SendSpiritGold";
		/// <summary>
		/// 클랜원 전체 정령 G 보내주기
		/// 출석과 유사함.
		/// 레이스 불안정함.
		/// </summary>
		public const string url_requestAllSendSpiritGold = "Clan/RequestAllSendSpiritGold";

		/// <summary>
		/// 블랙 골드 다음 보상 시간
		/// 시간 확인용.
		/// </summary>
		public const string url_requestNextBlackGoldIncomeTime = "Clan/RequestNextBlackGoldIncomeTime";

		/// <summary>
		/// 블랙 골드 보상 받기
		/// 일정 보상주시간이 남은 경우 보상을 중첩함.
		/// </summary>
		public const string url_requestBlackGoldIncomeReward = "Clan/RequestBlackGoldIncomeReward";

		/// <summary>
		/// 클랜 채팅 전송
		/// [외부채팅 다른 클라이언트일수 있으니 typing 주의]
		/// </summary>
		public const string url_requestSendClanChat = "Clan/RequestSendClanChat";
		
		/// <summary>
		/// 클랜 관련 채팅
		/// [외부채팅 다른 클라이언트일수 있으니 typing 주의]
		/// </summary>
		public const string url_requestGetClanChatList = "Clan/RequestGetClanChatList";
		
		/// <summary>
		/// 클랜 스킬 슬롯 개방
		/// </summary>
		public const string url_requestOpenClanSkillSlot = "Clan/RequestOpenClanSkillSlot";
		
		/// <summary>
		/// 클랜 스킬 슬롯 업데이트
		/// </summary>
		public const string url_requestUpdateClanSkillSlot = "Clan/RequestUpdateClanSkillSlot";
		
		/// <summary>
		/// 클랜 스킬 업그레이드 및 스킬 시작
		/// [클랜 스킬 최대레벨 계산 CBL서버에서 해야함.]
		/// </summary>
		public const string url_requestPurchaseClanSkill = "Clan/RequestPurchaseClanSkill";
		
		/// <summary>
		/// 클랜 스킬 업그레이드
		/// </summary>
		public const string url_requestUpgradeClanSkill = "Clan/RequestUpgradeClanSkill";
		
		/// <summary>
		/// 클랜 정보 갱신
		/// </summary>
		public const string url_requestRefreshClanInfo = "Clan/RequestRefreshClanInfo";
#endregion

#region

		/// <summary>
		/// [MEMO] 개발용 코스튬 생성요청
		/// </summary>
		public const string url_createCostumeForTest = "CostumeSet/CreateCostumeForTest";


		/// <summary>
		/// 코스튬 세트 리스트 요청
		/// </summary>
		public const string url_requestCostumeSetList = "CostumeSet/RequestCostumeSetList";

		/// <summary>
		/// 코스튬 세트 장착
		/// </summary>
		public const string url_equipCostumeSet = "CostumeSet/EquipCostumeSet";

		/// <summary>
		/// 캐쉬로 코스튬 아이템 업그레이드
		/// </summary>
		public const string url_cashLevelUpCostumeSet = "CostumeSet/CashLevelUpCostumeSet";
#endregion

#region

		#region

		/// <summary>
		/// 이벤트리그 정보 요청
		/// </summary>
		public const string url_requestEventLeague = "EventLeague/RequestEventLeague";

		/// <summary>
		/// 이벤트리그 진행 정보 요청
		/// </summary>
		public const string url_requestEventLeagueProgress = "EventLeague/RequestEventLeagueProgress";

		/// <summary>
		/// 이벤트 리그 입장 게임시작
		/// </summary>
		public const string url_requestEnterEventStart = "EventLeague/requestGameStart";

		/// <summary>
		/// 이벤트 리그 입장 게임 결과 완료
		/// </summary>
		public const string url_requestEnterEventResult = "EventLeague/requestGameResult";
#endregion
#endregion

#region

		/// <summary>
		/// 캐릭터 얼굴 리스트 요청
		/// </summary>
		public const string url_requestFaceInfoList = "FaceInfo/RequestFaceInfoList";

		/// <summary>
		/// 캐릭터 얼굴 아이템 장착
		/// </summary>
		public const string url_updateFaceInfo = "FaceInfo/UpdateFaceInfo";
#endregion

#region

		/// <summary>
		/// VIP equip and achieve share the Vip controller. These two names are the only references
		/// to it here.
		/// </summary>
		public const string url_requestEquipVip = "Vip/RequestEquipVip";

		/// <summary>
		/// Second Vip route. Rename it together with url_requestEquipVip if the controller name
		/// changes.
		/// </summary>
		public const string url_requestAchieveVip = "Vip/RequestAchieveVip";
#endregion

#region

		/// <summary>
		/// 시간 보상을 얻기 위한 현재 보유중인 시간 보상과 양을 요청한다.
		/// </summary>
		public const string url_requestTimeBoxInfo = "TimeBox/RequestTimeBoxInfo";

		/// <summary>
		/// 선택된 타임 보상을 시작 한다.
		/// </summary>
		public const string url_requestTimeBoxStart = "TimeBox/RequestTimeBoxStart";

		/// <summary>
		/// 타임 보상을 열어본다.
		/// </summary>
		public const string url_requestTimeBoxOpen = "TimeBox/RequestTimeBoxOpen";

		/// <summary>
		/// 타임 보상을 소모해 버프를 적용한다
		/// </summary>
		public const string url_requestTimeBoxBuff = "TimeBox/RequestTimeBoxBuff";
#endregion

#region

		/// <summary>
		/// 상점에 할당된 유저의 선수정보 리스트를 요청한다.
		/// </summary>
		public const string url_requestShopProductList = "Shop/RequestShopProductList";

		/// <summary>
		/// 선수 정보를 구입한다.
		/// </summary>
		public const string url_requestPurchaseShopProduct = "Shop/RequestPurchaseShopProduct";

		/// <summary>
		/// 크럼샵 상품 정보 리스트를 요청함
		/// </summary>
		public const string url_requestCrmShopProduct = "Shop/RequestCrmShopProduct";
#endregion

		#region 슈퍼리치 상점

		/// <summary>
		/// 슈퍼리치 상점 정보를 요청 하는 프로토콜 입니다.
		/// redmine 3500 슈퍼리치 상점 Front Server Data명세서 
		/// </summary>
		public const string url_requestRequestSuperRichInfo = "SuperRich/RequestSuperRichInfo";

		/// <summary>
		/// 슈퍼리치 슬롯을 개방을 요청 하는 프로토콜 입니다 
		/// </summary>
		public const string url_requestRequestSuperRichSlot = "SuperRich/RequestSuperRichSlot";

		/// <summary>
		/// 슈퍼리치 아이템을 구매 요청 하는 프로토콜 입니다.
		/// </summary>
		public const string url_requestRequestButSuperRichItem = "SuperRich/RequestButSuperRichItem";

		/// <summary>
		/// 슈퍼리치 아이템(장갑 , 코스튬) 착용 하는 요청 프로토콜 입니다.
		/// </summary>
		public const string url_requestRequestEquipSuperRichItem = "SuperRich/RequestEquipSuperRichItem";

		/// <summary>
		/// 1.상점 재화 보상 
		/// 1-1.상점 재화 보상 완료
		/// 2.슈퍼리치 디비전 보상
		/// </summary>
		public const string url_requestRequestSuperrichReward = "SuperRich/RequestSuperrichReward";
		#endregion
#region GroupMatch

		/// <summary>
		/// Each path is a const concatenation that the compiler folds into one literal. For
		/// example, "GroupMatch/" + "RequestMatchStart" becomes "GroupMatch/RequestMatchStart", so
		/// it costs nothing at run time.
		/// </summary>
		public static class GroupMatch {
			
			/// <summary>
			/// 그룹 매치 정보 조회
			/// </summary>
			public const string RequestMatchInfo = "GroupMatch/" + "RequestGroupMatchInfo";

			/// <summary>
			/// 그룹 매치 게임 입장
			/// </summary>
			public const string RequestMatchStart = "GroupMatch/" + "RequestMatchStart";

			/// <summary>
			/// 그룹 매치 경기 결과
			/// </summary>
			public const string RequestMatchResult = "GroupMatch/" + "RequestMatchResult";

			/// <summary>
			/// 그룹 매치 선수 강화
			/// </summary>
			public const string RequestRecharge = "GroupMatch/" + "RequestRecharge";

			/// <summary>
			/// 그룹 매치 상대 정보 조회
			/// </summary>
			public const string RequestMatchPlayerInfo = "GroupMatch/" + "RequestMatchPlayerInfo";
		}
#endregion
#region PromoterMatch

		/// <summary>
		/// The controller prefix is repeated in every member. When the controller is renamed, every
		/// "PromoterMatch/" literal has to change.
		/// </summary>
		public static class PromoterMatch {
			
			/// <summary>
			/// 프로모터 토너먼트 정보 조회
			/// </summary>
			public const string RequestMatchInfo = "PromoterMatch/" + "RequestPromoterMatchInfo";

			/// <summary>
			/// 프로모터 토너먼트 게임 입장
			/// </summary>
			public const string RequestGameStart = "PromoterMatch/" + "RequestGameStart";

			/// <summary>
			/// 프로모터 토너먼트 경기 결과
			/// </summary>
			public const string RequestGameResult = "PromoterMatch/" + "RequestGameResult";

			/// <summary>
			/// 프로모터 토너먼트 상대 정보 조회
			/// </summary>
			public const string RequestEnemyInfo = "PromoterMatch/" + "RequestPromoterMatchEnemyInfo";

			/// <summary>
			/// 프로모터 토너먼트 광고 보상 수령 요청
			/// </summary>
			public const string RequestAdBonus = "PromoterMatch/" + "RequestAdBonus";
		}
#endregion
#region ChallengerMatch Add
		/// <summary>
		/// Adds a member to the ChallengerMatch controller alongside the flat url_ChallengerMatch*
		/// constants. Both groups must use the same "ChallengerMatch/" prefix.
		/// </summary>
		public static class ChallengerMatch {

			/// <summary>
			/// 도전자 리그 매치 광고 부스트 보상 요청
			/// </summary>
			public const string RequestMissionAdBonus = "ChallengerMatch/" + "RequestMissionAdBonus";
		}
#endregion ChallengerMatch Add
		
#region Tournament
		
		/// <summary>
		/// The action names do not always follow the member names. For example,
		/// RequestBettingStatus goes to "RequestTournamentBetInfo" and RequestReward goes to
		/// "RequestBettingReward".
		/// </summary>
		public static class Tournament {
			
			/// <summary>
			/// 월드워 출전 정보 조회 요청
			/// </summary>
			public const string RequestTournamentInfo = "Tournament/" + "RequestTournamentInfo";
			
			/// <summary>
			/// 월드워 베팅 정보 조회 요청
			/// </summary>
			public const string RequestBettingStatus = "Tournament/" + "RequestTournamentBetInfo";
			
			/// <summary>
			/// 월드워 베팅 요청
			/// </summary>
			public const string RequestBetting = "Tournament/" + "RequestBetting";
			
			/// <summary>
			/// 월드워 베팅 보상 요청
			/// </summary>
			public const string RequestReward = "Tournament/" + "RequestBettingReward";
			
			/// <summary>
			/// 월드워 대진표 정보 조회 요청
			/// </summary>
			public const string RequestMatchInfo = "Tournament/" + "RequestTournamentMatchInfo";
			
			/// <summary>
			/// 월드워 유저 프로필 정보 조회 요청
			/// </summary>
			public const string RequestProfile = "Tournament/" + "RequestTournamentProfileInfo";
		}
		#endregion
		
#region Social Staff

		#region Staff Mission
		/// <summary>
		/// Staff routes keep the url_requestRequest naming used elsewhere in this class. Only the
		/// string value reaches the server.
		/// </summary>
		public static class Staff {
			/// <summary>
			/// 스탭미션 정보 요청
			/// </summary>
			public const string url_requestRequestStaffInfo = "Staff/RequestStaffInfo";

			/// <summary>
			/// 스탭미션 구매 요청
			/// </summary>
			public const string url_requestRequestStaffPurchase = "Staff/RequestStaffPurchase";

			/// <summary>
			/// 스탭미션 광고형 구매 요청
			/// </summary>
			public const string url_requestRequestStaffAD = "Staff/RequestStaffAD";
		}
		#endregion
#endregion
		
#region Shop
		/// <summary>
		/// The prefix here is the same "Shop/" controller used by url_requestShopProductList above.
		/// </summary>
		public static class Shop {
			
			/// <summary>
			/// 뽑기 상점 정보 얻기
			/// </summary>
			public const string RequestShopProductList = "Shop/" + "RequestShopProductList";
			/// <summary>
			/// Resolves to the same path as RequestShopProductList, "Shop/RequestShopProductList".
			/// Both names send to one server route.
			/// </summary>
			public const string RequestResetRotationShop = "Shop/" + "RequestShopProductList";
		}
		#endregion
#region Social Management

		/// <summary>
		/// Uses the "SocialSystem" controller, which differs from the "Social" controller used by
		/// url_requestSendStamina and the league routes.
		/// </summary>
		public static class Social {
			/// <summary>
			/// The spelling "Recommand" is part of the server action name and must be kept exactly.
			/// </summary>
			public const string url_requestRecommandList = "SocialSystem/RequestRecommandList";
			public const string url_requestSearchByNickname = "SocialSystem/RequestSearchByNickname";
			public const string url_requestInviteFriend = "SocialSystem/RequestInviteFriend";
			public const string url_requestAcceptInvite = "SocialSystem/RequestAcceptInvite";
			public const string url_requestReleaseFriend = "SocialSystem/RequestReleaseFriend";
			/// <summary>
			/// The only member here whose action name does not start with "Request".
			/// </summary>
			public const string url_requestEnterFriend = "SocialSystem/EnterFriend";
			
			/// <summary>
			/// Lists pending friend invites. Accepting one goes through url_requestAcceptInvite.
			/// </summary>
			public const string url_requestGetInviteFriendList = "SocialSystem/RequestGetInviteFriendList";
			
			/// <summary>
			/// Sent under SocialSystem. It is separate from Social/RequestSendStamina.
			/// </summary>
			public const string url_requestSendPoint = "SocialSystem/RequestSendPoint";

			/// <summary>
			/// Starts a friendly game through the SocialSystem controller, not through a match
			/// controller.
			/// </summary>
			public const string url_requestFriendlyGame = "SocialSystem/RequestFriendlyGame";



			/// <summary>
			/// 페이스북으로 로그인한 유저가 친구 목록의 동기화 요청할때 찾을수 있는 코드값과 파일키를 반환한다.
			/// 코드값은 FriendControllerByPasal.ReceiveCode()를 통해 친구 요청을 주고 받을때 사용한다.
			/// </summary>
			public const string url_requestRequestLoginFacebook = "SocialSystem/RequestLoginFacebook";
			
			/// <summary>
			/// Friend sync for accounts logged in through Facebook. The same controller's
			/// RequestLoginFacebook returns the code and file key that this sync depends on.
			/// </summary>
			public const string url_requestFacebookFriendSync = "SocialSystem/RequestFacebookFriendSync";

		}
#endregion
	}
}
