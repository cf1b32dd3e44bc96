/*
 * xUnit builds one World for the "world" collection, and parallelization is off for the whole
 * assembly, so tests never overlap on the shared server and player. The constructor points
 * GAME_SERVER_HOST at 127.0.0.1. It moves PlayerPrefs to a temp file deleted at start, so no
 * remembered login carries over from an earlier run. It also silences Unity logging and runs the
 * program setup before starting the server. User wraps Player calls into the screen-level steps
 * the tests share, and WaitFor turns a timeout into a failed assertion.
 */
using System;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>The server stand-in on 127.0.0.1 with short rounds, and the start's scenes, shared by every test.</summary>
    public class World : IDisposable
    {
        /// <summary>
        /// Both are replaced on every StartServer, so tests read world.Server and world.Data each
        /// time rather than keeping their own copy.
        /// </summary>
        public Server Server;
        public ServerData Data;

        public World()
        {
            Environment.SetEnvironmentVariable("GAME_SERVER_HOST", "127.0.0.1");
            PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "lobby-tests-prefs.json");
            File.Delete(PlayerPrefs.FilePath);
            UnityEngine.Debug.logEnabled = false;
            Start.Program.Setup();
            StartServer();
        }

        public void StartServer()
        {
            // data.json is reloaded on every start, so a restart also drops data changes made by
            // tests. Rounds are shortened to 18 and 8 seconds, with powerSpinChance at 0.
            Data = ServerData.Load(Path.Combine(AppContext.BaseDirectory, "data.json"));
            Data.roundSeconds = 18;
            Data.spinSeconds = 8;
            Data.powerSpinChance = 0;
            Server = new Server(Data);
            Server.Start();
        }

        public void Dispose()
        {
            // Relaunches scene 0 before stopping the server.
            Player.Launch(0);
            Server.Stop();
        }
    }

    [CollectionDefinition("world")]
    public class WorldCollection : ICollectionFixture<World> { }

    /// <summary>What a user does, through the player: start, type, click, wait, read the screen.</summary>
    public static class User
    {
        /// <summary>
        /// Returns null when the object is missing or has no Text component, so a comparison in a
        /// wait is simply false until it appears.
        /// </summary>
        public static string Text(string path) { return Player.Find(path)?.GetComponent<Text>()?.text; }

        /// <summary>
        /// Uses activeInHierarchy, so an object under an inactive parent counts as inactive.
        /// </summary>
        public static bool Active(string path) { GameObject g = Player.Find(path); return g != null && g.activeInHierarchy; }

        public static void WaitFor(Func<bool> condition, float seconds = 10)
        {
            // On timeout the failure message carries the dump from Player.Show() of what was on
            // screen.
            Assert.True(Player.WaitUntil(condition, seconds), "timed out; screen:\n" + Player.Show());
        }

        /// <summary>Starts the player and waits for the connected login panel.</summary>
        public static void StartGame()
        {
            Player.Launch(0);
            // Waits for the connection and for an interactable LoginBtn, so a LogIn right after
            // never clicks a disabled button.
            WaitFor(() => Aptitude.SFSConnect.IsConnected && Player.Find("Canvas/FrontPanel/Login/LoginBtn")?.GetComponent<Button>().interactable == true, 15);
        }

        public static void LogIn(string name, string password)
        {
            Player.Type("Canvas/FrontPanel/Login/UserName", name);
            Player.Type("Canvas/FrontPanel/Login/Password", password);
            Player.Click("Canvas/FrontPanel/Login/LoginBtn");
        }

        public static void StartAndLogIn(string name = "demo", string password = "demo123")
        {
            StartGame();
            LogIn(name, password);
            // Login counts as done once the lobby's Games list is active; the default user is
            // demo.
            WaitFor(() => Active("Canvas/FrontPanel/Lobby/Games"));
        }
    }
}
