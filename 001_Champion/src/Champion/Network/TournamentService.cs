/*
 * Wraps the tournament server endpoints: bracket info, a past bracket, match detail, a player
 * profile, placing a bet, overall betting status and claiming the betting reward. Each method
 * sends one request through TelteRexController.Instance.SendPacket and handles the reply in a
 * lambda that fills its result objects from named keys only when result.isSuccess is true. The
 * optional callback then runs whether or not the call succeeded, so on failure it gets the
 * MaldivesResult with null data. The betting and reward calls also refresh the player profile from
 * the same reply.
 */
using System;
using Evdebex.NewReplay;
using Evdebex.Tournament;
using Evdebex.UserData;
using TelteRex;
using TelteRex.Core;
using TelteRex.LitJson;

namespace Champion.Network
{
	public static class TournamentService
	{
        /// <summary>
        /// 토너먼트 대진표 데이터를 요청합니다.
        /// </summary>
        public static void RequestInfo(Action<MaldivesResult, TournamentData, PlayerBettingData> callback)
        {
            // Sent with no payload, so the server replies with the current tournament. The reply
            // carries both the bracket and this player's betting state, and both are parsed.
            const string request = "Tournament/RequestTournamentInfo";
            TelteRexController.Instance.SendPacket(request, null, (result, req, ack) => {
                TournamentData data = null;
                PlayerBettingData betting = null;

                bool success = result.isSuccess;
                if (success)
                {
                    // On success both keys are read independently, so either object can still be
                    // null if its key is missing from the reply.
                    data = ack.ToObject<TournamentData>("TOURNAMENT_INFO");
                    betting = ack.ToObject<PlayerBettingData>("BETTING_INFO");
                }

                // A null callback is allowed and makes the request fire-and-forget.
                if (callback != null)
                    callback.Invoke(result, data, betting);
            });
        }

        /// <summary>
        /// 토너먼트 대진표 데이터를 요청합니다.
        /// </summary>
        public static void RequestPreviousInfo(int gameIdx, Action<MaldivesResult, TournamentData> callback)
        {
            // Uses the same endpoint as RequestInfo, but GAME_IDX selects a particular tournament.
            // Only the bracket is parsed here; any betting data in the reply is ignored.
            const string request = "Tournament/RequestTournamentInfo";
            var json = new JsonData();
            json["GAME_IDX"] = gameIdx;
            TelteRexController.Instance.SendPacket(request, json, (result, req, ack) =>
            {
                TournamentData data = null;

                bool success = result.isSuccess;
                if (success)
                {
                    data = ack.ToObject<TournamentData>("TOURNAMENT_INFO");
                }

                if (callback != null)
                    callback.Invoke(result, data);
            });
        }

        /// <summary>
        /// 매치 상세정보를 요청합니다.
        /// </summary>
        public static void RequestMatchDetail(int gameIdx, int matchSeq, Action<MaldivesResult, NewReplayData> callback)
        {
            const string request = "Tournament/RequestTournamentMatchInfo";
            var json = new JsonData();
            json["GAME_IDX"] = gameIdx;
            // The matchSeq argument is sent under the key MATCH_IDX.
            json["MATCH_IDX"] = matchSeq;
            TelteRexController.Instance.SendPacket(request, json, (result, req, ack) => {
                NewReplayData matchInfo = null;

                bool success = result.isSuccess;
                if (success)
                {
                    matchInfo = ack.ToObject<NewReplayData>("TMATCH_INFO");
                    // SetValidateFlag is called only on a successfully parsed replay. A missing
                    // TMATCH_INFO key gives the callback null instead.
                    if (matchInfo != null)
                        matchInfo.SetValidateFlag();
                }

                if (callback != null)
                    callback.Invoke(result, matchInfo);
            });
        }

        /// <summary>
        /// 유저 상세정보를 요청합니다.
        /// </summary>
        public static void RequestUserProfile(int gameIdx, long memberIdx, Action<MaldivesResult, UserProfileData> callback)
        {
            const string request = "Tournament/RequestTournamentProfileInfo";
            var json = new JsonData();
            json["GAME_IDX"] = gameIdx;
            json["TARGET_MEMBER_IDX"] = memberIdx;
            TelteRexController.Instance.SendPacket(request, json, (result, req, ack) =>
            {
                UserProfileData profile = null;

                bool success = result.isSuccess;
                if (success)
                {
                    // The profile is read from the PICKED_NPC_DATA key, not from a profile-named
                    // key.
                    profile = ack.ToObject<UserProfileData>("PICKED_NPC_DATA");
                }

                if (callback != null)
                    callback.Invoke(result, profile);
            });
        }

        /// <summary>
        /// 유저 챔피온의 승리를 예상하여 칩(Nichip)을 투자.
        /// </summary>
        public static void RequestBetting(BettingFlag bettingType, bool cash, Action<MaldivesResult, PlayerBettingData, TournamentBetData> callback) {
            const string request = "Tournament/RequestBetting";
            var json = new JsonData();
            // The BettingFlag enum goes over the wire as its integer value. PRICE_IS_CASH chooses
            // which currency pays for the bet.
            json["BET_FLAG"] = (int)bettingType;
            json["PRICE_IS_CASH"] = cash;
            TelteRexController.Instance.SendPacket(request, json, (result, req, ack) =>
            {
                PlayerBettingData playerBettingData = null;
                TournamentBetData tournamentBetData = null;
                bool success = result.isSuccess;
                if (success)
                {
                    // The profile is refreshed from the same reply before the bet data is parsed,
                    // so the spent currency shows up before the callback runs.
                    PCDataManager.instance.RefreshProfile(ack, true);
                    playerBettingData = ack.ToObject<PlayerBettingData>("BETTING_INFO"); // 베팅 결과
                    tournamentBetData = ack.ToObject<TournamentBetData>("TOURNAMENT_BET_INFO");// 전체 지역 베팅 현황
                }

                if (callback != null)
                    callback.Invoke(result, playerBettingData, tournamentBetData);
            });
        }

        /// <summary>
        /// 전체 지역 베팅 현황을 요청합니다.
        /// </summary>
        public static void RequestBettingStatus(Action<MaldivesResult, TournamentBetData> callback)
        {
            const string request = "Tournament/RequestTournamentBetInfo";
            TelteRexController.Instance.SendPacket(request, null, (result, req, ack) =>
            {
                TournamentBetData tournamentBetData = null;
                bool success = result.isSuccess;
                if (success)
                {
                    // The same TOURNAMENT_BET_INFO shape that RequestBetting returns, fetched here
                    // without placing a bet.
                    tournamentBetData = ack.ToObject<TournamentBetData>("TOURNAMENT_BET_INFO");// 전체 지역 베팅 현황
                }

                if (callback != null)
                    callback.Invoke(result, tournamentBetData);
            });
        }

        /// <summary>
        /// 경기 승패에 따른 보상 결과 수령.
        /// </summary>
        public static void RequestBettingReward(Action<MaldivesResult, PlayerBettingData> callback) {
            const string request = "Tournament/RequestBettingReward";
            TelteRexController.Instance.SendPacket(request, null, (result, req, ack) =>
            {
                PlayerBettingData playerBettingData = null;
                bool success = result.isSuccess;
                if (success)
                {
                    // Here the bet result is parsed before the profile refresh, which is the
                    // reverse of RequestBetting. The callback still runs after both.
                    playerBettingData = ack.ToObject<PlayerBettingData>("BETTING_INFO"); // 베팅 결과
                    PCDataManager.instance.RefreshProfile(ack, true);
                }

                if (callback != null)
                    callback.Invoke(result, playerBettingData);
            });
        }
	}
}
