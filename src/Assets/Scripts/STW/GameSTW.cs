/*
 * Runs the client side of a ten-seat wheel betting round in Unity. The player's bets are kept per
 * seat in seatBetDict, and every local bet edit moves the same amount between balance and inPlay.
 * Server responses arrive through the Update...Response methods. Init and reset set gameTime and
 * start the StartCountdown coroutine, which ticks the time down and moves from COUNTDOWN to
 * STOP_BETTING. The stop-betting response sends all seat totals as one "bet" request, and the
 * lucky response waits for the countdown to reach zero before spinning the wheel, after which
 * SpinComplete shows the result. Bet-changing Send methods act only in COUNTDOWN and report
 * failures as exceptions passed to OnError.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;
using System;
using GameUtil;
using Aptitude;
using static PopupManager;
using Sfs2X.Entities.Data;

/// <summary>
/// Guarantees the AudioManager_STW that the audioManager property fetches with GetComponent on
/// every access.
/// </summary>
[RequireComponent(typeof(AudioManager_STW))]
public class GameSTW : MonoBehaviour, GameCentre {

    /// <summary>
    /// Current round phase: PlayMusic stays silent while it is INITIATED, and every bet-changing
    /// Send method, SendClearRequest included, does nothing unless it is COUNTDOWN.
    /// </summary>
    private GameState gameState;

    [Header("Wheel Components")]
    public WheelController_STW wheelController;
    [Header("Button Components")]
    public GameObject singleBetPrefab;
    [Space]
    public Transform singleBtnContainer;
    [Space]
    [Header("Buttons")]
    public Button clearBtn;
    public Button repeatBtn;
    public Button doubleBtn;
    public Button evenBtn;
    public Button oddBtn;
    [Space]
    public Button infoBtn;
    [Space]
    public Sprite btnEnableSprite;
    public Sprite btnDiableSprite;
    [Space]
    [Header("Bet Chips")]
    public BetChipController_STW betChipsController;
    [Space]
    [Header("Timer Components")]
    [Range(0, 180)]
    public float gameTime;
    public int gameTimeLimit;
    public string gameName;
    public string gameID;
    [Space]
    public Color normalTimeColor;
    public Color lastChanceTimeColor;
    public Color noBetTimeColor;
    [Space]
    public Text timerTxt;
    public Image timerBG;
    [Space]
    public Text inplayTxt;
    public Text winTxt;
    public Text balanceTxt;
    public Text roomIDTxt;
    [Space]
    [Header("StatusMsg")]
    public Text statusMsgTxt;
    public GameObject instructionPanel;
    [Space]
    public ScoreCard_STW scoreCard;
    [Space]
    public GameObject buttonBlocker;
    [Space]
    private readonly object lock_ = new object();
    [Space]
    internal static List<Button_STW> betButtons = new List<Button_STW>();

    [Space]
    [Header("Info Components")]
    public Transform infoLayer;
    public Windialog_STW winDialog;
    public InfoPanel_STW infoPanel;

    /// <summary>
    /// Looks the component up on each use rather than caching it; RequireComponent on the class
    /// keeps the lookup from coming back empty.
    /// </summary>
    internal AudioManager_STW audioManager {
        get
        {
            return GetComponent<AudioManager_STW>();
        }
    }
    /// <summary>
    /// Chips staked this round on the client; Send methods add to it while subtracting the same
    /// amount from balance, and clear or undo methods do the reverse.
    /// </summary>
    private int inPlay;
    public bool playerBonus { get { return GameController.Instance.playerBonus; } }
    public int gameTimeR { get { return (int)gameTime; } }
    public string gameNameR { get { return gameName; } }
    /// <summary>
    /// Passed to wheelController.StartSpin; UpdateInitResponse sets bonusValue to 1 when power spin
    /// is off, while the lucky and bonus responses copy the server value as given.
    /// </summary>
    public bool bonusSpin;
    public int bonusValue;

    /// <summary>
    /// History keyed 0..n-1 in the order the server listed it; in UpdateInitResponse entry 0 also
    /// sets the wheel's resting position.
    /// </summary>
    private Dictionary<int, SpinHistory> spinHistoryDict = new Dictionary<int, SpinHistory>();
    /// <summary>
    /// Seat name ("0".."9") to that seat's total chips this round; this is the source for
    /// SendAllBetRequest, Double and Rebet.
    /// </summary>
    public Dictionary<string, int> seatBetDict = new Dictionary<string, int>();
    /// <summary>
    /// Snapshot of the last round's seatBetDict, taken in UpdateResetResponse and replayed by
    /// SendRebetRequest.
    /// </summary>
    public Dictionary<string, int> previousBetDict = new Dictionary<string, int>();

    /// <summary>
    /// Result data stored before the spin by WaitForGameOver and StartLuckyDraw, and read when
    /// SHOWING_RESULT is entered.
    /// </summary>
    private TotalWinAmount winTotal;
    private int totalWinAmount;
    private string winNumer;

    /// <summary>
    /// Per-seat cap checked for one-character seat names, which covers all ten seats built here;
    /// set from the init response.
    /// </summary>
    private int singleBetLimit;

    /// <summary>
    /// Holds no local copy: reads and writes go straight to GameController.Instance.playerBalance,
    /// so code elsewhere that changes that value is seen here at once.
    /// </summary>
    public int balance
    {
        set
        {
            GameController.Instance.playerBalance = value;
        }
        get
        {
            return GameController.Instance.playerBalance;
        }
    }

    /// <summary>
    /// Records the new state first and then runs that state's entry actions; STOP_COUNTDOWN has no
    /// case, so entering it only changes gameState, which ends the StartCountdown loop.
    /// </summary>
    void ChangeState(GameState gameS) {

        gameState = gameS;
        switch (gameS) {
            case GameState.INITIATED:
                audioManager.Mute(false);
                audioManager.StopWheelSpin();
                instructionPanel.SetActive(false);
                infoPanel.EnablePanel(false);

                betButtons.Clear();

                // Each click plays a sound first and then runs the handler; Clear uses the UNDO
                // sound, the others the BUTTON sound.
                clearBtn.onClick.AddListener(() => { PlayMusic(Music.UNDO); OnClearBtnClick(); });
                doubleBtn.onClick.AddListener(() => { PlayMusic(Music.BUTTON); OnDoubleBtnClick(); });
                repeatBtn.onClick.AddListener(() => { PlayMusic(Music.BUTTON); OnRepeatBtnClick(); });
                evenBtn.onClick.AddListener(() => { PlayMusic(Music.BUTTON); OnEvenBtnClick(); });
                oddBtn.onClick.AddListener(() => { PlayMusic(Music.BUTTON); OnOddBtnClick(); });
                infoBtn.onClick.AddListener(() => { PlayMusic(Music.BUTTON); OnInfoBtnClick(); });

                // Every action button starts disabled; entering COUNTDOWN later enables EVEN, ODD
                // and INFO.
                EnableGameButtons(ButtonType.INFO, false);
                EnableGameButtons(ButtonType.CLEAR, false);
                EnableGameButtons(ButtonType.REPEAT, false);
                EnableGameButtons(ButtonType.DOUBLE, false);
                EnableGameButtons(ButtonType.EVEN, false);
                EnableGameButtons(ButtonType.ODD, false);
          
                wheelController.Reset();
                // Rebuilds the ten seat buttons from the prefab.
                InitButtonPanels();
                EnableBlocker(true);
                scoreCard.Reset();
                betChipsController.ResetChips();
                // Chip index 0 is the default selection at start and after ClearGame.
                betChipsController.SelectChip(0);
                UpdateInPlayChips(0);
                UpdateWinChips(0);
                EnableWinLabel(false);
                winDialog.DisablePanel();
                UpdateBalance(balance);
                UpdateStatusMsg(string.Empty);
                // Leaves audio muted once setup is done.
                audioManager.Mute(true);

                break;
            case GameState.COUNTDOWN:
                PlayMusic(Music.PLACE_BETS);
                // gameState is already COUNTDOWN at this point, so SendClearRequest passes its
                // guard, returns any inPlay to balance and empties seatBetDict before betting
                // opens.
                SendClearRequest();
                EnableGameButtons(ButtonType.EVEN, true);
                EnableGameButtons(ButtonType.ODD, true);
                infoPanel.EnablePanel(false);
                ResetBetButtons();
                EnableBlocker(false);
                EnableGameButtons(ButtonType.INFO, true);
                UpdateStatusMsg(Constants_STW.PLACE_YOUR_CHIPS);

                break;
            case GameState.STOP_BETTING:
                // Closes betting: the blocker goes up, seat input fields are disabled and every
                // action button is switched off.
                PlayMusic(Music.NO_MORE_BET);
                infoPanel.EnablePanel(false);
                EnableBlocker(true);
                DisableInputFields();
                EnableGameButtons(ButtonType.INFO, false);
                EnableGameButtons(ButtonType.CLEAR, false);
                EnableGameButtons(ButtonType.REPEAT, false);
                EnableGameButtons(ButtonType.EVEN, false);
                EnableGameButtons(ButtonType.ODD, false);
                EnableGameButtons(ButtonType.DOUBLE, false);
                UpdateStatusMsg(Constants_STW.NO_MORE_PLAY);
                                
                break;
            case GameState.SPINNING:
                // Clears the previous result highlight before the new spin starts.
                wheelController.highlight.ResetResult();
                break;
            case GameState.SHOWING_RESULT:
                EnableWinLabel(true);
                scoreCard.ShowSpinHistory(spinHistoryDict);

                // Seat buttons are named by their number, so the winning number set in
                // WaitForGameOver finds its button as a child of singleBtnContainer.
                string winningSeat = winNumer;
                GameObject luckySeat = singleBtnContainer.transform.Find(winningSeat).gameObject;

                if (winTotal.singleWin > 0)
                {
                    string seatNo = luckySeat.GetComponent<Button_STW>().seat;
                    int betOnSeat = seatBetDict[seatNo];
                }

                // The win sound, message and dialog appear only for a positive win amount.
                if (totalWinAmount > 0)
                {
                    UpdateStatusMsg(Constants_STW.YOU_WIN);
                    PlayMusic(Music.WIN);
                    winDialog.SetWinData(totalWinAmount, winTotal);
                }
                // The header close button is enabled only once a result is being shown.
                UIManager.Instance.header.EnableCloseGameBtn(true);
                EnableGameButtons(ButtonType.INFO, true);
                break;
        }
    }

    internal void DisableInputFields() {
        
        foreach (Button_STW seatBtn in betButtons) {
            seatBtn.DisableInputField();
        }
    }

    void EnableBlocker(bool v) {
        buttonBlocker.SetActive(v);
    }

    /// <summary>
    /// Entry point: stores the game id and resets the board through the INITIATED state.
    /// </summary>
    public void InitGame(string gID)
    {
        gameID = gID;
        ChangeState(GameState.INITIATED);
    }

    #region INIT Buttons

    void InitButtonPanels()
    {
        InitSingleButtons();
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so childCount and GetChild(i) stay stable while
    /// the old buttons are removed.
    /// </summary>
    void InitSingleButtons()
    {
        for (int i = 0; i < singleBtnContainer.childCount; i++)
        {
            Destroy(singleBtnContainer.GetChild(i).gameObject);
        }

        // Builds ten seats named "0" to "9"; even indices are red, so 0, 2, 4, 6 and 8 are red and
        // the odd seats are not.
        for (int i = 0; i < 10; i++)
        {
            GameObject singleBtn = Instantiate(singleBetPrefab, singleBtnContainer);
            if(i % 2 == 0)
            {
                singleBtn.GetComponent<Button_STW>().redBtn = true;
            }
            else
            {
                singleBtn.GetComponent<Button_STW>().redBtn = false;
            }
            // The name must equal the seat number, because UpdateChipsOnSeat, OnUndo and
            // SHOWING_RESULT look seats up by name.
            singleBtn.name = i.ToString();
            singleBtn.GetComponent<Button_STW>().seat = i.ToString();
            singleBtn.GetComponent<Button_STW>().Reset();
            singleBtn.GetComponent<Button_STW>().InitButton();
        }

    }

    /// <summary>
    /// Searches the whole scene by name and returns the first active object called seatNo.
    /// </summary>
    public GameObject GetSeatBySeatNo(string seatNo)
    {
        return GameObject.Find(seatNo);
    }

    #endregion

    /// <summary>
    /// MaxLimitReachedException shows the max-limit message; any other exception,
    /// NotEnoughCoinsException included, shows not-enough-points.
    /// </summary>
    public void OnError(Exception e)
    {
        if(e is MaxLimitReachedException)
        {
            UpdateStatusMsg(Constants_STW.MAX_LIMIT_REACHED);
            UIManager.Instance.ShowPopup(PopupType.ALERT, Constants_STW.MAX_LIMIT_REACHED);
        }
        else
        {
            UpdateStatusMsg(Constants_STW.NOT_ENOUGH_POINTS);
            UIManager.Instance.ShowPopup(PopupType.ALERT, Constants_STW.NOT_ENOUGH_POINTS);
        }
    }

    #region Buttons
    /// <summary>
    /// Sets interactable and swaps in the enabled or disabled sprite; INFO only changes
    /// interactable and keeps its sprite.
    /// </summary>
    public void EnableGameButtons(ButtonType buttonType, bool enable) {

        switch (buttonType) {
            case ButtonType.CLEAR:
                clearBtn.interactable = enable;
                clearBtn.image.sprite = enable ? btnEnableSprite : btnDiableSprite;
                break;
            case ButtonType.REPEAT:
                repeatBtn.interactable = enable;
                repeatBtn.image.sprite = enable ? btnEnableSprite : btnDiableSprite;
                break;
            case ButtonType.DOUBLE:
                doubleBtn.interactable = enable;
                doubleBtn.image.sprite = enable ? btnEnableSprite : btnDiableSprite;
                break;
            case ButtonType.EVEN:
                evenBtn.interactable = enable;
                evenBtn.image.sprite = enable ? btnEnableSprite : btnDiableSprite;
                break;
            case ButtonType.ODD:
                oddBtn.interactable = enable;
                oddBtn.image.sprite = enable ? btnEnableSprite : btnDiableSprite;
                break;
            case ButtonType.INFO:
                infoBtn.interactable = enable;
                break;
        }
    }
    #endregion
    // Onclick Button responses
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

    /// <summary>
    /// Adds the selected chip to each even seat (0, 2, 4, 6, 8) in one step.
    /// </summary>
    void OnEvenBtnClick()
    {
        SendBetArrayRequest(1, true, 1, ButtonType.EVEN, OnError);
    }

    void OnOddBtnClick()
    {
        // Adds the selected chip to each odd seat (1, 3, 5, 7, 9) in one step.
        SendBetArrayRequest(1, true, 1, ButtonType.ODD, OnError);
    }

    void OnInfoBtnClick()
    {
        infoPanel.EnablePanel(true);
    }

    void UpdateInPlayChips(int data)
    {
        inplayTxt.text = data.ToString();
    }

    void UpdateWinChips(int data)
    {
        winTxt.text = data.ToString();
    }

    private void EnableWinLabel(bool enable)
    {
        winTxt.enabled = enable;
    }

    /// <summary>
    /// Updates this game's balance text when it is assigned, and always updates the shared UI
    /// header.
    /// </summary>
    void UpdateBalance (int data) {
        if (balanceTxt) {
            balanceTxt.text = data.ToString();
        }
        UIManager.Instance.UpdateBalance(data);
    }

    /// <summary>
    /// Shows the room id with "SW" inserted at its midpoint: "12345" gives length 2, so "12" + "SW"
    /// + "345" = "12SW345"; a one-character id "7" becomes "7SW".
    /// </summary>
    public void UpdateRoomID (string roomid) {

        if(roomid.Length >= 2)
        {
            int length = roomid.Length / 2;
            string left = roomid.Substring(0, length);
            string right = roomid.Substring(length, roomid.Length - length);
            roomid = left + "SW" + right;
        }
        else
        {
            roomid = roomid + "SW";
        }

        roomIDTxt.text = roomid;

    }

    /// <summary>
    /// Each message reopens the instruction panel.
    /// </summary>
    public void UpdateStatusMsg (string msg) {
        statusMsgTxt.text = msg;
        ShowInstructionPanel();
    }

    void ShowInstructionPanel()
    {
        instructionPanel.SetActive(true);
        // Cancelling the pending hide first gives every new message a full 3 seconds on screen.
        CancelInvoke("HideInstructionPanel");
        Invoke("HideInstructionPanel", 3.0f);
    }

    void HideInstructionPanel()
    {
        instructionPanel.SetActive(false);
    }

    IEnumerator waitForGame;
    /// <summary>
    /// Polls once per frame until the countdown reaches 0, so a lucky response that arrives early
    /// still spins only after betting time ends.
    /// </summary>
    IEnumerator WaitForGameOver(string lucky, int winAmount, TotalWinAmount totalWin, bool hasWin, int balance)
    {
        while (this.gameTime > 0)
        {
            yield return null;
        }

        if(hasWin)
        {
            UpdateWinChips(winAmount);
        }
        else
        {
            winTxt.text = string.Empty;
        }
        // winNumer must be set before the spin, because entering SHOWING_RESULT reads it to find
        // the winning seat.
        winNumer = lucky;

        StartLuckyDraw(lucky, winAmount, totalWin);
    }

    /// <summary>
    /// Stores the win data for SHOWING_RESULT, switches to SPINNING and starts the wheel with the
    /// current bonus settings.
    /// </summary>
    void StartLuckyDraw(string winNum, int winAmount, TotalWinAmount totalW)
    {
        winTotal = totalW;
        totalWinAmount = winAmount;
        ChangeState(GameState.SPINNING);
        wheelController.StartSpin(winNum, bonusSpin, bonusValue);
    }

    /// <summary>
    /// Moves to SHOWING_RESULT, which uses winNumer, winTotal and totalWinAmount stored before the
    /// spin.
    /// </summary>
    internal void SpinComplete()
    {
        ChangeState(GameState.SHOWING_RESULT);
    }

    public void PlayMusic(Music music) {
        if (gameState != GameState.INITIATED) audioManager.PlayMusic(music);
    }

    /// <summary>
    /// Takes data points off the balance. If the balance alone covers it, they are subtracted
    /// directly. If it only covers it together with the chips in play, an alert is shown and
    /// SendClearRequest returns inPlay to balance before subtracting; for example balance 30,
    /// inPlay 50, data 60 becomes 80 and then 20. Otherwise the balance is left as it is.
    /// </summary>
    public void UpdateAdjustPointResponse(int data)
    {
        if (balance >= data)
        {
            balance -= data;
        }
        else if (balance < data && (balance + inPlay) >= data)
        {
            UIManager.Instance.ShowPopup(PopupType.ALERT, "Insufficient Balance..\nContact admin.");
            SendClearRequest();
            balance -= data;
        }

        UpdateBalance(balance);
        Debug.Log(data);
        UpdateStatusMsg("Rs."+data + " has been deducted from your balance.");
    }

    /// <summary>
    /// Adds the transferred points to the balance and reports them in the status message.
    /// </summary>
    public void UpdateTransferPointResponse(int data)
    {
        balance += data;
        UpdateBalance(balance);
        Debug.Log(data);
        UpdateStatusMsg("Rs." + data + " has been added to your balance.");
    }

    /// <summary>
    /// Inside this method balance names the parameter, not the property, so UpdateBalance shows the
    /// server's figure without assigning GameController's balance; inplay is only displayed here.
    /// </summary>
    public void UpdateInitResponse(int balance, int inplay, string roomID, int gTime,
        string rules, int singleBetL, int doubleBetL, int tripleBetL,
        bool powerSpinM, int powerSpinV, List<SpinHistory> spinHistory, bool gameStarted)
    {
        singleBetLimit = singleBetL;
        gameTime = gTime;
        int counter = 0;

        spinHistoryDict.Clear();
        // Rebuilds history in server order; the first entry's lucky number places the wheel at the
        // last result.
        foreach(SpinHistory sHistory in spinHistory)
        {
            string lastWinNum = sHistory.luckyNo;
            spinHistoryDict.Add(counter, sHistory);
            if (counter == 0)
            {
                wheelController.SetWinPos(lastWinNum);
            }
            counter++;
        }

        scoreCard.ShowSpinHistory(spinHistoryDict);

        // Five seconds or less means betting is already closed: gTime 4 opens in STOP_BETTING,
        // while gTime 30 opens in COUNTDOWN, which also clears any local bets.
        if (gameTime <= 5.0f) {
            ChangeState(GameState.STOP_BETTING);
        } else {
            ChangeState(GameState.COUNTDOWN);
        }

        UpdateBalance(balance);
        UpdateRoomID(roomID);
        UpdateTimer(gameTime, TimeFormat.MIN_SEC);
        UpdateInPlayChips(inplay);
        bonusSpin = powerSpinM;
        // Without power spin the multiplier passed to the wheel is 1.
        bonusValue = bonusSpin ? powerSpinV: 1;

        UpdateBalance(balance);

        // Started after ChangeState because the coroutine's loop runs only in COUNTDOWN or
        // STOP_BETTING, and StartCoroutine checks that condition at once.
        countdownTimerCo = StartCountdown();
        StartCoroutine(countdownTimerCo);
    }

    /// <summary>
    /// Replaces bonus settings and history, and restarts the wait coroutine so that only the latest
    /// result waits for the countdown to end.
    /// </summary>
    public void UpdateLuckyResponse(string luckyNumber, bool hasWin, int winAmount, 
        TotalWinAmount totalWinValue, List<SpinHistory> spinHistory, int bal, string gID, bool powerSpinM, int powerSpinV)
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
    /// Applies the server's balance and chips in play, then ClearGame wipes history, seat bets and
    /// the chip selection.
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
    /// Starts a new round: it stops the old countdown, keeps last round's bets for Repeat, resets
    /// the displays and starts a fresh countdown.
    /// </summary>
    public void UpdateResetResponse(string roomID, int gTime)
    {
        if (countdownTimerCo != null)
        {
            StopCoroutine(countdownTimerCo);
        }

        countdownTimerCo = StartCountdown();

        UpdateBalance(balance);
        // inPlay is set to 0 without being added back to balance, so the ChangeState(COUNTDOWN)
        // call below finds nothing to return.
        inPlay = 0;

        // The snapshot must be taken before ChangeState(COUNTDOWN), whose SendClearRequest empties
        // seatBetDict; a round with no bets leaves the previous snapshot and the Repeat state as
        // they were.
        if (seatBetDict.Count > 0)
        {
            EnableGameButtons(ButtonType.REPEAT, true);
            previousBetDict.Clear();
            foreach (KeyValuePair<string, int> kvp in seatBetDict)
            {
                previousBetDict.Add(kvp.Key, kvp.Value);
            }
        }

        ResetBetButtons();
        UpdateRoomID(roomID);
        gameTime = gTime;
        UpdateTimer(gameTime, TimeFormat.MIN_SEC);
        GameController.Instance.lagProcessed = false;

        ChangeState(GameState.COUNTDOWN);
        wheelController.ShowBonusOnReset();

        seatBetDict.Clear();

        UpdateInPlayChips(inPlay);

        // The new enumerator is started only after ChangeState(COUNTDOWN), so its loop condition
        // is true when StartCoroutine runs it.
        StopCoroutine(countdownTimerCo);
        StartCoroutine(countdownTimerCo);
    }

    public void UpdateHistoryResponse(string cmd, SFSObject obj)
    {
    }

    public void UpdateBetSavedResponse(GameHistory ticketData, 
        int balance, string ticketID, string nextSpinHis)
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
    /// Applies the server's rebet totals per seat; Remove then Add replaces any existing value,
    /// where Add alone would throw on a duplicate key.
    /// </summary>
    public void UpdateRebetResponse(ISFSArray seatsChipsArr, int bal, int betInplay)
    {
        if (seatsChipsArr != null && seatsChipsArr.Count > 0)
        {
            foreach (SFSObject rebetObj in seatsChipsArr)
            {
                string seatNo = rebetObj.GetText("seat");
                int lastBet = rebetObj.GetInt("bet");
                UpdateChipsOnSeat(seatNo, lastBet);
                seatBetDict.Remove(seatNo);
                seatBetDict.Add(seatNo, lastBet);
            }
        }

        UpdateBalance(bal);
        UpdateInPlayChips(betInplay);
    }

    public void UpdateClrSbResponse(int bal, string seatNo, int lastBet, int betInplay)
    {
    }

    /// <summary>
    /// Applies the server's bet totals per seat, replacing local values, then the server's balance
    /// and chips in play.
    /// </summary>
    public void UpdateBetArrResponse(ISFSArray bets, int betInplay, int bal)
    {
        if (bets != null && bets.Count > 0)
        {
            foreach (SFSObject betObj in bets)
            {
                int chip = betObj.GetInt("bet");
                string seatNo = betObj.GetText("seat");
                UpdateChipsOnSeat(seatNo, chip);
                seatBetDict.Remove(seatNo);
                seatBetDict.Add(seatNo, chip);
            }
        }

        UpdateBalance(bal);
        UpdateInPlayChips(betInplay);
    }

    /// <summary>
    /// Sets each listed seat to the server's value; seats that drop to 0 are removed, so Count
    /// reflects only seats that still hold chips.
    /// </summary>
    public void UpdateClrMbResponse(ISFSArray undobets, int bal, int betInplay)
    {
        if (undobets != null && undobets.Count > 0)
        {
            foreach (SFSObject undoObj in undobets)
            {
                int chip = undoObj.GetInt("bet");
                string seatNo = undoObj.GetText("seat");
                UpdateChipsOnSeat(seatNo, chip);
                seatBetDict.Remove(seatNo);

                if (chip > 0)
                {
                    seatBetDict.Add(seatNo, chip);
                }
            }
        }

        UpdateBalance(bal);
        UpdateInPlayChips(betInplay);
        // With no seats left holding chips, Clear and Double are disabled.
        if(seatBetDict.Count <= 0)
        {
            EnableGameButtons(ButtonType.CLEAR, false);
            EnableGameButtons(ButtonType.DOUBLE, false);
        }
        UpdateBalance(bal);
        UpdateInPlayChips(betInplay);
    }

    /// <summary>
    /// Applies the server's random bets per seat in the same way as the bet array response.
    /// </summary>
    public void UpdateRandomBetResponse(ISFSArray randomBets,
        int bal, int betInplay)
    {
        if (randomBets != null && randomBets.Count > 0)
        {
            foreach (SFSObject rbet in randomBets)
            {
                int chip = rbet.GetInt("bet");
                string seatNo = rbet.GetText("seat");
                UpdateChipsOnSeat(seatNo, chip);
                seatBetDict.Remove(seatNo);
                seatBetDict.Add(seatNo, chip);
            }
        }

        UpdateBalance(bal);
        UpdateInPlayChips(betInplay);
    }

    public void UpdatePaySlipResponse(string cmd, SFSObject obj)
    {
    }

    /// <summary>
    /// A reply with no chips in play clears the local bets.
    /// </summary>
    public void UpdateBetResponse(int bal, int betInplay)
    {
        if (betInplay <= 0)
        {
            SendClearRequest();
            return;
        }

        
    }

    public void UpdateBetNotSavedResponse(int bal)
    {
    }

    /// <summary>
    /// Blocks input first, then sends every seat total collected this round in one request.
    /// </summary>
    public void UpdateStopBettingResponse()
    {
        EnableBlocker(true);
        SendAllBetRequest();
    }

    IEnumerator countdownTimerCo;
    
    // For optimized Timer
    public IEnumerator StartCountdown()
    {
        while (this.gameTime > 0 && (gameState == GameState.COUNTDOWN || gameState == GameState.STOP_BETTING)) {
            yield return new WaitForSeconds(1);
            UpdateGameTimer(1, false);
            if (this.gameTime <= 5f) {
                if (this.gameTime == 5.0f) {
                    ChangeState(GameState.STOP_BETTING);
                }
            }
            if (this.gameTime <= 0) {
                ChangeState(GameState.STOP_COUNTDOWN);
            }
        }
    }

    /// <summary>
    /// Clamps at 0 so the timer and the WaitForGameOver check never see a negative time; hide skips
    /// only the redraw.
    /// </summary>
    public void UpdateGameTimer(int seconds, bool hide)
    {
        lock (lock_)
        {
            this.gameTime -= seconds;
            if (this.gameTime < 0f)
            {
                this.gameTime = 0f;
            }

            if (!hide)
            {
                UpdateTimer(gameTime, TimeFormat.MIN_SEC);
            }
        }
    }

    /// <summary>
    /// MIN_SEC splits seconds into minutes and seconds: 75 gives floor(75/60) = 1 and 75 - 60 = 15,
    /// shown as "01:15".
    /// </summary>
    void UpdateTimer(float secs, TimeFormat timeFormat)
    {
        switch (timeFormat)
        {
            case TimeFormat.MIN_SEC:
                float totalMinutes = Mathf.Floor(secs / 60);
                float seconds = secs - (totalMinutes * 60);
                timerTxt.text = totalMinutes.ToString("00") + ":" + seconds.ToString("00");
                break;
            case TimeFormat.SEC:
                timerTxt.text = secs.ToString("00");
                break;
        }
        if (secs <= 15 && secs > 5)
        {
            timerTxt.color = lastChanceTimeColor;
        }
        else if(secs <= 5)
        {
            timerTxt.color = noBetTimeColor;
        }
        else if (secs > 15)
        {
            timerTxt.color = normalTimeColor;
        }
        // The ring fills as time runs out on a 90 s scale: 90 s gives 0, 45 s gives 0.5 and 0 s
        // gives 1; Unity's Image clamps values above 90 s to 0.
        timerBG.fillAmount = 1f - (secs / 90f);
    }

    #region RequestMethods

    // Send Request
    public void SendAllBetRequest()
    {
        ISFSArray betArr = new SFSArray();

        foreach (KeyValuePair<string, int> betData in seatBetDict)
        {
            ISFSObject betObj = new SFSObject();
            betObj.PutText("seat", betData.Key);
            betObj.PutInt("bet", betData.Value);

            betArr.AddSFSObject(betObj);
        }
        ISFSObject dtObj = new SFSObject();
        dtObj.PutSFSArray("bets", betArr);
        dtObj.PutUtfString("cmd", "bet");

        SFSConnect.Instance.SendExtensionRequest("bet", dtObj);
    }

    /// <summary>
    /// chip is the seat's new total, not an increase; the win label is hidden as soon as any seat
    /// changes.
    /// </summary>
    private void UpdateChipsOnSeat(string seatNo, int chip)
    {
        EnableWinLabel(false);
        if (GameObject.Find(seatNo).GetComponent<Button_STW>())
        {
            Button_STW btn = GameObject.Find(seatNo).GetComponent<Button_STW>();
            btn.ValueUpdates(chip, false);
        }
    }

    /// <summary>
    /// Adds the selected chip to the seat on the client only; the server receives the totals later
    /// in SendAllBetRequest. Validation runs before any change, so a failure leaves everything
    /// untouched: with 20 on seat "3", a chip of 10 and a limit of 25, the total of 30 throws
    /// MaxLimitReachedException.
    /// </summary>
    public void SendBetRequest(string seat, Action<Exception> onError)
    {
        if (gameState == GameState.COUNTDOWN)
        {
            try {
                // Get selected chip
                int currentSelectedChip = betChipsController.curSelectedChip;
                // validate seat bet
                ValidateSingleBet(currentSelectedChip, seat);

                inPlay += currentSelectedChip;
                balance -= currentSelectedChip;

                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);

                int betOnSeat = 0;

                if (seatBetDict.ContainsKey(seat))
                {
                    betOnSeat = seatBetDict[seat];
                }

                betOnSeat = betOnSeat + currentSelectedChip;
                seatBetDict[seat] = betOnSeat;
                
                UpdateChipsOnSeat(seat, betOnSeat);

            } catch (Exception e) {
                Debug.Log(e.ToString());
                onError(e);
            }
        }
    }

    /// <summary>
    /// Sets the seat to an absolute total. Only the increase is checked against balance, and
    /// ValidateSingleBet adds the existing amount back, so the limit applies to currentBet itself.
    /// For example, a seat with 20 set to 50 checks 30 against balance and 50 against the limit,
    /// then returns 20 and charges 50.
    /// </summary>
    public void SendBetRequest(string seat, int currentBet, Action<Exception> onError)
    {
        if (gameState == GameState.COUNTDOWN)
        {
            try
            {
                // validate seat bet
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
    /// Replaces the previous random bets. When new bets are given, the old random seats are
    /// emptied, their total prevRandBets is returned to balance, and each new bet within the seat
    /// limit is applied and charged. For example, prevRandBets 40 with new bets of 10 and 30 under
    /// a limit of 25 leaves only the 10, for a net balance change of +30.
    /// </summary>
    public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex,
        int prevRandBets, List<string> prevBetSeatList)
    {
        if (gameState == GameState.COUNTDOWN)
        {
            if (betArray.Count > 0)
            {
                foreach (string bseat in prevBetSeatList)
                {
                    seatBetDict.Remove(bseat);
                    UpdateChipsOnSeat(bseat, 0);
                }
            }

            ISFSObject bObj = new SFSObject();
            bObj.PutSFSArray("bets", betArray);
            bObj.PutInt("section", section);
            bObj.PutInt("tab_index", tripleBetTabIndex);
            bObj.PutUtfString("cmd", "randomBet");
            balance += prevRandBets;
            inPlay -= prevRandBets;

            int currentRandBetTotal = 0;
            bool evenMaxLimit = false;

            if (betArray != null && betArray.Count > 0)
            {
                foreach (SFSObject bet in betArray)
                {
                    bool maxLimit = false;
                    int chip = bet.GetInt("bet");
                    string seatNo = bet.GetText("seat");

                    int seatLen = seatNo.Length;
                    switch (seatLen)
                    {
                        case 1:
                            if (chip > singleBetLimit)
                            {
                                maxLimit = true;
                            }
                            break;
                    }

                    if (!maxLimit)
                    {
                        seatBetDict[seatNo] = chip;
                        UpdateChipsOnSeat(seatNo, chip);
                        currentRandBetTotal += chip;
                    }
                    else
                    {
                        // A seat over the limit is skipped rather than failing the whole set; one
                        // such seat is enough to show the max-limit message.
                        evenMaxLimit = maxLimit;
                    }
                }
            }

            balance -= currentRandBetTotal;
            inPlay += currentRandBetTotal;
            
            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);

            if (evenMaxLimit)
            {
                UpdateStatusMsg(Constants_STW.MAX_LIMIT_REACHED);
            }
        }
    }

    /// <summary>
    /// Doubles seats as far as the balance allows. Seats are taken in the dictionary's enumeration
    /// order while the running total of their bets stays within balance. Because bets are never
    /// negative, once the total passes balance every later seat is left out as well.
    /// </summary>
    public void SendDoubleRequest(Action<Exception> onError)
    {
        if (gameState == GameState.COUNTDOWN)
        {
            try {
                ValidateDoubleBet();
                int totalChipsReq = 0;
                List<string> doubledSeatList = new List<string>();
                foreach (KeyValuePair<string, int> betSeat in seatBetDict)
                {
                    totalChipsReq += betSeat.Value;
                    // For example, with balance 50 and bets A=30, B=40, C=10, the running totals
                    // are 30, 70 and 80, so only A is doubled.
                    if (totalChipsReq <= balance)
                    {
                        doubledSeatList.Add(betSeat.Key);
                    }
                }
                Debug.Log("chipsRequired after: " + totalChipsReq);
                int prevtotalChipsOnDoubledSeat = 0;
                bool evenMaxLimit = false;

                foreach (string seat in doubledSeatList)
                {
                    bool maxLimit = false;

                    int betOnSeat = 0;

                    if (seatBetDict.ContainsKey(seat))
                    {
                        betOnSeat = seatBetDict[seat];
                    }

                    // A seat whose doubled total would exceed the limit keeps its bet; only seats
                    // that were actually doubled are charged their original amount.
                    int currentChip = betOnSeat * 2;
                    int seatLen = seat.Length;
                    switch (seatLen)
                    {
                        case 1:
                            if (currentChip > singleBetLimit)
                            {
                                maxLimit = true;
                            }
                            break;
                    }

                    if (!maxLimit)
                    {
                        UpdateChipsOnSeat(seat, currentChip);
                        seatBetDict[seat] = currentChip;
                        prevtotalChipsOnDoubledSeat += betOnSeat;
                    }
                    else
                    {
                        evenMaxLimit = maxLimit;
                    }
                }

                Debug.Log("chipsRequired: " + totalChipsReq + ", balance: " + balance);

                // The running total covers every seat, so this warns whenever the full doubling
                // was unaffordable; a max-limit message set afterwards replaces it on screen.
                if (totalChipsReq > balance)
                {
                    UpdateStatusMsg(Constants_STW.NOT_ENOUGH_POINTS);
                }

                if (evenMaxLimit)
                {
                    UpdateStatusMsg(Constants_STW.MAX_LIMIT_REACHED);
                }

                balance -= prevtotalChipsOnDoubledSeat;
                inPlay += prevtotalChipsOnDoubledSeat;

                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);
            } catch(Exception e) {
                onError(e);
            }
        }
    }

    /// <summary>
    /// Replaces the current bets with last round's. Current bets are returned and their seats
    /// zeroed, then previousBetDict is placed and charged. For example, current 20, previous 60 and
    /// balance 50 passes 60 &lt;= 70 and ends at balance 10. No per-seat limit is checked, and
    /// Repeat is disabled after one use.
    /// </summary>
    public void SendRebetRequest(Action<Exception> onError)
    {
        if (gameState == GameState.COUNTDOWN)
        {
            try {
                ValidateRebet();

                int totalMainChips = 0;
                int totalRebetChips = 0;
                List<string> prevSeatList = new List<string>();

                // Reset all required total to 0
                foreach (KeyValuePair<string, int> betSeat in seatBetDict)
                {
                    totalMainChips += betSeat.Value;
                    prevSeatList.Add(betSeat.Key);
                }

                foreach (string seat in prevSeatList)
                {
                    seatBetDict[seat] = 0;
                    UpdateChipsOnSeat(seat, 0);
                }

                balance += totalMainChips;
                inPlay -= totalMainChips;

                seatBetDict.Clear();      
                // Add rebet chips
                foreach (KeyValuePair<string, int> betSeat in previousBetDict)
                {
                    int chip = betSeat.Value;
                    string seat = betSeat.Key;
                    
                    UpdateChipsOnSeat(seat, chip);
                    seatBetDict[seat] = chip;
                    
                    totalRebetChips += chip;
                }

                balance -= totalRebetChips;
                inPlay += totalRebetChips;
                
                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);
                EnableGameButtons(ButtonType.REPEAT, false);
            } catch (Exception e) {
                onError(e);
            }
        }
    }

    /// <summary>
    /// Adds the selected chip to every seat of one parity and charges five chips in total.
    /// ValidateOEBet runs first, so a failure changes no seat. For example, a chip of 10 on even
    /// with 20 already on seat "2" gives seat "2" 30, the other even seats 10 each, and takes 50
    /// from balance.
    /// </summary>
    public void SendBetArrayRequest(int section, bool row, int tab, ButtonType bType, Action<Exception> onError)
    {
        if (gameState == GameState.COUNTDOWN)
        {
            try {
                int totalChipBet = 0;
                int currentBet = betChipsController.curSelectedChip;
                string seatNo = null;

                ValidateOEBet(bType);

                for (int multiBets=0; multiBets < 10; multiBets++)
                {
                    seatNo = null;

                    switch (bType)
                    {
                        case ButtonType.EVEN:
                            if (multiBets % 2 == 0)
                            {
                                seatNo = multiBets.ToString();

                                currentBet = betChipsController.curSelectedChip;
                                if (seatBetDict.ContainsKey(seatNo))
                                {
                                    currentBet += seatBetDict[seatNo];
                                }
                                UpdateChipsOnSeat(seatNo, currentBet);
                                seatBetDict[seatNo] = currentBet;

                                totalChipBet += betChipsController.curSelectedChip;
                            }
                            break;
                        case ButtonType.ODD:
                            if (multiBets % 2 != 0)
                            {
                                seatNo = multiBets.ToString();

                                currentBet = betChipsController.curSelectedChip;
                                if (seatBetDict.ContainsKey(seatNo))
                                {
                                    currentBet += seatBetDict[seatNo]; 
                                }
                                UpdateChipsOnSeat(seatNo, currentBet);
                                seatBetDict[seatNo] = currentBet;

                                totalChipBet += betChipsController.curSelectedChip;
                            }
                            break;
                    }
                }

                balance -= totalChipBet;
                inPlay += totalChipBet;

                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);
            } catch (Exception e) {
                Debug.Log(e.ToString());
                onError(e);
            }
        }
    }
    #endregion
  
    /// <summary>
    /// Only the new amount is checked against balance. The limit is checked on the new amount plus
    /// what the seat already holds, and only for one-character seat names.
    /// </summary>
    void ValidateSingleBet(int bet, string seat)
    {
        int currentBetTotal = bet;

        if (currentBetTotal > balance)
        {
            throw new NotEnoughCoinsException();
        }

        if (seatBetDict.ContainsKey(seat))
        {
            currentBetTotal = currentBetTotal + seatBetDict[seat];
        }

        int seatLen = seat.Length;
        switch (seatLen)
        {
            case 1:
                if (currentBetTotal > singleBetLimit)
                {
                    throw new MaxLimitReachedException();
                }
                break;
        }
    }
    
    /// <summary>
    /// Throws only when no seat fits within the balance, which means either there are no bets or
    /// the first enumerated seat's bet alone exceeds the balance. Double with nothing placed
    /// therefore reports not enough points.
    /// </summary>
    public void ValidateDoubleBet()
    {
        int totalChipsReq = 0;
        List<string> doubledSeatList = new List<string>();
        foreach (KeyValuePair<string, int> betSeat in seatBetDict)
        {
            totalChipsReq += betSeat.Value;
            if (totalChipsReq <= balance)
            {
                doubledSeatList.Add(betSeat.Key);
            }
        }

        if (doubledSeatList.Count <= 0)
        {
            throw new NotEnoughCoinsException();
        }
    }

    /// <summary>
    /// Current bets count as available because Rebet returns them first: previous bets are allowed
    /// up to balance plus the current total.
    /// </summary>
    public void ValidateRebet()
    {
        int totalMainChips = 0;
        // For current bet total
        foreach (KeyValuePair<string, int> betSeat in seatBetDict)
        {
            totalMainChips += betSeat.Value;
        }

        int totalRebetChips = 0;
        // For to be replace bet total
        foreach (KeyValuePair<string, int> betSeat in previousBetDict)
        {
            totalRebetChips += betSeat.Value;
        }

        if (totalRebetChips > balance + totalMainChips)
        {
            throw new NotEnoughCoinsException();
        }
    }

    /// <summary>
    /// First checks that five chips fit the balance, then checks each seat of the chosen parity
    /// against the seat limit; any exception propagates, so SendBetArrayRequest changes nothing.
    /// </summary>
    void ValidateOEBet(ButtonType bType)
    {
        int totalObetChips = betChipsController.curSelectedChip * 5;

        if (totalObetChips > balance)
        {
            throw new NotEnoughCoinsException();
        }

        List<string> multiBets = new List<string>();
        multiBets.Clear();

        for (int i = 0; i < 10; i++)
        {
            // Skips seats of the other parity: for EVEN, odd i are skipped, and for ODD, even i
            // are skipped.
            if ((i % 2 == 0) != (bType == ButtonType.EVEN)) continue;
            string seat = null;
            switch (bType)
            {
                case ButtonType.EVEN:
                    seat = i.ToString();
                    multiBets.Add(seat);
                    break;
                case ButtonType.ODD:
                    seat = i.ToString();
                    multiBets.Add(seat);
                    break;
            }
        }

        foreach (string seat in multiBets)
        {
            int bet = betChipsController.curSelectedChip;
            try {
                ValidateSingleBet(bet, seat);
            } catch (Exception e) {
                Debug.Log(e.ToString());
                throw e;
            }
        }
    }

    // CLEAR (Undo ALL)
    public void SendClearRequest()
    {
        if (gameState != GameState.COUNTDOWN)
        {
            return;
        }

        balance += inPlay;
        inPlay = 0;

        UpdateInPlayChips(inPlay);
        UpdateBalance(balance);
        seatBetDict.Clear();
        foreach (Button_STW _btn in betButtons)
        {
            _btn.Clear();
        }

        EnableGameButtons(ButtonType.EVEN, true);
        EnableGameButtons(ButtonType.ODD, true);
        EnableGameButtons(ButtonType.CLEAR, false);
        EnableGameButtons(ButtonType.DOUBLE, false);
        EnableGameButtons(ButtonType.REPEAT, previousBetDict.Count > 0 ? true : false);                
    }

    // Response from Button to clear sing bet
    public void SendClearSingleBetRequest(int lastBet, string seat)
    {
        balance += lastBet;
        inPlay -= lastBet;

        UpdateBalance(balance);
        UpdateInPlayChips(inPlay);

        if (lastBet > 0)
        {
            int betOnSeat = seatBetDict[seat];
            betOnSeat -= lastBet;
            seatBetDict[seat] = betOnSeat;
            OnUndo(seat, betOnSeat);
        }
    }

    /// <summary>
    /// Passes the seat's remaining total to its button, found by name.
    /// </summary>
    private void OnUndo(string seat, int netChips)
    {
        if (GameObject.Find(seat).GetComponent<Button_STW>())
        {
            Button_STW btn = GameObject.Find(seat).GetComponent<Button_STW>();
            btn.OnUndo(netChips);
        }
    }

    // Undo group bet (undo an even bet or an odd bet)
    public void SendUndoGroupBetRequest(Dictionary<string, int> betArray)
    {
        int betOnSeat;
        int totalBet = 0;

        // Update local values
        if (betArray != null && betArray.Count > 0)
        {
            foreach (KeyValuePair<string, int> undoBetObj in betArray)
            {
                int chip = undoBetObj.Value;
                string seatNo = undoBetObj.Key;
                totalBet += chip;

                betOnSeat = seatBetDict[seatNo];
                betOnSeat -= chip;
                seatBetDict[seatNo] = betOnSeat;
                OnUndo(seatNo, betOnSeat);
            }
        }

        balance += totalBet;
        inPlay -= totalBet;

        UpdateBalance(balance);
        UpdateInPlayChips(inPlay);

        if (seatBetDict.Count <= 0)
        {
            EnableGameButtons(ButtonType.CLEAR, false);
            EnableGameButtons(ButtonType.DOUBLE, false);
        }
    
    }

    #region Others
    /// <summary>
    /// Replaces history with the new list, keyed 0..n-1 in list order.
    /// </summary>
    private void UpdateSpinHistory(List<SpinHistory> dt) {
        spinHistoryDict.Clear();
        int counter = 0;
        foreach (SpinHistory ssHis in dt)
        {
            spinHistoryDict.Add(counter, ssHis);
            counter++;
        }   
    }


    #endregion

    /// <summary>
    /// Sets the state directly, without ChangeState's entry actions; StartCountdown's loop ends at
    /// its next check.
    /// </summary>
    public void StopGame() {
        gameState = GameState.STOP_COUNTDOWN;
    }

    /// <summary>
    /// Resets history, seat bets, seat buttons and chips; inPlay and balance are left to the
    /// caller.
    /// </summary>
    public void ClearGame()
    {
        ClearSpinHistory();
        seatBetDict.Clear();
        ResetBetButtons();
        betChipsController.ResetChips();
        betChipsController.SelectChip(0);
    }

    #region InternalButtons
    public void ClearSpinHistory()
    {
        scoreCard.Reset();
        spinHistoryDict.Clear();
    }

    /// <summary>
    /// Clears every seat button's display but leaves seatBetDict as it is; Clear and Double are
    /// disabled only when the buttons' seats hold no chips in seatBetDict, and Info is always
    /// enabled.
    /// </summary>
    public void ResetBetButtons()
    {
        int seatLen = 0;
        foreach (Button_STW _btn in betButtons)
        {
            _btn.Clear();
            if (seatBetDict.ContainsKey(_btn.seat))
            {
                seatLen += seatBetDict[_btn.seat];
            }
        }

        if (seatLen <= 0)
        {
            EnableGameButtons(ButtonType.CLEAR, false);
            EnableGameButtons(ButtonType.DOUBLE, false);
        }
        EnableGameButtons(ButtonType.INFO, true);
    }
    #endregion
}
