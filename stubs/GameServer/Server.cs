// Stand-in for the SmartFox 2X server (zone GamingSSPHP) running the games' extension, not the real
// server rebuilt: users and rules come from data.json, every answer from what the client sent and what
// this server holds. It speaks the wire protocol written at the top of stubs/Sfs2X/SmartFox.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using Sfs2X.Entities.Data;

namespace GameServer
{
    /// <summary>
    /// Runs a game server for the client in one process: a TCP listener reads one JSON message per
    /// line from each connection, and an HTTP listener answers the web API paths. The socket
    /// handler, the 100 ms timer and the operator commands all take the lock on gate before
    /// touching users, rooms and tickets. Users, balances and per-game rules come from ServerData,
    /// and the constructor builds one Room per game, seeded with ten drawn results. Each room
    /// cycles on the timer: betting runs until endsAt, stop_betting is sent stopBettingAt seconds
    /// before that, Spin then draws the result, pays the open tickets into balances and files them,
    /// and after spinSeconds a reset message starts the next round. Bets come off the balance at
    /// once, the web history and totals read the filed tickets, and operator commands change
    /// balances, delay pongs or stop a room.
    /// </summary>
    public class UserData
    {
        public string name { get; set; }
        public string password { get; set; }
        public int balance { get; set; }
        public List<string> rooms { get; set; } = new List<string>();
    }

    public class GameRules
    {
        /// <summary>The draw: one random number per part, 0..part-1, written one after another.</summary>
        public List<int> draw { get; set; }
        /// <summary>How a seat wins: "suffix" (the draw ends with the seat), "exact", or "andar_bahar".</summary>
        public string match { get; set; } = "exact";
        /// <summary>Multiplier per section; a seat's section is its length, or 1 for Andar/Bahar seats.</summary>
        public Dictionary<string, int> prizes { get; set; }
        public int single_bet_limit { get; set; }
        public int double_bet_limit { get; set; }
        public int triple_bet_limit { get; set; }
        public string rules { get; set; } = "";
        /// <summary>How the history's prize values are written: "int" or "double" (per list: bets, groupBets).</summary>
        public string betPrize { get; set; } = "int";
        public string groupPrize { get; set; } = "int";
    }

    public class ServerData
    {
        public string version { get; set; } = "1.0";
        public int roundSeconds { get; set; } = 30;
        public int stopBettingAt { get; set; } = 4;
        public int spinSeconds { get; set; } = 12;
        public double powerSpinChance { get; set; }
        public int commissionPercent { get; set; }
        public int firstSpin { get; set; } = 1001;
        public string bulletin { get; set; } = "";
        public string build { get; set; } = "Game.exe";
        public int buildSize { get; set; } = 65536;
        public List<string> bundles { get; set; } = new List<string>();
        public List<UserData> users { get; set; } = new List<UserData>();
        public Dictionary<string, GameRules> games { get; set; } = new Dictionary<string, GameRules>();

        public static ServerData Load(string path) { return JsonSerializer.Deserialize<ServerData>(File.ReadAllText(path)); }
    }

    public class SeatBet { public string seat; public string group; public int chips; public int prize; public int section; }

    public class Ticket
    {
        public string user, room, lucky;
        public int gid, psv, played, won;
        public DateTime time;
        public List<SeatBet> bets = new List<SeatBet>();
    }

    public class Round { public string lucky; public int psv; public int gid; public DateTime time; }

    public class Room
    {
        public int id;
        public string name;
        public GameRules rules;
        public bool stopped, spinning, stopSent;
        public DateTime endsAt;
        public int spinNo;
        public int psv = 1;
        public readonly List<Round> results = new List<Round>();
        public readonly Dictionary<string, Ticket> open = new Dictionary<string, Ticket>();
        public int Remaining { get { return Math.Max(0, (int)Math.Ceiling((endsAt - DateTime.Now).TotalSeconds)); } }
    }

    public class Session
    {
        public int id;
        public TcpClient tcp;
        public StreamWriter writer;
        public UserData user;
        public Room room;
    }

    public class Server
    {
        readonly object gate = new object();
        readonly ServerData data;
        readonly Random random = new Random();
        readonly List<Session> sessions = new List<Session>();
        readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
        readonly List<Ticket> tickets = new List<Ticket>();
        readonly Dictionary<string, int> lag = new Dictionary<string, int>();
        TcpListener listener;
        HttpListener web;
        Timer ticker;
        int nextSession = 1;
        volatile bool running;

        public int SmartFoxPort = 9938;
        public int WebPort = 80;
        public IPAddress Address = IPAddress.Loopback;

        public Server(ServerData data)
        {
            this.data = data;
            int id = 1;
            foreach (var g in data.games)
            {
                var room = new Room { id = id++, name = g.Key, rules = g.Value, spinNo = data.firstSpin };
                for (int i = 0; i < 10; i++) room.results.Insert(0, new Round { lucky = Draw(room.rules), psv = 1, gid = room.spinNo - 10 + i, time = DateTime.Now });
                room.endsAt = DateTime.Now.AddSeconds(data.roundSeconds);
                rooms[g.Key] = room;
            }
        }

        public UserData User(string name) { lock (gate) return data.users.FirstOrDefault(u => u.name == name); }

        /// <summary>The newest result drawn in a room.</summary>
        public string LastResult(string room) { lock (gate) return rooms[room].results[0].lucky; }

        public void Start()
        {
            running = true;
            listener = new TcpListener(Address, SmartFoxPort);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
            web = new HttpListener();
            web.Prefixes.Add("http://" + Address + ":" + WebPort + "/");
            web.Start();
            new Thread(ServeWeb) { IsBackground = true }.Start();
            ticker = new Timer(_ => Tick(), null, 100, 100);
        }

        public void Stop()
        {
            running = false;
            ticker?.Dispose();
            try { listener?.Stop(); } catch (Exception) { }
            try { web?.Close(); } catch (Exception) { }
            lock (gate) foreach (Session s in sessions.ToList()) s.tcp.Close();
        }

        // ---------------- SmartFox side ----------------
        void Accept()
        {
            while (running)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); } catch (Exception) { return; }
                var s = new Session { tcp = client, writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" } };
                lock (gate) { s.id = nextSession++; sessions.Add(s); }
                new Thread(() => Read(s)) { IsBackground = true }.Start();
            }
        }

        void Read(Session s)
        {
            try
            {
                var reader = new StreamReader(s.tcp.GetStream(), Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    JsonObject m = JsonNode.Parse(line).AsObject();
                    lock (gate) Handle(s, m);
                }
            }
            catch (Exception e) when (!(e is ThreadAbortException)) { if (running) Console.Error.WriteLine("session " + s.id + ": " + e.Message); }
            lock (gate) { sessions.Remove(s); }
            s.tcp.Close();
        }

        static void Send(Session s, JsonObject m)
        {
            try { lock (s.writer) s.writer.WriteLine(m.ToJsonString()); } catch (Exception) { }
        }

        static void Ext(Session s, string cmd, SFSObject p) { Send(s, new JsonObject { ["c"] = "ext", ["cmd"] = cmd, ["params"] = JsonNode.Parse(p.ToJson()) }); }

        JsonObject UserNode(Session s) { return new JsonObject { ["id"] = s.id, ["name"] = s.user.name }; }
        static JsonObject RoomNode(Room r) { return r == null ? new JsonObject { ["id"] = 0, ["name"] = "Lobby", ["isGame"] = false } : new JsonObject { ["id"] = r.id, ["name"] = r.name, ["isGame"] = true }; }

        void SendUserVars(Session s)
        {
            Send(s, new JsonObject { ["c"] = "uvars", ["user"] = UserNode(s), ["vars"] = new JsonObject { ["name"] = s.user.name, ["balance"] = s.user.balance.ToString(), ["rooms"] = string.Join(",", s.user.rooms) } });
        }

        void Handle(Session s, JsonObject m)
        {
            switch ((string)m["c"])
            {
                case "ping":
                    var pong = new JsonObject { ["c"] = "pong", ["n"] = m["n"]?.DeepClone() };
                    if (s.user != null && lag.TryGetValue(s.user.name, out int delay)) System.Threading.Tasks.Task.Delay(delay).ContinueWith(_ => Send(s, pong));
                    else Send(s, pong);
                    break;
                case "login": Login(s, (string)m["user"], (string)m["pass"], SFSObject.NewFromJsonData(m["params"].ToJsonString())); break;
                case "logout":
                    if (s.user == null) return;
                    s.user = null;
                    s.room = null;
                    Send(s, new JsonObject { ["c"] = "logout" });
                    break;
                case "ext":
                    if (s.user == null) return;
                    Command(s, (string)m["cmd"], SFSObject.NewFromJsonData(m["params"].ToJsonString()));
                    break;
            }
        }

        void LoginError(Session s, int code, string message) { Send(s, new JsonObject { ["c"] = "login_error", ["code"] = code, ["message"] = message }); }

        void Login(Session s, string name, string pass, SFSObject p)
        {
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(pass)) { LoginError(s, 200, "Empty username or password"); return; }
            UserData u = data.users.FirstOrDefault(x => x.name.Equals(name, StringComparison.OrdinalIgnoreCase));
            if (u == null) { LoginError(s, 202, "Invalid Username"); return; }
            if (u.password != pass) { LoginError(s, 201, "Incorrect password"); return; }
            if (sessions.Any(x => x != s && x.user == u)) { LoginError(s, 203, "User already logged in"); return; }
            if (OlderThan(p.GetText("game_version"), data.version)) { LoginError(s, 204, "Upgrade Game to latest version"); return; }
            s.user = u;
            s.room = null;
            Send(s, new JsonObject { ["c"] = "login", ["user"] = UserNode(s) });
            // The user's own variables are set at login (the lobby reads the rooms when it is joined),
            // and sent again to the lobby room once the user is in it.
            SendUserVars(s);
            Send(s, new JsonObject { ["c"] = "join", ["room"] = RoomNode(null), ["users"] = new JsonArray(UserNode(s)) });
            SendUserVars(s);
        }

        static bool OlderThan(string v, string server)
        {
            return !Version.TryParse(v ?? "", out Version a) || (Version.TryParse(server, out Version b) && a < b);
        }

        void Command(Session s, string cmd, SFSObject p)
        {
            switch (cmd)
            {
                case "join_room":
                    string name = p.GetText("room_name");
                    if (!rooms.TryGetValue(name ?? "", out Room room) || room.stopped || !s.user.rooms.Contains(name))
                    {
                        var err = new SFSObject();
                        err.PutLong("error_code", room == null ? 1L : room.stopped ? 3L : 2L);
                        Ext(s, "join_room", err);
                        return;
                    }
                    s.room = room;
                    Send(s, new JsonObject { ["c"] = "join", ["room"] = RoomNode(room), ["users"] = new JsonArray(UserNode(s)) });
                    break;
                case "spawnMe": if (s.room != null) Ext(s, "init", Init(s)); break;
                case "bet":
                case "PRINTER_BET": if (s.room != null) Bet(s, p); break;
                case "current_time":
                    var t = new SFSObject();
                    t.PutInt("sec", s.room?.Remaining ?? 0);
                    Ext(s, "current_time", t);
                    break;
                case "password_change":
                    if (p.GetText("cur_password") != s.user.password || string.IsNullOrWhiteSpace(p.GetText("new_password")))
                    {
                        Ext(s, "password_change_invalid", new SFSObject());
                        return;
                    }
                    s.user.password = p.GetText("new_password");
                    Ext(s, "password_change_success", new SFSObject());
                    break;
                case "close_game":
                    if (s.room == null) return;
                    Room left = s.room;
                    s.room = null;
                    Send(s, new JsonObject { ["c"] = "exit", ["room"] = RoomNode(left), ["user"] = UserNode(s) });
                    break;
                case "dummy": break;
            }
        }

        // ---------------- the games ----------------
        string Draw(GameRules r) { return string.Concat(r.draw.Select(n => random.Next(n).ToString())); }

        static int Section(GameRules r, string seat) { return r.match == "andar_bahar" && (seat.StartsWith("A") || seat.StartsWith("B")) ? 1 : r.match == "suffix" ? seat.Length : r.match == "andar_bahar" ? 2 : 1; }

        static bool Wins(GameRules r, string seat, string lucky)
        {
            switch (r.match)
            {
                case "suffix": return lucky.EndsWith(seat);
                case "andar_bahar":
                    if (seat.StartsWith("A")) return seat == "A" + lucky.Substring(1, 1);
                    if (seat.StartsWith("B")) return seat == "B" + lucky.Substring(0, 1);
                    return seat == lucky;
                default: return seat == lucky;
            }
        }

        static int Limit(GameRules r, int section) { return section == 1 ? r.single_bet_limit : section == 2 ? r.double_bet_limit : r.triple_bet_limit; }
        static int Prize(GameRules r, int section) { return r.prizes.TryGetValue(section.ToString(), out int p) ? p : 0; }

        SFSArray History(Room room)
        {
            var arr = new SFSArray();
            foreach (Round r in room.results.Take(10))
            {
                var o = new SFSObject();
                o.PutText("lucky_no", r.lucky);
                o.PutInt("bonus", r.psv);
                arr.AddSFSObject(o);
            }
            return arr;
        }

        void PutRules(SFSObject o, Room room)
        {
            o.PutText("rules", room.rules.rules);
            o.PutInt("single_bet_limit", room.rules.single_bet_limit);
            o.PutInt("double_bet_limit", room.rules.double_bet_limit);
            o.PutInt("triple_bet_limit", room.rules.triple_bet_limit);
            o.PutInt("spin_no", room.spinNo);
            o.PutInt("sec", room.spinning ? 0 : room.Remaining);
        }

        SFSObject Init(Session s)
        {
            Room room = s.room;
            var o = new SFSObject();
            o.PutInt("id", s.id);
            o.PutInt("balance", s.user.balance);
            o.PutInt("inPlay", room.open.TryGetValue(s.user.name, out Ticket t) ? t.played : 0);
            PutRules(o, room);
            o.PutSFSArray("result", History(room));
            o.PutBool("power_spin_mode", room.psv > 1);
            o.PutInt("power_spin_value", room.psv);
            var prizes = new SFSArray();
            foreach (var kv in room.rules.prizes)
            {
                var p = new SFSObject();
                p.PutInt("prize", kv.Value);
                p.PutInt("section", int.Parse(kv.Key));
                prizes.AddSFSObject(p);
            }
            o.PutSFSArray("prize_chips", prizes);
            o.PutBool("started", !room.spinning);
            return o;
        }

        /// <summary>Checks the bets against balance and limits; debits and records them, or refuses all.</summary>
        void Bet(Session s, SFSObject p)
        {
            Room room = s.room;
            var wanted = new List<SeatBet>();
            ISFSArray bets = p.GetSFSArray("bets");
            if (bets != null)
                foreach (ISFSObject b in bets)
                {
                    int chips = b.GetInt("bet");
                    ISFSArray seats = b.GetSFSArray("seats");
                    if (seats == null) wanted.Add(new SeatBet { seat = b.GetText("seat"), chips = chips });
                    else foreach (ISFSObject seat in seats) wanted.Add(new SeatBet { seat = seat.GetText("seat"), group = b.GetText("group_id"), chips = chips });
                }
            room.open.TryGetValue(s.user.name, out Ticket ticket);
            int cost = wanted.Sum(b => b.chips);
            bool ok = !room.spinning && wanted.Count > 0 && wanted.All(b => b.chips > 0 && !string.IsNullOrEmpty(b.seat)) && cost <= s.user.balance;
            if (ok)
                foreach (var g in wanted.GroupBy(b => b.seat))
                {
                    int section = Section(room.rules, g.Key);
                    int already = ticket?.bets.Where(b => b.seat == g.Key).Sum(b => b.chips) ?? 0;
                    if (already + g.Sum(b => b.chips) > Limit(room.rules, section)) ok = false;
                }
            var reply = new SFSObject();
            if (ok)
            {
                if (ticket == null) room.open[s.user.name] = ticket = new Ticket { user = s.user.name, room = room.name, gid = room.spinNo, time = DateTime.Now };
                foreach (SeatBet b in wanted)
                {
                    b.section = Section(room.rules, b.seat);
                    b.prize = b.chips * Prize(room.rules, b.section);
                    ticket.bets.Add(b);
                }
                ticket.played += cost;
                s.user.balance -= cost;
            }
            reply.PutInt("balance", s.user.balance);
            reply.PutInt("inplay", ok ? ticket.played : 0);
            Ext(s, "bet", reply);
        }

        void Tick()
        {
            lock (gate)
                foreach (Room room in rooms.Values)
                {
                    if (room.stopped) continue;
                    if (!room.spinning)
                    {
                        double left = (room.endsAt - DateTime.Now).TotalSeconds;
                        if (!room.stopSent && left <= data.stopBettingAt)
                        {
                            room.stopSent = true;
                            foreach (Session s in InRoom(room)) Ext(s, "stop_betting", new SFSObject());
                        }
                        if (left <= 0) Spin(room);
                    }
                    else if (DateTime.Now >= room.endsAt)
                    {
                        room.spinning = false;
                        room.stopSent = false;
                        room.spinNo++;
                        room.psv = random.NextDouble() < data.powerSpinChance ? 2 : 1;
                        room.endsAt = DateTime.Now.AddSeconds(data.roundSeconds);
                        foreach (Session s in InRoom(room))
                        {
                            var o = new SFSObject();
                            PutRules(o, room);
                            Ext(s, "reset", o);
                        }
                    }
                }
        }

        IEnumerable<Session> InRoom(Room room) { return sessions.Where(s => s.user != null && s.room == room).ToList(); }

        /// <summary>Draws the result, pays the round's bets by the rules that init sent, and sends lucky.</summary>
        void Spin(Room room)
        {
            string lucky = Draw(room.rules);
            var round = new Round { lucky = lucky, psv = room.psv, gid = room.spinNo, time = DateTime.Now };
            room.results.Insert(0, round);
            room.spinning = true;
            room.endsAt = DateTime.Now.AddSeconds(data.spinSeconds);
            foreach (Ticket t in room.open.Values)
            {
                t.lucky = lucky;
                t.psv = room.psv;
                foreach (SeatBet b in t.bets) if (!Wins(room.rules, b.seat, lucky)) b.prize = 0; else b.prize *= room.psv;
                t.won = t.bets.Sum(b => b.prize);
                UserData u = data.users.First(x => x.name == t.user);
                u.balance += t.won;
                tickets.Add(t);
            }
            foreach (Session s in InRoom(room))
            {
                var o = new SFSObject();
                o.PutInt("psv", room.psv);
                o.PutBool("psa", room.psv > 1);
                o.PutText("tc", lucky);
                o.PutInt("gid", round.gid);
                o.PutSFSArray("lucky_nos", History(room));
                if (room.open.TryGetValue(s.user.name, out Ticket t) && t.won > 0)
                {
                    o.PutInt("win", t.won);
                    Func<Func<SeatBet, bool>, int> won = f => t.bets.Where(f).Sum(b => b.prize);
                    bool ab = room.rules.match == "andar_bahar";
                    o.PutInt("single_bet_won", ab ? 0 : won(b => b.section == 1));
                    o.PutInt("double_bet_won", won(b => b.section == 2));
                    o.PutInt("triple_bet_won", won(b => b.section == 3));
                    if (ab)
                    {
                        o.PutInt("andhar_bet_won", won(b => b.seat.StartsWith("A")));
                        o.PutInt("bahar_bet_won", won(b => b.seat.StartsWith("B")));
                    }
                    o.PutInt("balance", s.user.balance);
                }
                Ext(s, "lucky", o);
            }
            room.open.Clear();
        }

        // ---------------- operator ----------------
        /// <summary>Reads operator commands: transfer_points USER N, adjust_points USER N, stop ROOM, lag USER MS, quit.</summary>
        public bool Operator(TextReader input, TextWriter output)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (w.Length == 0) continue;
                if (w[0] == "quit") return true;
                output.WriteLine(Execute(w));
            }
            return false;
        }

        public string Execute(params string[] w)
        {
            lock (gate)
            {
                if ((w[0] == "transfer_points" || w[0] == "adjust_points") && w.Length == 3 && int.TryParse(w[2], out int points))
                {
                    UserData u = data.users.FirstOrDefault(x => x.name == w[1]);
                    if (u == null) return "no user " + w[1];
                    u.balance += w[0] == "transfer_points" ? points : -points;
                    foreach (Session s in sessions.Where(x => x.user == u).ToList())
                    {
                        var o = new SFSObject();
                        o.PutInt(w[0], points);
                        Ext(s, w[0], o);
                        SendUserVars(s);
                    }
                    return u.name + " balance " + u.balance;
                }
                if (w[0] == "lag" && w.Length == 3 && int.TryParse(w[2], out int ms))
                {
                    lag[w[1]] = ms;
                    return "pongs to " + w[1] + " wait " + ms + " ms";
                }
                if (w[0] == "stop" && w.Length == 2 && rooms.TryGetValue(w[1], out Room room))
                {
                    room.stopped = true;
                    foreach (Session s in InRoom(room)) { Ext(s, "stop", new SFSObject()); s.room = null; }
                    return "stopped " + room.name;
                }
                return "commands: transfer_points USER N, adjust_points USER N, stop ROOM, lag USER MS, quit";
            }
        }

        // ---------------- web API ----------------
        void ServeWeb()
        {
            while (running)
            {
                HttpListenerContext ctx;
                try { ctx = web.GetContext(); } catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Answer(ctx));
            }
        }

        void Answer(HttpListenerContext ctx)
        {
            int status = 200;
            byte[] body;
            try
            {
                body = Route(ctx.Request.Url.AbsolutePath, ctx.Request.QueryString, ref status);
            }
            catch (Exception e) { status = 500; body = Encoding.UTF8.GetBytes(e.Message); }
            try
            {
                ctx.Response.StatusCode = status;
                ctx.Response.ContentLength64 = body.Length;
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
            catch (Exception) { }
        }

        byte[] Route(string path, System.Collections.Specialized.NameValueCollection q, ref int status)
        {
            Func<JsonNode, byte[]> json = n => Encoding.UTF8.GetBytes(n.ToJsonString());
            if (path == "/SS/SS_API/index.php" && q["api"] == "game_details")
                return json(new JsonObject { ["P"] = data.version, ["D"] = data.version, ["M"] = data.version });
            if (path == "/SS/SS_API/api/message.php")
                return json(new JsonObject { ["message"] = data.bulletin, ["active"] = data.bulletin != "" });
            if (path.EndsWith("/api/gameHistory.php")) lock (gate) return json(GameHistory(q["username"], q["gameName"], Day(q["fromDate"]), Day(q["toDate"]).AddDays(1)));
            if (path.EndsWith("/api/playerGames.php")) lock (gate) return json(PlayerGames(q["username"], Day(q["fromDate"]), Day(q["toDate"]).AddDays(1)));
            if (path == "/SS/Builds/" + data.build)
                return Enumerable.Range(0, data.buildSize).Select(i => (byte)(i * 31 % 251)).ToArray();
            if (path.StartsWith("/SS/AssetBundles/") && data.bundles.Contains(path.Substring(17)))
                return Encoding.UTF8.GetBytes("UnityFS bundle " + path.Substring(17));
            status = 404;
            return Encoding.UTF8.GetBytes("Not Found");
        }

        /// <summary>A day given as epoch milliseconds or as yyyy-MM-dd; today when missing.</summary>
        static DateTime Day(string v)
        {
            if (long.TryParse(v, out long ms)) return DateTimeOffset.FromUnixTimeMilliseconds(ms).LocalDateTime.Date;
            return DateTime.TryParse(v, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime d) ? d.Date : DateTime.Today;
        }

        IEnumerable<Ticket> Played(string user, DateTime from, DateTime to)
        {
            return tickets.Where(t => string.Equals(t.user, user, StringComparison.OrdinalIgnoreCase) && t.time >= from && t.time < to);
        }

        static JsonNode Number(int v, string kind) { return kind == "double" ? JsonNode.Parse(v + ".0") : JsonValue.Create(v); }

        JsonObject GameHistory(string user, string game, DateTime from, DateTime to)
        {
            GameRules rules = rooms.TryGetValue(game ?? "", out Room room) ? room.rules : new GameRules();
            var list = new JsonArray();
            foreach (Ticket t in Played(user, from, to).Where(x => x.room == game).OrderByDescending(x => x.time))
            {
                var bets = new JsonArray();
                var groups = new JsonArray();
                foreach (SeatBet b in t.bets)
                {
                    if (b.group != null && b.group.EndsWith("GRP1") == false)
                        groups.Add(new JsonObject { ["group"] = b.group, ["seatNo"] = b.seat, ["chips"] = b.chips, ["prize"] = Number(b.prize, rules.groupPrize) });
                    else
                        bets.Add(new JsonObject { ["seatNo"] = b.seat, ["chips"] = b.chips, ["prize"] = Number(b.prize, rules.betPrize) });
                }
                list.Add(new JsonObject { ["playedChips"] = t.played, ["winChips"] = t.won, ["gameId"] = t.gid, ["bonusSpinVal"] = t.psv, ["luckyNo"] = t.lucky, ["bets"] = bets, ["groupBets"] = groups });
            }
            return new JsonObject { ["totalCount"] = list.Count, ["data"] = list };
        }

        JsonObject PlayerGames(string user, DateTime from, DateTime to)
        {
            var played = Played(user, from, to).ToList();
            int p = played.Sum(t => t.played), w = played.Sum(t => t.won);
            int commission = p * data.commissionPercent / 100;
            return new JsonObject
            {
                ["playedChips"] = p, ["winChips"] = w, ["claimedChips"] = w, ["unClaimedChips"] = 0,
                ["stokezPoints"] = commission, ["galrilixPoints"] = commission, ["ntp"] = p - w - commission
            };
        }
    }
}
