// Replacement for the SmartFox 2X client API (Sfs2X): a client that really connects over TCP to the
// server stand-in (stubs/GameServer) and raises the SmartFox events from what the server sends.
//
// Wire protocol: one JSON object per line, each way. "c" names the message. SFSObject values travel
// as SFSObject.ToJson() gives them: every value is [type, value], type one of i l b s a o.
//   client -> server
//     {"c":"login","user":NAME,"pass":PASSWORD,"zone":ZONE,"params":SFSOBJECT}
//     {"c":"logout"}
//     {"c":"ext","cmd":CMD,"room":ROOM_ID,"params":SFSOBJECT}      ROOM_ID -1 when no room
//     {"c":"ping","n":SEQ}
//   server -> client
//     {"c":"login","user":USER}                 USER = {"id":ID,"name":NAME}
//     {"c":"login_error","code":CODE,"message":TEXT}
//     {"c":"logout"}
//     {"c":"join","room":ROOM,"users":[USER...]} ROOM = {"id":ID,"name":NAME,"isGame":BOOL}
//     {"c":"join_error","message":TEXT}
//     {"c":"exit","room":ROOM,"user":USER}
//     {"c":"uvars","user":USER,"vars":{"name":TEXT,"balance":TEXT,"rooms":TEXT}}
//     {"c":"ext","cmd":CMD,"params":SFSOBJECT}
//     {"c":"pong","n":SEQ}
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Managers;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using Sfs2X.Util;

namespace Sfs2X
{
    public delegate void EventListenerDelegate(BaseEvent evt);

    public class SmartFox
    {
        readonly Dictionary<string, List<EventListenerDelegate>> listeners = new Dictionary<string, List<EventListenerDelegate>>();
        readonly Queue<BaseEvent> queue = new Queue<BaseEvent>();
        readonly SFSUserManager users = new SFSUserManager();
        readonly Dictionary<int, Room> rooms = new Dictionary<int, Room>();
        TcpClient tcp;
        StreamWriter writer;
        volatile bool connected, connecting, closing;
        Timer lagTimer;
        long pingSent;
        int pingSeq;

        public bool ThreadSafeMode { get; set; } = true;
        public bool IsConnected { get { return connected; } }
        public bool IsConnecting { get { return connecting; } }
        /// <summary>
        /// Always false in this stub, which has no UDP channel; the SmartFox client reports true
        /// once InitUDP has succeeded.
        /// </summary>
        public bool UdpInited { get { return false; } }
        public string CurrentZone { get; private set; }
        public Room LastJoinedRoom { get; private set; }
        public User MySelf { get; private set; }
        public IUserManager UserManager { get { return users; } }

        public void AddEventListener(string eventType, EventListenerDelegate listener)
        {
            if (!listeners.TryGetValue(eventType, out var list)) listeners[eventType] = list = new List<EventListenerDelegate>();
            list.Add(listener);
        }

        public void RemoveAllEventListeners() { lock (listeners) listeners.Clear(); }

        void Dispatch(string type, Dictionary<string, object> args)
        {
            var evt = new SFSEvent(type, args);
            if (ThreadSafeMode) { lock (queue) queue.Enqueue(evt); }
            else Raise(evt);
        }

        void Raise(BaseEvent evt)
        {
            List<EventListenerDelegate> list;
            lock (listeners) { if (!listeners.TryGetValue(evt.Type, out list)) return; list = list.ToList(); }
            foreach (var l in list) l(evt);
        }

        /// <summary>Raises the queued events on the caller's thread (the game loop).</summary>
        public void ProcessEvents()
        {
            while (true)
            {
                BaseEvent e;
                lock (queue) { if (queue.Count == 0) return; e = queue.Dequeue(); }
                Raise(e);
            }
        }

        /// <summary>
        /// Reads only Host, Port and Zone from cfg; Debug and UseBlueBox are ignored here, while
        /// the SmartFox client can fall back to a BlueBox HTTP tunnel when UseBlueBox is set and
        /// the socket connection fails.
        /// </summary>
        public void Connect(ConfigData cfg)
        {
            if (connected || connecting) return;
            connecting = true;
            closing = false;
            CurrentZone = cfg.Zone;
            new Thread(() =>
            {
                try
                {
                    var client = new TcpClient();
                    if (!client.ConnectAsync(cfg.Host, cfg.Port).Wait(TimeSpan.FromSeconds(5))) throw new IOException("timeout");
                    tcp = client;
                    writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
                    connected = true;
                    connecting = false;
                    Dispatch(SFSEvent.CONNECTION, new Dictionary<string, object> { { "success", true } });
                    Read(new StreamReader(client.GetStream(), Encoding.UTF8));
                }
                catch (Exception)
                {
                    if (connected) return;
                    connecting = false;
                    Dispatch(SFSEvent.CONNECTION, new Dictionary<string, object> { { "success", false } });
                }
            }) { IsBackground = true }.Start();
        }

        void Read(StreamReader reader)
        {
            string reason = "unknown";
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null) Handle(JsonNode.Parse(line).AsObject());
            }
            catch (Exception) { }
            if (closing) reason = "manual";
            connected = false;
            lagTimer?.Dispose();
            lagTimer = null;
            LastJoinedRoom = null;
            Dispatch(SFSEvent.CONNECTION_LOST, new Dictionary<string, object> { { "reason", reason } });
        }

        Room ReadRoom(JsonNode n)
        {
            int id = (int)n["id"];
            if (!rooms.TryGetValue(id, out Room r)) rooms[id] = r = new Room(id, (string)n["name"], (bool)n["isGame"]);
            return r;
        }

        SFSUser ReadUser(JsonNode n)
        {
            int id = (int)n["id"];
            SFSUser u = users.Get(id);
            if (u == null) users.Add(u = new SFSUser(id, (string)n["name"], MySelf != null && MySelf.Id == id));
            return u;
        }

        void Handle(JsonObject m)
        {
            switch ((string)m["c"])
            {
                // LOGIN here carries no data parameter; in SmartFox, the data of LOGIN holds the
                // custom parameters a server-side login handler returns.
                case "login":
                    MySelf = ReadUser(m["user"]);
                    ((SFSUser)MySelf).IsItMe = true;
                    Dispatch(SFSEvent.LOGIN, new Dictionary<string, object> { { "user", MySelf }, { "zone", CurrentZone } });
                    break;
                case "login_error":
                    short code = (short)(int)m["code"];
                    Dispatch(SFSEvent.LOGIN_ERROR, new Dictionary<string, object> { { "errorCode", code }, { "errorMessage", SFSErrorCodes.GetErrorMessage(code, (string)m["message"]) } });
                    break;
                case "logout":
                    LastJoinedRoom = null;
                    MySelf = null;
                    Dispatch(SFSEvent.LOGOUT, new Dictionary<string, object>());
                    break;
                case "join":
                    Room room = ReadRoom(m["room"]);
                    foreach (JsonNode u in m["users"]?.AsArray() ?? new JsonArray()) ReadUser(u);
                    LastJoinedRoom = room;
                    Dispatch(SFSEvent.ROOM_JOIN, new Dictionary<string, object> { { "room", room } });
                    break;
                case "join_error":
                    Dispatch(SFSEvent.ROOM_JOIN_ERROR, new Dictionary<string, object> { { "errorMessage", (string)m["message"] } });
                    break;
                case "exit":
                    Room left = ReadRoom(m["room"]);
                    SFSUser who = ReadUser(m["user"]);
                    if (who.IsItMe && LastJoinedRoom == left) LastJoinedRoom = null;
                    Dispatch(SFSEvent.USER_EXIT_ROOM, new Dictionary<string, object> { { "room", left }, { "user", who } });
                    break;
                case "uvars":
                    SFSUser owner = ReadUser(m["user"]);
                    var changed = new List<string>();
                    foreach (var kv in m["vars"].AsObject()) { owner.SetVariable(new UserVariable(kv.Key, (string)kv.Value)); changed.Add(kv.Key); }
                    Dispatch(SFSEvent.USER_VARIABLES_UPDATE, new Dictionary<string, object> { { "user", owner }, { "changedVars", changed } });
                    break;
                case "ext":
                    var data = SFSObject.FromNode(m["params"].AsObject());
                    Dispatch(SFSEvent.EXTENSION_RESPONSE, new Dictionary<string, object> { { "cmd", (string)m["cmd"] }, { "params", data } });
                    break;
                case "pong":
                    int lag = (int)((DateTime.UtcNow.Ticks - Interlocked.Read(ref pingSent)) / TimeSpan.TicksPerMillisecond);
                    Dispatch(SFSEvent.PING_PONG, new Dictionary<string, object> { { "lagValue", lag } });
                    break;
            }
        }

        internal void Write(JsonObject message)
        {
            if (!connected || writer == null) return;
            try { lock (writer) writer.WriteLine(message.ToJsonString()); }
            catch (Exception) { }
        }

        public void Send(IRequest request) { Write(request.ToMessage(this)); }

        /// <summary>Pings the server every interval seconds; PING_PONG carries the round trip in ms.</summary>
        public void EnableLagMonitor(bool enabled, int interval)
        {
            // Each PING_PONG here reports a single round trip and there is no queue-size argument;
            // the SmartFox client averages its last measurements into lagValue.
            lagTimer?.Dispose();
            lagTimer = null;
            if (!enabled) return;
            lagTimer = new Timer(_ =>
            {
                Interlocked.Exchange(ref pingSent, DateTime.UtcNow.Ticks);
                Write(new JsonObject { ["c"] = "ping", ["n"] = ++pingSeq });
            }, null, TimeSpan.FromSeconds(interval), TimeSpan.FromSeconds(interval));
        }

        public void Disconnect()
        {
            closing = true;
            connected = false;
            lagTimer?.Dispose();
            try { tcp?.Close(); } catch (Exception) { }
        }
    }
}

namespace Sfs2X.Util
{
    public class ConfigData
    {
        public string Host { get; set; } = "127.0.0.1";
        public int Port { get; set; } = 9933;
        public string Zone { get; set; }
        public bool Debug { get; set; }
        public bool UseBlueBox { get; set; }
    }
}

namespace Sfs2X.Core
{
    public class BaseEvent
    {
        public BaseEvent(string type, IDictionary<string, object> args) { Type = type; Params = args ?? new Dictionary<string, object>(); }
        public string Type { get; private set; }
        public IDictionary<string, object> Params { get; private set; }
    }

    public class SFSEvent : BaseEvent
    {
        public const string CONFIG_LOAD_SUCCESS = "configLoadSuccess";
        public const string CONFIG_LOAD_FAILURE = "configLoadFailure";
        public const string PING_PONG = "pingPong";
        public const string CONNECTION = "connection";
        public const string CONNECTION_LOST = "connectionLost";
        public const string LOGIN = "login";
        public const string LOGIN_ERROR = "loginError";
        public const string LOGOUT = "logout";
        public const string ROOM_JOIN = "roomJoin";
        public const string ROOM_JOIN_ERROR = "roomJoinError";
        public const string USER_EXIT_ROOM = "userExitRoom";
        public const string USER_VARIABLES_UPDATE = "userVariablesUpdate";
        public const string EXTENSION_RESPONSE = "extensionResponse";

        public SFSEvent(string type, IDictionary<string, object> args) : base(type, args) { }
    }

    /// <summary>The text a LOGIN_ERROR carries for each error code; the client may replace it.</summary>
    public static class SFSErrorCodes
    {
        static readonly Dictionary<int, string> messages = new Dictionary<int, string>();
        public static void SetErrorMessage(int code, string message) { lock (messages) messages[code] = message; }

        public static string GetErrorMessage(int code, string fallback)
        {
            lock (messages) return messages.TryGetValue(code, out string m) ? m : fallback;
        }
    }
}

namespace Sfs2X.Requests
{
    public interface IRequest
    {
        JsonObject ToMessage(SmartFox sfs);
    }

    public class LoginRequest : IRequest
    {
        readonly string user, pass, zone;
        readonly ISFSObject data;
        public LoginRequest(string userName, string password, string zoneName, ISFSObject parameters) { user = userName; pass = password; zone = zoneName; data = parameters; }

        public JsonObject ToMessage(SmartFox sfs)
        {
            return new JsonObject { ["c"] = "login", ["user"] = user, ["pass"] = pass, ["zone"] = zone, ["params"] = JsonNode.Parse((data ?? new SFSObject()).ToJson()) };
        }
    }

    public class LogoutRequest : IRequest
    {
        public JsonObject ToMessage(SmartFox sfs) { return new JsonObject { ["c"] = "logout" }; }
    }

    public class ExtensionRequest : IRequest
    {
        readonly string cmd;
        readonly ISFSObject data;
        readonly Room room;
        /// <summary>
        /// useUDP is ignored and every request goes over TCP, whereas the SmartFox client sends the
        /// request over UDP when useUDP is true and UDP is initialized.
        /// </summary>
        public ExtensionRequest(string extCmd, ISFSObject parameters, Room room, bool useUDP) { cmd = extCmd; data = parameters; this.room = room; }

        public JsonObject ToMessage(SmartFox sfs)
        {
            return new JsonObject { ["c"] = "ext", ["cmd"] = cmd, ["room"] = room != null ? room.Id : -1, ["params"] = JsonNode.Parse((data ?? new SFSObject()).ToJson()) };
        }
    }
}

namespace Sfs2X.Entities
{
    public class Room
    {
        public Room(int id, string name, bool isGame) { Id = id; Name = name; IsGame = isGame; }
        public int Id { get; private set; }
        public string Name { get; private set; }
        public bool IsGame { get; private set; }
    }

    public class User
    {
        public User(int id, string name, bool isItMe) { Id = id; Name = name; IsItMe = isItMe; }
        public int Id { get; private set; }
        public string Name { get; private set; }
        public bool IsItMe { get; internal set; }
    }

    public class SFSUser : User
    {
        readonly List<UserVariable> variables = new List<UserVariable>();
        public SFSUser(int id, string name, bool isItMe) : base(id, name, isItMe) { }
        public List<UserVariable> GetVariables() { lock (variables) return variables.ToList(); }

        internal void SetVariable(UserVariable v)
        {
            lock (variables) { variables.RemoveAll(x => x.Name == v.Name); variables.Add(v); }
        }
    }
}

namespace Sfs2X.Entities.Variables
{
    public class UserVariable
    {
        readonly object value;
        public UserVariable(string name, object value) { Name = name; this.value = value; }
        public string Name { get; private set; }
        public string GetStringValue() { return value as string; }
    }
}

namespace Sfs2X.Entities.Managers
{
    public interface IUserManager
    {
        User GetUserById(int userId);
    }

    class SFSUserManager : IUserManager
    {
        readonly Dictionary<int, SFSUser> users = new Dictionary<int, SFSUser>();
        public User GetUserById(int userId) { lock (users) return users.TryGetValue(userId, out SFSUser u) ? u : null; }
        internal SFSUser Get(int id) { lock (users) return users.TryGetValue(id, out SFSUser u) ? u : null; }
        internal void Add(SFSUser u) { lock (users) users[u.Id] = u; }
    }
}

namespace Sfs2X.Logging
{
    public enum LogLevel { DEBUG, INFO, WARN, ERROR }
}

namespace Sfs2X.Protocol.Serialization
{
    public interface ISFSDataSerializer { }
}
