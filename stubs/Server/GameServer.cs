// Stand-in for the game server, the outside party behind the config's ServerCallsUri and PingUri.
// It is a small HTTP server on 127.0.0.1. It answers the ping, and answers the client's batched
// remote actions with plain data built from each request, with the data files of a folder when
// one is named (DbUpdatesDir), and with an asset pack when a folder of assets is named (AssetPackDir).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Xml;

namespace Stubs
{
    /// <summary>
    /// POST /call takes {"query": gzip+base64 of [{"action","callId","param"}], "compressed", "inject"?}
    /// and returns {"compressed": true, "response": gzip+base64 of [{"success","callId","response"}]}.
    /// GET /ping answers "pong"; GET /assets/NAME gives the file NAME of AssetPackDir.
    /// </summary>
    public class GameServer
    {
        /// <summary>The client clock may be this far from the server's for isOnTime to be true.</summary>
        public static readonly TimeSpan OnTimeTolerance = TimeSpan.FromMinutes(10);

        private static readonly string[] botNames = { "Bolt", "Pixel", "Nano" };
        // The game's starting skin (MobiStateSaver), whose items every client has.
        private const string StartSkin = "{\"bg\":\"skin_bg_565656\",\"h\":{\"s\":\"skin_hair_57\",\"a\":\"\"},\"e\":{\"s\":\"\",\"a\":\"\"},"
            + "\"el\":{\"s\":\"skin_eye_20\",\"a\":\"\"},\"er\":{\"s\":\"skin_eye_20\",\"a\":\"\"},\"n\":{\"s\":\"skin_nose_52\",\"a\":\"\"},\"m\":{\"s\":\"skin_mouth_2\",\"a\":\"\"}}";
        private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private class Fighter
        {
            public string Mid;
            public int Power, Resistance, Agility, Intelligence, Level, Life;
        }

        private class ActionError : Exception
        {
            public readonly int Code;
            public ActionError(int code, string message) : base(message) { Code = code; }
        }

        private readonly int port;
        private readonly object sync = new object();
        // Tokens given by getToken during this run, by mobi id.
        private readonly Dictionary<string, string> tokens = new Dictionary<string, string>();
        // The last skin each mobi sent with updateMobiState.
        private readonly Dictionary<string, JsonNode> skins = new Dictionary<string, JsonNode>();
        // The Facebook friend ids each mobi sent with getClassifiedMobisIDs (the game sends each one once).
        private Dictionary<string, List<string>> fbFriends = new Dictionary<string, List<string>>();
        private HttpListener listener;
        private int fightCount;

        /// <param name="port">Loopback port; 0 picks a free one.</param>
        public GameServer(int port)
        {
            this.port = port;
        }

        /// <summary>While false the server drops every request unanswered, as when it is down. Only a test sets it.</summary>
        public volatile bool Answering = true;

        /// <summary>When set (by a test or the Player's --force-update), checkAppUpdate tells of a newer store version that must be installed.</summary>
        public volatile bool ForceAppUpdate;

        /// <summary>When set, the store version checkAppUpdate reports (else the client's own, 0.1 more when ForceAppUpdate is set).</summary>
        public double? StoreVersion;

        /// <summary>
        /// When set, a folder of data files in the bundled db*.json format: getVersions announces each
        /// with a higher version than the client's (the seconds from 2020 to the file's last change), getDbs serves it.
        /// </summary>
        public string DbUpdatesDir;

        /// <summary>
        /// When set, a folder of asset files and their entries in the asset table's form (conf/assets.xml)
        /// in its assets.xml, file names relative to the folder: getVersions announces it as a newer asset
        /// pack (the seconds from 2020 to the folder's last change), getAssetsPackVersion describes it,
        /// getAssets answers for the asset ids it holds, and GET /assets/NAME serves its files.
        /// </summary>
        public string AssetPackDir;

        /// <summary>When set, the Facebook friends each mobi sent are kept in this file (read by Start), else in memory only.</summary>
        public string FriendsFile;

        /// <summary>"http://127.0.0.1:&lt;port&gt;/", set by Start.</summary>
        public string BaseUrl { get; private set; }

        /// <summary>The value for the config's ServerCallsUri.</summary>
        public string CallsUrl { get { return BaseUrl + "call"; } }

        /// <summary>The value for the config's PingUri.</summary>
        public string PingUrl { get { return BaseUrl + "ping"; } }

        public void Start()
        {
            if (FriendsFile != null && File.Exists(FriendsFile))
            {
                fbFriends = JsonSerializer.Deserialize<Dictionary<string, List<string>>>(File.ReadAllText(FriendsFile));
            }
            int p = port;
            if (p == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                p = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            BaseUrl = "http://127.0.0.1:" + p + "/";
            listener = new HttpListener();
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            HttpListener l = listener;
            Thread loop = new Thread(delegate () { serve(l); });
            loop.IsBackground = true;
            loop.Name = "GameServer";
            loop.Start();
        }

        public void Stop()
        {
            if (listener == null) return;
            listener.Close();
            listener = null;
        }

        private void serve(HttpListener l)
        {
            while (true)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = l.GetContext();
                }
                catch (Exception)
                {
                    return; // closed by Stop
                }
                ThreadPool.QueueUserWorkItem(delegate { handle(ctx); });
            }
        }

        private void handle(HttpListenerContext ctx)
        {
            if (!Answering)
            {
                ctx.Response.Abort();
                return;
            }
            int status = 200;
            string body = null;
            byte[] file = null;
            string method = ctx.Request.HttpMethod;
            string path = ctx.Request.Url.AbsolutePath;
            string asset = AssetPackDir == null ? null : Path.Combine(AssetPackDir, Path.GetFileName(Uri.UnescapeDataString(path)));
            try
            {
                if (method == "GET" && path == "/ping")
                {
                    body = "pong";
                }
                else if (method == "POST" && path == "/call")
                {
                    string request;
                    using (StreamReader r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                    {
                        request = r.ReadToEnd();
                    }
                    body = answerCalls(request);
                }
                else if (method == "GET" && path.StartsWith("/assets/") && asset != null && File.Exists(asset))
                {
                    file = File.ReadAllBytes(asset);
                }
                else
                {
                    status = 404;
                    body = "not found";
                }
            }
            catch (Exception e)
            {
                status = 400;
                body = e.Message;
            }
            try
            {
                byte[] bytes = file ?? Encoding.UTF8.GetBytes(body);
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = file != null ? "application/octet-stream" : status == 200 && path == "/call" ? "application/json" : "text/plain";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception)
            {
                // the client went away
            }
        }

        private string answerCalls(string body)
        {
            JsonObject request = JsonNode.Parse(body).AsObject();
            JsonNode query = request["query"];
            string queryText = null;
            JsonArray calls;
            if (query is JsonValue)
            {
                queryText = query.GetValue<string>();
                calls = JsonNode.Parse(Uncompress(queryText)).AsArray();
            }
            else
            {
                calls = query.AsArray();
            }

            JsonObject inject = request["inject"] as JsonObject;
            string injectMid = inject == null ? null : str(inject["mid"]);
            JsonArray answers = new JsonArray();
            lock (sync)
            {
                bool signed = checkSignature(inject, queryText);
                foreach (JsonNode node in calls)
                {
                    JsonObject call = node.AsObject();
                    JsonObject answer = new JsonObject();
                    answer["callId"] = call["callId"] == null ? null : call["callId"].DeepClone();
                    try
                    {
                        // Error 30 makes the client drop its token and ask for a new one.
                        if (!signed) throw new ActionError(30, "bad signature");
                        JsonObject param = call["param"] as JsonObject ?? new JsonObject();
                        string requester = str(param["mid"]) ?? injectMid;
                        answer["response"] = answerAction(str(call["action"]), param, requester);
                        answer["success"] = true;
                    }
                    catch (Exception e)
                    {
                        ActionError ae = e as ActionError;
                        answer["success"] = false;
                        answer["response"] = new JsonObject
                        {
                            ["errorId"] = ae != null ? ae.Code : 9, // 9: DEFAULT_ERROR
                            ["errorMessage"] = e.Message
                        };
                    }
                    answers.Add(answer);
                }
            }
            JsonObject response = new JsonObject
            {
                ["compressed"] = true,
                ["response"] = Compress(answers.ToJsonString(jsonOptions))
            };
            return response.ToJsonString(jsonOptions);
        }

        /// <summary>
        /// The signature is base64(HMAC-SHA256(token, compressed query)). Only mobis given a token in
        /// this run can be checked; other calls pass.
        /// </summary>
        private bool checkSignature(JsonObject inject, string queryText)
        {
            if (inject == null || queryText == null) return true;
            string mid = str(inject["mid"]);
            string token;
            if (mid == null || !tokens.TryGetValue(mid, out token)) return true;
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.ASCII.GetBytes(token)))
            {
                string expected = Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(queryText)));
                return expected == str(inject["signature"]);
            }
        }

        private JsonObject answerAction(string action, JsonObject p, string requester)
        {
            switch (action)
            {
                case "getToken":
                    return getToken(p);

                case "getVersions":
                    // The server has the same data versions as the client, or newer ones for the files of DbUpdatesDir.
                    JsonObject versions = new JsonObject();
                    JsonObject dbVersions = p["dbVersions"] as JsonObject;
                    if (dbVersions != null)
                    {
                        foreach (KeyValuePair<string, JsonNode> kv in dbVersions)
                        {
                            versions[kv.Key] = kv.Value == null ? null : kv.Value.DeepClone();
                        }
                    }
                    foreach (var db in newerDbs(dbVersions))
                    {
                        versions[db.Item1] = db.Item2;
                    }
                    if (AssetPackDir != null && dbVersions != null && dbVersions["dbVersionAssetsPacks"] != null
                        && num(dbVersions["dbVersionAssetsPacks"]) < assetPackVersion())
                    {
                        versions["dbVersionAssetsPacks"] = assetPackVersion();
                    }
                    return versions;

                case "getDbs":
                    JsonArray dbUpdates = new JsonArray();
                    foreach (var db in newerDbs(p["dbVersions"] as JsonObject))
                    {
                        dbUpdates.Add(new JsonObject { ["type"] = db.Item1, ["version"] = db.Item2, ["value"] = JsonNode.Parse(File.ReadAllText(db.Item3)) });
                    }
                    return new JsonObject { ["dbUpdates"] = dbUpdates };

                case "getAssetsPackVersion":
                    // the folder's pack, else the client's own version and no pack
                    if (AssetPackDir != null)
                    {
                        return new JsonObject { ["serverVersion"] = assetPackVersion().ToString(CultureInfo.InvariantCulture), ["pack"] = assetPack(null) };
                    }
                    long packVersion = (long)num(p["curLocalVersion"]);
                    return new JsonObject { ["serverVersion"] = packVersion.ToString(CultureInfo.InvariantCulture) };

                case "getAssets":
                    JsonObject asked = AssetPackDir == null ? null : assetPack(p["assets"] as JsonArray ?? new JsonArray());
                    if (asked == null || asked["assets"].AsArray().Count == 0) throw new ActionError(2, "no such distant assets on this server"); // 2: INVALID_PARAMETER
                    return new JsonObject { ["response"] = Compress(asked.ToJsonString(jsonOptions)) };

                case "checkAppUpdate":
                    double current = num(p["curBundleVersion"]);
                    return new JsonObject
                    {
                        ["appstoreVersion"] = StoreVersion ?? (ForceAppUpdate ? Math.Round(current + 0.1, 2) : current),
                        ["shouldForceUpdate"] = ForceAppUpdate
                    };

                case "getSmartData":
                    return new JsonObject { ["SmartFaces"] = new JsonArray(), ["SmartEvents"] = 0 };

                case "updateMobiState":
                    JsonObject state = p["state"] as JsonObject;
                    if (requester != null && state != null && state["skin"] != null)
                    {
                        skins[requester] = state["skin"].DeepClone();
                    }
                    return new JsonObject();

                case "updateMobiDto":
                case "updateUser":
                case "generic":
                case "sendToMobi":
                case "sendCreatedTournament":
                    return new JsonObject();

                case "getClassifiedMobisIDs":
                    return classifiedMobis(p, requester);

                case "getDistantMobisDetails":
                    JsonArray details = new JsonArray();
                    JsonArray ids = p["mobisIDs"] as JsonArray ?? new JsonArray();
                    foreach (JsonNode id in ids)
                    {
                        details.Add(mobi(str(id), requester));
                    }
                    return new JsonObject { ["details"] = details };

                case "launchFight":
                    return launchFight(p, requester);

                case "isOnTime":
                    DateTime clientTime;
                    bool onTime = DateTime.TryParseExact(str(p["localUtcDate"]), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture,
                                      DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out clientTime)
                                  && Math.Abs((DateTime.UtcNow - clientTime).TotalSeconds) <= OnTimeTolerance.TotalSeconds;
                    return new JsonObject { ["isOnTime"] = onTime };

                default:
                    throw new ActionError(0, "unknown call " + action); // 0: UNKNOWN_CALL
            }
        }

        /// <summary>A new token; the mobi and user ids are kept when the client sends them.</summary>
        private JsonObject getToken(JsonObject p)
        {
            string mid = str(p["mid"]) ?? "m" + Guid.NewGuid().ToString("N").Substring(0, 12);
            string uid = str(p["uid"]) ?? "u" + Guid.NewGuid().ToString("N").Substring(0, 12);
            string token = Guid.NewGuid().ToString("N");
            tokens[mid] = token;
            return new JsonObject { ["token"] = token, ["uid"] = uid, ["mid"] = mid };
        }

        /// <summary>
        /// The data files of DbUpdatesDir newer than the client's versions: type ("dbLottery.json" is
        /// dbVersionLotteryGames, "dbX.json" dbVersionX), version, path.
        /// </summary>
        private List<Tuple<string, int, string>> newerDbs(JsonObject clientVersions)
        {
            List<Tuple<string, int, string>> dbs = new List<Tuple<string, int, string>>();
            if (string.IsNullOrEmpty(DbUpdatesDir)) return dbs;
            foreach (string path in Directory.GetFiles(DbUpdatesDir, "db*.json"))
            {
                string name = Path.GetFileNameWithoutExtension(path).Substring(2);
                string type = "dbVersion" + (name == "Lottery" ? "LotteryGames" : name);
                // an asset pack comes with its files, from AssetPackDir only
                if (type == "dbVersionAssetsPacks") continue;
                int version = (int)(File.GetLastWriteTimeUtc(path) - new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                // only the types the client has
                if (clientVersions != null && clientVersions[type] != null && num(clientVersions[type]) < version) dbs.Add(Tuple.Create(type, version, path));
            }
            return dbs;
        }

        private int assetPackVersion()
        {
            DateTime last = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            foreach (string path in Directory.GetFiles(AssetPackDir))
            {
                if (File.GetLastWriteTimeUtc(path) > last) last = File.GetLastWriteTimeUtc(path);
            }
            return (int)(last - new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        /// <summary>
        /// AssetPackDir's entries (only those of ids, when given) as DistantAssetData and LocalAssetData
        /// read them: the pack's type, the uri its file names are fetched under, its assets.
        /// </summary>
        private JsonObject assetPack(JsonArray ids)
        {
            XmlDocument table = new XmlDocument();
            table.Load(Path.Combine(AssetPackDir, "assets.xml"));
            JsonArray assets = new JsonArray();
            foreach (XmlElement a in table.GetElementsByTagName("asset"))
            {
                if (ids != null && !ids.Any(id => str(id) == a.GetAttribute("id"))) continue;
                JsonArray files = new JsonArray();
                foreach (XmlElement f in a.GetElementsByTagName("file"))
                {
                    files.Add(new JsonObject { ["type"] = f.GetAttribute("type"), ["name"] = f.GetAttribute("name") });
                }
                assets.Add(new JsonObject
                {
                    ["id"] = a.GetAttribute("id"),
                    ["type"] = a.GetAttribute("type"),
                    ["version"] = a.GetAttribute("version"),
                    ["isHD"] = a.GetAttribute("hd") == "true",
                    ["files"] = files
                });
            }
            // the pack is described by an XML asset table
            return new JsonObject { ["type"] = "xml", ["uri"] = BaseUrl + "assets", ["assets"] = assets };
        }

        /// <summary>Four opponents nearby and four around the client's level, and a mobi for each Facebook friend the requester ever sent.</summary>
        private JsonObject classifiedMobis(JsonObject p, string requester)
        {
            int level = (int)num(p["level"]);
            JsonArray byLevel = new JsonArray();
            JsonArray nearby = new JsonArray();
            for (int k = 0; k < 4; k++) // a row shows four; the tutorial's second fight points at four nearby
            {
                byLevel.Add(new JsonObject { ["mid"] = "bot-" + Math.Max(1, level - 1 + k) + "-" + k });
                nearby.Add(new JsonObject { ["mid"] = "geo-" + Math.Max(1, level - 1 + k) + "-" + k });
            }
            List<string> known;
            if (!fbFriends.TryGetValue(requester ?? "", out known)) fbFriends[requester ?? ""] = known = new List<string>();
            int count = known.Count;
            foreach (JsonNode fbId in p["newFriendsFbIds"] as JsonArray ?? new JsonArray())
            {
                if (!known.Contains(str(fbId))) known.Add(str(fbId));
            }
            if (FriendsFile != null && known.Count > count) File.WriteAllText(FriendsFile, JsonSerializer.Serialize(fbFriends));
            JsonArray friends = new JsonArray();
            foreach (string fbId in known)
            {
                friends.Add(new JsonObject { ["mid"] = "fb-" + level + "-" + fbId, ["fbid"] = fbId });
            }
            return new JsonObject { ["loc"] = nearby, ["level"] = byLevel, ["friends"] = friends };
        }

        /// <summary>
        /// The mobi behind one of this server's ids ("bot-&lt;level&gt;-&lt;k&gt;", "geo-&lt;level&gt;-&lt;k&gt;" (nearby),
        /// "fb-&lt;level&gt;-&lt;fbid&gt;"; others count as level 1, the first). Stats grow with the level; the skin is the requester's own.
        /// </summary>
        private JsonObject mobi(string mid, string requester)
        {
            int level = 1;
            int k = 0;
            string fbId = null;
            string[] parts = (mid ?? "").Split(new char[] { '-' }, 3);
            if (parts.Length == 3)
            {
                int.TryParse(parts[1], out level);
                if (parts[0] == "fb") fbId = parts[2];
                else int.TryParse(parts[2], out k);
            }
            int b = level + k / 2; // a new mobi's stats are 1 at level 1
            JsonObject m = new JsonObject
            {
                ["mid"] = mid,
                ["name"] = fbId != null ? "Friend " + fbId : botNames[k % 3] + " " + (level + 1),
                ["status"] = "",
                ["uid"] = "u-" + mid,
                // care bonus (a string), power, resistance, agility, intelligence, level, xp
                ["cprailx"] = new JsonArray("0.5", b, b, b, b, level, 0),
                ["equipment"] = new JsonArray()
            };
            if (fbId != null) m["fbid"] = fbId;
            if (parts[0] == "geo") m["distance"] = (500 + 1500 * k).ToString(CultureInfo.InvariantCulture); // metres, a string
            JsonNode skin;
            // the requester's own skin once it sent one, else the skin every new mobi starts with
            m["skin"] = requester != null && skins.TryGetValue(requester, out skin) ? skin.DeepClone() : JsonNode.Parse(StartSkin);
            return m;
        }

        /// <summary>
        /// Fighters hit in turn (the more agile first) until one has no life left, 30 rounds at
        /// most. Stats count times the game's care multiplier.
        /// </summary>
        private JsonObject launchFight(JsonObject p, string requester)
        {
            JsonObject opponent = mobi(str(p["midOpponent"]), requester);
            Fighter me = fighter(requester ?? "me", p["cprailx"] as JsonArray);
            Fighter op = fighter(str(opponent["mid"]), opponent["cprailx"] as JsonArray);
            int meStart = me.Life;
            int opStart = op.Life;

            JsonArray rounds = new JsonArray();
            Fighter attacker = me.Agility >= op.Agility ? me : op;
            while (me.Life > 0 && op.Life > 0 && rounds.Count < 30)
            {
                Fighter defender = attacker == me ? op : me;
                int damage = Math.Max(1, 20 + 2 * attacker.Power + attacker.Intelligence / 2 - defender.Resistance);
                damage = Math.Min(damage, defender.Life);
                defender.Life -= damage;
                rounds.Add(new JsonObject
                {
                    ["A"] = attacker.Mid,
                    ["type"] = "attack",
                    ["lifeAdds"] = new JsonObject { ["A"] = 0, ["D"] = -damage },
                    ["effects"] = new JsonObject { ["A"] = new JsonArray(), ["D"] = new JsonArray() }
                });
                attacker = defender;
            }
            bool won = op.Life == 0 || (me.Life > 0 && (long)me.Life * opStart > (long)op.Life * meStart);

            JsonArray equipment = p["equipment"] == null ? new JsonArray() : p["equipment"].DeepClone().AsArray();
            JsonObject fight = new JsonObject
            {
                ["id"] = "fight-" + (++fightCount),
                ["won"] = won,
                ["life"] = meStart,
                ["lifeOpponent"] = opStart,
                ["equipment"] = equipment,
                ["equipmentOpponent"] = new JsonArray(),
                ["opponent"] = opponent,
                ["fight"] = rounds
            };
            if (won)
            {
                fight["gain"] = new JsonArray(
                    new JsonObject { ["t"] = "state.XP", ["o"] = "add", ["v"] = 10 + 5 * op.Level },
                    new JsonObject { ["t"] = "state.WeakCurrency", ["o"] = "add", ["v"] = 5 + 2 * op.Level });
            }
            return new JsonObject { ["fight"] = Compress(fight.ToJsonString(jsonOptions)) };
        }

        private static Fighter fighter(string mid, JsonArray cprailx)
        {
            double careBonus = num(cprailx[0]);
            // MobiState.CareBonusMultiplier
            int mult = careBonus <= 0 ? 0 : careBonus < 1.0 / 3 ? 1 : careBonus < 2.0 / 3 ? 2 : careBonus <= 1 ? 3 : 4;
            Fighter f = new Fighter();
            f.Mid = mid;
            f.Power = mult * (int)num(cprailx[1]);
            f.Resistance = mult * (int)num(cprailx[2]);
            f.Agility = mult * (int)num(cprailx[3]);
            f.Intelligence = mult * (int)num(cprailx[4]);
            f.Level = (int)num(cprailx[5]);
            f.Life = 100 + 10 * f.Level + 3 * f.Resistance;
            return f;
        }

        private static string str(JsonNode n)
        {
            if (n == null) return null;
            string s;
            if (n is JsonValue && ((JsonValue)n).TryGetValue<string>(out s)) return s;
            return n.ToJsonString();
        }

        private static double num(JsonNode n)
        {
            JsonValue v = n as JsonValue;
            if (v == null) return 0;
            // numbers as written in JSON; the care bonus comes as a string
            string text = v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString();
            double d;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
        }

        /// <summary>As the game's StringUtils.Compress: UTF-8, gzip, base64.</summary>
        public static string Compress(string s)
        {
            byte[] data = Encoding.UTF8.GetBytes(s);
            using (MemoryStream output = new MemoryStream())
            {
                using (GZipStream gzip = new GZipStream(output, CompressionMode.Compress))
                {
                    gzip.Write(data, 0, data.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }

        /// <summary>As the game's StringUtils.Uncompress: base64, gunzip, UTF-8.</summary>
        public static string Uncompress(string s)
        {
            using (MemoryStream input = new MemoryStream(Convert.FromBase64String(s)))
            using (GZipStream gzip = new GZipStream(input, CompressionMode.Decompress))
            using (StreamReader reader = new StreamReader(gzip, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
