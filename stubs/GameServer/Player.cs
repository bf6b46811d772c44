// Stand-in for the game server's player store: one player's state in a JSON data file, in the wire names the
// client reads. "ACCOUNT" holds the login (member number, tokens, guest id), "GAME_DATA" the sections that
// Game/requestGameData answers, "TAKEN_NAMES" the names other players hold, "NAME_WORDS" what recommended
// nicknames are built from, "FACE_ID" the face chosen at character creation, "CLAN" the clan the player created,
// "CLAN_CHAT" what the player said in its chat and "ACKS" what other calls answer, by their path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class Player
    {
        const int InvalidName = 15001, DuplicatedName = 15003;

        // Sections that GameService.LoadGameData reads without a ContainsKey guard, with their empty value.
        static readonly string[] RequiredLists = {
            "PLAY_RECORD", "SKILL_DATA", "USER_INVENTORY", "GEAR_LIST", "PURCHASED_GEARS", "ARCADE_PROGRESS",
            "EQUIPPED_COSTUMES", "EQUIPPED_GEAR_SLOT", "ACHIEVEMENTS", "REPEAT_ACHIEVEMENTS", "COACHES",
            "DIVISION_RANKING", "MATCH_LOG", "SKILL_SLOTS", "PURCHASED_SKILLS", "LEVEL_TABLE", "TUTORIAL_LIST",
            "INGAME_EVENT_LIST", "UNEXPECTEDPOPUP_DATA_LIST", "SHOW_UNEXPECTEDPOPUP_STATUS",
            "USER_UNEXPECTEDPOPUP_STATUS", "GACHA_DISCOUNT_LIST", "PURCHASEINFO_LIST", "CLAN_LEVEL_TABLE",
            "RESOURCE_LIST", "COSTUME_SET_LIST" };
        static readonly string[] RequiredObjects = { "USER_DATA", "TRAINING_DATA", "CHARACTER_STAT", "EQUIPPED_GLOVE" };
        static readonly string[] RequiredInts = { "SUBSCRIPTION_STATUS", "LOSING_STREAK", "LAST_LOGIN_DAY" };

        public readonly string StatePath;
        readonly JsonObject state;
        readonly Random random = new Random();

        /// <summary>Reads statePath when it exists, else the shipped seed file; changes are written to statePath.</summary>
        public Player(string seedPath, string statePath)
        {
            StatePath = statePath;
            state = (JsonObject)JsonNode.Parse(File.ReadAllText(File.Exists(statePath) ? statePath : seedPath));
        }

        JsonObject Section(JsonObject parent, string key)
        {
            var o = parent[key] as JsonObject;
            if (o == null) parent[key] = o = new JsonObject();
            return o;
        }

        JsonObject Account { get { return Section(state, "ACCOUNT"); } }
        JsonObject Data { get { return Section(state, "GAME_DATA"); } }
        JsonObject Profile { get { return Section(Data, "USER_DATA"); } }

        void Save()
        {
            string tmp = StatePath + ".tmp";
            File.WriteAllText(tmp, state.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
            File.Move(tmp, StatePath, true);
        }

        /// <summary>GameAuth/Login: the stored GAME_TOKEN or guest id answers the same member, anything else a new one.</summary>
        public void Login(JsonObject req, Reply reply)
        {
            JsonNode param = Find(req, "LOGIN_PARAM");
            string token = Text(Find(param, "GameToken"));
            string platformId = Text(Find(Find(param, "PlatformInfo"), "PlatformId"));
            JsonObject acc = Account;
            long member = Long(acc["MEMBER_IDX"]);
            bool known = member != 0 && ((token != "" && token == Text(acc["GAME_TOKEN"]))
                || (platformId != "" && platformId == Text(acc["PLATFORM_ID"])));
            if (!known)
            {
                member = Math.Max(Long(acc["NEXT_MEMBER_IDX"]), member + 1);
                acc["MEMBER_IDX"] = member;
                acc["NEXT_MEMBER_IDX"] = member + 1;
                acc["GAME_TOKEN"] = Guid.NewGuid().ToString("N");
                acc["GUEST_TOKEN"] = Guid.NewGuid().ToString("N");
                acc["PLATFORM_ID"] = platformId;
                Save();
            }
            reply.Ack["SESSION_KEY"] = ((long)random.Next(1, int.MaxValue) << 16) + random.Next(0, 65536);
            reply.Ack["MEMBER_IDX"] = member;
            reply.Ack["GAME_TOKEN"] = Text(acc["GAME_TOKEN"]);
            reply.Ack["GUEST_TOKEN"] = Text(acc["GUEST_TOKEN"]);
            reply.Ack["IS_REVIEW_SERVER"] = false;
            reply.Ack["USER_DATA"] = ProfileCopy();
        }

        JsonNode ProfileCopy()
        {
            JsonNode p = Profile.DeepClone();
            p["MEMBER_IDX"] = Long(Account["MEMBER_IDX"]);
            return p;
        }

        /// <summary>Game/requestGameData: every GAME_DATA section, plus empty values for the ones the client requires.</summary>
        public void GameData(Reply reply)
        {
            var ack = (JsonObject)Data.DeepClone();
            foreach (string k in RequiredLists) if (ack[k] == null) ack[k] = new JsonArray();
            foreach (string k in RequiredObjects) if (ack[k] == null) ack[k] = new JsonObject();
            foreach (string k in RequiredInts) if (ack[k] == null) ack[k] = 0;
            if (ack["RANKING_REFRESH_TIME"] == null) ack["RANKING_REFRESH_TIME"] = DateTime.Today.AddDays(1).Ticks;
            ack["USER_DATA"] = ProfileCopy();
            reply.Ack = ack;
        }

        /// <summary>Any other call: the data file's "ACKS" entry for its path (case ignored), else an empty ack.</summary>
        public void Stored(string path, Reply reply)
        {
            var ack = Ack(path);
            if (ack != null) reply.Ack = (JsonObject)ack.DeepClone();
        }

        /// <summary>The data file's "ACKS" entry for a path (case ignored), or null.</summary>
        JsonObject Ack(string path)
        {
            var acks = state["ACKS"] as JsonObject;
            return acks == null ? null : acks.FirstOrDefault(p => string.Equals(p.Key, path, StringComparison.OrdinalIgnoreCase)).Value as JsonObject;
        }

        /// <summary>The recommended clans of the "ACKS" Clan/GetClanRecommendList.</summary>
        IEnumerable<JsonObject> RecommendedClans()
        {
            var ack = Ack("Clan/GetClanRecommendList");
            return ((ack == null ? null : ack["CLAN_LIST"] as JsonArray) ?? new JsonArray()).OfType<JsonObject>();
        }

        /// <summary>Shop/RequestPurchaseShopProduct of a product bought with game money: "ACKS" holds its answer under its
        /// PRODUCT_ID; a product with none there is paid in the store, which the stand-in does not take.</summary>
        public bool StoredPurchase(string path, JsonObject req, Reply reply)
        {
            var byProduct = Ack(path);
            var ack = byProduct == null ? null : byProduct[Text(Find(req, "PRODUCT_ID"))] as JsonObject;
            if (ack == null) return false;
            reply.Ack = (JsonObject)ack.DeepClone();
            return true;
        }

        /// <summary>The "ACKS" entry for a path with the rows of its list whose id is one of those given left out.</summary>
        void StoredWithout(string path, string list, string id, ICollection<long> ids, Reply reply)
        {
            Stored(path, reply);
            var rows = reply.Ack[list] as JsonArray;
            if (rows != null)
                foreach (JsonNode row in rows.Where(r => ids.Contains(Long(Find(r, id)))).ToList()) rows.Remove(row);
        }

        /// <summary>The array under key in o, made empty there when it has none.</summary>
        static JsonArray ArrayIn(JsonObject o, string key)
        {
            var a = o[key] as JsonArray;
            if (a == null) o[key] = a = new JsonArray();
            return a;
        }

        /// <summary>Mail/DownloadMailList: the "ACKS" mail, less the mails deleted.</summary>
        public void MailList(Reply reply)
        {
            StoredWithout("Mail/DownloadMailList", "MAIL_LIST", "MailIdx", (state["DELETED_MAILS"] as JsonArray ?? new JsonArray()).Select(Long).ToList(), reply);
        }

        /// <summary>Mail/DeleteMail: the mail MAIL_IDX leaves the list.</summary>
        public void DeleteMail(JsonObject req, Reply reply)
        {
            ArrayIn(state, "DELETED_MAILS").Add(Long(Find(req, "MAIL_IDX")));
            Save();
        }

        public void UserData(Reply reply)
        {
            reply.Ack["USER_DATA"] = ProfileCopy();
        }

        /// <summary>Character/RequestRecommendNickname: two words of NAME_WORDS that no one holds yet.</summary>
        public void RecommendName(Reply reply)
        {
            JsonObject words = Section(state, "NAME_WORDS");
            var first = (words["FIRST"] as JsonArray ?? new JsonArray()).Select(Text).ToArray();
            var second = (words["SECOND"] as JsonArray ?? new JsonArray()).Select(Text).ToArray();
            string name = "Boxer";
            for (int i = 0; i < 50; i++)
            {
                name = (first.Length > 0 ? first[random.Next(first.Length)] : "Boxer")
                    + (second.Length > 0 ? second[random.Next(second.Length)] : "")
                    + (i < 20 ? "" : random.Next(10, 100).ToString());
                if (NameError(name) == 0) break;
            }
            reply.Ack["USER_NAME"] = name;
        }

        int NameError(string name)
        {
            if (string.IsNullOrWhiteSpace(name) || name.Trim().Length > 16) return InvalidName;
            var taken = state["TAKEN_NAMES"] as JsonArray ?? new JsonArray();
            return taken.Any(n => string.Equals(Text(n), name.Trim(), StringComparison.OrdinalIgnoreCase)) ? DuplicatedName : 0;
        }

        bool CheckName(string name, Reply reply)
        {
            int code = NameError(name);
            if (code == InvalidName) reply.Fail(code, "invalid character name");
            else if (code == DuplicatedName) reply.Fail(code, "duplicated character name");
            return code == 0;
        }

        /// <summary>Character/requestCheckValidateNickname: USER_NAME free or taken.</summary>
        public void CheckName(JsonObject req, Reply reply)
        {
            string name = Text(Find(req, "USER_NAME"));
            if (CheckName(name, reply)) reply.Ack["USER_NAME"] = name.Trim();
        }

        /// <summary>Character/RequestCreateCharacter: USER_NAME, COUNTRY, USER_INTRO_MSG and FACE_ID into the profile.</summary>
        public void CreateCharacter(JsonObject req, Reply reply)
        {
            string name = Text(Find(req, "USER_NAME"));
            if (!CheckName(name, reply)) return;
            JsonObject p = Profile;
            p["USER_NAME"] = name.Trim();
            foreach (string key in new[] { "COUNTRY", "USER_INTRO_MSG" })
                if (Find(req, key) != null) p[key] = Text(Find(req, key));
            if (Find(req, "FACE_ID") != null) state["FACE_ID"] = Long(Find(req, "FACE_ID"));
            Save();
            reply.Ack["USER_DATA"] = ProfileCopy();
            reply.Ack["FACE_ID"] = Long(state["FACE_ID"]);
        }

        /// <summary>UserData/ChangeUserName: same rules as creation.</summary>
        public void ChangeName(JsonObject req, Reply reply)
        {
            string name = Text(Find(req, "USER_NAME"));
            if (!CheckName(name, reply)) return;
            Profile["USER_NAME"] = name.Trim();
            Save();
            reply.Ack["USER_DATA"] = ProfileCopy();
        }

        /// <summary>Clan/CreateClan: the player's clan ("CLAN") from CLAN_NAME, SYMBOL_MARK_ID, NOTICE and IS_AUTO_JOIN, with the
        /// player as its master and only member; the profile's CLAN_IDX names it.</summary>
        public void CreateClan(JsonObject req, Reply reply)
        {
            const long clanIdx = 1001;
            long member = Long(Account["MEMBER_IDX"]);
            var info = new JsonObject { ["ClanIdx"] = clanIdx, ["MasterMemberIdx"] = member, ["MasterMembmerName"] = Text(Profile["USER_NAME"]),
                ["Name"] = Text(Find(req, "CLAN_NAME")),
                ["Notice"] = Text(Find(req, "NOTICE")), ["SymbolMarkId"] = Text(Find(req, "SYMBOL_MARK_ID")), ["Level"] = 1,
                ["MemberCount"] = 1, ["AutoJoin"] = Text(Find(req, "IS_AUTO_JOIN")) == "true" };
            var me = new JsonObject { ["MemberIdx"] = member, ["Name"] = Text(Profile["USER_NAME"]), ["Country"] = Text(Profile["COUNTRY"]),
                ["Introduction"] = Text(Profile["USER_INTRO_MSG"]) };
            state["CLAN"] = new JsonObject { ["CLAN_INFO"] = info, ["CLAN_MEMBER_LIST"] = new JsonArray(me) };
            Profile["CLAN_IDX"] = clanIdx;
            Save();
            MyClan(reply);
            reply.Ack["USER_DATA"] = ProfileCopy();
        }

        /// <summary>Clan/JoinClanMember: a recommended clan (the "ACKS" Clan/GetClanRecommendList) that takes members at once
        /// becomes the player's clan, its master and the player its members (RESULT_CODE 1); another files a request (0).</summary>
        public void JoinClan(JsonObject req, Reply reply)
        {
            long clanIdx = Long(Find(req, "CLAN_IDX"));
            var clan = RecommendedClans().FirstOrDefault(c => Long(c["ClanIdx"]) == clanIdx);
            if (clan == null) { reply.Fail(1, "no such clan"); return; }
            if (Text(clan["AutoJoin"]) != "true") { reply.Ack["RESULT_CODE"] = 0; return; }
            var info = (JsonObject)clan.DeepClone();
            info["MemberCount"] = Long(info["MemberCount"]) + 1;
            var master = new JsonObject { ["MemberIdx"] = Long(clan["MasterMemberIdx"]), ["Name"] = Text(clan["MasterMembmerName"]) };
            var me = new JsonObject { ["MemberIdx"] = Long(Account["MEMBER_IDX"]), ["Name"] = Text(Profile["USER_NAME"]), ["Country"] = Text(Profile["COUNTRY"]) };
            state["CLAN"] = new JsonObject { ["CLAN_INFO"] = info, ["CLAN_MEMBER_LIST"] = new JsonArray(master, me) };
            Profile["CLAN_IDX"] = clanIdx;
            Save();
            MyClan(reply);
            reply.Ack["RESULT_CODE"] = 1;
        }

        /// <summary>Clan/LeaveClanMember: the player has no clan any more.</summary>
        public void LeaveClan(Reply reply)
        {
            state.Remove("CLAN");
            Profile["CLAN_IDX"] = 0;
            Save();
        }

        /// <summary>Clan/GetClanJoinRecvList: the "ACKS" requests to join, less those already members of the player's clan or rejected.</summary>
        public void ClanJoinRequests(Reply reply)
        {
            var members = (Find(state["CLAN"], "CLAN_MEMBER_LIST") as JsonArray ?? new JsonArray()).Select(m => Long(Find(m, "MemberIdx")))
                .Concat((Find(state["CLAN"], "REJECTED") as JsonArray ?? new JsonArray()).Select(Long)).ToList();
            StoredWithout("Clan/GetClanJoinRecvList", "JOIN_LIST", "FromMemberIdx", members, reply);
        }

        /// <summary>Clan/AcceptClanMember: the requester TARGET_MEMBER_IDX (of Clan/GetClanJoinRecvList) becomes a member of the
        /// player's clan.</summary>
        public void AcceptClanMember(JsonObject req, Reply reply)
        {
            long target = Long(Find(req, "TARGET_MEMBER_IDX"));
            var requests = new Reply();
            ClanJoinRequests(requests);
            var join = (requests.Ack["JOIN_LIST"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().FirstOrDefault(j => Long(j["FromMemberIdx"]) == target);
            var clan = state["CLAN"] as JsonObject;
            if (join == null || clan == null) { reply.Fail(1, "no such request"); return; }
            ((JsonArray)clan["CLAN_MEMBER_LIST"]).Add(new JsonObject { ["MemberIdx"] = target, ["Name"] = Text(join["MemberName"]), ["Country"] = Text(join["Country"]) });
            clan["CLAN_INFO"]["MemberCount"] = Long(clan["CLAN_INFO"]["MemberCount"]) + 1;
            Save();
            MyClan(reply);
        }

        /// <summary>Clan/RejectClanMember: the request of TARGET_MEMBER_IDX leaves the join list (the clan's "REJECTED").</summary>
        public void RejectClanMember(JsonObject req, Reply reply)
        {
            var clan = state["CLAN"] as JsonObject;
            if (clan == null) { reply.Fail(1, "no clan"); return; }
            ArrayIn(clan, "REJECTED").Add(Long(Find(req, "TARGET_MEMBER_IDX")));
            Save();
        }

        /// <summary>Clan/ExpelClanMember: TARGET_MEMBER_IDX leaves the player's clan; Clan/DelegateClanMaster: he becomes its master.</summary>
        public void ChangeClanMember(JsonObject req, Reply reply, bool expel)
        {
            long target = Long(Find(req, "TARGET_MEMBER_IDX"));
            var clan = state["CLAN"] as JsonObject;
            var member = clan == null ? null : ((JsonArray)clan["CLAN_MEMBER_LIST"]).OfType<JsonObject>().FirstOrDefault(m => Long(m["MemberIdx"]) == target);
            if (member == null) { reply.Fail(1, "no such member"); return; }
            if (expel)
            {
                ((JsonArray)clan["CLAN_MEMBER_LIST"]).Remove(member);
                clan["CLAN_INFO"]["MemberCount"] = Long(clan["CLAN_INFO"]["MemberCount"]) - 1;
            }
            else
            {
                clan["CLAN_INFO"]["MasterMemberIdx"] = target;
                clan["CLAN_INFO"]["MasterMembmerName"] = Text(member["Name"]);
            }
            Save();
            MyClan(reply);
        }

        /// <summary>Clan/ChangeClanName and Clan/ChangeSymbolMark: the player's clan takes CLAN_NAME (its Name) or SYMBOL_MARK_ID.</summary>
        public void ChangeClanInfo(JsonObject req, Reply reply, string field, string key)
        {
            var clan = state["CLAN"] as JsonObject;
            if (clan == null) { reply.Fail(1, "no clan"); return; }
            clan["CLAN_INFO"][field] = Text(Find(req, key)).Trim();
            Save();
            MyClan(reply);
            reply.Ack["USER_DATA"] = ProfileCopy();
        }

        /// <summary>Clan/SearchClan: the recommended clan (the "ACKS" Clan/GetClanRecommendList) of that CLAN_NAME, else none.</summary>
        public void SearchClan(JsonObject req, Reply reply)
        {
            string name = Text(Find(req, "CLAN_NAME")).Trim();
            var clan = RecommendedClans().FirstOrDefault(c => string.Equals(Text(c["Name"]), name, StringComparison.OrdinalIgnoreCase));
            if (clan != null) reply.Ack["CLAN_INFO"] = clan.DeepClone();
        }

        /// <summary>Clan/GetMyClanInfo: the "ACKS" entry with the player's clan in it.</summary>
        public void MyClan(Reply reply)
        {
            Stored("Clan/GetMyClanInfo", reply);
            var clan = state["CLAN"] as JsonObject;
            if (clan != null)
                foreach (var kv in clan) reply.Ack[kv.Key] = kv.Value.DeepClone();
        }

        /// <summary>Clan/RequestGetClanChatList and Clan/RequestSendClanChat: the "ACKS" chat list with the player's own
        /// messages ("CLAN_CHAT") after it; a sent MESSAGE is added first.</summary>
        public void ClanChat(JsonObject req, Reply reply, bool send)
        {
            var mine = ArrayIn(state, "CLAN_CHAT");
            if (send)
            {
                long member = Long(Account["MEMBER_IDX"]);
                var clan = state["CLAN"] as JsonObject;
                bool master = clan != null && Long(Find(clan["CLAN_INFO"], "MasterMemberIdx")) == member;
                mine.Add(new JsonObject { ["Grade"] = master ? 2 : 0, ["Id"] = Text(Profile["USER_NAME"]), ["Message"] = Text(Find(req, "MESSAGE")),
                    ["dateTime"] = DateTime.UtcNow.ToString("s"), ["member_idx"] = member });
                Save();
            }
            Stored("Clan/RequestGetClanChatList", reply);
            var list = ArrayIn(reply.Ack, "CHAT_LIST_RESULT");
            foreach (JsonNode m in mine) list.Add(m.DeepClone());
        }

        /// <summary>GameItem/requestUpdateGearSlot and GameItem/requestReleaseGearSlot: the glove GEAR_SN goes into (or leaves) the
        /// slot SLOT_IDX of GAME_DATA's EQUIPPED_GEAR_SLOT; the answer carries the slot.</summary>
        public void GearSlot(JsonObject req, Reply reply, bool release)
        {
            var slots = ArrayIn(Data, "EQUIPPED_GEAR_SLOT");
            long idx = Long(Find(req, "SLOT_IDX"));
            var slot = slots.OfType<JsonObject>().FirstOrDefault(o => Long(o["SlotIdx"]) == idx);
            if (slot == null) slots.Add(slot = new JsonObject { ["SlotIdx"] = idx, ["MainSlot"] = false });
            slot["EquippedGearSN"] = release ? 0 : Long(Find(req, "GEAR_SN"));
            Save();
            reply.Ack["CHANGED_GEAR_SLOT"] = slot.DeepClone();
        }

        /// <summary>test/testChangeMoney: GOLD_DELTA and CASH_DELTA added to the profile's GOLD and CASH.</summary>
        public void ChangeMoney(JsonObject req, Reply reply)
        {
            JsonObject p = Profile;
            p["GOLD"] = Math.Max(0, Long(p["GOLD"]) + Long(Find(req, "GOLD_DELTA")));
            p["CASH"] = Math.Max(0, Long(p["CASH"]) + Long(Find(req, "CASH_DELTA")));
            Save();
            reply.Ack["USER_DATA"] = ProfileCopy();
        }

        // The client's own classes choose the wire names of a few fields (PlatformInfo's), so lookups ignore case and '_'.
        static JsonNode Find(JsonNode node, string key)
        {
            var o = node as JsonObject;
            if (o == null) return null;
            string want = key.Replace("_", "").ToLowerInvariant();
            foreach (var kv in o)
                if (kv.Key.Replace("_", "").ToLowerInvariant() == want) return kv.Value;
            return null;
        }

        static string Text(JsonNode n)
        {
            var v = n as JsonValue;
            if (v == null) return "";
            string s;
            return v.TryGetValue(out s) ? s : v.ToJsonString();
        }

        static long Long(JsonNode n)
        {
            long l;
            var v = n as JsonValue;
            return v != null && long.TryParse(Text(v), out l) ? l : 0;
        }
    }
}
