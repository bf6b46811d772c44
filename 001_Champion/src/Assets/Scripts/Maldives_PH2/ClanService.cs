/*
 * Wraps every clan feature (membership, clan settings, league rankings, clan wars, skills,
 * donations, chat and rewards) as a request/reply exchange through
 * TelteRexController.Instance.SendPacket. Each network method fills a JsonData request under
 * upper-case keys and sends it to a "Clan/..." endpoint. Its reply lambda mostly deserializes
 * fields of the ack only when the MaldivesResult reports success, then passes that result and the
 * parsed values to the caller's delegate when one was given. Failed calls hand over nulls or
 * default numbers. Some handlers also update client state before that callback: profile, wealth,
 * rewards, local inventory and mail.
 */
using Evdebex;
using TelteRex;
using TelteRex.Core;
using TelteRex.LitJson;
using System.Collections.Generic;
using UnityEngine;
using Evdebex.Clan;
using Evdebex.Rewards;
using Evdebex.UserData;
using Evdebex.GameItem;
using Evdebex.MatchRound;

namespace Assets.Scripts.Maldives_PH2
{
    /// <summary>
    /// Holds no fields and tracks no pending requests, so overlapping calls never share state. Each
    /// call's values live only in its own closure until its reply lambda runs. Any ordering between
    /// calls, such as starting a war game before reporting its result, is up to the caller.
    /// </summary>
    public static class ClanService
    {
        #region 클랜 팝업 프로토콜
        /// <summary>
        /// The result comes first in every callback here, so a caller can check isSuccess before
        /// touching the payload. On a failed request the inventory argument is null.
        /// </summary>
        public delegate void OnGetClanInventory(MaldivesResult result, ClanInventory inventory);
        /// <summary>
        /// 클랜 인벤토리 요청
        /// </summary>
        public static void GetClanInventory(long clan_idx, OnGetClanInventory result)
        {
            JsonData request = new JsonData();
            request["CLAN_IDX"] = clan_idx;

            // The lambda runs when the reply arrives. None of the handlers in this class read the
            // req argument; all parsed data comes from ack.
            TelteRexController.Instance.SendPacket("Clan/GetClanInventory", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                ClanInventory inventory = null;

                if (download_result.isSuccess == true)
                {
                    // Converting the ack subtree back to text with ToJson and then mapping it with
                    // ToObject<T> turns the untyped JsonData into the model class. INVENTORY is
                    // read without a presence check, so a successful reply is expected to carry
                    // it.
                    inventory = JsonMapper.ToObject<ClanInventory>(ack["INVENTORY"].ToJson());
                }

                // Passing a null callback is allowed: the request is still sent and the reply is
                // parsed, but nobody is told the outcome.
                if (result != null)
                {
                    result(download_result, inventory);
                }
            });
        }

        public delegate void OnSendSpiritGold(MaldivesResult result, RewardItem reward, List<PlayLog> playLogList);
        /// <summary>
        /// Sends spirit gold from the clan to one member, identified by TARGET_MEMBER_IDX together
        /// with the clan index. The reward comes back as a single RewardItem.
        /// </summary>
        public static void SendSpiritGold(long clan_idx, long target_member_idx, OnSendSpiritGold result)
        {
            JsonData request = new JsonData();
            request["CLAN_IDX"] = clan_idx;
            request["TARGET_MEMBER_IDX"] = target_member_idx;

            TelteRexController.Instance.SendPacket("Clan/SendSpiritGold", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                RewardItem reward = null;
                List<PlayLog> playLogList = null;

                if (download_result.isSuccess == true)
                {
                    reward = JsonMapper.ToObject<RewardItem>(ack["REWARD_INFO"].ToJson());
                }

                // This check sits outside the success branch. A failed reply that still carries
                // PLAY_LOG_LIST therefore delivers its logs alongside a null reward, while a
                // successful reply without the key gives a reward and a null log list.
                if (ack.ContainsKey("PLAY_LOG_LIST") == true)
                {
                    playLogList = JsonMapper.ToObject<List<PlayLog>>(ack["PLAY_LOG_LIST"].ToJson());
                }

                if (result != null)
                {
                    result(download_result, reward, playLogList);
                }
            });
        }

        public delegate void OnAllSendSpiritGold(MaldivesResult result, RewardItem reward, List<ClanSendSpiritGold> clanSendSpritGoldList, List<PlayLog> playLogList);
        /// <summary>
        /// Needs only the clan index, unlike SendSpiritGold, which also names one target member.
        /// The reply can describe many sends through SEND_SPIRIT_GOLD_INFO.
        /// </summary>
        public static void RequestAllSendSpiritGold(long clan_idx, OnAllSendSpiritGold result)
        {
            JsonData request = new JsonData();
            request["CLAN_IDX"] = clan_idx;

            TelteRexController.Instance.SendPacket("Clan/RequestAllSendSpiritGold", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                RewardItem reward = null;
                List<ClanSendSpiritGold> clanSendSpritGoldList = null;
                List<PlayLog> playLogList = null;

                // All three reply keys are optional here. For example, a success carrying only
                // REWARD_INFO yields a reward plus two null lists, and the callback must handle
                // each argument being null independently.
                if (download_result.isSuccess == true)
                {
                    if (ack.ContainsKey("REWARD_INFO") == true)
                    {
                        reward = JsonMapper.ToObject<RewardItem>(ack["REWARD_INFO"].ToJson());
                    }

                    if (ack.ContainsKey("SEND_SPIRIT_GOLD_INFO") == true)
                    {
                        clanSendSpritGoldList = JsonMapper.ToObject<List<ClanSendSpiritGold>>(ack["SEND_SPIRIT_GOLD_INFO"].ToJson());
                    }

                    if (ack.ContainsKey("PLAY_LOG_LIST") == true)
                    {
                        playLogList = JsonMapper.ToObject<List<PlayLog>>(ack["PLAY_LOG_LIST"].ToJson());
                    }
                }

                if (result != null)
                {
                    result(download_result, reward, clanSendSpritGoldList, playLogList);
                }
            });
        }

        public delegate void OnClanRecommendList(MaldivesResult result, List<ClanInfo> clanList);
        public static void GetClanRecommendList(OnClanRecommendList result)
        {
            // The request is an empty object: the caller supplies no clan or player index, and the
            // endpoint name alone selects the operation.
            JsonData request = new JsonData();

            TelteRexController.Instance.SendPacket("Clan/GetClanRecommendList", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                List<ClanInfo> infoList = null;

                if (download_result.isSuccess == true)
                {
                    infoList = JsonMapper.ToObject<List<ClanInfo>>(ack["CLAN_LIST"].ToJson());
                }

                if (result != null)
                {
                    result(download_result, infoList);
                }
            });
        }

        public delegate void OnGetClanJoinReqList(MaldivesResult result, List<ClanJoinHistoryInfo> joinList);
        /// <summary>
        /// Shares its reply key JOIN_LIST and its element type ClanJoinHistoryInfo with
        /// GetClanJoinRecvList. Only the endpoint differs, so one list view can render either
        /// direction.
        /// </summary>
        public static void GetClanJoinReqList(OnGetClanJoinReqList result)
        {
            JsonData request = new JsonData();

            TelteRexController.Instance.SendPacket("Clan/GetClanJoinReqList", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                List<ClanJoinHistoryInfo> listInfo = null;

                if (download_result.isSuccess == true)
                {
                    listInfo = JsonMapper.ToObject<List<ClanJoinHistoryInfo>>(ack["JOIN_LIST"].ToJson());
                }

                if (result != null)
                {
                    result(download_result, listInfo);
                }
            });
        }

        public delegate void OnGetClanJoinRecvList(MaldivesResult result, List<ClanJoinHistoryInfo> joinList);
        /// <summary>
        /// Same request shape and reply parsing as GetClanJoinReqList, sent to the Recv endpoint.
        /// JOIN_LIST must be present on success.
        /// </summary>
        public static void GetClanJoinRecvList(OnGetClanJoinRecvList result)
        {
            JsonData request = new JsonData();

            TelteRexController.Instance.SendPacket("Clan/GetClanJoinRecvList", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                List<ClanJoinHistoryInfo> listInfo = null;

                if (download_result.isSuccess == true)
                {
                    listInfo = JsonMapper.ToObject<List<ClanJoinHistoryInfo>>(ack["JOIN_LIST"].ToJson());
                }

                if (result != null)
                {
                    result(download_result, listInfo);
                }
            });
        }

        public delegate void OnDeleteClanJoinRecvHistory(MaldivesResult result);
        public static void DeleteClanJoinRecvHistory(List<long> memberIdxList, OnDeleteClanJoinRecvHistory result)
        {
            JsonData request = new JsonData();

            JsonData idxList = new JsonData();
            // DeclareArray fixes the node as a JSON array before any element is added, so an empty
            // memberIdxList still goes out as an empty array rather than an untyped value.
            idxList.DeclareArray();
            // memberIdxList must not be null: foreach over null throws before any packet is sent.
            // Duplicate indices are copied into the array as given.
            foreach (var idx in memberIdxList)
            {
                idxList.Add(idx);
            }

            request["MEMBER_IDX_LIST"] = idxList;

            // The reply body is ignored. The callback learns only whether the deletion succeeded.
            TelteRexController.Instance.SendPacket("Clan/DeleteClanJoinRecvHistory", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                if (result != null)
                {
                    result(download_result);
                }
            });
        }

        /// <summary>
        /// On success the callback gets the creator's play logs, the new clan and its first member
        /// list. Any of the three is null when its key is missing, and all are null when the
        /// request fails.
        /// </summary>
        public delegate void OnCreateClan(MaldivesResult result, List<PlayLog> playLogList, ClanInfo info, List<ClanMemberInfo> listMember);
        /// <summary>
        /// 클랜 생성
        /// </summary>
        public static void CreateClan(bool isCash, string clanName, string symbolMarkId, string introduction, bool is_auto_join, OnCreateClan result)
        {
            JsonData request = new JsonData();
            request["CLAN_NAME"] = clanName;
            request["SYMBOL_MARK_ID"] = symbolMarkId;
            request["NOTICE"] = introduction;
            request["IS_AUTO_JOIN"] = is_auto_join;
            // isCash is forwarded unchanged as PRICE_IS_CASH. The five-argument CreateClan
            // overload below always passes false here.
            request["PRICE_IS_CASH"] = isCash;

            TelteRexController.Instance.SendPacket("Clan/CreateClan", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                List<PlayLog> playLogList = null;
                ClanInfo info = null;
                List<ClanMemberInfo> memberList = null;

                // 등록 결과가 성공일떄만 처리하도록 한다.
                if (download_result.isSuccess == true)
                {
                    // The profile is refreshed from USER_DATA before anything else and before the
                    // caller's callback. The callback therefore sees the updated user data, and
                    // this refresh happens even when no callback was supplied. USER_DATA is read
                    // without a presence check.
                    MonoSingleton<PCDataManager>.instance.RefreshProfile(ack["USER_DATA"], true);
                    if (ack.ContainsKey("PLAY_LOG_LIST") == true)
                    {
                        playLogList = JsonMapper.ToObject<List<PlayLog>>(ack["PLAY_LOG_LIST"].ToJson());
                    }

                    if (ack.ContainsKey("CLAN_INFO") == true)
                    {
                        info = JsonMapper.ToObject<ClanInfo>(ack["CLAN_INFO"].ToJson());
                    }

                    if (ack.ContainsKey("CLAN_MEMBER_LIST") == true)
                    {
                        memberList = JsonMapper.ToObject<List<ClanMemberInfo>>(ack["CLAN_MEMBER_LIST"].ToJson());
                    }
                }

                if (result != null)
                {
                    result(download_result, playLogList, info, memberList);
                }
            });
        }

        public delegate void OnCreateClanResult(MaldivesResult result, ClanCreateResult data, List<PlayLog> playLogList);
        /// <summary>
        /// Creation paid in gold, answered with the new clan's index.
        /// </summary>
        public static void CreateClan(string clanName, string symbolMarkId, string introduction, bool is_auto_join, OnCreateClanResult result)
        {
            // Delegates to the full CreateClan with isCash set to false. It keeps only the clan
            // index from the returned ClanInfo and drops the member list.
            CreateClan(false, clanName, symbolMarkId, introduction, is_auto_join, (r, logs, info, members) =>
            {
                // If the clan info is null (failed request or no CLAN_INFO key), the
                // ClanCreateResult passed on is null too, so callers must null-check data even
                // when the result is a success.
                if (result != null)
                    result(r, info == null ? null : new ClanCreateResult { ClanIdx = info.ClanIdx }, logs);
            });
        }

        /// <summary>
        /// resultCode carries the server's RESULT_CODE as an int. This code does not interpret it;
        /// callers compare it against their own known values.
        /// </summary>
        public delegate void OnJoinClanMember(MaldivesResult result, int resultCode, List<PlayLog> playLogList, ClanInfo info, List<ClanMemberInfo> listMember, ClanRewardInfo rewardInfo, ClanRankInfo clanSeasonRankInfo);
        /// <summary>
        /// 클랜 멤버 등록
        /// </summary>
        public static void JoinClanMember(long clanIdx, OnJoinClanMember result)
        {
            JsonData request = new JsonData();
            request["CLAN_IDX"] = clanIdx;

            TelteRexController.Instance.SendPacket("Clan/JoinClanMember", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                // Stays 0 when the request fails. On success RESULT_CODE is read without a
                // presence check, and the five payload keys that follow are each optional.
                int returnCode = 0;
                List<PlayLog> playLogList = null;
                ClanInfo info = null;
                List<ClanMemberInfo> memberList = null;
                ClanRewardInfo rewardInfo = null;
                ClanRankInfo clanSeasonRankInfo = null;

                if (download_result.isSuccess == true)
                {
                    returnCode = (int)ack["RESULT_CODE"];
                    if (ack.ContainsKey("PLAY_LOG_LIST") == true)
                    {
                        playLogList = JsonMapper.ToObject<List<PlayLog>>(ack["PLAY_LOG_LIST"].ToJson());
                    }

                    if (ack.ContainsKey("CLAN_INFO") == true)
                    {
                        info = JsonMapper.ToObject<ClanInfo>(ack["CLAN_INFO"].ToJson());
                    }

                    if (ack.ContainsKey("CLAN_MEMBER_LIST") == true)
                    {
                        memberList = JsonMapper.ToObject<List<ClanMemberInfo>>(ack["CLAN_MEMBER_LIST"].ToJson());
                    }

                    if (ack.ContainsKey("CLAN_REWARD") == true)
                    {
                        rewardInfo = JsonMapper.ToObject<ClanRewardInfo>(ack["CLAN_REWARD"].ToJson());
                    }

                    if (ack.ContainsKey("CLAN_SEASON_RANK") == true)
                    {
                        clanSeasonRankInfo = JsonMapper.ToObject<ClanRankInfo>(ack["CLAN_SEASON_RANK"].ToJson());
                    }
                }

                if (result != null)
                {
                    // Seven arguments, in the order the delegate declares. Reordering the delegate
                    // parameters would silently mismatch same-typed arguments only where types
                    // coincide, so keep both in step.
                    result(download_result, returnCode, playLogList, info, memberList, rewardInfo, clanSeasonRankInfo);
                }
            });
        }

        /// <summary>
        /// The clan_idx argument of this callback is the caller's own clanIdx echoed from the
        /// closure, not a value from the reply. It is available even when the request fails, so one
        /// handler can serve several pending cancels.
        /// </summary>
        public delegate void OnJoinCancelClanMember(MaldivesResult result, int resultCode, long clan_idx);
        /// <summary>
        /// 클랜 가입 신청 취소
        /// </summary>
        public static void JoinCancelClanMember(long clanIdx, long master_member_idx, OnJoinCancelClanMember result)
        {
            JsonData request = new JsonData();
            request["CLAN_IDX"] = clanIdx;
            request["MASTER_MEMBER_IDX"] = master_member_idx;

            TelteRexController.Instance.SendPacket("Clan/JoinCancelClanMember", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                int returnCode = 0;
                if (download_result.isSuccess == true)
                {
                    // RESULT_CODE is read only on success. A failed request reports 0 together
                    // with the echoed clan index.
                    returnCode = (int)ack["RESULT_CODE"];
                }

                if (result != null)
                {
                    result(download_result, returnCode, clanIdx);
                }
            });
        }

        /// <summary>
        /// On success CLAN_INFO and CLAN_MEMBER_LIST are mandatory in the reply, and only
        /// PLAY_LOG_LIST may be absent.
        /// </summary>
        public delegate void OnAcceptClanMember(MaldivesResult result, List<PlayLog> playLogList, ClanInfo info, List<ClanMemberInfo> memberList);
        /// <summary>
        /// 클랜 멤버 수락
        /// </summary>
        public static void AcceptClanMember(long clanIdx, long targetMemberIdx, OnAcceptClanMember result)
        {
            JsonData request = new JsonData();
            request["CLAN_IDX"] = clanIdx;
            request["TARGET_MEMBER_IDX"] = targetMemberIdx;

            TelteRexController.Instance.SendPacket("Clan/AcceptClanMember", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                List<PlayLog> playLogList = null;
                ClanInfo info = null;
                List<ClanMemberInfo> memberList = null;

                if (download_result.isSuccess == true)
                {
                    // Both keys are read without a presence check, unlike in JoinClanMember, where
                    // every payload key is optional.
                    info = JsonMapper.ToObject<ClanInfo>(ack["CLAN_INFO"].ToJson());
                    memberList = JsonMapper.ToObject<List<ClanMemberInfo>>(ack["CLAN_MEMBER_LIST"].ToJson());

                    if (ack.ContainsKey("PLAY_LOG_LIST") == true)
                    {
                        playLogList = JsonMapper.ToObject<List<PlayLog>>(ack["PLAY_LOG_LIST"].ToJson());
                    }
                }

                if (result != null)
                {
                    result(download_result, playLogList, info, memberList);
                }
            });
        }

        public delegate void OnAcceptClanMemberLogs(MaldivesResult result, List<PlayLog> playLogList);
        /// <summary>
        /// Overload for callers that need only the play logs. It forwards to the full
        /// AcceptClanMember and discards the clan info and member list.
        /// </summary>
        public static void AcceptClanMember(long clanIdx, long targetMemberIdx, OnAcceptClanMemberLogs result)
        {
            // The explicit cast to OnAcceptClanMember names the four-argument overload, which
            // builds and sends the packet. The outer null check keeps a null result from being
            // invoked.
            AcceptClanMember(clanIdx, targetMemberIdx, (OnAcceptClanMember)((r, logs, info, members) => { if (result != null) result(r, logs); }));
        }

        public delegate void OnExpelClanMember(MaldivesResult result, ClanInfo info, List<ClanMemberInfo> memberList);
        /// <summary>
        /// 클랜 멤버 추방
        /// </summary>
        public static void ExpelClanMember(long clanIdx, long targetMemberIdx, OnExpelClanMember result)
        {
            JsonData request = new JsonData();
            request["CLAN_IDX"] = clanIdx;
            request["TARGET_MEMBER_IDX"] = targetMemberIdx;

            TelteRexController.Instance.SendPacket("Clan/ExpelClanMember", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                ClanInfo info = null;
                List<ClanMemberInfo> memberList = null;

                // Both CLAN_INFO and CLAN_MEMBER_LIST are required on success, so the callback
                // receives the clan as it stands after the expulsion.
                if (download_result.isSuccess == true)
                {
                    info = JsonMapper.ToObject<ClanInfo>(ack["CLAN_INFO"].ToJson());
                    memberList = JsonMapper.ToObject<List<ClanMemberInfo>>(ack["CLAN_MEMBER_LIST"].ToJson());
                }

                if (result != null)
                {
                    result(download_result, info, memberList);
                }
            });
        }

        public delegate void OnRejectClanMember(MaldivesResult result);
        /// <summary>
        /// 클랜 멤버 거절
        /// </summary>
        public static void RejectClanMember(long clanIdx, long targetMemberIdx, OnRejectClanMember result)
        {
            JsonData request = new JsonData();
            request["CLAN_IDX"] = clanIdx;
            request["TARGET_MEMBER_IDX"] = targetMemberIdx;

            // The reply body is not parsed. Success or failure is the only outcome delivered.
            TelteRexController.Instance.SendPacket("Clan/RejectClanMember", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                if (result != null)
                {
                    result(download_result);
                }
            });
        }

        /// <summary>
        /// The callback carries only the MaldivesResult, so callers that need the clan's new state
        /// must request it separately, for example through GetMyClanInfo.
        /// </summary>
        public delegate void OnLeaveClanMember(MaldivesResult result);
        /// <summary>
        /// 클랜 탈퇴
        /// </summary>
        public static void LeaveClanMember(long clanIdx, OnLeaveClanMember result)
        {
            JsonData request = new JsonData();
            request["CLAN_IDX"] = clanIdx;

            TelteRexController.Instance.SendPacket("Clan/LeaveClanMember", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                ClanLeaveResult leaveResult = null;

                if (download_result.isSuccess == true && ack.ContainsKey("CLAN_LEAVE_RESULT") == true)
                {
                    leaveResult = JsonMapper.ToObject<ClanLeaveResult>(ack["CLAN_LEAVE_RESULT"].ToJson());
                }

                if (result != null)
                {
                    result(download_result);
                }
            });
        }

        public delegate void OnGetMyClanInfo(MaldivesResult result, ClanInfo clanInfo, List<ClanMemberInfo> clanMemberList, ClanRewardInfo rewardInfo, ClanRankInfo clanSeasonRankInfo);
        /// <summary>
        /// 내 클랜 정보 리플레시 요청
        /// </summary>
        public static void GetMyClanInfo(long clanIdx, OnGetMyClanInfo result)
        {
            JsonData request = new JsonData();
            request["CLAN_IDX"] = clanIdx;

            TelteRexController.Instance.SendPacket("Clan/GetMyClanInfo", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                ClanInfo clanInfo = null;
                List<ClanMemberInfo> clanMemberList = null;
                ClanRewardInfo rewardInfo = null;
                ClanRankInfo clanSeasonRankInfo = new ClanRankInfo(); // 처음에 클랜 정보가 없이 ClanRankInfo 를 확인할 때 오류가 나기 때문.

                if (download_result.isSuccess == true)
                {
                    // CLAN_INFO, CLAN_MEMBER_LIST and CLAN_REWARD are all read without presence
                    // checks. Only CLAN_SEASON_RANK is optional, and when it is absent the
                    // placeholder created above is kept. The rank argument is therefore non-null
                    // on both success and failure.
                    clanInfo = JsonMapper.ToObject<ClanInfo>(ack["CLAN_INFO"].ToJson());
                    clanMemberList = JsonMapper.ToObject<List<ClanMemberInfo>>(ack["CLAN_MEMBER_LIST"].ToJson());
                    rewardInfo = JsonMapper.ToObject<ClanRewardInfo>(ack["CLAN_REWARD"].ToJson());

                    if (ack.ContainsKey("CLAN_SEASON_RANK") == true)
                    {
                        clanSeasonRankInfo = JsonMapper.ToObject<ClanRankInfo>(ack["CLAN_SEASON_RANK"].ToJson());
                    }
                }

                if (result != null)
                {
                    result(download_result, clanInfo, clanMemberList, rewardInfo, clanSeasonRankInfo);
                }
            });
        }

        public delegate void OnGetClanProfileInfo(MaldivesResult result, ClanProfileInfo clanProfileInfo);
        /// <summary>
        /// 클랜 프로필 정보
        /// </summary>
        public static void GetClanProfileInfo(long clanIdx, OnGetClanProfileInfo result)
        {
            JsonData request = new JsonData();
            request["CLAN_IDX"] = clanIdx;

            TelteRexController.Instance.SendPacket("Clan/GetClanProfileInfo", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                ClanProfileInfo clanProfileInfo = null;

                if (download_result.isSuccess == true)
                {
                    // CLAN_PROFILE_INFO is required on success; a failed request yields null.
                    clanProfileInfo = JsonMapper.ToObject<ClanProfileInfo>(ack["CLAN_PROFILE_INFO"].ToJson());
                }

                if (result != null)
                {
                    result(download_result, clanProfileInfo);
                }
            });
        }

        public delegate void OnSearchClan(MaldivesResult result, ClanInfo clanInfo);
        /// <summary>
        /// 클랜 검색
        /// </summary>
        public static void SearchClan(string clanName, OnSearchClan result)
        {
            JsonData request = new JsonData();
            request["CLAN_NAME"] = clanName;

            TelteRexController.Instance.SendPacket("Clan/SearchClan", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                ClanInfo clanInfo = null;

                // A success whose reply lacks CLAN_INFO gives a successful result with a null
                // clanInfo. Callers must check both the result and the clan before using it.
                if (download_result.isSuccess == true && ack.ContainsKey("CLAN_INFO") == true)
                {
                    clanInfo = JsonMapper.ToObject<ClanInfo>(ack["CLAN_INFO"].ToJson());
                }

                if (result != null)
                {
                    result(download_result, clanInfo);
                }
            });
        }

        public delegate void OnCheckClanNameDuplicate(MaldivesResult result);
        /// <summary>
        /// 클랜 이름 중복 체크
        /// </summary>
        public static void CheckClanNameDuplicate(string clanName, OnCheckClanNameDuplicate result)
        {
            JsonData request = new JsonData();
            request["CLAN_NAME"] = clanName;

            // The outcome of the name check is carried entirely by the MaldivesResult; the reply
            // body is not read.
            TelteRexController.Instance.SendPacket("Clan/CheckClanNameDuplicate", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                if (result != null)
                {
                    result(download_result);
                }
            });
        }

        public delegate void OnChangeClanMemberPosition(MaldivesResult result, ClanMemberInfo clanInfo);
        /// <summary>
        /// 멤버 직급 변경 
        /// </summary>
        public static void ChangeClanMemberPosition(long clanIdx, long targetMemberIdx, short position, OnChangeClanMemberPosition result)
        {
            JsonData request = new JsonData();
            request["CLAN_IDX"] = clanIdx;
            request["TARGET_MEMBER_IDX"] = targetMemberIdx;
            // JsonData's conversions cover int, long, double, bool and string, so the short
            // position is widened to int before it is stored.
            request["POSITION"] = (int)position;

            TelteRexController.Instance.SendPacket("Clan/ChangeClanMemberPosition", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                ClanMemberInfo clanInfo = null;

                if (download_result.isSuccess == true)
                {
                    // The reply describes the changed member, not the whole clan, under
                    // CLAN_MEMBER_INFO, which is required on success.
                    clanInfo = JsonMapper.ToObject<ClanMemberInfo>(ack["CLAN_MEMBER_INFO"].ToJson());
                }

                if (result != null)
                {
                    result(download_result, clanInfo);
                }
            });
        }

        public delegate void OnChangeClanMaster(MaldivesResult result, ClanInfo clanInfo, List<ClanMemberInfo> clanMemberList);
        /// <summary>
        /// 클랜 마스터 위임
        /// </summary>
        public static void ChangeClanMaster(long clanIdx, long targetMemberIdx, OnChangeClanMaster result)
        {
            JsonData request = new JsonData();
            request["CLAN_IDX"] = clanIdx;
            request["TARGET_MEMBER_IDX"] = targetMemberIdx;

            // The endpoint is named DelegateClanMaster although the method is ChangeClanMaster.
            // Both reply keys are optional, so either argument can be null on success.
            TelteRexController.Instance.SendPacket("Clan/DelegateClanMaster", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                ClanInfo clanInfo = null;
                List<ClanMemberInfo> clanMemberList = null;

                if (download_result.isSuccess == true)
                {
                    if (ack.ContainsKey("CLAN_INFO") == true)
                    {
                        clanInfo = JsonMapper.ToObject<ClanInfo>(ack["CLAN_INFO"].ToJson());
                    }

                    if (ack.ContainsKey("CLAN_MEMBER_LIST") == true)
                    {
                        clanMemberList = JsonMapper.ToObject<List<ClanMemberInfo>>(ack["CLAN_MEMBER_LIST"].ToJson());
                    }
                }

                if (result != null)
                {
                    result(download_result, clanInfo, clanMemberList);
                }
            });
        }

        public delegate void OnChangeClanOption(MaldivesResult result, ClanInfo clanInfo);
        /// <summary>
        /// 클랜 옵션 변경 
        /// </summary>
        public static void ChangeClanOption(long clanIdx, bool isAutoJoin, bool isShowClanRecommend, bool isShowClanClanSearch, int joinCondition, OnChangeClanOption result)
        {
            // All four option flags and joinCondition are always sent together, so a caller
            // changing one option must supply the current values of the others.
            JsonData request = new JsonData();
            request["CLAN_IDX"] = clanIdx;
            request["IS_AUTO_JOIN"] = isAutoJoin;
            request["IS_SHOW_CLAN_RECOMMEND"] = isShowClanRecommend;
            request["IS_SHOW_CLAN_SEARCH"] = isShowClanClanSearch;
            request["JOIN_CONDITION"] = joinCondition;

            TelteRexController.Instance.SendPacket("Clan/ChangeClanOption", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                ClanInfo clanInfo = null;

                if (download_result.isSuccess == true)
                {
                    clanInfo = JsonMapper.ToObject<ClanInfo>(ack["CLAN_INFO"].ToJson());
                }

                if (result != null)
                {
                    result(download_result, clanInfo);
                }
            });
        }

        /// <summary>
        /// Reuses the OnChangeClanOption callback shape and is sent to the ChangeSymbolMark
        /// endpoint. On success the profile is refreshed from USER_DATA before CLAN_INFO is parsed;
        /// both keys are required.
        /// </summary>
        public static void ChangeClanMark(long clanIdx, string strMark, OnChangeClanOption result)
        {
            JsonData request = new JsonData();
            request["CLAN_IDX"] = clanIdx;
            request["SYMBOL_MARK_ID"] = strMark;

            TelteRexController.Instance.SendPacket("Clan/ChangeSymbolMark", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                ClanInfo clanInfo = null;

                if (download_result.isSuccess == true)
                {
                    MonoSingleton<PCDataManager>.instance.RefreshProfile(ack["USER_DATA"], true);
                    clanInfo = JsonMapper.ToObject<ClanInfo>(ack["CLAN_INFO"].ToJson());
                }

                if (result != null)
                {
                    result(download_result, clanInfo);
                }
            });
        }

        public delegate void OnUpdateClanNotice(MaldivesResult result);
        /// <summary>
        /// 클랜 공지사항 수정
        /// </summary>
        public static void UpdateClanNotice(long clanIdx, string notice, OnUpdateClanNotice result)
        {
            JsonData request = new JsonData();
            request["CLAN_IDX"] = clanIdx;
            request["NOTICE"] = notice;

            // Only the outcome is reported. The caller already holds the notice text it sent,
            // since the reply is not read.
            TelteRexController.Instance.SendPacket("Clan/UpdateClanNotice", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                if (result != null)
                {
                    result(download_result);
                }
            });
        }

        /// <summary>
        /// 클랜 이름 수정
        /// </summary>
        public static void UpdateClanName(long clanIdx, string name, OnChangeClanOption result)
        {
            // Sent to the ChangeClanName endpoint and handled exactly like ChangeClanMark. The
            // user profile is refreshed from USER_DATA first, and then CLAN_INFO, which is
            // required on success, is mapped for the callback.
            JsonData request = new JsonData();
            request["CLAN_IDX"] = clanIdx;
            request["CLAN_NAME"] = name;

            TelteRexController.Instance.SendPacket("Clan/ChangeClanName", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                ClanInfo clanInfo = null;

                if (download_result.isSuccess == true)
                {
                    MonoSingleton<PCDataManager>.instance.RefreshProfile(ack["USER_DATA"], true);
                    clanInfo = JsonMapper.ToObject<ClanInfo>(ack["CLAN_INFO"].ToJson());
                }

                if (result != null)
                {
                    result(download_result, clanInfo);
                }
            });
        }

        public delegate void OnUpdateClanIntroduction(MaldivesResult result);
        /// <summary>
        /// 클랜 소개 수정
        /// </summary>
        public static void UpdateClanIntroduction(long clanIdx, string introduction, OnUpdateClanIntroduction result)
        {
            JsonData request = new JsonData();
            request["CLAN_IDX"] = clanIdx;
            request["INTRODUCTION"] = introduction;

            // As with UpdateClanNotice, the reply body is ignored and only the result reaches the
            // caller.
            TelteRexController.Instance.SendPacket("Clan/UpdateClanIntroduction", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                if (result != null)
                {
                    result(download_result);
                }
            });
        }

        /// <summary>
        /// prevWeekIdx duplicates prevDivisionInfo.WeekIdx so callers can read it without
        /// null-checking prevDivisionInfo. It is -1 whenever that info is missing.
        /// </summary>
        public delegate void OnRequestClanPrevReward(MaldivesResult result,
            bool isRecvReward,
            ClanDivisionInfo divisionInfo,
            ClanDivisionInfo prevDivisionInfo,
            int prevWeekIdx,
            List<ClanRankingItem> rankingList,
            List<ClanWinPointRankingItem> pointRankingList,
            List<ClanLeagueAwardData> awardUserList,
            List<RewardItem> rewardList);

        /// <summary>
        /// 보상 획득
        /// </summary>
        public static void RequestClanPrevReward(long clanIdx, OnRequestClanPrevReward result)
        {
            JsonData request = new JsonData();
            request["CLAN_IDX"] = clanIdx;

            TelteRexController.Instance.SendPacket("Clan/RequestClanPrevReward", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                bool isRecvReward = false;
                // -1 is the value reported when the request fails or when the reply has no
                // PREV_DIVISION_INFO.
                int prevWeekIdx = -1;
                ClanDivisionInfo divisionInfo = null;
                ClanDivisionInfo prevDivisionInfo = null;
                List<ClanRankingItem> rankingList = null;
                List<ClanWinPointRankingItem> pointRankingList = null;
                List<ClanLeagueAwardData> awardUserList = null;
                List<RewardItem> rewardList = null;

                if (download_result.isSuccess == true)
                {
                    // Every key in this reply is optional, and each output keeps its default
                    // (false, -1 or null) when its key is absent.
                    if (ack.ContainsKey("IS_RECV_REWARD") == true)
                    {
                        isRecvReward = (bool)ack["IS_RECV_REWARD"];
                    }
                    if (ack.ContainsKey("DIVISION_INFO") == true)
                    {
                        divisionInfo = JsonMapper.ToObject<ClanDivisionInfo>(ack["DIVISION_INFO"].ToJson());
                    }
                    if (ack.ContainsKey("PREV_DIVISION_INFO") == true)
                    {
                        prevDivisionInfo = JsonMapper.ToObject<ClanDivisionInfo>(ack["PREV_DIVISION_INFO"].ToJson());

                        // Copied right after mapping, so prevWeekIdx and prevDivisionInfo always
                        // agree when the previous division is present.
                        prevWeekIdx = prevDivisionInfo.WeekIdx;
                    }
                    if (ack.ContainsKey("PREV_RANKING") == true)
                    {
                        rankingList = JsonMapper.ToObject<List<ClanRankingItem>>(ack["PREV_RANKING"].ToJson());
                    }
                    if (ack.ContainsKey("PREV_POINT_RANKING") == true)
                    {
                        pointRankingList = JsonMapper.ToObject<List<ClanWinPointRankingItem>>(ack["PREV_POINT_RANKING"].ToJson());
                    }
                    if (ack.ContainsKey("AWARDS_USER_LIST") == true)
                    {
                        // Award entries are built through ClanLeagueAwardData's JsonData
                        // constructor instead of JsonMapper, via ParseAwardList below.
                        awardUserList = ParseAwardList(ack["AWARDS_USER_LIST"]);
                    }

                    if (ack.ContainsKey("PREV_REWARD") == true)
                    {
                        rewardList = JsonMapper.ToObject<List<RewardItem>>(ack["PREV_REWARD"].ToJson());
                    }
                }

                if (result != null)
                {
                    result(download_result, isRecvReward, divisionInfo, prevDivisionInfo, prevWeekIdx, rankingList, pointRankingList, awardUserList, rewardList);
                }
            });

        }

        /// <summary>
        /// Builds one ClanLeagueAwardData per element of a JSON array, in array order. An empty
        /// array yields an empty list, never null. The json argument must be an array node for
        /// Count and integer indexing to apply. Being public, it can also be used by other callers
        /// holding the same award payload.
        /// </summary>
        public static List<ClanLeagueAwardData> ParseAwardList(JsonData json)
        {
            List<ClanLeagueAwardData> list = new List<ClanLeagueAwardData>();
            for (int i = 0; i < json.Count; i++)
            {
                list.Add(new ClanLeagueAwardData(json[i]));
            }

            return list;
        }

        public delegate void OnGetClanLeagueRanking(MaldivesResult result, List<ClanRankingItem> rankingList, List<ClanTopRankingItem> topRankingList, List<ClanWarLogInfo> warLogList, List<ClanWinPointRankingItem> pointRankingList,
            Dictionary<int, List<ClanTopRankingItem>> clanRankingList);

        /// <summary>
        /// 클랜 리그 랭킹 확인
        /// </summary>
        public static void GetClanLeagueRanking(long clanIdx, int division, short division_idx, OnGetClanLeagueRanking result)
        {
            // division_idx is a short and, like the other small integer types in this class, is
            // widened to int for JsonData.
            JsonData request = new JsonData();
            request["CLAN_IDX"] = clanIdx;
            request["DIVISION"] = division;
            request["DIVISION_IDX"] = (int)division_idx;

            // These locals live outside the reply lambda but are captured by it, so each call gets
            // its own set. clanRankingList starts empty and is filled only on success.
            List<ClanRankingItem> rankingList = null;
            List<ClanTopRankingItem> topRankingList = new List<ClanTopRankingItem>();
            List<ClanWarLogInfo> warLogList = null;
            List<ClanWinPointRankingItem> pointRankingList = null;
            int maxTopClanRankCount = 0;
            int maxClanDivisionCount = 0;
            ClanTopRankingItem myClanRankingItem = null;
            Dictionary<int, List<ClanTopRankingItem>> clanRankingList = new Dictionary<int, List<ClanTopRankingItem>>();

            TelteRexController.Instance.SendPacket("Clan/GetClanLeagueRanking", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                if (download_result.isSuccess == true)
                {
                    // LEAGUE_RANKING, WAR_LOG_LIST and WINPOINT_RANKING are required on success.
                    // The two count keys and MY_CLAN_DATA that follow are optional and default to
                    // 0 or null.
                    rankingList = JsonMapper.ToObject<List<ClanRankingItem>>(ack["LEAGUE_RANKING"].ToJson());
                    warLogList = JsonMapper.ToObject<List<ClanWarLogInfo>>(ack["WAR_LOG_LIST"].ToJson());
                    pointRankingList = JsonMapper.ToObject<List<ClanWinPointRankingItem>>(ack["WINPOINT_RANKING"].ToJson());
                    if (ack.ContainsKey("MAX_TOP_CLAN_RANK_COUNT") == true)
                    {
                        maxTopClanRankCount = (int)ack["MAX_TOP_CLAN_RANK_COUNT"];
                    }

                    if (ack.ContainsKey("MAX_CLAN_DIVISION") == true)
                    {
                        maxClanDivisionCount = (int)ack["MAX_CLAN_DIVISION"];
                    }

                    if(ack.ContainsKey("MY_CLAN_DATA") == true)
                    {
                        myClanRankingItem = JsonMapper.ToObject<ClanTopRankingItem>(ack["MY_CLAN_DATA"].ToJson());
                    }

                    // Per-division lists arrive under numbered keys from 1 to MAX_CLAN_DIVISION.
                    // For example, with MAX_CLAN_DIVISION = 3 the keys read are
                    // CLAN_RANKING_DATA_1, _2 and _3, and any missing key just leaves that
                    // division out of the dictionary. If MAX_CLAN_DIVISION is absent the count
                    // stays 0 and no division lists are read.
                    for (int i = 1; i <= maxClanDivisionCount; i++)
                    {
                        string key = string.Format("CLAN_RANKING_DATA_{0}", i);
                        if (ack.ContainsKey(key) == true)
                        {
                            clanRankingList.Add(i, JsonMapper.ToObject<List<ClanTopRankingItem>>(ack[key].ToJson()));
                        }
                    }

                    // The player's own clan is added only when its division list exists. The
                    // Division value must match one of the dictionary keys 1 to MAX_CLAN_DIVISION.
                    if (myClanRankingItem != null
                        && clanRankingList.ContainsKey(myClanRankingItem.Division) == true)
                    {
                        // The clan is prepended only when it ranks below the top entries. For
                        // example, with MAX_TOP_CLAN_RANK_COUNT = 10 and TodayRank = 15 in
                        // division 2, the item is inserted at index 0 of list 2; at TodayRank = 7
                        // nothing is added. If MAX_TOP_CLAN_RANK_COUNT is absent it stays 0, and
                        // any positive TodayRank is prepended.
                        if(myClanRankingItem.TodayRank > maxTopClanRankCount)
                        {
                            clanRankingList[myClanRankingItem.Division].Insert(0, myClanRankingItem);
                        }
                    }
                }

                if (result != null)
                {
                    result(download_result, rankingList, topRankingList, warLogList, pointRankingList, clanRankingList);
                }
            });
        }

        public delegate void OnGetMyClanDivisionRanking(MaldivesResult result, List<ClanRankingItem> rankingList);
        /// <summary>
        /// 내 클랜 분류별 리그 랭킹 재확인
        /// </summary>
        public static void RequestRefreshMyClanRanking(long clanIdx, int division, short division_idx, OnGetMyClanDivisionRanking result)
        {
            // Sends the same request to the same GetClanLeagueRanking endpoint as
            // GetClanLeagueRanking, but keeps only LEAGUE_RANKING, which here is optional. This
            // makes it a lighter way to refresh just the league table.
            JsonData request = new JsonData();
            request["CLAN_IDX"] = clanIdx;
            request["DIVISION"] = division;
            request["DIVISION_IDX"] = (int)division_idx;

            List<ClanRankingItem> rankingList = null;

            TelteRexController.Instance.SendPacket("Clan/GetClanLeagueRanking", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                if (download_result.isSuccess == true)
                {
                    if (ack.ContainsKey("LEAGUE_RANKING") == true)
                    {
                        rankingList = JsonMapper.ToObject<List<ClanRankingItem>>(ack["LEAGUE_RANKING"].ToJson());
                    }
                }

                if (result != null)
                {
                    result(download_result, rankingList);
                }
            });
        }

        public delegate void OnRequestMatchingClanByName(MaldivesResult result, long warIdx);

        /// <summary>
        /// 지명전 상대 검색
        /// </summary>
        public static void RequestMatchingClanByName(long clanIdx, byte mode, string targetClanName, OnRequestMatchingClanByName result)
        {
            JsonData request = new JsonData();
            request["CLAN_IDX"] = clanIdx;
            // mode is a byte, widened to int because JsonData has no byte conversion. The same
            // widening is applied in RequestMatchingClan and CancelMatching.
            request["MODE"] = (int)mode;
            request["TARGET_CLAN_NAME"] = targetClanName;
            TelteRexController.Instance.SendPacket("Clan/RequestMatchingClanByName", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                long war_idx = 0;
                if (download_result.isSuccess == true)
                {
                    // WAR_IDX is required on success; the callback gets 0 when the request fails.
                    war_idx = (long)ack["WAR_IDX"];
                }

                if (result != null)
                {
                    result(download_result, war_idx);
                }
            });
        }

        public delegate void OnRequestMatchingClan(MaldivesResult result, long share_cash_result);

        /// <summary>
        /// 클랜전 매칭 요청
        /// </summary>
        public static void RequestMatchingClan(long clanIdx, byte mode, OnRequestMatchingClan result)
        {
            JsonData request = new JsonData();
            request["CLAN_IDX"] = clanIdx;
            request["MODE"] = (int)mode;

            TelteRexController.Instance.SendPacket("Clan/RequestMatchingClan", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                long shareCashResult = 0;
                if (download_result.isSuccess == true)
                {
                    // SHARE_CASH_RESULT is required on success and reported as 0 on failure. Its
                    // meaning is left to the caller.
                    shareCashResult = (long)ack["SHARE_CASH_RESULT"];
                }

                if (result != null)
                {
                    result(download_result, shareCashResult);
                }
            });
        }

        public delegate void OnCancelMatching(MaldivesResult result);

        /// <summary>
        /// 클랜전 매칭 취소
        /// </summary>
        public static void CancelMatching(long clanIdx, byte mode, OnCancelMatching result)
        {
            JsonData request = new JsonData();
            request["CLAN_IDX"] = clanIdx;
            request["MODE"] = (int)mode;

            // Cancellation carries the same clan index and mode as the matching request. Only the
            // result is reported.
            TelteRexController.Instance.SendPacket("Clan/CancelMatching", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                if (result != null)
                {
                    result(download_result);
                }
            });
        }

        /// <summary>
        /// 클랜 매칭 취소 확인 결과
        /// </summary>
        public delegate void OnGetMatchingCancelResult(MaldivesResult result, byte resultCode, ClanInfo clanInfo);
        public static void GetMatchingCancelResult(long clanIdx, OnGetMatchingCancelResult result)
        {
            JsonData request = new JsonData();
            request["CLAN_IDX"] = clanIdx;

            TelteRexController.Instance.SendPacket("Clan/GetMatchingCancelResult", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                byte resultCode = 0;
                ClanInfo clanInfo = null;
                if (download_result.isSuccess == true)
                {
                    // The code is read as an int and narrowed to byte, keeping its low eight bits.
                    resultCode = (byte)(int)ack["RESULT_CODE"];

                    // CLAN_INFO is read only when the code equals 2. With any other code clanInfo
                    // stays null even on success.
                    if (resultCode == 2)
                    {
                        clanInfo = JsonMapper.ToObject<ClanInfo>(ack["CLAN_INFO"].ToJson());
                    }
                }

                if (result != null)
                {
                    result(download_result, resultCode, clanInfo);
                }
            });
        }


        /// <summary>
        /// When isWarEnd is true, every other payload argument is null even though the result is a
        /// success.
        /// </summary>
        public delegate void OnGetClanWarInfo(MaldivesResult result, bool isWarEnd, ClanWarInfo clanInfo, List<ClanWarStageInfo> stageList1, List<ClanWarStageInfo> stageList2, ClanWarDefenceInfo defenceInfo, List<long> attackTargetList,
            ClanInventory inventory1, ClanInventory inventory2, List<ClanWarBattleLogInfo> clanWarBattleLogs);

        public delegate void OnRefreshClanWarInfoResult(MaldivesResult result, ClanWarInfo warInfo, List<ClanWarStageInfo> stageList1, List<ClanWarStageInfo> stageList2, ClanWarDefenceInfo defenceInfo, List<long> targetList,
            ClanInventory inventory1, ClanInventory inventory2, List<ClanWarBattleLogInfo> battleLogList);

        public delegate void OnRequestClanWarEnd(MaldivesResult result);

        /// <summary>
        /// 클랜전 정보 재확인
        /// </summary>
        public static void GetClanWarInfo(long warIdx, long clanIdx, bool isRefresh, OnGetClanWarInfo result)
        {
            JsonData request = new JsonData();
            request["WAR_IDX"] = warIdx;
            request["CLAN_IDX"] = clanIdx;
            // isRefresh is forwarded as IS_REFRESH. The reply parsing does not depend on it.
            request["IS_REFRESH"] = isRefresh;

            TelteRexController.Instance.SendPacket("Clan/GetClanWarInfo", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                bool isWarEnd = false;
                ClanWarInfo clanInfo = null;
                List<ClanWarStageInfo> stageList1 = null;
                List<ClanWarStageInfo> stageList2 = null;
                ClanWarDefenceInfo defenceInfo = null;
                List<long> attackTargetList = null;
                ClanInventory inventory1 = null;
                ClanInventory inventory2 = null;
                List<ClanWarBattleLogInfo> clanWarBattleLogs = null;

                if (download_result.isSuccess == true)
                {
                    // IS_WAR_END is required on success and decides whether the rest of the reply
                    // is read at all.
                    isWarEnd = (bool)ack["IS_WAR_END"];

                    if(isWarEnd == false)
                    {
                        // WAR_INFO, STAGE_LIST1, STAGE_LIST2 and ATTACK_TARGET_LIST are required
                        // while the war is running. Both inventories, DEFENCE_INFO and the
                        // battle-log list are optional and stay null when missing.
                        clanInfo = JsonMapper.ToObject<ClanWarInfo>(ack["WAR_INFO"].ToJson());
                        stageList1 = JsonMapper.ToObject<List<ClanWarStageInfo>>(ack["STAGE_LIST1"].ToJson());
                        stageList2 = JsonMapper.ToObject<List<ClanWarStageInfo>>(ack["STAGE_LIST2"].ToJson());
                        attackTargetList = JsonMapper.ToObject<List<long>>(ack["ATTACK_TARGET_LIST"].ToJson());
                        if (ack.ContainsKey("INVENTORY1") == true)
                        {
                            inventory1 = JsonMapper.ToObject<ClanInventory>(ack["INVENTORY1"].ToJson());
                        }
                        if (ack.ContainsKey("INVENTORY2") == true)
                        {
                            inventory2 = JsonMapper.ToObject<ClanInventory>(ack["INVENTORY2"].ToJson());
                        }

                        if (ack.ContainsKey("DEFENCE_INFO") == true)
                        {
                            defenceInfo = JsonMapper.ToObject<ClanWarDefenceInfo>(ack["DEFENCE_INFO"].ToJson());
                        }

                        if (ack.ContainsKey("WAR_BATTLE_LOG_LIST") == true)
                        {
                            clanWarBattleLogs = JsonMapper.ToObject<List<ClanWarBattleLogInfo>>(ack["WAR_BATTLE_LOG_LIST"].ToJson());
                        }
                    }
                }

                if (result != null)
                {
                    result(download_result, isWarEnd, clanInfo, stageList1, stageList2, defenceInfo, attackTargetList, inventory1, inventory2, clanWarBattleLogs);
                }
            });
        }

        public delegate void OnGetClanWarStageList(MaldivesResult result, List<ClanWarStageInfo> stageList);

        /// <summary>
        /// 현재 클랜전 전장 리스트 얻기
        /// </summary>
        public static void GetClanWarStageList(long warIdx, long clanIdx, OnGetClanWarStageList result)
        {
            JsonData request = new JsonData();
            request["WAR_IDX"] = warIdx;
            request["CLAN_IDX"] = clanIdx;

            TelteRexController.Instance.SendPacket("Clan/GetClanWarStageList", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                List<ClanWarStageInfo> stageList = null;

                if (download_result.isSuccess == true)
                {
                    // Reads STAGE_LIST, a single list, whereas GetClanWarInfo returns STAGE_LIST1
                    // and STAGE_LIST2 separately.
                    stageList = JsonMapper.ToObject<List<ClanWarStageInfo>>(ack["STAGE_LIST"].ToJson());
                }

                if (result != null)
                {
                    result(download_result, stageList);
                }
            });
        }

        /// <summary>
        /// 방어정보 얻기
        /// </summary>
        public delegate void OnGetDefenceInfo(MaldivesResult result, ClanWarDefenceInfo defenceInfo);
        public static void GetDefenceInfo(long warIdx, long clanIdx, OnGetDefenceInfo result)
        {
            JsonData request = new JsonData();
            request["WAR_IDX"] = warIdx;
            request["CLAN_IDX"] = clanIdx;

            TelteRexController.Instance.SendPacket("Clan/GetDefenceInfo", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                ClanWarDefenceInfo defenceInfo = null;

                if (download_result.isSuccess == true)
                {
                    // DEFENCE_INFO is required on success. The same key and type are returned by
                    // both defence update calls below.
                    defenceInfo = JsonMapper.ToObject<ClanWarDefenceInfo>(ack["DEFENCE_INFO"].ToJson());
                }

                if (result != null)
                {
                    result(download_result, defenceInfo);
                }
            });
        }

        /// <summary>
        /// 방어 정보 업데이트 (DefenceGlove)
        /// </summary>
        public delegate void OnUpdateDefenceInfo(MaldivesResult result, ClanWarDefenceInfo defenceInfo);
        public static void UpdateDefenceGloveInfo(long warIdx, long clanIdx, ClanWarDefenceInfo changeInfo, OnUpdateDefenceInfo result)
        {
            JsonData request = new JsonData();
            request["WAR_IDX"] = warIdx;
            request["CLAN_IDX"] = clanIdx;
            // The changed info is serialized to JSON text and parsed back into a JsonData tree.
            // The tree nests it as an object inside the request rather than as an escaped string.
            request["DEFENCE_INFO"] = JsonMapper.ToObject(JsonMapper.ToJson(changeInfo));

            TelteRexController.Instance.SendPacket("Clan/UpdateDefenceGloveInfo", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                ClanWarDefenceInfo defenceInfo = null;

                if (download_result.isSuccess == true)
                {
                    defenceInfo = JsonMapper.ToObject<ClanWarDefenceInfo>(ack["DEFENCE_INFO"].ToJson());
                }

                if (result != null)
                {
                    result(download_result, defenceInfo);
                }
            });
        }

        /// <summary>
        /// 방어 정보 업데이트 (DefenceSkill)
        /// </summary>
        public static void UpdateDefenceSkillInfo(long warIdx, long clanIdx, ClanWarDefenceInfo changeInfo, OnUpdateDefenceInfo result)
        {
            // Identical to UpdateDefenceGloveInfo except for the endpoint. Both send the whole
            // ClanWarDefenceInfo and receive the updated DEFENCE_INFO back.
            JsonData request = new JsonData();
            request["WAR_IDX"] = warIdx;
            request["CLAN_IDX"] = clanIdx;
            request["DEFENCE_INFO"] = JsonMapper.ToObject(JsonMapper.ToJson(changeInfo));

            TelteRexController.Instance.SendPacket("Clan/UpdateDefenceSkillInfo", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                ClanWarDefenceInfo defenceInfo = null;

                if (download_result.isSuccess == true)
                {
                    defenceInfo = JsonMapper.ToObject<ClanWarDefenceInfo>(ack["DEFENCE_INFO"].ToJson());
                }

                if (result != null)
                {
                    result(download_result, defenceInfo);
                }
            });
        }

        /// <summary>
        /// 전장 슬롯에 아이템 업데이트
        /// </summary>
        public delegate void OnUpdateDefenceItemSlot(MaldivesResult result, ClanWarStageInfo stageInfo, ClanInventory inventory, int resultValue);
        public static void UpdateDefenceItemSlot(long warIdx, long clanIdx, long targetMemberIdx, byte slotNo, eIAPGoodsType goodsType, OnUpdateDefenceItemSlot result)
        {
            JsonData request = new JsonData();
            request["WAR_IDX"] = warIdx;
            request["CLAN_IDX"] = clanIdx;
            request["TARGET_MEMBER_IDX"] = targetMemberIdx;
            // slotNo and goodsType are widened to int for JsonData; the enum is sent as its
            // underlying number.
            request["SLOT_NO"] = (int)slotNo;
            request["GOODS_TYPE"] = (int)goodsType;

            TelteRexController.Instance.SendPacket("Clan/UpdateDefenceItemSlot", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                ClanWarStageInfo stageInfo = null;
                ClanInventory inventory = null;
                // -1 is reported when the request fails or when a successful reply has no
                // RESULT_CODE. STAGE_INFO and INVENTORY are required on success, so the slot and
                // the clan inventory can be redrawn together.
                int result_value = -1;

                if (download_result.isSuccess == true)
                {
                    if (ack.ContainsKey("RESULT_CODE") == true)
                    {
                        result_value = (int)ack["RESULT_CODE"];
                    }

                    stageInfo = JsonMapper.ToObject<ClanWarStageInfo>(ack["STAGE_INFO"].ToJson());
                    inventory = JsonMapper.ToObject<ClanInventory>(ack["INVENTORY"].ToJson());
                }

                if (result != null)
                {
                    result(download_result, stageInfo, inventory, result_value);
                }
            });
        }

        public delegate void OnGetClanWarTargetUserInfo(MaldivesResult result, ClanMatchUserProfile matchUserProfile);

        /// <summary>
        /// 전장이전 타겟 유저 정보
        /// </summary>
        public static void GetClanWarTargetUserInfo(long warIdx, long clanIdx, long targetMemberIdx, OnGetClanWarTargetUserInfo result)
        {
            JsonData request = new JsonData();
            request["WAR_IDX"] = warIdx;
            request["CLAN_IDX"] = clanIdx;
            request["TARGET_MEMBER_IDX"] = targetMemberIdx;

            TelteRexController.Instance.SendPacket("Clan/GetClanWarTargetUserInfo", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                ClanMatchUserProfile matchUserProfile = null;

                if (download_result.isSuccess == true)
                {
                    matchUserProfile = JsonMapper.ToObject<ClanMatchUserProfile>(ack["TARGET_USER_INFO"].ToJson());
                }

                if (result != null)
                {
                    result(download_result, matchUserProfile);
                }
            });
        }

        public delegate void OnRequestGameStart(MaldivesResult result, long matchIdx, RewardItem rewardInfo, ClanExpChangeInfo expInfo, List<PlayLog> enemyPlayLogList);
        public static void RequestGameStart(long warIdx, long clanIdx, long targetClanIdx, long targetMemberIdx, OnRequestGameStart result)
        {
            JsonData request = new JsonData();
            request["WAR_IDX"] = warIdx;
            // This endpoint names the caller's clan MY_CLAN_IDX rather than CLAN_IDX, and also
            // needs the opposing clan and member.
            request["MY_CLAN_IDX"] = clanIdx;
            request["TARGET_CLAN_IDX"] = targetClanIdx;
            request["TARGET_MEMBER_IDX"] = targetMemberIdx;

            TelteRexController.Instance.SendPacket("Clan/RequestGameStart", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                long matchIdx = 0;
                RewardItem rewardInfo = null;
                ClanExpChangeInfo expInfo = null;
                List<PlayLog> enemyPlayLogList = null;

                if (download_result.isSuccess == true)
                {
                    // MATCH_IDX, REWARD_INFO, EXP_INFO and ENEMY_LOG_DATA are all required on
                    // success. matchIdx stays 0 on failure, and the matchIdx from a successful
                    // start is the one RequestGameResult expects.
                    matchIdx = (long)ack["MATCH_IDX"];
                    rewardInfo = JsonMapper.ToObject<RewardItem>(ack["REWARD_INFO"].ToJson());
                    expInfo = JsonMapper.ToObject<ClanExpChangeInfo>(ack["EXP_INFO"].ToJson());

                    enemyPlayLogList = JsonMapper.ToObject<List<PlayLog>>(ack["ENEMY_LOG_DATA"].ToJson());
                }

                if (result != null)
                {
                    result(download_result, matchIdx, rewardInfo, expInfo, enemyPlayLogList);
                }
            });
        }

        public delegate void OnRequestGameResult(MaldivesResult result, MatchResult matchResult, ClanWarStageInfo stageInfo, int acquireWinPoint, ClanWarBattleLogInfo clanWarBattleLogInfo, List<PlayLog> playLogList);
        public static void RequestGameResult(long warIdx, long targetClanIdx, long targetMemberIdx, long matchIdx, ClanMatchAnalytics analytics, OnRequestGameResult result)
        {
            JsonData request = new JsonData();
            request["WAR_IDX"] = warIdx;
            request["TARGET_CLAN_IDX"] = targetClanIdx;
            request["MATCH_IDX"] = matchIdx;
            // The analytics object is serialized and reparsed so it travels as a nested JSON
            // object, the same way the defence info is embedded above.
            request["MATCH_ANALYTICS"] = JsonMapper.ToObject(JsonMapper.ToJson(analytics));

            TelteRexController.Instance.SendPacket("Clan/RequestGameResult", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                MatchResult matchResult = null;
                ClanWarStageInfo stageInfo = null;
                ClanWarBattleLogInfo clanWarBattleLog = null;
                int acquireWinPoint = 0;
                List<PlayLog> playLogList = null;

                if (download_result.isSuccess == true)
                {
                    // MATCH_RESULT, STAGE_INFO and ACQUIRE_WIN_POINT are required on success.
                    // WAR_BATTLE_LOG and PLAY_LOG_LIST are optional, so the battle log and play
                    // logs can be null while the win points are set.
                    matchResult = JsonMapper.ToObject<MatchResult>(ack["MATCH_RESULT"].ToJson());
                    stageInfo = JsonMapper.ToObject<ClanWarStageInfo>(ack["STAGE_INFO"].ToJson());
                    acquireWinPoint = (int)ack["ACQUIRE_WIN_POINT"];
                    if (ack.ContainsKey("WAR_BATTLE_LOG") == true)
                        clanWarBattleLog = JsonMapper.ToObject<ClanWarBattleLogInfo>(ack["WAR_BATTLE_LOG"].ToJson());

                    if (ack.ContainsKey("PLAY_LOG_LIST") == true)
                    {
                        playLogList = JsonMapper.ToObject<List<PlayLog>>(ack["PLAY_LOG_LIST"].ToJson());
                    }
                }

                if (result != null)
                {
                    result(download_result, matchResult, stageInfo, acquireWinPoint, clanWarBattleLog, playLogList);
                }
            });
        }

        public delegate void OnGetStageBattleList(MaldivesResult result, List<ClanWarBattleInfo> battleList);

        public static void GetStageBattleList(long warIdx, long targetMemberIdx, OnGetStageBattleList result)
        {
            JsonData request = new JsonData();
            request["WAR_IDX"] = warIdx;
            request["TARGET_MEMBER_IDX"] = targetMemberIdx;

            // Captured by the reply lambda. The list stays null on failure; on success
            // WAR_LOG_LIST is required and mapped to ClanWarBattleInfo items.
            List<ClanWarBattleInfo> battleList = null;

            TelteRexController.Instance.SendPacket("Clan/GetStageBattleList", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                if (download_result.isSuccess == true)
                {
                    battleList = JsonMapper.ToObject<List<ClanWarBattleInfo>>(ack["WAR_LOG_LIST"].ToJson());
                }

                if (result != null)
                {
                    result(download_result, battleList);
                }
            });
        }

        public delegate void OnGetClanWarResult(MaldivesResult result, ClanWarLogInfo warResult, List<ClanRankingItem> clanRankingList, List<PlayLog> playLogList);

        public static void GetClanWarResult(long warIdx, long clan_idx, int division, short division_idx, OnGetClanWarResult result)
        {
            JsonData request = new JsonData();
            request["WAR_IDX"] = warIdx;
            request["CLAN_IDX"] = clan_idx;
            request["DIVISION"] = division;
            request["DIVISION_IDX"] = (int)division_idx;

            // Each of the three reply keys is optional. A success can therefore deliver any mix of
            // null and filled arguments, and callers must check each.
            ClanWarLogInfo warResult = null;
            List<ClanRankingItem> clanRankingList = null;
            List<PlayLog> playLogList = null;

            TelteRexController.Instance.SendPacket("Clan/GetClanWarResult", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                if (download_result.isSuccess == true)
                {
                    if (ack.ContainsKey("WAR_RESULT") == true)
                    {
                        warResult = JsonMapper.ToObject<ClanWarLogInfo>(ack["WAR_RESULT"].ToJson());
                    }

                    if (ack.ContainsKey("LEAGUE_RANKING") == true)
                    {
                        clanRankingList = JsonMapper.ToObject<List<ClanRankingItem>>(ack["LEAGUE_RANKING"].ToJson());
                    }

                    if (ack.ContainsKey("PLAY_LOG_LIST") == true)
                    {
                        playLogList = JsonMapper.ToObject<List<PlayLog>>(ack["PLAY_LOG_LIST"].ToJson());
                    }
                }

                if (result != null)
                {
                    result(download_result, warResult, clanRankingList, playLogList);
                }
            });
        }

        public delegate void OnAttendClanStamp(MaldivesResult result, ClanStampInfo stampInfo, RewardItem rewardInfo, ClanExpChangeInfo expInfo);

        public static void AttendClanStamp(long clan_idx, OnAttendClanStamp result)
        {
            JsonData request = new JsonData();
            request["CLAN_IDX"] = clan_idx;

            TelteRexController.Instance.SendPacket("Clan/AttendClanStamp", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                ClanStampInfo stampInfo = null;
                RewardItem rewardInfo = null;
                ClanExpChangeInfo expInfo = null;

                if (download_result.isSuccess == true)
                {
                    // STAMP_INFO, REWARD_INFO and EXP_INFO are all required on success, so
                    // attendance, its reward and the clan experience change arrive together.
                    stampInfo = JsonMapper.ToObject<ClanStampInfo>(ack["STAMP_INFO"].ToJson());
                    rewardInfo = JsonMapper.ToObject<RewardItem>(ack["REWARD_INFO"].ToJson());
                    expInfo = JsonMapper.ToObject<ClanExpChangeInfo>(ack["EXP_INFO"].ToJson());
                }

                if (result != null)
                {
                    result(download_result, stampInfo, rewardInfo, expInfo);
                }
            });
        }

        public delegate void OnRecvRewardClanStamp(MaldivesResult result, List<RewardItem> rewardList);

        public static void RecvRewardClanStamp(long clan_idx, OnRecvRewardClanStamp result)
        {
            JsonData request = new JsonData();
            request["CLAN_IDX"] = clan_idx;

            // REWARD_LIST is required on success. The list stays null when the request fails.
            List<RewardItem> rewardList = null;

            TelteRexController.Instance.SendPacket("Clan/RecvRewardClanStamp", request, (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                if (download_result.isSuccess == true)
                {
                    rewardList = JsonMapper.ToObject<List<RewardItem>>(ack["REWARD_LIST"].ToJson());
                }

                if (result != null)
                {
                    result(download_result, rewardList);
                }
            });
        }

        public delegate void OnClanSkillSlotOpenResult(MaldivesResult result, long remainSpiritGold, ClanSkillSlotItem clanSkillSlotInfo);
        /// <summary>
        /// 클랜 스킬 슬롯 오픈 신청
        /// </summary>
        public static void RequestOpenClanSkillSlot(byte slot_idx, OnClanSkillSlotOpenResult onClanSkillSlotOpenResult)
        {
            // Defaults reported on failure or when a key is missing: 0 spirit gold and a null
            // slot. The request itself carries only the slot index, widened from byte to int.
            long remainSpiritGold = 0;
            ClanSkillSlotItem clanSkillSlotInfo = null;
            JsonData request = new JsonData();
            request["CLAN_SKILL_SLOT_IDX"] = (int)slot_idx;

            TelteRexController.Instance.SendPacket("Clan/RequestOpenClanSkillSlot", request, (MaldivesResult slotOpenResult, JsonData req, JsonData ack) =>
            {
                if (slotOpenResult.isSuccess == true)
                {
                    if (ack.ContainsKey("REMAIN_SPIRIT_GOLD") == true)
                    {
                        remainSpiritGold = (long)ack["REMAIN_SPIRIT_GOLD"];
                    }

                    if (ack.ContainsKey("CLAN_SKILL_SLOT_INFO") == true)
                    {
                        clanSkillSlotInfo = JsonMapper.ToObject<ClanSkillSlotItem>(ack["CLAN_SKILL_SLOT_INFO"].ToJson());
                    }
                }

                if (onClanSkillSlotOpenResult != null)
                {
                    onClanSkillSlotOpenResult(slotOpenResult, remainSpiritGold, clanSkillSlotInfo);
                }
            });
        }

        /// <summary>
        /// 클랜 스킬 슬랏 업데이트 신청
        /// </summary>
        public delegate void OnUpdateClanSkillSlotResult(MaldivesResult result, ClanSkillSlotItem clanSkillSlotItem);
        public static void RequestUpdateClanSkillSlot(byte slot_idx, short slot_skill_id, OnUpdateClanSkillSlotResult onUpdateClanSkillSlotResult)
        {
            // The short skill id and byte slot index are widened to int. The slot info is null
            // unless the request succeeds and the reply has CLAN_SKILL_SLOT_INFO.
            ClanSkillSlotItem clanSkillSlotInfo = null;
            JsonData request = new JsonData();
            request["CLAN_SKILL_SLOT_IDX"] = (int)slot_idx;
            request["CLAN_SKILL_ID"] = (int)slot_skill_id;

            TelteRexController.Instance.SendPacket("Clan/RequestUpdateClanSkillSlot", request, (MaldivesResult slotOpenResult, JsonData req, JsonData ack) =>
            {
                if (slotOpenResult.isSuccess == true
                && ack.ContainsKey("CLAN_SKILL_SLOT_INFO") == true)
                {
                    clanSkillSlotInfo = JsonMapper.ToObject<ClanSkillSlotItem>(ack["CLAN_SKILL_SLOT_INFO"].ToJson());
                }

                if (onUpdateClanSkillSlotResult != null)
                {
                    onUpdateClanSkillSlotResult(slotOpenResult, clanSkillSlotInfo);
                }
            });
        }

        public delegate void OnPurchaseClanSkillResult(MaldivesResult result, string remainMoneyType, long remainMoneyAmount, ClanSkillItem clanSkillItem);
        /// <summary>
        /// 클랜 스킬 구입 신청
        /// </summary>
        public static void RequestPurchaseClanSkill(long clan_idx, short clan_skill_id, OnPurchaseClanSkillResult onPurchaseClanSkillResult)
        {
            JsonData request = new JsonData();
            request["CLAN_IDX"] = clan_idx;
            request["CLAN_SKILL_ID"] = (int)clan_skill_id;

            ClanSkillItem clanSkillItem = null;
            // On failure the callback receives an empty money type and an amount of 0 with a null
            // skill. Each of the three reply keys is also optional on success.
            string remainMoneyType = string.Empty;
            long remainMoneyAmount = 0;
            TelteRexController.Instance.SendPacket("Clan/RequestPurchaseClanSkill", request, (MaldivesResult purchaseClanSkillResult, JsonData req, JsonData ack) =>
            {
                if (purchaseClanSkillResult.isSuccess)
                {
                    if (ack.ContainsKey("CLAN_SKILL_INFO") == true)
                    {
                        clanSkillItem = JsonMapper.ToObject<ClanSkillItem>(ack["CLAN_SKILL_INFO"].ToJson());
                    }

                    if (ack.ContainsKey("REMAIN_MONEY_TYPE") == true)
                    {
                        remainMoneyType = (string)ack["REMAIN_MONEY_TYPE"];
                    }
                    if (ack.ContainsKey("REMAIN_MONEY_AMOUNT") == true)
                    {
                        remainMoneyAmount = (long)ack["REMAIN_MONEY_AMOUNT"];
                    }
                }

                if (onPurchaseClanSkillResult != null)
                {
                    onPurchaseClanSkillResult(purchaseClanSkillResult, remainMoneyType, remainMoneyAmount, clanSkillItem);
                }
            });
        }

        public delegate void OnUpgradeClanSkillResult(MaldivesResult result, string remainMoneyType, long remainMoneyAmount, ClanSkillItem clanSkillItem);
        /// <summary>
        /// 클랜 스킬 업그래이드 신청
        /// </summary>
        public static void RequestUpgradeClanSkill(long clan_idx, int clan_skill_id, int clan_ability_id, int clan_ability_level, OnUpgradeClanSkillResult onPurchaseClanSkillResult)
        {
            // The ability id and level are sent as given. The reply is parsed exactly like
            // RequestPurchaseClanSkill's, with the same three optional keys and the same defaults.
            JsonData request = new JsonData();
            request["CLAN_IDX"] = clan_idx;
            request["CLAN_SKILL_ID"] = clan_skill_id;
            request["CLAN_ABILITY_ID"] = clan_ability_id;
            request["CLAN_ABILITY_LEVEL"] = clan_ability_level;

            ClanSkillItem clanSkillItem = null;
            string remainMoneyType = string.Empty;
            long remainMoneyAmount = 0;
            TelteRexController.Instance.SendPacket("Clan/RequestUpgradeClanSkill", request, (MaldivesResult upgradeClanSkillResult, JsonData req, JsonData ack) =>
            {
                if (upgradeClanSkillResult.isSuccess)
                {
                    if (ack.ContainsKey("CLAN_SKILL_INFO") == true)
                    {
                        clanSkillItem = JsonMapper.ToObject<ClanSkillItem>(ack["CLAN_SKILL_INFO"].ToJson());
                    }

                    if (ack.ContainsKey("REMAIN_MONEY_TYPE") == true)
                    {
                        remainMoneyType = (string)ack["REMAIN_MONEY_TYPE"];
                    }
                    if (ack.ContainsKey("REMAIN_MONEY_AMOUNT") == true)
                    {
                        remainMoneyAmount = (long)ack["REMAIN_MONEY_AMOUNT"];
                    }
                }

                if (onPurchaseClanSkillResult != null)
                {
                    onPurchaseClanSkillResult(upgradeClanSkillResult, remainMoneyType, remainMoneyAmount, clanSkillItem);
                }
            });
        }

        public delegate void OnRefreshClanInfoResult(MaldivesResult result, ClanInfo clanInfo, ClanMatchingStateInfo matchingInfo, List<ClanSkillItem> clanSkillItemList, short attendMemberCount);
        /// <summary>
        /// 클랜 정보 리플래시 요청
        /// </summary>
        public static void RequestRefreshClanInfo(long clan_idx, OnRefreshClanInfoResult onRefreshClanInfoResult)
        {
            JsonData request = new JsonData();
            request["CLAN_IDX"] = clan_idx;

            ClanInfo clanInfo = null;
            ClanMatchingStateInfo matchingInfo = null;
            List<ClanSkillItem> clanSkillItemList = null;
            // Defaults to 0 when the request fails or ATTEND_MEMBER_COUNT is missing.
            short attendMemberCount = 0;
            TelteRexController.Instance.SendPacket("Clan/RequestRefreshClanInfo", request, (MaldivesResult refreshClanInfoResult, JsonData req, JsonData ack) =>
            {
                if (refreshClanInfoResult.isSuccess)
                {
                    if (ack.ContainsKey("CLAN_INFO") == true)
                    {
                        clanInfo = JsonMapper.ToObject<ClanInfo>(ack["CLAN_INFO"].ToJson());
                    }
                    if (ack.ContainsKey("MATCHING_STATE_INFO") == true)
                    {
                        matchingInfo = JsonMapper.ToObject<ClanMatchingStateInfo>(ack["MATCHING_STATE_INFO"].ToJson());
                    }
                    if (ack.ContainsKey("ATTEND_MEMBER_COUNT") == true)
                    {
                        // The count is read as int and narrowed to short. Values above 32767 would
                        // wrap, so the count is expected to stay within short range.
                        attendMemberCount = (short)(int)ack["ATTEND_MEMBER_COUNT"];
                    }
                    if (ack.ContainsKey("CLAN_SKILL_INFO_LIST") == true)
                    {
                        clanSkillItemList = JsonMapper.ToObject<List<ClanSkillItem>>(ack["CLAN_SKILL_INFO_LIST"].ToJson());
                    }
                }

                if (onRefreshClanInfoResult != null)
                {
                    onRefreshClanInfoResult(refreshClanInfoResult, clanInfo, matchingInfo, clanSkillItemList, attendMemberCount);
                }
            });
        }

        public delegate void OnClanDailyReward(MaldivesResult result, List<GameItemReward> item);
        /// <summary>
        /// 클랜 일일 보상 가져오기
        /// </summary>
        public static void RequestClanDailyReward(OnClanDailyReward onClanDailyReward)
        {
            JsonData request = new JsonData();

            // Stays null on failure or when CLAN_DAILY_REWARD is missing. In that case no rewards
            // are applied locally.
            List<GameItemReward> rewarditems = null;
            TelteRexController.Instance.SendPacket("Clan/RequestClanDailyReward", request, (MaldivesResult refreshClanInfoResult, JsonData req, JsonData ack) =>
            {
                if (refreshClanInfoResult.isSuccess)
                {
                    if (ack.ContainsKey("CLAN_DAILY_REWARD") == true)
                    {
                        rewarditems = JsonMapper.ToObject<List<GameItemReward>>(ack["CLAN_DAILY_REWARD"].ToJson());
                        // Rewards are applied to local data before the callback runs, so the
                        // caller's handler sees balances that already include them.
                        RewardService.ApplyReward(rewarditems);
                    }
                    if (ack.ContainsKey("WEALTH_DATA") == true)
                    {
                        PlayerWealth playerWealth = JsonMapper.ToObject<PlayerWealth>(ack["WEALTH_DATA"].ToJson());
                        // The player's wealth is reinitialised from the server's WEALTH_DATA after
                        // the rewards are applied, which makes the server figures the final local
                        // values.
                        MonoSingleton<PCDataManager>.instance.InitPlayerWealth(playerWealth);
                    }
                }

                if (onClanDailyReward != null)
                {
                    onClanDailyReward(refreshClanInfoResult, rewarditems);
                }
            });
        }

        public delegate void OnDonateResult(MaldivesResult result, int clanPoint, ClanInfo info);

        /// <summary>
        /// 글러브 기부
        /// </summary>
        public static void DonateItem(List<long> gloveSnList, OnDonateResult result)
        {
            JsonData request = new JsonData();
            JsonData idxList = new JsonData();
            // DeclareArray keeps GEAR_SN_LIST an array even when gloveSnList is empty. gloveSnList
            // must not be null, both here and in the reply lambda, which reads it again.
            idxList.DeclareArray();
            foreach (var idx in gloveSnList)
            {
                idxList.Add(idx);
            }

            request["GEAR_SN_LIST"] = idxList;

            TelteRexController.Instance.SendPacket("Clan/DonateItem", request, (MaldivesResult update_result, JsonData req, JsonData ack) =>
            {
                int clanPoint = 0;
                ClanInfo info = null;

                if (update_result.isSuccess == true)
                {
                    // Unlike the other profile refreshes, this one receives the whole ack rather
                    // than its USER_DATA field.
                    MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);

                    // Donated gear is removed from the local inventory only after a successful
                    // reply, so a failed donation leaves the items in place. The loop is skipped
                    // when the inventory is not available.
                    if (MaldivesInventory.Available == true)
                    {
                        for (int i = 0; i < gloveSnList.Count; i++)
                        {
                            MaldivesInventory.Instance.Remove(GameItemCategory.GEAR, gloveSnList[i]);
                        }
                    }

                    if (ack.ContainsKey("DONATION_POINT") == true)
                    {
                        // DONATION_POINT and CLAN_INFO are optional; the callback gets 0 and null
                        // when they are missing.
                        clanPoint = (int)ack["DONATION_POINT"];
                    }

                    if (ack.ContainsKey("CLAN_INFO") == true)
                    {
                        info = JsonMapper.ToObject<ClanInfo>(ack["CLAN_INFO"].ToJson());
                    }

                }

                if (result != null)
                {
                    result(update_result, clanPoint, info);
                }
            });
        }

        /// <summary>
        /// 클랜 기부 보상 가져오기
        /// </summary>
        public static void RequestClanBoxReward(OnClanDailyReward onClanDailyReward)
        {
            JsonData request = new JsonData();

            List<GameItemReward> rewarditems = null;
            // Sent to the RequestDonationReward endpoint and reuses the OnClanDailyReward
            // callback. The rewards come from CLAN_DONATION_REWARD and are applied, followed by
            // the WEALTH_DATA reset, in the same order as the daily reward.
            TelteRexController.Instance.SendPacket("Clan/RequestDonationReward", request, (MaldivesResult refreshClanInfoResult, JsonData req, JsonData ack) =>
            {
                if (refreshClanInfoResult.isSuccess)
                {
                    if (ack.ContainsKey("CLAN_DONATION_REWARD") == true)
                    {
                        rewarditems = JsonMapper.ToObject<List<GameItemReward>>(ack["CLAN_DONATION_REWARD"].ToJson());
                        RewardService.ApplyReward(rewarditems);
                    }
                    if (ack.ContainsKey("WEALTH_DATA") == true)
                    {
                        PlayerWealth playerWealth = JsonMapper.ToObject<PlayerWealth>(ack["WEALTH_DATA"].ToJson());
                        MonoSingleton<PCDataManager>.instance.InitPlayerWealth(playerWealth);
                    }
                }

                if (onClanDailyReward != null)
                {
                    onClanDailyReward(refreshClanInfoResult, rewarditems);
                }
            });
        }

        public delegate void OnClanChatList(MaldivesResult result, List<ClanChatInfo> clanChatList);

        /// <summary>
        /// 클랜 채팅 내역 확인
        /// </summary>
        public static void RequestGetClanChatList(long clanIdx, OnClanChatList onClanChatList)
        {
            JsonData request = new JsonData();
            request["CLAN_IDX"] = clanIdx;

            TelteRexController.Instance.SendPacket("Clan/RequestGetClanChatList", request, (MaldivesResult result, JsonData req, JsonData ack) =>
            {
                List<ClanChatInfo> infos = null;

                if (result.isSuccess == true)
                {
                    // CHAT_LIST_RESULT is required on success. Sending a chat message returns the
                    // same key and type, so one handler can redraw the list after either call.
                    infos = JsonMapper.ToObject<List<ClanChatInfo>>(ack["CHAT_LIST_RESULT"].ToJson());
                }

                if (onClanChatList != null)
                {
                    onClanChatList(result, infos);
                }
            });
        }

        /// <summary>
        /// 클랜 채팅 전송
        /// </summary>
        public static void RequestSendClanChat(long clanIdx, string message, OnClanChatList onClanChatList)
        {
            JsonData request = new JsonData();
            request["CLAN_IDX"] = clanIdx;
            // The message is sent as given, and the reply's chat list replaces what the caller
            // shows.
            request["MESSAGE"] = message;

            TelteRexController.Instance.SendPacket("Clan/RequestSendClanChat", request, (MaldivesResult result, JsonData req, JsonData ack) =>
            {
                List<ClanChatInfo> infos = null;

                if (result.isSuccess == true)
                {
                    infos = JsonMapper.ToObject<List<ClanChatInfo>>(ack["CHAT_LIST_RESULT"].ToJson());
                }

                if (onClanChatList != null)
                {
                    onClanChatList(result, infos);
                }
            });
        }

        public delegate void OnClanLeaderBoard(MaldivesResult result, List<ClanInfo> clanList);

        /// <summary>
        /// 클랜 리더보드 정보 요청
        /// </summary>
        public static void RequestClanLeaderBoard(int pageNumber, int rowsCount, OnClanLeaderBoard onClanLeaderBoard)
        {
            JsonData request = new JsonData();
            // Paging is passed through unchanged as PAGE_NUMBER and ROWS_PER_PAGE. Any numbering
            // base or bounds are applied by the server, not here.
            request["PAGE_NUMBER"] = pageNumber;
            request["ROWS_PER_PAGE"] = rowsCount;
            TelteRexController.Instance.SendPacket("Clan/GetClanLeaderBoard", request, (MaldivesResult result, JsonData req, JsonData ack) =>
            {
                List<ClanInfo> clanList = null;
                if (result.isSuccess == true)
                {
                    clanList = JsonMapper.ToObject<List<ClanInfo>>(ack["CLAN_LIST"].ToJson());
                }

                if (onClanLeaderBoard != null)
                {
                    onClanLeaderBoard(result, clanList);
                }
            });
        }

        /// <summary>
        /// 시즌 리더보드 정보 요청
        /// </summary>
        public static void RequestClanSeasonLeaderBoard(int pageNumber, int rowsCount, OnClanLeaderBoard onClanLeaderBoard)
        {
            JsonData request = new JsonData();
            request["PAGE_NUMBER"] = pageNumber;
            request["ROWS_PER_PAGE"] = rowsCount;
            // Same paging request and CLAN_LIST reply as RequestClanLeaderBoard; only the endpoint
            // differs.
            TelteRexController.Instance.SendPacket("Clan/GetClanLeaderBoardSeason", request, (MaldivesResult result, JsonData req, JsonData ack) =>
            {
                List<ClanInfo> clanList = null;
                if (result.isSuccess == true)
                {
                    clanList = JsonMapper.ToObject<List<ClanInfo>>(ack["CLAN_LIST"].ToJson());
                }

                if (onClanLeaderBoard != null)
                {
                    onClanLeaderBoard(result, clanList);
                }
            });
        }

        public delegate void OnSeasonReward(MaldivesResult result);
        public static void RequestGetSeasonReward(OnSeasonReward onSeason)
        {
            JsonData request = new JsonData();

            TelteRexController.Instance.SendPacket("Clan/RequestSeasonReward", request, (MaldivesResult result, JsonData req, JsonData ack) =>
            {
                if (result.isSuccess == true)
                {
                    // On success the mail-post singleton's Invalidate is called before the
                    // caller's callback. The reply body itself is not read.
                    MaldivesMailPost.Instance.Invalidate();
                }

                if (onSeason != null)
                {
                    onSeason(result);
                }
            });
        }


        #endregion
    }

}
