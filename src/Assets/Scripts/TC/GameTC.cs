/*
 * Runs one client-side betting round on three number boards: 10 single-digit seats, 100 two-digit
 * seats and 1000 three-digit seats split over ten tabs. Stakes are kept per seat name in
 * seatBetDict, and each bet, double, repeat, random or undo action moves chips locally between the
 * shared balance and the inPlay total. Server responses drive the round: UpdateInitResponse or
 * UpdateResetResponse starts the countdown coroutine, and UpdateStopBettingResponse sends every
 * stake in one "bet" request. UpdateLuckyResponse waits for the timer to reach zero and then spins
 * the wheel, which calls SpinComplete to show the winning seats. ChangeState switches the buttons,
 * blocker and status text for each phase, and all bet-placing methods act only while the state is
 * COUNTDOWN. InitGame must run first, because it builds the seat buttons, slot lists and info
 * panels that the rest of the code looks up.
 */
using System.Collections;
using System.Collections.Generic;
using Aptitude;
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities.Data;
using System;
using Sfs2X.Util;
using Random = UnityEngine.Random;

/// <summary>
/// Unity adds an AudioManager_TC when this component is added, so the audioManager property's
/// GetComponent lookup always has one to find on this object.
/// </summary>
[RequireComponent(typeof(AudioManager_TC))]
public class GameTC : MonoBehaviour, GameUtil.GameCentre
{
    /// <summary>
    /// Current round phase. ChangeState and StopGame write it. PlayMusic, StartCountdown and the
    /// Send...Request methods read it, and the bet methods ignore input unless it is COUNTDOWN.
    /// </summary>
    GameUtil.GameState gameState;


    [Header("Wheel Components")]
    public WheelController_TC wheelController;

    [Header("Button Components")]
    public GameObject singleBetPrefab;
    public GameObject doubleBetPrefab;
    public GameObject tripleBetPrefab;
    [Space(15)]
    public Transform singleBtnContainer;
    public Transform doubleBtnContainer;

    /// <summary>
    /// Holds the ten tabs of three-digit seats. Tab j holds seats j00 to j99, so the first digit of
    /// a three-digit seat name is its tab index.
    /// </summary>
    public TabsManager_TC tripleTabManager;

    [Space(15)]
    public Sprite redImg;
    public Sprite redSelectedImg;

    [Space(15)]
    public Sprite greenImg;
    public Sprite greenSelectedImg;

    [Space(15)]
    public Sprite winNumImg;

    [Space(15)]
    [Header("Buttons")]
    public Button clearBtn;
    public Button repeatBtn;
    public Button doubleBtn;
    public Button infoBtn;
    [Space(15)]
    public Sprite btnEnableSprite;

    /// <summary>
    /// Random-bet buttons. InitRandomBetUI wires the left set to section 2, the two-digit seats,
    /// and the right set to section 3, the three-digit seats of the visible tab.
    /// </summary>
    [Space(15)]
    public Button[] leftRandomButton;
    public Button[] rightRandomButton;

    [Space(15)]
    [Header("Bet Chips")]
    public BetChipController_TC betChipsController;

    /// <summary>
    /// gameTime below is the seconds left in the round. Server responses set it, UpdateGameTimer
    /// counts it down, and WaitForGameOver holds the result until it reaches zero.
    /// </summary>
    [Space(15)]
    [Header("Timer Components")]
    [Range(0, 180)]
    public float gameTime = 0;

    public int gameTimeLimit;
    public string gameName;
    public string gameID;

    /// <summary>
    /// Whole seconds left, cut toward zero from the float timer.
    /// </summary>
    public int gameTimeR
    {
        get { return (int)gameTime; }
    }

    public string gameNameR
    {
        get { return this.gameName; }
    }

    /// <summary>
    /// Reads and writes the player balance on the shared GameController, so every local bet
    /// adjustment here changes the value other screens see.
    /// </summary>
    public int balance
    {
        get { return Aptitude.GameController.Instance.playerBalance; }
        set { Aptitude.GameController.Instance.playerBalance = value; }
    }

    [Space(15)]
    public Color normalTimeColor;
    public Color lastChanceTimeColor;
    public Color noBetTimeColor;
    public Text timerTxt;

    [Space(15)]

    public Text inplayTxt;
    public Text winTxt;
    public Text balanceTxt;
    public Text roomIDTxt;
    [Space(15)]

    [Header("StatusMsg")]
    public Text statusMsgTxt;
    public Animator statusBlinker;
    [Space(15)]

    public ScoreCard_TC scoreCard;
    [Space(15)]
    public GameObject buttonBlocker;

    [Space(15)]
    [Header("Info Components")]
    public Transform infoLayer;
    public Windialog_JJ winDialog;
    public InfoPanel_TC infoPanel;
    [Space(15)]
    public GameObject betSlotInfoPrefab;
    public GameObject totalPlayInfoPrefab;
    public GameObject betSlotInfoRPrefab;
    public GameObject totalPlayInfoRPrefab;
    [Space(15)]
    public GameObject insuffBalanceBox;
    public GameObject insuffBalanceBoxR;
    /// <summary>
    /// Static, so one panel is shared by all instances. InitSlotInfo creates it and OnDestroy
    /// destroys it.
    /// </summary>
    public static GameObject totalPlayInfoUI { get; private set; }
    public GameObject betSlotInfoUI { get; private set; }
    public GameObject betSlotInfoRUI { get; private set; }
    public static GameObject totalPlayInfoRUI { get; set; }
    public GameObject winSingleBetSlotInfoUI { get; private set; }
    public GameObject winDoubleBetSlotInfoUI { get; private set; }
    public GameObject winTripleBetSlotInfoRUI { get; private set; }
    /// <summary>
    /// One win effect per section (single, double, triple). It is created hidden on entering
    /// INITIATED and moved onto the winning seat by PlayWinPS.
    /// </summary>
    [HideInInspector]
    public GameObject section1WinPS;
    [HideInInspector]
    public GameObject section2WinPS;
    [HideInInspector]
    public GameObject section3WinPS;
    [Space(15)]
    public GameObject winParticlePrefab;

    /// <summary>
    /// Looked up with GetComponent on every access rather than cached.
    /// </summary>
    internal AudioManager_TC audioManager { get { return GetComponent<AudioManager_TC>(); } }

    /// <summary>
    /// Chips staked this round as tracked on the client. Each local bet action adds to it and
    /// subtracts the same amount from balance, and each refund does the reverse. Server responses
    /// display their own in-play value without writing this field.
    /// </summary>
    int inPlay = 0;
    public bool playerBonus { get { return GameController.Instance.playerBonus; } }
    /// <summary>
    /// Power-spin mode and multiplier, passed to the wheel in StartLuckyDraw. UpdateInitResponse
    /// forces the value to 1 when the mode is off, while the lucky and bonus responses store the
    /// server value as given.
    /// </summary>
    public bool bonusSpin;
    public int bonusValue;
    /// <summary>
    /// Per-section win amounts and their total. StartLuckyDraw stores them before the spin, and the
    /// SHOWING_RESULT case reads them after the wheel calls SpinComplete.
    /// </summary>
    GameUtil.TotalWinAmount winTotal;
    int totalWinAmount;
    /// <summary>
    /// Three-character lucky number stored by WaitForGameOver. SHOWING_RESULT takes substrings at
    /// offsets 1 and 2 from it, so it must be at least three characters long.
    /// </summary>
    string winNumer;


    /// <summary>
    /// Highest total stake allowed on one seat, chosen by seat-name length 1, 2 or 3.
    /// UpdateInitResponse sets them, and the single, random and double bet paths check against
    /// them.
    /// </summary>
    int singleBetLimit;
    int doubleBetLimit;
    int tripleBetLimit;

    #region Private Methods

    /// <summary>
    /// gameState is assigned before the switch so that calls made inside a case see the new phase.
    /// For example, PlayMusic stays silent in INITIATED, and SendClearRequest passes its COUNTDOWN
    /// guard when called from the COUNTDOWN case.
    /// </summary>
    private void ChangeState(GameUtil.GameState gameS)
    {
        gameState = gameS;
        switch (gameS)
        {
            case GameUtil.GameState.INITIATED:
                // Each entry into INITIATED instantiates three new effect objects and keeps
                // references only to the newest ones.
                section1WinPS = Instantiate(winParticlePrefab);
                section2WinPS = Instantiate(winParticlePrefab);
                section3WinPS = Instantiate(winParticlePrefab);
                section1WinPS.SetActive(false);
                section2WinPS.SetActive(false);
                section3WinPS.SetActive(false);

                // The static betButtons list is emptied before InitButtonPanels recreates the
                // seats. DisableInputFields, SendClearRequest and ResetBetButtons walk this list.
                betButtons.Clear();
                // Sound is unmuted while the wheel spin sound is stopped and the panels are
                // rebuilt, then muted again at the end of this case.
                audioManager.Mute(false);
                audioManager.StopWheelSpin();
                infoPanel.EnablePanel(false);
                // Each click handler runs its action first and then plays the click sound.
                // PlayMusic is silent while the state is still INITIATED.
                clearBtn.onClick.AddListener(() =>
                {
                    OnClearBtnClick();
                    PlayMusic(GameUtil.Music.UNDO);
                });
                doubleBtn.onClick.AddListener(() =>
                {
                    OnDoubleBtnClick();
                    PlayMusic(GameUtil.Music.BUTTON);
                });
                repeatBtn.onClick.AddListener(() =>
                {
                    OnRepeatBtnClick();
                    PlayMusic(GameUtil.Music.BUTTON);
                });
                infoBtn.onClick.AddListener(() =>
                {
                    OnInfoBtnClick();
                    PlayMusic(GameUtil.Music.BUTTON);
                });

                // All four action buttons start disabled. Entering COUNTDOWN enables INFO again,
                // and ResetBetButtons or SendClearRequest decide the others.
                EnableGameButtons(GameUtil.ButtonType.INFO, false);
                EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                EnableGameButtons(GameUtil.ButtonType.REPEAT, false);
                EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
                wheelController.Reset();
                InitButtonPanels();
                EnableBlocker(true);
                scoreCard.Reset();
                betChipsController.ResetChips();
                betChipsController.SelectChip(0);
                InitSlotInfo();
                UpdateInPlayChips(0);
                UpdateWinChips(0);
                EnableWinLabel(false);
                winDialog.DisablePanel();
                UpdateBalance(balance);
                UpdateStatusMsg(string.Empty);

                audioManager.Mute(true);
                break;
            // Entering a new betting phase refunds any local stakes through SendClearRequest,
            // clears every seat button and lifts the blocker so seats can be clicked.
            case GameUtil.GameState.COUNTDOWN:

                PlayMusic(GameUtil.Music.PLACE_BETS);
                SendClearRequest();
                infoPanel.EnablePanel(false);
                ResetBetButtons();
                EnableBlocker(false);
                EnableGameButtons(GameUtil.ButtonType.INFO, true);

                UpdateStatusMsg(Constants_TC.PLACE_YOUR_CHIPS);
                break;
            // Betting closes here. The blocker covers the seats, seat input fields are disabled
            // and every action button is switched off until the next phase.
            case GameUtil.GameState.STOP_BETTING:
                PlayMusic(GameUtil.Music.NO_MORE_BET);
                EnableBlocker(true);
                infoPanel.EnablePanel(false);
                DisableInputFields();
                EnableGameButtons(GameUtil.ButtonType.INFO, false);
                EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                EnableGameButtons(GameUtil.ButtonType.REPEAT, false);
                EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
                UpdateStatusMsg(Constants_TC.NO_MORE_PLAY);
                break;
            case GameUtil.GameState.SPINNING:
                wheelController.highlight.ResetResult();
                break;
            // The lucky number picks one seat per board. For example, "473" gives triple seat
            // "473", double seat "73" from offsets 1–2 and single seat "3" from offset 2. These
            // match the names given to the buttons in the Init...Buttons methods.
            case GameUtil.GameState.SHOWING_RESULT:
                EnableWinLabel(true);
                scoreCard.ShowSpinHistory(spinHistoryDict);

                string tripleNumber = winNumer;
                string doubleNumber = winNumer.Substring(1, 2);
                string singleNumber = winNumer.Substring(2, 1);

                GameObject doubleWinSeat = doubleBtnContainer.transform.Find(doubleNumber).gameObject;
                GameObject singleWinSeat = singleBtnContainer.transform.Find(singleNumber).gameObject;
                // Screen offset from the winning seat at which the win info panel is placed. The
                // triple board uses (-20,40,0) instead.
                Vector3 position = new Vector3(20,40,0);
                if (winTotal.singleWin > 0)
                {
                    string betSeat = singleWinSeat.GetComponent<Button_TC>().seat;
                    // playFor is the player's total stake on the winning seat as held in
                    // seatBetDict.
                    int playFor = seatBetDict[betSeat];
                    singleWinSeat.GetComponent<Image>().sprite = winNumImg;

                    // betPriceMap is keyed by seat-name length (1, 2 or 3), and the win panel is
                    // filled only when that length has an entry.
                    if (Aptitude.GameController.Instance.betPriceMap.ContainsKey(betSeat.Length))
                    {
                        winSingleBetSlotInfoUI.SetActive(true);
                        winSingleBetSlotInfoUI.transform.position = singleWinSeat.transform.position + position;
                        winSingleBetSlotInfoUI.transform.Find("NumberTxt").GetComponent<Text>().text = betSeat;
                        winSingleBetSlotInfoUI.transform.Find("PlayForTxt").GetComponent<Text>().text = playFor.ToString();
                        winSingleBetSlotInfoUI.transform.Find("WinTxt").GetComponent<Text>().text = winTotal.singleWin.ToString();
                    }
                    PlayWinPS(singleWinSeat.transform, 1);
                    
                }
                else
                {
                    // With no win in this section, the lucky seat still gets the win sprite so the
                    // drawn number is marked.
                    singleWinSeat.GetComponent<Image>().sprite = winNumImg;
                }

                if (winTotal.doubleWin > 0)
                {
                    string betSeat = doubleWinSeat.GetComponent<Button_TC>().seat;
                    int playFor = seatBetDict[betSeat];
                    doubleWinSeat.GetComponent<Image>().sprite = winNumImg;

                    if (Aptitude.GameController.Instance.betPriceMap.ContainsKey(betSeat.Length))
                    {
                        winDoubleBetSlotInfoUI.SetActive(true);
                        winDoubleBetSlotInfoUI.transform.position = doubleWinSeat.transform.position + position;
                        winDoubleBetSlotInfoUI.transform.Find("NumberTxt").GetComponent<Text>().text = betSeat;
                        winDoubleBetSlotInfoUI.transform.Find("PlayForTxt").GetComponent<Text>().text = playFor.ToString();
                        winDoubleBetSlotInfoUI.transform.Find("WinTxt").GetComponent<Text>().text = winTotal.doubleWin.ToString();
                    }
                    PlayWinPS(doubleWinSeat.transform, 2);
                }
                else
                {
                    doubleWinSeat.GetComponent<Image>().sprite = winNumImg;
                }

                // The first digit of the triple number is its tab. TabClicked switches the view to
                // that tab before the seat is looked up inside it.
                int tabId = Convert.ToInt32(tripleNumber.Substring(0, 1));
                tripleTabManager.TabClicked(tabId);
                GameObject triplesContainer = tripleTabManager.GetTabById(tabId);
                GameObject tripleWinSeat = triplesContainer.transform.Find(tripleNumber).gameObject;
                GameController gameController = GameController.Instance;
                if (winTotal.tripleWin > 0)
                {
                     position = new Vector3(-20, 40, 0);
                    string betSeat = tripleWinSeat.GetComponent<Button_TC>().seat;
                    int playFor = seatBetDict[betSeat];
                    tripleWinSeat.GetComponent<Image>().sprite = winNumImg;

                    if (gameController.betPriceMap.ContainsKey(betSeat.Length))
                    {
                        winTripleBetSlotInfoRUI.SetActive(true);
                        winTripleBetSlotInfoRUI.transform.position = tripleWinSeat.transform.position + position;
                        winTripleBetSlotInfoRUI.transform.Find("NumberTxt").GetComponent<Text>().text = betSeat;
                        winTripleBetSlotInfoRUI.transform.Find("PlayForTxt").GetComponent<Text>().text = playFor.ToString();
                        winTripleBetSlotInfoRUI.transform.Find("WinTxt").GetComponent<Text>().text = winTotal.tripleWin.ToString();
                    }
                    PlayWinPS(tripleWinSeat.transform, 3);
                }
                else
                {
                    tripleWinSeat.GetComponent<Image>().sprite = winNumImg;
                }

                // The win sound, YOU_WIN message and win dialog appear only when the combined win
                // is positive.
                if (totalWinAmount > 0)
                {
                    UpdateStatusMsg(Constants_TC.YOU_WIN);
                    PlayMusic(GameUtil.Music.WIN);
                    winDialog.SetWinData(totalWinAmount, winTotal);

                }

                UIManager.Instance.header.EnableCloseGameBtn(true);

                EnableGameButtons(GameUtil.ButtonType.INFO, true);

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Calls DisableInputField on every registered seat button. STOP_BETTING uses it so no stake
    /// can be typed after betting closes.
    /// </summary>
    internal void DisableInputFields()
    {
        foreach (var item in betButtons)
        {
            item.DisableInputField();
        }
    }

    /// <summary>
    /// Shows or hides the overlay that blocks clicks on the boards. It is on during INITIATED and
    /// STOP_BETTING, off during COUNTDOWN, and also turned on by UpdateStopBettingResponse.
    /// </summary>
    private void EnableBlocker(bool v)
    {
        buttonBlocker.SetActive(v);
    }

    #endregion

    #region Button Panel Related Methods
    /// <summary>
    /// Entry point. It stores the game id and enters INITIATED, which builds every board, panel and
    /// listener the other methods rely on.
    /// </summary>
    public void InitGame(string gID)
    {
        gameID = gID;
        ChangeState(GameUtil.GameState.INITIATED);
    }

    /// <summary>
    /// Builds the three boards, wires the random-bet buttons and fills the slot-name lists that
    /// GenRandomBet and ValidateRandBet draw from. The two Sec...BetSlots methods append to their
    /// lists without clearing them first.
    /// </summary>
    private void InitButtonPanels()
    {
        InitSingleButtons();
        InitDoubleButtons();
        InitTripleButtons();

        InitRandomBetUI(leftRandomButton, 2);
        InitRandomBetUI(rightRandomButton, 3);

        InitSec2BetSlots();
        InitSec3BetSlots();
    }

    /// <summary>
    /// Object.Destroy is deferred until the end of the frame, so childCount stays the same while
    /// the old buttons are removed by index. The ten new buttons alternate colours, red on even
    /// digits and green on odd ones.
    /// </summary>
    private void InitSingleButtons()
    {
        for (int i = 0; i < singleBtnContainer.childCount; i++)
        {
            Destroy(singleBtnContainer.GetChild(i).gameObject);
        }
        for (int i = 0; i < 10; i++)
        {
            GameObject btnObj = Instantiate(singleBetPrefab, singleBtnContainer);
            if (i % 2 == 0)
            {
                btnObj.GetComponent<Image>().sprite = redImg;
                btnObj.GetComponent<Button_TC>().redBtn = true;
            }
            else
            {
                btnObj.GetComponent<Image>().sprite = greenImg;
            }

            // The object name equals the seat string, which is how GameObject.Find and
            // transform.Find locate the seat later.
            btnObj.name = i.ToString();

            btnObj.GetComponent<Button_TC>().seat = i.ToString();
            btnObj.GetComponent<Button_TC>().Reset();
            btnObj.GetComponent<Button_TC>().InitButton();
        }
    }

    /// <summary>
    /// Colours the 100 two-digit seats in a checkerboard. colorCode flips at every multiple of 10,
    /// so in rows 0x even seats are green and odd seats red, and in rows 1x the colours swap. For
    /// example, "00" is green, "01" red, "10" red and "11" green.
    /// </summary>
    private void InitDoubleButtons()
    {
        for (int i = 0; i < doubleBtnContainer.childCount; i++)
        {
            Destroy(doubleBtnContainer.GetChild(i).gameObject);
        }
        string colorCode = string.Empty;
        for (int i = 0; i < 100; i++)
        {
            GameObject btnObj = Instantiate(doubleBetPrefab, doubleBtnContainer);
            if (i % 10 == 0)
            {
                colorCode = (colorCode == string.Empty) ? "red" : string.Empty;
            }
            if (colorCode == string.Empty)
            {
                if (i % 2 == 0)
                {
                    btnObj.GetComponent<Button_TC>().redBtn = true;
                    btnObj.GetComponent<Image>().sprite = redImg;
                }
                else
                {
                    btnObj.GetComponent<Button_TC>().redBtn = false;
                    btnObj.GetComponent<Image>().sprite = greenImg;
                }
            }
            else
            {
                if (i % 2 == 0)
                {
                    btnObj.GetComponent<Button_TC>().redBtn = false;
                    btnObj.GetComponent<Image>().sprite = greenImg;
                }
                else
                {
                    btnObj.GetComponent<Button_TC>().redBtn = true;
                    btnObj.GetComponent<Image>().sprite = redImg;
                }
            }
            // The "00" format zero-pads, so seat 7 is named "07", two characters long, and counts
            // as a two-digit seat for the length-based limit checks.
            btnObj.name = i.ToString("00");

            btnObj.GetComponent<Button_TC>().seat = i.ToString("00");
            btnObj.GetComponent<Button_TC>().Reset();
            btnObj.GetComponent<Button_TC>().InitButton();
        }
    }

    /// <summary>
    /// Builds ten tabs of 100 seats each. colorCode restarts for every tab, so each tab repeats the
    /// two-digit checkerboard. The seat name is i + 100·j padded to three digits, so tab 4,
    /// position 73 becomes "473".
    /// </summary>
    private void InitTripleButtons()
    {
        //refresh triple tabs before generating numbers
        tripleTabManager.ResetTabs();

        for (int j = 0; j < 10; j++)
        {
            string colorCode = string.Empty;
            for (int i = 0; i < 100; i++)
            {
                string _name = (i + (j * 100)).ToString("D3");
                GameObject btnObj = Instantiate(tripleBetPrefab, tripleTabManager.tabs[j].transform);
                if (i % 10 == 0)
                {
                    colorCode = (colorCode == string.Empty) ? "red" : string.Empty;
                }
                if (colorCode == string.Empty)
                {
                    if (i % 2 == 0)
                    {
                        btnObj.GetComponent<Button_TC>().redBtn = true;
                        btnObj.GetComponent<Image>().sprite = redImg;
                    }
                    else
                    {
                        btnObj.GetComponent<Button_TC>().redBtn = false;
                        btnObj.GetComponent<Image>().sprite = greenImg;
                    }
                }
                else
                {
                    if (i % 2 == 0)
                    {
                        btnObj.GetComponent<Button_TC>().redBtn = false;
                        btnObj.GetComponent<Image>().sprite = greenImg;
                    }
                    else
                    {
                        btnObj.GetComponent<Button_TC>().redBtn = true;
                        btnObj.GetComponent<Image>().sprite = redImg;
                    }
                }
                btnObj.name = _name;

                btnObj.GetComponent<Button_TC>().seat = _name;
                btnObj.GetComponent<Button_TC>().Reset();
                btnObj.GetComponent<Button_TC>().InitButton();
            }
        }
    }

    /// <summary>
    /// Creates the seven floating info panels, hidden, under infoLayer. SetParent keeps the world
    /// transform by default, which can change the local scale, so the scale is reset to 1 after
    /// each reparent.
    /// </summary>
    public void InitSlotInfo()
    {
        //instantiate sigleBet info slot ui
        betSlotInfoUI = Instantiate(betSlotInfoPrefab);
        betSlotInfoUI.SetActive(false);
        betSlotInfoUI.transform.SetParent(infoLayer.transform);
        betSlotInfoUI.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

        //instantiate sigleBet win info slot ui
        winSingleBetSlotInfoUI = Instantiate(betSlotInfoPrefab);
        winSingleBetSlotInfoUI.SetActive(false);
        winSingleBetSlotInfoUI.transform.SetParent(infoLayer.transform);
        winSingleBetSlotInfoUI.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

        //instantiate doubleBet win info slot ui
        winDoubleBetSlotInfoUI = Instantiate(betSlotInfoPrefab);
        winDoubleBetSlotInfoUI.SetActive(false);
        winDoubleBetSlotInfoUI.transform.SetParent(infoLayer.transform);
        winDoubleBetSlotInfoUI.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        //instantiate tripleBet win info slot ui
        winTripleBetSlotInfoRUI = Instantiate(betSlotInfoRPrefab);
        winTripleBetSlotInfoRUI.SetActive(false);
        winTripleBetSlotInfoRUI.transform.SetParent(infoLayer.transform);
        winTripleBetSlotInfoRUI.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

        totalPlayInfoUI = Instantiate(totalPlayInfoPrefab);
        totalPlayInfoUI.SetActive(false);
        totalPlayInfoUI.transform.SetParent(infoLayer.transform);
        totalPlayInfoUI.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

        betSlotInfoRUI = Instantiate(betSlotInfoRPrefab);
        betSlotInfoRUI.SetActive(false);
        betSlotInfoRUI.transform.SetParent(infoLayer.transform);
        betSlotInfoRUI.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

        totalPlayInfoRUI = Instantiate(totalPlayInfoRPrefab);
        totalPlayInfoRUI.SetActive(false);
        totalPlayInfoRUI.transform.SetParent(infoLayer.transform);
        totalPlayInfoRUI.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
    }
    /// <summary>
    /// Moves the win effect for section 1, 2 or 3 onto the given seat's position and makes it a
    /// child of this object. Setting transform.parent keeps the world position, and the local scale
    /// is then reset to 1. Any other index does nothing.
    /// </summary>
    public void PlayWinPS(Transform parent, int index)
    {
        switch (index)
        {
            case 1:
                section1WinPS.SetActive(true);
                section1WinPS.transform.position = parent.position;
                section1WinPS.transform.parent = this.transform;
                section1WinPS.transform.localScale = new Vector3(1, 1, 1);
                break;
            case 2:
                section2WinPS.SetActive(true);
                section2WinPS.transform.position = parent.position;
                section2WinPS.transform.parent = this.transform;
                section2WinPS.transform.localScale = new Vector3(1, 1, 1);
                break;
            case 3:
                section3WinPS.SetActive(true);
                section3WinPS.transform.position = parent.position;
                section3WinPS.transform.parent = this.transform;
                section3WinPS.transform.localScale = new Vector3(1, 1, 1);
                break;
            default:
                break;
        }
    }

    #endregion

    #region Common Methods
    /// <summary>
    /// Three-digit seats are searched inside their tab's transform, which also finds inactive
    /// children. Other seats are found by name with GameObject.Find, which searches only active
    /// objects across the scene.
    /// </summary>
    public GameObject GetSeatBySeatNo(string seatNo)
    {
        if (seatNo.Length == 3)
        {
            int tabId = Convert.ToInt32(seatNo.Substring(0, 1));
            GameObject triplesContainer = tripleTabManager.GetTabById(tabId);
            return triplesContainer.transform.Find(seatNo).gameObject;
        }
        else
        {
            return GameObject.Find(seatNo);
        }
    }
    #endregion

    #region Random Bet Methods	
    /// <summary>
    /// randButton is copied into a local inside the loop so each lambda captures its own button and
    /// not the shared loop counter. totalButtons on the RandomButton_TC component is how many seats
    /// one click should stake.
    /// </summary>
    private void InitRandomBetUI(Button[] randButtons, int section)
    {
        for (int i = 0; i < randButtons.Length; i++)
        {
            Button randButton = randButtons[i];
            randButtons[i].onClick.AddListener(() =>
            {
                PlayMusic(GameUtil.Music.BUTTON);
                RandBet(section, randButton.GetComponent<RandomButton_TC>().totalButtons, randButton);
            });
        }
    }

    /// <summary>
    /// Turns the GenRandomBet outcome into a status message. FULL shows nothing, while PARTIAL and
    /// NONE both show NOT_ENOUGH_POINTS. Validation exceptions reach OnError inside GenRandomBet
    /// and show their own message.
    /// </summary>
    public void RandBet(int section, int randomChip, Button button)
    {
        GameUtil.RandomBet randomBet = GenRandomBet(section, randomChip, OnError);

        bool success = false;
        bool partial = false;
        switch (randomBet)
        {
            case GameUtil.RandomBet.FULL:
                success = true;
                break;
            case GameUtil.RandomBet.PARTIAL:
                success = true;
                partial = true;
                break;
            case GameUtil.RandomBet.NONE:
                success = false;
                break;
            default:
                break;
        }
        if (success && partial)
        {
            UpdateStatusMsg(Constants_TC.NOT_ENOUGH_POINTS);
        }
        else if (!success && !partial)
        {
            UpdateStatusMsg(Constants_TC.NOT_ENOUGH_POINTS);
        }
    }

    /// <summary>
    /// Picks distinct random seats and stakes the selected chip on each seat the player can afford.
    /// Stakes already on the section count as spendable, because SendRandomBetRequest refunds and
    /// replaces them. Example: balance 50, previous 20, chip 10, eight seats: running totals 10…80
    /// pass while ≤ 70, so seven seats are sent and the result is PARTIAL. If validation throws,
    /// inPlayBalance is still 0, so the method returns FULL and RandBet adds no message after
    /// OnError's.
    /// </summary>
    public GameUtil.RandomBet GenRandomBet(int section, int chip, Action<Exception> onError)
    {
        int inPlayBalance = 0;
        ISFSArray selectedSeats = new SFSArray();
        int prevRandomTotal = 0;
        try
        {
            ValidateRandBet(section, chip);

            List<string> possibleSeats = null;
            List<string> selectedSeatArray = new List<string>();

            int limitL = 0;
            int limitR = 0;

            if (section == 2)
            {
                limitL = 0;
                limitR = section2Slots.Count;
                possibleSeats = new List<string>(section2Slots);
            }
            else if (section == 3)
            {
                // The candidate seats are the 100 entries of the visible tab. For tab 4 this is
                // indices 400–499 of section3Slots, whose index equals the seat number.
                limitL = (tripleTabManager.currentTab * 100);
                limitR = (tripleTabManager.currentTab + 1) * 100;
                possibleSeats = new List<string>();
                for (int i = limitL; i < limitR; i++)
                {
                    possibleSeats.Add(section3Slots[i]);
                }
            }
            List<string> prevSeatList = new List<string>();
            // Stakes already on this section's seats are summed and listed so they can be refunded
            // and cleared before the new random stakes are placed.
            foreach (string num in possibleSeats)
            {
                if (seatBetDict.ContainsKey(num))
                {
                    prevRandomTotal += seatBetDict[num];
                    prevSeatList.Add(num);
                }
            }

            // Random.Range with integers excludes the upper bound, and each chosen seat is removed
            // from the pool, so no seat is picked twice.
            for (int i = 0; i < chip; i++)
            {
                int rnd = Random.Range(0, possibleSeats.Count);
                string seatNo = possibleSeats[rnd];
                selectedSeatArray.Add(seatNo);
                possibleSeats.Remove(seatNo);
            }

            foreach (string s in selectedSeatArray)
            {
                inPlayBalance = inPlayBalance + betChipsController.curSelectedChip;
                if (inPlayBalance <= (balance + prevRandomTotal))
                {
                    ISFSObject seatData = new SFSObject();
                    seatData.PutText("seat", s);
                    seatData.PutInt("bet", betChipsController.curSelectedChip);
                    selectedSeats.AddSFSObject(seatData);
                }
            }

            // The request is made even when no seat was affordable. SendRandomBetRequest itself
            // acts only in COUNTDOWN.
            SendRandomBetRequest(section, selectedSeats, tripleTabManager.currentTab, prevRandomTotal, prevSeatList);
        }
        catch (Exception e)
        {
            onError(e);

        }

        if (inPlayBalance <= (balance + prevRandomTotal))
        {
            return GameUtil.RandomBet.FULL;
        }
        else if (selectedSeats.Count > 0)
        {
            return GameUtil.RandomBet.PARTIAL;
        }
        else
        {
            return GameUtil.RandomBet.NONE;
        }
    }

    /// <summary>
    /// Fills "00" to "99" in order, the same names the two-digit seat buttons carry.
    /// </summary>
    void InitSec2BetSlots()
    {
        for (int i = 0; i < 100; i++)
        {
            section2Slots.Add(i.ToString("D2"));
        }
    }
    void InitSec3BetSlots()
    {
        for (int i = 0; i < 1000; i++)
        {
            section3Slots.Add(i.ToString("D3"));
        }
    }

    /// <summary>
    /// Only MaxLimitReachedException gets its own message. Any other exception, including
    /// NotEnoughCoinsException, is reported as not enough points, both in the status line and in an
    /// alert popup.
    /// </summary>
    public void OnError(Exception e)
    {
        if (e is GameUtil.MaxLimitReachedException)
        {
            UpdateStatusMsg(Constants_TC.MAX_LIMIT_REACHED);
            UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants_TC.MAX_LIMIT_REACHED);
        }
        else
        {
            UpdateStatusMsg(Constants_TC.NOT_ENOUGH_POINTS);
            UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants_TC.NOT_ENOUGH_POINTS);
        }
    }
    #endregion

    #region EventDispatcher Listeners

    #region Button Click Listeners
    /// <summary>
    /// Sets the interactable flag of the button matching the type. Unknown types are ignored.
    /// </summary>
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
            default:
                break;
        }
    }

    private void OnClearBtnClick()
    {
        SendClearRequest();
    }

    /// <summary>
    /// Doubling errors thrown by ValidateDoubleBet are shown through OnError.
    /// </summary>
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
    #endregion
    #region Set UI Methods

    //InPlay State
    private void UpdateInPlayChips(int data)
    {
        inplayTxt.text = data.ToString();
    }

    //Win State
    private void UpdateWinChips(int data)
    {
        winTxt.text = data.ToString();
    }

    /// <summary>
    /// Hides the win amount label. UpdateChipsOnSeat also calls this, so placing a new stake hides
    /// the previous round's win.
    /// </summary>
    private void EnableWinLabel(bool enable)
    {
        winTxt.enabled = enable;
    }

    /// <summary>
    /// The local text is optional and skipped when unassigned, but the header balance in UIManager
    /// is always updated.
    /// </summary>
    private void UpdateBalance(int data)
    {
        if (balanceTxt)
            balanceTxt.text = data.ToString();

        UIManager.Instance.UpdateBalance(data);
    }

    //Room ID
    public void UpdateRoomID(string roomid)
    {
        if (roomid.Length >= 2)
        {
            int m = roomid.Length / 2;
            string a = roomid.Substring(0, m);
            string b = roomid.Substring(m, roomid.Length - m);
            roomid = a + "TC" + b;
        }
        else
        {
            roomid = roomid + "TC";
        }
        roomIDTxt.text = roomid;
    }

    //StatusMsg
    public void UpdateStatusMsg(string msg)
    {
        if (msg != string.Empty)
        {
            statusMsgTxt.text = msg;
            Blink(true);
        }
        else
        {
            Blink(false);
        }
    }

    /// <summary>
    /// Playing the "StatusBlinker" state from the start on each message makes every new message
    /// blink again.
    /// </summary>
    public void Blink(bool enable)
    {
        if (enable)
        {
            statusBlinker.gameObject.SetActive(true);
            statusBlinker.Play("StatusBlinker");
        }
        else
        {
            statusBlinker.gameObject.SetActive(false);
        }
    }

    #endregion

    #region Game Logic
    /// <summary>
    /// Handle for the pending WaitForGameOver coroutine, kept so that a later lucky response can
    /// stop an earlier one.
    /// </summary>
    IEnumerator waitForGame;

    /// <summary>
    /// Polls once per frame until the countdown reaches zero, so the spin never starts while time
    /// is left. Then it shows the win amount, or blanks the label when there is no win, stores the
    /// lucky number and starts the draw.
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
    }

    /// <summary>
    /// The win values must be stored before the spin, because the wheel later calls SpinComplete
    /// and SHOWING_RESULT reads them.
    /// </summary>
    private void StartLuckyDraw(string winNum, int winAmount, GameUtil.TotalWinAmount totalW)
    {
        winTotal = totalW;
        totalWinAmount = winAmount;
        ChangeState(GameUtil.GameState.SPINNING);
        wheelController.StartSpin(winNum, bonusSpin, bonusValue);
    }

    /// <summary>
    /// Called when the wheel finishes spinning. It moves to SHOWING_RESULT, which marks the winning
    /// seats.
    /// </summary>
    internal void SpinComplete()
    {
        ChangeState(GameUtil.GameState.SHOWING_RESULT);
    }

    /// <summary>
    /// Sounds are suppressed during INITIATED, so setting up the boards and listeners makes no
    /// noise.
    /// </summary>
    public void PlayMusic(GameUtil.Music music)
    {

        if (gameState != GameUtil.GameState.INITIATED)
        {
            audioManager.PlayMusic(music);
        }
    }

    /// <summary>
    /// Deducts a server adjustment. It is taken straight from the balance when that covers it. When
    /// only balance plus inPlay covers it, a popup is shown and the local stakes are cleared before
    /// the deduction. Example: balance 100, inPlay 50, data 120 clears the stakes in COUNTDOWN,
    /// giving 150, then leaves 30. When neither case holds, the balance is unchanged but the
    /// message below is still shown.
    /// </summary>
    public void UpdateAdjustPointResponse(int data)
    {
        if (balance >= data)
        {
            balance = balance - data;
        }
        else if (balance < data && (balance + inPlay) >= data)
        {
            UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, "Insufficient Balance..\nContact admin.");
            SendClearRequest();
            balance = balance - data;

        }

        UpdateBalance(balance);
        Debug.Log(data);
        UpdateStatusMsg("Rs." + data + " has been deducted from your balance.");
    }

    /// <summary>
    /// Adds transferred points to the shared balance and announces the amount.
    /// </summary>
    public void UpdateTransferPointResponse(int data)
    {
        balance = balance + data;
        UpdateBalance(balance);
        Debug.Log(data);
        UpdateStatusMsg("Rs." + data + " has been added to your balance.");
    }

    /// <summary>
    /// Sets up a round joined in progress. The balance parameter hides the property, so
    /// UpdateBalance shows the server value without writing it to the shared balance. With 5
    /// seconds or less left, the round starts in STOP_BETTING. The countdown coroutine starts last,
    /// because its loop runs only in COUNTDOWN or STOP_BETTING.
    /// </summary>
    public void UpdateInitResponse(int balance, int inplay, string roomID, int gTime, string rules, int singleBetL, int doubleBetL, int tripleBetL, bool powerSpinM, int powerSpinV, List<GameUtil.SpinHistory> spinHistory, bool gameStarted)
    {
        singleBetLimit = singleBetL;
        doubleBetLimit = doubleBetL;
        tripleBetLimit = tripleBetL;
        gameTime = gTime; int count = 0;
        spinHistoryDict.Clear();
        // History is keyed 0, 1, 2… in list order, and the first entry's lucky number sets where
        // the wheel rests.
        foreach (var item in spinHistory)
        {
            string lucky = item.luckyNo;
            spinHistoryDict.Add(count, item);
            if (count == 0)
            {
                wheelController.SetWinPos(lucky);
            }
            count++;
        }
        scoreCard.ShowSpinHistory(spinHistoryDict);

        if (gameTime <= 5)
        {
            ChangeState(GameUtil.GameState.STOP_BETTING);
        }
        else
        {

            ChangeState(GameUtil.GameState.COUNTDOWN);
        }
        UpdateBalance(balance);
        UpdateRoomID(roomID);
        UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);
        UpdateInPlayChips(inplay);

        bonusSpin = powerSpinM;
        // Without power-spin mode the multiplier passed to the wheel is 1.
        bonusValue = bonusSpin ? powerSpinV : 1;

        UpdateBalance(balance);
        countdownTimerCo = StartCountdown();
        StartCoroutine(countdownTimerCo);
    }

    /// <summary>
    /// Stores the power-spin values and history, then replaces any pending result wait so only the
    /// newest lucky number is spun when the timer runs out.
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
    /// Shows the server's balance and in-play values, then ClearGame wipes the score card, the
    /// stakes and the chip selection.
    /// </summary>
    public void UpdateClearResponse(int bal, int betInplay)
    {

        UpdateBalance(bal);
        UpdateInPlayChips(betInplay);

        ClearGame();

    }

    public void UpdateStopResponse(string cmd, SFSObject obj)
    {
    }

    public void UpdateBonusResponse(bool powerMode, int powerValue)
    {
        bonusSpin = powerMode;
        bonusValue = powerValue;
    }

    /// <summary>
    /// Starts a new round. inPlay is zeroed and the stakes are copied to previousBetDict before
    /// ChangeState(COUNTDOWN). That state's SendClearRequest adds inPlay back to the balance and
    /// empties seatBetDict, so this order keeps settled stakes from being refunded and keeps the
    /// Repeat data.
    /// </summary>
    public void UpdateResetResponse(string roomID, int gTime)
    {
        if (countdownTimerCo != null)
        {
            StopCoroutine(countdownTimerCo);
        }
        countdownTimerCo = StartCountdown();
        UpdateBalance(balance);
        inPlay = 0;
        // The Repeat snapshot is replaced only when the last round had stakes. Otherwise the older
        // snapshot stays.
        if (seatBetDict.Count > 0)
        {
            EnableGameButtons(GameUtil.ButtonType.REPEAT, true);
            previousBetDict.Clear();
            foreach (var item in seatBetDict)
            {
                previousBetDict.Add(item.Key, item.Value);
            }
        }
        // Seat buttons are cleared and the last round's win panels hidden before the new countdown
        // begins.
        ResetBetButtons();
        winSingleBetSlotInfoUI.SetActive(false);
        winDoubleBetSlotInfoUI.SetActive(false);
        winTripleBetSlotInfoRUI.SetActive(false);
        //triple fix
        tripleTabManager.ResetTabs();


        UpdateRoomID(roomID);

        gameTime = gTime;

        UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);
        Aptitude.GameController.Instance.lagProcessed = false;
        ChangeState(GameUtil.GameState.COUNTDOWN);
        wheelController.ShowBonusOnReset();
        seatBetDict.Clear();
        UpdateInPlayChips(inPlay);
        StopCoroutine(countdownTimerCo);
        // The countdown starts after the state is COUNTDOWN, since StartCountdown's loop condition
        // is checked when the coroutine first runs.
        StartCoroutine(countdownTimerCo);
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
    /// The server's seat and stake pairs overwrite the local values. Remove followed by Add sets
    /// the entry whether or not it already existed.
    /// </summary>
    public void UpdateRebetResponse(ISFSArray seatsChipsArr, int bal, int betInplay)
    {
        if (seatsChipsArr != null && seatsChipsArr.Count > 0)
        {
            foreach (SFSObject item in seatsChipsArr)
            {
                string seatNo = item.GetText("seat");
                int chip = item.GetInt("bet");
                UpdateChipsOnSeat(seatNo, chip);
                seatBetDict.Remove(seatNo);
                seatBetDict.Add(seatNo, chip);
            }
        }
        UpdateBalance(bal);
        UpdateInPlayChips(betInplay);

    }

    public void UpdateClrSbResponse(int bal, string seatNo, int lastBet, int betInplay)
    {
    }

    /// <summary>
    /// Applies server-confirmed group bets in the same way, then refreshes the group info panels.
    /// </summary>
    public void UpdateBetArrResponse(ISFSArray bets, int betInplay, int bal)
    {
        if (bets != null && bets.Count > 0)
        {
            foreach (SFSObject item in bets)
            {
                int chip = item.GetInt("bet");
                string seatNo = item.GetText("seat");
                UpdateChipsOnSeat(seatNo, chip);
                seatBetDict.Remove(seatNo);
                seatBetDict.Add(seatNo, chip);
            }
        }
        UpdateBalance(bal);
        UpdateInPlayChips(betInplay);
        GroupBtn_TC.RefreshInfoUI();
    }

    /// <summary>
    /// Applies server undo results. A seat whose remaining stake is 0 is dropped from seatBetDict,
    /// so when no staked seats remain, Clear and Double are disabled.
    /// </summary>
    public void UpdateClrMbResponse(ISFSArray undobets, int bal, int betInplay)
    {
        if (undobets != null)
        {
            if (undobets.Count > 0)
            {
                foreach (SFSObject item in undobets)
                {
                    int chip = item.GetInt("bet");
                    string seatNo = item.GetText("seat");
                    UpdateChipsOnSeat(seatNo, chip);
                    seatBetDict.Remove(seatNo);
                    if (chip > 0)
                    {
                        seatBetDict.Add(seatNo, chip);
                    }
                }

            }
        }

        UpdateBalance(bal);
        UpdateInPlayChips(betInplay);
        GroupBtn_TC.RefreshInfoUI();

        if (seatBetDict.Count <= 0)
        {
            EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
            EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
        }        
        UpdateBalance(bal);
        UpdateInPlayChips(betInplay);
    }

    /// <summary>
    /// Applies server-confirmed random bets, overwriting each listed seat's stake.
    /// </summary>
    public void UpdateRandomBetResponse(ISFSArray randomBets, int bal, int betInplay)
    {
        if (randomBets != null)
        {
            if (randomBets.Count > 0)
            {
                foreach (SFSObject item in randomBets)
                {
                    int chip = item.GetInt("bet");
                    string seatNo = item.GetText("seat");
                    UpdateChipsOnSeat(seatNo, chip);
                    seatBetDict.Remove(seatNo);
                    seatBetDict.Add(seatNo, chip);
                }
            }
        }

        UpdateBalance(bal);
        UpdateInPlayChips(betInplay);
    }

    public void UpdatePaySlipResponse(string cmd, SFSObject obj)
    {
    }

    /// <summary>
    /// When the server reports nothing in play, the local board is cleared. The clear happens only
    /// during COUNTDOWN.
    /// </summary>
    public void UpdateBetResponse(int bal, int betInplay)
    {
        if (betInplay <= 0)
        {
            SendClearRequest();
        }
    }

    public void UpdateBetNotSavedResponse(int bal)
    {
    }

    /// <summary>
    /// Blocks further clicks before sending all stakes, so seatBetDict does not change while the
    /// request is built.
    /// </summary>
    public void UpdateStopBettingResponse()
    {
        EnableBlocker(true);
        SendAllBetRequest();
    }

    IEnumerator countdownTimerCo;
    /// <summary>
    /// Ticks once a second while the round is in COUNTDOWN or STOP_BETTING. Betting stops only when
    /// the timer equals 5 exactly, so the count must move in whole seconds. Example: at 8, three
    /// ticks reach 5 and betting stops, and five more reach 0. STOP_COUNTDOWN only sets gameState,
    /// which ends the loop.
    /// </summary>
    public IEnumerator StartCountdown()
    {
        while (gameTime > 0 && (gameState == GameUtil.GameState.COUNTDOWN || gameState == GameUtil.GameState.STOP_BETTING))
        {
            yield return new WaitForSeconds(1);
            UpdateGameTimer(1, false);
            if (gameTime <= 5 && gameTime == 5)
            {
                ChangeState(GameUtil.GameState.STOP_BETTING);
            }
            if (gameTime <= 0)
            {
                ChangeState(GameUtil.GameState.STOP_COUNTDOWN);
            }
        }
    }

    [Space(15)]
    readonly object lock_ = new object();
    /// <summary>
    /// Subtracts the given seconds and clamps at zero, so WaitForGameOver's wait always ends. When
    /// hide is true the displayed text is not refreshed.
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
    /// MIN_SEC turns 75 into "01:15", and SEC turns 7 into "07". The colour is normal above 15,
    /// last-chance above 5 up to 15, and no-bet at 5 or less, matching the point where
    /// StartCountdown stops betting.
    /// </summary>
    private void UpdateTimer(float secs, GameUtil.TimeFormat timeFormat)
    {
        switch (timeFormat)
        {
            case GameUtil.TimeFormat.MIN_SEC:
                float minutes = Mathf.Floor(secs / 60);
                float seconds = secs - minutes * 60;
                timerTxt.text = minutes.ToString("00") + ":" + seconds.ToString("00");
                break;
            case GameUtil.TimeFormat.SEC:
                timerTxt.text = secs.ToString("00");
                break;
            default:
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
    }

    /// <summary>
    /// Sends every seat and stake in seatBetDict as an SFS array under "bets" in one "bet"
    /// extension request. With no stakes, an empty array is still sent.
    /// </summary>
    public void SendAllBetRequest()
    {
        ISFSArray allBetArr = new SFSArray();

        foreach (KeyValuePair<string, int> k in seatBetDict)
        {
            ISFSObject obj = new SFSObject();
            obj.PutText("seat", k.Key);
            obj.PutInt("bet", k.Value);
            allBetArr.AddSFSObject(obj);
        }

        ISFSObject dt = new SFSObject();
        dt.PutSFSArray("bets", allBetArr);
        dt.PutUtfString("cmd", "bet");
        SFSConnect.Instance.SendExtensionRequest("bet", dt);
    }

    /// <summary>
    /// Sets a seat's displayed stake to the total passed in, not an increment, so callers always
    /// pass the seat's full new stake. A three-digit seat is found inside its tab, and any other
    /// seat by scene-wide name.
    /// </summary>
    private void UpdateChipsOnSeat(string seatNo, int chip)
    {
        EnableWinLabel(false);
        Button_TC act;
        int length = seatNo.Length;
        if (length == 3)
        {
            int tabId = Convert.ToInt32(seatNo.Substring(0, 1));
            GameObject triplesContainer = tripleTabManager.GetTabById(tabId);
            GameObject GetSlot = triplesContainer.transform.Find(seatNo).gameObject;
            act = GetSlot.GetComponent<Button_TC>();
            act.ValueUpdates(chip, false);
        }
        else
        {
            if (GameObject.Find(seatNo).GetComponent<Button_TC>())
            {
                act = GameObject.Find(seatNo).GetComponent<Button_TC>();
                act.ValueUpdates(chip, false);
            }
        }
    }

    /// <summary>
    /// Adds the selected chip to a seat. Example: chip 10 on seat "47" holding 20 with a limit of
    /// 100 checks 10 against the balance and 30 against the limit. Then balance drops by 10, inPlay
    /// rises by 10 and the seat shows 30. A failed check changes nothing and goes to onError.
    /// </summary>
    public void SendBetRequest(string seat, Action<Exception> onError)
    {
        if (gameState == GameUtil.GameState.COUNTDOWN)
        {
            try
            {
                int enableInPlayChips = betChipsController.curSelectedChip;
                ValidateSingleBet(enableInPlayChips, seat);
                inPlay += enableInPlayChips;
                balance -= enableInPlayChips;
                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);
                int _bet = 0;
                if (seatBetDict.ContainsKey(seat))
                {
                    _bet = seatBetDict[seat];
                }
                _bet = _bet + enableInPlayChips;
                seatBetDict[seat] = _bet;
                UpdateChipsOnSeat(seat, _bet);
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
                onError(e);
            }

        }
    }

    /// <summary>
    /// Sets a seat's stake to an absolute value. Only the difference is checked. Example: seat
    /// holds 20 and currentBet is 50, so 30 is checked against the balance and 30 + 20 against the
    /// limit. Then 20 is refunded and 50 deducted, a net cost of 30.
    /// </summary>
    public void SendBetRequest(string seat, int currentBet, Action<Exception> onError)
    {
        if (gameState == GameUtil.GameState.COUNTDOWN)
        {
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
    }

    /// <summary>
    /// Stakes the selected chip on ten seats in one row or column. For two-digit seats, row "4" is
    /// 40–49 and column "4" is 04, 14…94. For tab 3, row "4" is 340–349 and column "4" is 304,
    /// 314…394. ValidateMultiBet checks all ten seats first, so a failure leaves no partial group
    /// bet.
    /// </summary>
    public void SendBetArrayRequest(GroupBtn_TC.Section section, bool row, int tab, string name, Action<Exception> onError)
    {
        if (gameState == GameUtil.GameState.COUNTDOWN)
        {
            try
            {
                int totalBetAmount = 0;
                int enableInPlayChips = betChipsController.curSelectedChip;
                string seatName = null;
                ValidateMultiBet(section, row, tab, name);
                for (int i = 0; i < 10; i++)
                {
                    seatName = null;
                    if (row)
                    {
                        switch (section)
                        {
                            case GroupBtn_TC.Section.DOUBLE:
                                seatName = (i + (Convert.ToInt32(name) * 10)).ToString("D2");
                                break;
                            case GroupBtn_TC.Section.TRIPLE:
                                int tabId = (tab == 0) ? 0 : tab * 100;
                                seatName = (tabId + (i + Convert.ToInt32(name) * 10)).ToString("D3");
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        switch (section)
                        {
                            case GroupBtn_TC.Section.DOUBLE:
                                seatName = (i * 10 + Convert.ToInt32(name)).ToString("D2");
                                break;
                            case GroupBtn_TC.Section.TRIPLE:
                                int tabId = (tab == 0) ? 0 : tab * 100;
                                seatName = (tabId + (i * 10 + Convert.ToInt32(name))).ToString("D3");
                                break;
                            default:
                                break;
                        }
                    }
                    enableInPlayChips = betChipsController.curSelectedChip;

                    if (seatBetDict.ContainsKey(seatName))
                    {
                        enableInPlayChips += seatBetDict[seatName];
                    }
                    // Each seat gets its existing stake plus the chip, while the charge adds only
                    // the chip, so ten seats cost ten chips.
                    UpdateChipsOnSeat(seatName, enableInPlayChips); ;
                    seatBetDict[seatName] = enableInPlayChips;
                    totalBetAmount += betChipsController.curSelectedChip;
                }
                balance -= totalBetAmount;
                inPlay += totalBetAmount;
                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);

                GroupBtn_TC.RefreshInfoUI();
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
                onError(e);
            }
        }
    }

    /// <summary>
    /// Replaces this section's earlier stakes with the new random ones. The earlier total is
    /// refunded first, each new seat is checked against the limit for its name length, and seats
    /// over the limit are skipped and flagged. Example: previous 20 and three new seats at 10 each
    /// gives balance +20 −30 and inPlay +10.
    /// </summary>
    public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList)
    {
        if (gameState == GameUtil.GameState.COUNTDOWN)
        {
            // The earlier seats are cleared only when there is at least one new bet to place.
            if (betArray.Count > 0)
            {
                foreach (string item in prevBetSeatList)
                {
                    seatBetDict.Remove(item);
                    UpdateChipsOnSeat(item, 0);
                }
            }
            ISFSObject dt = new SFSObject();
            dt.PutSFSArray("bets", betArray);
            dt.PutInt("section", section);
            dt.PutInt("tab_index", tripleBetTabIndex);
            dt.PutUtfString("cmd", "randomBet");

            balance = balance + prevRandBets;
            inPlay = inPlay - prevRandBets;

            int totalAmount = 0;
            bool maxLimit = false;
            if (betArray != null && betArray.Count > 0)
            {
                foreach (SFSObject item in betArray)
                {
                    bool maxReachedForThisBet = false;
                    int chip = item.GetInt("bet");
                    string seatNo = item.GetText("seat");
                    switch (seatNo.Length)
                    {
                        case 1:
                            if (chip > singleBetLimit)
                            {
                                maxReachedForThisBet = true;
                            }
                            break;
                        case 2:
                            if (chip > doubleBetLimit)
                            {
                                maxReachedForThisBet = true;
                            }
                            break;
                        case 3:
                            if (chip > tripleBetLimit)
                            {
                                maxReachedForThisBet = true;
                            }
                            break;
                        default:
                            break;
                    }
                    if (!maxReachedForThisBet)
                    {
                        seatBetDict[seatNo] = chip;
                        UpdateChipsOnSeat(seatNo, chip);
                        totalAmount += chip;
                    }
                    else
                    {
                        maxLimit = maxReachedForThisBet;
                    }
                }
            }
            balance = balance - totalAmount;
            inPlay = inPlay + totalAmount;
            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);
            if (maxLimit)
            {
                UpdateStatusMsg(Constants_TC.MAX_LIMIT_REACHED);
            }
        }
    }

    /// <summary>
    /// Doubling a seat costs its current stake, so seats are taken in the dictionary's enumeration
    /// order while their running total fits the balance. Example: balance 50 and three seats at 20
    /// gives running totals 20, 40, 60, so two seats double and NOT_ENOUGH_POINTS shows. Seats
    /// whose doubled stake exceeds their limit are skipped, and only doubled seats are charged.
    /// </summary>
    public void SendDoubleRequest(Action<Exception> onError)
    {
        if (gameState == GameUtil.GameState.COUNTDOWN)
        {
            try
            {
                ValidateDoubleBet();
                int chipsRequired = 0;
                List<string> seatList = new List<string>();
                foreach (KeyValuePair<string, int> k in seatBetDict)
                {
                    chipsRequired = chipsRequired + k.Value;
                    if (chipsRequired <= balance)
                    {
                        seatList.Add(k.Key);
                    }
                }
                Debug.Log("chipsRequired after: " + chipsRequired);
                int doubleTotal = 0;
                bool maxReached = false;
                foreach (string seat in seatList)
                {
                    bool maxLimitRecahdForThisLoop = false;
                    int prevChips = 0;
                    if (seatBetDict.ContainsKey(seat))
                    {
                        prevChips = seatBetDict[seat];
                    }
                    int doubledChips = prevChips * 2;
                    Debug.Log("doubledChips: " + doubledChips + ",tripleBetLimit: " + tripleBetLimit);
                    switch (seat.Length)
                    {
                        case 1:
                            if (doubledChips > singleBetLimit)
                            {
                                maxLimitRecahdForThisLoop = true;
                            }
                            break;
                        case 2:
                            if (doubledChips > doubleBetLimit)
                            {
                                maxLimitRecahdForThisLoop = true;
                            }
                            break;
                        case 3:
                            if (doubledChips > tripleBetLimit)
                            {
                                maxLimitRecahdForThisLoop = true;
                            }
                            break;
                        default:
                            break;
                    }
                    if (!maxLimitRecahdForThisLoop)
                    {
                        UpdateChipsOnSeat(seat, doubledChips);
                        seatBetDict[seat] = doubledChips;
                        doubleTotal += prevChips;
                    }
                    else
                    {
                        maxReached = maxLimitRecahdForThisLoop;
                    }
                }
                Debug.Log("chipsRequired: " + chipsRequired + ", balance: " + balance);
                if (chipsRequired > balance)
                {
                    UpdateStatusMsg(Constants_TC.NOT_ENOUGH_POINTS);
                }
                // When both conditions hold, this message replaces the not-enough-points text set
                // just before.
                if (maxReached)
                {
                    UpdateStatusMsg(Constants_TC.MAX_LIMIT_REACHED);
                }
                balance -= doubleTotal;
                inPlay += doubleTotal;
                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);
            }
            catch (Exception e)
            {
                onError(e);
            }
        }
    }

    /// <summary>
    /// Swaps the current stakes for last round's snapshot. Current stakes are refunded and their
    /// seats zeroed, then each previous stake is placed and charged. Example: balance 30, current
    /// 20, previous 50 passes validation and leaves a balance of 0. Repeat is then disabled until
    /// SendClearRequest or a reset enables it again.
    /// </summary>
    public void SendRebetRequest(Action<Exception> onError)
    {
        if (gameState == GameUtil.GameState.COUNTDOWN)
        {
            try
            {
                ValidateRebet();
                int totalChips = 0;
                int requiredChips = 0;
                List<string> clearSeatList = new List<string>();
                foreach (KeyValuePair<string, int> item in seatBetDict)
                {
                    totalChips += item.Value;
                    clearSeatList.Add(item.Key);
                }
                foreach (string key in clearSeatList)
                {
                    seatBetDict[key] = 0;
                    UpdateChipsOnSeat(key, 0);
                }
                balance = balance + totalChips;
                inPlay = inPlay - totalChips;
                seatBetDict.Clear();
                foreach (KeyValuePair<string, int> item in previousBetDict)
                {
                    int chips = item.Value;
                    string seat = item.Key;
                    UpdateChipsOnSeat(seat, chips);
                    seatBetDict[seat] = chips;
                    requiredChips += chips;
                }

                balance = balance - requiredChips;
                inPlay += requiredChips;
                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);
                EnableGameButtons(GameUtil.ButtonType.REPEAT, false);                
            }
            catch (Exception e)
            {
                onError(e);
            }
        }
    }

    #endregion

    #region Validators
    /// <summary>
    /// Checks the new chips against the balance first, then the seat's total after the bet against
    /// the limit for its name length. Example: limit 100 with 95 already on seat "5" and a bet of
    /// 10 passes the balance check, but 105 throws MaxLimitReachedException. Names of other lengths
    /// have no limit.
    /// </summary>
    private void ValidateSingleBet(int bet, string seat)
    {
        int chipsRequired = bet;
        if (chipsRequired > balance)
        {
            throw new GameUtil.NotEnoughCoinsException();
        }
        else
        {
            if (seatBetDict.ContainsKey(seat))
            {
                chipsRequired += seatBetDict[seat];
            }
        }

        switch (seat.Length)
        {
            case 1:
                if(chipsRequired > singleBetLimit)
                {
                    throw new GameUtil.MaxLimitReachedException();
                }
                break;
            case 2:
                if (chipsRequired > doubleBetLimit)
                {
                    throw new GameUtil.MaxLimitReachedException();
                }
                break;
            case 3:
                if (chipsRequired > tripleBetLimit)
                {
                    throw new GameUtil.MaxLimitReachedException();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Draws its own random seats, separate from GenRandomBet's. Each seat costs the same chip, so
    /// the check passes exactly when at least one seat is requested and one chip fits within the
    /// balance plus the section's existing stakes.
    /// </summary>
    public void ValidateRandBet(int section, int randBetChip)
    {
        List<string> possibleSeats = null;
        List<string> selectedSeats = new List<string>();

        int limitL = 0;
        int limitR = 0;

        if (section == 2)
        {
            limitL = 0;
            limitR = section2Slots.Count;
            possibleSeats = new List<string>(section2Slots);
        }
        else if (section == 3)
        {
            limitL = (tripleTabManager.currentTab * 100);
            limitR = (tripleTabManager.currentTab + 1) * 100;
            possibleSeats = new List<string>();
            for (int i = limitL; i < limitR; i++)
            {
                possibleSeats.Add(section3Slots[i].ToString());
            }
        }

        int prevRandomTotal = 0;
        foreach (string num in possibleSeats)
        {
            if (seatBetDict.ContainsKey(num))
            {
                prevRandomTotal += seatBetDict[num];
            }
        }

        for (int i = 0; i < randBetChip; i++)
        {
            int rnd = Random.Range(0, possibleSeats.Count);
            string seatNo = possibleSeats[rnd];
            selectedSeats.Add(seatNo);
            possibleSeats.Remove(seatNo);
        }

        int validSeatCount = 0;
        int inPlayBalance = 0;
        foreach (string s in selectedSeats)
        {
            inPlayBalance = inPlayBalance + betChipsController.curSelectedChip;
            if (inPlayBalance <= (balance + prevRandomTotal))
                validSeatCount++;
        }

        if (validSeatCount <= 0)
            throw new GameUtil.NotEnoughCoinsException();

    }

    /// <summary>
    /// Rejects the group when ten chips exceed the balance, then checks each seat's limit through
    /// ValidateSingleBet and rethrows the first failure. The seat names are built with the same
    /// formulas as SendBetArrayRequest, so both must change together.
    /// </summary>
    public void ValidateMultiBet(GroupBtn_TC.Section section,bool row, int tab, string seatName)
    {
        int totalBetAmount = betChipsController.curSelectedChip * 10;
        string seatNumber = null;
        if (totalBetAmount > balance)
        {
            throw new GameUtil.NotEnoughCoinsException();
        }
        else
        {
            for (int i = 0; i < 10; i++)
            {
                int enableInPlayChips = betChipsController.curSelectedChip;
                seatNumber = null;
                if (row)
                {
                    switch (section)
                    {
                        case GroupBtn_TC.Section.DOUBLE:
                            seatNumber = (i + (Convert.ToInt32(seatName) * 10)).ToString("D2");
                            break;
                        case GroupBtn_TC.Section.TRIPLE:
                            int tabId =(tab==0) ? 0 : tab * 100;
                            seatNumber = (tabId + (i + Convert.ToInt32(seatName) * 10)).ToString("D3");
                            break;
                        default:
                            break;
                    }                    
                }
                else
                {
                    switch (section)
                    {
                        case GroupBtn_TC.Section.DOUBLE:
                            seatNumber = (i * 10 + Convert.ToInt32(seatName)).ToString("D2");
                            break;
                        case GroupBtn_TC.Section.TRIPLE:
                            int tabId = (tab == 0) ? 0 : tab * 100;
                            seatNumber = (tabId + (i * 10 + Convert.ToInt32(seatName))).ToString("D3");
                            break;
                        default:
                            break;
                    }
                }
                try
                {
                    ValidateSingleBet(enableInPlayChips, seatNumber);
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());                    
                    throw e;
                }
            }
        }
    }

    /// <summary>
    /// Throws when no seat could be doubled, that is, when there are no stakes or the first seat in
    /// enumeration order already costs more than the balance.
    /// </summary>
    public void ValidateDoubleBet()
    {
        int chipsRequired = 0;
        List<string> seatList = new List<string>();
        foreach (KeyValuePair<string, int> k in seatBetDict)
        {
            chipsRequired = chipsRequired + k.Value;
            if (chipsRequired <= balance)
            {
                seatList.Add(k.Key);
            }
        }
        if (seatList.Count <= 0)
        {
            throw new GameUtil.NotEnoughCoinsException();
        }
    }

    /// <summary>
    /// Repeating is allowed when last round's total fits the balance plus the stakes that will be
    /// refunded first.
    /// </summary>
    public void ValidateRebet()
    {
        int currentBalance = 0;
        foreach (KeyValuePair<string, int> item in seatBetDict)
        {
            currentBalance += item.Value;
        }
        int prevBetBalance = 0;
        foreach (KeyValuePair<string, int> item in previousBetDict)
        {
            prevBetBalance += item.Value;
        }
        if (prevBetBalance > balance + currentBalance)
        {
            throw new GameUtil.NotEnoughCoinsException();
        }
    }
    #endregion

    #region Undo Round & Undo Single Bet
    /// <summary>
    /// Refunds all of inPlay, empties seatBetDict and clears every seat button and the triple tabs.
    /// Repeat is enabled only when a previous round's snapshot exists.
    /// </summary>
    public void SendClearRequest()
    {
        if (gameState == GameUtil.GameState.COUNTDOWN)
        {
            balance += inPlay;
           
            inPlay = 0;
            UpdateInPlayChips(inPlay);
            UpdateBalance(balance);
            
            tripleTabManager.ResetTabs();

            seatBetDict.Clear();

            foreach (var item in betButtons)
            {
                item.Clear();
            }

            EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
            EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
            EnableGameButtons(GameUtil.ButtonType.REPEAT, (previousBetDict.Count > 0) ? true : false);
        }
    }

    /// <summary>
    /// Takes a chip amount back off one seat without a state check. A seat reduced to 0 keeps its
    /// entry with value 0, so SendAllBetRequest still includes it.
    /// </summary>
    public void SendClearSingleBetRequest(int lastBet, string seat)
    {        
        balance += lastBet;
        inPlay -= lastBet;
        UpdateBalance(balance);
        UpdateInPlayChips(inPlay);
        if (lastBet > 0)
        {
            int oldBalance = seatBetDict[seat];
            oldBalance -= lastBet;
            seatBetDict[seat] = oldBalance;
            OnUndo(seat, oldBalance);

            
        }
    }

    /// <summary>
    /// Finds the seat the same way UpdateChipsOnSeat does, but lets the button handle the undo with
    /// the seat's remaining stake.
    /// </summary>
    private void OnUndo(string seat, int netChips)
    {
        if (seat.Length == 3)
        {
            int tabId = Convert.ToInt32(seat.Substring(0, 1));
            GameObject triplesContainer = tripleTabManager.GetTabById(tabId);
            GameObject GetSlot = triplesContainer.transform.Find(seat).gameObject;
            Button_TC act = GetSlot.GetComponent<Button_TC>();
            act.OnUndo(netChips);
        }
        else
        {
            if (GameObject.Find(seat).GetComponent<Button_TC>())
            {
                Button_TC act = GameObject.Find(seat).GetComponent<Button_TC>();
                act.OnUndo(netChips);
            }
        }
    }

    /// <summary>
    /// Takes each listed amount off its seat and refunds the total at once. Entries that reach zero
    /// stay in seatBetDict, and Clear and Double are disabled only when the dictionary is empty.
    /// </summary>
    public void SendUndoGroupBetRequest(Dictionary<string, int> betArray)
    {
        int sub;
        int totalChips = 0;
        if (betArray != null)
        {
            if (betArray.Count > 0)
            {
                foreach (KeyValuePair<string, int> item in betArray)
                {
                    int chip = item.Value;
                    string seatNumber = item.Key;
                    totalChips = totalChips + chip;
                    sub = seatBetDict[seatNumber];
                    sub = sub - chip;
                    seatBetDict[seatNumber] = sub;
                    OnUndo(seatNumber, sub);
                }
            }
        }
        balance = balance + totalChips;
        inPlay = inPlay - totalChips;
        UpdateBalance(balance);
        UpdateInPlayChips(inPlay);
        GroupBtn_TC.RefreshInfoUI();

        if (seatBetDict.Count <= 0)
        {
            EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
            EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
        }       
    }
    #endregion

    /// <summary>
    /// Rebuilds the history keyed 0, 1, 2… in list order, the form the score card reads.
    /// </summary>
    private void UpdateSpinHistory(List<GameUtil.SpinHistory> dt)
    {
        spinHistoryDict.Clear();
        int count = 0;
        foreach (var item in dt)
        {
            spinHistoryDict.Add(count, item);
            count++;
        }
    }

    /// <summary>
    /// Sets the state directly, without ChangeState's UI work. This ends the countdown loop and
    /// makes every bet method ignore input.
    /// </summary>
    public void StopGame()
    {
        gameState = GameUtil.GameState.STOP_COUNTDOWN;
    }

    #region ClearGamePanels
    /// <summary>
    /// The triple view is returned to tab 0 after its tabs are reset, and the chip selection
    /// returns to the first chip.
    /// </summary>
    public void ClearGame()
    {
        ClearSpinHistory();
        //refresh triple tabs
        tripleTabManager.ResetTabs();
        tripleTabManager.TabClicked(0);

        seatBetDict.Clear();
        ResetBetButtons();
        betChipsController.ResetChips();
        betChipsController.SelectChip(0);
    }

    public void ClearSpinHistory()
    {
        scoreCard.Reset();
        spinHistoryDict.Clear();
    }

    /// <summary>
    /// Clears every seat button but adds up the stakes still in seatBetDict, so Clear and Double
    /// are disabled only when nothing is staked. INFO is always enabled.
    /// </summary>
    public void ResetBetButtons()
    {
        int totalPlay = 0;
        foreach (var item in betButtons)
        {
            item.Clear();
            if(seatBetDict.ContainsKey(item.seat))
            {
                totalPlay += seatBetDict[item.seat];
            }            
        }
        if(totalPlay <= 0)
        {
            EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
            EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
        }        
        EnableGameButtons(GameUtil.ButtonType.INFO, true);
    }
    #endregion
    #endregion
    /// <summary>
    /// betButtons below is static, so it is shared by every instance and survives a scene reload
    /// until INITIATED clears it.
    /// </summary>
    [Space(15)]
    internal static List<Button_TC> betButtons = new List<Button_TC>();


    /// <summary>
    /// Destroys the seven info panels InitSlotInfo created. They were instantiated without a parent
    /// and moved under infoLayer.
    /// </summary>
    void OnDestroy()
    {
        Destroy(betSlotInfoUI);
        Destroy(winSingleBetSlotInfoUI);
        Destroy(winDoubleBetSlotInfoUI);
        Destroy(winTripleBetSlotInfoRUI);
        Destroy(totalPlayInfoUI);
        Destroy(betSlotInfoRUI);
        Destroy(totalPlayInfoRUI);
    }

    //seat variables
    public Dictionary<string, int> seatBetDict = new Dictionary<string, int>();
    /// <summary>
    /// Snapshot of seatBetDict taken by UpdateResetResponse when the finished round had stakes.
    /// SendRebetRequest replays it, and SendClearRequest uses its size to decide whether Repeat is
    /// enabled.
    /// </summary>
    public Dictionary<string, int> previousBetDict = new Dictionary<string, int>();

    //ScoreCard Container
    private Dictionary<int, GameUtil.SpinHistory> spinHistoryDict = new Dictionary<int, GameUtil.SpinHistory>();

    //RandomButton Container
    [HideInInspector]
    private List<string> section2Slots = new List<string>();
    /// <summary>
    /// Holds "000" to "999" in order, so each index equals its seat number, and the random-bet
    /// methods take one 100-entry slice per tab.
    /// </summary>
    [HideInInspector]
    private List<string> section3Slots = new List<string>();
}
