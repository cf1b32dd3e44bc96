/*
 * Runs one round-based betting table in Unity. It builds the seat buttons, runs a one-second
 * countdown and keeps the player's stakes locally while betting is open. After that it plays the
 * spin and shows the winning seats. Server responses come in through the Update...Response
 * methods, which set limits, time and history, start or restart the countdown coroutine and move
 * the game along through ChangeState. Each local bet action runs only while gameState is
 * COUNTDOWN, moves money between the balance property (held on GameController) and the inPlay
 * total, and records the seat's stake in seatBetDict. When the stop-betting response arrives,
 * SendAllBetRequest sends every seat in seatBetDict in one request; the lucky-number response
 * waits for the timer to reach zero before the spin and the result display.
 */
using Aptitude;
using GameUtil;
using Sfs2X.Entities.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Requests;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Util;
using Sfs2X.Logging;
using Sfs2X.Protocol.Serialization;


//Andar Bahar Game
[RequireComponent(typeof(AudioManager_DC_AB))]
public class GameDC_AB : MonoBehaviour, GameUtil.GameCentre
{
    /// <summary>
    /// Looked up with GetComponent on every access rather than cached; the RequireComponent
    /// attribute on the class keeps the component present on the same GameObject.
    /// </summary>
    internal AudioManager_DC_AB audioManager { get { return GetComponent<AudioManager_DC_AB>(); } }
    /// <summary>
    /// Current phase. ChangeState writes it before running any entry actions, and the bet, double,
    /// triple, rebet and clear methods all do nothing unless it is COUNTDOWN. STOP_COUNTDOWN has no
    /// case in ChangeState, so reaching it only changes this field.
    /// </summary>
    GameUtil.GameState gameState;
    #region Variables - Inspector

    [Space]
    [Header("Wheel Components")]
    public WheelController_DC_AB wheelController;

    /// <summary>
    /// Of these sprites, the slot builders in this class assign andarImg, baharImg, redImg and
    /// greenImg.
    /// </summary>
    [Header("Button Components")]
    public Sprite andarImg, baharImg, redImg, greenImg, redSelectedImg, greenSelectedImg, andarSelectedImg, baharSelectedImg, wonImg, myNumberWonImg;
    [Space]
    public GameObject andarBetSlotPrefab;
    /// <summary>
    /// Two prefabs for the 100 two-digit slots. InitDoubleBetContainer picks R or G for each slot
    /// and places them in a checkerboard pattern.
    /// </summary>
    public GameObject baharBetSlotPrefab, doubleBetSlotPrefabR, doubleBetSlotPrefabG;
    [Space]
    public GameObject andarBetContainer;
    /// <summary>
    /// Parents for the generated slots. InitButtonPanels destroys their current children and
    /// refills them, and the result display finds slots inside them by name.
    /// </summary>
    public GameObject baharBetContainer, doubleBetContainer; [Space]
    [Header("Buttons")]
    public Button clearBtn;
    public Button repeatBtn;
    public Button doubleBtn;
    public Button infoBtn, tripleUpBtn;
    [Space]

    public Sprite btnEnableSprite;
    [Space]
    public Button[] leftRandomButton;

    [Space]
    [Header("Bet Chips")]

    public BetChipController_DC_AB betChipsController;



    /// <summary>
    /// Seconds left in the betting phase. UpdateInitResponse and UpdateResetResponse set it from
    /// the server, and UpdateGameTimer lowers it by whole seconds down to zero. StartCountdown and
    /// WaitForGameOver both read it to decide when betting ends and when the spin may start.
    /// </summary>
    [Space]
    [Header("Timer Components")]
    [Range(0, 180)]
    public float gameTime;
    public int gameTimeLimit;

    /// <summary>
    /// Whole-second view of gameTime; the cast truncates, so 7.9 reads as 7.
    /// </summary>
    public int gameTimeR { get { return (int)gameTime; } }
    public string gameName, gameID;


    /// <summary>
    /// Timer colours chosen by UpdateTimer: normal above 15 seconds, last chance from 15 down to
    /// just above 5, and no-bet at 5 and below.
    /// </summary>
    [Space]
    public Color normalTimeColor;
    public Color lastChanceTimeColor;
    public Color noBetTimeColor;

    /// <summary>
    /// timerProgressBg is an Image whose fillAmount grows as time runs out, scaled against 90
    /// seconds.
    /// </summary>
    public Text timerTxt;
    public Image timerProgressBg;

    [Space]

    public Text inplayTxt;
    public Text winTxt;
    public Text balanceTxt;
    public Text roomIDTxt;

    public string gameNameR
    {
        get { return gameName; }

    }
    [Space]
    [Header("StatusMsg")]



    public Text statusMsgTxt;

    /// <summary>
    /// Its GameObject is switched on and plays the StatusBlinker state whenever a non-empty status
    /// is set, and is switched off for an empty one.
    /// </summary>
    public Animator statusBlinker;



    [Space]
    public ScoreCard_DC_AB scoreCard;
    /// <summary>
    /// EnableWinFrame shows this frame for four seconds when the round pays out; winDialog below
    /// then receives the total and per-section winnings through SetWinData.
    /// </summary>
    public GameObject winFrameAnim;

    /// <summary>
    /// Active while betting is closed, covering the bet buttons. INITIATED and STOP_BETTING switch
    /// it on, COUNTDOWN switches it off, and SHOWING_RESULT lifts it again.
    /// </summary>
    [Space]
    public GameObject buttonBlocker;
    [Space]

    [Header("Info Components")]
    public Transform infoLayer;
    public Windialog_DC_AB winDialog;
    public InfoPanel_DC_AB infoPanel;

    [Space]
    public GameObject betSlotInfoPrefab;
    /// <summary>
    /// InitSlotInfo clones each of these prefabs once under infoLayer; the three win panels are
    /// extra copies of betSlotInfoPrefab.
    /// </summary>
    public GameObject totalPlayInfoPrefab;
    public GameObject betSlotInfoRPrefab;
    public GameObject totalPlayInfoRPrefab;
    [Space]
    public GameObject insuffBalanceBox, insuffBalanceBoxR;
    /// <summary>
    /// Instances created by InitSlotInfo and destroyed in OnDestroy. The two totalPlayInfo
    /// properties are static, so every instance of this class shares them, and other code reads
    /// them through the type.
    /// </summary>
    public GameObject betSlotInfoUI { get; private set; }
    public static GameObject totalPlayInfoUI { get; private set; }
    public GameObject betSlotInfoRUI { get; private set; }
    public static GameObject totalPlayInfoRUI { get; set; }
    /// <summary>
    /// Win panels placed in SHOWING_RESULT beside the winning A-row, B-row and two-digit slots;
    /// UpdateResetResponse hides them again.
    /// </summary>
    public GameObject winSingleBetSlotInfoUI { get; private set; }
    public GameObject winDoubleBetSlotInfoUI { get; private set; }
    public GameObject winBaharBetSlotInfoUI { get; private set; }
    /// <summary>
    /// PlayWinPS switches these effect objects on and moves them; it does not create them.
    /// </summary>
    [HideInInspector]
    public GameObject section1WinPS;
    [HideInInspector]
    public GameObject section2WinPS;



    #endregion

    #region Variables - Private


    /// <summary>
    /// Guards the read-modify-write of gameTime in UpdateGameTimer.
    /// </summary>
    [Space]
    private readonly object lock_ = new object();

    /// <summary>
    /// Sum of the stakes placed locally this round. Each bet action adds here what it takes from
    /// balance, and the clear and undo actions move it back. UpdateResetResponse sets it to zero
    /// without any refund.
    /// </summary>
    int inPlay;
    /// <summary>
    /// Spin results keyed 0, 1, 2... in the order the server listed them. In UpdateInitResponse,
    /// entry 0 also sets the wheel's resting position.
    /// </summary>
    private Dictionary<int, SpinHistory> spinHistoryDict = new Dictionary<int, SpinHistory>();

    /// <summary>
    /// Current stake per seat name for this round: A0 to A9, B0 to B9 and 00 to 99.
    /// SendAllBetRequest and the double, triple and rebet actions work from it, and the result
    /// display reads the winning seats' stakes from it.
    /// </summary>
    public Dictionary<string, int> seatBetDict = new Dictionary<string, int>();
    /// <summary>
    /// Snapshot of seatBetDict taken by UpdateResetResponse when a round ends with bets.
    /// SendRebetRequest replays it, and SendClearRequest enables REPEAT only while it has entries.
    /// </summary>
    public Dictionary<string, int> previousBetDict = new Dictionary<string, int>();

    /// <summary>
    /// Holds the names 00 to 99, added by InitSec2BetSlots. Random bets pick seats from a copy of
    /// this list, so the list itself never shrinks.
    /// </summary>
    [HideInInspector]
    List<string> section2Slots = new List<string>();
    /// <summary>
    /// bonusSpin notifies whether the power mode is active or not; bonusValue stores the active bonus value.
    /// </summary>
    public bool playerBonus { get { return GameController.Instance.playerBonus; } }
    public bool bonusSpin;
    public int bonusValue;
    /// <summary>
    /// Set by StartLuckyDraw before the spin and read by SHOWING_RESULT. winTotal holds the
    /// per-section winnings, and totalWinAmount is the overall sum that chooses between the win and
    /// no-win display.
    /// </summary>
    private TotalWinAmount winTotal;
    private int totalWinAmount;

    /// <summary>
    /// Two-character lucky number saved by WaitForGameOver. SHOWING_RESULT takes the B seat from
    /// its first character, the A seat from its second, and the two-digit seat from both.
    /// </summary>
    private string winNumer;
    /// <summary>
    /// singleBetLimit and doubleBetLimit is an int variable , which stores the single/double bet limit.
    /// </summary>
    int singleBetLimit, doubleBetLimit;


    #region coroutine
    /// <summary>
    /// Handles kept so that the pending result wait and the countdown can be stopped before a new
    /// one starts.
    /// </summary>
    private IEnumerator waitForGame;
    IEnumerator countdownTimerCo;
    #endregion

    #endregion

    #region Properties

    /// <summary>
    /// Reads and writes GameController.Instance.playerBalance, so each local bet, refund or server
    /// adjustment changes the shared controller value directly; UpdateBalance only refreshes the
    /// display.
    /// </summary>
    public int balance
    {
        get { return GameController.Instance.playerBalance; }
        set
        {
            GameController.Instance.playerBalance = value;
        }
    }//Manages the balance of the player


    #endregion

    /// <summary>
    /// Stores the new state first and then runs that state's entry actions. The order matters
    /// because calls made inside the switch, such as SendClearRequest and PlayMusic, test
    /// gameState.
    /// </summary>
    void ChangeState(GameState gameS)
    {
        gameState = gameS;
        switch (gameS)
        {
            // Full rebuild of the table. It registers the button listeners, disables all five
            // action buttons, recreates all 120 slots and the info panels, selects chip 0 and
            // blanks the counters. PlayMusic plays nothing in this state.
            case GameState.INITIATED:
                audioManager.Mute(false);
                audioManager.StopWheelSpin();
                infoPanel.EnablePanel(false);

                // Emptied before the slots are destroyed and rebuilt below.
                betButtons.Clear();

                // Each handler runs its action and then plays a sound. AddListener appends, so
                // each entry into INITIATED adds one more listener to each of these buttons.
                clearBtn.onClick.AddListener(() => { OnClearBtnClick(); PlayMusic(Music.UNDO); });
                doubleBtn.onClick.AddListener(() => { OnDoubleBtnClick(); PlayMusic(Music.BUTTON); });
                repeatBtn.onClick.AddListener(() => { OnRepeatBtnClick(); PlayMusic(Music.BUTTON); });
                infoBtn.onClick.AddListener(() => { OnInfoBtnClick(); PlayMusic(Music.INFO_BTN); });
                tripleUpBtn.onClick.AddListener(() => { OnTripleBtnClick(); PlayMusic(Music.BUTTON); });

                HideWinFrame();
                EnableGameButtons(ButtonType.INFO, false);
                EnableGameButtons(ButtonType.CLEAR, false);
                EnableGameButtons(ButtonType.REPEAT, false);
                EnableGameButtons(ButtonType.DOUBLE, false);
                EnableGameButtons(ButtonType.TRIPLE, false);
                wheelController.Reset();
                InitButtonPanels();
                EnableBlocker(true); //Enables a blocker over buttons

                scoreCard.Reset();
                betChipsController.ResetChips();
                betChipsController.SelectChip(0);
                InitSlotInfo();

                UpdateInPlayChips(0);
                UpdateWinChips(0);
                EnableWinLabel(false);

                winDialog.DisablePanel();

                // Shows the balance already held by GameController; UpdateInitResponse later shows
                // the server's figure.
                UpdateBalance(balance);
                UpdateStatusMsg("");
                audioManager.Mute(true);
                break;
            // Opens betting. SendClearRequest runs here with gameState already set to COUNTDOWN,
            // so any local stakes go back to balance and all seats are cleared before the blocker
            // is lifted.
            case GameState.COUNTDOWN:
                PlayMusic(Music.PLACE_BETS);
                SendClearRequest();

                EnableArrayBtn(GroupBtn_DC_AB.ButtonStateG.ENABLE);
                infoPanel.EnablePanel(false);
                ResetBetButtons();
                EnableBlocker(false);
                EnableGameButtons(ButtonType.INFO, true);



                UpdateStatusMsg(Constants_DC_AB.PLACE_YOUR_CHIPS);


                break;
            // Closes betting on the client. The blocker goes on, seat input fields and group
            // buttons are switched off, and all action buttons are disabled. The bets themselves
            // are sent later, when UpdateStopBettingResponse arrives.
            case GameState.STOP_BETTING:
                PlayMusic(Music.NO_MORE_BET);
                infoPanel.EnablePanel(false);
                EnableBlocker(true);
                DisableInputFields();




                EnableArrayBtn(GroupBtn_DC_AB.ButtonStateG.DISABLE);

                EnableGameButtons(ButtonType.INFO, false);
                EnableGameButtons(ButtonType.CLEAR, false);
                EnableGameButtons(ButtonType.REPEAT, false);
                EnableGameButtons(ButtonType.DOUBLE, false);
                EnableGameButtons(ButtonType.TRIPLE, false);


                UpdateStatusMsg(Constants_DC_AB.NO_MORE_PLAY);

                break;
            // Only clears the wheel's previous highlight; StartLuckyDraw starts the spin right
            // after entering this state.
            case GameState.SPINNING:
                wheelController.highlight.ResetResult();
                break;
            // Entered from SpinComplete. Each of the three slots tied to winNumer plays a Win
            // animation when its section paid and a Lucky animation otherwise, and the matching
            // win panels are filled. It then shows the overall win or no-win status and unlocks
            // the info and close buttons.
            case GameState.SHOWING_RESULT:

                EnableWinLabel(true);

                scoreCard.ShowSpinHistory(spinHistoryDict);
                // For winNumer "37", doubleseat is "7" and singleseat is "3", so the slots used
                // are "37" in the two-digit grid, "A7" in the A row and "B3" in the B row. Find
                // returns null when no child has the name, so winNumer must be two characters that
                // name existing slots.
                string doubleseat = winNumer.Substring(1, 1);
                string singleseat = winNumer.Substring(0, 1);
                string seatName = winNumer;
                GameObject doubleButton = doubleBetContainer.transform.Find(seatName).gameObject;
                GameObject andarButtonRight = andarBetContainer.transform.Find("A" + doubleseat).gameObject;
                GameObject baharButtonLeft = baharBetContainer.transform.Find("B" + singleseat).gameObject;
                // Offset added to the slot's position so each win panel sits up and to the right
                // of its slot.
                Vector3 pos = new Vector3(20, 50, 0);

                // A positive andarWin means the A seat paid. Its stake is read from seatBetDict
                // with the indexer, so that seat must have an entry there.
                if (winTotal.andarWin > 0)
                {
                    andarButtonRight.GetComponent<Animator>().enabled = true;
                    andarButtonRight.GetComponent<Animator>().StopPlayback();
                    andarButtonRight.GetComponent<Animator>().Play("Win");
                    string seat = andarButtonRight.GetComponent<Button_DC_AB>().seat;
                   int seatBet = seatBetDict[seat];
                    // betPriceMap is keyed by seat-name length. The panel is filled only when that
                    // length has an entry; for the A, B and two-digit seats the length is 2.
                    if (GameController.Instance.betPriceMap.ContainsKey(seat.Length))
                    {
                        winSingleBetSlotInfoUI.SetActive(true);
                        winSingleBetSlotInfoUI.transform.position = andarButtonRight.transform.position + pos;
                        winSingleBetSlotInfoUI.transform.Find("NumberTxt").GetComponent<Text>().text = seat;
                        winSingleBetSlotInfoUI.transform.Find("PlayForTxt").GetComponent<Text>().text = seatBet.ToString();
                        winSingleBetSlotInfoUI.transform.Find("WinTxt").GetComponent<Text>().text = winTotal.andarWin.ToString();
                    }
                }
                else
                {
                    // No payout on this seat; the Lucky state still marks it as the drawn slot.
                    andarButtonRight.GetComponent<Animator>().enabled = true;
                    andarButtonRight.GetComponent<Animator>().Play("Lucky");
                }


                if (winTotal.baharWin > 0)
                {
                    string seat = baharButtonLeft.GetComponent<Button_DC_AB>().seat;
                    int seatBet = seatBetDict[seat];
                    baharButtonLeft.GetComponent<Animator>().enabled = true;
                    baharButtonLeft.GetComponent<Animator>().StopPlayback();
                    baharButtonLeft.GetComponent<Animator>().Play("Win");


                    if (GameController.Instance.betPriceMap.ContainsKey(seat.Length))
                    {
                        winBaharBetSlotInfoUI.SetActive(true);
                        winBaharBetSlotInfoUI.transform.position = baharButtonLeft.transform.position + pos;
                        winBaharBetSlotInfoUI.transform.Find("NumberTxt").GetComponent<Text>().text = seat;
                        winBaharBetSlotInfoUI.transform.Find("PlayForTxt").GetComponent<Text>().text = seatBet.ToString();
                        winBaharBetSlotInfoUI.transform.Find("WinTxt").GetComponent<Text>().text = winTotal.baharWin.ToString();
                    }
                }
                else
                {
                    baharButtonLeft.GetComponent<Animator>().enabled = true;
                    baharButtonLeft.GetComponent<Animator>().Play("Lucky");

                }


                if (winTotal.doubleWin > 0)
                {
                    string seat = doubleButton.GetComponent<Button_DC_AB>().seat;
                    int seatBet = seatBetDict[seat];
                    doubleButton.GetComponent<Animator>().enabled = true;
                    doubleButton.GetComponent<Animator>().StopPlayback();
                    doubleButton.GetComponent<Animator>().Play("Win");
                    // For a paying two-digit slot, the first child of child 0 is switched on;
                    // otherwise it is switched off. The number label (child 1) turns black in both
                    // cases.
                    doubleButton.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                    doubleButton.transform.GetChild(1).GetComponent<Text>().color = Color.black;
                    if (GameController.Instance.betPriceMap.ContainsKey(seat.Length))
                    {
                        winDoubleBetSlotInfoUI.SetActive(true);
                        winDoubleBetSlotInfoUI.transform.position = doubleButton.transform.position + pos;
                        winDoubleBetSlotInfoUI.transform.Find("NumberTxt").GetComponent<Text>().text = seat;
                        winDoubleBetSlotInfoUI.transform.Find("PlayForTxt").GetComponent<Text>().text = seatBet.ToString();
                        winDoubleBetSlotInfoUI.transform.Find("WinTxt").GetComponent<Text>().text = winTotal.doubleWin.ToString();
                    }
                }
                else
                {
                    doubleButton.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                    doubleButton.transform.GetChild(1).GetComponent<Text>().color = Color.black;
                    doubleButton.GetComponent<Animator>().enabled = true;
                    doubleButton.GetComponent<Animator>().Play("Lucky");

                }

                // Only the overall total decides the win frame, wheel animation, WIN sound and
                // dialog; the per-section values above only drive the slot panels.
                if (totalWinAmount > 0)
                {
                    EnableWinFrame();
                    EnableWinLabel(true);
                    wheelController.ShowWinAnim(true);
                    UpdateStatusMsg(Constants_DC_AB.YOU_WIN);
                    PlayMusic(Music.WIN);
                    winDialog.SetWinData(totalWinAmount, winTotal);
                }
                else
                {
                    UpdateStatusMsg(Constants_DC_AB.GOOD_LUCK_NEXT);
                    wheelController.ShowWinAnim(false);
                }

                // Lifts the blocker so the player can look at the result; bet actions stay
                // inactive because gameState is not COUNTDOWN.
                buttonBlocker.SetActive(false);
                UIManager.Instance.header.EnableCloseGameBtn(true);
                EnableGameButtons(ButtonType.INFO, true);
                break;
        }
    }

    /// <summary>
    /// Shows the frame and hides it after four seconds. Invoke finds HideWinFrame by its name
    /// string, so renaming that method would leave the frame showing.
    /// </summary>
    private void EnableWinFrame()
    {
        winFrameAnim.SetActive(true);
        Invoke("HideWinFrame", 4.0f);
    }
    private void HideWinFrame()
    {
        winFrameAnim.SetActive(false);
    }


    /// <summary>
    /// Finds every GroupBtn_DC_AB in the scene on each call, not only those under this object, and
    /// sets all of them to the same state.
    /// </summary>
    public void EnableArrayBtn(GroupBtn_DC_AB.ButtonStateG state)
    {
        GroupBtn_DC_AB[] groupBtn = FindObjectsOfType<GroupBtn_DC_AB>();
        foreach (GroupBtn_DC_AB item in groupBtn)
        {
            item.UpdateState(state);
        }
    }

    /// <summary>
    /// Walks the static betButtons list, so it reaches whatever buttons are registered there.
    /// </summary>
    internal void DisableInputFields()
    {
        foreach (var btn in betButtons)
        {
            btn.DisableInputField();
        }
    }

    private void EnableBlocker(bool v)
    {
        buttonBlocker.SetActive(v);
    }



    /// <summary>
    /// Entry point: stores the game id and runs the INITIATED rebuild. Betting opens only once
    /// UpdateInitResponse moves the game on.
    /// </summary>
    public void InitGame(string gID)
    {
        gameID = gID;
        ChangeState(GameState.INITIATED);
    }




    /// <summary>
    /// Order: the three slot grids first, then the random-bet buttons for section 2, then the
    /// section-2 seat names that random bets draw from.
    /// </summary>
    private void InitButtonPanels()
    {
        InitAndarBetContainer();
        InitBaharBetContainer();
        InitDoubleBetContainer();

        InitRandomBetUI(leftRandomButton, 2);



        InitSec2BetSlots();

    }

    /// <summary>
    /// Rebuilds the ten A slots. Destroy removes the old children at the end of the frame, not
    /// immediately.
    /// </summary>
    public void InitAndarBetContainer()
    {
        foreach (Transform child in andarBetContainer.transform)
        {
            Destroy(child.gameObject);
        }
        // Slot i gets the name and seat "A" + i, so A0 to A9; that seat string is the key used in
        // seatBetDict and by GameObject.Find. Child 1 shows the digit, child 2 (the stake label)
        // starts empty and child 0 starts hidden.
        for (int i = 0; i < 10; i++)
        {
            var obj = Instantiate(andarBetSlotPrefab);
            obj.transform.SetParent(andarBetContainer.transform);
            obj.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

            obj.GetComponent<Button_DC_AB>().buttonSection = Button_DC_AB.ButtonSection.ANDAR;
            obj.GetComponent<Button_DC_AB>().InitButton();

            obj.GetComponent<Button_DC_AB>().DisableInputField();
            obj.GetComponent<Image>().sprite = andarImg;
            obj.GetComponent<Animator>().enabled = false;
            obj.transform.GetChild(0).gameObject.SetActive(false);
            obj.transform.GetChild(1).GetComponent<Text>().text = i.ToString();
            obj.transform.GetChild(2).GetComponent<Text>().text = string.Empty;
            obj.name = "A" + i.ToString();
            obj.GetComponent<Button_DC_AB>().seat = "A" + i.ToString();
        }

    }

    /// <summary>
    /// Same build as the A row, using the B prefab and sprite, giving seats B0 to B9.
    /// </summary>
    public void InitBaharBetContainer()
    {
        foreach (Transform child in baharBetContainer.transform)
        {
            Destroy(child.gameObject);
        }
        for (int i = 0; i < 10; i++)
        {
            var obj = Instantiate(baharBetSlotPrefab);
            obj.transform.SetParent(baharBetContainer.transform);
            obj.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

            obj.GetComponent<Button_DC_AB>().buttonSection = Button_DC_AB.ButtonSection.BAHAR;
            obj.GetComponent<Button_DC_AB>().InitButton();

            obj.GetComponent<Button_DC_AB>().DisableInputField();
            obj.GetComponent<Image>().sprite = baharImg;
            obj.GetComponent<Animator>().enabled = false;

            obj.transform.GetChild(0).gameObject.SetActive(false);
            obj.transform.GetChild(1).GetComponent<Text>().text = i.ToString();
            obj.transform.GetChild(2).GetComponent<Text>().text = string.Empty;
            obj.name = "B" + i.ToString();
            obj.GetComponent<Button_DC_AB>().seat = "B" + i.ToString();
        }

    }

    /// <summary>
    /// Builds 100 two-digit slots, 00 to 99, in a checkerboard of the red and green prefabs. Red
    /// slots also get redBtn set and a magenta number label; green ones get a green label.
    /// </summary>
    public void InitDoubleBetContainer()
    {

        foreach (Transform child in doubleBetContainer.transform)
        {
            Destroy(child.gameObject);
        }

        string currColor = string.Empty;
        for (int i = 0; i < 100; i++)
        {
            // currColor flips at each multiple of 10. It is "red" for 0 to 9, 20 to 29 and so on,
            // and empty for 10 to 19, 30 to 39 and so on, which swaps the even/odd colour from one
            // row of ten to the next.
            if (i % 10 == 0)
            {
                if (currColor == string.Empty)
                {
                    currColor = "red";
                }
                else
                {
                    currColor = string.Empty;
                }
            }

            GameObject obj = null;

            // In rows where currColor is empty, even numbers get red, so 10 is red and 11 green.
            // In the other rows even numbers get green, so 0 is green and 1 red.
            if (currColor == string.Empty)
            {
                if (i % 2 == 0)
                {
                    obj = Instantiate(doubleBetSlotPrefabR);
                    obj.GetComponent<Button_DC_AB>().redBtn = true;
                    obj.GetComponent<Image>().sprite = redImg;
                    obj.transform.GetChild(1).GetComponent<Text>().color = new Color32(255, 0, 255, 255);
                }
                else
                {
                    obj = Instantiate(doubleBetSlotPrefabG);
                    obj.GetComponent<Image>().sprite = greenImg;
                    obj.transform.GetChild(1).GetComponent<Text>().color = new Color32(50, 200, 50, 255);
                }
            }
            else
            {
                if (i % 2 == 0)
                {
                    obj = Instantiate(doubleBetSlotPrefabG);
                    obj.GetComponent<Image>().sprite = greenImg;
                    obj.transform.GetChild(1).GetComponent<Text>().color = new Color32(50, 200, 50, 255);
                }
                else
                {
                    obj = Instantiate(doubleBetSlotPrefabR);
                    obj.GetComponent<Button_DC_AB>().redBtn = true;
                    obj.GetComponent<Image>().sprite = redImg;
                    obj.transform.GetChild(1).GetComponent<Text>().color = new Color32(255, 0, 255, 255);
                }
            }




            obj.transform.SetParent(doubleBetContainer.transform);
            obj.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

            obj.GetComponent<Button_DC_AB>().buttonSection = Button_DC_AB.ButtonSection.DOUBLE;
            obj.GetComponent<Button_DC_AB>().InitButton();

            obj.GetComponent<Button_DC_AB>().DisableInputField();
            obj.transform.GetChild(0).gameObject.SetActive(false);
            obj.transform.GetChild(1).GetComponent<Text>().text = i.ToString();
            obj.transform.GetChild(2).GetComponent<Text>().text = string.Empty;
            obj.transform.GetChild(1).GetComponent<Outline>().enabled = true;
            // D2 pads to two digits, so slot 5 is named "05" and has seat "05". These names must
            // match the entries in section2Slots and the strings built by SendBetArrayRequest.
            obj.name = i.ToString("D2");
            obj.GetComponent<Button_DC_AB>().seat = i.ToString("D2");
        }
    }

    /// <summary>
    /// Creates one hidden copy of each info prefab under infoLayer: a hover panel and three win
    /// panels from betSlotInfoPrefab, plus the R variant and the two total panels.
    /// </summary>
    public void InitSlotInfo()
    {
        betSlotInfoUI = Instantiate(betSlotInfoPrefab);
        betSlotInfoUI.SetActive(false);
        betSlotInfoUI.transform.SetParent(infoLayer.transform);
        betSlotInfoUI.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

        winSingleBetSlotInfoUI = Instantiate(betSlotInfoPrefab);
        winSingleBetSlotInfoUI.SetActive(false);
        winSingleBetSlotInfoUI.transform.SetParent(infoLayer.transform);
        winSingleBetSlotInfoUI.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

        winBaharBetSlotInfoUI = Instantiate(betSlotInfoPrefab);
        winBaharBetSlotInfoUI.SetActive(false);
        winBaharBetSlotInfoUI.transform.SetParent(infoLayer.transform);

        winDoubleBetSlotInfoUI = Instantiate(betSlotInfoPrefab);
        winDoubleBetSlotInfoUI.SetActive(false);
        winDoubleBetSlotInfoUI.transform.SetParent(infoLayer.transform);
        winDoubleBetSlotInfoUI.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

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
    /// Moves effect 1 or 2 to the given transform's position and re-parents it under this object
    /// with unit scale; any other index does nothing. Setting transform.parent keeps the world
    /// position that was just set.
    /// </summary>
    public void PlayWinPS(Transform parent, int index)
    {
        switch (index)
        {
            case 1:
                section1WinPS.SetActive(true);
                section1WinPS.transform.position = parent.position;
                section1WinPS.transform.parent = transform;
                section1WinPS.transform.localScale = new Vector3(1, 1, 1);
                break;
            case 2:
                section2WinPS.SetActive(true);
                section2WinPS.transform.position = parent.position;
                section2WinPS.transform.parent = transform;
                section2WinPS.transform.localScale = new Vector3(1, 1, 1);
                break;
        }

    }

    /// <summary>
    /// Scene-wide lookup by GameObject name. Slot names equal their seat strings, so "A3" or "07"
    /// returns its slot; the result is null when no active object has the name.
    /// </summary>
    public GameObject GetSeatBySeatNo(string seatNo)
    {
        return GameObject.Find(seatNo);
    }



    /// <summary>
    /// randButton is copied into a local on each iteration so that each lambda captures its own
    /// button. Every listener passes the same section value.
    /// </summary>
    private void InitRandomBetUI(Button[] randButtons, int section)
    {
        for (int i = 0; i < randButtons.Length; i++)
        {

            Button randButton = randButtons[i];
            randButtons[i].onClick.AddListener(() => { PlayMusic(GameUtil.Music.BUTTON); RandBet(section, randButton.GetComponent<RandomButton_DC_AB>().totalButtons, randButton); });
        }
    }


    /// <summary>
    /// Runs GenRandomBet and turns its status into a message: FULL shows nothing, while PARTIAL and
    /// NONE both show NOT_ENOUGH_POINTS. Exceptions during generation are reported separately
    /// through OnError.
    /// </summary>
    public void RandBet(int section, int randomChip, Button button)
    {
        GameUtil.RandomBet status = GenRandomBet(section, randomChip, OnError);

        bool buttonEnable = false, showInfo = false;
        switch (status)
        {
            case GameUtil.RandomBet.FULL:
                buttonEnable = true;
                break;
            case GameUtil.RandomBet.PARTIAL:
                buttonEnable = true;
                showInfo = true;

                break;
            case GameUtil.RandomBet.NONE:
                buttonEnable = false;


                break;
        }

        if (!buttonEnable || showInfo)
        {
            UpdateStatusMsg(Constants_DC_AB.NOT_ENOUGH_POINTS);
        }

    }

    /// <summary>
    /// Picks chip distinct seats at random from section 2 and builds one entry per seat at the
    /// selected chip value. It skips entries whose running cost would exceed balance plus the
    /// refund of the section's current stakes. The entries then go to SendRandomBetRequest, which
    /// replaces those old stakes.
    /// </summary>
    public RandomBet GenRandomBet(int section, int chip, Action<System.Exception> onError)
    {
        int includeChipVal = 0;
        ISFSArray betArray = new SFSArray();
        int prevRandomBet = 0;
        try
        {
            // Throws NotEnoughCoinsException when not even one chip fits; the catch below passes
            // it to onError, and no request is made.
            ValidateRandBet(section, chip);

            List<string> sec2SeatsList = null;
            List<string> currSeats = new List<string>();
            int slotCount = 0;
            // Only section 2 fills sec2SeatsList; the random buttons set up in InitRandomBetUI
            // always pass 2.
            if (section == 2)
            {
                slotCount = section2Slots.Count;
                sec2SeatsList = new List<string>(section2Slots);
            }

            List<string> prevBetSeatList = new List<string>();
            // prevRandomBet adds up the stakes already on section-2 seats. Those seats are listed
            // so SendRandomBetRequest can clear them and refund the sum before placing the new
            // bets.
            foreach (string seat in sec2SeatsList)
            {
                if (seatBetDict.ContainsKey(seat))
                {
                    prevRandomBet += seatBetDict[seat];
                    prevBetSeatList.Add(seat);
                }
            }

            // Each pick is removed from the copy, which keeps the seats distinct: with 100 names
            // and chip 5, five different seats are chosen.
            for (int i = 0; i < chip; i++)
            {
                int random = UnityEngine.Random.Range(0, sec2SeatsList.Count);
                string seatName = sec2SeatsList[random];
                currSeats.Add(seatName);
                sec2SeatsList.Remove(seatName);
            }

            foreach (string seatName in currSeats)
            {
                includeChipVal += betChipsController.curSelectedChip;
                // Example: chip value 10, balance 30, no earlier stakes, five seats. The running
                // costs are 10, 20 and 30 for the first three, which are added; 40 and 50 for the
                // last two, which are not.
                if (includeChipVal <= balance + prevRandomBet)
                {
                    ISFSObject payload = new SFSObject();
                    payload.PutText("seat", seatName);
                    payload.PutInt("bet", betChipsController.curSelectedChip);
                    betArray.AddSFSObject(payload);
                }
            }
            SendRandomBetRequest(section, betArray, prevRandomBet, prevBetSeatList);


        }
        catch (Exception e)
        {
            onError(e);
        }
        // The status is worked out after SendRandomBetRequest, reading the balance property again
        // as that method left it; PARTIAL means at least one entry was built.
        if (includeChipVal <= balance + prevRandomBet)
        {
            return RandomBet.FULL;
        }
        else if (betArray.Count > 0)
        {
            return RandomBet.PARTIAL;
        }

        return RandomBet.NONE;

    }

    /// <summary>
    /// Appends "00" through "99" to section2Slots each time it runs.
    /// </summary>
    private void InitSec2BetSlots()
    {
        for (int i = 0; i < 100; i++)
        {
            section2Slots.Add(i.ToString("D2"));
        }
    }

    /// <summary>
    /// Maps MaxLimitReachedException to the max-limit message and any other exception type to the
    /// not-enough-points message, shown both in the status bar and in an alert popup.
    /// </summary>
    public void OnError(Exception e)
    {
        if (e is MaxLimitReachedException)
        {
            UpdateStatusMsg(Constants_DC_AB.MAX_LIMIT_REACHED);

            UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants_DC_AB.MAX_LIMIT_REACHED);

        }
        else
        {
            UpdateStatusMsg(Constants_DC_AB.NOT_ENOUGH_POINTS);

            UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants_DC_AB.NOT_ENOUGH_POINTS);

        }
    }

    /// <summary>
    /// Enabling swaps in btnEnableSprite and sets interactable; disabling only clears interactable
    /// and keeps whatever sprite the button has.
    /// </summary>
    public void EnableGameButtons(ButtonType buttonType, bool enable)
    {
        switch (buttonType)
        {
            case ButtonType.CLEAR:
                if (enable)
                {
                    clearBtn.GetComponent<Image>().sprite = btnEnableSprite;
                }
                clearBtn.interactable = enable;
                break;
            case ButtonType.REPEAT:
                if (enable)
                {
                    repeatBtn.GetComponent<Image>().sprite = btnEnableSprite;
                }
                repeatBtn.interactable = enable;
                break;
            case ButtonType.DOUBLE:
                if (enable)
                {
                    doubleBtn.GetComponent<Image>().sprite = btnEnableSprite;
                }
                doubleBtn.interactable = enable;
                break;
            case ButtonType.TRIPLE:
                if (enable)
                {
                    tripleUpBtn.GetComponent<Image>().sprite = btnEnableSprite;
                }
                tripleUpBtn.interactable = enable;
                break;
            case ButtonType.INFO:
                if (enable)
                {
                    infoBtn.GetComponent<Image>().sprite = btnEnableSprite;
                }
                infoBtn.interactable = enable;
                break;
        }

    }

    /// <summary>
    /// Button handlers: each one calls the matching request method, passing OnError where that
    /// method reports failures.
    /// </summary>
    void OnClearBtnClick()
    {
        SendClearRequest();
    }

    void OnDoubleBtnClick()
    {
        SendDoubleRequest(OnError);
    }

    void OnRepeatBtnClick()
    {
        SendRebetRequest(OnError);
    }

    void OnInfoBtnClick()
    {
        infoPanel.EnablePanel(true);
    }

    public void OnTripleBtnClick()
    {
        SendTripleRequest(OnError);
    }



    void UpdateInPlayChips(int data)
    {
        inplayTxt.text = data.ToString();
    }

    void UpdateWinChips(int data)
    {
        winTxt.text = data.ToString();
    }

    void EnableWinLabel(bool enable)
    {
        winTxt.enabled = enable;
    }

    /// <summary>
    /// Refreshes the balance label if one is assigned and passes the amount to UIManager; it does
    /// not assign the balance property.
    /// </summary>
    void UpdateBalance(int data)
    {
        if (balanceTxt)
        {
            balanceTxt.text = data.ToString();
        }
        UIManager.Instance.UpdateBalance(data);

    }

    /// <summary>
    /// Inserts "AB" in the middle of the id. "1234" becomes "12AB34". For "12345", half the length
    /// is 2 by integer division, giving "12AB345". A one-character id "7" becomes "7AB".
    /// </summary>
    public void UpdateRoomID(string roomid)
    {
        if (roomid.Length >= 2)
        {
            int partition = roomid.Length / 2;
            string firstPart = roomid.Substring(0, partition);
            string secondPart = roomid.Substring(partition, roomid.Length - partition);
            roomid = firstPart + "AB" + secondPart;
        }
        else
        {
            roomid = roomid + "AB";
        }
        if (roomIDTxt)
        {
            roomIDTxt.text = roomid;
        }
    }

    /// <summary>
    /// An empty message only hides the blinker and leaves the previous text in statusMsgTxt; any
    /// other text replaces it and restarts the blink.
    /// </summary>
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

    /// <summary>
    /// Waits frame by frame until the countdown has brought gameTime to zero, so the result never
    /// starts before betting time is over. It then shows the win amount or blanks the label, saves
    /// the lucky number for SHOWING_RESULT and starts the draw.
    /// </summary>
    IEnumerator WaitForGameOver(string lucky, int winAmount, TotalWinAmount totalWin, bool hasWin, int balance)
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
            winTxt.text = String.Empty;
        }

        winNumer = lucky;
        StartLuckyDraw(lucky, winAmount, totalWin);
    }


    /// <summary>
    /// Activates wheel which spins and stops lucky number.
    /// </summary>
    /// <param name="winNum">Stores lucky number.</param>
    void StartLuckyDraw(string winNum, int winAmount, TotalWinAmount totalW)
    {
        // Stored before the spin because SHOWING_RESULT reads them once SpinComplete is called.
        winTotal = totalW;
        totalWinAmount = winAmount;
        ChangeState(GameState.SPINNING);
        wheelController.StartSpin(winNum, bonusSpin, bonusValue);
    }

    /// <summary>
    /// Called when the spin has finished; moves the game to SHOWING_RESULT.
    /// </summary>
    internal void SpinComplete()
    {
        ChangeState(GameState.SHOWING_RESULT);
    }

    #region AUDIO

    /// <summary>
    /// All sounds go through here and are dropped while gameState is INITIATED.
    /// </summary>
    public void PlayMusic(Music music)
    {
        if (gameState != GameState.INITIATED)
        {
            audioManager.PlayMusic(music);
        }
    }

    #endregion


    /// <summary>
    /// Deducts a server-side adjustment. If balance alone covers it, it is simply subtracted. If
    /// only balance plus the local stakes cover it, a popup appears, the stakes are refunded and
    /// cleared (only during COUNTDOWN), and then it is subtracted. Example: balance 50, inPlay 100,
    /// deduction 80 gives 150 after the refund and 70 after the deduction. If neither condition
    /// holds, nothing is subtracted.
    /// </summary>
    public void UpdateAdjustPointResponse(int data)
    {
        if (balance >= data)
        {
            balance -= data;
        }
        else if (balance < data && balance + inPlay >= data)
        {

            Aptitude.UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, "Insufficient Balance..\nContact admin.");

            SendClearRequest();
            balance -= data;

        }

        UpdateBalance(balance);
        Debug.Log(data);
        UpdateStatusMsg("Rs." + data + " has been deducted from your balance.");
    }


    /// <summary>
    /// Adds a server-side credit straight to the shared balance and reports it in the status bar.
    /// </summary>
    public void UpdateTransferPointResponse(int data)
    {
        balance += data;
        UpdateBalance(balance);
        Debug.Log(data);
        UpdateStatusMsg("Rs." + data + " has been added to your balance.");
    }
    /// <summary>
    /// Starts the game by updating the timer and the wheel, and shows the spin history (if any).
    /// </summary>
    /// <param name="balance">Balance.</param>
    /// <param name="inplay">Inplay.</param>
    /// <param name="roomID">RoomID.</param>
    /// <param name="gTime">Timer.</param>
    /// <param name="rules">Rules.</param>
    /// <param name="singleBetL">Maximum amount that could be placed on a single seat</param>
    /// <param name="doubleBetL">Maximum amount that could be placed on a double seat</param>
    /// <param name="tripleBetL">Maximum amount that could be placed on a triple seat</param>
    /// <param name="powerSpinM">isPowerMode</param>
    /// <param name="powerSpinV">powerBonusValue</param>
    /// <param name="spinHistory">Array of spin_history, showing 10 spin results to show_history block /winners block.</param>
    /// <param name="gameStarted">boolean value to check whether the game has been started or not.</param>
    public void UpdateInitResponse(int balance, int inplay, string roomID, int gTime, string rules,
    int singleBetL, int doubleBetL, int tripleBetL, bool powerSpinM, int powerSpinV, List<SpinHistory> spinHistory, bool gameStarted)
    {
        // Limits used by each validation and by the double, triple and random-bet paths.
        singleBetLimit = singleBetL;
        doubleBetLimit = doubleBetL;
        gameTime = gTime;

        // History entries get keys 0, 1, 2... in list order; only entry 0 sets the wheel's resting
        // position.
        int count = 0;
        spinHistoryDict.Clear();
        foreach (SpinHistory item in spinHistory)
        {
            string winNum = item.luckyNo;
            spinHistoryDict.Add(count, item);

            if (count == 0)
            {
                wheelController.SetWinPos(winNum);
            }
            count++;
        }


        scoreCard.ShowSpinHistory(spinHistoryDict);

        // Joining with 5 seconds or less goes straight to STOP_BETTING. Otherwise COUNTDOWN opens
        // betting, which also clears any local stakes.
        if (gameTime <= 5f)
        {
            ChangeState(GameState.STOP_BETTING);
        }
        else
        {
            ChangeState(GameState.COUNTDOWN);
        }

        // balance here is the parameter, which hides the property, so the server's figure is shown
        // but not written to GameController. inplay likewise only updates the label; the inPlay
        // field is left as it was.
        UpdateBalance(balance);
        UpdateRoomID(roomID);
        UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);
        UpdateInPlayChips(inplay);

        // Without power mode, bonusValue falls back to 1, and that value goes to the wheel with
        // the next spin.
        bonusSpin = powerSpinM;
        bonusValue = bonusSpin ? powerSpinV : 1;

        UpdateBalance(balance);

        // Starts a new countdown coroutine. StartCountdown stops on its own once gameTime reaches
        // 0 or the state leaves COUNTDOWN and STOP_BETTING.
        countdownTimerCo = StartCountdown();
        StartCoroutine(countdownTimerCo);

    }

    /// <summary>
    /// This is responsible for showing the lucky number and showing the spin history(if any) after the spin is completed.
    /// </summary>
    /// <param name="luckyNumber">Lucky number,which will be the winning bet.</param>
    /// <param name="hasWin">boolean value to check whether the round has a winning bet.</param>
    /// <param name="winAmount">Total amount won in this round</param>
    /// <param name="totalWinValue">contains Andar, Bahar and double amount won</param>
    /// <param name="spinHistory">Array of spin_history,showing 10 results in the show_history block/winners block.</param>
    /// <param name="bal">Balance</param>
    /// <param name="gID">GameID</param>
    /// <param name="powerSpinM">boolean value to check whether power mode is active or not</param>
    /// <param name="powerSpinV">PowerBonus value</param>
    public void UpdateLuckyResponse(string luckyNumber, bool hasWin, int winAmount,
        TotalWinAmount totalWinValue, List<SpinHistory> spinHistory, int bal, string gID, bool powerSpinM, int powerSpinV)
    {

        // Unlike UpdateInitResponse, this takes bonusValue as sent, even when power mode is off.
        bonusSpin = powerSpinM;
        bonusValue = powerSpinV;
        UpdateSpinHistory(spinHistory);

        // Stops any earlier wait so that only one pending result can start a spin.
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


    /// <summary>
    /// Betting Response
    /// </summary>
    /// <param name="dt"></param>
    /// <param name="bal"></param>
    /// <param name="betInplay"></param>
    public void UpdateBettingResponse(ISFSObject dt, int bal, int betInplay)
    {

    }

    /// <summary>
    /// Double Response
    /// </summary>
    /// <param name="bal"></param>
    /// <param name="betInplay"></param>
    /// <param name="seatsChipsDoubeArr"></param>
    public void UpdateDoubleResponse(int bal, int betInplay, ISFSArray seatsChipsDoubeArr)
    {

    }

    /// <summary>
    /// Clear Response
    /// </summary>
    /// <param name="bal"></param>
    /// <param name="betInplay"></param>
    public void UpdateClearResponse(int bal, int betInplay)
    {
        // Shows the server's figures, then ClearGame wipes the history, local stakes, seat
        // displays and chip selection.
        UpdateBalance(bal);
        UpdateInPlayChips(betInplay);
        ClearGame();
    }

    /// <summary>
    /// Stop Response
    /// </summary>
    /// <param name="cmd"></param>
    /// <param name="obj"></param>
    public void UpdateStopResponse(string cmd, SFSObject obj)
    {
    }

    /// <summary>
    /// Stores the power mode and value for the next StartLuckyDraw; nothing is redrawn here.
    /// </summary>
    public void UpdateBonusResponse(bool powerMode, int powerValue)
    {
        bonusSpin = powerMode;
        bonusValue = powerValue;

    }

    /// <summary>
    /// Starts a new round. It snapshots the finished round's stakes for REPEAT, hides the win
    /// panels, sets the new time, reopens betting and restarts the countdown.
    /// </summary>
    public void UpdateResetResponse(string roomID, int gTime)
    {
        if (countdownTimerCo != null)
        {
            StopCoroutine(countdownTimerCo);
        }
        // Created here but started only at the end, after the state has become COUNTDOWN, so the
        // loop's state check passes on entry.
        countdownTimerCo = StartCountdown();

        UpdateBalance(balance);
        // inPlay is zeroed before ChangeState(COUNTDOWN), so the SendClearRequest inside that
        // state change refunds nothing; the finished round's stakes do not return to balance.
        inPlay = 0;


        // Copies the stakes into previousBetDict before they are cleared below, so REPEAT can
        // replay them. A round with no bets keeps the older snapshot.
        if (seatBetDict.Count > 0)
        {
            EnableGameButtons(ButtonType.REPEAT, true);
            previousBetDict.Clear();
            foreach (KeyValuePair<string, int> item in seatBetDict)
            {

                previousBetDict.Add(item.Key, item.Value);

            }
        }

        ResetBetButtons();

        winSingleBetSlotInfoUI.SetActive(false);
        winBaharBetSlotInfoUI.SetActive(false);
        winDoubleBetSlotInfoUI.SetActive(false);

        UpdateRoomID(roomID);
        gameTime = gTime;
        UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);
        GameController.Instance.lagProcessed = false;
        ChangeState(GameState.COUNTDOWN);
        wheelController.ShowBonusOnReset();

        seatBetDict.Clear(); //Clear Locale 
        UpdateInPlayChips(inPlay);

        // Stopping the enumerator before it has started does nothing; StartCoroutine then runs it
        // from the beginning.
        StopCoroutine(countdownTimerCo);
        StartCoroutine(countdownTimerCo);
    }

    public void UpdateHistoryResponse(string cmd, SFSObject obj)
    {
    }

    public void UpdateBetSavedResponse(GameHistory ticketData, int balance, string ticketID, string nextSpinHis)
    {


    }
    /// <summary>
    /// Not For Andar Bahar
    /// </summary>
    /// <param name="ticketID"></param>
    /// <param name="bal"></param>
    public void UpdateClaimTicketResponse(string ticketID, int bal)
    {

    }


    /// <summary>
    /// Not for Andar bahar
    /// </summary>
    /// <param name="autoC"></param>
    public void UpdateAutoClaimResponse(bool autoC)
    {

    }


    /// <summary>
    /// Not for Andar Bahar
    /// </summary>
    /// <param name="bal"></param>
    public void UpdateClaimTodayTicketResponse(int bal)
    {

    }


    /// <summary>
    /// Not for ANdar Bahar
    /// </summary>
    /// <param name="cmd"></param>
    /// <param name="obj"></param>
    public void UpdateNotClaimedResponse(string cmd, SFSObject obj)
    {

    }

    /// <summary>
    /// Not for Andar Bahar
    /// </summary>
    /// <param name="tid"></param>
    /// <param name="balance"></param>
    public void UpdateDeleteResponse(string tid, int balance)
    {

    }
    /// <summary>
    /// UpdateRebetResponse will trigger after rebet command. It will store the last game bets in seat_bet_dict and update it at each seat. 
    /// </summary>
    /// <param name="seatsChipsArr">Array of bet_history containing the seat_no and it's bet_amount.</param>
    /// <param name="bal">Balance.</param>
    /// <param name="betInplay">InPlay</param>
    public void UpdateRebetResponse(ISFSArray seatsChipsArr, int bal, int betInplay)
    {
        // The server's per-seat totals replace the local ones. Remove followed by Add means a seat
        // listed twice keeps its last entry. Only the labels change here, not the shared balance
        // property.
        if (seatsChipsArr != null && seatsChipsArr.Count > 0)
        {
            foreach (SFSObject item in seatsChipsArr)
            {
                string seatNo = item.GetText("seat");
                int bet = item.GetInt("bet");

                UpdateChipsOnSeat(seatNo, bet);
                seatBetDict.Remove(seatNo);
                seatBetDict.Add(seatNo, bet);
            }
        }

        UpdateBalance(bal);
        UpdateInPlayChips(betInplay);
    }

    public void UpdateClrSbResponse(int bal, string seatNo, int lastBet, int betInplay)
    {

    }

    /// <summary>
    /// bet will trigger after every myBets. It will store the previous game bet in seat_bet_dict and update it at each seat. 
    /// </summary>
    /// <param name="bets">Array of bet_history containing the seat_no and it's bet_amount.</param>
    /// <param name="betInplay">InPlay</param>
    /// <param name="bal">Balance.</param>
    public void UpdateBetArrResponse(ISFSArray bets, int betInplay, int bal)
    {
        // Replaces local stakes with the server's per-seat values in the same way, then refreshes
        // the group info panels.
        if (bets != null && bets.Count > 0)
        {
            foreach (SFSObject item in bets)
            {

                int bet = item.GetInt("bet");
                string seatNo = item.GetText("seat");

                UpdateChipsOnSeat(seatNo, bet);
                seatBetDict.Remove(seatNo);
                seatBetDict.Add(seatNo, bet);
            }
        }

        UpdateBalance(bal);
        UpdateInPlayChips(betInplay);
        GroupBtn_DC_AB.RefreshInfoUI();
    }

    /// <summary>
    /// UpdateClrMbResponse will trigger after undo command for myBets. It will remove the last game bets of  all the seats and show it at each seat. 
    /// </summary>
    /// <param name="undobets">Array of bet_history containing the seat_no and it's bet_amount.</param>
    /// <param name="bal">Balance.</param>
    /// <param name="betInplay">InPlay</param>
    public void UpdateClrMbResponse(ISFSArray undobets, int bal, int betInplay)
    {
        // A returned bet of 0 removes the seat from seatBetDict rather than storing a zero, which
        // lets the empty-dictionary check below disable CLEAR and DOUBLE.
        if (undobets != null && undobets.Count > 0)
        {
            foreach (SFSObject item in undobets)
            {

                int bet = item.GetInt("bet");
                string seatNo = item.GetText("seat");
                UpdateChipsOnSeat(seatNo, bet);
                seatBetDict.Remove(seatNo);
                if (bet > 0)
                {
                    seatBetDict.Add(seatNo, bet);
                }
            }
        }

        UpdateBalance(bal);
        UpdateInPlayChips(betInplay);
        GroupBtn_DC_AB.RefreshInfoUI();
        if (seatBetDict.Count <= 0)
        {
            EnableGameButtons(ButtonType.CLEAR, false);
            EnableGameButtons(ButtonType.DOUBLE, false);
        }
        UpdateBalance(bal);
        UpdateInPlayChips(betInplay);

    }
    /// <summary>
    /// UpdateRandomBetResponse will trigger after placing randombet for section1/section2/section3 as our custom requirement. It will set the randome bet in seat_bet_dict and update the seats.
    /// </summary>
    /// <param name="randomBets">Array of bet_history containing the seat_no and it's bet_amount.</param>
    /// <param name="bal">Balance.</param>
    /// <param name="betInplay">InPlay</param>
    public void UpdateRandomBetResponse(ISFSArray randomBets, int bal, int betInplay)
    {
        // Writes the server's random-bet results into seatBetDict and the seat displays, the same
        // way as the rebet response.
        if (randomBets != null && randomBets.Count > 0)
        {
            foreach (SFSObject item in randomBets)
            {

                int bet = item.GetInt("bet");
                string seatNo = item.GetText("seat");

                UpdateChipsOnSeat(seatNo, bet);
                seatBetDict.Remove(seatNo);
                seatBetDict.Add(seatNo, bet);
            }
        }

        UpdateBalance(bal);
        UpdateInPlayChips(betInplay);
    }



    /// <summary>
    /// UpdatePaySlipResponse will trigger after cutpaslip command for placing bet, which is not required in Andar Bahar
    /// </summary>
    /// <param name="cmd"></param>
    /// <param name="obj"></param>
    public void UpdatePaySlipResponse(string cmd, SFSObject obj)
    {
    }

    /// <summary>
    /// UpdateBetResponse will trigger after placing bet. If the response betInplay is not more than 0, it clears the local bets.
    /// </summary>
    /// <param name="bal">Balance.</param>
    /// <param name="betInplay">InPlay</param>
    public void UpdateBetResponse(int bal, int betInplay)
    {
        // A non-positive in-play total from the server clears the local stakes, which takes effect
        // only while gameState is COUNTDOWN.
        if (betInplay <= 0)
        {
            SendClearRequest();

        }
    }

    /// <summary>
    /// UpdateBetNotSavedResponse will trigger after add balance to server  by sending bet command.
    /// </summary>
    /// <param name="bal">Balance.</param>
    public void UpdateBetNotSavedResponse(int bal)
    {
    }
    /// <summary>
    /// UpdateStopBettingResponse will trigger after timer hits lastchance i.e 5 seconds. It will send a bet command with all the bets at once.
    /// </summary>
    public void UpdateStopBettingResponse()
    {
        // Blocks input and sends every local stake in one bet request; seatBetDict is not cleared
        // here.
        EnableBlocker(true);
        SendAllBetRequest();
    }

    /// <summary>
    /// Ticks once a second while betting time remains. Starting at 8, the timer shows 7 and 6; at 5
    /// the state becomes STOP_BETTING, and at 0 STOP_COUNTDOWN ends the loop. WaitForGameOver
    /// reacts to the same zero.
    /// </summary>
    public IEnumerator StartCountdown()
    {
        while (gameTime > 0 && (gameState == GameState.COUNTDOWN || gameState == GameState.STOP_BETTING))
        {
            yield return new WaitForSeconds(1f);
            UpdateGameTimer(1, false);

            if (gameTime <= 5f)
            {

                // The exact comparison works because time falls by whole seconds from a
                // whole-number start. A start of 5 or less is handled in UpdateInitResponse, which
                // picks STOP_BETTING directly.
                if (gameTime == 5f)
                {
                    ChangeState(GameState.STOP_BETTING);
                }
            }

            // STOP_COUNTDOWN has no case in ChangeState; it only sets gameState, which ends this
            // loop.
            if (gameTime <= 0f)
            {
                ChangeState(GameState.STOP_COUNTDOWN);
            }
        }
    }

    /// <summary>
    /// Subtracts seconds from gameTime under lock_ and clamps at 0, so a call of 3 with 2 seconds
    /// left gives 0. hide skips the label refresh.
    /// </summary>
    public void UpdateGameTimer(int seconds, bool hide)
    {
        lock (lock_)
        {
            gameTime -= seconds; // Reduce time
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
    /// Formats the time and colours the timer. MIN_SEC shows 75 as "01:15", while SEC shows it as
    /// "75".
    /// </summary>
    private void UpdateTimer(float secs, GameUtil.TimeFormat timeFormat)
    {
        switch (timeFormat)
        {
            case GameUtil.TimeFormat.MIN_SEC:
                float minutes = Mathf.Floor(secs / 60);
                float seconds = secs - (minutes * 60);
                timerTxt.text = minutes.ToString("00") + ":" + seconds.ToString("00");
                break;
            case GameUtil.TimeFormat.SEC:

                timerTxt.text = secs.ToString("00");
                break;
        }

        // Colour bands: above 15 normal, above 5 up to 15 last chance, 5 and below no bet. The
        // 5-second boundary is the same point at which StartCountdown stops betting.
        if (secs <= 15f && secs > 5f)
        {
            timerTxt.color = lastChanceTimeColor;
            timerProgressBg.color = lastChanceTimeColor;
        }
        else if (secs <= 5f)
        {
            timerTxt.color = noBetTimeColor;
            timerProgressBg.color = noBetTimeColor;
        }
        else if (secs > 15f)
        {
            timerTxt.color = normalTimeColor;
            timerProgressBg.color = normalTimeColor;
        }

        // Fill is measured against a 90-second round: 90 seconds left gives 0, 45 gives 0.5 and 0
        // gives 1. Image clamps fillAmount to 0..1, so times above 90 show an empty bar.
        timerProgressBg.fillAmount = (1 - (secs / 90));
    }

    /// <summary>
    /// Packs each seatBetDict entry as a seat/bet object into a "bets" array and sends it as the
    /// "bet" extension command; an empty dictionary sends an empty array.
    /// </summary>
    public void SendAllBetRequest()
    {
        ISFSArray betArray = new SFSArray();

        foreach (KeyValuePair<string, int> item in seatBetDict)
        {
            ISFSObject payload = new SFSObject();
            payload.PutText("seat", item.Key);
            payload.PutInt("bet", item.Value);
            betArray.AddSFSObject(payload);
        }
        ISFSObject obj = new SFSObject();
        obj.PutSFSArray("bets", betArray);
        obj.PutUtfString("cmd", "bet");
        SFSConnect.Instance.SendExtensionRequest("bet", obj);
    }

    /// <summary>
    /// Hides the win label and passes the new stake to the slot found by name. The slot must exist
    /// and be active, because GameObject.Find returns null otherwise.
    /// </summary>
    void UpdateChipsOnSeat(string seatNo, int chip)
    {
        EnableWinLabel(false);

        if (GameObject.Find(seatNo).GetComponent<Button_DC_AB>())
        {
            Button_DC_AB button = GameObject.Find(seatNo).GetComponent<Button_DC_AB>();
            button.ValueUpdates(chip, false);
        }
    }

    /// <summary>
    /// Adds one chip of the selected value to a seat. Validation runs first, so a refused bet
    /// changes neither balance nor the seat. Example: chip 10 on seat "37" holding 20 takes 10 from
    /// balance and shows 30.
    /// </summary>
    public void SendBetRequest(string seat, Action<Exception> onError)
    {
        if (this.gameState == GameState.COUNTDOWN)
        {
            try
            {
                int bet = betChipsController.curSelectedChip;

                ValidateSingleBet(bet, seat);

                inPlay += bet;
                balance -= bet;
                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);

                int currentBet = 0;
                if (seatBetDict.ContainsKey(seat))
                {
                    currentBet = seatBetDict[seat];
                }
                currentBet += bet;

                seatBetDict[seat] = currentBet;
                UpdateChipsOnSeat(seat, currentBet);






            }
            catch (System.Exception e)
            {
                Debug.Log(e.ToString() + ">>>> " + e.StackTrace);

                onError(e);
            }
        }
    }

    /// <summary>
    /// Sets a seat to an absolute amount rather than adding to it. Only the difference is checked
    /// against balance; ValidateSingleBet adds the existing stake back for the limit check, so the
    /// full new amount is compared with the limit. Example: a seat holding 20 set to 50 validates
    /// 30, refunds 20 and charges 50, a net 30 from balance.
    /// </summary>
    public void SendBetRequest(string seat, int currentBet, Action<Exception> onError)
    {
        if (this.gameState == GameState.COUNTDOWN)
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
    /// Places one chip on each of ten seats in a row or column of the two-digit grid, once
    /// ValidateMultiBet has checked all ten.
    /// </summary>
    public void SendBetArrayRequest(bool row, string name, Action<System.Exception> onError)
    {
        if (this.gameState == GameState.COUNTDOWN)
        {
            try
            {
                int includeChipVal = 0;
                int bet = betChipsController.curSelectedChip;
                string seatNo = null;

                // Validation covers all ten seats before any seat or balance changes, so a failure
                // leaves the grid as it was.
                ValidateMultiBet(row, name);

                for (int i = 0; i < 10; i++)
                {
                    seatNo = null;
                    if (row)
                    {
                        // Row "3" gives seats 30 to 39, and column "3" gives 03, 13, ... 93. name
                        // must parse as an integer; otherwise Convert throws and onError reports
                        // it.
                        seatNo = (i + Convert.ToInt32(name) * 10).ToString("D2");
                    }
                    else
                    {
                        seatNo = (i * 10 + Convert.ToInt32(name)).ToString("D2");

                    }

                    bet = betChipsController.curSelectedChip;

                    // The chip is added to any existing stake, so the seat shows its new total.
                    if (seatBetDict.ContainsKey(seatNo))
                    {
                        bet += seatBetDict[seatNo];
                    }

                    UpdateChipsOnSeat(seatNo, bet);

                    seatBetDict[seatNo] = bet;
                    includeChipVal += betChipsController.curSelectedChip;
                }


                // Charged once after the loop: chip 10 over ten seats moves 100 from balance to
                // inPlay.
                balance -= includeChipVal;
                inPlay += includeChipVal;
                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);
                GroupBtn_DC_AB.RefreshInfoUI();


            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
                onError(e);
            }
        }
    }

    /// <summary>
    /// Applies the chosen random bets locally, only while gameState is COUNTDOWN. When there are
    /// new entries, earlier section-2 stakes are removed and their displays set to 0, and
    /// prevRandBets returns their value to balance. Each entry is then checked against the limit
    /// for its seat-name length: it is either stored and added to the cost, or skipped, in which
    /// case MAX_LIMIT_REACHED is shown.
    /// </summary>
    public void SendRandomBetRequest(int section, ISFSArray betArray, int prevRandBets, List<string> prevBetSeatList)
    {
        if (this.gameState == GameState.COUNTDOWN)
        {





            if (betArray.Count > 0)
            {
                foreach (string seatName in prevBetSeatList)
                {

                    seatBetDict.Remove(seatName);
                    UpdateChipsOnSeat(seatName, 0);
                }

            }

            SFSObject obj = new SFSObject();
            obj.PutSFSArray("bets", betArray);
            obj.PutInt("section", section);
            obj.PutUtfString("cmd", "randomBet");


            balance += prevRandBets;
            inPlay -= prevRandBets;


            int includeChipVal = 0;
            bool isChipsExceedDefaultChips = false;
            if (betArray != null && betArray.Count > 0)
            {
                foreach (SFSObject item in betArray)
                {
                    bool skipSeat = false;
                    int bet = item.GetInt("bet");
                    string seatNo = item.GetText("seat");
                    // One-character names are checked against singleBetLimit and two-character
                    // names against doubleBetLimit; names of any other length pass unchecked.
                    switch (seatNo.Length)
                    {
                        case 1:
                            if (bet > singleBetLimit)
                            {
                                skipSeat = true;
                            }
                            break;
                        case 2:
                            if (bet > doubleBetLimit)
                            {
                                skipSeat = true;
                            }
                            break;
                    }

                    if (!skipSeat)
                    {
                        seatBetDict[seatNo] = bet;
                        UpdateChipsOnSeat(seatNo, bet);
                        includeChipVal += bet;
                    }
                    else
                    {
                        isChipsExceedDefaultChips = skipSeat;
                    }



                }
            }


            // Only stored entries are charged: three entries of 10, one of them over the limit,
            // move 20 from balance to inPlay.
            balance -= includeChipVal;
            inPlay += includeChipVal;
            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);
            if (isChipsExceedDefaultChips)
            {
                UpdateStatusMsg(Constants_DC_AB.MAX_LIMIT_REACHED);
            }
        }
    }

    /// <summary>
    /// Doubles the stake on each seat it can afford. Seats are taken in dictionary order while the
    /// running sum of original stakes stays within balance. Each doubled stake is then checked
    /// against its limit, and only the original stakes of the seats actually doubled are charged.
    /// </summary>
    public void SendDoubleRequest(Action<System.Exception> onError)
    {
        if (this.gameState == GameState.COUNTDOWN)
        {
            try
            {
                ValidateDoubleBet();
                int chipsRequired = 0;
                List<string> seatList = new List<string>();
                // Once the running sum passes balance, every later seat is left out as well.
                // Example: balance 50 with stakes 20, 40 and 10 gives sums 20, 60 and 70, so only
                // the first seat doubles, to 40, and 20 is charged.
                foreach (KeyValuePair<string, int> item in seatBetDict)
                {
                    chipsRequired += item.Value;
                    if (chipsRequired <= balance)
                    {
                        seatList.Add(item.Key);
                    }
                }
                Debug.Log("chipsRequired after: " + chipsRequired);
                int prevBet = 0;
                bool isChipsExceedDefaultChips = false;
                // Each doubled seat adds its old stake to prevBet, the extra amount that doubling
                // costs.
                foreach (string seatNo in seatList)
                {
                    bool skipSeat = false;
                    int currentBet = 0;
                    if (seatBetDict.ContainsKey(seatNo))
                    {
                        currentBet = seatBetDict[seatNo];
                    }
                    int doubledBet = currentBet * 2;
                    Debug.Log("doubledChips: " + doubledBet);
                    switch (seatNo.Length)
                    {
                        case 1:
                            if (doubledBet > singleBetLimit)
                            {
                                skipSeat = true;
                            }
                            break;
                        case 2:
                            if (doubledBet > doubleBetLimit)
                            {
                                skipSeat = true;
                            }
                            break;
                    }

                    if (!skipSeat)
                    {
                        UpdateChipsOnSeat(seatNo, doubledBet);
                        seatBetDict[seatNo] = doubledBet;
                        prevBet += currentBet;
                    }
                    else
                    {
                        isChipsExceedDefaultChips = skipSeat;
                    }

                }
                Debug.Log("chipsRequired: " + chipsRequired + ", balance: " + balance);

                // Shown when some seats were left out for lack of balance; the limit message below
                // replaces it if a seat was also over its limit.
                if (chipsRequired > balance)
                {
                    UpdateStatusMsg(Constants_DC_AB.NOT_ENOUGH_POINTS);
                }

                if (isChipsExceedDefaultChips)
                {
                    UpdateStatusMsg(Constants_DC_AB.MAX_LIMIT_REACHED);
                }

                balance -= prevBet;
                inPlay += prevBet;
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
    /// Triples stakes the same way doubling works, except the affordability sum adds twice each
    /// stake, the extra cost of tripling. Example: balance 50 with stakes 20 then 10 gives sums 40
    /// and 60, so only the first seat goes to 60, and 40 is charged.
    /// </summary>
    public void SendTripleRequest(Action<System.Exception> onError)
    {
        if (this.gameState == GameState.COUNTDOWN)
        {
            try
            {
                ValidateTripleBet();
                SFSObject payload = new SFSObject();
                payload.PutUtfString("cmd", "triple");
                int chipsRequired = 0;
                List<string> seatList = new List<string>();
                foreach (KeyValuePair<string, int> item in seatBetDict)
                {
                    chipsRequired += item.Value * 2;
                    if (chipsRequired <= balance)
                    {
                        seatList.Add(item.Key);
                    }
                }
                Debug.Log("chipsRequired after: " + chipsRequired);
                int includeChipVal = 0;
                bool isChipsExceedDefaultChips = false;
                foreach (string seatNo in seatList)
                {
                    bool skipSeat = false;
                    int currentBet = 0;
                    if (seatBetDict.ContainsKey(seatNo))
                    {
                        currentBet = seatBetDict[seatNo];
                    }
                    int tripledBet = currentBet * 3;
                    Debug.Log("tripledChips: " + tripledBet);
                    switch (seatNo.Length)
                    {
                        case 1:
                            if (tripledBet > singleBetLimit)
                            {
                                skipSeat = true;
                            }
                            break;
                        case 2:
                            if (tripledBet > doubleBetLimit)
                            {
                                skipSeat = true;
                            }
                            break;
                    }

                    if (!skipSeat)
                    {
                        UpdateChipsOnSeat(seatNo, tripledBet);
                        seatBetDict[seatNo] = tripledBet;
                        // The charge is twice the old stake, the amount added on top of what the
                        // seat already held.
                        includeChipVal += (currentBet * 2);
                    }
                    else
                    {
                        isChipsExceedDefaultChips = skipSeat;
                    }
                }
                Debug.Log("chipsRequired: " + chipsRequired + ", balance: " + balance);

                if (chipsRequired > balance)
                {
                    UpdateStatusMsg(Constants_DC_AB.NOT_ENOUGH_POINTS);
                }

                if (isChipsExceedDefaultChips)
                {
                    UpdateStatusMsg(Constants_DC_AB.MAX_LIMIT_REACHED);
                }

                balance -= includeChipVal;
                inPlay += includeChipVal;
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
    /// Replaces the current stakes with the previous round's. It refunds everything in seatBetDict,
    /// clears it, then places every previousBetDict entry. Example: balance 100, current stakes 30,
    /// previous 120: balance is 130 after the refund and 10 after the replay.
    /// </summary>
    public void SendRebetRequest(Action<System.Exception> onError)
    {
        if (this.gameState == GameState.COUNTDOWN)
        {
            try
            {
                ValidateRebet();

                int totalPrev_inPlay = 0;
                int totalPrevRebet = 0;
                List<string> seats = new List<string>();
                foreach (KeyValuePair<string, int> item in seatBetDict)
                {
                    totalPrev_inPlay += item.Value;
                    seats.Add(item.Key);
                }

                foreach (string seat in seats)
                {
                    seatBetDict[seat] = 0;
                    UpdateChipsOnSeat(seat, 0);
                }

                balance += totalPrev_inPlay;
                inPlay -= totalPrev_inPlay;
                seatBetDict.Clear();


                foreach (KeyValuePair<string, int> item in previousBetDict)
                {
                    int bet = item.Value;
                    string seatName = item.Key;
                    UpdateChipsOnSeat(seatName, bet);
                    seatBetDict[seatName] = bet;
                    totalPrevRebet += bet;
                }

                balance -= totalPrevRebet;
                inPlay += totalPrevRebet;
                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);


                // REPEAT is turned off after one replay; SendClearRequest turns it back on while
                // previousBetDict has entries.
                EnableGameButtons(ButtonType.REPEAT, false);
            }
            catch (Exception e)
            {
                onError(e);
            }
        }
    }

    /// <summary>
    /// Throws NotEnoughCoinsException when the added amount alone exceeds balance. Otherwise it
    /// compares the seat's existing stake plus the addition with the limit for its name length and
    /// throws MaxLimitReachedException above it. Names of other lengths skip the limit check.
    /// </summary>
    private void ValidateSingleBet(int bet, string seat)
    {
        int betCount = bet;
        if (betCount > balance)
        {
            throw new NotEnoughCoinsException();
        }
        else
        {
            if (seatBetDict.ContainsKey(seat))
            {
                betCount += seatBetDict[seat];
            }
        }

        switch (seat.Length)
        {
            case 1:
                if (betCount > singleBetLimit)
                {
                    throw new MaxLimitReachedException();
                }
                break;
            case 2:
                if (betCount > doubleBetLimit)
                {
                    throw new MaxLimitReachedException();
                }
                break;
        }
    }

    /// <summary>
    /// Throws NotEnoughCoinsException when no random seat can be afforded. It makes its own random
    /// picks, separate from the ones GenRandomBet makes afterwards, and only counts how many chips
    /// fit within balance plus the section's current stakes. Since every chip costs the same, with
    /// at least one pick the count is zero only when a single chip does not fit.
    /// </summary>
    public void ValidateRandBet(int section, int randBetChip)
    {
        List<string> sec2SeatsList = null;
        List<string> currSeats = new List<string>();
        if (section == 2)
        {
            sec2SeatsList = new List<string>(section2Slots);
        }

        int prevBetCnt = 0;
        foreach (string seat in sec2SeatsList)
        {
            if (seatBetDict.ContainsKey(seat))
            {
                prevBetCnt += seatBetDict[seat];
            }
        }

        for (int i = 0; i < randBetChip; i++)
        {
            int random = UnityEngine.Random.Range(0, sec2SeatsList.Count);
            string seatName = sec2SeatsList[random];


            currSeats.Add(seatName);
            sec2SeatsList.Remove(seatName);

        }

        int chipsCnt = 0, includeChipVal = 0;
        foreach (string seatName in currSeats)
        {
            chipsCnt += betChipsController.curSelectedChip;
            if (chipsCnt <= balance + prevBetCnt)
            {
                includeChipVal++;
            }
        }

        if (includeChipVal <= 0)
        {
            throw new NotEnoughCoinsException();
        }
    }



    /// <summary>
    /// Checks the ten-seat group before anything changes. Ten chips must fit in balance, and then
    /// each seat must pass ValidateSingleBet, which throws at the first seat over its limit. Row
    /// and column seats are built exactly as in SendBetArrayRequest.
    /// </summary>
    public void ValidateMultiBet(bool row, string seatName)
    {
        int chipSum = betChipsController.curSelectedChip * 10;
        string seatNo = null;
        if (chipSum > balance)
        {
            throw new NotEnoughCoinsException();
        }

        for (int i = 0; i < 10; i++)
        {
            int bet = betChipsController.curSelectedChip;
            seatNo = null;
            if (row)
            {
                seatNo = (i + Convert.ToInt32(seatName) * 10).ToString("D2");
            }
            else
            {
                seatNo = (i * 10 + Convert.ToInt32(seatName)).ToString("D2");

            }

            try
            {
                ValidateSingleBet(bet, seatNo);
            }
            catch (System.Exception e)
            {
                Debug.Log(e.ToString());
                throw e;
            }
        }


    }

    /// <summary>
    /// Walks seatBetDict in order, adding up the stakes, and passes if any running sum stays within
    /// balance; with non-negative stakes that is whenever the first seat's stake fits. Otherwise it
    /// throws NotEnoughCoinsException, which also happens when the dictionary is empty.
    /// </summary>
    public void ValidateDoubleBet()
    {
        int chipsRequired = 0;
        List<string> seatList = new List<string>();
        foreach (KeyValuePair<string, int> item in seatBetDict)
        {
            chipsRequired += item.Value;
            if (chipsRequired <= balance)
            {
                seatList.Add(item.Key);
            }
        }

        if (seatList.Count <= 0)
        {
            throw new NotEnoughCoinsException();
        }


    }

    /// <summary>
    /// Same check as ValidateDoubleBet, using single stakes.
    /// </summary>
    public void ValidateTripleBet()
    {
        int chipsRequired = 0;
        List<string> seatList = new List<string>();
        foreach (KeyValuePair<string, int> item in seatBetDict)
        {
            chipsRequired += item.Value;
            if (chipsRequired <= balance)
            {
                seatList.Add(item.Key);
            }
        }

        if (seatList.Count <= 0)
        {
            throw new NotEnoughCoinsException();
        }
    }

    /// <summary>
    /// Allows a rebet when the previous round's total fits in balance plus the stakes a rebet would
    /// refund; for example, balance 100 with current stakes of 30 allows up to 130.
    /// </summary>
    public void ValidateRebet()
    {
        int totalPrev_inPlay = 0;
        foreach (KeyValuePair<string, int> item in seatBetDict)
        {
            totalPrev_inPlay += item.Value;
        }

        int totalPrevRebet = 0;
        foreach (KeyValuePair<string, int> item in previousBetDict)
        {
            totalPrevRebet += item.Value;
        }

        if (totalPrevRebet > balance + totalPrev_inPlay)
        {
            throw new NotEnoughCoinsException();

        }
    }

    /// <summary>
    /// Returns all local stakes to balance, empties seatBetDict, clears every registered slot and
    /// disables CLEAR and DOUBLE; REPEAT is enabled only when a previous round is saved. Outside
    /// COUNTDOWN it does nothing, so stakes stay in place once betting closes.
    /// </summary>
    public void SendClearRequest()
    {
        if (gameState == GameState.COUNTDOWN)
        {
            balance += inPlay;
            inPlay = 0;
            UpdateInPlayChips(inPlay);
            UpdateBalance(balance);
            seatBetDict.Clear();
            foreach (Button_DC_AB button in betButtons)
            {
                button.Clear();

            }
            EnableGameButtons(ButtonType.CLEAR, false);
            EnableGameButtons(ButtonType.DOUBLE, false);
            EnableGameButtons(ButtonType.REPEAT, previousBetDict.Count > 0 ? true : false);

        }
    }

    /// <summary>
    /// Undoes one chip addition on a seat. lastBet is refunded first, then subtracted from the
    /// seat's stake, and the slot receives the new net amount. The entry stays in seatBetDict even
    /// at 0, and the seat must already have an entry when lastBet is positive.
    /// </summary>
    public void SendClearSingleBetRequest(int lastBet, string seat)
    {
        balance += lastBet;
        inPlay -= lastBet;
        UpdateBalance(balance);
        UpdateInPlayChips(inPlay);

        if (lastBet > 0)
        {
            int betValue = seatBetDict[seat];
            betValue -= lastBet;
            seatBetDict[seat] = betValue;
            OnUndo(seat, betValue);
        }
    }

    /// <summary>
    /// Finds the slot by name, as UpdateChipsOnSeat does, and hands it the seat's remaining stake.
    /// </summary>
    void OnUndo(string seat, int netChips)
    {
        if (GameObject.Find(seat).GetComponent<Button_DC_AB>())
        {
            Button_DC_AB button = GameObject.Find(seat).GetComponent<Button_DC_AB>();
            button.OnUndo(netChips);
        }
    }

    /// <summary>
    /// Group version of the single undo: it subtracts each seat's last bet, refunds the sum once
    /// and refreshes the group info. Each seat in betArray must already be a key in seatBetDict.
    /// </summary>
    public void SendUndoGroupBetRequest(Dictionary<string, int> betArray)
    {

        int betSum = 0;
        if (betArray != null && betArray.Count > 0)
        {
            foreach (KeyValuePair<string, int> item in betArray)
            {
                int lastBet = item.Value;
                string seat = item.Key;
                betSum += lastBet;

                int betValue = seatBetDict[seat];
                betValue -= lastBet;
                seatBetDict[seat] = betValue;
                OnUndo(seat, betValue);
            }
        }

        balance += betSum;
        inPlay -= betSum;
        UpdateBalance(balance);
        UpdateInPlayChips(inPlay);
        GroupBtn_DC_AB.RefreshInfoUI();
        if (seatBetDict.Count <= 0)
        {
            EnableGameButtons(ButtonType.CLEAR, false);
            EnableGameButtons(ButtonType.DOUBLE, false);
        }

    }

    #region Utility Methods

    /// <summary>
    /// Rebuilds spinHistoryDict with keys 0, 1, 2... in list order; the score card shows it later,
    /// when SHOWING_RESULT runs.
    /// </summary>
    private void UpdateSpinHistory(List<SpinHistory> dt)
    {
        spinHistoryDict.Clear();
        int count = 0;
        foreach (SpinHistory item in dt)
        {
            spinHistoryDict.Add(count, item);
            count++;
        }
    }


    /// <summary>
    /// Stops The game.
    /// </summary>
    public void StopGame()
    {
        // Bypasses ChangeState, so no entry actions run. StartCountdown ends its loop at the next
        // check, and bet actions stop because gameState is no longer COUNTDOWN.
        gameState = GameState.STOP_COUNTDOWN;

    }
    /// <summary>
    /// Unlike SendClearRequest, this neither refunds inPlay nor checks the state; it wipes the
    /// history and stakes and selects chip 0.
    /// </summary>
    public void ClearGame()
    {

        ClearSpinHistory();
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
    /// Clears each registered slot's display, then disables CLEAR and DOUBLE when the seats listed
    /// in seatBetDict hold no stake; it never enables them. INFO is always enabled.
    /// </summary>
    public void ResetBetButtons()
    {
        // Local total that hides the inPlay field; it is used only for the decision below.
        int inPlay = 0;
        foreach (Button_DC_AB button in betButtons)
        {
            button.Clear();
            if (seatBetDict.ContainsKey(button.seat))
            {
                inPlay += seatBetDict[button.seat];
            }


        }
        if (inPlay <= 0)
        {
            EnableGameButtons(ButtonType.CLEAR, false);
            EnableGameButtons(ButtonType.DOUBLE, false);
        }
        EnableGameButtons(ButtonType.INFO, true);

    }







    #endregion

    /// <summary>
    /// The info panels were parented under infoLayer rather than this object, so they are destroyed
    /// here explicitly.
    /// </summary>
    private void OnDestroy()
    {


        Destroy(betSlotInfoUI);
        Destroy(winSingleBetSlotInfoUI);
        Destroy(winDoubleBetSlotInfoUI);
        Destroy(winBaharBetSlotInfoUI);
        Destroy(totalPlayInfoUI);
        Destroy(betSlotInfoRUI);
        Destroy(totalPlayInfoRUI);

    }
    /// <summary>
    /// Static, so one list serves all instances. INITIATED empties it, while SendClearRequest,
    /// ResetBetButtons and DisableInputFields walk every entry.
    /// </summary>
    [Space]
    internal static List<Button_DC_AB> betButtons = new List<Button_DC_AB>();
}
