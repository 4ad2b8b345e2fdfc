// A plain stand-in for the game's servers (the real ones cannot be had): every host that the game
// names maps to this HttpListener on 127.0.0.1; it answers from its own state and its data folder.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

namespace GameServerStandIn
{
    public class Report
    {
        public string Path;
        public Dictionary<string, string> Query;
        public string Body;
    }

    public class GameServer : IDisposable
    {
        private class Player
        {
            public string id, group, inviteCode;
        }

        private static readonly string[] groups = { "group-a", "group-b", "group-c", "group-d" };
        private static readonly HashSet<string> reportPaths = new HashSet<string>
        {
            "/level-started", "/level-solved", "/daily-level-solved", "/update-player-coins",
            "/set-player-firebase-token", "/send-error", "/shop-opened", "/not-sent-retentions",
            "/hint-use", "/purchase",
        };
        private static readonly JsonSerializerOptions jsonOptions =
            new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private readonly string dataFolder;
        private readonly object gate = new object();
        private readonly List<Player> players = new List<Player>();
        private readonly HashSet<string> invitePrizeTakers = new HashSet<string>();
        private readonly Dictionary<string, int> giftUses = new Dictionary<string, int>();
        private readonly List<Report> reports = new List<Report>();
        private int nextId = 1001;
        private HttpListener listener;
        private Thread loop;

        public GameServer(string dataFolder = null)
        {
            this.dataFolder = dataFolder ?? Path.Combine(AppContext.BaseDirectory, "data");
            // Players who already play (a friend whose invite code can be used) come from players.json.
            string seeded = ReadData("players.json");
            if (seeded != null)
                players.AddRange(JsonSerializer.Deserialize<List<Player>>(seeded, new JsonSerializerOptions { IncludeFields = true }));
        }

        public int Port { get; private set; }
        public string Url { get { return "http://127.0.0.1:" + Port; } }

        public List<Report> Reports
        {
            get { lock (gate) return new List<Report>(reports); }
        }

        public void Start(int port = 0)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            listener = new HttpListener();
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            loop = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
            loop.Start();
        }

        public void Stop()
        {
            if (listener == null) return;
            listener.Close();
            loop.Join(2000);
            listener = null;
        }

        public void Dispose()
        {
            Stop();
        }

        private void Serve()
        {
            HttpListener l = listener;
            while (true)
            {
                HttpListenerContext context;
                try { context = l.GetContext(); }
                catch (Exception) { return; } // listener closed
                try { Handle(context); }
                catch (Exception e) { Console.Error.WriteLine("GameServer: " + e); }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath;
            NameValueCollection q = HttpUtility.ParseQueryString(request.Url.Query);
            string body = "";
            if (request.HasEntityBody)
                using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();

            string answer;
            lock (gate)
                answer = Answer(path, q, body);

            HttpListenerResponse response = context.Response;
            if (answer == null)
            {
                response.StatusCode = 404;
                answer = "not found";
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            response.ContentType = "text/plain; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        // Called under the lock; null means 404.
        private string Answer(string path, NameValueCollection q, string body)
        {
            if (reportPaths.Contains(path) || path == "/validate-purchase" || path == "/new-player")
            {
                reports.Add(new Report
                {
                    Path = path,
                    Query = q.AllKeys.Where(k => k != null).ToDictionary(k => k, k => q[k]),
                    Body = body,
                });
                return path == "/new-player" ? NewPlayer() : path == "/validate-purchase" ? "-1" : "1";
            }
            switch (path)
            {
                case "/request-for-invite-prize": return InvitePrize(q["userId"], q["inviteCode"]);
                case "/use-gift": return UseGift(q["code"]);
                case "/get-daily-level": return DailyLevel();
                case "/get-game": return ReadData("game.json") ?? "-1";
                case "/shop": return ReadData("shop.json") ?? "-1";
                case "/hint-pack": return ReadData("hint-pack.json") ?? "-1";
                default: return null;
            }
        }

        private string NewPlayer()
        {
            string id = nextId.ToString(CultureInfo.InvariantCulture);
            Player p = new Player { id = id, group = groups[(nextId++ - 1001) % groups.Length], inviteCode = "inv" + id };
            players.Add(p);
            return JsonSerializer.Serialize(new Dictionary<string, string>
            {
                { "id", p.id }, { "group", p.group }, { "inviteCode", p.inviteCode },
            });
        }

        private string InvitePrize(string userId, string inviteCode)
        {
            Player owner = players.FirstOrDefault(p => p.inviteCode == inviteCode);
            if (owner == null) return "-1";
            if (owner.id == userId) return "-3";
            if (!invitePrizeTakers.Add(userId ?? "")) return "-2";
            return "70";
        }

        private string UseGift(string code)
        {
            string text = ReadData("gifts.json");
            if (text == null || code == null) return "-1";
            foreach (JsonNode gift in JsonNode.Parse(text).AsArray())
            {
                if ((string)gift["code"] != code) continue;
                int used;
                giftUses.TryGetValue(code, out used);
                DateTime end = DateTime.ParseExact((string)gift["endDate"], "yyyy-MM-dd", CultureInfo.InvariantCulture);
                if (used >= (int)gift["usersLimit"] || DateTime.Today > end) return "-1";
                giftUses[code] = used + 1;
                return ((int)gift["coinAmount"]).ToString(CultureInfo.InvariantCulture);
            }
            return "-1";
        }

        private string DailyLevel()
        {
            string text = ReadData("daily-level.json");
            if (text == null) return "-1";
            JsonNode daily = JsonNode.Parse(text);
            JsonObject answer = new JsonObject
            {
                ["dailyCounter"] = (int)daily["dailyCounter"],
                ["levelJson"] = daily["level"].ToJsonString(jsonOptions),
            };
            return answer.ToJsonString(jsonOptions);
        }

        private string ReadData(string file)
        {
            string path = Path.Combine(dataFolder, file);
            return File.Exists(path) ? File.ReadAllText(path, Encoding.UTF8) : null;
        }
    }
}
