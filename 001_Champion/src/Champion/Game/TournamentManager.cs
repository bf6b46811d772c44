/*
 * Keeps the client-side state of a tournament. It fetches the current tournament and the player's
 * bet from TournamentService, caches past tournaments and match replays, and offers static checks
 * for betting windows and bet outcomes. RequestInfo is the main path: it tags every match with its
 * tournament index, stores the tournament in history, and sets Current, whose setter reconciles
 * the persisted LastGameIdx and LastMatchSeq and refreshes SelectedMatch. It then sets MyBetting,
 * which recomputes HasClaim, and schedules AutoUpdate to call RequestInfo again at the server's
 * update time. LastMatchSeq marks the last match whose result counts as revealed, and the result
 * helpers at the end compare match sequences against it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evdebex;
using Evdebex.NewReplay;
using Evdebex.Tournament;
using Evdebex.Xml;
using TelteRex;
using TelteRex.LitJson;
using TelteRex.Util;
using Champion.Network;
using Champion.UI;
using UnityEngine;



namespace Champion.Game
{
    /// <summary>토너먼트 서버 매니저.</summary>
    public class TournamentManager : GameManagerComponent<TournamentManager>
    {
        /// <summary>상태 변경시 호출되는 콜백 함수 형식.</summary>
        public delegate void CallbackFunction();

        /// <summary>상태 변경시 호출되는 콜백 리스너.</summary>
        public event CallbackFunction StateChange;

        /// <summary>베팅 상태 변경시 호출되는 콜백 리스너.</summary>
        public event CallbackFunction OnBettingStatusChange;

        /// <summary>베팅 정보 변경시 호출되는 콜백 리스너.</summary>
        public event CallbackFunction OnBettingChange;

        public string ringScene = string.Empty;

        #region Session 메모리 캐시

        /// <summary>
        /// Persisted through CommonUtil, so the value is static and outlives this component. The
        /// Current setter raises it to the newest tournament index it sees.
        /// </summary>
        public static int LastGameIdx
        {
            get { return CommonUtil.GetInt("Tournament/LastGameIdx"); }
            set { CommonUtil.SetInt("Tournament/LastGameIdx", value); }
        }

        /// <summary>
        /// Sequence of the last match whose result is treated as revealed. LastMatchSeq + 1 is the
        /// next match to reveal, as HasResult and IsResultWhatEver read it.
        /// </summary>
        public static int LastMatchSeq
        {
            get { return CommonUtil.GetInt("Tournament/LastMatchSeq"); }
            set { CommonUtil.SetInt("Tournament/LastMatchSeq", value); }
        }

        #endregion

        /// <summary>
        /// The open flag defaults to false when the intent lacks the key.
        /// </summary>
        public override void Init(Intent it)
        {
            base.Init(it);

            // 오픈여부
            IsTournamentOn = it.Contains(KEY.TOURNAMENT_ON) ? (bool) it[KEY.TOURNAMENT_ON] : false;
            
            // The first info request is sent whether or not the tournament is marked as open.
            RequestInfo();
        }

        /// <summary>토너먼트가 실행 중인 지 여부.</summary>
        public static bool IsTournamentOn { get; private set; }

        /// <summary>토너먼트 사용 여부.</summary>
        public bool Use { get { return Current != null; } }

        /// <summary>토너먼트 정보.</summary>
        private TournamentData current = null;

        /// <summary>현재 열린 토너먼트 정보.</summary>
        public TournamentData Current
        {
            get { return current; }
            private set
            {
                current = value;

                // Reconciliation runs only for a non-null tournament, but StateChange below still
                // fires when Current is cleared.
                if (current != null)
                {
                    // A newer tournament restarts revealed progress. Example: stored LastGameIdx 5
                    // and incoming GameIdx 6 set LastGameIdx to 6 and LastMatchSeq to 0.
                    if (current.GameIdx > LastGameIdx)
                    {
                        LastGameIdx = current.GameIdx;
                        LastMatchSeq = 0;
                    }

                    // Clamps progress that runs past the server's current match. Example:
                    // LastMatchSeq 7 with match_idx 4 becomes 3, so match 4 is the next to reveal.
                    // Equal values are left unchanged.
                    if (LastMatchSeq > current.match_idx)
                        LastMatchSeq = current.match_idx - 1;

                    // Runs after the progress is settled, so the selection points at a match
                    // object from the new data.
                    UpdateSelectedMatch();
                }

                if (StateChange != null)
                    StateChange();
            }
        }

        /// <summary>베팅 상태.</summary>
        public TournamentBetData BettingStatus { get; private set; }

        /// <summary>내가 베팅한 정보.</summary>
        private PlayerBettingData _MyBetting = null;

        /// <summary>베팅 정보.</summary>
        public PlayerBettingData MyBetting
        {
            get { return _MyBetting; }
            set
            {
                _MyBetting = value;
                // HasClaim is recomputed only when both a bet and Current exist. The bet's match
                // is looked up in Current by its match_idx.
                if (_MyBetting != null && Current != null)
                {
                    var match = Current.Get(_MyBetting.match_idx);
                    HasClaim = IsBettingSuccess(match, value);

                    // A winning bet rewinds progress to just before the bet's match, so that match
                    // becomes the next result to reveal. Example: a win on match 3 sets
                    // LastMatchSeq to 2.
                    if (HasClaim)
                        LastMatchSeq = match.MatchSeq - 1;
                }
                else
                {
                    HasClaim = false;
                }

                // Fires on every assignment, including null.
                if (OnBettingChange != null)
                    OnBettingChange();
            }
        }

        /// <summary>보상 받을 수 있는 지 여부.</summary>
        private bool _HasClaim = false;

        /// <summary>보상 받을 수 있는 지 여부.</summary>
        public bool HasClaim
        {
            get { return _HasClaim; }
            private set
            {
                _HasClaim = value;
                // Each assignment is mirrored to the tournament notification claim state.
                NotificationExtension.Tournament.SetClaim(value);
            }
        }

        /// <summary>선택된 경기.</summary>
        public TournamentMatchInfo SelectedMatch { get; private set; }

        /// <summary>선책된 경기를 정한다.
        /// <param name="match">선택할 경기.</param>
        /// </summary>
        public void Select(TournamentMatchInfo match)
        {
            SelectedMatch = match;
        }

        /// <summary>선택된 경기를 리프레쉬 한다.</summary>
        private void UpdateSelectedMatch()
        {
            if (Current == null)
                return;

            // Swaps the selection for the fresh object with the same MatchSeq, but only when the
            // selection belongs to the loaded tournament. Selections from past tournaments are
            // kept as they are.
            if (SelectedMatch != null && SelectedMatch.gameidx == Current.GameIdx)
            {
                SelectedMatch = Current.Get(SelectedMatch.MatchSeq);
            }
        }

        /// <summary>자동 업데이트 코루틴.</summary>
        private IEnumerator AutoUpdate()
        {
            // Waits in real time, so Time.timeScale has no effect, until Current.update_time, then
            // refreshes. It ends without refreshing when nothing is loaded or the time has already
            // passed.
            if (Current == null)
                yield break;
            var remain = CommonUtil.GetRemainTime(Current.update_time);
            if (remain.TotalSeconds <= 0)
                yield break;

            yield return new WaitForSecondsRealtime((float) remain.TotalSeconds);

            RequestInfo();
        }

        #region Requests

        /// <summary>토너먼트 정보 요청.</summary>
        public void RequestInfo()
        {
            // On failure nothing changes and no popup is shown.
            TournamentService.RequestInfo((result, tournament, betting) =>
            {
                if (result.isSuccess)
                {
                    // 경기번호 지정
                    if (tournament != null && tournament.MatchDataList != null)
                    {
                        // Tags each match with its tournament index. GetReplay keys, IsValidReplay
                        // and IsBettingDone rely on match.gameidx.
                        foreach (var match in tournament.MatchDataList)
                        {
                            match.gameidx = tournament.GameIdx;
                        }
                    }

                    // 결과 조회
                    SetHistory(tournament);

                    // Current must be set before MyBetting, because the MyBetting setter looks up
                    // the bet's match in Current.
                    Current = tournament;
                    MyBetting = betting;

                    // Cleared so no stale status survives a refresh. RequestBettingStatus fills it
                    // again.
                    BettingStatus = null;

                    // 지금 시간으로부터 업데이트 시간이 얼마나 남았나 체크
                    StopCoroutine("AutoUpdate");
                    
                    // The old coroutine was stopped first, so at most one refresh stays pending.
                    // It is started by name so that StopCoroutine("AutoUpdate") can cancel it.
                    if ( (Current != null) && (!CommonUtil.IsExpired(Current.update_time)))
                        StartCoroutine("AutoUpdate");
                }
            });
        }

        /// <summary>지난 대회 정보를 요청한다.</summary>
        /// <param name="gameIdx">게임 번호.</param>
        /// <param name="callback">완료 시 호출될 콜백 함수.</param>
        public void RequestHistory(int gameIdx, Action<TournamentData> callback)
        {
            // Cached tournaments are returned at once, including the current one, since
            // RequestInfo stores it in history too.
            TournamentData history = GetTournamentData(gameIdx);
            if( history != null )
            {
                if( callback != null )
                {
                    callback(history);
                }
                
                return;
            }

            // On failure a popup is shown, yet the callback still runs with whatever data the
            // service passed.
            TournamentService.RequestPreviousInfo(gameIdx, (result, data) =>
            {
                if (result.isSuccess)
                    SetHistory(data);
                else UIPopupShortcut.CreateServerRequestFailed(result);

                if (callback != null)
                    callback(data);
            });
        }

        /// <summary>토너먼트 정보를 저장한다.</summary>
        /// <param name="data"></param>
        private void SetHistory(TournamentData data)
        {
            // Null data is ignored. Entries are keyed by GameIdx, so a later fetch of the same
            // tournament replaces the earlier one.
            if (data == null)
                return;
            
            if (data.MatchDataList != null)
            {
                foreach (var match in data.MatchDataList)
                {
                    match.gameidx = data.GameIdx;
                }
            }

            history[data.GameIdx] = data;
        }

        /// <summary>
        /// Tournaments by GameIdx, filled by SetHistory and read by GetTournamentData.
        /// </summary>
        private Dictionary<int, TournamentData> history = new Dictionary<int, TournamentData>();
        
        
        /// <summary>
        /// Replays keyed by (gameidx, MatchSeq). Only successful fetches in RequestMatchDetail are
        /// stored.
        /// </summary>
        private Dictionary<Tuple<int, int>, NewReplayData> cacheReplays = new Dictionary<Tuple<int, int>, NewReplayData>();


        /// <summary>이전 대회가 존재하는 경우.</summary>
        public bool HasPrev(int gameIdx)
        {
            // Tournament 1 is treated as the first, so any index above 1 has a predecessor.
            return gameIdx > 1;
        }

        /// <summary>다음 대회가 존재하는 경우.</summary>
        public bool HasNext(int gameIdx)
        {
            // Compared with Current.CurrentGameIdx, not Current.GameIdx. It is false when nothing
            // is loaded.
            return Current != null && gameIdx < Current.CurrentGameIdx;
        }

        /// <summary>캐싱된 리플레이 정보를 조회한다.</summary>
        /// <param name="match">경기.</param>
        /// <returns>조회된 리플레이.</returns>
        public NewReplayData GetReplay(TournamentMatchInfo match)
        {
            NewReplayData replayData = null;
            // Tuple compares by value, so a newly built key finds the stored entry. The result is
            // null when the replay is not cached.
            Tuple<int, int> key = new Tuple<int, int>(match.gameidx, match.MatchSeq);
            if (cacheReplays != null)
                cacheReplays.TryGetValue(key, out replayData);
            return replayData;
        }

        /// <summary>경기 정보를 요청한다.</summary>
        /// <param name="match">경기 번호.</param>
        /// <param name="force">강제로 요청.</param>
        /// <param name="callback">완료 시 호출될 콜백 함수.</param>
        public void RequestMatchDetail(TournamentMatchInfo match, bool force, Action<NewReplayData> callback)
        {
            // A null match completes at once with a null result.
            if (match == null)
            {
                if (callback != null)
                    callback(null);
                return;
            }

            NewReplayData detail = null;
            // The cache is consulted only when force is false.
            if (!force)
            {
                detail = GetReplay(match);

                bool isFinalpage = match.IsFinished || CommonUtil.IsExpired(match.match_time);
                bool hasReplay = detail != null;

                if (isFinalpage && !hasReplay)
                {
                    detail = null;
                }
            }

            // A cached replay is handed back without a server call. Otherwise, or when forced, it
            // is fetched from the server.
            if (detail != null)
            {
                if (callback != null)
                    callback(detail);
                return;
            }

            TournamentService.RequestMatchDetail(match.gameidx, match.MatchSeq, (result, data) =>
            {
                var key = new Tuple<int, int>(match.gameidx, match.MatchSeq);;
                if (result.isSuccess)
                {
                    // Only successful results are cached, so a failed match is requested again on
                    // the next call. The callback runs either way.
                    cacheReplays[key] = data;
                }
                else
                {
                    UIPopupShortcut.CreateServerRequestFailed(result);
                }

                if (callback != null)
                    callback(data);
            });
        }

        /// <summary>배팅 상태 요청.</summary>
        public void RequestBettingStatus()
        {
            // OnBettingStatusChange fires only here, on success. RequestBetting updates
            // BettingStatus without raising it.
            TournamentService.RequestBettingStatus((result, status) =>
            {
                if (result.isSuccess)
                {
                    BettingStatus = status;
                    if (OnBettingStatusChange != null)
                        OnBettingStatusChange();
                }
                else
                {
                    UIPopupShortcut.CreateServerRequestFailed(result);
                }
            });
        }

        /// <summary>리워드 받기.</summary>
        /// <param name="callback">완료 시 호출될 콜백 함수.</param>
        public void RequestReward(Action callback)
        {
            // On success the bet goes through the MyBetting setter, which recomputes HasClaim. A
            // failure shows no popup, and the callback runs in both cases.
            TournamentService.RequestBettingReward((result, bettingInfo) =>
            {
                if (result.isSuccess)
                {
                    MyBetting = bettingInfo;
                }

                if (callback != null)
                    callback();
            });
        }

        /// <summary>배팅 하기.</summary>
        /// <param name="bettingType">배팅형식.</param>
        /// <param name="cash">캐시를 배팅하는 지 여부.</param>
        /// <param name="callback">완료 시 호출될 콜백 함수.</param>
        public void RequestBetting(BettingFlag bettingType, bool cash, Action<bool> callback)
        {
            // On success MyBetting is replaced. BettingStatus is updated only when the service
            // returned one.
            TournamentService.RequestBetting(bettingType, cash, (result, bettingInfo, bettingStatus) =>
            {
                if (result.isSuccess)
                {
                    MyBetting = bettingInfo;

                    if (bettingStatus != null)
                    {
                        BettingStatus = bettingStatus;
                    }
                }
                else
                {
                    UIPopupShortcut.CreateServerRequestFailed(result);
                }
                
                if (callback != null)
                {
                    // A null result counts as failure.
                    bool isSuccess = result == null ? false : result.isSuccess;
                    callback(isSuccess);
                }
            });
        }

        #endregion

        #region Utilities

        public Evdebex.Tournament.TournamentData GetTournamentData(int gameIdx)
        {
            TournamentData history = null;
            // Returns null for a tournament not yet cached.
            this.history.TryGetValue(gameIdx, out history);
            return history;
        }

        /// <summary>재생할 수 있는 리플레이 경기 인지 체크한다.
        /// <param name="match">경기.</param>
        /// <returns>재생할 수 있는 경우 true.</returns>
        public bool IsValidReplay(TournamentMatchInfo match)
        {
            if (match == null)
                return false;

            var tournament = GetTournamentData(match.gameidx);
            // Needs the match's tournament in the history cache. A match from an uncached
            // tournament returns false even if it is valid.
            return tournament != null && tournament.IsValidReplay && match.IsValid;
        }

        /// <summary>이 경기가 리워드를 받을 수 있는 경우 true.</summary>
        public bool IsClaim(TournamentMatchInfo match)
        {
            // Only the match the current bet targets can return true.
            return IsBettingSuccess(match, MyBetting);
        }

        /// <summary>이번 대회인 경우 true를 리턴.
        /// <param name="tournament">토너먼트 정보.</param>
        /// </summary>
        public bool IsThisWeek(TournamentData tournament)
        {
            if (tournament == null || Current == null)
                return false;
            // Compared with CurrentGameIdx, the index the server reports as live. It can differ
            // from Current.GameIdx, as OnStartResult shows.
            return tournament.GameIdx == Current.CurrentGameIdx;
        }

        /// <summary>이번 대회의 현재 경기인지 체크.</summary>
        /// <param name="match">경기 정보.</param>
        /// <returns>현재 진행중인 경기일 경우 true.</returns>
        public bool IsCurrentMatch(TournamentMatchInfo match)
        {
            if (match == null || Current == null)
                return false;
            // The match must belong to the live tournament and sit at Current.match_idx.
            return match.gameidx == Current.CurrentGameIdx && match.MatchSeq == Current.match_idx;
        }

        /// <summary>최종 경기 여부를 체크.</summary>
        /// <param name="match">검사할 경기.</param>
        /// <returns>최종 경기일 경우 true를 리턴.</returns>
        public static bool IsFinalMatch(TournamentMatchInfo match)
        {
            return match != null && match.MatchSeq == TournamentMatchTable.Instance.FinalMatchSeq;
        }


        /// <summary>베팅이 가능한지 체크</summary>
        /// <param name="match">경기.</param>
        /// <returns>베팅이 가능한 시간이면 true, 이미 베팅 적용이 된 상태이면 false를 리턴한다.</returns>
        public static bool IsBettingTime(TournamentMatchInfo match)
        {
            // The betting window is open from bet_start_date until match_time passes.
            if (match == null)
                return false;
            bool isStarted = CommonUtil.IsExpired(match.bet_start_date);
            bool isOver = CommonUtil.IsExpired(match.match_time);

            return isStarted && !isOver;
        }

        public static bool IsLiveTime(TournamentMatchInfo match)
        {
            // The live window runs from match_time until pay_time passes, right after the betting
            // window.
            if (match == null)
                return false;
            bool isStarted = CommonUtil.IsExpired(match.match_time);
            bool isOver = CommonUtil.IsExpired(match.pay_time);

            return isStarted && !isOver;
        }

        /// <summary>이 베팅에 대해 추가 배팅 할 수 있는 지 여부</summary>
        public static bool CanBetting(PlayerType player, PlayerBettingData betting)
        {
            // A missing bet or an empty flag set leaves betting open.
            if (betting == null)
                return true;
            var bettingFlag = betting.bettingDone;
            if (bettingFlag == BettingFlag.None)
                return true;

            // 선택한 플레이어가 맞는지 체크
            var bettingPlayer = bettingFlag.HasFlag(BettingFlag.FIRST) ? PlayerType.PLAYER_1 : PlayerType.PLAYER_2;
            // FIRST maps to PLAYER_1 and anything else to PLAYER_2, so a bet on the other player
            // blocks more bets. After that, only the cash plus round combination blocks. Example:
            // FIRST|CASH still allows betting on PLAYER_1, while FIRST|CASH|ROUND_2 does not.
            if (bettingPlayer != player)
                return false;

            // 캐시 배팅
            bool bCash = bettingFlag.HasFlag(BettingFlag.CASH);
            // 라운드 배팅
            bool bRound = bettingFlag.HasFlag(BettingFlag.ROUND_1)
                          || bettingFlag.HasFlag(BettingFlag.ROUND_2)
                          || bettingFlag.HasFlag(BettingFlag.ROUND_3);

            // 캐시 혹은 라운드를 베팅했으면 false
            return !bCash || !bRound;
        }

        /// <summary>이 경기에서 해당 플레이어에게 베팅을 완료했는 지 여부.</summary>
        public static bool IsBettingDone(PlayerType player, TournamentMatchInfo match, PlayerBettingData betting)
        {
            // The bet must first target this match, then its FIRST flag decides which player it
            // covers.
            if (!IsBettingDone(match, betting))
                return false;

            var flag = betting.bettingDone;
            var bettingPlayer = flag.HasFlag(BettingFlag.FIRST) ? PlayerType.PLAYER_1 : PlayerType.PLAYER_2;
            return bettingPlayer == player;
        }

        /// <summary>이 경기에 베팅을 완료했는 지 여부</summary>
        public static bool IsBettingDone(TournamentMatchInfo match, PlayerBettingData betting)
        {
            // Both sides must report themselves valid before their indices are compared.
            if (match == null || betting == null || !match.IsValid || !betting.IsValid)
                return false;

            // The bet must name the same tournament and match sequence as the match.
            if (match.gameidx != betting.game_idx || match.MatchSeq != betting.match_idx)
                return false;

            return betting.IsBetted;
        }

        public static bool HasBettingRound(BettingFlag betting)
        {
            return betting.HasFlag(BettingFlag.ROUND_1)
                   || betting.HasFlag(BettingFlag.ROUND_2)
                   || betting.HasFlag(BettingFlag.ROUND_3);
        }

        public static BettingFlag GetPlayer(BettingFlag flag)
        {
            // FIRST is checked first, so a value holding both player flags yields FIRST. It
            // returns None when neither is set.
            if (flag.HasFlag(BettingFlag.FIRST))
                return BettingFlag.FIRST;
            if (flag.HasFlag(BettingFlag.SECOND))
                return BettingFlag.SECOND;

            return BettingFlag.None;
        }

        public static int GetRoundNumber(BettingFlag betting)
        {
            // The lowest round flag wins, and 0 means no round was bet.
            if (betting.HasFlag(BettingFlag.ROUND_1))
                return 1;
            if (betting.HasFlag(BettingFlag.ROUND_2))
                return 2;
            if (betting.HasFlag(BettingFlag.ROUND_3))
                return 3;

            return 0;
        }

        /// <summary>베팅이 성공했는 지 여부를 체크한다.</summary>
        /// <param name="match">경기.</param>
        /// <param name="betting">베팅 정보.</param>
        /// <returns>베팅을 성공한 경우 true를 리턴.</returns>
        public static bool IsBettingSuccess(TournamentMatchInfo match, PlayerBettingData betting)
        {
            if (!IsBettingDone(match, betting))
                return false;
            // Unfinished matches never count as won.
            if (!match.IsFinished)
                return false;

            var activeFlag = betting.bettingDone;
            var winnerFlag = GetPlayer(match.MatchResult);

            // The winner comes from MatchResult, and the bet must include that winner's flag.
            if (winnerFlag == BettingFlag.None || !activeFlag.HasFlag(winnerFlag))
                return false;

            // After RemoveFlag takes the winner flag off both values, the result must hold every
            // remaining bet flag. Enum.HasFlag with zero is true, so a player-only bet wins.
            // Example: bet FIRST|ROUND_2 against result FIRST|ROUND_2 wins, while result
            // FIRST|ROUND_3 loses.
            activeFlag = activeFlag.RemoveFlag(winnerFlag);
            var resultFlag = match.MatchResult.RemoveFlag(winnerFlag);

            return resultFlag.HasFlag(activeFlag);
        }

        /// <summary>지급 가능한 금액을 가져온다.
        /// <param name="target">타겟 플레이어.</param>
        /// <param name="type">베팅 타입.</param>
        /// </summary>
        public int GetRewardableAmount(PlayerType target, BettingFlag type)
        {
            // Returns zero until RequestBettingStatus or RequestBetting has stored a status.
            if (BettingStatus == null)
                return 0;

            int amount = 0;
            // A cash bet adds the player-level reward on top of the reward for the bet type.
            if (type.HasFlag(BettingFlag.CASH))
            {
                amount += BettingStatus.GetReward(target);
            }

            amount += BettingStatus.GetReward(target, type);
            return amount;
        }

        /// <summary>경기 시작이면 그 다음으로 보이게 한다.. etc.</summary>
        public void OnStartResult()
        {
            // Does nothing without a tournament.
            if (Current != null)
            {
                // An outdated Current marks every match up to match_idx as revealed and fetches
                // fresh data. Otherwise progress stops just before the current match. Example:
                // match_idx 5 sets LastMatchSeq to 4.
                bool isOutdated = Current.GameIdx < Current.CurrentGameIdx;
                if (isOutdated)
                {
                    LastMatchSeq = Current.match_idx;

                    RequestInfo();
                }
                else
                {
                    LastMatchSeq = Current.match_idx - 1;
                }
            }
        }

        /// <summary>시작된 경기 중 하나라도 결과가 열렸는 지 체크.
        /// <remarks>Current와 동일한 토너먼트인지 체크.</remarks>
        /// </summary>
        public bool HasResult(TournamentData tournament)
        {
            if (tournament == null)
                return false;
            return HasResult(tournament.GameIdx);
        }

        /// <summary>시작된 경기 중 하나라도 결과가 열렸는 지 체크.
        /// <remarks>Current와 동일한 토너먼트인지 체크.</remarks>
        /// </summary>
        public bool HasResult(int gameIdx)
        {
            // Only the loaded tournament is checked, looking at the next unrevealed match.
            // Example: LastMatchSeq 2 checks whether match 3 has finished.
            if (Current == null || gameIdx != Current.GameIdx)
                return false;
            var match = Current.Get(LastMatchSeq + 1);
            return match != null && match.IsFinished;
        }

        public bool IsResultFinished(TournamentMatchInfo match)
        {
            if (match == null || !match.IsFinished || Current == null)
                return false;
            // Finished matches of older tournaments count as revealed. In the loaded one, a match
            // counts only when MatchSeq does not exceed LastMatchSeq.
            if (match.gameidx < Current.GameIdx)
                return true;
            return match.gameidx == Current.GameIdx && !(match.MatchSeq > LastMatchSeq);
        }

        public bool IsResultWhatEver(TournamentMatchInfo match)
        {
            if (match == null || Current == null)
                return false;
            // True for exactly one match, the next to reveal in the loaded tournament, whether or
            // not it has finished.
            return match.gameidx == Current.GameIdx && match.MatchSeq == LastMatchSeq + 1;
        }
        
        #endregion
    }

}
