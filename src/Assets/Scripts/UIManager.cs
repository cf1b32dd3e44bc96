/*
 * Drives the client's top-level screens. ChangeState moves between the login, lobby, in-game and
 * connection-failure layouts by toggling panels through EnablePanel, and records the state in
 * lobbyState. Starting a game goes through SwitchGame, then the WaitForSceneLoad coroutine with
 * its staged loader progress, then an asset-bundle download. The download's success event, bound
 * in Awake, lands in OnDownloadSuccess, which mounts the game object, resolves iGame from gameType
 * and initialises it with the ID saved by SwitchGame. Once a game is mounted, server replies are
 * relayed to iGame through the Update...Response methods, and login credentials are kept as JSON
 * in PlayerPrefs under the application identifier.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Sfs2X.Entities.Data;
using System.Runtime.InteropServices;
using GameUtil;

using SFSLitJson;

namespace Aptitude
{
    public class UIManager : MonoBehaviour
    {

        /// <summary>
        /// Cached by the Instance getter after the first lookup.
        /// </summary>
        private static UIManager instance;
        /// <summary>
        /// The mounted game's GameCentre component. AssignInterface sets it and unloading clears
        /// it, so it is null while no game is mounted, which the guarded forwarders check.
        /// </summary>
        private GameCentre iGame;
        /// <summary>
        /// Game ID held from SwitchGame until the download finishes, then passed to the game's
        /// InitGame.
        /// </summary>
        private string currentGameID = null;


        /// <summary>
        /// Set from saved data by LoadUserDetails and flipped by the login toggle. SaveUserDetails
        /// reads it to decide whether the password is stored.
        /// </summary>
        public bool rememberMe = false;

        public LobbyState lobbyState;
        public InputType inputType;
        /// <summary>
        /// Set by WaitForSceneLoad before the download starts, so AssignInterface picks the
        /// matching component when the download completes.
        /// </summary>
        public GameType gameType;

        /// <summary>
        /// Root object of the mounted game; UnloadGameScene looks up the scene to unload by this
        /// object's name.
        /// </summary>
        private GameObject gameInstance;

        public GameObject gameContainer;
        public GameObject frontPanel;

        public LoginController loginPanel;
        public LobbyController lobbyPanel;
        public LoaderPanel loaderPanel;
        public BulletinController bulletinBoard;
        public GameObject passwordChangePanel, bulletinBoardPanel;
        public Header header;
        public PopupManager popupManager;

        public GameObject retryConnectionPanel;
        public GameObject networkErrorPanel;
        public UpdatePanel updatePanel;

        /// <summary>
        /// Win32 imports used only by OnMinimizeButtonClick; they resolve only where user32.dll
        /// exists, that is on Windows.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool ShowWindow(System.IntPtr hwnd, int nCmdShow);

        [DllImport("user32.dll")]
        private static extern System.IntPtr GetActiveWindow();

        /// <summary>
        /// Finds the scene's UIManager the first time it is asked for and caches it; returns null
        /// while none exists.
        /// </summary>
        public static UIManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<UIManager>();
                }
                return instance;
            }
        }

        /// <summary>
        /// This and gameTimeR read from the mounted game and fall back to an empty string and 0
        /// while iGame is null.
        /// </summary>
        internal string gameName
        {
            get
            {
                string t = string.Empty;
                if (iGame != null)
                {
                    t = iGame.gameNameR;
                }
                return t;
            }
        }
        internal int gameTimeR
        {
            get
            {
                int t = 0;
                if (iGame != null)
                {
                    t = iGame.gameTimeR;
                }
                return t;
            }
        }
        public object HeaderState { get; private set; }

        /// <summary>
        /// Switches the visible layout for a lobby state. EnablePanel treats Login and Lobby as a
        /// pair, so a call for one also sets the other to the opposite state, and enabling either
        /// turns the front panel on.
        /// </summary>
        internal void ChangeState(LobbyState state)
        {
            lobbyState = state;
            switch (state)
            {
                case LobbyState.LOGIN:
                    // Refills the login fields from the saved credentials each time the login
                    // screen is entered.
                    LoadUserDetails();
                    EnablePanel(PanelType.Login, true);
                    EnablePanel(PanelType.Loader, false);
                    EnablePanel(PanelType.RetryConnection, false);
                    EnablePanel(PanelType.NetworkError, false);
                    EnableHeader(false);
                    popupManager.DisablePopups();
                    break;
                case LobbyState.LOBBY:

                    EnablePanel(PanelType.Login, false);
                    EnableHeader(true);
                    header.SwitchState(Header.LobbyState.LOBBY);
                    EnablePanel(PanelType.Lobby, true);
                    ShowBulletin(true);
                    break;
                case LobbyState.NETWORK_ERROR:
                    // Keeps the login panel up with the error panel and an alert. It sets
                    // lobbyPanel.canShowBanner, which OnLoginSuccess in LoginController also sets.
                    lobbyPanel.canShowBanner = true;
                    EnableHeader(false);
                    EnablePanel(PanelType.Login, true);
                    EnablePanel(PanelType.Loader, false);
                    EnablePanel(PanelType.RetryConnection, false);
                    EnablePanel(PanelType.NetworkError, true);
                    ShowPopup(PopupManager.PopupType.ALERT, "Unable to connect server...");
                    break;
                case LobbyState.UPDATE_PANEL:
                    EnablePanel(PanelType.Update, true);
                    // Shows the update panel and starts its Upgrade; LoginController enters this
                    // state on login error code 204.
                    updatePanel.Upgrade();
                    break;
                case LobbyState.IN_GAME:
                    EnablePanel(PanelType.Loader, false);
                    EnablePanel(PanelType.Login, false);
                    EnablePanel(PanelType.Loader, false);
                    // Hides the front panel and the bulletin board and puts the header in its
                    // in-game mode; OnDownloadSuccess activates the mounted game just before
                    // calling this.
                    frontPanel.SetActive(false);
                    header.SwitchState(Header.LobbyState.IN_GAME);
                    bulletinBoard.Enable(false);
                    break;
                case LobbyState.STOPPED:
                    lobbyPanel.canShowBanner = true;
                    EnableHeader(false);
                    EnablePanel(PanelType.Login, true);
                    EnablePanel(PanelType.Lobby, false);
                    EnablePanel(PanelType.RetryConnection, true);
                    ShowPopup(PopupManager.PopupType.ALERT, Constants.UNABLE_TO_CONNECT_SERVER);
                    // Unlike RECONNECTING, STOPPED also unloads the game scene, returning the
                    // player to login with the retry panel and an alert.
                    UnloadGameScene();
                    break;
                case LobbyState.RECONNECTING:
                    lobbyPanel.canShowBanner = true;
                    EnableHeader(false);
                    EnablePanel(PanelType.Login, true);
                    EnablePanel(PanelType.Lobby, false);
                    // Shows the retry panel over login without an alert and leaves any game scene
                    // loaded.
                    frontPanel.SetActive(true);
                    EnablePanel(PanelType.RetryConnection, true);
                    break;

            }
        }
        /// <summary>
        /// Unloads the scene named after the mounted game object. The object is first moved under a
        /// root canvas of that scene, so it belongs to that scene and is unloaded with it. iGame is
        /// cleared only if the scene was found loaded, and gameInstance keeps its reference.
        /// </summary>
        public void UnloadGameScene()
        {
            if (gameInstance != null)
            {
                Scene s = SceneManager.GetSceneByName(gameInstance.name);
                if (s.isLoaded)
                {
                    GameObject[] rootObjs = s.GetRootGameObjects();
                    foreach (GameObject obj in rootObjs)
                    {
                        Canvas canvas = obj.GetComponent<Canvas>();
                        if (canvas != null)
                        {
                            gameInstance.transform.SetParent(canvas.transform);
                        }
                    }
                    SceneManager.UnloadSceneAsync(s);
                    iGame = null;
                }
            }
        }

        /// <summary>
        /// Starts loading a game. It hides login and lobby, shows the loader, stores gameID for
        /// InitGame, and destroys any previous game object before the coroutine runs. Because
        /// EnablePanel pairs the two panels, the call with Login false and then the call with Lobby
        /// false leave the login panel active until IN_GAME switches it off.
        /// </summary>
        public void SwitchGame(GameType gameType, string gameID)
        {
            EnablePanel(PanelType.Login, false);
            EnablePanel(PanelType.Lobby, false);
            EnablePanel(PanelType.Loader, true);
            currentGameID = gameID;
            if (gameInstance != null)
            {
                UnityEngine.Object.Destroy(gameInstance);
            }
            // This value and the ones in the coroutine are random within fixed bands (0.17–0.30,
            // 0.3–0.55, 0.55–0.8, 0.8–1). The bar never moves backward, but it does not measure
            // the download.
            loaderPanel.SetProgress(Random.Range(0.17f, 0.30f));
            StartCoroutine(WaitForSceneLoad(gameType));
        }

        IEnumerator WaitForSceneLoad(GameType gameType)
        {
            string sceneName = string.Empty;
            string assetBundleName = string.Empty;
            // Maps the game type to its asset bundle and scene name. A type with no case leaves
            // both empty and still reaches the download call.
            switch (gameType)
            {
                case GameType.TC1:
                    assetBundleName = "tc1";
                    sceneName = "GameTC";
                    break;

                case GameType.STW1:
                    assetBundleName = "stw1";
                    sceneName = "GameSTW";
                    break;
                case GameType.JJ1:
                    assetBundleName = "jj1";
                    sceneName = "GameJJ";
                    break;
                case GameType.DC_AB1:
                    assetBundleName = "dc_ab1";
                    sceneName = "GameDC_AB";
                    break;
                case GameType.SC1:
                    assetBundleName = "sc1";
                    sceneName = "GameSC";
                    break;
                case GameType.FC1:
                    assetBundleName = "fc1";
                    sceneName = "GameFC";
                    break;
                case GameType.SYVOLOR:
                    assetBundleName = "syvolor";
                    sceneName = "Game20C";
                    break;
            }
            // Stored here so AssignInterface sees the same type when the download completes.
            this.gameType = gameType;
            // The fixed waits add 1.75 seconds (0.25 + 0.5 + 0.5 + 0.5) before the download
            // starts.
            yield return new WaitForSeconds(0.25f);
            loaderPanel.SetProgress(Random.Range(0.3f, 0.55f));
            yield return new WaitForSeconds(0.5f);
            loaderPanel.SetProgress(Random.Range(0.55f, 0.8f));
            yield return new WaitForSeconds(0.5f);
            loaderPanel.SetProgress(Random.Range(0.8f, 1));
            yield return new WaitForSeconds(0.5f);
            // Waits on the download coroutine. The flow continues in OnDownloadSuccess through the
            // loader's onDownloadSuccess event bound in Awake.
            yield return StartCoroutine(AssetBundleLoader.Instance.DownloadAsset(assetBundleName, sceneName));
        }

        /// <summary>
        /// Destroys the mounted game object and drops iGame without unloading any scene, unlike
        /// UnloadGameScene.
        /// </summary>
        internal void UnloadGameInstance()
        {
            if (gameInstance != null)
            {
                Destroy(gameInstance);
            }
            if (iGame != null)
            {
                iGame = null;
            }
        }

        /// <summary>
        /// Mounts a downloaded game. If a scene named Game90 is loaded, the first child of a root
        /// object carrying a Canvas replaces gameObj; when several such canvases have children, the
        /// last one wins. The object is then parented under gameContainer with zero offsets, zero
        /// position and unit scale, and bound and initialised. AssignInterface needs gameType from
        /// WaitForSceneLoad, and InitGame needs currentGameID from SwitchGame, before the game is
        /// shown and the spawn request is sent.
        /// </summary>
        public void OnDownloadSuccess(GameObject gameObj)
        {
            UnityEngine.Debug.Log("OnDownloadSuccess: " + gameObj);

            Scene s = SceneManager.GetSceneByName("Game90");

            if (s.isLoaded)
            {

                GameObject[] rootObjs = s.GetRootGameObjects();
                foreach (GameObject obj in rootObjs)
                {

                    Canvas canvas = obj.GetComponent<Canvas>();
                    if (canvas != null)
                    {
                        if (obj.transform.childCount > 0)
                        {
                            UnityEngine.Debug.Log("obj: " + obj.transform.GetChild(0).gameObject.name);
                            gameObj = obj.transform.GetChild(0).gameObject;
                        }
                    }
                }
            }


            gameInstance = gameObj;
            gameInstance.transform.SetParent(gameContainer.transform);
            gameInstance.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
            gameInstance.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
            gameInstance.transform.position = new Vector3(0, 0, 0);
            gameInstance.transform.localScale = new Vector3(1, 1, 1);
            gameInstance.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
            gameInstance.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
            AssignInterface();
            InitGame(currentGameID);
            gameInstance.SetActive(true);
            // As the first sibling it draws behind the container's other children.
            gameInstance.transform.SetAsFirstSibling();
            EnablePanel(PanelType.Loader, false);
            frontPanel.SetActive(false);
            ChangeState(LobbyState.IN_GAME);
            GameController.Instance.AddListener();
            GameController.Instance.SendSpawnRequest();
        }

        /// <summary>
        /// Picks the game component that matches gameType. A type with no case leaves iGame
        /// unchanged, and an object lacking the component sets it to null.
        /// </summary>
        private void AssignInterface()
        {
            switch (gameType)
            {
                case GameType.TC1:
                    iGame = gameInstance.GetComponent<GameTC>();
                    break;
                case GameType.STW1:
                    iGame = gameInstance.GetComponent<GameSTW>();
                    break;
                case GameType.JJ1:
                    iGame = gameInstance.GetComponent<GameJJ>();
                    break;
                case GameType.DC_AB1:
                    iGame = gameInstance.GetComponent<GameDC_AB>();
                    break;
                case GameType.SC1:
                    iGame = gameInstance.GetComponent<SC1.GameSC>();
                    break;
                case GameType.FC1:
                    iGame = gameInstance.GetComponent<FC1.GameFC>();
                    break;
                case GameType.SYVOLOR:
                    iGame = gameInstance.GetComponent<SYVOLOR.Game20C>();
                    break;
            }
        }

        private void InitGame(string cGameID)
        {
            if (iGame != null)
            {
                iGame.InitGame(cGameID);
            }
        }

        internal void UpdateBalance(int balance)
        {
            header.UpdateBalance(balance);
        }

        internal void UpdateUserName(string v)
        {
            header.UpdateUserName(v);
        }

        void ShowBulletin(bool enable)
        {
            bulletinBoard.Enable(enable);
        }

        /// <summary>
        /// Locks or unlocks the login inputs, which LoginController starts locked.
        /// </summary>
        internal void EnableLoginUI(bool v)
        {
            loginPanel.EnableInputFields(v);
        }








        /// <summary>
        /// Subscribes to download success before entering LOGIN, and entering LOGIN also loads the
        /// saved credentials.
        /// </summary>
        void Awake()
        {
            AssetBundleLoader.Instance.onDownloadSuccess += OnDownloadSuccess;
            ChangeState(LobbyState.LOGIN);
        }

        public void OnMinimizeButtonClick()
        {
            // Win32 nCmdShow value 2 shows the active window minimized.
            ShowWindow(GetActiveWindow(), 2);
        }

        public void EnableHeader(bool enable)
        {
            header.gameObject.SetActive(enable);
        }

        /// <summary>
        /// Login and Lobby are handled as a pair: enabling one disables the other, disabling one
        /// enables the other, and enabling either also shows the front panel, which is never hidden
        /// here. The last call on the pair therefore decides which panel stays up. Every other
        /// panel type toggles only itself.
        /// </summary>
        public void EnablePanel(PanelType panelType, bool enable)
        {
            switch (panelType)
            {
                case PanelType.Lobby:
                    lobbyPanel.gameObject.SetActive(enable);
                    loginPanel.gameObject.SetActive(!enable);
                    if (enable)
                        frontPanel.SetActive(true);
                    break;
                case PanelType.Login:
                    lobbyPanel.gameObject.SetActive(!enable);
                    loginPanel.gameObject.SetActive(enable);
                    if (enable)
                        frontPanel.SetActive(true);
                    break;
                case PanelType.Loader:
                    loaderPanel.gameObject.SetActive(enable);
                    break;
                case PanelType.RetryConnection:
                    retryConnectionPanel.SetActive(enable);
                    break;
                case PanelType.NetworkError:
                    networkErrorPanel.SetActive(enable);
                    break;
                case PanelType.Update:
                    updatePanel.EnablePanel(enable);
                    break;
                case PanelType.Bulletin:
                    bulletinBoard.Enable(enable);
                    break;
                case PanelType.Password:
                    passwordChangePanel.SetActive(enable);
                    break;
            }
        }

        /// <summary>
        /// Forwarded only while a game is mounted; like ClearGame and StopGame, it does nothing
        /// otherwise.
        /// </summary>
        internal void UpdateGameTimer(int v, bool h)
        {
            if (iGame != null)
            {
                iGame.UpdateGameTimer(v, h);
            }
        }

        internal void ClearGame()
        {
            if (iGame != null)
            {
                iGame.ClearGame();
            }
        }

        public void StopGame()
        {
            if (iGame != null)
            {
                iGame.StopGame();
            }
        }

        internal void ShowPopup(PopupManager.PopupType pType, string msg)
        {
            popupManager.ShowPopup(pType, msg);
        }

        /// <summary>
        /// At the login screen it logs out, detaches the game listener, clears any game, closes the
        /// connection and quits the application. Anywhere else it only sends the logout request.
        /// </summary>
        public void CloseGame()
        {
            popupManager.DisablePopups();

            if (loginPanel.gameObject.activeSelf)
            {
                SFSConnect.Instance.SendLogoutRequest();
                GameController.Instance.RemoveListener();
                ClearGame();
                SFSConnect.Instance.OnApplicationQuit();
                Application.Quit();
            }
            else
            {
                SFSConnect.Instance.SendLogoutRequest();
            }
        }

        /// <summary>
        /// Like the other forwarders here without a null check, this expects OnDownloadSuccess to
        /// have set iGame. The header is updated before the game.
        /// </summary>
        internal void UpdateAdjustPointsResponse(int aPoint)
        {
            header.UpdateAdjustpoints(aPoint);
            iGame.UpdateAdjustPointResponse(aPoint);
        }

        internal void UpdateTransferPointsResponse(int tPoint)
        {
            header.UpdateTransferpoints(tPoint);
            iGame.UpdateTransferPointResponse(tPoint);
        }

        /// <summary>
        /// Applies the initial game state. The header gets the balance and the upper-cased name,
        /// the password button is turned off when the balance is 0 or less, and the close-game
        /// button is off when gameTime is under 5 (4 disables it, 5 enables it). Everything else
        /// goes to the game.
        /// </summary>
        internal void UpdateInitResponse(string uName, int balance, int inplay,
            string roomID, int gameTime, string rules, int singleBetLimit,
            int doubleBetLimit, int tripleBetLimit, bool powerSpinMode,
            int powerSpinValue, List<GameUtil.SpinHistory> spinHistory,
            bool gameStarted)
        {
            UpdateBalance(balance);
            UpdateUserName(uName.ToUpper());
            if (balance <= 0)
            {
                header.EnablePasswordButton(false);
            }
            if (gameTime < 5)
            {
                header.EnableCloseGameBtn(false);
            }
            else
            {
                header.EnableCloseGameBtn(true);
            }
            iGame.UpdateInitResponse(balance, inplay, roomID, gameTime, rules,
                singleBetLimit, doubleBetLimit, tripleBetLimit, powerSpinMode, powerSpinValue,
                spinHistory,
                gameStarted);
        }

        internal void UpdateLuckyResponse(string luckyNumber, bool hasWin, int winAmount,
            TotalWinAmount TWA, List<SpinHistory> spinHistory, int bal, string gID,
            bool powerSpinM, int powerSpinV)
        {
            iGame.UpdateLuckyResponse(luckyNumber, hasWin, winAmount,
                TWA, spinHistory, bal, gID, powerSpinM, powerSpinV);
        }

        public void UpdateCheckNetworkResponse(string cmd, SFSObject obj)
        {
            iGame.UpdateCheckNetworkResponse(cmd, obj);
        }

        public void UpdateBettingResponse(ISFSObject dt, int bal, int betInplay)
        {
            iGame.UpdateBettingResponse(dt, bal, betInplay);
        }

        internal void UpdateDoubleResponse(int bal, int betInplay, ISFSArray seatsChipsDoubeArr)
        {
            iGame.UpdateDoubleResponse(bal, betInplay, seatsChipsDoubeArr);
        }

        public void UpdateClearResponse(int bal, int betInplay)
        {
            iGame.UpdateClearResponse(bal, betInplay);
        }


        public void UpdateStopResponse(string cmd, SFSObject obj)
        {
            iGame.UpdateStopResponse(cmd, obj);
        }

        public void UpdateBonusResponse(bool powerMode, int powerValue)
        {
            iGame.UpdateBonusResponse(powerMode, powerValue);
        }

        /// <summary>
        /// Re-enables the close-game button that UpdateInitResponse may have turned off.
        /// </summary>
        public void UpdateResetResponse(string roomID, int gameTime)
        {
            header.EnableCloseGameBtn(true);
            iGame.UpdateResetResponse(roomID, gameTime);
        }

        public void UpdateHistoryResponse(string cmd, SFSObject obj)
        {
        }

        public void UpdateBetSavedResponse(GameHistory tickData, int balance, string ticketID, string nextSpinHis)
        {
            iGame.UpdateBetSavedResponse(tickData, balance, ticketID, nextSpinHis);
        }

        public void UpdateClaimTicketResponse(string ticketID, int bal)
        {
            iGame.UpdateClaimTicketResponse(ticketID, bal);
        }

        public void UpdateAutoClaimResponse(bool autoC)
        {
            iGame.UpdateAutoClaimResponse(autoC);
        }

        internal void UpdateClrMbResponse(ISFSArray undobets, int bal, int betInplay)
        {
        }

        public void UpdateClaimTodayTicketResponse(int bal)
        {
            iGame.UpdateClaimTodayTicketResponse(bal);
        }

        /// <summary>
        /// Ignored while no game is mounted, like the forwarders for bet, bet-not-saved and
        /// stop-betting below.
        /// </summary>
        public void UpdateNotClaimedResponse(string cmd, SFSObject obj)
        {
            if (iGame != null)
            {
                iGame.UpdateNotClaimedResponse(cmd, obj);
            }
        }

        public void UpdateDeleteResponse(string tid, int balance)
        {
            iGame.UpdateDeleteResponse(tid, balance);
        }

        public void UpdateRebetResponse(ISFSArray seatsChipsArr, int bal, int betInplay)
        {
        }

        public void UpdateClrSbResponse(int bal, string seatNo, int lastBet, int betInplay)
        {
        }

        public void UpdateBetArrResponse(ISFSArray bets, int betInplay, int bal)
        {
        }

        public void UpdateRandomBetResponse(ISFSArray betsArray, int bal, int betInplay)
        {
        }

        public void UpdatePaySlipResponse(string cmd, SFSObject obj)
        {
        }

        public void UpdateBetResponse(int bal, int betInplay)
        {
            if (iGame != null)
            {
                iGame.UpdateBetResponse(bal, betInplay);
            }
        }

        public void UpdateBetNotSavedResponse(int bal)
        {
            if (iGame != null)
            {
                iGame.UpdateBetNotSavedResponse(bal);
            }
        }

        public void UpdateStopBettingResponse()
        {
            if (iGame != null)
            {
                iGame.UpdateStopBettingResponse();
            }
        }

        /// <summary>
        /// Writes the login fields as JSON under the application identifier. The field values are
        /// written only when an entry with content already exists; otherwise a blank record is
        /// written. LoadUserDetails seeds such an entry whenever LOGIN is entered. The password is
        /// stored only while rememberMe is true, and as an empty string otherwise.
        /// </summary>
        public void SaveUserDetails()
        {
            string data = PlayerPrefs.GetString(Application.identifier);
            if (data != string.Empty)
            {
                string userName = loginPanel.userNameField.text;
                string passWord = this.rememberMe ? loginPanel.passwordField.text : string.Empty;
                bool rememberMe = this.rememberMe;

                UserLoginDetails userDetails = new UserLoginDetails(userName, passWord, rememberMe);
                Debug.Log("Saving Data");
                PlayerPrefs.SetString(Application.identifier, JsonMapper.ToJson(userDetails));
            }
            else
            {
                UserLoginDetails userDetails = new UserLoginDetails(string.Empty, string.Empty, false);
                PlayerPrefs.SetString(Application.identifier, JsonMapper.ToJson(userDetails));
            }
        }

        /// <summary>
        /// Fills the name, password and toggle from the saved JSON only when its rememberMe is
        /// true, and clears them otherwise. A missing or empty entry is replaced by a blank record,
        /// so later reads and SaveUserDetails find content.
        /// </summary>
        public void LoadUserDetails()
        {
            Debug.Log("loading user data");
            if (PlayerPrefs.HasKey(Application.identifier))
            {
                string data = PlayerPrefs.GetString(Application.identifier);
                if (data != string.Empty)
                {
                    JsonData jsonVale = JsonMapper.ToObject(data);
                    string userName = (string)jsonVale["userName"];
                    string passWord = (string)jsonVale["passWord"];
                    // The stored flag overwrites rememberMe, so the next save starts from the
                    // saved choice.
                    rememberMe = (bool)jsonVale["rememberMe"];

                    if (rememberMe)
                    {
                        loginPanel.userNameField.text = userName;
                        loginPanel.passwordField.text = passWord;
                        loginPanel.rememberToggle.isOn = true;
                    }
                    else
                    {
                        loginPanel.userNameField.text = string.Empty;
                        loginPanel.passwordField.text = string.Empty;
                        loginPanel.rememberToggle.isOn = false;
                    }
                }
                else
                {
                    UserLoginDetails userDetails = new UserLoginDetails(string.Empty, string.Empty, false);
                    PlayerPrefs.SetString(Application.identifier, JsonMapper.ToJson(userDetails));
                }
            }
            else
            {
                UserLoginDetails userDetails = new UserLoginDetails(string.Empty, string.Empty, false);
                PlayerPrefs.SetString(Application.identifier, JsonMapper.ToJson(userDetails));
            }
            Debug.Log("loading user data endded");
        }
    }
}
