/*
 * Connects the client to a SmartFox server, routes its connection, lobby, room and game-extension
 * events into UIManager calls, and keeps the player's balance and room list in sync with what the
 * server reports. Start subscribes the connection-level handlers once and calls Reconnect;
 * extension responses are only handled between AddListener and RemoveListener, which the stop,
 * logout, leave-room, connection-lost and disconnect paths call. OnExtensionResponse switches on
 * the command name, reads the payload keys for that command, overwrites playerBalance from the
 * server where one is sent, and forwards the values to UIManager. Ping results can end a round
 * with a network error if the lag exceeds five seconds.
 */
using Sfs2X.Entities.Data;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Aptitude
{
    public class GameController : MonoBehaviour
    {
        /// <summary>
        /// Cached scene instance, filled lazily by the Instance getter on first access.
        /// </summary>
        private static GameController instance;

        /// <summary>
        /// Lazy accessor: the first call searches the scene with FindObjectOfType and caches the
        /// result; if no GameController exists it returns null, and it will search again on the
        /// next access.
        /// </summary>
        public static GameController Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<GameController>();
                }
                return instance;
            }
        }

        /// <summary>
        /// Room names this user may play, rebuilt from the comma-separated list on each lobby data
        /// event.
        /// </summary>
        internal List<string> assginedGames = new List<string>();
        /// <summary>
        /// Set after the first ping is handled while a game timer is running, so OnPingPong adjusts
        /// the timer or raises a network error at most once until something clears the flag.
        /// </summary>
        internal bool lagProcessed;

        public string userName;
        public int playerBalance;
        public bool playerBonus;
        /// <summary>
        /// Read once when the type is initialised; the GAME_SERVER_HOST environment variable
        /// overrides the built-in host, and later changes to the variable are not seen.
        /// </summary>
        public static readonly string serverHost = Environment.GetEnvironmentVariable("GAME_SERVER_HOST") ?? "203.0.113.10";
        /// <summary>
        /// The URL chain is built from serverHost, so changing the host changes both domainURL and
        /// baseURL.
        /// </summary>
        public static readonly string domainURL = "http://" + serverHost + "/SS/";
        public static readonly string baseURL = domainURL + "SS_API/api/";

        /// <summary>
        /// Maps a betting section to its prize value from the init payload's prize_chips array; it
        /// is not cleared between init messages, so a section keeps the first prize it received.
        /// </summary>
        public Dictionary<int, int> betPriceMap = new Dictionary<int, int>();
        public List<GameUtil.GameHistory> gameHistory = new List<GameUtil.GameHistory>();
        /// <summary>
        /// Subscribes the connection-level handlers before calling Reconnect, so the connection
        /// callback raised by connecting has a listener.
        /// </summary>
        void Start()
        {
            SFSConnect.Instance.onPingPong += OnPingPong;
            SFSConnect.Instance.onConnection += OnConnection;
            SFSConnect.Instance.onUDPInitFailure += OnUDPInitFailure;
            SFSConnect.Instance.onUDPInitSuccess += OnUDPInitSuccess;
            SFSConnect.Instance.onUserDataReceived += OnLobbyDataRecieved;
            SFSConnect.Instance.onRoomJoined += OnRoomJoined;
            SFSConnect.Instance.onConnectionLost += OnConnectionLost;
            SFSConnect.Instance.onLogout += OnLogout;
            SFSConnect.Instance.onUserLeaveRoom += OnUserLeaveRoom;
            // Keeps the app running when it loses focus, so socket callbacks and pings continue in
            // the background.
            Application.runInBackground = true;
            Reconnect();
        }

        /// <summary>
        /// Login inputs are disabled first and re-enabled through OnConnection once a connection
        /// exists. If the client was never initialised or is initialised but disconnected, SmartFox
        /// is initialised and a connection is started. If it is already connected,
        /// OnConnection(true) runs directly, because no new connection event will arrive.
        /// </summary>
        public void Reconnect()
        {
            UIManager.Instance.loginPanel.EnableInputFields(false);
            if (!SFSConnect.IsInitialized)
            {
                SFSConnect.Instance.InitSmartFox();
                SFSConnect.Instance.Connect();
            }
            else if (SFSConnect.IsConnected)
            {
                OnConnection(true);
            }
            else
            {
                SFSConnect.Instance.InitSmartFox();
                SFSConnect.Instance.Connect();
            }
        }

        /// <summary>
        /// Game-command responses are subscribed separately from the connection events; with a
        /// normal delegate event, calling this twice attaches the handler twice and each response
        /// is processed twice.
        /// </summary>
        public void AddListener()
        {
            SFSConnect.Instance.onExtensionResponse += OnExtensionResponse;
        }

        /// <summary>
        /// With a normal delegate event, removing a handler that is not attached has no effect, so
        /// the teardown paths can call this without checking.
        /// </summary>
        public void RemoveListener()
        {
            SFSConnect.Instance.onExtensionResponse -= OnExtensionResponse;
        }

        /// <summary>
        /// Handles every extension command while subscribed. The whole switch sits in a try block,
        /// so a missing key or null value only logs an error and drops that message instead of
        /// throwing back into the SmartFox event dispatch.
        /// </summary>
        private void OnExtensionResponse(string cmd, ISFSObject dt)
        {
            try
            {
                Debug.Log("OnExtensionResponse :cmd - " + cmd);
                switch (cmd)
                {
                    // Logs every payload key before reading the adjusted amount, which helps spot
                    // a payload that lacks the expected key.
                    case "adjust_points":
                        for (int i = 0; i < dt.GetKeys().Length; i++)
                        {
                            Debug.Log((dt.GetKeys()).GetValue(i));
                        }
                        int points_adjusted = dt.GetInt("adjust_points");
                        UIManager.Instance.UpdateAdjustPointsResponse(points_adjusted);
                        break;
                    case "transfer_points":
                        for (int i = 0; i < dt.GetKeys().Length; i++)
                        {
                            Debug.Log((dt.GetKeys()).GetValue(i));
                        }
                        int points_transfered = dt.GetInt("transfer_points");
                        UIManager.Instance.UpdateTransferPointsResponse(points_transfered);
                        break;
                    // Full game state on entering a room: the user name is looked up from the
                    // sender id, playerBalance is replaced, and the spin history, rules, bet
                    // limits, power-spin setting, prize map and started flag are all passed to
                    // UIManager in one call.
                    case "init":
                        Debug.Log("OnExtensionResponse : init");
                        int id = dt.GetInt("id");
                        var user = SFSConnect.Instance.GetUserById(id);
                        string username = user.Name;
                        Debug.Log(playerBalance);
                        playerBalance = dt.GetInt("balance");
                        Debug.Log(playerBalance);
                        int inPlay = dt.GetInt("inPlay");
                        int gameId = dt.GetInt("spin_no");
                        string roundID = gameId.ToString();
                        int gameTime = dt.GetInt("sec");
                        Debug.Log(gameTime + " game Timer init");
                        List<GameUtil.SpinHistory> history = new List<GameUtil.SpinHistory>();
                        ISFSArray his = dt.GetSFSArray("result");
                        foreach (ISFSObject arr in his)
                        {
                            // Each history entry pairs the lucky number text with its bonus value.
                            GameUtil.SpinHistory spinHistory = new GameUtil.SpinHistory(arr.GetText("lucky_no"), arr.GetInt("bonus"));
                            history.Add(spinHistory);
                        }
                        string gameRules = dt.GetText("rules");
                        int singleBetLimit = dt.GetInt("single_bet_limit");
                        int doubleBetLimit = dt.GetInt("double_bet_limit");
                        int tripleBetLimit = dt.GetInt("triple_bet_limit");
                        bool powerSpinMode = dt.GetBool("power_spin_mode");
                        int powerSpinValue = 0;
                        // Power-spin value is read from the payload only when the mode is on;
                        // otherwise it defaults to 1.
                        if (powerSpinMode)
                        {
                            powerSpinValue = dt.GetInt("power_spin_value");
                        }
                        else
                        {
                            powerSpinValue = 1;
                        }
                        Debug.Log("powerSpinMode: " + powerSpinMode);
                        Debug.Log("powerSpinValue: " + powerSpinValue);

                        ISFSArray prizes = dt.GetSFSArray("prize_chips");

                        // A missing or empty prize_chips array leaves betPriceMap as it was.
                        if (prizes != null && prizes.Count > 0)
                        {
                            foreach (SFSObject obj in prizes)
                            {
                                int betPriceMapping = obj.GetInt("prize");
                                int betSection = obj.GetInt("section");
                                // Duplicate sections keep their first prize; later entries for the
                                // same section are skipped instead of making Add throw.
                                if (!betPriceMap.ContainsKey(betSection))
                                {
                                    betPriceMap.Add(betSection, betPriceMapping);
                                }
                            }
                        }
                        bool started = dt.GetBool("started");
                        UIManager.Instance.UpdateInitResponse(username, playerBalance, inPlay, roundID, gameTime, gameRules, singleBetLimit, doubleBetLimit, tripleBetLimit, powerSpinMode, powerSpinValue, history, started);
                        break;
                    case "timer":
                        break;
                    // Round result. The mode is derived from psv, for example psv 3 turns
                    // power-spin mode on and psv 1 turns it off. These locals share the switch
                    // block with the init case, and each one is assigned here before it is read.
                    case "lucky":
                        powerSpinValue = dt.GetInt("psv");
                        Debug.Log(powerSpinValue + " psv");
                        if (powerSpinValue > 1)
                        {
                            powerSpinMode = true;
                        }
                        else
                        {
                            powerSpinMode = false;
                        }
                        playerBonus = dt.GetBool("psa");
                        string luckyNo = dt.GetText("tc");
                        bool win = false;
                        int totalWon = 0;
                        int singleWon = 0;
                        int doubleWon = 0;
                        int tripleWon = 0;
                        int andharBet = 0;
                        int baharBet = 0;
                        GameUtil.TotalWinAmount winAmount = new GameUtil.TotalWinAmount();
                        // Win amounts and a new balance are present only when the payload has a
                        // win key; on a loss, the amounts stay zero and UIManager receives the
                        // playerBalance already held.
                        if (dt.ContainsKey("win"))
                        {
                            win = true;
                            totalWon = dt.GetInt("win");
                            singleWon = dt.GetInt("single_bet_won");
                            doubleWon = dt.GetInt("double_bet_won");
                            tripleWon = dt.GetInt("triple_bet_won");
                            winAmount.singleWin = singleWon;
                            winAmount.doubleWin = doubleWon;  
                            winAmount.tripleWin = tripleWon;
                            // The andhar and bahar amounts are optional even on a win and stay
                            // zero when absent.
                            if (dt.ContainsKey("andhar_bet_won"))
                            {
                                andharBet = dt.GetInt("andhar_bet_won");
                                winAmount.andarWin = andharBet;
                            }
                            if (dt.ContainsKey("bahar_bet_won"))
                            {
                                baharBet = dt.GetInt("bahar_bet_won");
                                winAmount.baharWin = baharBet;
                            }          

                            playerBalance = dt.GetInt("balance");
                        }
                        string gameID = dt.GetInt("gid").ToString();
                        his = dt.GetSFSArray("lucky_nos");
                        // A new list is created rather than reusing the init history, so the list
                        // handed to UIManager at init is not changed here.
                        history = new List<GameUtil.SpinHistory>();
                        foreach (ISFSObject arr in his)
                        {
                            GameUtil.SpinHistory spinHistory = new GameUtil.SpinHistory(arr.GetText("lucky_no"), arr.GetInt("bonus"));
                            history.Add(spinHistory);
                        }
                        UIManager.Instance.UpdateLuckyResponse(luckyNo, win, totalWon, winAmount, history,
                             playerBalance, gameID, powerSpinMode, powerSpinValue);
                        break;
                    // This case and the bet-editing cases below (double, clear, reBet, clrsb,
                    // betarr, clrmb, randomBet, bet) all treat the server's balance as
                    // authoritative, overwrite playerBalance, and forward the in-play amount with
                    // it.
                    case "betting":
                        playerBalance = dt.GetInt("balance");
                        int inPlayTemp = dt.GetInt("inplay");
                        UIManager.Instance.UpdateBettingResponse(dt, playerBalance, inPlayTemp);
                        break;

                    case "double":
                        ISFSArray bet = dt.GetSFSArray("seats");
                        playerBalance = dt.GetInt("balance");
                        inPlayTemp = dt.GetInt("inplay");
                        UIManager.Instance.UpdateDoubleResponse(playerBalance, inPlayTemp, bet);
                        break;

                    case "clear":
                        playerBalance = dt.GetInt("balance");
                        inPlayTemp = dt.GetInt("inplay");
                        UIManager.Instance.UpdateClearResponse(playerBalance, inPlayTemp);
                        break;

                    // Server-side stop: the game UI is cleared and stopped, coroutines and pending
                    // invokes are cancelled, and this handler is detached, so later game commands
                    // are ignored until AddListener is called again.
                    case "stop":
                        Debug.Log("Game Stopped");
                        UIManager.Instance.ClearGame();
                        UIManager.Instance.StopGame();
                        StopAllCoroutines();
                        SFSConnect.Instance.CancelInvoke();
                        RemoveListener();
                        UIManager.Instance.ChangeState(LobbyState.STOPPED);
                        break;
                    case "bonus":

                        break;
                    case "bet_not_saved":
                        UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants.SLOW_CONNECTION_1);
                        break;
                    // Starts a new round with power spin off; only the new round number and timer
                    // are passed to UIManager.
                    case "reset":
                        powerSpinMode = false;
                        powerSpinValue = 1;
                        gameRules = dt.GetText("rules");
                        singleBetLimit = dt.GetInt("single_bet_limit");
                        doubleBetLimit = dt.GetInt("double_bet_limit");
                        tripleBetLimit = dt.GetInt("triple_bet_limit");
                        roundID = dt.GetInt("spin_no").ToString();
                        gameTime = dt.GetInt("sec");
                        UIManager.Instance.UpdateResetResponse(roundID, gameTime);
                        break;
                    case "history":

                        break;
                    case "max":

                        break;
                    case "reBet":
                        ISFSArray rebetSeats = dt.GetSFSArray("seats");
                        playerBalance = dt.GetInt("balance");
                        inPlayTemp = dt.GetInt("inplay");
                        UIManager.Instance.UpdateRebetResponse(rebetSeats, playerBalance, inPlayTemp);
                        break;
                    case "clrsb":
                        playerBalance = dt.GetInt("balance");
                        string seatno = dt.GetText("seatno");
                        int lastBet = dt.GetInt("bet");
                        inPlayTemp = dt.GetInt("inplay");
                        UIManager.Instance.UpdateClrSbResponse(playerBalance, seatno, lastBet, inPlayTemp);
                        break;
                    case "betarr":
                        ISFSArray betsArray = dt.GetSFSArray("bets");
                        inPlayTemp = dt.GetInt("inplay");
                        playerBalance = dt.GetInt("balance");
                        UIManager.Instance.UpdateBetArrResponse(betsArray, inPlayTemp, playerBalance);
                        break;
                    case "clrmb":
                        ISFSArray undoBets = dt.GetSFSArray("bets");
                        playerBalance = dt.GetInt("balance");
                        inPlayTemp = dt.GetInt("inplay");
                        UIManager.Instance.UpdateClrMbResponse(undoBets, playerBalance, inPlayTemp);
                        break;
                    case "randomBet":
                        ISFSArray randomBets = dt.GetSFSArray("bets");
                        playerBalance = dt.GetInt("balance");
                        inPlayTemp = dt.GetInt("inplay");
                        UIManager.Instance.UpdateRandomBetResponse(randomBets, playerBalance, inPlayTemp);
                        break;
                    case "paySlip":

                        break;
                    case "bet":
                        Debug.Log("balkance: " + dt.GetInt("balance"));
                        Debug.Log("inplay: " + dt.GetInt("inplay"));
                        playerBalance = dt.GetInt("balance");
                        inPlayTemp = dt.GetInt("inplay");
                        UIManager.Instance.UpdateBetResponse(playerBalance, inPlayTemp);
                        break;
                    case "stop_betting":
                        UIManager.Instance.UpdateStopBettingResponse();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Exception handling response: " + e.Message + " >>> " + e.StackTrace);
            }
        }

        /// <summary>
        /// Maps a joined room name to its game type with exact, case-sensitive matches; AB1 maps to
        /// DC_AB1, and a name that is not listed switches nothing.
        /// </summary>
        private void OnRoomJoined(string roomName)
        {
            if (roomName.Equals("TC1"))
            {
                UIManager.Instance.SwitchGame(GameType.TC1, roomName);
            }
            else if (roomName.Equals("STW1"))
            {
                UIManager.Instance.SwitchGame(GameType.STW1, roomName);
            }
            else if (roomName.Equals("JJ1"))
            {
                UIManager.Instance.SwitchGame(GameType.JJ1, roomName);
            }
            else if (roomName.Equals("AB1"))
            {
                UIManager.Instance.SwitchGame(GameType.DC_AB1, roomName);
            }
            else if (roomName.Equals("SC1"))
            {
                UIManager.Instance.SwitchGame(GameType.SC1, roomName);
            }
            else if (roomName.Equals("FC1"))
            {
                UIManager.Instance.SwitchGame(GameType.FC1, roomName);
            }
            else if (roomName.Equals("SYVOLOR"))
            {
                UIManager.Instance.SwitchGame(GameType.SYVOLOR, roomName);
            }
        }

        /// <summary>
        /// The rooms string is split on commas after the previous list is cleared, so "TC1,AB1"
        /// gives two entries and an empty string gives one empty entry.
        /// </summary>
        private void OnLobbyDataRecieved(string username, string balance, string rooms)
        {
            string[] availableGames = rooms.Split(',');
            assginedGames.Clear();
            foreach (string games in availableGames)
            {
                assginedGames.Add(games);
            }
            userName = username;
            UIManager.Instance.UpdateUserName(username.ToUpper());
            // An empty balance becomes 0; any other text goes through int.Parse, which throws if
            // it is not a whole number.
            playerBalance = balance != string.Empty ? int.Parse(balance) : 0;
            UIManager.Instance.UpdateBalance(playerBalance);
        }

        /// <summary>
        /// Once the UDP channel is ready, any loaded game instance is unloaded before the lobby is
        /// shown.
        /// </summary>
        private void OnUDPInitSuccess()
        {
            UIManager.Instance.UnloadGameInstance();
            UIManager.Instance.lobbyPanel.OnLobbyJoined();
        }

        private void OnUDPInitFailure(string message)
        {
            UIManager.Instance.ShowPopup(PopupManager.PopupType.MESSAGE, message);
        }

        /// <summary>
        /// The ping lag arrives in milliseconds and is handled only while a game timer is running
        /// and no ping has been processed yet. Above five seconds, for example 6200 ms, the game is
        /// torn down and the lobby state becomes NETWORK_ERROR. Otherwise the timer is adjusted by
        /// the lag rounded up to whole seconds, so 1200 ms gives 2.
        /// </summary>
        public void OnPingPong(int lagValue)
        {
            if (UIManager.Instance.gameTimeR > 0 && !lagProcessed)
            {
                float temp = lagValue / 1000f;
                if (temp > 5)
                {
                    StopAllCoroutines();
                    UIManager.Instance.ClearGame();
                    UIManager.Instance.StopGame();
                    SFSConnect.Instance.CancelInvoke();
                    UIManager.Instance.ChangeState(LobbyState.NETWORK_ERROR);
                    Debug.Log("Lag greater than 5 secs");
                }
                else
                {
                    UIManager.Instance.UpdateGameTimer(Mathf.CeilToInt(temp), true);
                }
                lagProcessed = true;
            }
        }

        /// <summary>
        /// The retry panel is hidden on both outcomes; a failed connection shows the network-error
        /// panel instead of the login UI.
        /// </summary>
        private void OnConnection(bool connected)
        {
            if (connected)
            {
                UIManager.Instance.EnablePanel(PanelType.RetryConnection, false);
                // When the connection is flagged as slow, the alert is shown, but login is still
                // enabled.
                if (SFSConnect.Instance.IsSlowInternetConnectivity)
                {
                    UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants.SLOW_CONNECTION);
                }
                UIManager.Instance.EnableLoginUI(true);
            }
            else
            {
                UIManager.Instance.EnablePanel(PanelType.RetryConnection, false);
                UIManager.Instance.EnablePanel(PanelType.NetworkError, true);
            }
        }

        //To handle logout
        void OnLogout()
        {
            // Logout tears down the game in the same way as a server stop, then returns to the
            // login state.
            UIManager.Instance.StopGame();
            UIManager.Instance.ClearGame();
            StopAllCoroutines();
            RemoveListener();
            SFSConnect.Instance.CancelInvoke();
            UIManager.Instance.ChangeState(LobbyState.LOGIN);
        }

        void OnUserLeaveRoom()
        {
            // Coroutines are stopped on the GameController attached to the object named Main
            // Camera, and the lookup throws if that object is missing.
            GameController game = GameObject.Find("Main Camera").GetComponent<GameController>();
            UIManager.Instance.ClearGame();
            UIManager.Instance.StopGame();
            game.StopAllCoroutines();
            RemoveListener();
            SFSConnect.Instance.CancelInvoke();
            // After the teardown, the front panel is shown and the lobby state is set before the
            // game scene is unloaded.
            UIManager.Instance.frontPanel.SetActive(true);
            UIManager.Instance.ChangeState(LobbyState.LOBBY);
            UIManager.Instance.UnloadGameScene();
        }

        /// <summary>
        /// Same teardown as leaving a room, but the state becomes RECONNECTING and the game scene
        /// stays loaded.
        /// </summary>
        void OnConnectionLost(string message)
        {
            GameController game = GameObject.Find("Main Camera").GetComponent<GameController>();
            UIManager.Instance.ClearGame();
            UIManager.Instance.StopGame();
            game.StopAllCoroutines();
            RemoveListener();
            SFSConnect.Instance.CancelInvoke();
            UIManager.Instance.ChangeState(LobbyState.RECONNECTING);
        }

        /// <summary>
        /// The extension handler is detached before SFSConnect's quit routine runs, so responses
        /// that arrive during shutdown are not processed.
        /// </summary>
        public void Disconnect()
        {
            Debug.Log("player ------------ Disconnect");
            RemoveListener();
            SFSConnect.Instance.OnApplicationQuit();
        }

        /// <summary>
        /// The command name is sent both inside the payload under cmd and as the extension request
        /// name.
        /// </summary>
        public void SendSpawnRequest()
        {
            SFSObject sfsObject = new SFSObject();
            sfsObject.PutUtfString("cmd", "spawnMe");
            SFSConnect.Instance.SendExtensionRequest("spawnMe", sfsObject);
        }
    }
}
