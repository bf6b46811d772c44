// Stand-in for the game's server: answers the client's `POST /Controller/Action` calls on 127.0.0.1 with
// {"RESULT_CODE", "RESULT_MSG", "ACK"} (0 = success) and serves the resource files under /res/.
// Usage: GameServer [port] [resFolder] [dataFile]   (or env GAMESERVER_PORT, GAMESERVER_RES, GAMESERVER_DATA)
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class Program
    {
        static int port;
        static string resDir;
        static Player player;

        public static int Main(string[] args)
        {
            port = int.Parse(Arg(args, 0, "GAMESERVER_PORT") ?? "18080");
            string dataArg = Arg(args, 2, "GAMESERVER_DATA");
            string home = typeof(Program).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
                .Where(a => a.Key == "GameServerDir").Select(a => a.Value).FirstOrDefault() ?? Directory.GetCurrentDirectory();
            player = dataArg != null
                ? new Player(Path.GetFullPath(dataArg), Path.GetFullPath(dataArg))
                : new Player(Path.Combine(home, "player.json"), Path.Combine(home, "player.state.json"));

            string resArg = Arg(args, 1, "GAMESERVER_RES");
            resDir = resArg != null ? Path.GetFullPath(resArg) : DefaultResDir(Path.GetDirectoryName(player.StatePath));

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("GameServer listening on http://127.0.0.1:{0}/ data={1} res={2}", port, player.StatePath, resDir);
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                try { Handle(ctx); }
                catch (Exception e) { Console.WriteLine("error: " + e.Message); }
                finally { try { ctx.Response.Close(); } catch (Exception) { } }
            }
        }

        static string Arg(string[] args, int i, string env)
        {
            if (args.Length > i && args[i].Length > 0) return args[i];
            string v = Environment.GetEnvironmentVariable(env);
            return string.IsNullOrEmpty(v) ? null : v;
        }

        // <repo>/001_Champion/Resources/res, found above the data file's folder, else under the current folder.
        static string DefaultResDir(string from)
        {
            for (var d = new DirectoryInfo(from); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "001_Champion")))
                    return Path.Combine(d.FullName, "001_Champion", "Resources", "res");
            return Path.Combine(Directory.GetCurrentDirectory(), "001_Champion", "Resources", "res");
        }

        static void Handle(HttpListenerContext ctx)
        {
            string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath).TrimStart('/');
            if (path == "res" || path.StartsWith("res/", StringComparison.Ordinal))
            {
                int status = ServeFile(ctx.Response, path.Length > 4 ? path.Substring(4) : "");
                Console.WriteLine("{0} /{1} -> {2}", ctx.Request.HttpMethod, path, status);
                return;
            }

            string text;
            using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) text = reader.ReadToEnd();
            JsonObject req = null;
            try { req = JsonNode.Parse(text) as JsonObject; } catch (Exception) { }

            var reply = new Reply();
            try { Dispatch(path, req ?? new JsonObject(), reply); }
            catch (Exception e) { reply.Fail(1, "server stand-in error: " + e.Message); }

            var answer = new JsonObject { ["RESULT_CODE"] = reply.Code, ["RESULT_MSG"] = reply.Message, ["ACK"] = reply.Ack };
            // "{SERVER}" in the data file stands for this server's own address (the URLs it gives, like a replay's)
            byte[] body = Encoding.UTF8.GetBytes(answer.ToJsonString().Replace("{SERVER}", "http://127.0.0.1:" + port));
            ctx.Response.StatusCode = 200;
            ctx.Response.ContentType = "application/json";
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            Console.WriteLine("{0} /{1} -> {2}", ctx.Request.HttpMethod, path, reply.Code);
        }

        static void Dispatch(string path, JsonObject req, Reply reply)
        {
            string p = path.ToLowerInvariant();
            if (p == "public/requestresourcesinfo")
            {
                reply.Ack["RESOURCES_URL"] = "http://127.0.0.1:" + port + "/res";
                reply.Ack["RESOURCES_KEY"] = "";
            }
            else if (p == "shop/requestpurchaseshopproduct" && player.StoredPurchase(path, req, reply)) { }
            else if ((p.StartsWith("bill/") && p != "bill/downloadbillgoodsinformation")
                || p.StartsWith("shop/requestpurchase") || p == "gameitem/purchasegameshopproduct")
                reply.Fail(98601, "The purchase was not paid: the server stand-in takes no payments.");
            else if (p == "gameauth/login") player.Login(req, reply);
            else if (p == "game/requestgamedata") player.GameData(reply);
            else if (p == "character/requestrecommendnickname") player.RecommendName(reply);
            else if (p == "character/requestcheckvalidatenickname") player.CheckName(req, reply);
            else if (p == "character/requestcreatecharacter") player.CreateCharacter(req, reply);
            else if (p == "userdata/changeusername") player.ChangeName(req, reply);
            else if (p == "userdata/downloaduserdata") player.UserData(reply);
            else if (p == "test/testchangemoney") player.ChangeMoney(req, reply);
            else if (p == "mail/downloadmaillist") player.MailList(reply);
            else if (p == "mail/deletemail") player.DeleteMail(req, reply);
            else if (p == "clan/createclan") player.CreateClan(req, reply);
            else if (p == "clan/getmyclaninfo") player.MyClan(reply);
            else if (p == "clan/joinclanmember") player.JoinClan(req, reply);
            else if (p == "clan/searchclan") player.SearchClan(req, reply);
            else if (p == "clan/leaveclanmember") player.LeaveClan(reply);
            else if (p == "clan/getclanjoinrecvlist") player.ClanJoinRequests(reply);
            else if (p == "clan/acceptclanmember") player.AcceptClanMember(req, reply);
            else if (p == "clan/rejectclanmember") player.RejectClanMember(req, reply);
            else if (p == "clan/changeclanname") player.ChangeClanInfo(req, reply, "Name", "CLAN_NAME");
            else if (p == "clan/changesymbolmark") player.ChangeClanInfo(req, reply, "SymbolMarkId", "SYMBOL_MARK_ID");
            else if (p == "clan/expelclanmember" || p == "clan/delegateclanmaster") player.ChangeClanMember(req, reply, p == "clan/expelclanmember");
            else if (p == "clan/requestgetclanchatlist" || p == "clan/requestsendclanchat") player.ClanChat(req, reply, p == "clan/requestsendclanchat");
            else if (p == "gameitem/requestupdategearslot" || p == "gameitem/requestreleasegearslot") player.GearSlot(req, reply, p == "gameitem/requestreleasegearslot");
            else player.Stored(path, reply);
        }

        static int ServeFile(HttpListenerResponse res, string rel)
        {
            string root = Path.GetFullPath(resDir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string file = Path.GetFullPath(Path.Combine(root, rel));
            if (!file.StartsWith(root, StringComparison.Ordinal) || !File.Exists(file))
            {
                res.StatusCode = 404;
                return 404;
            }
            byte[] data = File.ReadAllBytes(file);
            res.StatusCode = 200;
            res.ContentType = "application/octet-stream";
            res.ContentLength64 = data.Length;
            res.OutputStream.Write(data, 0, data.Length);
            return 200;
        }
    }

    /// <summary>What a call answers: success with an empty ack unless a handler says otherwise.</summary>
    public class Reply
    {
        public int Code;
        public string Message = "";
        public JsonObject Ack = new JsonObject();

        public void Fail(int code, string message)
        {
            Code = code;
            Message = message;
            Ack = new JsonObject();
        }
    }
}
