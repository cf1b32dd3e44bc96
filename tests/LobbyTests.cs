/*
 * These end-to-end tests drive the lobby through the User and Player helpers against the shared
 * World server. They launch the player, type and click at scene-hierarchy paths, and wait for text
 * or active objects to appear. Every test is in the "world" collection, so all share one server
 * and run one at a time. Tests that change shared state put it back, mostly in finally blocks: the
 * application version, the server's data, a user's rooms or password, lag, or a stopped server.
 * User.WaitFor bounds each wait with a timeout, ten seconds unless a test passes its own.
 */
using System;
using System.IO;
using System.Threading;
using Aptitude;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    [Collection("world")]
    public class LobbyTests
    {
        /// <summary>
        /// Ends with a slash so child names append directly, as in Login + "ErrorTxt".
        /// </summary>
        const string Login = "Canvas/FrontPanel/Login/";
        const string Popup = "Canvas/Popups/AlertPopup";
        readonly World world;
        public LobbyTests(World world) { this.world = world; }

        /// <summary>
        /// Tests that lower the version must set "1.0" back, because at "0.9" the start goes to the
        /// update flow and login opens the update panel instead of the lobby.
        /// </summary>
        static void SetVersion(string version)
        {
            Application.version = version;
        }

        [Fact]
        public void StartChecksTheVersionAndOpensTheLobbyWithEnabledLogin()
        {
            User.StartGame();
            Assert.Equal("Lobby", SceneManager.GetActiveScene().name);
            Assert.True(User.Active("Canvas/FrontPanel/Login"));
            Assert.False(User.Active("Canvas/Header"));
        }

        [Fact]
        public void AnotherVersionDownloadsAndSavesTheUpdate()
        {
            // The path is built from the TEMP variable and the product name, and deleted first so
            // that File.Exists in the wait can only be met by this run's download.
            string saved = Environment.GetEnvironmentVariable("TEMP") + "\\" + Application.productName + ".exe";
            File.Delete(saved);
            SetVersion("0.9");
            try
            {
                // With version "0.9", launching scene 0 ends in the Loader scene with the update
                // panel rather than in the lobby.
                Player.Launch(0);
                User.WaitFor(() => File.Exists(saved) && User.Text("Canvas/UpdatePanel/Status") == "Saved in disk");
                // The saved file must be exactly world.Data.buildSize bytes long, so a truncated
                // download fails here.
                Assert.Equal(world.Data.buildSize, new FileInfo(saved).Length);
                Assert.Equal(1f, Player.Find("Canvas/UpdatePanel/Progress").GetComponent<Slider>().value);
                Assert.Equal("Loader", SceneManager.GetActiveScene().name);

                File.Delete(saved);
                // A build name the server doesn't have makes the download fail with a status
                // starting "Download failed: 404"; the finally block puts "Game.exe" back.
                world.Data.build = "Missing.exe";
                Player.Launch(0);
                User.WaitFor(() => User.Text("Canvas/UpdatePanel/Status")?.StartsWith("Download failed: 404") == true);
                // The half-second pause leaves time for any late write before checking that the
                // failed download left no file.
                Player.Wait(0.5f);
                Assert.False(File.Exists(saved));
            }
            finally { SetVersion("1.0"); world.Data.build = "Game.exe"; }
        }

        [Fact]
        public void WithTheServerDownTheRetryPanelThenTheNetworkErrorShow()
        {
            // With the server stopped before launch, the retry panel shows first and is then
            // replaced by the network error. The finally block restarts the server, which also
            // reloads its data.
            world.Server.Stop();
            try
            {
                Player.Launch(1);
                User.WaitFor(() => User.Active("Canvas/RetryConnection"));
                User.WaitFor(() => User.Active("Canvas/NetworkError"));
                Assert.False(User.Active("Canvas/RetryConnection"));
            }
            finally { world.StartServer(); }
        }

        [Fact]
        public void LogInShowsTheUsersGamesBalanceAndBulletin()
        {
            User.StartAndLogIn("alice", "alice123");
            User.WaitFor(() => User.Text("Canvas/Header/UserName/UserNameTxt") == "Welcome, ALICE");
            // The balance is shown with two decimals; alice's rooms give her TC1 and STW1 but not
            // JJ1.
            Assert.Equal("5000.00", User.Text("Canvas/Header/Balance/BalanceTxt"));
            Assert.True(User.Active("Canvas/FrontPanel/Lobby/Games/TC1"));
            Assert.True(User.Active("Canvas/FrontPanel/Lobby/Games/STW1"));
            Assert.False(User.Active("Canvas/FrontPanel/Lobby/Games/JJ1"));
            Assert.Equal(world.Data.bulletin, User.Text("Canvas/FrontPanel/Bulletin/Message"));
        }

        /// <summary>
        /// Each row gives credentials and the exact error text the login panel must show.
        /// </summary>
        [Theory]
        [InlineData("demo", "wrong", "Incorrect pasword")]
        [InlineData("nobody", "x", "Invalid Username")]
        [InlineData("", "", "Empty username or password..")]
        public void LoginErrorsShowInTheLoginPanel(string name, string password, string message)
        {
            User.StartGame();
            User.LogIn(name, password);
            User.WaitFor(() => User.Text(Login + "ErrorTxt") == message);
            Assert.False(User.Active("Canvas/FrontPanel/Lobby"));
        }

        [Fact]
        public void AUserLoggedInElsewhereIsRefused()
        {
            // A second SmartFox client logs carol in on the local server first, so the player's
            // own login as carol must be refused. The finally block disconnects it so carol is
            // free for later tests.
            var other = new SmartFox();
            other.Connect(new ConfigData { Host = "127.0.0.1", Port = 9938, Zone = "GamingSSPHP" });
            Assert.True(SpinWait.SpinUntil(() => other.IsConnected, 5000));
            var data = new SFSObject();
            data.PutText("game_version", "1.0");
            other.Send(new LoginRequest("carol", "carol123", "GamingSSPHP", data));
            // Gives the server time to register the first session before the player tries the same
            // user.
            Thread.Sleep(300);
            try
            {
                User.StartGame();
                User.LogIn("carol", "carol123");
                User.WaitFor(() => User.Text(Login + "ErrorTxt") == "User already logged In");
            }
            finally { other.Disconnect(); }
        }

        [Fact]
        public void AnOlderGameVersionAtLoginOpensTheUpdatePanel()
        {
            // The version is lowered only after StartGame, so the start and connection pass with
            // "1.0" and only the login sees the older version.
            User.StartGame();
            SetVersion("0.9");
            try
            {
                User.LogIn("demo", "demo123");
                User.WaitFor(() => User.Active("Canvas/UpdatePanel"));
                Assert.Equal("Upgrade Game to latest version", User.Text(Login + "ErrorTxt"));
            }
            finally { SetVersion("1.0"); }
        }

        [Fact]
        public void TabMovesToTheNextFieldAndEnterLogsIn()
        {
            User.StartGame();
            Player.Type(Login + "UserName", "demo");
            Player.Key("tab");
            // Tab must move the EventSystem selection to the object named Password.
            Assert.Equal("Password", EventSystem.current.currentSelectedGameObject.name);
            Player.Type(Login + "Password", "demo123");
            Player.Key("return");
            User.WaitFor(() => User.Active("Canvas/FrontPanel/Lobby/Games"));
        }

        [Fact]
        public void RememberMeFillsTheNextStartAndUntickedLeavesItEmpty()
        {
            User.StartGame();
            // The first click ticks the box, so this login is remembered for the next start.
            Player.Click(Login + "RememberMe");
            User.LogIn("demo", "demo123");
            User.WaitFor(() => User.Active("Canvas/FrontPanel/Lobby/Games"));

            User.StartGame();
            Assert.Equal("demo", Player.Find(Login + "UserName").GetComponent<InputField>().text);
            Assert.Equal("demo123", Player.Find(Login + "Password").GetComponent<InputField>().text);
            Assert.True(Player.Find(Login + "RememberMe").GetComponent<Toggle>().isOn);

            // Clicking again unticks it; after the next start the password must be gone from the
            // PlayerPrefs file and the fields and box start empty.
            Player.Click(Login + "RememberMe");
            User.LogIn("demo", "demo123");
            User.WaitFor(() => User.Active("Canvas/FrontPanel/Lobby/Games"));
            User.StartGame();
            Assert.DoesNotContain("demo123", File.ReadAllText(PlayerPrefs.FilePath));
            Assert.Equal("", Player.Find(Login + "UserName").GetComponent<InputField>().text);
            Assert.False(Player.Find(Login + "RememberMe").GetComponent<Toggle>().isOn);
        }

        [Fact]
        public void SignUpButtonOpensTheSignUpPanel()
        {
            User.StartGame();
            Player.Click(Login + "SignUpBtn");
            Assert.True(User.Active(Login + "SignUpPanel"));
        }

        [Fact]
        public void ChangePasswordChecksTheFieldsAndTheServerKeepsTheNewOne()
        {
            const string Dialog = "Canvas/PasswordDialog/";
            // carol's password is read from the server because this test changes it.
            User.StartAndLogIn("carol", world.Server.User("carol").password);
            Player.Click("Canvas/Header/KeyBtn");
            Assert.True(User.Active("Canvas/PasswordDialog"));

            Player.Click(Dialog + "Change");
            // Asserted without a wait: the empty-field check happens in the client.
            Assert.Equal(Constants.PASSWORD_CHANGED_EMPTY, User.Text(Popup + "/AlertTxt"));

            Player.Type(Dialog + "CurPassword", "carol123");
            Player.Type(Dialog + "NewPassword", "secret1");
            Player.Type(Dialog + "ConfirmPassword", "secret2");
            Player.Click(Dialog + "Change");
            // The mismatched confirmation is also caught in the client, so no wait is needed.
            Assert.Equal(Constants.PASSWORD_CHANGED_CONF_INVALID, User.Text(Popup + "/AlertTxt"));

            // NewPassword still holds "secret1"; only the current password and the confirmation
            // are retyped, and a wrong current password is answered by the server, hence the wait.
            Player.Type(Dialog + "CurPassword", "wrong");
            Player.Type(Dialog + "ConfirmPassword", "secret1");
            Player.Click(Dialog + "Change");
            User.WaitFor(() => User.Text(Popup + "/AlertTxt") == Constants.PASSWORD_CHANGED_INVALID);

            Player.Type(Dialog + "CurPassword", "carol123");
            Player.Click(Dialog + "Change");
            User.WaitFor(() => User.Text(Popup + "/AlertTxt") == Constants.PASSWORD_CHANGED_MSG);
            Assert.False(User.Active("Canvas/PasswordDialog"));

            // Logging in with "secret1" proves the server kept the new password; the server-side
            // value is then set back to "carol123" directly.
            User.StartAndLogIn("carol", "secret1");
            world.Server.User("carol").password = "carol123";
        }

        [Fact]
        public void OpeningAGameLoadsItsSceneAndCloseGameReturnsToTheLobby()
        {
            User.StartAndLogIn();
            Player.Click("Canvas/FrontPanel/Lobby/Games/STW1");
            // The loader panel shows while the scene loads and must be gone once seat 9 of the
            // game exists.
            User.WaitFor(() => User.Active("Canvas/LoaderPanel"));
            User.WaitFor(() => User.Active("Canvas/GameContainer/GameSTW/Seats/9"));
            Assert.False(User.Active("Canvas/LoaderPanel"));
            Assert.Equal("SPIN THE WHEEL", User.Text("Canvas/Header/GameTab/GameName"));
            CloseSTWToTheLobby();
        }

        /// <summary>Clicks Close game once it is enabled, and waits for the lobby and for the game's scene to unload.</summary>
        static void CloseSTWToTheLobby()
        {
            // Close game may not be clickable at once, so this waits up to 25 seconds for it.
            User.WaitFor(() => Games.Interactable("Canvas/Header/GameTab/CloseGame"), 25);
            Player.Click("Canvas/Header/GameTab/CloseGame");
            User.WaitFor(() => User.Active("Canvas/FrontPanel/Lobby/Games") && Player.Find("Canvas/GameContainer/GameSTW") == null);
            // The unload is awaited separately so the next step never starts while GameSTW is
            // still loaded.
            User.WaitFor(() => !SceneManager.GetSceneByName("GameSTW").isLoaded);
        }

        [Fact]
        public void ARoomTheUserMayNotPlayGivesTheNotAuthorizedAlert()
        {
            User.StartAndLogIn("alice", "alice123");
            // STW1 is removed from alice's rooms only after login, so it is still clicked in the
            // lobby but the join is refused. The finally block adds it back.
            world.Server.User("alice").rooms.Remove("STW1");
            try
            {
                Player.Click("Canvas/FrontPanel/Lobby/Games/STW1");
                User.WaitFor(() => User.Text(Popup + "/AlertTxt") == Constants.NOT_AUTHORIZED);
            }
            finally { world.Server.User("alice").rooms.Add("STW1"); }
        }

        [Fact]
        public void ExitLogsOutInTheLobbyAndQuitsAtTheLoginPanel()
        {
            User.StartAndLogIn();
            Player.Click("Canvas/FrontPanel/Lobby/Games/STW1");
            User.WaitFor(() => User.Active("Canvas/GameContainer/GameSTW/Seats/9"));
            CloseSTWToTheLobby();
            // The first Exit, in the lobby, logs out to the login panel without quitting; a second
            // Exit at the login panel quits.
            Player.Click("Canvas/ExitContainer/Exit");
            User.WaitFor(() => User.Active("Canvas/FrontPanel/Login") && !User.Active("Canvas/Header"));
            Assert.False(Application.isQuitting);

            Player.Click("Canvas/ExitContainer/Exit");
            Assert.True(Application.isQuitting);
        }

        [Fact]
        public void MinimizeMinimizesTheWindow()
        {
            User.StartAndLogIn();
            Player.Click("Canvas/ExitContainer/Minimize");
            Assert.True(Player.Minimized);
            Assert.StartsWith("[window minimized]", Player.Show());
        }

        [Fact]
        public void OperatorTransfersAndAdjustmentsShowInTheHeader()
        {
            User.StartAndLogIn("alice", "alice123");
            Player.Click("Canvas/FrontPanel/Lobby/Games/STW1");
            User.WaitFor(() => User.Active("Canvas/GameContainer/GameSTW/Seats/9"));
            // The balance is taken after login so both operator commands are measured from it:
            // with 5000 it goes to "5250.00" after the transfer, then back to "5000.00" after the
            // adjustment.
            int before = world.Server.User("alice").balance;
            world.Server.Execute("transfer_points", "alice", "250");
            User.WaitFor(() => User.Text("Canvas/Header/TransferPoints/TransferTxt") == "Rs.250 has been transferred to your balance.");
            User.WaitFor(() => User.Text("Canvas/Header/Balance/BalanceTxt") == (before + 250) + ".00");
            world.Server.Execute("adjust_points", "alice", "250");
            User.WaitFor(() => User.Text("Canvas/Header/TransferPoints/TransferTxt") == "Rs.250 has been deducted from your balance.");
            User.WaitFor(() => User.Text("Canvas/Header/Balance/BalanceTxt") == before + ".00");
        }

        [Fact]
        public void AGameStoppedByTheOperatorGoesToTheStoppedState()
        {
            User.StartAndLogIn();
            Player.Click("Canvas/FrontPanel/Lobby/Games/STW1");
            User.WaitFor(() => User.Active("Canvas/GameContainer/GameSTW/Seats/9"));
            try
            {
                // Stopping STW1 from the operator side gives the alert, the STOPPED state and the
                // retry panel, and the scene unloads. Stopping the whole server then leads to
                // NetworkError in the RECONNECTING state within 20 seconds.
                world.Server.Execute("stop", "STW1");
                User.WaitFor(() => User.Text(Popup + "/AlertTxt") == Constants.UNABLE_TO_CONNECT_SERVER);
                Assert.Equal(LobbyState.STOPPED, UIManager.Instance.lobbyState);
                Assert.True(User.Active("Canvas/RetryConnection"));
                User.WaitFor(() => !SceneManager.GetSceneByName("GameSTW").isLoaded);
                world.Server.Stop();
                User.WaitFor(() => User.Active("Canvas/NetworkError") && UIManager.Instance.lobbyState == LobbyState.RECONNECTING, 20);
            }
            finally
            {
                // Stop is called again in case the body failed before stopping the server;
                // StartServer then builds a fresh server from newly loaded data.
                world.Server.Stop();
                world.StartServer();
            }
        }

        [Fact]
        public void ALostConnectionReconnectsAndTheUserCanLogInAgain()
        {
            User.StartAndLogIn();
            world.Server.Stop();
            // While the server is down the client shows the retry panel in the RECONNECTING state.
            // Once the server is restarted, it must reconnect and enable LoginBtn within 15
            // seconds.
            User.WaitFor(() => User.Active("Canvas/RetryConnection") && UIManager.Instance.lobbyState == LobbyState.RECONNECTING);
            world.StartServer();
            User.WaitFor(() => SFSConnect.IsConnected && Player.Find(Login + "LoginBtn").GetComponent<Button>().interactable, 15);
            User.LogIn("demo", "demo123");
            User.WaitFor(() => User.Active("Canvas/FrontPanel/Lobby/Games"));
        }

        [Fact]
        public void LagOverFiveSecondsInAGameGivesTheNetworkError()
        {
            // The lag of 6000 is set for demo before login so that the game join is delayed. The
            // client must reach NETWORK_ERROR within 50 seconds, and the finally block sets the
            // lag back to 0.
            world.Server.Execute("lag", "demo", "6000");
            User.StartAndLogIn();
            Player.Click("Canvas/FrontPanel/Lobby/Games/STW1");
            try
            {
                User.WaitFor(() => UIManager.Instance.lobbyState == LobbyState.NETWORK_ERROR, 50);
                Assert.True(User.Active("Canvas/NetworkError"));
            }
            finally { world.Server.Execute("lag", "demo", "0"); }
        }
    }
}
