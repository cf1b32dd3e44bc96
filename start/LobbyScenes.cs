// The Loader (0) and Lobby (1) scenes, built as their scene files would hold them.
using Aptitude;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    /// <summary>
    /// Builds the Loader and Lobby scenes in code, which Program.Setup registers as scenes 0 and 1.
    /// Each method creates the objects a scene file would hold, then assigns them to the public
    /// fields of the controller components, so every field a controller reads must be set here.
    /// </summary>
    static class LobbyScenes
    {
        /// <summary>
        /// One game icon per entry, in this order: entry i becomes lobby.gameButtons[i], its object
        /// name and gameName, and the base of its sprite names, e.g. "TC1" gives sprites "TC1_icon"
        /// and "TC1_icon_hover".
        /// </summary>
        public static readonly string[] Rooms = { "TC1", "STW1", "JJ1", "AB1", "SC1", "FC1", "SYVOLOR" };

        /// <summary>
        /// Builds an inactive update panel under parent; Loader and Lobby each call it, so each
        /// scene gets its own instance. The Close button binds to the panel by the method name
        /// string "Close", which the compiler does not check, so renaming that method breaks the
        /// button.
        /// </summary>
        static UpdatePanel MakeUpdatePanel(Transform parent)
        {
            UpdatePanel update = Ui.Add<UpdatePanel>("UpdatePanel", parent, false);
            update.appName = "Game.exe";
            update.text = Ui.Label("Status", update.transform);
            update.slider = Ui.Bar("Progress", update.transform);
            Ui.Btn("Close", update.transform, "Close").onClick.AddPersistentListener(update, "Close");
            return update;
        }

        public static void Loader()
        {
            GameObject canvas = Ui.Obj("Canvas", null);
            canvas.AddComponent<Canvas>();
            Loader loader = Ui.Add<Loader>("Loader", canvas.transform);
            // loader1 starts hidden and loader2 shown; the slider sits inside loader2, so hiding
            // loader2 hides the slider too.
            loader.loader1 = Ui.Obj("Loader1", loader.transform, false);
            loader.loadingTxt = Ui.Label("LoadingTxt", loader.transform);
            loader.loader2 = Ui.Obj("Loader2", loader.transform);
            loader.loadingSlider = Ui.Bar("LoadingSlider", loader.loader2.transform);
            loader.updatePanel = MakeUpdatePanel(canvas.transform);
            loader.alertPopup = Ui.Obj("AlertPopup", canvas.transform);
            Ui.Label("AlertTxt", loader.alertPopup.transform, "Unable to connect server...");
            Ui.Btn("Quit", loader.alertPopup.transform, "Quit").onClick.AddPersistentListener(loader, "Quit");
        }

        public static void Lobby()
        {
            // The Main Camera object must be created before the GameObject.Find("Main Camera")
            // call further down, which looks it up by name to wire the Retry button.
            Ui.Add<GameController>("Main Camera", null);
            Ui.Add<SFSConnect>("SFSConnect", null);

            GameObject canvas = Ui.Obj("Canvas", null);
            canvas.AddComponent<Canvas>();
            UIManager ui = canvas.AddComponent<UIManager>();
            ui.inputType = InputType.MOUSE;
            ui.gameContainer = Ui.Obj("GameContainer", canvas.transform);
            ui.frontPanel = Ui.Obj("FrontPanel", canvas.transform);
            // The Login, Lobby and Bulletin panels are children of frontPanel, so deactivating
            // frontPanel hides all three at once.
            Transform front = ui.frontPanel.transform;

            // The header is a later canvas child than gameContainer and frontPanel, so Unity draws
            // it above them; the loader, password, error and popup panels added after it draw
            // above the header.
            ui.header = MakeHeader(canvas.transform, ui);

            // The login panel starts active while the lobby panel below starts inactive, so login
            // is what shows first.
            LoginController login = Ui.Add<LoginController>("Login", front);
            login.userNameField = Ui.Field("UserName", login.transform);
            login.passwordField = Ui.Field("Password", login.transform);
            login.rememberToggle = Ui.Add<Toggle>("RememberMe", login.transform);
            login.loginBtn = Ui.Btn("LoginBtn", login.transform, "Login");
            login.signUpBtn = Ui.Btn("SignUpBtn", login.transform, "Sign up");
            login.errorTxt = Ui.Label("ErrorTxt", login.transform);
            login.redLoader = Ui.Obj("RedLoader", login.transform, false);
            // Created inactive; its Close button hides it again through EnablePanel(false), a
            // runtime listener rather than a named persistent one.
            login.signupPanel = Ui.Add<SignupController>("SignUpPanel", login.transform, false);
            Ui.Label("Info", login.signupPanel.transform, "Ask your operator for an account.");
            Ui.Btn("Close", login.signupPanel.transform, "Close").onClick.AddListener(() => login.signupPanel.EnablePanel(false));
            ui.loginPanel = login;

            LobbyController lobby = Ui.Add<LobbyController>("Lobby", front, false);
            lobby.gameBanner = Ui.Obj("GameBanner", lobby.transform);
            GameObject games = Ui.Obj("Games", lobby.transform);
            // Sized from Rooms so the loop fills every slot; adding a room name adds an icon
            // without other changes here.
            lobby.gameButtons = new GameObject[Rooms.Length];
            for (int i = 0; i < Rooms.Length; i++)
            {
                GameObject icon = Ui.Obj(Rooms[i], games.transform);
                icon.AddComponent<Image>();
                GameIcon gameIcon = icon.AddComponent<GameIcon>();
                gameIcon.gameName = Rooms[i];
                gameIcon.normalSprite = Ui.Art(Rooms[i] + "_icon");
                gameIcon.highlightSprite = Ui.Art(Rooms[i] + "_icon_hover");
                lobby.gameButtons[i] = icon;
            }
            ui.lobbyPanel = lobby;

            ui.bulletinBoardPanel = Ui.Obj("Bulletin", front);
            ui.bulletinBoardPanel.AddComponent<CanvasGroup>();
            ui.bulletinBoard = ui.bulletinBoardPanel.AddComponent<BulletinController>();
            ui.bulletinBoard.text = Ui.Label("Message", ui.bulletinBoardPanel.transform);

            // Starts hidden; its slider and "Loading..." label are its children, so they show only
            // with it.
            LoaderPanel loader = Ui.Add<LoaderPanel>("LoaderPanel", canvas.transform, false);
            loader.loadingSlider = Ui.Bar("Progress", loader.transform);
            loader.loaderTxt = Ui.Label("LoaderTxt", loader.transform, "Loading...");
            ui.loaderPanel = loader;

            PasswordDialog password = Ui.Add<PasswordDialog>("PasswordDialog", canvas.transform, false);
            password.curPassword = Ui.Field("CurPassword", password.transform);
            password.newPassword = Ui.Field("NewPassword", password.transform);
            password.confirmPassword = Ui.Field("ConfirmPassword", password.transform);
            password.changeButton = Ui.Btn("Change", password.transform, "Change");
            password.cancelButton = Ui.Btn("Cancel", password.transform, "Cancel");
            // Unlike the other panels, UIManager gets the dialog's GameObject here rather than the
            // PasswordDialog component.
            ui.passwordChangePanel = password.gameObject;

            ui.retryConnectionPanel = Ui.Obj("RetryConnection", canvas.transform, false);
            Ui.Label("Message", ui.retryConnectionPanel.transform, "Connecting to server, please wait...");
            ui.networkErrorPanel = Ui.Obj("NetworkError", canvas.transform, false);
            Ui.Label("Message", ui.networkErrorPanel.transform, "Network error: the server cannot be reached.");
            // GameObject.Find skips inactive objects and returns null when no object has this
            // name, in which case GetComponent throws; the lookup runs once, and the lambda below
            // keeps the controller it found.
            GameController controller = GameObject.Find("Main Camera").GetComponent<GameController>();
            Ui.Btn("Retry", ui.networkErrorPanel.transform, "Retry").onClick.AddListener(() =>
            {
                ui.networkErrorPanel.SetActive(false);
                controller.Reconnect();
            });

            ui.updatePanel = MakeUpdatePanel(canvas.transform);

            // Added as the last canvas child, so both popups draw above every other panel of the
            // scene.
            PopupManager popups = Ui.Add<PopupManager>("Popups", canvas.transform);
            popups.alertPopup = Ui.Obj("AlertPopup", popups.transform, false);
            popups.alertTxt = Ui.Label("AlertTxt", popups.alertPopup.transform);
            popups.alertOk = Ui.Btn("Ok", popups.alertPopup.transform, "OK");
            // OK only hides the alert popup; messagePopup is built with just its text.
            popups.alertOk.onClick.AddListener(() => popups.alertPopup.SetActive(false));
            popups.messagePopup = Ui.Obj("MessagePopup", popups.transform, false);
            popups.messageTxt = Ui.Label("MessageTxt", popups.messagePopup.transform);
            ui.popupManager = popups;
        }

        /// <summary>
        /// Builds the header under parent and wires its Exit and Minimize buttons to UIManager
        /// methods named "CloseGame" and "OnMinimizeButtonClick", bound by string.
        /// </summary>
        static Header MakeHeader(Transform parent, UIManager ui)
        {
            Header header = Ui.Add<Header>("Header", parent);
            header.lobbyTab = Ui.Btn("LobbyTab", header.transform, "Lobby");
            // The game tab starts hidden with no label of its own; the game name and Close game
            // button are its children, so they appear only when it is shown.
            header.gameTab = Ui.Btn("GameTab", header.transform, null, false);
            header.gameNameTxt = Ui.Label("GameName", header.gameTab.transform);
            header.closeGameBtn = Ui.Btn("CloseGame", header.gameTab.transform, "Close game");
            header.keyBtn = Ui.Btn("KeyBtn", header.transform, "Change password");
            // Ui.Art makes sprites that carry only a name: one pair per state for the tab, key,
            // user name and balance backgrounds.
            header.enableTabSprite = Ui.Art("tab_on");
            header.disableTabSprite = Ui.Art("tab_off");
            header.enableKeySprite = Ui.Art("key_on");
            header.disableKeySprite = Ui.Art("key_off");
            // exitContainer hangs from parent, not from the header, so Exit and Minimize stay
            // visible when the header object is deactivated.
            header.exitContainer = Ui.Img("ExitContainer", parent);
            header.exitBtn = Ui.Btn("Exit", header.exitContainer.transform, "Exit");
            header.exitBtn.onClick.AddPersistentListener(ui, "CloseGame");
            header.minBtn = Ui.Btn("Minimize", header.exitContainer.transform, "_");
            header.minBtn.onClick.AddPersistentListener(ui, "OnMinimizeButtonClick");
            header.userNameBG = Ui.Img("UserName", header.transform);
            header.usernameTxt = Ui.Label("UserNameTxt", header.userNameBG.transform);
            header.usernameBGLobby = Ui.Art("user_lobby");
            header.usernameBGGame = Ui.Art("user_game");
            header.balanceBG = Ui.Img("Balance", header.transform);
            header.balanceBGLobby = Ui.Art("balance_lobby");
            header.balanceBGGame = Ui.Art("balance_game");
            header.balLabelTxt = Ui.Label("BalanceLabel", header.balanceBG.transform, "Balance");
            header.balChipTxt = Ui.Label("BalanceTxt", header.balanceBG.transform);
            header.balChipTxt.gameObject.AddComponent<Shadow>();
            header.amuseTxt = Ui.Label("AmuseTxt", header.transform, "For amusement only");
            header.transferPointsPopup = Ui.Obj("TransferPoints", header.transform);
            header.transferTxt = Ui.Label("TransferTxt", header.transferPointsPopup.transform);
            return header;
        }
    }
}
