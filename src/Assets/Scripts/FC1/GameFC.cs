/*
 * Runs one table of a chip-betting wheel game in Unity. It builds 52 seat buttons in four groups
 * of thirteen card values, keeps the player's bets per seat, counts down each round, and plays the
 * spin and its result. Server replies come in through the Update...Response methods, which seed
 * the timer and history, deliver the lucky number and sync balances. The Send... methods mostly
 * move chips locally between the shared balance and the in-play total; only SendAllBetRequest and
 * SendCurrentTimeRequest send SmartFoxServer extension requests. A round runs COUNTDOWN,
 * STOP_BETTING at five seconds, STOP_COUNTDOWN at zero, SPINNING once the lucky number has arrived
 * and the timer is out, SHOWING_RESULT when the wheel stops, then COUNTDOWN again, with betting
 * reopened one second later.
 */
using Aptitude;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities.Data;
using FC1;

namespace FC1
{
    /// <summary>
    /// MonoBehaviour implementing GameUtil.GameCentre. RequireComponent makes Unity add an
    /// AudioManager_FC alongside it, which the audioManager property fetches with GetComponent on
    /// every access.
    /// </summary>
    [RequireComponent(typeof(AudioManager_FC))]
    public class GameFC : MonoBehaviour, GameUtil.GameCentre
    {
        

        /// <summary>
        /// Card labels for indexes 0 to 12. cardName below produces the same labels from an index
        /// with its own switch and does not read this array.
        /// </summary>
        public string[] CardValueI = new string[] { "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" };
        /// <summary>
        /// Spin history keyed by position in the latest server list, 0 first. UpdateInitResponse
        /// and UpdateSpinHistory rebuild it whole, and it is handed to the score card for display.
        /// </summary>
        private Dictionary<int, GameUtil.SpinHistory> spinHistoryDict = new Dictionary<int, GameUtil.SpinHistory>();
        /// <summary>
        /// Starts UNINITIATED, which PlayMusic treats as silent; InitGame moves it to INITIATED.
        /// </summary>
        private GameUtil.GameState gameState = GameUtil.GameState.UNINITIATED;
        public GameUtil.GameDeviceType deviceType;
        private GameUtil.GameSpinState gameSpinState;
        internal AudioManager_FC audioManager { get { return GetComponent<AudioManager_FC>(); } }

        public GameUtil.InfoPanelType infoPanelType;
        /// <summary>
        /// Seat names that random bets can pick from. InitSec1BetSlots appends 52 names that match
        /// the names InitSingleButtons gives the seat objects, so a picked name can be found again
        /// with GameObject.Find.
        /// </summary>
        public List<string> section1Slots = new List<string>();

        [Header("Wheel Components")]
        public WheelController_FC wheelController;

        //All Button Panel datas
        #region Buttons

        [Header("Button Components")]
        public GameObject buttonPrefab;
        [Space]
        public Sprite normalButtonBg, betButtonBg;
        public Sprite[] betButtonSuites;
        [Space]

        public Transform betBtnContainer;
        

        [Space]
        [Header("Buttons")]
        public Button clearBtn;
        public Button repeatBtn;
        public Button doubleBtn;
        public Button infoBtn;
        public Button betBtn;

        [Space]
        [Header("Bet Chips")]
        public BetChipController_FC betChipsController;

        #endregion

        //Panel Components
        #region Panels

        [Space]
        [Header("Timer Components")]
        [Range(0, 180)]
        public float gameTime;
        /// <summary>
        /// Whole seconds left, truncated from the float timer, so 14.7 reads as 14.
        /// </summary>
        public int gameTimeR { get { return (int)gameTime; } }
        public int totalGameTime;
        /// <summary>
        /// Full round length, used as the denominator of the timer background fill in UpdateTimer.
        /// </summary>
        public int gameTimeLimit;
        public string gameName;
        public string gameNameR { get { return gameName; } }

        public string gameID;

        [Space]
        public Color normalTimeColor;
        public Color lastChanceTimeColor;
        public Color noBetTimeColor;

        [Space]
        public Text timerTxt;
        public Image timerBg;
        
        [Space] //gameValues
        public Text inplayTxt;

        /// <summary>
        /// Reads and writes the balance held on GameController.Instance, so every change here is
        /// seen by the rest of the game. UpdateBalance only refreshes the display and never sets
        /// this.
        /// </summary>
        public int balance {
            get { return GameController.Instance.playerBalance; }
            set { GameController.Instance.playerBalance = value; }
        }

        public Text winLabelTxt, winTxt;
        public Text balanceTxt;
        public Text roomIDTxt;
        public bool playerBonus { get { return GameController.Instance.playerBonus; } set { GameController.Instance.playerBonus = value; } }


        [Space]
        [Header("StatusMsg")]
        public InstructionPanel_FC instructionPanel;
        
        [Space]
        public Sprite[] CardSuiteI;
        [Space]
        public ScoreCard_FC scoreCard;
        
        [Space]
        public GameObject buttonBlocker;

        [Space]
        [Header("Info Components")]
        public Transform infoLayer;
        public Windialog_FC winDialog;
        public InfoPanel_FC infoPanel;
        #endregion

        //Printer Components
        #region Printer Components

        public string gameIDMark;

        [HideInInspector]
        public string nextSpin, nextSpinHis, ticketID;

        /// <summary>
        /// Bonus flag and value handed to the wheel with each spin. Set by the init, lucky and
        /// bonus responses.
        /// </summary>
        public bool bonusSpin;
        public int bonusValue;

        /// <summary>
        /// Chips placed this round and already taken off balance. The bet methods move amounts
        /// between this and balance in matching pairs, so their sum holds until the bets are sent,
        /// cleared or dropped when betting reopens.
        /// </summary>
        private int inPlay = 0;

        /// <summary>
        /// Win breakdown from the lucky response, passed to the win dialog in SHOWING_RESULT.
        /// </summary>
        private GameUtil.TotalWinAmount winTotal;

        internal int totalWinAmount;
        /// <summary>
        /// Name of the winning seat object. SHOWING_RESULT looks it up under betBtnContainer.
        /// </summary>
        internal string winNumer;

        /// <summary>
        /// Per-seat caps from the init response. The random and double bet paths choose among them
        /// by the length of the seat name.
        /// </summary>
        private int singleBetLimit, doubleBetLimit, tripleBetLimit;
        public Text currentTime, currentDate, gameVersion;
        public Button[] randButton;

        #endregion

        [Header("Printer Components")]
        public GameObject drawTimePanel;
        public Text drawTime;

        [Space]
        public Sprite rulesPage;

        public GameObject balanceAnim;

       

        /// <summary>
        /// The running WaitForGameOver routine, kept so that a newer lucky response can stop the
        /// older one first.
        /// </summary>
        private IEnumerator waitForGame;

        /// <summary>
        /// Pending reset data. WaitForGameOver applies it after starting the spin when hasData is
        /// set, and PopulateResetData clears that flag.
        /// </summary>
        private GameUtil.ResetData resetData;
        /// <summary>
        /// The current StartCountdown iterator, replaced and restarted whenever the round timer is
        /// reset.
        /// </summary>
        private IEnumerator countdownTimerCo = null;

        /// <summary>
        /// Number of random seats each random button fills, matched to randButton by index.
        /// </summary>
        private int[] randomBetValues = { 5, 10, 15, 20 };

        [Space]
        readonly object lock_ = new object();

        /// <summary>
        /// Static, so every GameFC instance shares it. Cleared at INITIATED and walked by
        /// DisableInputFields, DisablePlay and ResetBetButtons.
        /// </summary>
        internal static List<Button_FC> betButtons = new List<Button_FC>();
        /// <summary>
        /// This round's chips per seat name. The local bet methods write it, and SendAllBetRequest
        /// turns it into the bet request.
        /// </summary>
        public Dictionary<string, int> seatBetDict = new Dictionary<string, int>();
        /// <summary>
        /// Last round's bets, which the repeat button restores. Refreshed from seatBetDict when
        /// betting reopens, on a reset, and when a PRINT device sends its bets.
        /// </summary>
        public Dictionary<string, int> previousBetDict = new Dictionary<string, int>();
        public LinkedList<GameUtil.MultiBet> multiBetHistory = new LinkedList<GameUtil.MultiBet>();
        private void Update()
        {
            // Refreshes the clock text every frame; hh is the 12-hour hour and tt adds the AM/PM
            // designator.
            currentDate.text = DateTime.Now.ToString("dd-MM-yyyy");
            currentTime.text = DateTime.Now.ToString("hh:mm:ss tt");
        }

        /// <summary>
        /// Records the new state and runs its entry actions. STOP_COUNTDOWN and UNINITIATED have no
        /// case here, so entering them only records the state.
        /// </summary>
        private void ChangeState(GameUtil.GameState gameS)
        {
            gameState = gameS;

            switch (gameState)
            {
                case GameUtil.GameState.INITIATED:
                    gameSpinState = GameUtil.GameSpinState.SESSION;

                    gameVersion.text = "V " + Application.version;

                    // Only PRINT devices show the BET button. NORMAL devices submit their bets
                    // when the server reports that betting has stopped.
                    switch (deviceType)
                    {
                        case GameUtil.GameDeviceType.NORMAL:
                            {
                                betBtn.gameObject.SetActive(false);
                            }
                            break;
                        case GameUtil.GameDeviceType.PRINT:
                            {
                                betBtn.gameObject.SetActive(true);
                            }
                            break;
                    }

                    drawTimePanel.SetActive(false);

                    audioManager.StopWheelSpin();

                    infoPanel.EnablePanel(false);

                    // Empties the static seat list before the seats are built again below.
                    betButtons.Clear();

                    // Wires the footer buttons. Each click runs its action first and then plays
                    // its sound.
                    clearBtn.onClick.AddListener(() =>
                    {
                        OnClearBtnClick();
                        PlayMusic(GameUtil.Music.UNDO);
                    });
                    doubleBtn.onClick.AddListener(() =>
                    {
                        OnDoubleBtnClick();
                        PlayMusic(GameUtil.Music.CHIPS);
                    });
                    repeatBtn.onClick.AddListener(() =>
                    {
                        OnRepeatBtnClick();
                        PlayMusic(GameUtil.Music.CHIPS);
                    });
                    infoBtn.onClick.AddListener(() =>
                    {
                        OnInfoBtnClick();
                        PlayMusic(GameUtil.Music.CHIPS);
                    });
                    
                    betBtn.onClick.AddListener(() => {
                        OnBetBtnClick();
                        PlayMusic(GameUtil.Music.CHIPS);
                        });

                    // All action buttons start disabled. INFO comes back with COUNTDOWN or
                    // ResetBetButtons, and REPEAT comes back once a previous bet set exists.
                    EnableGameButtons(GameUtil.ButtonType.INFO, false);
                    EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                    EnableGameButtons(GameUtil.ButtonType.REPEAT, false);
                    EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
                    EnableGameButtons(GameUtil.ButtonType.BET, false);

                    wheelController.Reset();
                    InitButtonPanels();
                    // The blocker stays on until EnableBettingState removes it, so no chip can be
                    // placed before betting first opens.
                    EnableBlocker(true);

                    InitSec1BetSlots();
                    // Binds each random button to the slot count at the same index of
                    // randomBetValues, all for section 1.
                    InitRandomBetButton(randButton, randomBetValues, 1);
                    
                    

                    scoreCard.Reset();
                    betChipsController.ResetChips();
                    // Chip 0 becomes the selected chip whose value single, random and multi bets
                    // use.
                    betChipsController.SelectChip(0);

                    UpdateInPlayChips(0);
                    UpdateWinChips(0);
                    EnableWinLabel(false);

                    winDialog.DisablePanel();
                    balanceAnim.SetActive(false);

                    // Pushes the shared balance to the label and to UIManager.
                    UpdateBalance(balance);
                    UpdateStatusMsg(string.Empty);

                    break;
                // Hides the info panel and re-enables INFO. Opening the board for bets is left to
                // EnableBettingState.
                case GameUtil.GameState.COUNTDOWN:
                    infoPanel.EnablePanel(false);
                    EnableGameButtons(GameUtil.ButtonType.INFO, true);

                    break;
                case GameUtil.GameState.STOP_BETTING:
                    {
                        switch (deviceType)
                        {
                            case GameUtil.GameDeviceType.NORMAL:
                                break;
                            // On a PRINT device, chips still on the board go back to the balance
                            // and the board empties, because these devices submit bets only
                            // through the BET button.
                            case GameUtil.GameDeviceType.PRINT:
                                balance += inPlay;
                                seatBetDict.Clear();
                                inPlay = 0;
                                UpdateInPlayChips(inPlay);
                                UpdateBalance(balance);
                                Clear();
                                break;
                        }
                    }

                    PlayMusic(GameUtil.Music.NO_MORE_BET);

                    infoPanel.EnablePanel(false);

                    EnableBlocker(true);
                    DisablePlay(true);
                    // Stops input on every seat. The board stays locked until EnableBettingState
                    // unblocks it.
                    DisableInputFields();

                    SwitchSpritePlayWin(false);

                    EnableGameButtons(GameUtil.ButtonType.INFO, false);
                    EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                    EnableGameButtons(GameUtil.ButtonType.REPEAT, false);
                    EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
                   
                    break;
                case GameUtil.GameState.SPINNING:
                    
                    // Clears the previous result highlight before the wheel starts turning.
                    wheelController.highlight.ResetResult();
                    break;
                case GameUtil.GameState.SHOWING_RESULT:
                    EnableWinLabel(true);
                    scoreCard.ShowSpinHistory(spinHistoryDict);

                    // The lucky number must match the name of a seat object under betBtnContainer,
                    // or this lookup throws.
                    GameObject obj = betBtnContainer.transform.Find(winNumer).gameObject;


                    // A winning round animates the highlight, swaps the winning seat's background
                    // to betButtonBg and fills the win dialog. A losing round only shows the
                    // updated history.
                    if (totalWinAmount > 0)
                    {
                        wheelController.highlight.PlayHighlightAnim();

                        UpdateStatusMsg(Constants_FC.YOU_WIN);
                        SwitchSpritePlayWin(true);
                        PlayMusic(GameUtil.Music.WIN);
                        obj.GetComponent<Image>().sprite = betButtonBg;
                        wheelController.highlight.HighLightBG.SetActive(true);
                        winDialog.SetWinData(totalWinAmount, winTotal);
                    }

                    UpdateBalance(balance);
                    
                    UIManager.Instance.header.EnableCloseGameBtn(true);
                    EnableGameButtons(GameUtil.ButtonType.INFO, true);
                    // Re-enters ChangeState from inside this case, so the state is already
                    // COUNTDOWN when EnableBettingState runs one second later.
                    ChangeState(GameUtil.GameState.COUNTDOWN);

                    // Invoke finds EnableBettingState by its string name. Renaming that method
                    // would stop betting from reopening, with no compile error.
                    Invoke("EnableBettingState", 1f);
                    break;
            }
        }

        /// <summary>
        /// Each name is a group digit followed by a card index. Group 0 gives "00" to "012" and
        /// group 3 gives "30" to "312". Each call appends another 52 entries to the list.
        /// </summary>
        private void InitSec1BetSlots()
        {
            for (int i = 0; i < 13; i++)
            {
               section1Slots.Add("0" + i);
            }

            for (int i = 0; i < 13; i++)
            {
                section1Slots.Add("1"+i );
            }
            for (int i = 0; i < 13; i++)
            {
                section1Slots.Add("2" +i );
            }
            for (int i = 0; i < 13; i++)
            {
                section1Slots.Add("3"+i );
            }
            
          
        }

        internal void DisableInputFields()
        {
            foreach (var button in betButtons)
            {
                button.DisableInputField();
            }
        }

        private void EnableBlocker(bool v)
        {
            buttonBlocker.SetActive(v);
        }

        /// <summary>
        /// Reopens betting for a new round. It runs one second after a result, after an init
        /// response with more than five seconds left, and after a reset response.
        /// </summary>
        private void EnableBettingState()
        {
            UpdateBalance(balance);

            UpdateStatusMsg(Constants_FC.PLACE_YOUR_CHIPS);
            audioManager.PlayMusic(GameUtil.Music.PLACE_BETS);
            // Saves this round's bets as the repeat set before seatBetDict is cleared below. A
            // round with no bets keeps the older set.
            if (seatBetDict.Count > 0)
            {
                previousBetDict = new Dictionary<string, int>(seatBetDict);
            }

            if (previousBetDict.Count > 0)
            {
                EnableGameButtons(GameUtil.ButtonType.REPEAT, true);

            }
           

            // inPlay is zeroed before SendClearRequest is called below, so that call adds nothing
            // to balance and only clears the board again.
            inPlay = 0;
            

            // Runs while seatBetDict still holds the finished round, so CLEAR and DOUBLE are
            // disabled only when that round had no chips.
            ResetBetButtons();

            seatBetDict.Clear();
            EnableBlocker(false);
            UpdateInPlayChips(inPlay);

            SendClearRequest();
            wheelController.ShowBonusOnReset();

            gameSpinState = GameUtil.GameSpinState.SESSION;
        }

        /// <summary>
        /// Entry point. Audio is unmuted while INITIATED runs and muted again afterwards. The
        /// device type is forced to NORMAL first, so the BET button ends up hidden.
        /// </summary>
        public void InitGame(string gID)
        {
            audioManager.Mute(false);

            deviceType = GameUtil.GameDeviceType.NORMAL;
            gameID = gID;

            ChangeState(GameUtil.GameState.INITIATED);
            audioManager.Mute(true);
        }

        private void InitButtonPanels()
        {
            InitSingleButtons();
        }

        /// <summary>
        /// Creates the 52 seat buttons in four groups of thirteen. The object name, the seat field
        /// and every later GameObject.Find lookup use the same group-digit-plus-index string.
        /// betButtonSuites needs at least four sprites, one per group.
        /// </summary>
        private void InitSingleButtons()
        {
            for (int i = 0; i < 13; i++)
            {
                string seatNo = "0" + i;

                GameObject seat = Instantiate(buttonPrefab, betBtnContainer);
                seat.name = seatNo;
                seat.GetComponent<Button_FC>().seat = seatNo;
                seat.GetComponent<Button_FC>().DisableInputField();
                seat.GetComponent<Image>().sprite = normalButtonBg;
                seat.GetComponent<Button_FC>().suiteImg.sprite = betButtonSuites[0];
                // cardName turns index 0 to 12 into A, 2 to 10, J, Q and K.
                seat.GetComponent<Button_FC>().valueTxt.text = cardName(i);
                seat.GetComponent<Button_FC>().valueChipG.SetActive(false);
                seat.GetComponent<Button_FC>().InitButton();      
            }
            for (int i = 0; i < 13; i++)
            {
                string seatNo = "1" + i;

                GameObject seat = Instantiate(buttonPrefab, betBtnContainer);
                seat.name = seatNo;
                seat.GetComponent<Button_FC>().seat = seatNo;
                seat.GetComponent<Button_FC>().DisableInputField();
                seat.GetComponent<Image>().sprite = normalButtonBg;
                seat.GetComponent<Button_FC>().suiteImg.sprite = betButtonSuites[1];
                seat.GetComponent<Button_FC>().valueTxt.text = cardName(i);
                seat.GetComponent<Button_FC>().valueChipG.SetActive(false);
                seat.GetComponent<Button_FC>().InitButton();            
            }
            for (int i = 0; i < 13; i++)
            {
                string seatNo = "2" + i;

                GameObject seat = Instantiate(buttonPrefab, betBtnContainer);
                seat.name = seatNo;
                seat.GetComponent<Button_FC>().seat = seatNo;
                seat.GetComponent<Button_FC>().DisableInputField();
                seat.GetComponent<Image>().sprite = normalButtonBg;
                seat.GetComponent<Button_FC>().suiteImg.sprite = betButtonSuites[2];
                seat.GetComponent<Button_FC>().valueTxt.text = cardName(i);
                seat.GetComponent<Button_FC>().valueChipG.SetActive(false);
                seat.GetComponent<Button_FC>().InitButton();               
            }
            for (int i = 0; i < 13; i++)
            {
                string seatNo = "3" + i;

                GameObject seat = Instantiate(buttonPrefab, betBtnContainer);
                seat.name = seatNo;
                seat.GetComponent<Button_FC>().seat = seatNo;
                seat.GetComponent<Button_FC>().DisableInputField();
                seat.GetComponent<Image>().sprite = normalButtonBg;
                seat.GetComponent<Button_FC>().suiteImg.sprite = betButtonSuites[3];
                seat.GetComponent<Button_FC>().valueTxt.text = cardName(i);
                seat.GetComponent<Button_FC>().valueChipG.SetActive(false);
                seat.GetComponent<Button_FC>().InitButton();
               
                
            }
          
        }

        /// <summary>
        /// randButtons must not have more entries than secRandBetChips. randomChip and randButton
        /// are declared inside the loop, so each listener captures its own values instead of those
        /// from the last pass.
        /// </summary>
        private void InitRandomBetButton(Button[] randButtons, int[] secRandBetChips, int section)
        {
            for (int i = 0; i < randButtons.Length; i++)
            {
                int randomChip = secRandBetChips[i];
                Button randButton = randButtons[i];
                randButtons[i].onClick.AddListener(() =>
                {
                   
                        RandBet(section, randomChip, randButton);
                    
                });
            }
        }

        /// <summary>
        /// Handles a random-button click. FULL shows nothing. PARTIAL and NONE both show the
        /// not-enough-points message and popup, even though PARTIAL placed some bets.
        /// </summary>
        public void RandBet(int section, int randomChip, Button button)
        {
            Debug.Log("section: " + section + ", chip: " + randomChip);
            PlayMusic(GameUtil.Music.BUTTON);
            GameUtil.RandomBet canBetAll = GenRandomBet(section, randomChip, OnError);
            bool betSuccessfull = false;
            bool partialBetSuccess = false;

            switch (canBetAll)
            {
                case GameUtil.RandomBet.FULL:
                    betSuccessfull = true;

                  
                    break;
                case GameUtil.RandomBet.PARTIAL:
                    betSuccessfull = true;
                    partialBetSuccess = true;
                    break;
                case GameUtil.RandomBet.NONE:
                    betSuccessfull = false;
                    break;
            }

            if (!betSuccessfull || partialBetSuccess)
            {
                UpdateStatusMsg(Constants_FC.NOT_ENOUGH_POINTS);

                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, "NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT OR CONTACT ADMINISTATOR");
            }
        }

        /// <summary>
        /// Picks chip distinct random seats from the section and prices each at the selected chip
        /// value. It keeps the seats that fit within balance plus the chips already on the section,
        /// which SendRandomBetRequest refunds first. Example: 5 seats at chip 10, balance 30 and
        /// nothing on the table give running totals 10, 20, 30, 40 and 50, so three bets go out and
        /// the result is PARTIAL.
        /// </summary>
        public GameUtil.RandomBet GenRandomBet(int section, int chip, Action<Exception> onError)
        {

            int chipsRequired = 0;

            ISFSArray betArray = new SFSArray();
            int takenSlotChips = 0;

            

            try
            {
                // Throws NotEnoughCoinsException when not even one seat fits; the catch below
                // hands it to onError.
                ValidateRandBet(section, chip);

                List<string> totalSlots = null;
                List<string> takenSlots = new List<string>();
                int slots = 0;


                // Only section 1 has a slot list. The copy lets picked names be removed without
                // touching section1Slots.
                if (section == 1)
                {
                    slots = section1Slots.Count;
                    totalSlots = new List<string>(section1Slots);
                }

                List<string> s = new List<string>();

                // Sums the chips already on this section's seats and records those seats, so that
                // they can be cleared and refunded before the new bets land.
                foreach (string d in totalSlots)
                {
                    if (seatBetDict.ContainsKey(d))
                    {
                        takenSlotChips += seatBetDict[d];
                        s.Add(d);
                    }
                }
              
               
               
                // Draws without replacement: each pick is removed from the copy, so chip must not
                // exceed the 52 available slots.
                for (int i = 0; i < chip; i++)
                {
                    int v = UnityEngine.Random.Range(0, totalSlots.Count);

                    string ab = totalSlots[v];
                    takenSlots.Add(ab);
                    totalSlots.Remove(ab);
                }
                // chipsRequired keeps growing past the budget. Later seats are left out of
                // betArray but still counted, and that full total decides between FULL and PARTIAL
                // below.
                foreach (string curN in takenSlots)
                {
                    chipsRequired += betChipsController.curSelectedChip;
                    if (chipsRequired <= balance + takenSlotChips)
                    {
                        ISFSObject x = new SFSObject();
                        x.PutText("seat", curN);
                        x.PutInt("bet", betChipsController.curSelectedChip);
                      
                        betArray.AddSFSObject(x);
                        
                    }

                       
                }
                SendRandomBetRequest(section, betArray, 1, takenSlotChips, s, chipsRequired, takenSlotChips);
            }
            catch (Exception e)
            {
                onError(e);
            }
            // Evaluated after the call above has already passed the refund and the new bets
            // through balance.
            if (chipsRequired <= (balance + takenSlotChips))
                return GameUtil.RandomBet.FULL;
            else if (betArray.Count > 0)
                return GameUtil.RandomBet.PARTIAL;
            else
                return GameUtil.RandomBet.NONE;
           
        }
        /// <summary>
        /// Maps 0 to A, 1 to 9 onto the numbers 2 to 10 (so 9 gives "10"), 10 to J, 11 to Q and 12
        /// to K. Any other value takes the default branch, so 13 gives "14".
        /// </summary>
        private string cardName(int i)
        {
            string cardN = string.Empty;
            switch (i)
            {
                case 0:
                    cardN = "A";
                    break;
                case 10:
                    cardN = "J";
                    break;
                case 11:
                    cardN = "Q";
                    break;
                case 12:
                    cardN = "K";
                    break;
                default:
                    cardN = (i + 1).ToString();
                    break;
            }
            return cardN;
        }

        /// <summary>
        /// GameObject.Find searches active objects by name, so this depends on seats keeping their
        /// seat-number names.
        /// </summary>
        public GameObject GetSeatBySeatNo(string seatNo)
        {
           

            return GameObject.Find(seatNo);
        }

        /// <summary>
        /// MaxLimitReachedException gets the limit message. Every other exception type is reported
        /// as not enough points, both in the status line and in a popup.
        /// </summary>
        public void OnError(Exception e)
        {
            if (e is GameUtil.MaxLimitReachedException)
            {
                UpdateStatusMsg(Constants_FC.MAX_LIMIT_REACHED);

                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants_FC.MAX_LIMIT_REACHED);
            }
            else
            {
                UpdateStatusMsg(Constants_FC.NOT_ENOUGH_POINTS);

                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants_FC.NOT_ENOUGH_POINTS);
            }
        }

        public void EnableGameButtons(GameUtil.ButtonType buttonType, bool enable)
        {
            switch (buttonType)
            {
                case GameUtil.ButtonType.CLEAR:
                    clearBtn.interactable = enable;
                    break;
                case GameUtil.ButtonType.REPEAT:
                    repeatBtn.interactable = enable;
                    break;
                case GameUtil.ButtonType.DOUBLE:
                    doubleBtn.interactable = enable;
                    break;
                case GameUtil.ButtonType.INFO:
                    infoBtn.interactable = enable;
                    break;
                case GameUtil.ButtonType.BET:
                    betBtn.interactable = enable;
                    break;
            }
        }

        /// <summary>
        /// Sends every bet on the board, then clears it with betClr set, so a PRINT device drops
        /// the in-play chips without refunding them. Outside COUNTDOWN, only the send takes place.
        /// </summary>
        public void OnBetBtnClick() {
            SendAllBetRequest();
            SendClearRequest(true);
        }

        private void OnClearBtnClick()
        {
            SendClearRequest();
        }

        private void OnDoubleBtnClick()
        {
            SendDoubleRequest(OnError);
        }

        private void OnRepeatBtnClick()
        {
            SendRebetRequest(OnError);
        }

        private void OnInfoBtnClick()
        {
            infoPanel.EnablePanel(true);
        }
        private void UpdateInPlayChips(int data)
        {
            inplayTxt.text = data.ToString();
        }

        private void UpdateWinChips(int data)
        {
            winTxt.text = data.ToString();
        }

        private void EnableWinLabel(bool enable)
        {
            winTxt.enabled = enable;
        }

        /// <summary>
        /// Only ever shows the win text; passing false leaves it as it is.
        /// </summary>
        public void SwitchSpritePlayWin(bool b)
        {
            if (b)
            {

                winTxt.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Display only. Shows the value on the local label when one is assigned and forwards it to
        /// UIManager; the balance property is not changed.
        /// </summary>
        private void UpdateBalance(int data)
        {
            if (balanceTxt)
            {
                balanceTxt.text = data.ToString();
            }

            UIManager.Instance.UpdateBalance(data);
        }

        /// <summary>
        /// Inserts gameIDMark in the middle of the room ID. "12345" has mid 2 and becomes "12" +
        /// mark + "345". An ID shorter than two characters gets the mark appended.
        /// </summary>
        public void UpdateRoomID(string roomid)
        {
            if (roomid.Length >= 2)
            {
                int mid = roomid.Length / 2;
                string left = roomid.Substring(0, mid);
                string right = roomid.Substring(mid, (roomid.Length - mid));
                roomid = left + gameIDMark + right;
            }
            else
            {
                roomid += gameIDMark;
            }
            if (roomIDTxt)
            {
                roomIDTxt.text = roomid;
            }
        }

        private void UpdateNextSpinTxt(string data)
        {
            drawTime.text = data;
        }

        public void UpdateStatusMsg(string msg)
        {
            instructionPanel.msgTxt.text =  msg;
        }

        /// <summary>
        /// Polls once per frame until the countdown reaches zero, so the spin never starts while
        /// betting time remains. It then shows or blanks the win amount, stores the winning seat,
        /// starts the spin, and applies any pending reset data.
        /// </summary>
        IEnumerator WaitForGameOver(string lucky, int winAmount, GameUtil.TotalWinAmount totalWin, bool hasWin, int balance)
        {
            while (gameTime > 0)
            {
                yield return null;
            }

            if (hasWin)
            {
                UpdateWinChips(winAmount);
            }
            else
            {
                winTxt.text = string.Empty;
            }
            winNumer = lucky;
            StartLuckyDraw(lucky, winAmount, totalWin);


            if (resetData != null && resetData.hasData)
            {
                PopulateResetData();
            }
        }

        /// <summary>
        /// Stores the result that SHOWING_RESULT reads, enters SPINNING to clear old highlights,
        /// and then spins the wheel to the winning seat with the bonus settings from the lucky
        /// response.
        /// </summary>
        private void StartLuckyDraw(string winNum, int winAmount, GameUtil.TotalWinAmount totalW)
        {
            winTotal = totalW;
            totalWinAmount = winAmount;

            ChangeState(GameUtil.GameState.SPINNING);
            
            wheelController.StartSpin(winNum, bonusSpin, bonusValue);
        }

        /// <summary>
        /// Moves to SHOWING_RESULT once the spin has finished. It is internal so that other classes
        /// in the assembly can call it.
        /// </summary>
        internal void SpinComplete()
        {
            ChangeState(GameUtil.GameState.SHOWING_RESULT);
        }


        /// <summary>
        /// Sound is suppressed only while the state is UNINITIATED; every other state plays it.
        /// </summary>
        public void PlayMusic(GameUtil.Music music)
        {
            switch (gameState)
            {
                case GameUtil.GameState.UNINITIATED:
                    return;
            }
            audioManager.PlayMusic(music);
        }

        #region Update Methods 

        /// <summary>
        /// Restarts the round timer from resetData. It stops the old countdown, keeps this round's
        /// bets as the repeat set, sets the room ID and time, and marks the data as used. gameState
        /// is assigned directly, which skips ChangeState's entry actions. It must be COUNTDOWN
        /// before StartCoroutine, because the iterator checks the state on its first step.
        /// </summary>
        public void PopulateResetData()
        {
            UpdateNextSpinTxt(resetData.nextSpin);

            if (countdownTimerCo != null)
            {
                StopCoroutine(countdownTimerCo);
            }

            countdownTimerCo = StartCountdown();

            if (seatBetDict.Count > 0)
            {
                previousBetDict.Clear();

                foreach (KeyValuePair<string, int> betData in seatBetDict)
                {
                    previousBetDict.Add(betData.Key, betData.Value);
                }
            }

            UpdateRoomID(resetData.spinNo);
            gameTime = resetData.gameTime;

            UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);

            GameController.Instance.lagProcessed = false;

            gameState = GameUtil.GameState.COUNTDOWN;

            StopCoroutine(countdownTimerCo);
            // StartCoroutine runs the new iterator at once up to its first one-second wait.
            StartCoroutine(countdownTimerCo);

            SendCurrentTimeRequest();

            if (null != resetData)
            {
                resetData.hasData = false;
            }
        }

        /// <summary>
        /// Deducts data when balance covers it. When only balance plus in-play chips cover it, the
        /// board is cleared first so that the in-play chips return to balance, and then the amount
        /// is taken. Example: balance 40, inPlay 30 and data 60 during COUNTDOWN give 70 after the
        /// clear and 10 after the deduction. When neither covers it, nothing is deducted, but the
        /// message still shows.
        /// </summary>
        public void UpdateAdjustPointResponse(int data)
        {
            if (balance >= data)
            {
                balance -= data;
            }
            else if (balance < data && (balance + inPlay) >= data)
            {
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, "Insufficient Balance..\nContact admin.");
                SendClearRequest();
                balance -= data;
            }
            UpdateBalance(balance);
            Debug.Log(data);
            UpdateStatusMsg("Rs." + data + " has been deducted from your balance.");
        }
        /// <summary>
        /// Adds the transferred amount to the shared balance and reports it.
        /// </summary>
        public void UpdateTransferPointResponse(int data)
        {

            balance += data;
            UpdateBalance(balance);
            Debug.Log(data);
            UpdateStatusMsg("Rs." + data + " has been added to your balance.");
        }
        /// <summary>
        /// Applies the server's opening state: bet limits, round time, history and bonus settings.
        /// The first history entry sets the wheel's resting position. With five seconds or less
        /// left, the round starts in STOP_BETTING; otherwise it starts in COUNTDOWN with betting
        /// reopened.
        /// </summary>
        public void UpdateInitResponse(int bal, int inplay, string roomID, int gTime, string rules, int singleBetL, int doubleBetL, int tripleBetL, bool powerSpinM, int powerSpinV, List<GameUtil.SpinHistory> spinHistory, bool gameStarted)
        {
            UpdateNextSpinTxt(nextSpin);

            singleBetLimit = singleBetL;
            doubleBetLimit = doubleBetL;
            tripleBetLimit = tripleBetL;

            gameTime = gTime;


            int i = 0;
            
            // Cleared first because Dictionary.Add throws on a key that already exists.
            spinHistoryDict.Clear();

            foreach (GameUtil.SpinHistory data in spinHistory)
            {
                string luckyNo = data.luckyNo;

                spinHistoryDict.Add(i, data);

                if (i==0)
                {
                    wheelController.SetWinPos(luckyNo);
                }
                
                i += 1;
            }

            scoreCard.ShowSpinHistory(spinHistoryDict);

            if (gameTime <= 5)
            {
                ChangeState(GameUtil.GameState.STOP_BETTING);
            }
            else
            {
                ChangeState(GameUtil.GameState.COUNTDOWN);
                EnableBettingState();
            }

            UpdateBalance(balance);
            UpdateRoomID(roomID);
            UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);
            UpdateInPlayChips(inplay);

            bonusSpin = powerSpinM;
            // The bonus value falls back to 1 when bonus mode is off.
            bonusValue = bonusSpin == true ? powerSpinV : 1;

            UpdateBalance(balance);
            // Started only after the state has been set, because StartCountdown stops at once in
            // any state other than COUNTDOWN or STOP_BETTING.
            countdownTimerCo = StartCountdown();
            StartCoroutine(countdownTimerCo);

            gameSpinState = GameUtil.GameSpinState.SESSION;
        }

        /// <summary>
        /// Brings the local timer into line with the server's seconds.
        /// </summary>
        public void UpdateCurrentTimeResponse(int sec)
        {
           

            gameTime = sec;
            UpdateTimer(sec, GameUtil.TimeFormat.SEC);
        }

        public void UpdateRoundTwoResponse(int sec)
        {
           
        }

        /// <summary>
        /// Stores the bonus data and history, then replaces any waiting WaitForGameOver, so only
        /// the latest lucky number gets spun.
        /// </summary>
        public void UpdateLuckyResponse(string luckyNumber, bool hasWin, int winAmount, GameUtil.TotalWinAmount totalWinValue, List<GameUtil.SpinHistory> spinHistory, int bal, string gID, bool powerSpinM, int powerSpinV)
        {
            bonusSpin = powerSpinM;
            bonusValue = powerSpinV;
            UpdateSpinHistory(spinHistory);

            if (waitForGame != null)
            {
                StopCoroutine(waitForGame);
            }

            waitForGame = WaitForGameOver(luckyNumber, winAmount, totalWinValue, hasWin, bal);
            StartCoroutine(waitForGame);

            gameSpinState = GameUtil.GameSpinState.SPINNING;
        }

        public void UpdateCheckNetworkResponse(string cmd, SFSObject obj)
        {
           
        }

        public void UpdateBettingResponse(ISFSObject dt, int bal, int betInplay)
        {
          
        }

        public void UpdateDoubleResponse(int bal, int betInplay, ISFSArray seatsChipsDoubeArr)
        {
            
        }

        /// <summary>
        /// Puts the server's balance and in-play figures on screen, and clears the board and
        /// seatBetDict. The local inPlay field and the balance property are left unchanged.
        /// </summary>
        public void UpdateClearResponse(int bal, int betInplay)
        {
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
            Clear();
        }

        public void UpdateStopResponse(string cmd, SFSObject obj)
        {
            
        }

        public void UpdateBonusResponse(bool powerMode, int powerValue)
        {
            this.bonusSpin = powerMode;
            this.bonusValue = powerValue;
        }

        /// <summary>
        /// The same timer restart as PopulateResetData, using the values passed in, followed by
        /// EnableBettingState to reopen the board.
        /// </summary>
        public void UpdateResetResponse(string roomID, int gTime)
        {
            if (countdownTimerCo != null)
            {
                StopCoroutine(countdownTimerCo);
            }

            countdownTimerCo = StartCountdown();

            if (seatBetDict.Count > 0)
            {
                previousBetDict.Clear();

                foreach (KeyValuePair<string, int> betData in seatBetDict)
                {
                    previousBetDict.Add(betData.Key, betData.Value);
                }
            }

            UpdateRoomID(roomID);
            gameTime = gTime;

            UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);

            GameController.Instance.lagProcessed = false;

            gameState = GameUtil.GameState.COUNTDOWN;

            StopCoroutine(countdownTimerCo);

            StartCoroutine(countdownTimerCo);

            SendCurrentTimeRequest();

            EnableBettingState();

            if (null != resetData)
            {
                resetData.hasData = false;
            }
        }

        public void UpdateHistoryResponse(string cmd, SFSObject obj)
        {
           
        }

        public void UpdateBetSavedResponse(GameUtil.GameHistory ticketData, int balance, string ticketID, string nextSpinHis)
        {
          
        }

        public void UpdateClaimTicketResponse(string ticketID, int bal)
        {
           
        }
        public void UpdateAutoClaimResponse(bool autoC)
        {

            if (autoC == true)
            {
                UpdateStatusMsg("AUTO CLAIM ENABLED");
              
            }
            else
            {
                UpdateStatusMsg("AUTO CLAIM DISABLED");
            }
        }

        public void UpdateClaimTodayTicketResponse(int bal)
        {
            
        }

        public void UpdateNotClaimedResponse(string cmd, SFSObject obj)
        {
            
        }

        public void UpdateDeleteResponse(string tid, int balance)
        {
            
        }

        /// <summary>
        /// Shows the server's amount on each seat and records it. Remove followed by Add replaces
        /// an existing key, where Add alone would throw. Balance and in-play change only on screen.
        /// </summary>
        public void UpdateRebetResponse(ISFSArray seatsChipsArr, int bal, int betInplay)
        {
            if (seatsChipsArr != null && seatsChipsArr.Count > 0)
            {
                foreach (SFSObject data in seatsChipsArr)
                {
                    string seat = data.GetText("seat");
                    int chips = data.GetInt("bet");

                    UpdateChipsOnSeat(seat, chips);

                    seatBetDict.Remove(seat);
                    seatBetDict.Add(seat, chips);
                }
            }

            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        public void UpdateClrSbResponse(int bal, string seatNo, int lastBet, int betInplay)
        {
            
        }

        /// <summary>
        /// Handles bets placed as an array the same way UpdateRebetResponse handles a rebet.
        /// </summary>
        public void UpdateBetArrResponse(ISFSArray bets, int betInplay, int bal)
        {

            if (bets != null && bets.Count > 0)
            {
                foreach (SFSObject dt in bets)
                {
                    int chips = dt.GetInt("bet");
                    string seatNo = dt.GetText("seat");
                    UpdateChipsOnSeat(seatNo, chips);

                    seatBetDict.Remove(seatNo);
                    seatBetDict.Add(seatNo, chips);
                }
            }

            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        /// <summary>
        /// Applies undo results. Each seat shows the chips it has left, and a seat with none left
        /// is dropped from seatBetDict. CLEAR and DOUBLE are disabled once the dictionary is empty.
        /// </summary>
        public void UpdateClrMbResponse(ISFSArray undobets, int bal, int betInplay)
        {

            if (undobets != null && undobets.Count > 0)
            {
                foreach (SFSObject dt in undobets)
                {
                    int chips = dt.GetInt("bet");
                    string seatNo = dt.GetText("seat");

                    UpdateChipsOnSeat(seatNo, chips);

                    seatBetDict.Remove(seatNo);

                    if (chips > 0)
                    {
                        seatBetDict.Add(seatNo, chips);
                    }
                }
            }

            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);


            if (seatBetDict.Count <= 0)
            {
                EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
            }

            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        /// <summary>
        /// Handles the server's random bets the same way UpdateRebetResponse handles a rebet.
        /// </summary>
        public void UpdateRandomBetResponse(ISFSArray randomBets, int bal, int betInplay)
        {
            if (randomBets != null && randomBets.Count > 0)
            {
                foreach (SFSObject dt in randomBets)
                {
                    int chips = dt.GetInt("bet");
                    string seatNo = dt.GetText("seat");

                    UpdateChipsOnSeat(seatNo, chips);

                    seatBetDict.Remove(seatNo);
                    seatBetDict.Add(seatNo, chips);
                }
            }

            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        public void UpdatePaySlipResponse(string cmd, SFSObject obj)
        {

        }

        public void UpdateBetResponse(int bal, int betInplay)
        {
            // A non-zero in-play total from the server means the bet stood. A zero total clears
            // the local board.
            if (betInplay > 0)
            {
               
                UpdateStatusMsg(Constants_FC.BET_ACCEPTED);
            }
            else
            {
                UpdateStatusMsg(Constants_FC.BET_NOT_ACCEPTED);
                SendClearRequest();
            }
        }

        public void UpdateBetErrorResponse()
        {
           
            UpdateStatusMsg(Constants_FC.BET_NOT_ACCEPTED);
        }

        /// <summary>
        /// Reports the rejection, clears the board and shows the balance the server sent.
        /// </summary>
        public void UpdateBetNotSavedResponse(int bal)
        {
            
            UpdateStatusMsg(Constants_FC.BET_NOT_ACCEPTED);
            SendClearRequest();
            UpdateBalance(bal);
        }

        /// <summary>
        /// Locks the board. NORMAL devices submit their bets now; PRINT devices send theirs through
        /// the BET button.
        /// </summary>
        public void UpdateStopBettingResponse()
        {
            EnableBlocker(true);
            switch (deviceType)
            {
                case GameUtil.GameDeviceType.NORMAL:
                    SendAllBetRequest();
                    break;
            }
        }
        #endregion

        #region Game Methods

        /// <summary>
        /// Ticks once per second while time remains and the state is COUNTDOWN or STOP_BETTING.
        /// Starting from 20, the time is 15 after five ticks and the last-chance cue plays. At 5
        /// betting stops, at 4 the no-more-play message shows, and at 0 the state becomes
        /// STOP_COUNTDOWN and the loop ends. The exact comparisons hold because the responses set
        /// whole-number times and each tick subtracts exactly one second.
        /// </summary>
        public IEnumerator StartCountdown()
        {

            while (gameTime > 0 && (gameState == GameUtil.GameState.COUNTDOWN || gameState == GameUtil.GameState.STOP_BETTING))
            {
                yield return new WaitForSeconds(1);

                UpdateGameTimer(1, false);

                if (gameTime <= 15)
                {
                    if (gameTime == 15)
                    {
                        PlayMusic(GameUtil.Music.FINAL_CHANCE);
                        UpdateStatusMsg(Constants_FC.LAST_CHANCE);
                    }
                }

                if (gameTime <= 5)
                {
                    if (gameTime == 5)
                    {
                        ChangeState(GameUtil.GameState.STOP_BETTING);
                    }
                }

                if (gameTime == 4)
                {
                    UpdateStatusMsg(Constants_FC.NO_MORE_PLAY);
                }

                if (gameTime <= 0)
                {
                    ChangeState(GameUtil.GameState.STOP_COUNTDOWN);
                }
            }
        }

        /// <summary>
        /// Counts the timer down under lock_ and never below zero. Passing hide skips the display
        /// refresh.
        /// </summary>
        public void UpdateGameTimer(int seconds, bool hide)
        {
            lock (lock_)
            {
                gameTime -= seconds;

                if (gameTime < 0)
                {
                    gameTime = 0;
                }

                if (!hide)
                {
                    UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);
                }
            }
        }

        /// <summary>
        /// Writes the seconds in the chosen format and colours them: normal above 15, last chance
        /// from 6 to 15, no-bet at 5 and below. MIN_SEC turns 75 into 01:15.
        /// </summary>
        private void UpdateTimer(float secs, GameUtil.TimeFormat timeFormat)
        {
            switch (timeFormat)
            {
                case GameUtil.TimeFormat.MIN_SEC:

                    float mins = Mathf.Floor(secs / 60f);
                    float sec = secs - (mins * 60f);

                    timerTxt.text = mins.ToString("00") + ":" + sec.ToString("00");
                    break;
                case GameUtil.TimeFormat.SEC:
                    timerTxt.text = secs.ToString("00");
                    break;
            }

            if (secs <= 15 && secs > 5)
            {
                timerTxt.color = lastChanceTimeColor;
            }
            else if (secs <= 5)
            {
                timerTxt.color = noBetTimeColor;
            }
            else if (secs > 15)
            {
                timerTxt.color = normalTimeColor;
            }

            // The fill shows the elapsed fraction of the round, so 15 seconds left of 60 gives
            // 0.75.
            timerBg.fillAmount = 1f - (secs / gameTimeLimit);
        }
        #endregion

        #region Bet Requests Methods
        public void SendCurrentTimeRequest()
        {
            ISFSObject obj = new SFSObject();
            obj.PutUtfString("cmd", "current_time");
            SFSConnect.Instance.SendExtensionRequest("current_time", obj);

        }

        /// <summary>
        /// Builds one entry per seat: group_id FC_GRP1, a one-element seats array and the bet
        /// amount, all under bets with cmd "bet". An empty board still sends an empty array.
        /// </summary>
        public void SendAllBetRequest()
        {
            
            ISFSArray bet = new SFSArray();

            foreach (KeyValuePair<string, int> betData in seatBetDict)
            {
                ISFSObject dt = new SFSObject();
                ISFSObject betD = new SFSObject();
                ISFSArray seats = new SFSArray();
                betD.PutText("group_id", "FC_GRP1");

                dt.PutText("seat", betData.Key);
                seats.AddSFSObject(dt);

                betD.PutSFSArray("seats", seats);
                betD.PutInt("bet", betData.Value);

                bet.AddSFSObject(betD);
            }


            ISFSObject obj = new SFSObject();
            obj.PutSFSArray("bets", bet);
            obj.PutUtfString("cmd", "bet");

           
            switch (deviceType)
            {
                case GameUtil.GameDeviceType.NORMAL:
                    SFSConnect.Instance.SendExtensionRequest("bet", obj);
                    break;
                // PRINT devices save a copy of the bets for repeat before sending them through the
                // PRINTER_BET extension.
                case GameUtil.GameDeviceType.PRINT:
                    if (seatBetDict.Count > 0)
                    {
                        EnableGameButtons(GameUtil.ButtonType.REPEAT, true);
                        previousBetDict.Clear();

                        foreach (KeyValuePair<string, int> betData in seatBetDict)
                        {
                            previousBetDict.Add(betData.Key, betData.Value);
                        }

                      
                    }
                    SFSConnect.Instance.SendExtensionRequest("PRINTER_BET", obj);

                    break;
            }
        }

        /// <summary>
        /// Hides the win amount, then shows the chip amount on the seat button found by name. The
        /// seat object must exist, because the result of GameObject.Find is used before the
        /// component check.
        /// </summary>
        private void UpdateChipsOnSeat(string seatNo, int chip)
        {
            EnableWinLabel(false);
            SwitchSpritePlayWin(false);

            if (GameObject.Find(seatNo).GetComponent<Button_FC>())
            {
                Button_FC button = GameObject.Find(seatNo).GetComponent<Button_FC>();
                button.ValueUpdates(chip,false);
            }
        }

        /// <summary>
        /// Adds the selected chip to a seat, during COUNTDOWN only. Validation runs before anything
        /// changes, so a rejected bet leaves balance, inPlay and seatBetDict as they were. Nothing
        /// is sent here; the totals go out later through SendAllBetRequest.
        /// </summary>
        public void SendBetRequest(string seat, Action<Exception> onError)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
                try
                {
                    int currentBet = betChipsController.curSelectedChip;
                    ValidateSingleBet(currentBet, seat);

                    inPlay += currentBet;
                    balance -= currentBet;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);

                    int prevBet = 0;

                    if (seatBetDict.ContainsKey(seat))
                    {
                        prevBet = seatBetDict[seat];
                    }

                    prevBet += currentBet;

                    // The indexer adds a new seat or overwrites its running total, and the button
                    // then shows that total rather than the chip just added.
                    seatBetDict[seat] = prevBet;
                    UpdateChipsOnSeat(seat, prevBet);

                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    onError(e);
                }
        }

        /// <summary>
        /// Sets a seat to an absolute amount and validates only the difference. Example: a seat
        /// holding 20 set to 50 validates 30. inPlay loses 20 and gains 50, and balance moves the
        /// opposite way, a net change of 30.
        /// </summary>
        public void SendBetRequest(string seat, int currentBet, Action<Exception> onError)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
                try
                {
                    ValidateSingleBet(currentBet - (seatBetDict.ContainsKey(seat) ? seatBetDict[seat] : 0), seat);

                    if (seatBetDict.ContainsKey(seat))
                    {
                        inPlay -= seatBetDict[seat];
                        balance += seatBetDict[seat];
                    }

                    inPlay += currentBet;
                    balance -= currentBet;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);



                    seatBetDict[seat] = currentBet;

                    UpdateChipsOnSeat(seat, currentBet);
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    onError(e);
                }
        }

        /// <summary>
        /// Replaces the section's random bets. Old seats are cleared and removed only when there
        /// are new bets, and their chips (prevRandBets) go back to balance. Each new bet within its
        /// limit is placed and charged. Seat names here have two or three characters, for example
        /// "05" and "011", so the double or triple limit applies. Bets over the limit are skipped
        /// and reported.
        /// </summary>
        public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                if (betArray.Count > 0)
                {
                    foreach (string seatName in prevBetSeatList)
                    {
                        seatBetDict.Remove(seatName);

                        UpdateChipsOnSeat(seatName, 0);
                    }
                }

                ISFSObject obj = new SFSObject();
                obj.PutSFSArray("bets", betArray);
                obj.PutInt("section", section);
                obj.PutInt("tab_index", tripleBetTabIndex);
                obj.PutUtfString("cmd", "randomBet");

                // rebetting balance update
                balance += prevRandBets;
                inPlay -= prevRandBets;

                int betNet = 0;
                bool maxLimitCrossed = false;

                 if (betArray != null && betArray.Count > 0)
                {
                    foreach (SFSObject itemR in betArray)
                    {
                        bool maxLimit = false;

                        int chips = itemR.GetInt("bet");
                        string seatNo = itemR.GetText("seat");

                        switch (seatNo.Length)
                        {
                            case 1:
                                if (chips > singleBetLimit)
                                {
                                    maxLimit = true;
                                }
                                break;
                            case 2:
                                if (chips > doubleBetLimit)
                                {
                                    maxLimit = true;
                                }
                                break;
                            case 3:
                                if (chips > tripleBetLimit)
                                {
                                    maxLimit = true;
                                }
                                break;
                        }

                        if (!maxLimit)
                        {
                            seatBetDict[seatNo] = chips;
                            UpdateChipsOnSeat(seatNo, chips);

                            betNet += chips;

                        }
                        else
                        {
                            maxLimitCrossed = maxLimit;
                        }

                    }
                }

                // Only the chips actually placed are charged; skipped over-limit bets cost
                // nothing.
                balance -= betNet;
                inPlay += betNet;

               
                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);

                if (maxLimitCrossed)
                {
                    UpdateStatusMsg(Constants_FC.MAX_LIMIT_REACHED);
                }
            }
        }

        /// <summary>
        /// Follows the same steps as the five-argument overload above; this is the overload
        /// GenRandomBet calls.
        /// </summary>
        public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList, int reqChips, int prevBet)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                if (betArray.Count > 0)
                {
                    foreach (string seatName in prevBetSeatList)
                    {
                        seatBetDict.Remove(seatName);

                        UpdateChipsOnSeat(seatName, 0);
                    }
                }

                ISFSObject obj = new SFSObject();
                obj.PutSFSArray("bets", betArray);
                obj.PutInt("section", section);
                obj.PutInt("tab_index", tripleBetTabIndex);
                obj.PutUtfString("cmd", "randomBet");

                // rebetting balance update
                balance += prevRandBets;
                inPlay -= prevRandBets;

                int betNet = 0;
                bool maxLimitCrossed = false;

                 if (betArray != null && betArray.Count > 0)
                {
                    foreach (SFSObject itemR in betArray)
                    {
                        bool maxLimit = false;

                        int chips = itemR.GetInt("bet");
                        string seatNo = itemR.GetText("seat");

                        switch (seatNo.Length)
                        {
                            case 1:
                                if (chips > singleBetLimit)
                                {
                                    maxLimit = true;
                                }
                                break;
                            case 2:
                                if (chips > doubleBetLimit)
                                {
                                    maxLimit = true;
                                }
                                break;
                            case 3:
                                if (chips > tripleBetLimit)
                                {
                                    maxLimit = true;
                                }
                                break;
                        }

                        if (!maxLimit)
                        {
                            seatBetDict[seatNo] = chips;
                            UpdateChipsOnSeat(seatNo, chips);

                            betNet += chips;

                        }
                        else
                        {
                            maxLimitCrossed = maxLimit;
                        }

                    }
                }

                balance -= betNet;
                inPlay += betNet;

                
                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);

                if (maxLimitCrossed)
                {
                    UpdateStatusMsg(Constants_FC.MAX_LIMIT_REACHED);
                }
            }
        }

        /// <summary>
        /// Doubles seats in the dictionary's enumeration order while the running total of their
        /// current bets still fits in balance. Each doubled seat costs its current bet again.
        /// Example: balance 50 with three seats of 20 doubles the first two, charges 40 and shows
        /// not enough points. A seat whose doubled amount passes its name-length limit keeps its
        /// bet and is not charged.
        /// </summary>
        public void SendDoubleRequest(Action<Exception> onError)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
                try
                {
                    ValidateDoubleBet();

                    int chipsRequired = 0;

                    List<string> validSeats = new List<string>();

                    foreach (KeyValuePair<string, int> betData in seatBetDict)
                    {
                        chipsRequired += betData.Value;

                        if (chipsRequired <= balance)
                        {
                            validSeats.Add(betData.Key);
                        }
                    }

                    Debug.Log("chipsRequired after: " + chipsRequired);

                    int betNet = 0;
                    bool maxLimitCrossed = false;

                    foreach (string seat in validSeats)
                    {
                        bool maxLimit = false;

                        int prevBet = 0;

                        if (seatBetDict.ContainsKey(seat))
                        {
                            prevBet = seatBetDict[seat];
                            
                        }

                        var doubledChips = prevBet * 2;
                        Debug.Log("doubledChips: " + doubledChips + ",tripleBetLimit: " + tripleBetLimit);

                        switch (seat.Length)
                        {
                            case 1:
                                if (doubledChips > singleBetLimit)
                                {
                                    maxLimit = true;
                                }
                                break;
                            case 2:
                                if (doubledChips > doubleBetLimit)
                                {
                                    maxLimit = true;
                                }
                                break;
                            case 3:
                                if (doubledChips > tripleBetLimit)
                                {
                                    maxLimit = true;
                                }
                                break;
                        }

                        if (!maxLimit)
                        {
                            UpdateChipsOnSeat(seat, doubledChips);
                            seatBetDict[seat] = doubledChips;
                            // The extra charge equals the old bet, which is the difference between
                            // the doubled amount and the previous one.
                            betNet += prevBet;
                        }
                        else
                        {
                            maxLimitCrossed = maxLimit;
                        }
                    }

                    Debug.Log("chipsRequired: " + chipsRequired + ", balance: " + balance);

                    if (chipsRequired > balance)
                    {
                        UpdateStatusMsg(Constants_FC.NOT_ENOUGH_POINTS);
                    }

                    // Written after the not-enough-points message, so when both apply the
                    // max-limit message is the one that stays.
                    if (maxLimitCrossed)
                    {
                        UpdateStatusMsg(Constants_FC.MAX_LIMIT_REACHED);
                    }

                    balance -= betNet;
                    inPlay += betNet;

                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);    
                }
                catch (Exception e)
                {
                    onError(e);
                }
        }

        /// <summary>
        /// Swaps this round's bets for last round's. The current chips go back to balance, the
        /// board is cleared, and previousBetDict is placed and charged. Example: balance 30 with 20
        /// on the board and a previous set of 45 passes validation (45 ≤ 50) and ends with balance
        /// 5 and inPlay 45, when inPlay held just that 20.
        /// </summary>
        public void SendRebetRequest(Action<Exception> onError)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
                try
                {
                    ValidateRebet();

                    int takenSlotChips = 0;
                    int additionalChips = 0;

                    List<string> takenSlots = new List<string>();

                    foreach (KeyValuePair<string, int> betData in seatBetDict)
                    {
                        takenSlotChips += betData.Value;

                        takenSlots.Add(betData.Key);
                    }

                    foreach (string seatName in takenSlots)
                    {
                        // Every current seat button is zeroed before the dictionary is cleared, so
                        // seats missing from the previous set end up empty.
                        seatBetDict[seatName] = 0;

                        UpdateChipsOnSeat(seatName, 0);
                    }

                    // rebetting balance update
                    balance += takenSlotChips;
                    inPlay -= takenSlotChips;

                    seatBetDict.Clear();

                    foreach (KeyValuePair<string, int> betData in previousBetDict)
                    {
                        int chips = betData.Value;
                        string seat= betData.Key;

                        UpdateChipsOnSeat(seat, chips);

                        seatBetDict[seat] = chips;

                        additionalChips += chips;
                    }

                    // rebetting balance update
                    balance -= additionalChips;
                    inPlay += additionalChips;
                    
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);


                    EnableGameButtons(GameUtil.ButtonType.REPEAT, false);
                }
                catch (Exception e)
                {
                    onError(e);
                }
        }
        /// <summary>
        /// Runs during COUNTDOWN only. It calls ValidateMultiBet so that a row or column the player
        /// cannot afford reaches onError.
        /// </summary>
        public void SendBetArrayRequest(int section, bool row, int tab, string name, Action<Exception> onError)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
                try
                {
                    int chipsRequired = 0;

                    ValidateMultiBet(section, row, tab, name);

                    balance -= chipsRequired;
                    inPlay += chipsRequired;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    onError(e);
                }
        }

        /// <summary>
        /// Throws NotEnoughCoinsException when the bet alone exceeds balance. Throws
        /// MaxLimitReachedException when the bet plus the seat's current chips passes 10000.
        /// Example: 9,900 on a seat plus a 200 bet with balance 500 gives 10,100 and fails the
        /// limit.
        /// </summary>
        private void ValidateSingleBet(int bet, string seat)
        {
            int chipsRequired = bet;

            if (chipsRequired > balance)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }

            if (seatBetDict.ContainsKey(seat))
            {
                chipsRequired += seatBetDict[seat];
            }

            if (chipsRequired > 10000)
            {
                throw new GameUtil.MaxLimitReachedException();
            }
        }

        /// <summary>
        /// Counts how many of randBetChip picks fit at the selected chip value within balance plus
        /// the chips already on the section. The count depends only on those numbers, not on which
        /// seats are drawn. Throws when none fit, for example a chip of 50 with balance 20 and
        /// nothing on the section.
        /// </summary>
        public void ValidateRandBet(int section, int randBetChip)
        {
            List<string> totalSlots = null;
            List<string> takenSlots = new List<string>();
            int slots = 0;

            if (section == 1)
            {
                slots = section1Slots.Count;
                totalSlots = new List<string>(section1Slots);
            }

            int takenSlotChips = 0;

            foreach (string d in totalSlots)
            {
                if (seatBetDict.ContainsKey(d))
                {
                    takenSlotChips += seatBetDict[d];
                }
            }
           

           
            for (int i = 0; i < randBetChip; i++)
            {
                int v = UnityEngine.Random.Range(0, totalSlots.Count);
                string s = totalSlots[v];
                takenSlots.Add(s);
                totalSlots.Remove(s);
            }


            int chipsRequired = 0;
            int validBets = 0;

            foreach (string curN in takenSlots)
            {
                chipsRequired += betChipsController.curSelectedChip;

                if (chipsRequired <= balance + takenSlotChips)
                {
                    validBets ++;
                }
            }

            if (validBets <= 0)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }
        }

        /// <summary>
        /// Throws when even the first seat's bet, in enumeration order, exceeds balance. An empty
        /// dictionary also throws.
        /// </summary>
        public void ValidateDoubleBet()
        {
            int chipsRequired = 0;
            List<string> validSeats = new List<string>();

            foreach (KeyValuePair<string, int> betData in seatBetDict)
            {
                chipsRequired += betData.Value;

                if (chipsRequired <= balance)
                {
                    validSeats.Add(betData.Key);
                }
            }

            if (validSeats.Count <= 0)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }
        }

        /// <summary>
        /// Passes when last round's total fits within balance plus this round's chips, because
        /// SendRebetRequest refunds those chips before placing the old set.
        /// </summary>
        public void ValidateRebet()
        {
            int chipsCollected = 0;

            foreach (KeyValuePair<string, int> betData in seatBetDict)
            {
                chipsCollected += betData.Value;
            }

            int takenSlotChips = 0;

            foreach (KeyValuePair<string, int> betData in previousBetDict)
            {
                takenSlotChips += betData.Value;
            }

            if (takenSlotChips > balance + chipsCollected)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }
        }

        /// <summary>
        /// Checks either a row of three seats named index plus tab ("05", "15" and "25" for tab 5)
        /// or a column of four named tab plus index ("20" to "23" for tab 2). For each seat, the
        /// selected chip times the group size must fit within balance, and the seat must pass
        /// ValidateSingleBet. The first failure is logged and rethrown.
        /// </summary>
        public void ValidateMultiBet(int section, bool row, int tab, string seatName)
        {
            int chipsRequired = betChipsController.curSelectedChip * 10;
            string name = null;

            if (row)
            {
                for (int i = 0; i < 3; i++)
                {
                    chipsRequired = betChipsController.curSelectedChip * 3;


                    if (chipsRequired > balance)
                    {
                        throw new GameUtil.NotEnoughCoinsException();
                    }

                    

                    name = i + string.Empty + tab;

                    try
                    {
                        ValidateSingleBet(betChipsController.curSelectedChip, name);
                    }
                    catch (Exception e)
                    {
                        Debug.Log(e.ToString());
                        throw (e);
                    }
                }
            }
            else
            {
                for (int k = 0; k < 4; k++)
                {
                    chipsRequired = betChipsController.curSelectedChip * 4;

                    if (chipsRequired > balance)
                    {
                        throw new GameUtil.NotEnoughCoinsException();
                    }

                    name = tab + string.Empty + k;

                    try
                    {
                        ValidateSingleBet(betChipsController.curSelectedChip,name);
                    }
                    catch (Exception e)
                    {
                        Debug.Log(e.ToString());
                        throw (e);
                    }
                }
            }
        }

        /// <summary>
        /// Runs during COUNTDOWN only. Returns the in-play chips to balance and clears the board.
        /// The exception is a PRINT device with betClr set, as after OnBetBtnClick, which zeroes
        /// inPlay without a refund.
        /// </summary>
        public void SendClearRequest(bool betClr = false)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                switch (deviceType)
                {
                    case GameUtil.GameDeviceType.NORMAL:
                        balance += inPlay;
                        inPlay = 0;
                        UpdateInPlayChips(inPlay);
                        UpdateBalance(balance);
                        break;
                    case GameUtil.GameDeviceType.PRINT:
                        if (betClr == true)
                        {
                            
                            inPlay = 0;
                            UpdateInPlayChips(inPlay);
                            UpdateBalance(balance);

                        }
                        else
                        {
                            balance += inPlay;
                            inPlay = 0;
                            UpdateInPlayChips(inPlay);
                            UpdateBalance(balance);

                        }
                        break;
                }

                Clear();
            }
        }

        /// <summary>
        /// Returns lastBet to balance and takes it off the seat. With a positive lastBet the seat
        /// must already be in seatBetDict, or the indexer throws KeyNotFoundException.
        /// </summary>
        public void SendClearSingleBetRequest(int lastBet, string seat)
        {

            balance += lastBet;
            inPlay -= lastBet;
            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);

            if (lastBet > 0)
            {
                int updatedChip = seatBetDict[seat];
                updatedChip -= lastBet;
                //calculate balance
                seatBetDict[seat] = updatedChip;

                OnUndo(seat, updatedChip);
            }
           
        }

        /// <summary>
        /// Finds the seat by name as UpdateChipsOnSeat does, but calls the button's undo handler
        /// with the chips that remain.
        /// </summary>
        private void OnUndo(string seat, int netChips)
        {
            if (GameObject.Find(seat).GetComponent<Button_FC>())
            {
                Button_FC button = GameObject.Find(seat).GetComponent<Button_FC>();
                button.OnUndo(netChips);
            }
        }

        /// <summary>
        /// Undoes several seats at once: each entry's chips come off its seat, and the total goes
        /// back to balance in one step. Seats reduced to zero stay in seatBetDict, so CLEAR and
        /// DOUBLE are disabled only when the dictionary was already empty.
        /// </summary>
        public void SendUndoGroupBetRequest(Dictionary<string, int> betArray)
        {

            int updatedChip;
            int chipsCollected = 0;

            if (betArray != null && betArray.Count > 0)
            {
                foreach (KeyValuePair<string, int> betData in betArray)
                {
                   
                    int chips = betData.Value;
                    string seat = betData.Key;

                    chipsCollected += chips;

                    updatedChip = seatBetDict[seat];
                    updatedChip -= chips;
                    seatBetDict[seat] = updatedChip;

                    OnUndo(seat, updatedChip);

                }
            }

            balance += chipsCollected;
            inPlay -= chipsCollected;

            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);


            if (seatBetDict.Count <= 0)
            {
                EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
            }



        }
        #endregion

        /// <summary>
        /// Passes the flag to ClearPlay on every seat button.
        /// </summary>
        public void DisablePlay(bool enable)
        {

            foreach (Button_FC button in betButtons)
            {
                button.ClearPlay(enable);
            }




        }

        /// <summary>
        /// Rebuilds the history index in list order, starting at 0.
        /// </summary>
        private void UpdateSpinHistory(List<GameUtil.SpinHistory> dt)
        {
             spinHistoryDict.Clear();

            int i = 0;
            
            foreach (GameUtil.SpinHistory data in dt)
            {
                spinHistoryDict.Add(i, data);
                i+=1;
            }
        }

        /// <summary>
        /// Sets the state directly, so the countdown loop ends at its next check and no entry
        /// actions run.
        /// </summary>
        public void StopGame()
        {
            gameState = GameUtil.GameState.STOP_COUNTDOWN;
        }

        /// <summary>
        /// Empties the history, bets and seat buttons and reselects chip 0. Balance and inPlay are
        /// left as they are.
        /// </summary>
        public void ClearGame()
        {
            ClearSpinHistory();
            Clear();
           
            betChipsController.ResetChips();
            betChipsController.SelectChip(0);
           
            
        }

        /// <summary>
        /// Empties seatBetDict before ResetBetButtons runs, so that method's chip sum is zero and
        /// CLEAR and DOUBLE are disabled every time.
        /// </summary>
        private void Clear()
        {
            seatBetDict.Clear();

            ResetBetButtons();
        }

        public void ClearSpinHistory()
        {
            scoreCard.Reset();

            spinHistoryDict.Clear();
        }

        /// <summary>
        /// Clears every seat button and sums the chips seatBetDict still holds for them. CLEAR and
        /// DOUBLE are disabled when that sum is zero, and INFO is enabled every time.
        /// </summary>
        public void ResetBetButtons()
        {
            int chipsCollected = 0;

            foreach (Button_FC btn in betButtons)
            {

                btn.Clear();

                if (seatBetDict.ContainsKey(btn.seat))
                {
                    chipsCollected += seatBetDict[btn.seat];
                }
            }


            if (chipsCollected <= 0)
            {
                EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
            }


            EnableGameButtons(GameUtil.ButtonType.INFO, true);
        }
    }
}
