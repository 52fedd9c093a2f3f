// Stand-in for the game's server and account centre: HTTP on 127.0.0.1, the account centre's .pf form posts and the game's XORed/gzipped "/new" module posts.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace GameServer
{
    // Game server, POST /new: the body is XORed with Key (and gzipped first when the client's IsWithGZip is on);
    // it holds a JSON array without its brackets: `channel, module, params...` or `"M", module, [[channel, sub, params...], ...]`.
    // The answer is <replies>/<module>.json (read at each request; // comments allowed), encoded the same way as the request.
    // A reply is the array the client reads, starting with the module id NetWork dispatches on, which may differ from
    // the request's ([886, msg, 0, tag] alerts, [887, msg, moduleId] pops a message).
    // Substitution: a JSON string that is exactly one of these tokens is replaced:
    //   "$1".."$9"  the request's Nth parameter (for an "M" request, the Nth sub-request's parameters as an array);
    //   "$N.M"      the Mth element of that Nth parameter (an "M" request's Nth sub-request's Mth parameter);
    //   "$role"     1 when the account that logged in on this channel (param 1 of 1000/1001/1003 = loginId) has a role, else 0;
    //   "$name", "$loginId", "$usercode"  that role's nickname (set by create role 1001), its loginId and usercode.
    // No file: [module]; an "M" request without its own file: [module, reply of sub 1 without its id, reply of sub 2 ...].
    // Push(module, json) or POST /push/<module> (body = the JSON): answers the next request for that module (0 = any) instead.
    // Account centre, POST /<name>.pf (form fields): built-in answers; <replies>/<name>.json, when present, is the answer as is;
    // Push("<name>.pf", json) or POST /push/<name>.pf answers the next post to it instead.
    // Optional <replies>/accounts.json: [{"usercode": "...", "password": "...", "role": "nickname or null", "flag": false}].
    public class Server
    {
        public const string Key = "XOR_KEY_PLACEHOLDER";

        class Account
        {
            public string Usercode, Password, LoginId, Role;
            public bool Flag;
        }

        static readonly JsonSerializerOptions Out = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static readonly JsonDocumentOptions In = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };

        readonly object gate = new object();
        readonly Dictionary<string, Account> byCode = new Dictionary<string, Account>();
        readonly Dictionary<string, Account> byLoginId = new Dictionary<string, Account>();
        readonly Dictionary<string, string> channels = new Dictionary<string, string>();
        readonly Dictionary<int, Queue<string>> pushes = new Dictionary<int, Queue<string>>();
        readonly Dictionary<string, Queue<string>> centerPushes = new Dictionary<string, Queue<string>>();
        HttpListener listener;
        int guests, lastLoginId = 100000;

        public int Port { get; private set; }
        public string Replies { get; private set; }
        public bool Gzip { get; set; }
        public Action<string> Log = s => Console.WriteLine(s);
        public string Address { get { return "http://127.0.0.1:" + Port; } }

        public Server(int port, string repliesDir)
        {
            Port = port;
            Replies = Path.GetFullPath(repliesDir ?? FindReplies());
        }

        public static string FindReplies()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    if (File.Exists(Path.Combine(d.FullName, "GameServer.csproj")))
                        return Path.Combine(d.FullName, "replies");
                    var p = Path.Combine(d.FullName, "stubs", "GameServer", "replies");
                    if (Directory.Exists(p))
                        return p;
                }
            }
            return "replies";
        }

        public void Start()
        {
            if (Port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            var file = Path.Combine(Replies, "accounts.json");
            if (File.Exists(file))
            {
                foreach (var a in JsonNode.Parse(File.ReadAllText(file), null, In).AsArray())
                {
                    var acc = AddAccount((string)a["usercode"], (string)a["password"] ?? string.Empty);
                    acc.Role = (string)a["role"];
                    acc.Flag = a["flag"] != null && (bool)a["flag"];
                }
            }
            listener = new HttpListener();
            listener.Prefixes.Add(Address + "/");
            listener.Start();
            Task.Run(Loop);
        }

        public void Stop()
        {
            if (listener == null)
                return;
            listener.Stop();
            listener.Close();
            listener = null;
        }

        public void Push(int module, string json)
        {
            lock (gate)
            {
                if (!pushes.TryGetValue(module, out var q))
                    pushes[module] = q = new Queue<string>();
                q.Enqueue(json);
            }
        }

        public void Push(string centerPage, string json)
        {
            lock (gate)
            {
                var name = Path.GetFileNameWithoutExtension(centerPage);
                if (!centerPushes.TryGetValue(name, out var q))
                    centerPushes[name] = q = new Queue<string>();
                q.Enqueue(json);
            }
        }

        async Task Loop()
        {
            var l = listener;
            while (l.IsListening)
            {
                HttpListenerContext c;
                try
                {
                    c = await l.GetContextAsync();
                }
                catch (Exception)
                {
                    break;
                }
                _ = Task.Run(() => Handle(c));
            }
        }

        void Handle(HttpListenerContext c)
        {
            var res = c.Response;
            byte[] reply;
            try
            {
                var ms = new MemoryStream();
                c.Request.InputStream.CopyTo(ms);
                var body = ms.ToArray();
                var path = c.Request.Url.AbsolutePath.TrimEnd('/');
                if (path == "/new")
                    reply = Game(body);
                else if (path.StartsWith("/push/"))
                {
                    if (path.EndsWith(".pf"))
                        Push(path.Substring(6), Encoding.UTF8.GetString(body));
                    else
                        Push(int.Parse(path.Substring(6)), Encoding.UTF8.GetString(body));
                    Log("push " + path.Substring(6));
                    reply = Encoding.UTF8.GetBytes("{}");
                }
                else if (path.EndsWith(".pf"))
                    reply = Encoding.UTF8.GetBytes(Center(Path.GetFileNameWithoutExtension(path), Form(body)));
                else
                {
                    Log("404 " + path);
                    res.StatusCode = 404;
                    reply = Array.Empty<byte>();
                }
            }
            catch (Exception e)
            {
                Log("error " + c.Request.Url.AbsolutePath + ": " + e.Message);
                res.StatusCode = 500;
                reply = Encoding.UTF8.GetBytes(e.Message);
            }
            try
            {
                res.ContentType = "text/plain; charset=utf-8";
                res.ContentLength64 = reply.Length;
                res.OutputStream.Write(reply, 0, reply.Length);
                res.Close();
            }
            catch (Exception)
            {
            }
        }

        // ---- game server ----

        static void Xor(byte[] bs)
        {
            var ks = Encoding.UTF8.GetBytes(Key);
            for (int i = 0; i < bs.Length; i++)
                bs[i] ^= ks[i % ks.Length];
        }

        byte[] Game(byte[] body)
        {
            var bs = (byte[])body.Clone();
            Xor(bs);
            bool gz = bs.Length > 1 && bs[0] == 0x1f && bs[1] == 0x8b;
            if (gz)
            {
                var o = new MemoryStream();
                using (var z = new GZipStream(new MemoryStream(bs), CompressionMode.Decompress))
                    z.CopyTo(o);
                bs = o.ToArray();
            }
            var text = Encoding.UTF8.GetString(bs);
            var req = JsonNode.Parse("[" + text + "]").AsArray();
            int id = (int)req[1];
            string channel;
            List<JsonNode> args;
            List<KeyValuePair<int, List<JsonNode>>> subs = null;
            if ((string)req[0] == "M")
            {
                subs = req[2].AsArray().Select(s => new KeyValuePair<int, List<JsonNode>>((int)s[1], s.AsArray().Skip(2).ToList())).ToList();
                channel = req[2].AsArray().Select(s => (string)s[0]).FirstOrDefault();
                args = subs.Select(s => (JsonNode)new JsonArray(s.Value.Select(n => n?.DeepClone()).ToArray())).ToList();
            }
            else
            {
                channel = (string)req[0];
                args = req.Skip(2).ToList();
            }
            Log("/new " + id + (subs != null ? " M(" + string.Join(",", subs.Select(s => s.Key)) + ")" : string.Empty)
                + (gz ? " gzip " : " ") + Short(string.Join(",", args.Select(a => a?.ToJsonString(Out) ?? "null"))));
            Account acc;
            lock (gate)
            {
                if ((id == 1000 || id == 1001 || id == 1003) && args.Count > 0 && args[0] != null)
                {
                    var loginId = args[0].ToString();
                    if (!byLoginId.TryGetValue(loginId, out acc))
                        byLoginId[loginId] = acc = new Account { LoginId = loginId, Usercode = loginId };
                    if (id == 1001 && args.Count > 2)
                        acc.Role = args[2].ToString();
                    channels[channel] = loginId;
                }
                acc = channels.TryGetValue(channel ?? string.Empty, out var lid) ? byLoginId[lid] : null;
            }
            var reply = Encoding.UTF8.GetBytes(Reply(id, args, subs, acc, true));
            if (gz)
            {
                var o = new MemoryStream();
                using (var z = new GZipStream(o, CompressionLevel.Fastest, true))
                    z.Write(reply, 0, reply.Length);
                reply = o.ToArray();
            }
            Xor(reply);
            return reply;
        }

        string Reply(int id, List<JsonNode> args, List<KeyValuePair<int, List<JsonNode>>> subs, Account acc, bool top)
        {
            string text = null;
            if (top)
            {
                lock (gate)
                {
                    foreach (var k in new[] { id, 0 })
                        if (text == null && pushes.TryGetValue(k, out var q) && q.Count > 0)
                            text = q.Dequeue();
                }
            }
            var file = Path.Combine(Replies, id + ".json");
            if (text == null && File.Exists(file))
                text = File.ReadAllText(file);
            if (text == null && subs != null)
            {
                var all = new JsonArray(JsonValue.Create(id));
                foreach (var s in subs)
                {
                    var r = JsonNode.Parse(Reply(s.Key, s.Value, null, acc, false)).AsArray();
                    r.RemoveAt(0);
                    all.Add(r);
                }
                return all.ToJsonString(Out);
            }
            if (text == null)
                return "[" + id + "]";
            return Subst(JsonNode.Parse(text, null, In), args, acc).ToJsonString(Out);
        }

        static JsonNode Subst(JsonNode n, List<JsonNode> args, Account acc)
        {
            if (n is JsonArray a)
            {
                for (int i = 0; i < a.Count; i++)
                {
                    var r = Subst(a[i], args, acc);
                    if (r != a[i])
                        a[i] = r;
                }
            }
            else if (n is JsonObject o)
            {
                foreach (var k in o.Select(p => p.Key).ToList())
                {
                    var r = Subst(o[k], args, acc);
                    if (r != o[k])
                        o[k] = r;
                }
            }
            else if (n is JsonValue v && v.TryGetValue(out string s) && s.StartsWith("$"))
            {
                if (s.Length == 2 && char.IsDigit(s[1]) && s[1] - '0' >= 1 && s[1] - '0' <= args.Count)
                    return args[s[1] - '1']?.DeepClone();
                if (s.Length == 4 && s[2] == '.' && s[1] >= '1' && s[1] - '0' <= args.Count && args[s[1] - '1'] is JsonArray sub && s[3] >= '1' && s[3] - '0' <= sub.Count)
                    return sub[s[3] - '1']?.DeepClone();
                switch (s)
                {
                    case "$role": return JsonValue.Create(acc != null && acc.Role != null ? 1 : 0);
                    case "$name": return JsonValue.Create(acc?.Role ?? string.Empty);
                    case "$loginId": return JsonValue.Create(acc?.LoginId ?? string.Empty);
                    case "$usercode": return JsonValue.Create(acc?.Usercode ?? string.Empty);
                }
            }
            return n;
        }

        static string Short(string s)
        {
            return s.Length > 120 ? s.Substring(0, 120) + "..." : s;
        }

        // ---- account centre ----

        static Dictionary<string, string> Form(byte[] body)
        {
            var text = Encoding.UTF8.GetString(body).Trim();
            var f = new Dictionary<string, string>();
            if (text.StartsWith("{"))
            {
                foreach (var p in JsonNode.Parse(text).AsObject())
                    f[p.Key] = p.Value?.ToString();
                return f;
            }
            foreach (var pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                f[WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return f;
        }

        Account AddAccount(string usercode, string password)
        {
            while (byLoginId.ContainsKey((++lastLoginId).ToString()))
            {
            }
            var acc = new Account { Usercode = usercode, Password = password, LoginId = lastLoginId.ToString() };
            byCode[usercode] = acc;
            byLoginId[acc.LoginId] = acc;
            return acc;
        }

        static string Fail(string message)
        {
            return new JsonObject { ["successFlag"] = false, ["message"] = message }.ToJsonString(Out);
        }

        static string Ok(Account a)
        {
            return new JsonObject { ["loginId"] = a.LoginId, ["usercode"] = a.Usercode, ["flag"] = a.Flag }.ToJsonString(Out);
        }

        string Center(string name, Dictionary<string, string> f)
        {
            Log(name + ".pf " + string.Join(" ", f.Where(p => p.Key != "password").Select(p => p.Key + "=" + p.Value)));
            lock (gate)
            {
                if (centerPushes.TryGetValue(name, out var pushed) && pushed.Count > 0)
                    return JsonNode.Parse(pushed.Dequeue(), null, In).ToJsonString(Out);
            }
            var file = Path.Combine(Replies, name + ".json");
            if (File.Exists(file))
                return JsonNode.Parse(File.ReadAllText(file), null, In).ToJsonString(Out);
            f.TryGetValue("usercode", out var code);
            f.TryGetValue("password", out var password);
            lock (gate)
            {
                switch (name)
                {
                    case "gameclient":
                        return "{\"successFlag\":false}";
                    case "announcementlist":
                        return "{\"data\":[]}";
                    case "serverlist":
                        int.TryParse(f.TryGetValue("gameid", out var g) ? g : null, out var gameid);
                        var server = new JsonObject { ["serverId"] = 1, ["Gameid"] = gameid, ["servername"] = "127.0.0.1:" + Port, ["serveraddress"] = Address, ["status"] = 1, ["time"] = string.Empty };
                        return new JsonObject { ["gzip"] = Gzip, ["data"] = new JsonArray(server) }.ToJsonString(Out);
                    case "userregister":
                        if (string.IsNullOrEmpty(code) || string.IsNullOrEmpty(password))
                            return Fail("账号和密码不能为空");
                        if (byCode.ContainsKey(code))
                            return Fail("该账号已被注册");
                        return Ok(AddAccount(code, password));
                    case "userlogin":
                        if (code == null || !byCode.TryGetValue(code, out var acc) || acc.Password != password)
                            return Fail("账号或密码错误");
                        return Ok(acc);
                    case "anonymouslogin":
                        return Ok(AddAccount("guest" + ++guests, "123456"));
                    case "tencentuserlogin":
                    case "i4login":
                    case "uclogin":
                    case "vivologin":
                        var open = name + "_" + (f.TryGetValue("openid", out var o) ? o : f.TryGetValue("token", out o) ? o : f.TryGetValue("sid", out o) ? o : string.Empty);
                        return Ok(byCode.TryGetValue(open, out var third) ? third : AddAccount(open, string.Empty));
                    case "clientIdfa":
                        return "{\"step\":\"1\"}";
                    default:
                        return Fail("unpaid");
                }
            }
        }
    }
}
