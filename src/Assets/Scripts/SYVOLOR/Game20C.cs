/*
 * Runs one round-based betting table in Unity. It keeps the player's chips per seat in seatBetDict
 * and shows the shared balance and the in-play total. It counts each round down and hands the
 * server's winning number to the wheel. Server replies arrive through the Update...Response
 * methods, which set the round time, pick a state through ChangeState and start the StartCountdown
 * coroutine. After a lucky-number reply, WaitForGameOver waits for the timer to reach zero and
 * then spins. Player actions change seatBetDict, balance and inPlay locally, and most act only
 * while gameState is COUNTDOWN. SendAllBetRequest then sends the board in one request. InitGame
 * must run first so that listeners, slot codes and seat chips exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities.Data;
using Aptitude;

namespace SYVOLOR {

    /// <summary>
    /// The audioManager property calls GetComponent on every access, so this attribute keeps that
    /// component on the same object.
    /// </summary>
    [RequireComponent (typeof (AudioManager_DC_AB))]
    public class Game20C : MonoBehaviour, GameUtil.GameCentre {
        /// <summary>
        /// Current phase of the round. PlayMusic stays silent in INITIATED, and every
        /// Send...Request guarded by a state check acts only in COUNTDOWN. StartCountdown keeps
        /// ticking only in COUNTDOWN or STOP_BETTING.
        /// </summary>
        GameUtil.GameState gameState;
        /// <summary>
        /// InitGame sets this to NORMAL. The PRINT branches change how stop-betting, clearing and
        /// bet sending move chips between inPlay and balance.
        /// </summary>
        GameUtil.GameDeviceType deviceType;
        /// <summary>
        /// Set to SESSION whenever betting opens and to SPINNING once a lucky-number response
        /// arrives.
        /// </summary>
        GameUtil.GameSpinState gameSpinState;
        public GameUtil.InfoPanelType infoPanelType;
        #region COMPONENT VARIABLE DECLARATION (Unity Specific)

        [Header ("Wheel Components")]
        public WheelController_20C wheelController;

        [Header ("Button Components")]
        public Button_20C[] betButton;
        [Space]
        public GameObject chipVPrefab;
        [Space]
        public Transform betBtnContainer;
        [Space]
        [Header ("Buttons")]
        public Button clearBtn;
        public Button repeatBtn;
        public Button doubleBtn;
        public Button infoBtn;
        public Button betBtn;
        [Space]
        public Sprite btnSprite;
        [Space]
        [Header ("Bet Chips")]
        public BetChipController_20C betChipsController;
        [Space]
        [Header ("Timer Components")]
        [Range (0, 180)]
        public int gameTime;
        /// <summary>
        /// Used as the denominator for the timer fill, and UpdateInitResponse sets it to 90. With
        /// 30 seconds left the fill is 1 - 30/90, about 0.67.
        /// </summary>
        public int totalGameTime;
        public string gameName;
        public string gameID;
        [Space]
        public Color normalTimeColor;
        public Color lastChanceTimeColor;
        public Color noBetTimeColor;
        [Space]
        public Text timerTxt;
        public Image timerBg;
        [Space]
        public Text inplayTxt;
        public Text inplayTxt1;
        public Text winLabelTxt;
        public Text winTxt;
        public Text winTxt1;
        public Text balanceTxt;
        public Text balanceTxt1;
        public Text usernameTxt;
        public Text roomIDTxt;
        [Space]
        [Header ("StatusMsg")]
        public InstructionPanel_20C instructionPanel;
        [Space]
        public ScoreCard_20C scoreCard;
        [Space]
        public GameObject buttonBlocker;
        [Space]
        [Header ("Info Components")]
        public Transform infoLayer;
        public Windialog_20C winDialog;
        public InfoPanel_20C infoPanel;

        #endregion

        #region DATA MEMBERS

        /// <summary>
        /// Chips staked this round that are not yet settled. Every bet path moves the same amount
        /// out of balance and into this field, and clearing moves it back.
        /// </summary>
        int inPlay = 0;
        /// <summary>
        /// Inserted into the middle of the displayed room ID by UpdateRoomID.
        /// </summary>
        public string gameIDMark;

        [HideInInspector]
        public string nextSpin;
        [HideInInspector]
        public string nextSpinHis;
        [HideInInspector]
        public string ticketID;
        /// <summary>
        /// True after INITIATED, and set back to false by the first lucky-number response.
        /// </summary>
        bool firstGame = false;
        public bool bonusSpin = false;
        /// <summary>
        /// Passed to wheelController.StartSpin. UpdateInitResponse forces it to 1 when no bonus
        /// spin is reported.
        /// </summary>
        public int bonusValue;

        /// <summary>
        /// Held between StartLuckyDraw and SHOWING_RESULT so the win dialog can receive the
        /// breakdown after the wheel stops.
        /// </summary>
        GameUtil.TotalWinAmount winTotal;

        float totalWinAmount = 0.0f;
        /// <summary>
        /// Winning seat code. SHOWING_RESULT uses it as a child name under betBtnContainer to
        /// highlight that seat.
        /// </summary>
        string winNumer = null;

        /// <summary>
        /// Per-seat caps from the init response. The random and double paths choose the cap by the
        /// length of the seat code (1, 2 or 3 characters). The single-seat path uses a fixed 10000
        /// instead.
        /// </summary>
        int singleBetLimit;
        int doubleBetLimit;
        int tripleBetLimit;

        /// <summary>
        /// Keyed by position 0, 1, 2… in the server's list. Entry 0's lucky number sets the wheel's
        /// starting position in UpdateInitResponse.
        /// </summary>
        Dictionary<int, GameUtil.SpinHistory> spinHistoryDict = new Dictionary<int, GameUtil.SpinHistory> ();
        /// <summary>
        /// Seat codes available to random bets. InitSec1BetSlots appends 20 two-digit codes to it.
        /// </summary>
        public List<string> section1Slots = new List<string> ();

        /// <summary>
        /// Seat code mapped to the total chips on that seat this round. This is the source for
        /// sending, doubling and repeating, and it is emptied by Clear and EnableBettingState.
        /// </summary>
        public Dictionary<string, int> seatBetDict = new Dictionary<string, int> ();
        /// <summary>
        /// Copy of the last round's seatBetDict, taken on reset or when a PRINT device sends.
        /// SendRebetRequest restores the board from it.
        /// </summary>
        public Dictionary<string, int> previousBetDict = new Dictionary<string, int> ();


        public Text currentTime;
        public Text currentDate;
        public Text gameVersion;
        public Button[] randButton;

        [Header ("Printer Components")]
        public GameObject drawTimePanel;
        public Text drawTime;

        [Space]
        public Sprite rulesPage;
        public GameObject wheelPanel;

        /// <summary>
        /// Handle to the pending two-second message clear, so that a newer message can cancel it.
        /// </summary>
        IEnumerator messageIenum;
        /// <summary>
        /// The running WaitForGameOver coroutine. A second lucky-number response stops it and
        /// starts a fresh one.
        /// </summary>
        IEnumerator waitForGame;
        [Space]
        private readonly object lock_ = new System.Object ();
        /// <summary>
        /// Group-button name mapped to a bet. SendAllBetRequest turns each entry into one
        /// multi-seat bet.
        /// </summary>
        public Dictionary<string, int> groupBetDict = new Dictionary<string, int> ();

        public Dictionary<string, int> previousGroupBet = new Dictionary<string, int> ();
        /// <summary>
        /// When it holds data, WaitForGameOver applies it through PopulateResetData after the spin
        /// has started.
        /// </summary>
        GameUtil.ResetData resetData;

        /// <summary>
        /// Set by UpdateBetResponse. At three seconds left on NORMAL devices it selects the
        /// accepted or not-accepted message.
        /// </summary>
        bool betSaved = false;
        /// <summary>
        /// The active StartCountdown coroutine. The reset paths stop it before replacing it.
        /// </summary>
        IEnumerator countdownTimerCo;
        /// <summary>
        /// UpdateDeleteResponse removes the entry whose ticketID matches the cancelled ticket.
        /// </summary>
        public LinkedList<GameUtil.MultiBet> multiBetHistory = new LinkedList<GameUtil.MultiBet>();
        /// <summary>
        /// Paired by index with randButton: button i picks that many distinct slots.
        /// InitRandomBetButton reads this array with the buttons' indices, so randButton must not
        /// have more entries than it.
        /// </summary>
        int[] randomBetValues = { 4, 6, 8, 10 };
        #endregion
        #region GAME CENTRE
        /// <summary>
        /// Fetched with GetComponent on each access rather than cached.
        /// </summary>
        internal AudioManager_DC_AB audioManager {
            get { return GetComponent<AudioManager_DC_AB> (); }
        }
        public int gameTimeR {
            set { gameTime = value; }
            get { return gameTime; }
        }
        public string gameNameR {
            get { return gameName; }
        }
        /// <summary>
        /// Reads and writes GameController.Instance directly, so every change here changes the
        /// player balance shared with the rest of the game.
        /// </summary>
        public int balance {
            get { return GameController.Instance.playerBalance; }
            set { GameController.Instance.playerBalance = value; }
        }
        public bool playerBonus {
            get { return GameController.Instance.playerBonus; }
            set { GameController.Instance.playerBonus = value; }
        }
        #endregion
        /// <summary>
        /// Refreshes the date and a 12-hour clock with AM/PM every frame.
        /// </summary>
        void Update () {
            currentDate.text = DateTime.Now.ToString ("dd-MM-yyyy");
            currentTime.text = DateTime.Now.ToString ("hh:mm:ss tt");
        }
        public void OpenPanel (bool open) {
        }
        #region CHANGE_STATE
        [Space]
        internal static List<Button_20C> betButtons = new List<Button_20C>();

        public static List<GroupBtn_20C> grpBetButtons = new List<GroupBtn_20C>();
        /// <summary>
        /// Stores the new state first, then applies the UI for that phase. States without a case
        /// here, such as STOP_COUNTDOWN, are only stored.
        /// </summary>
        void ChangeState (GameUtil.GameState gameS) {
            gameState = gameS;
            switch (gameS) {
                case GameUtil.GameState.INITIATED:
                    this.firstGame = true;
                    gameSpinState = GameUtil.GameSpinState.SESSION;
                    this.gameVersion.text = "V " + Application.version;
                    this.UpdateUserName (GameController.Instance.userName);
                    // The manual bet button is shown only on PRINT devices, because NORMAL devices
                    // send their bets when betting stops.
                    switch (deviceType) {
                        case GameUtil.GameDeviceType.NORMAL:
                            betBtn.gameObject.SetActive (false);
                            break;
                        case GameUtil.GameDeviceType.PRINT:
                            betBtn.gameObject.SetActive (true);
                            break;
                    }
                    drawTimePanel.SetActive (true);
                    this.audioManager.StopWheelSpin ();
                    infoPanel.EnablePanel (false);
                    betButtons.Clear ();
                    grpBetButtons.Clear ();
                    // Each click runs its action and then a sound. PlayMusic is silent while the
                    // state is INITIATED, so setup makes no noise.
                    clearBtn.onClick.AddListener (() => { OnClearBtnClick (); PlayMusic (GameUtil.Music.UNDO); });
                    doubleBtn.onClick.AddListener (() => { OnDoubleBtnClick (); PlayMusic (GameUtil.Music.CHIPS); });
                    repeatBtn.onClick.AddListener (() => { OnRepeatBtnClick (); PlayMusic (GameUtil.Music.CHIPS); });
                    infoBtn.onClick.AddListener (() => { OnInfoBtnClick (); PlayMusic (GameUtil.Music.CHIPS); });
                    betBtn.onClick.AddListener (() => { OnBetBtnClick (); PlayMusic (GameUtil.Music.CHIPS); });
                    // All five action buttons start disabled. COUNTDOWN and ResetBetButtons enable
                    // INFO again, and the other buttons wait for bets or a saved previous round.
                    this.EnableGameButtons (GameUtil.ButtonType.INFO, false);
                    this.EnableGameButtons (GameUtil.ButtonType.CLEAR, false);
                    this.EnableGameButtons (GameUtil.ButtonType.REPEAT, false);
                    this.EnableGameButtons (GameUtil.ButtonType.DOUBLE, false);
                    this.EnableGameButtons (GameUtil.ButtonType.BET, false);

                    this.wheelController.Reset ();
                    InitButtonPanels ();
                    // The blocker stays up over the betting board until EnableBettingState lowers
                    // it.
                    EnableBlocker (true);
                    InitSec1BetSlots ();
                    InitRandomBetButton (randButton, randomBetValues, 1);
                    this.scoreCard.Reset ();
                    this.betChipsController.ResetChips ();
                    // Selecting chip 0 gives curSelectedChip a value before any bet path reads it.
                    this.betChipsController.SelectChip (0);
                    this.UpdateInPlayChips (0);
                    this.UpdateWinChips (0f);
                    EnableWinLabel (false);
                    winDialog.DisablePanel ();
                    this.UpdateBalance (balance);
                    break;
                case GameUtil.GameState.COUNTDOWN:
                    infoPanel.EnablePanel (false);
                    this.EnableGameButtons (GameUtil.ButtonType.INFO, true);
                    break;
                case GameUtil.GameState.STOP_BETTING:
                    switch (deviceType) {
                        case GameUtil.GameDeviceType.PRINT:
                            // On PRINT devices, anything still in play when betting stops goes
                            // back to balance and the board is cleared. NORMAL devices keep their
                            // bets, which UpdateStopBettingResponse sends.
                            balance += inPlay;
                            seatBetDict.Clear ();
                            inPlay = 0;

                            this.UpdateInPlayChips (inPlay);
                            this.UpdateBalance (balance);
                            this.Clear ();
                            break;
                        default:
                            break;
                    }
                    PlayMusic (GameUtil.Music.NO_MORE_BET);
                    infoPanel.EnablePanel (false);
                    this.wheelController.ResetWheelComponents ();
                    // Blocks the board, turns off per-seat play and input, and disables every
                    // action button except BET.
                    EnableBlocker (true);
                    this.DisablePlay (true);
                    this.DisableInputFields ();
                    SwitchSpritePlayWin (false);
                    this.EnableGameButtons (GameUtil.ButtonType.INFO, false);
                    this.EnableGameButtons (GameUtil.ButtonType.CLEAR, false);
                    this.EnableGameButtons (GameUtil.ButtonType.REPEAT, false);
                    this.EnableGameButtons (GameUtil.ButtonType.DOUBLE, false);
                    break;
                case GameUtil.GameState.SPINNING:
                    this.wheelController.highlight.ResetResult ();
                    break;
                case GameUtil.GameState.SHOWING_RESULT:
                    this.EnableWinLabel (true);

                    this.scoreCard.ShowSpinHistory (spinHistoryDict);
                    Debug.Log ("Win number: " + winNumer);
                    // Transform.Find returns null when no child has this name, and reading
                    // .gameObject then throws.
                    GameObject sec1Button = betBtnContainer.transform.Find (winNumer).gameObject;
                    sec1Button.GetComponent<Button_20C> ().ShowHighlight ();

                    wheelController.highlight.ShowResult (2, totalWinAmount);
                    // The win label, sound and dialog appear only for a positive win. A loss shows
                    // the highlight and nothing more.
                    if (totalWinAmount > 0) {
                        UpdateStatusMsg (Constants_20C.YOU_WIN);
                        SwitchSpritePlayWin (true);
                        PlayMusic (GameUtil.Music.WIN);
                        winDialog.SetWinData (totalWinAmount, winTotal);
                        // Coin effect only for wins of 900 or more.
                        if(totalWinAmount>=900){
                        wheelController.ThrowCoins();                            
                        }
                    }

                    // The close-game button becomes available only once the result is on screen.
                    UIManager.Instance.header.EnableCloseGameBtn (true);
                    this.EnableGameButtons (GameUtil.ButtonType.INFO, true);
                    break;
            }
        }

        /// <summary>
        /// Codes 00–03, 10–13, 20–23, 30–33 and 40–43, 20 in all. "D2" pads to two digits, so 3
        /// becomes "03". The list is appended to without being cleared first.
        /// </summary>
        private void InitSec1BetSlots () {
            for (int i = 0; i < 4; i++) {
                section1Slots.Add (i.ToString ("D2"));
            }

            for (int i = 10; i < 14; i++) {
                section1Slots.Add (i.ToString ("D2"));
            }

            for (int i = 20; i < 24; i++) {
                section1Slots.Add (i.ToString ("D2"));
            }

            for (int i = 30; i < 34; i++) {
                section1Slots.Add (i.ToString ("D2"));
            }

            for (int i = 40; i < 44; i++) {
                section1Slots.Add (i.ToString ("D2"));
            }
        }
        internal void DisableInputFields () {
            foreach (var but in betButtons) {
                but.DisableInputField ();
            }
        }
        void EnableBlocker (bool v) {
            buttonBlocker.SetActive (v);
        }
        /// <summary>
        /// Opens a new betting window. It zeroes inPlay and empties seatBetDict without refunding,
        /// so callers must settle or snapshot the old bets first. It then lowers the blocker. Its
        /// SendClearRequest clears the board only if gameState is already COUNTDOWN.
        /// </summary>
        void EnableBettingState () {
            this.UpdateBalance (balance);
            this.UpdateStatusMsg (Constants_20C.PLACE_YOUR_CHIPS);
            this.audioManager.PlayMusic (GameUtil.Music.PLACE_BETS);
            // REPEAT is enabled only when an earlier round's bets were saved.
            if (previousBetDict.Count > 0) {
                this.EnableGameButtons (GameUtil.ButtonType.REPEAT, true);
            }
            this.inPlay = 0;
            seatBetDict.Clear ();
            this.UpdateInPlayChips (inPlay);

            this.EnableBlocker (false);
            this.wheelController.ShowBonusOnReset ();
            this.gameSpinState = GameUtil.GameSpinState.SESSION;
            OpenPanel (false);
            SendClearRequest ();

        }
        /// <summary>
        /// Must run before any server response. It mutes audio, forces NORMAL device mode and goes
        /// through INITIATED to build buttons and listeners.
        /// </summary>
        public void InitGame (string gID) {
            audioManager.Mute (true);
            deviceType = GameUtil.GameDeviceType.NORMAL;
            this.gameID = gID;

            this.ChangeState (GameUtil.GameState.INITIATED);
        }
        void InitButtonPanels () {

            InitSingleButtons ();
        }

        /// <summary>
        /// Gives each seat button its own chip-value child at a fixed offset, with the image hidden
        /// and the label set to "Play". It then resets and initialises the seat.
        /// </summary>
        private void InitSingleButtons () {
            foreach (var b in betButton) {
                GameObject chipValue = Instantiate (chipVPrefab, b.transform);
                chipValue.transform.localPosition = new Vector3 (-1f, -31f, 0f);
                b.valueChipG = chipValue;
                b.DisableInputField ();
                chipValue.GetComponent<RectTransform> ().sizeDelta = new Vector2 (36, 36);
                chipValue.GetComponent<Image> ().enabled = false;
                chipValue.transform.GetChild (0).GetComponent<Text> ().text = "Play";
                b.GetComponent<Button_20C> ().Reset ();
                b.GetComponent<Button_20C> ().InitButton ();
            }
        }

        /// <summary>
        /// Copying the chip and button into locals gives each listener its own values. A lambda
        /// capturing i would see randButtons.Length at click time.
        /// </summary>
        private void InitRandomBetButton (Button[] randButtons, int[] secRandBetChips, int section) {
            for (int i = 0; i < randButtons.Length; i++) {
                var randomChip = secRandBetChips[i];
                var randButton = randButtons[i];
                randButtons[i].onClick.AddListener (() => { RandBet (section, randomChip, randButton); });
            }
        }
        /// <summary>
        /// Maps the random-bet outcome to feedback. PARTIAL and NONE both show the
        /// not-enough-points popup, while FULL shows nothing here. Errors thrown inside
        /// GenRandomBet are reported separately through OnError.
        /// </summary>
        public void RandBet (int section, int randomChip, Button button) {
            Debug.Log ("section: " + section + ", chip: " + randomChip);
            PlayMusic (GameUtil.Music.BUTTON);

            var result = GenRandomBet (section, randomChip, OnError);
            var isFullyBetted = false;
            var partiallyBet = false;
            switch (result) {
                case GameUtil.RandomBet.FULL:
                    isFullyBetted = true;
                    break;
                case GameUtil.RandomBet.PARTIAL:
                    isFullyBetted = true;
                    partiallyBet = true;
                    break;
                case GameUtil.RandomBet.NONE:
                    isFullyBetted = false;
                    break;
            }
            if (!isFullyBetted || partiallyBet) {
                UpdateStatusMsg (Constants_20C.NOT_ENOUGH_POINTS);
                UIManager.Instance.ShowPopup (PopupManager.PopupType.ALERT, "NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT OR CONTACT ADMINISTATOR");
            }
        }
        /// <summary>
        /// Picks `chip` distinct random slots and charges each one the selected chip value. It
        /// passes them on to SendRandomBetRequest, which replaces whatever was already on the
        /// section's slots.
        /// </summary>
        public GameUtil.RandomBet GenRandomBet (int section, int chip, Action<Exception> onError) {
            var chipsRequired = 0;
            var dataArray = new SFSArray ();
            int totalReqChip = 0;
            int startBalance = balance;
            try {
                ValidateRandBet (section, chip);
                List<string> section1BetSlots = null;
                List<string> randSlotCodes = new List<string> ();

                var maxSlotCount = 0;
                if (section == 1) {
                    maxSlotCount = section1Slots.Count;
                    section1BetSlots = new List<string> (section1Slots);
                }

                List<string> prevBetSeatList = new List<string> ();
                // Chips already on these slots count toward the budget, because the new random bet
                // replaces them and refunds them. With balance 50 and 20 already on slots, the
                // budget is 70.
                foreach (var item in section1BetSlots) {
                    if (seatBetDict.ContainsKey (item)) {
                        totalReqChip += seatBetDict[item];
                        prevBetSeatList.Add (item);
                    }
                }

                // Removing each pick from the copy keeps the picks distinct. A chip count above
                // the remaining slots would index an empty list and throw.
                for (int i = 0; i < chip; i++) {
                    int rand = UnityEngine.Random.Range (0, section1BetSlots.Count);
                    var item = section1BetSlots[rand];
                    randSlotCodes.Add (item);
                    section1BetSlots.Remove (item);
                }

                // Running cost against the budget. With chip value 10 and budget 25, the costs are
                // 10, 20, 30, 40, so only the first two picks are added to dataArray.
                foreach (var item in randSlotCodes) {
                    chipsRequired += betChipsController.curSelectedChip;

                    if (chipsRequired <= (balance + totalReqChip)) {
                        ISFSObject dataObj = new SFSObject ();
                        dataObj.PutText ("seat", item);
                        dataObj.PutInt ("bet", betChipsController.curSelectedChip);
                        dataArray.AddSFSObject (dataObj);
                    }
                }
                // The seven-argument overload is called with totalReqChip as prevRandBets, so the
                // old stake on these slots is refunded before the new picks are charged.
                SendRandomBetRequest (section, dataArray, 1, totalReqChip, prevBetSeatList, chipsRequired, totalReqChip);
            } catch (Exception e) {
                onError (e);
            }
            // Compared against the balance from before the request changed it. If validation
            // threw, chipsRequired is still 0, so this branch returns FULL after OnError has
            // already shown its message.
            if (chipsRequired <= (startBalance + totalReqChip)) {
                return GameUtil.RandomBet.FULL;
            } else if (dataArray.Count > 0) {
                return GameUtil.RandomBet.PARTIAL;
            } else {
                return GameUtil.RandomBet.NONE;
            }
        }

        /// <summary>
        /// Searches the whole scene for group buttons on every call and has each recompute its
        /// displayed total.
        /// </summary>
        public void UpdateTotalBalanceGroup () {
            GroupBtn_20C[] result = FindObjectsOfType<GroupBtn_20C> ();
            foreach (GroupBtn_20C item in result) {
                item.UpdateTotalAmount ();
            }
        }

        #endregion
        /// <summary>
        /// Looks the seat up by object name across the scene. GameObject.Find returns null for
        /// missing or inactive objects.
        /// </summary>
        public GameObject GetSeatBySeatNo (string seatNo) {
            return GameObject.Find (seatNo);
        }
        /// <summary>
        /// Any exception other than MaxLimitReachedException is reported as not enough points,
        /// whatever its cause.
        /// </summary>
        public void OnError (Exception e) {
            if (e is GameUtil.MaxLimitReachedException) {
                this.UpdateStatusMsg (Constants_20C.MAX_LIMIT_REACHED);
                UIManager.Instance.ShowPopup (PopupManager.PopupType.ALERT, Constants_20C.MAX_LIMIT_REACHED);
            } else {
                this.UpdateStatusMsg (Constants_20C.NOT_ENOUGH_POINTS);
                UIManager.Instance.ShowPopup (PopupManager.PopupType.ALERT, Constants_20C.NOT_ENOUGH_POINTS);
            }
        }
        /// <summary>
        /// Enabling also applies btnSprite; disabling leaves the current sprite in place. INFO only
        /// toggles interactability.
        /// </summary>
        public void EnableGameButtons (GameUtil.ButtonType buttonType, bool enable) {
            switch (buttonType) {
                case GameUtil.ButtonType.CLEAR:
                    clearBtn.interactable = enable;
                    if (enable) {
                        clearBtn.image.sprite = this.btnSprite;
                    }
                    break;
                case GameUtil.ButtonType.REPEAT:
                    repeatBtn.interactable = enable;
                    if (enable) {
                        repeatBtn.image.sprite = this.btnSprite;
                    }
                    break;
                case GameUtil.ButtonType.DOUBLE:
                    doubleBtn.interactable = enable;
                    if (enable) {
                        doubleBtn.image.sprite = this.btnSprite;
                    }
                    break;
                case GameUtil.ButtonType.INFO:
                    infoBtn.interactable = enable;
                    break;
                case GameUtil.ButtonType.BET:
                    betBtn.interactable = enable;
                    if (enable) {
                        betBtn.image.sprite = this.btnSprite;
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Sends the board, then clears with betClr true. On PRINT devices inPlay is zeroed without
        /// a refund, because the chips went with the PRINTER_BET request.
        /// </summary>
        public void OnBetBtnClick () {
            SendAllBetRequest ();
            SendClearRequest (true);
        }
        void OnClearBtnClick () {
            SendClearRequest ();
        }
        void OnDoubleBtnClick () {
            SendDoubleRequest (OnError);
        }
        void OnRepeatBtnClick () {
            SendRebetRequest (OnError);
        }
        void OnInfoBtnClick () {
            infoPanel.EnablePanel (true);
        }
        private void UpdateInPlayChips (int data) {
            inplayTxt.text = data.ToString ();
            inplayTxt1.text = data.ToString ();
        }

        private void UpdateWinChips (float data) {
            winTxt.text = data.ToString ();
            winTxt1.text = data.ToString ();
        }
        private void EnableWinLabel (bool enable) {
            winTxt.enabled = enable;
            winTxt1.enabled = enable;
        }
        /// <summary>
        /// Only true has an effect: it shows both win texts. false leaves them as they are.
        /// </summary>
        public void SwitchSpritePlayWin (bool b) {
            if (b == true) {
                winTxt.gameObject.SetActive (true);
                winTxt1.gameObject.SetActive (true);
            }
        }
        private void UpdateUserName (string data) {
            this.usernameTxt.text = data;
        }

        /// <summary>
        /// Unity's bool conversion on each Text skips labels that are unassigned or destroyed. The
        /// header balance in UIManager is always updated.
        /// </summary>
        private void UpdateBalance (int data) {
            if (balanceTxt) {
                this.balanceTxt.text = data.ToString ();
            }
            if (balanceTxt1) {
                this.balanceTxt1.text = data.ToString ();
            }
            UIManager.Instance.UpdateBalance (data);
        }
        /// <summary>
        /// Splits the ID at half its length and inserts gameIDMark. "1234" with mark "X" becomes
        /// "12X34", "12345" becomes "12X345", and an ID shorter than two characters gets the mark
        /// appended.
        /// </summary>
        public void UpdateRoomID (string roomid) {
            if (roomid.Length >= 2) {
                int half = roomid.Length / 2;
                string first = roomid.Substring (0, half);
                string second = roomid.Substring (half);
                roomid = first + gameIDMark + second;
            } else {
                roomid += gameIDMark;
            }
            if (roomIDTxt) {
                this.roomIDTxt.text = roomid;
            }
        }
        private void UpdateNextSpinTxt (string data) {
            this.drawTime.text = data;
        }
        /// <summary>
        /// Stopping the previous clear-coroutine means the newest message always gets its full two
        /// seconds before being blanked.
        /// </summary>
        public void UpdateStatusMsg (string msg) {
            if (messageIenum != null) {
                StopCoroutine (messageIenum);
            }
            instructionPanel.UpdateStatusMsg (msg);
            messageIenum = this.ShowInstructionPanel ();
            StartCoroutine (messageIenum);
        }

        IEnumerator ShowInstructionPanel () {
            yield return new WaitForSeconds (2);
            instructionPanel.UpdateStatusMsg (string.Empty);
        }
        internal void HideInstructionPanel () {
            this.instructionPanel.gameObject.SetActive (false);
        }

        /// <summary>
        /// Polls every frame until the countdown reaches zero, then fills or blanks the win texts
        /// and starts the spin. Any pending reset data is applied after the spin starts.
        /// </summary>
        IEnumerator WaitForGameOver (string lucky, float winAmount, GameUtil.TotalWinAmount totalWin, bool hasWin, float balance) {
            while (this.gameTime > 0) {
                yield return null;
            }
            if (hasWin) {
                this.UpdateWinChips (winAmount);
            } else {
                winTxt.text = String.Empty;
                winTxt1.text = String.Empty;
            }
            this.winNumer = lucky;
            this.StartLuckyDraw (lucky, winAmount, totalWin);
            if (resetData != null && resetData.hasData == true) {
                PopulateResetData ();
            }
        }

        /// <summary>
        /// Stores the win for SHOWING_RESULT, which SpinComplete enters, before starting the wheel
        /// with the current bonus settings.
        /// </summary>
        private void StartLuckyDraw (string winNum, float winAmount, GameUtil.TotalWinAmount totalW) {
            this.winTotal = totalW;
            this.totalWinAmount = winAmount;
            ChangeState (GameUtil.GameState.SPINNING);
            wheelController.StartSpin (winNum, this.bonusSpin, this.bonusValue);
        }
        internal void SpinComplete () {
            this.ChangeState (GameUtil.GameState.SHOWING_RESULT);
        }

        /// <summary>
        /// Silent during INITIATED, so the listener and button setup produce no sound.
        /// </summary>
        public void PlayMusic (GameUtil.Music music) {
            if (gameState != GameUtil.GameState.INITIATED) {
                this.audioManager.PlayMusic (music);
            }
        }
        /// <summary>
        /// Opens the next round from saved reset data. It snapshots the current board for Repeat
        /// first, and only if anything was bet, so a round with no bets keeps the older snapshot.
        /// It sets gameState directly rather than through ChangeState.
        /// </summary>
        public void PopulateResetData () {
            this.UpdateNextSpinTxt (resetData.nextSpin);
            if (countdownTimerCo != null) {
                StopCoroutine (countdownTimerCo);
            }
            countdownTimerCo = StartCountdown ();

            if (seatBetDict.Count > 0) {
                previousBetDict.Clear ();
                foreach (var item in seatBetDict) {
                    previousBetDict.Add (item.Key, item.Value);
                }
            }

            this.UpdateRoomID (resetData.spinNo);
            this.gameTime = resetData.gameTime;
            this.UpdateTimer (this.gameTime, GameUtil.TimeFormat.SEC);

            GameController.Instance.lagProcessed = false;

            // The state must be COUNTDOWN before the coroutine starts. StartCountdown checks its
            // loop condition as soon as it starts, and any other state ends it at once.
            this.gameState = GameUtil.GameState.COUNTDOWN;
            StopCoroutine (countdownTimerCo);
            StartCoroutine (countdownTimerCo);
            SendCurrentTimeRequest ();
            if (resetData != null) {
                resetData.hasData = false;
            }
        }
        
        /// <summary>
        /// Deducts data from the balance. If the balance alone is short but balance plus inPlay
        /// covers it, the current bets are cleared first; during COUNTDOWN that refunds inPlay.
        /// Example: balance 30, inPlay 50, data 60 leaves 20. If neither holds, the balance is
        /// unchanged, and the message is shown in every case.
        /// </summary>
        public void UpdateAdjustPointResponse (int data) {
            if (this.balance >= data) {
                this.balance -= data;
            } else if (this.balance < data && (this.balance + this.inPlay) >= data) {
                UIManager.Instance.ShowPopup (PopupManager.PopupType.ALERT, "Insufficient Balance..\nContact admin.");
                this.SendClearRequest ();
                this.balance -= data;
            }
            this.UpdateBalance (this.balance);
            Debug.Log (data);
            this.UpdateStatusMsg ("Rs." + (data) + " has been deducted from your balance.");
        }

        public void UpdateTransferPointResponse (int data) {
            this.balance += data;
            this.UpdateBalance (this.balance);
            Debug.Log (data);
            this.UpdateStatusMsg ("Rs." + (data) + " has been added to your balance.");
        }

        #region UPDATE RESPONSE
        /// <summary>
        /// Sets up the table from the init reply: limits, time, history, bonus and state. A round
        /// with 5 seconds or less goes straight to STOP_BETTING; otherwise betting opens. The
        /// parameter named balance hides the property, so UpdateBalance shows the server value
        /// while GameController's balance is not assigned here.
        /// </summary>
        public void UpdateInitResponse (
            int balance,
            int inplay,
            string roomID,
            int gTime,
            string rules,
            int singleBetL,
            int doubleBetL,
            int tripleBetL,
            bool powerSpinM,
            int powerSpinV,
            List<GameUtil.SpinHistory> spinHistory,
            bool gameStarted)
        {
            // Fixed round length used only for the timer fill ratio.
            this.totalGameTime = 90;
            this.UpdateNextSpinTxt (this.nextSpin);
            this.singleBetLimit = singleBetL;
            this.doubleBetLimit = doubleBetL;
            this.tripleBetLimit = tripleBetL;
            this.gameTime = gTime;
            int i = 0;
            this.spinHistoryDict.Clear ();
            foreach (var s in spinHistory) {
                var result = s.luckyNo;
                this.spinHistoryDict.Add (i, s);
                if (i == 0) {
                    this.wheelController.SetWinPos (s.luckyNo);
                }
                i++;
            }
            this.scoreCard.ShowSpinHistory (spinHistoryDict);
            if (this.gameTime <= 5) {
                this.ChangeState (GameUtil.GameState.STOP_BETTING);
            } else {
                ChangeState (GameUtil.GameState.COUNTDOWN);
                EnableBettingState ();
            }
            if (this.gameTime < 3) {
                OpenPanel (true);
            } else {
                OpenPanel (false);
            }
            this.UpdateBalance (balance);
            this.UpdateRoomID (roomID);
            UpdateTimer (this.gameTime, GameUtil.TimeFormat.SEC);
            this.UpdateInPlayChips (inplay);
            this.bonusSpin = powerSpinM;
            // With no bonus spin the multiplier passed to the wheel is 1, whatever the server
            // sent.
            this.bonusValue = (bonusSpin==true) ? powerSpinV : 1;
            UpdateBalance (balance);
            // A new countdown is started here without stopping an earlier one.
            countdownTimerCo = StartCountdown ();
            StartCoroutine (countdownTimerCo);
            gameSpinState = GameUtil.GameSpinState.SESSION;
        }
        /// <summary>
        /// The server's remaining seconds overwrite the local count. Any running countdown keeps
        /// ticking from the new value.
        /// </summary>
        public void UpdateCurrentTimeResponse (int sec) {
            this.gameTime = sec;
            UpdateTimer (sec, GameUtil.TimeFormat.SEC);
        }
        /// <summary>
        /// Stores the bonus and history, then defers the spin to WaitForGameOver. Restarting that
        /// coroutine means only the latest lucky number is spun.
        /// </summary>
        public void UpdateLuckyResponse (string luckyNumber, bool hasWin, int winAmount, GameUtil.TotalWinAmount totalWinValue, List<GameUtil.SpinHistory> spinHistory, int bal, string gID, bool powerSpinM, int powerSpinV) {
            this.firstGame = false;
            this.bonusSpin = powerSpinM;
            this.bonusValue = powerSpinV;
            this.UpdateSpinHistory (spinHistory);
            if (waitForGame != null) {
                StopCoroutine (waitForGame);
            }
            waitForGame = WaitForGameOver (luckyNumber, winAmount, totalWinValue, hasWin, bal);
            StartCoroutine (waitForGame);
            gameSpinState = GameUtil.GameSpinState.SPINNING;
        }

        public void UpdateCheckNetworkResponse (string cmd, SFSObject obj) { }
        public void UpdateBettingResponse (ISFSObject dt, int bal, int betInplay) { }

        public void UpdateDoubleResponse (int bal, int betInplay, ISFSArray seatsChipsDoubeArr) {
        }
        public void UpdateClearResponse (int bal, int betInplay) {
            this.UpdateBalance (bal);
            this.UpdateInPlayChips (betInplay);
            Clear ();
        }
        public void UpdateStopResponse (string cmd, SFSObject obj) { }

        public void UpdateBonusResponse (bool powerMode, int powerValue) {
            this.bonusSpin = powerMode;
            this.bonusValue = powerValue;
        }

        /// <summary>
        /// Starts a new round. The snapshot into previousBetDict has to come before
        /// EnableBettingState, which empties seatBetDict. The second EnableBettingState call runs
        /// after COUNTDOWN is set, so its SendClearRequest clears the board.
        /// </summary>
        public void UpdateResetResponse (string roomID, int gTime) {
            if (countdownTimerCo != null) {
                StopCoroutine (countdownTimerCo);
            }
            countdownTimerCo = StartCountdown ();

            if (seatBetDict.Count > 0) {
                previousBetDict.Clear ();
                foreach (var item in seatBetDict) {
                    previousBetDict.Add (item.Key, item.Value);
                }
            }

            this.UpdateRoomID (roomID);
            this.gameTime = gTime;
            EnableBettingState ();
            this.UpdateTimer (this.gameTime, GameUtil.TimeFormat.SEC);

            GameController.Instance.lagProcessed = false;
            ChangeState (GameUtil.GameState.COUNTDOWN);
            StopCoroutine (countdownTimerCo);
            StartCoroutine (countdownTimerCo);
            SendCurrentTimeRequest ();
            EnableBettingState ();
            if (resetData != null) {
                resetData.hasData = false;
            }

        }
        public void UpdateHistoryResponse (string cmd, SFSObject obj) { }

        /// <summary>
        /// A ticketID of "0" marks a failed save; any other value is shown after the saved message.
        /// </summary>
        public void UpdateBetSavedResponse (GameUtil.GameHistory ticketData, int balance, string ticketID, string nextSpinHis) {
            if (ticketID == "0") {
                this.UpdateStatusMsg (Constants_20C.TICKET_SAVED_FAILED);
            } else {
                this.UpdateStatusMsg (Constants_20C.TICKET_SAVED + ticketID);
            }
            this.UpdateBalance (balance);
        }

        /// <summary>
        /// "0" marks a rejected claim, and the balance changes only on success. The history view is
        /// refreshed either way.
        /// </summary>
        public void UpdateClaimTicketResponse (string ticketID, int bal) {
            if (ticketID == "0") {
                this.UpdateStatusMsg (Constants_20C.INVALID_CLAIM);
            } else {
                this.balance = bal;
                this.UpdateBalance (bal);
                this.UpdateStatusMsg (Constants_20C.TICKET_CLAIMED);
            }
            infoPanel.OnHistoryClicked (true);
        }
        public void UpdateAutoClaimResponse (bool autoC) {
            if (autoC) {
                this.UpdateStatusMsg ("AUTO CLAIM ENABLED");
            } else {
                this.UpdateStatusMsg ("AUTO CLAIM DISABLED");
            }
        }
        public void UpdateClaimTodayTicketResponse (int bal) {
            this.UpdateBalance (bal);
            this.UpdateStatusMsg (Constants_20C.ALL_TICKETS_CLAIMED);
            infoPanel.OnHistoryClicked (true);
        }
        public void UpdateNotClaimedResponse (string cmd, SFSObject obj) { }
        /// <summary>
        /// "0" marks a failed cancel. The matching multi-bet entry is removed either way; if none
        /// matches, target stays null and Remove finds nothing.
        /// </summary>
        public void UpdateDeleteResponse (string tid, int balance) {
            if (tid == "0") {
                this.UpdateStatusMsg (Constants_20C.TICKET_CANCEL_FAILED);
            } else {
                this.balance = balance;
                this.UpdateBalance (balance);
                this.UpdateStatusMsg (Constants_20C.TICKET_CANCELED);
                infoPanel.OnHistoryClicked (true);
            }
            Debug.Log (balance);
            Debug.Log (tid + " delete ticket");
            GameUtil.MultiBet target = null;
            foreach(GameUtil.MultiBet data in multiBetHistory){
                if(data.ticketID==tid){
                    target=data;
                }
            }
            multiBetHistory.Remove(target);
        }
        /// <summary>
        /// Server values overwrite the local seat totals. Remove followed by Add replaces an
        /// existing key without throwing on duplicates.
        /// </summary>
        public void UpdateRebetResponse (ISFSArray seatsChipsArr, int bal, int betInplay) {
            if (seatsChipsArr != null) {
                if (seatsChipsArr.Count > 0) {
                    foreach (SFSObject data in seatsChipsArr) {
                        string seat = data.GetText ("seat");
                        int temp_chip = data.GetInt ("bet");

                        UpdateChipsOnSeat (seat, temp_chip);
                        seatBetDict.Remove (seat);
                        seatBetDict.Add (seat, temp_chip);
                    }
                }
            }
            this.UpdateBalance (bal);
            this.UpdateInPlayChips (betInplay);
        }
        public void UpdateClrSbResponse (int bal, string seatNo, int lastBet, int betInplay) { }

        public void UpdateBetArrResponse (ISFSArray bets, int betInplay, int bal) {
            if (bets != null) {
                if (bets.Count > 0) {
                    foreach (SFSObject data in bets) {
                        int temp_chip = data.GetInt ("bet");
                        string seat = data.GetText ("seat");
                        UpdateChipsOnSeat (seat, temp_chip);
                        seatBetDict.Remove (seat);
                        seatBetDict.Add (seat, temp_chip);
                    }
                }
            }
            this.UpdateBalance (bal);
            this.UpdateInPlayChips (betInplay);
        }

        /// <summary>
        /// Seats whose undone value is 0 are left out of seatBetDict, so its count reflects only
        /// seats that still hold chips.
        /// </summary>
        public void UpdateClrMbResponse (ISFSArray undobets, int bal, int betInplay) {
            if (undobets != null) {
                if (undobets.Count > 0) {
                    foreach (SFSObject data in undobets) {
                        int temp_chip = data.GetInt ("bet");
                        string seat = data.GetText ("seat");
                        UpdateChipsOnSeat (seat, temp_chip);
                        this.seatBetDict.Remove (seat);
                        if (temp_chip > 0) {
                            seatBetDict.Add (seat, temp_chip);
                        }
                    }
                }
            }
            this.UpdateBalance (bal);
            this.UpdateInPlayChips (betInplay);
            if (seatBetDict.Count <= 0) {
                this.EnableGameButtons (GameUtil.ButtonType.CLEAR, false);
                this.EnableGameButtons (GameUtil.ButtonType.DOUBLE, false);
            }
            this.UpdateBalance (bal);
            this.UpdateInPlayChips (betInplay);
        }

        public void UpdateRandomBetResponse (ISFSArray randomBets, int bal, int betInplay) {
            if (randomBets != null) {
                if (randomBets.Count > 0) {
                    foreach (SFSObject data in randomBets) {
                        int temp_chip = data.GetInt ("bet");
                        string seat = data.GetText ("seat");
                        UpdateChipsOnSeat (seat, temp_chip);
                        seatBetDict.Remove (seat);
                        seatBetDict.Add (seat, temp_chip);
                    }
                }
            }
            this.UpdateBalance (bal);
            this.UpdateInPlayChips (betInplay);
        }

        public void UpdatePaySlipResponse (string cmd, SFSObject obj) {
        }
        /// <summary>
        /// An in-play of 0 from the server means nothing was saved, so the local board and in-play
        /// are cleared as well.
        /// </summary>
        public void UpdateBetResponse (int bal, int betInplay) {
            if (betInplay > 0) {
                this.betSaved = true;
            } else {
                this.betSaved = false;
                this.SendClearRequest ();
            }
        }
        public void UpdateBetErrorResponse () {
            UpdateStatusMsg (Constants_20C.BET_NOT_ACCEPTED);
        }
        public void UpdateBetNotSavedResponse (int bal) {
            UpdateStatusMsg (Constants_20C.BET_NOT_ACCEPTED);
            this.SendClearRequest ();
            this.UpdateBalance (bal);
        }

        /// <summary>
        /// NORMAL devices send their whole board now. PRINT devices have already sent through the
        /// bet button.
        /// </summary>
        public void UpdateStopBettingResponse () {
            this.EnableBlocker (true);
            switch (deviceType) {
                case GameUtil.GameDeviceType.NORMAL:
                    SendAllBetRequest ();
                    break;
                case GameUtil.GameDeviceType.PRINT:
                    break;
                default:
                    break;
            }
        }

        #endregion
        #region TIMER
        /// <summary>
        /// Ticks once a second while time remains and the state is COUNTDOWN or STOP_BETTING.
        /// Starting at 20, it warns at 15, stops betting and shows the no-more-play message at 5,
        /// and reports bet acceptance at 3 on NORMAL devices. At 0 it sets STOP_COUNTDOWN.
        /// WaitForGameOver waits on gameTime, not on this state.
        /// </summary>
        public IEnumerator StartCountdown () {
            while (this.gameTime > 0 && (this.gameState == GameUtil.GameState.COUNTDOWN || this.gameState == GameUtil.GameState.STOP_BETTING)) {
                yield return new WaitForSeconds (1);
                this.UpdateGameTimer (1, false);
                if (gameTime <= 15 && gameTime == 15) {
                    this.PlayMusic (GameUtil.Music.FINAL_CHANCE);
                    this.UpdateStatusMsg (Constants_20C.LAST_CHANCE);
                }
                if (gameTime <= 5 && gameTime == 5) {
                    this.ChangeState (GameUtil.GameState.STOP_BETTING);
                }
                if (gameTime == 5) {
                    this.UpdateStatusMsg (Constants_20C.NO_MORE_PLAY);
                }
                if (gameTime == 3 && deviceType == GameUtil.GameDeviceType.NORMAL) {
                    if (betSaved) {
                        UpdateStatusMsg (Constants_20C.BET_ACCEPTED);
                    } else {
                        UpdateStatusMsg (Constants_20C.BET_NOT_ACCEPTED);
                    }
                }
                if (gameTime == 2) {
                    OpenPanel (true);
                }

                if (gameTime <= 0) {
                    this.ChangeState (GameUtil.GameState.STOP_COUNTDOWN);
                }
            }
        }

        /// <summary>
        /// Clamps at zero so a late or large decrement never shows a negative time. hide true
        /// updates the value without redrawing.
        /// </summary>
        public void UpdateGameTimer (int seconds, bool hide) {
            lock (this.lock_) {
                this.gameTime -= seconds;
                if (this.gameTime < 0) {
                    this.gameTime = 0;
                }

                if (!hide) {
                    this.UpdateTimer (this.gameTime, GameUtil.TimeFormat.SEC);
                }
            }
        }

        /// <summary>
        /// MIN_SEC renders 75 as "01:15", while SEC renders a zero-padded second count such as
        /// "07". The colour and the fill ratio are applied in both formats.
        /// </summary>
        private void UpdateTimer (float secs, GameUtil.TimeFormat timeFormat) {
            switch (timeFormat) {
                case GameUtil.TimeFormat.MIN_SEC:
                    float min = Mathf.Floor (secs / 60);
                    float sec = secs - (min * 60);
                    this.timerTxt.text = min.ToString ("00") + ":" + sec.ToString ("00");
                    break;
                case GameUtil.TimeFormat.SEC:
                    this.timerTxt.text = secs.ToString ("00");
                    break;
            }

            if (secs <= 15f && secs > 5f) {
                this.timerTxt.color = lastChanceTimeColor;
            } else if (secs <= 5f) {
                this.timerTxt.color = noBetTimeColor;
            } else if (secs > 15f) {
                this.timerTxt.color = normalTimeColor;
            }

            this.timerBg.fillAmount = 1f - (secs / this.totalGameTime);
        }
        #endregion
        #region SEND REQUEST

        /// <summary>
        /// Carries only the cmd field; the extension name is "current_time".
        /// </summary>
        public void SendCurrentTimeRequest () {
            SFSObject data = new SFSObject ();
            data.PutUtfString ("cmd", "current_time");

            SFSConnect.Instance.SendExtensionRequest ("current_time", data);
        }

        //Printer Methods
        public void SendAllBetRequest () {
            // Each single seat becomes its own entry with group_id "TWC_GRP1" and a one-seat
            // array. Each group button becomes one entry whose group_id ends with its seat count,
            // so a three-seat group gives "TWC_GRP3".
            SFSArray tempDataArray = new SFSArray ();
            foreach (var item in seatBetDict) {
                ISFSObject obj = new SFSObject ();
                ISFSObject seatBet = new SFSObject ();
                ISFSArray seatArray = new SFSArray ();

                seatBet.PutText ("group_id", "TWC_GRP1");
                obj.PutText ("seat", item.Key);
                seatArray.AddSFSObject (obj);
                seatBet.PutSFSArray ("seats", seatArray);
                seatBet.PutInt ("bet", item.Value);

                tempDataArray.AddSFSObject (seatBet);
            }

            if (groupBetDict.Count > 0) {
                foreach (var item in groupBetDict) {
                    // The key must be the name of an active GroupBtn_20C in the scene, or this
                    // line throws.
                    GroupBtn_20C groupButton = GameObject.Find (item.Key).GetComponent<GroupBtn_20C> ();
                    ISFSObject tempObject = new SFSObject ();
                    ISFSArray groupSeats = new SFSArray ();

                    tempObject.PutText ("group_id", "TWC_GRP" + groupButton.ConnectButtons.Length);
                    foreach (var seat in groupButton.ConnectButtons) {
                        ISFSObject seatObj = new SFSObject ();
                        seatObj.PutText ("seat", seat);
                        groupSeats.AddSFSObject (seatObj);
                    }
                    tempObject.PutSFSArray ("seats", groupSeats);
                    tempObject.PutInt ("bet", item.Value);

                    tempDataArray.AddSFSObject (tempObject);
                }
            }

            SFSObject dataObject = new SFSObject ();
            dataObject.PutSFSArray ("bets", tempDataArray);
            dataObject.PutUtfString ("cmd", "bet");

            // NORMAL sends "bet". PRINT first snapshots the board for Repeat and enables it, then
            // sends "PRINTER_BET". Other device types send nothing.
            switch (deviceType) {
                case GameUtil.GameDeviceType.NORMAL:
                    SFSConnect.Instance.SendExtensionRequest ("bet", dataObject);
                    break;
                case GameUtil.GameDeviceType.PRINT:
                    if (seatBetDict.Count > 0) {
                        this.EnableGameButtons (GameUtil.ButtonType.REPEAT, true);
                        previousBetDict.Clear ();
                        foreach (var item in seatBetDict) {
                            previousBetDict.Add (item.Key, item.Value);
                        }
                    }
                    SFSConnect.Instance.SendExtensionRequest ("PRINTER_BET", dataObject);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Hides the win texts, then sets the seat's displayed chips. Single-seat buttons are tried
        /// before group buttons. A seat name with no active object throws.
        /// </summary>
        private void UpdateChipsOnSeat (string seatNo, int chip) {
            EnableWinLabel (false);
            SwitchSpritePlayWin (false);
            if (GameObject.Find (seatNo).GetComponent<Button_20C> ()) {
                Button_20C groupButton = GameObject.Find (seatNo).GetComponent<Button_20C> ();
                groupButton.ValueUpdates (chip, false);
            } else if (GameObject.Find (seatNo).GetComponent<GroupBtn_20C> ()) {
                GroupBtn_20C groupButton = GameObject.Find (seatNo).GetComponent<GroupBtn_20C> ();
                groupButton.ValueUpdates (chip, false);
            }
        }

        /// <summary>
        /// Adds the selected chip to one seat locally; nothing is sent to the server here. Example:
        /// balance 100, chip 10 and seat holding 20 give balance 90, inPlay up 10 and seat 30.
        /// </summary>
        public void SendBetRequest (string seat, Action<Exception> onError) {
            if (gameState == GameUtil.GameState.COUNTDOWN) {
                try {
                    var chipsRequired = betChipsController.curSelectedChip;
                    ValidateSingleBet (chipsRequired, seat);
                    this.inPlay += chipsRequired;
                    this.balance -= chipsRequired;
                    this.UpdateBalance (this.balance);
                    this.UpdateInPlayChips (this.inPlay);
                    var currentSeatBet = 0;
                    if (seatBetDict.ContainsKey (seat)) {

                        currentSeatBet = seatBetDict[seat];
                    }
                    currentSeatBet = currentSeatBet + chipsRequired;
                    seatBetDict[seat] = currentSeatBet;
                    UpdateChipsOnSeat (seat, currentSeatBet);
                } catch (Exception e) {
                    Debug.Log (e.ToString ());
                    onError (e);
                }
            }
        }
        /// <summary>
        /// Sets the seat to an absolute amount. The old stake is refunded and the new one charged,
        /// so going from 20 to 50 costs a net 30. Validation runs before the refund.
        /// </summary>
        public void SendBetRequest (string seat, int currentBet, Action<Exception> onError) {
            if (gameState == GameUtil.GameState.COUNTDOWN) {
                try {
                    ValidateSingleBet (currentBet, seat);
                        
                    if (seatBetDict.ContainsKey (seat)) {
                        this.inPlay -= seatBetDict[seat];
                        this.balance += seatBetDict[seat];
                    }
                    this.inPlay += currentBet;
                    this.balance -= currentBet;
                    this.UpdateBalance (this.balance);
                    this.UpdateInPlayChips (this.inPlay);

                    seatBetDict[seat] = currentBet;
                    UpdateChipsOnSeat (seat, currentBet);
                } catch (Exception e) {
                    Debug.Log (e.ToString ());
                    onError (e);
                }
            }
        }
        /// <summary>
        /// Replaces the section's earlier random stake with betArray. The old seats are cleared
        /// from the board only when betArray has entries. prevRandBets is then refunded, each entry
        /// within its length-based cap is applied, and the accepted total is charged. Section seat
        /// codes have two characters, so doubleBetLimit applies to them.
        /// </summary>
        public void SendRandomBetRequest (int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList) {
            if (gameState == GameUtil.GameState.COUNTDOWN) {

                if (betArray.Count > 0) {
                    foreach (string item in prevBetSeatList) {
                        seatBetDict.Remove (item);
                        UpdateChipsOnSeat (item, 0);
                    }
                }
                SFSObject dataObject = new SFSObject ();
                dataObject.PutSFSArray ("bets", betArray);
                dataObject.PutInt ("section", section);
                dataObject.PutInt ("tab_index", tripleBetTabIndex);
                dataObject.PutUtfString ("cmd", "randomBet");

                balance += prevRandBets;
                inPlay -= prevRandBets;
                var netChips = 0;
                var maxLimitReached = false;
                if (betArray != null && betArray.Count > 0) {

                    foreach (SFSObject data in betArray) {
                        var limitReached = false;
                        int currentBet = data.GetInt ("bet");
                        string seat = data.GetText ("seat");

                        // Only codes of length 1, 2 or 3 are checked; a code of any other length
                        // is accepted without a cap.
                        switch (seat.Length) {
                            case 1:
                                if (currentBet > singleBetLimit) {
                                    limitReached = true;
                                }
                                break;
                            case 2:
                                if (currentBet > doubleBetLimit) {
                                    limitReached = true;
                                }
                                break;
                            case 3:
                                if (currentBet > tripleBetLimit) {
                                    limitReached = true;
                                }
                                break;
                        }
                        if (!limitReached) {
                            seatBetDict[seat] = currentBet;
                            this.UpdateChipsOnSeat (seat, currentBet);
                            netChips += currentBet;
                        } else {
                            maxLimitReached = limitReached;
                        }
                    }
                }
                balance -= netChips;
                inPlay += netChips;
                this.UpdateBalance (balance);
                this.UpdateInPlayChips (inPlay);
                if (maxLimitReached) {
                    this.UpdateStatusMsg (Constants_20C.MAX_LIMIT_REACHED);
                }
            }
        }
        //random
        public void SendRandomBetRequest (int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList, int reqChips, int prevBet) {
            // Same accounting as the five-argument overload; GenRandomBet calls this one.
            if (gameState == GameUtil.GameState.COUNTDOWN) {

                if (betArray.Count > 0) {
                    foreach (string item in prevBetSeatList) {
                        seatBetDict.Remove (item);
                        UpdateChipsOnSeat (item, 0);
                    }
                }
                SFSObject dataObject = new SFSObject ();
                dataObject.PutSFSArray ("bets", betArray);
                dataObject.PutInt ("section", section);
                dataObject.PutInt ("tab_index", tripleBetTabIndex);
                dataObject.PutUtfString ("cmd", "randomBet");

                balance += prevRandBets;
                inPlay -= prevRandBets;

                var netChips = 0;

                var maxLimitReached = false;
                if (betArray != null && betArray.Count > 0) {
                    foreach (SFSObject data in betArray) {
                        var limitReached = false;
                        int currentBet = data.GetInt ("bet");
                        string seat = data.GetText ("seat");

                        switch (seat.Length) {
                            case 1:
                                if (currentBet > singleBetLimit) {
                                    limitReached = true;
                                }
                                break;
                            case 2:
                                if (currentBet > doubleBetLimit) {
                                    limitReached = true;
                                }
                                break;
                            case 3:
                                if (currentBet > tripleBetLimit) {
                                    limitReached = true;
                                }
                                break;
                        }
                        if (!limitReached) {
                            seatBetDict[seat] = currentBet;
                            this.UpdateChipsOnSeat (seat, currentBet);
                            netChips += currentBet;
                        } else {
                            maxLimitReached = limitReached;
                        }
                    }
                }
                balance -= netChips;
                inPlay += netChips;
                this.UpdateBalance (balance);
                this.UpdateInPlayChips (inPlay);
                if (maxLimitReached) {
                    this.UpdateStatusMsg (Constants_20C.MAX_LIMIT_REACHED);
                }
            }
        }
        /// <summary>
        /// Walks seatBetDict keeping a running total and doubles seats only while that total stays
        /// within the balance. Balance 50 with seats of 20, 20 and 20 gives totals 20, 40, 60. The
        /// first two seats double, 40 is charged and not-enough-points is shown. Once the total
        /// passes the balance, every later seat is skipped.
        /// </summary>
        public void SendDoubleRequest (Action<Exception> onError) {
            if (gameState == GameUtil.GameState.COUNTDOWN) {
                try {
                    ValidateDoubleBet ();
                    var chipsRequired = 0;
                    var doubledSeatList = new List<string> ();
                    foreach (var item in seatBetDict) {
                       
                        chipsRequired += item.Value;

                        if (chipsRequired <= balance) {
                            doubledSeatList.Add (item.Key);
                            
                        }
                    }
                    Debug.Log ("chipsRequired after: " + chipsRequired);
                    var netChips = 0;
                    var maxLimitReached = false;
                    foreach (var seat in doubledSeatList) {
                        var limitReached = false;
                        int currentBet = 0;
                        if (seatBetDict.ContainsKey (seat)) {
                            currentBet = seatBetDict[seat];
                        }
                        // The extra cost of doubling equals the current bet, which is why netChips
                        // adds currentBet rather than doubleBetValue.
                        int doubleBetValue = currentBet * 2;
                        switch (seat.Length) {
                            case 1:
                                if (doubleBetValue > singleBetLimit) {
                                    limitReached = true;
                                }
                                break;
                            case 2:
                                if (doubleBetValue > doubleBetLimit) {
                                    limitReached = true;
                                }
                                break;
                            case 3:
                                if (doubleBetValue > tripleBetLimit) {
                                    limitReached = true;
                                }
                                break;
                        }
                        if (!limitReached) {
                            this.UpdateChipsOnSeat (seat, doubleBetValue);
                            seatBetDict[seat] = doubleBetValue;
                            netChips += currentBet;
                        } else {
                            maxLimitReached = limitReached;
                        }
                    }
                    Debug.Log ("chipsRequired: " + chipsRequired + ", balance: " + balance);
                    if (chipsRequired > balance) {
                        this.UpdateStatusMsg (Constants_20C.NOT_ENOUGH_POINTS);
                    }
                    if (maxLimitReached) {
                        this.UpdateStatusMsg (Constants_20C.MAX_LIMIT_REACHED);
                    }
                    this.balance -= netChips;
                    this.inPlay += netChips;
                    this.UpdateBalance (balance);
                    this.UpdateInPlayChips (inPlay);
                    this.UpdateTotalBalanceGroup ();
                } catch (Exception e) {
                    onError (e);
                }
            }
        }

        /// <summary>
        /// Refunds everything on the board, then places the previous round's bets and charges them.
        /// With balance 100, a current board of 30 and a previous board of 50, the balance goes 130
        /// and then 80. REPEAT is then disabled until the next snapshot.
        /// </summary>
        public void SendRebetRequest (Action<Exception> onError) {
            if (gameState == GameUtil.GameState.COUNTDOWN) {
                try {
                    ValidateRebet ();
                    var netChipsDeducted = 0;
                    var rebetChips = 0;
                    var oldSeatList = new List<string> ();
                    foreach (var item in seatBetDict) {
                        netChipsDeducted += item.Value;
                        oldSeatList.Add (item.Key);
                    }
                    foreach (var item in oldSeatList) {
                        seatBetDict[item] = 0;
                        UpdateChipsOnSeat (item, 0);
                    }
                    this.balance += netChipsDeducted;
                    this.inPlay -= netChipsDeducted;
                    seatBetDict.Clear ();
                    foreach (var item in previousBetDict) {
                        var chips = item.Value;
                        var seat = item.Key;
                        this.UpdateChipsOnSeat (seat, chips);
                        seatBetDict[seat] = chips;
                        rebetChips += chips;

                    }
                    this.balance -= rebetChips;
                    this.inPlay += rebetChips;
                    this.UpdateBalance (this.balance);
                    this.UpdateInPlayChips (this.inPlay);
                    this.EnableGameButtons (GameUtil.ButtonType.REPEAT, false);
                } catch (Exception e) {
                    onError (e);
                }
            }
        }
        /// <summary>
        /// Adds the selected chip to every seat connected to the group button and charges chip ×
        /// seat count, so chip 5 on 4 seats costs 20. It also increments the group's counters and
        /// records the group as each seat's latest parent.
        /// </summary>
        public void SendBetArrayRequest (int section, bool row, int tab, string name, Action<Exception> onError) {
          
            if (gameState == GameUtil.GameState.COUNTDOWN) {
                try {
                    var chipsRequired = 0;
                    var currentBet = betChipsController.curSelectedChip;
                    ValidateMultiBet (section, row, tab, name);

                    GroupBtn_20C groupButton = GameObject.Find (name).GetComponent<GroupBtn_20C> ();
                    ++groupButton.GroupbetCount;
                    groupButton.chipValueHistory.Add (betChipsController.curSelectedChip);

                    for (int i = 0; i < groupButton.ConnectButtons.Length; i++) {
                        var item = groupButton.ConnectButtons[i];
                        Button_20C TempController = GameObject.Find (item).GetComponent<Button_20C> ();
                        ++TempController.groupBetCount;
                        TempController.parentName.Add (name);
                        TempController.lastbetGroup = row;

                        // Row bets count under the first digit of the seat's name and column bets
                        // under the second. Seat "12" increments index 1 for a row bet and index 2
                        // for a column bet.
                        if (TempController.lastbetGroup == true) {
                            GameObject.Find (TempController.parentName[TempController.parentName.Count - 1]).GetComponent<GroupBtn_20C> ().childBetValue[System.Int32.Parse (TempController.name.Substring (0, 1))] += 1;
                        } else {
                            GameObject.Find (TempController.parentName[TempController.parentName.Count - 1]).GetComponent<GroupBtn_20C> ().childBetValue[System.Int32.Parse (TempController.name.Substring (1, 1))] += 1;
                        }

                        currentBet = betChipsController.curSelectedChip;
                        if (seatBetDict.ContainsKey (item)) {
                            currentBet += seatBetDict[item];
                        }
                            
                        UpdateChipsOnSeat (item, currentBet);
                        seatBetDict[item] = currentBet;
                        chipsRequired += betChipsController.curSelectedChip;
                    }
                    this.balance -= chipsRequired;
                    this.inPlay += chipsRequired;
                    this.UpdateBalance (this.balance);
                    this.UpdateInPlayChips (this.inPlay);
                    this.UpdateTotalBalanceGroup ();
                   
                } catch (Exception e) {
                    Debug.Log (e.ToString ());
                    onError (e);
                }
            }
        }

        #endregion
        #region VALIDATE BET
        /// <summary>
        /// Two checks: the chip alone must fit the balance, and the seat's total after adding it
        /// must not exceed 10000. Existing 9995 plus 10 gives 10005 and throws
        /// MaxLimitReachedException.
        /// </summary>
        private void ValidateSingleBet (int bet, string seat) {
            var chipsRequired = bet;
            if (chipsRequired > this.balance) {
                throw new GameUtil.NotEnoughCoinsException ();
            }
            
            if (seatBetDict.ContainsKey (seat)) {
                chipsRequired = chipsRequired + seatBetDict[seat];
            }
            if (chipsRequired > 10000) {
                throw new GameUtil.MaxLimitReachedException ();
            }
        }
        /// <summary>
        /// Every pick costs the same chip, so the count that fits depends only on how many picks
        /// are made, not which slots are drawn. It throws only when even the first chip exceeds
        /// balance plus the chips already on the section.
        /// </summary>
        public void ValidateRandBet (int section, int randBetChip) {
            List<string> section1BetSlots = null;
            List<string> randSlotCodes = new List<string> ();

            int maxSlotCount = 0;
            if (section == 1) {
                maxSlotCount = section1Slots.Count;
                section1BetSlots = new List<string> (section1Slots);
            }
            var totalReqChip = 0;
            foreach (var item in section1BetSlots) {
                if (seatBetDict.ContainsKey (item)) {
                    totalReqChip += seatBetDict[item];
                }
            }

            for (int i = 0; i < randBetChip; i++) {
                int rand = UnityEngine.Random.Range (0, section1BetSlots.Count);
                var item = section1BetSlots[rand];
                randSlotCodes.Add (item);
                section1BetSlots.Remove (item);
            }
            var chpsReqFinal = 0;
            var numberBet = 0;
            foreach (var item in randSlotCodes) {
                chpsReqFinal += betChipsController.curSelectedChip;
                if (chpsReqFinal <= (balance + totalReqChip)) {
                    numberBet++;
                }
            }

            if (numberBet <= 0) {
                throw new GameUtil.NotEnoughCoinsException ();
            }
        }
        /// <summary>
        /// Uses the same running total as SendDoubleRequest, so it throws only when the board is
        /// empty or the first seat's stake alone exceeds the balance.
        /// </summary>
        public void ValidateDoubleBet () {
            var chipsRequired = 0;
            var doubledSeatList = new List<string> ();
            foreach (var item in seatBetDict) {

                chipsRequired += item.Value;
                
                if (chipsRequired <= balance) {
                    doubledSeatList.Add (item.Key);
                }
            }
            if (doubledSeatList.Count <= 0) {
                throw new GameUtil.NotEnoughCoinsException ();
            }
        }
        /// <summary>
        /// The current board is refunded before the repeat, so the previous total only has to fit
        /// balance plus the current total. Balance 10, current 30 and previous 35 pass, since 35 ≤
        /// 40.
        /// </summary>
        public void ValidateRebet () {
            var currentChipsRequired = 0;
            foreach (var item in seatBetDict) {
                currentChipsRequired += item.Value;
            }

            var previousChipsRequired = 0;
            foreach (var item in previousBetDict) {
                previousChipsRequired += item.Value;
            }

            if (previousChipsRequired > balance + currentChipsRequired) {
                throw new GameUtil.NotEnoughCoinsException ();
            }
        }
        /// <summary>
        /// A row bet covers three codes, i followed by tab, and a column bet covers four, tab
        /// followed by i. With tab 2, a row checks "02", "12" and "22". The group's total cost is
        /// checked against the balance, then each code goes through the single-seat checks, and any
        /// failure is rethrown to the caller.
        /// </summary>
        public void ValidateMultiBet (int section, bool row, int tab, string seatName) {
            var previousChipsRequired = (betChipsController.curSelectedChip) * 10;
            string code = null;
            if (row) {//for row
                for (int i = 0; i < 3; i++) {
                    previousChipsRequired = (betChipsController.curSelectedChip) * 3;
                    if (previousChipsRequired > balance) {
                        throw new GameUtil.NotEnoughCoinsException ();
                    }
                    code = i + "" + tab;
                    try {
                        ValidateSingleBet (betChipsController.curSelectedChip, code);
                    } catch (Exception e) {
                        Debug.Log (e.ToString ());
                        throw e;
                    }
                }
            } else {
                for (int i = 0; i < 4; i++) {
                    previousChipsRequired = (betChipsController.curSelectedChip) * 4;
                    if (previousChipsRequired > balance) {
                        throw new GameUtil.NotEnoughCoinsException ();
                    }
                    code = tab + "" + i;
                    try {
                        ValidateSingleBet (betChipsController.curSelectedChip, code);
                    } catch (Exception e) {
                        Debug.Log (e.ToString ());
                        throw e;
                    }
                }
            }
        }
        #endregion
        #region CLEAR BET
        /// <summary>
        /// Acts only during COUNTDOWN. It returns inPlay to balance, except on PRINT with betClr,
        /// where inPlay is dropped because the chips were already sent. The board is then emptied.
        /// </summary>
        public void SendClearRequest (bool betClr = false) {
            if (gameState == GameUtil.GameState.COUNTDOWN) {
                switch (deviceType) {
                    case GameUtil.GameDeviceType.NORMAL:
                        this.balance += inPlay;
                        inPlay = 0;
                        this.UpdateInPlayChips (inPlay);
                        this.UpdateBalance (balance);
                        break;
                    case GameUtil.GameDeviceType.PRINT:
                        if (betClr == true) {
                            this.inPlay = 0;
                            this.UpdateInPlayChips (inPlay);
                            this.UpdateBalance (balance);
                        } else {
                            this.balance += inPlay;
                            inPlay = 0;

                            this.UpdateInPlayChips (inPlay);
                            this.UpdateBalance (balance);

                        }
                        break;
                    default:
                        break;
                }
                Clear ();
            }
        }

        /// <summary>
        /// Has no state check. lastBet is refunded at once, and the seat's total is reduced only
        /// when lastBet is positive; the seat must already be in seatBetDict, or the lookup throws.
        /// </summary>
        public void SendClearSingleBetRequest (int lastBet, string seat) {
            this.balance += lastBet;
            this.inPlay -= lastBet;
            this.UpdateBalance (balance);
            this.UpdateInPlayChips (inPlay);
            if (lastBet > 0) {
                int totalChips = seatBetDict[seat];
                totalChips -= lastBet;
                seatBetDict[seat] = totalChips;
                OnUndo (seat, totalChips);
            }

        }
        /// <summary>
        /// Only single-seat buttons redraw here; group buttons are left as they are.
        /// </summary>
        private void OnUndo (string seat, int netChips) {
            if (GameObject.Find (seat).GetComponent<Button_20C> ()) {
                Button_20C groupButton = GameObject.Find (seat).GetComponent<Button_20C> ();
                groupButton.OnUndo (netChips);
            }
        }

        /// <summary>
        /// Subtracts each seat's last group chip, refunds the sum and refreshes group totals. Every
        /// seat in betArray must already be in seatBetDict. Seats reduced to zero keep their key,
        /// so the button check below depends on the key count.
        /// </summary>
        public void SendUndoGroupBetRequest (Dictionary<string, int> betArray) {
            var totalChips = 0;
            int currentBet;
            if (betArray != null) {
                if (betArray.Count > 0) {
                    foreach (var item in betArray) {
                        int currLastBet = item.Value;
                        string seatNo = item.Key;
                        totalChips += currLastBet;
                        currentBet = seatBetDict[seatNo];
                        currentBet -= currLastBet;
                        seatBetDict[seatNo] = currentBet;
                        OnUndo (seatNo, currentBet);
                    }
                }
            }

            this.balance += totalChips;
            this.inPlay -= totalChips;
            this.UpdateBalance (balance);
            this.UpdateInPlayChips (inPlay);
            this.UpdateTotalBalanceGroup ();

            if (seatBetDict.Count <= 0) {
                this.EnableGameButtons (GameUtil.ButtonType.CLEAR, false);
                this.EnableGameButtons (GameUtil.ButtonType.DOUBLE, false);
            }
        }
        #endregion
        /// <summary>
        /// Passes the flag to every seat and group button in the shared static lists.
        /// </summary>
        public void DisablePlay (bool enable) {
            foreach (Button_20C item in betButtons) {
                item.ClearPlay (enable);
            }
            foreach (GroupBtn_20C item in grpBetButtons) {
                item.ClearPlay (enable);
            }
        }

        /// <summary>
        /// FindObjectsOfType returns only active group buttons, so inactive ones keep their values.
        /// </summary>
        public void ClearGroupButtonValue () {
            GroupBtn_20C[] result = FindObjectsOfType<GroupBtn_20C> ();
            foreach (GroupBtn_20C item in result) {
                item.ClearValue ();
            }
        }
        /// <summary>
        /// Rebuilds the position-keyed history. SHOWING_RESULT later displays it.
        /// </summary>
        private void UpdateSpinHistory (List<GameUtil.SpinHistory> dt) {
            this.spinHistoryDict.Clear ();
            int i = 0;
            foreach (var s in dt) {
                this.spinHistoryDict.Add (i, s);
                i++;
            }
        }
        /// <summary>
        /// Stops every coroutine, including the countdown, the pending spin wait and the message
        /// clear. It sets STOP_COUNTDOWN without going through ChangeState.
        /// </summary>
        public void StopGame () {
            this.wheelController.ResetWheelComponents ();
            this.wheelController.RemoveListeners ();
            StopAllCoroutines ();
            this.audioManager.StopWheelSpin ();
            this.gameState = GameUtil.GameState.STOP_COUNTDOWN;
        }
        public void ClearGame () {
            this.ClearSpinHistory ();
            this.Clear ();
            betChipsController.ResetChips ();
            betChipsController.SelectChip (0);
        }
        /// <summary>
        /// Clears only the board and the seat totals. Balance and inPlay are untouched, so callers
        /// settle chips first.
        /// </summary>
        private void Clear () {
            seatBetDict.Clear ();
            ClearGroupButtonValue ();
            this.ResetBetButtons ();
        }
        public void ClearSpinHistory () {
            this.scoreCard.Reset ();
            spinHistoryDict.Clear ();
        }

        /// <summary>
        /// The total is read after the seats are cleared. When reached through Clear the dictionary
        /// is already empty, so CLEAR and DOUBLE end up disabled while INFO is enabled.
        /// </summary>
        public void ResetBetButtons () {
            var totalBetPlayed = 0;
            foreach (var b in betButtons) {
                b.Clear ();
                if (seatBetDict.ContainsKey (b.seat)) {
                    totalBetPlayed += seatBetDict[b.seat];
                }
            }
            if (totalBetPlayed <= 0) {
                this.EnableGameButtons (GameUtil.ButtonType.CLEAR, false);
                this.EnableGameButtons (GameUtil.ButtonType.DOUBLE, false);
            }
            this.EnableGameButtons (GameUtil.ButtonType.INFO, true);
        }
    }
}
