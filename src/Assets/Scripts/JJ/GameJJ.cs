/*
 * Runs one round-based betting table driven by server responses. UpdateInitResponse and
 * UpdateResetResponse start a one-second countdown that moves the table through COUNTDOWN,
 * STOP_BETTING and STOP_COUNTDOWN via ChangeState, which also sets buttons, blocker, sounds and
 * status text. While the state is COUNTDOWN, most bet actions change seatBetDict, inPlay and the
 * shared balance locally and repaint seats. UpdateStopBettingResponse packs seatBetDict and
 * groupBetDict into a single "bet" extension request. UpdateLuckyResponse waits until gameTime
 * reaches zero before spinning the wheel, and SpinComplete then shows the result. InitGame must
 * run first, because only the INITIATED case wires the button listeners and creates the seat value
 * chips.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Aptitude;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Implements GameUtil.GameCentre. RequireComponent guarantees the AudioManager_JJ that the
/// audioManager property fetches with GetComponent on every access.
/// </summary>
[RequireComponent(typeof(AudioManager_JJ))]
public class GameJJ : MonoBehaviour, GameUtil.GameCentre
{
    /// <summary>
    /// Current phase. PlayMusic and the COUNTDOWN guards of the bet actions read it, and only
    /// ChangeState and StopGame write it.
    /// </summary>
    GameUtil.GameState gameState;

    [Header("Wheel Components")]
    public WheelController_JJ wheelController;

    [Header("Button Components")]
    public Button_JJ[] betButton;
    /// <summary>
    /// Row and column group buttons each get a value chip in InitSingleButtons. SendBetArrayRequest
    /// and SendAllBetRequest find groups by GameObject name, not through these arrays.
    /// </summary>
    public GroupBtn_JJ[] rowButton;
    public GroupBtn_JJ[] columnButton;
    [Space]
    public GameObject chipVPrefab;
    [Space]
    public Transform betBtnContainer;
    [Space]
    public Sprite normalSprite;
    public Sprite betSprite;
    public Sprite winSprite;
    public Sprite betGlowSprite;
    [Space]
    [Header("Buttons")]
    public Button clearBtn;
    public Button repeatBtn;
    public Button doubleBtn;
    public Button infoBtn;
    [Space]
    [Header("Bet Chips")]
    public BetChipController_JJ betChipsController;
    [Space]
    [Header("Timer Components")]
    [Range(0, 180)]
    public float gameTime;
    public int gameTimeLimit;
    /// <summary>
    /// The cast truncates toward zero, so 7.9 seconds reads as 7.
    /// </summary>
    public int gameTimeR
    {
        get { return (int)gameTime; }
    }
    public string gameName;
    public string gameNameR
    {
        get
        {
            return gameName;
        }
    }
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
    public Text winLabelTxt; //No need to Assign
    public Text winTxt;
    public Text balanceTxt; //No need to Assign.
    public Text roomIDTxt;

    [Space]
    [Header("StatusMsg")]
    public Text statusMsgTxt;
    [Space]
    public ScoreCard_JJ scoreCard;

    [Space]
    public GameObject buttonBlocker;
    [Space]
    [Header("Info Components")]
    public Transform infoLayer;
    public Windialog_JJ winDialog;
    public InfoPanel_JJ infoPanel;

    internal AudioManager_JJ audioManager
    {
        get
        {
            return GetComponent<AudioManager_JJ>();
        }
    }

    /// <summary>
    /// Chips staked this round, as tracked locally. Bet actions add to it as they take from
    /// balance, and SendClearRequest and UpdateResetResponse return it to zero.
    /// </summary>
    int inPlay;

    /// <summary>
    /// Proxy for GameController.Instance.playerBalance. Every write here changes the shared value
    /// at once, while the on-screen figure changes only when UpdateBalance runs.
    /// </summary>
    public int balance
    {
        get
        {
            return GameController.Instance.playerBalance;
        }
        set
        {
            GameController.Instance.playerBalance = value;
        }
    }

    public bool playerBonus { get { return Aptitude.GameController.Instance.playerBonus; } }
    /// <summary>
    /// Passed to wheelController.StartSpin. The init, lucky and bonus responses set them, and
    /// UpdateInitResponse falls back to a value of 1 when bonus mode is off.
    /// </summary>
    public bool bonusSpin = false;
    public int bonusValue;

    /// <summary>
    /// Result data filled by WaitForGameOver and StartLuckyDraw before the spin. The SHOWING_RESULT
    /// case reads them, so they must be set before SpinComplete.
    /// </summary>
    GameUtil.TotalWinAmount winTotal;
    int totalWinAmount = 0;
    string winNumer = string.Empty;
    /// <summary>
    /// Per-seat caps chosen by seat-name length in random and double bets: one character uses
    /// singleBetLimit, two use doubleBetLimit and three use tripleBetLimit. ValidateSingleBet
    /// checks only singleBetLimit.
    /// </summary>
    int singleBetLimit;
    int doubleBetLimit;
    int tripleBetLimit;

    [Space]
    internal static List<Button_JJ> betButtons = new List<Button_JJ>();
    public static List<GroupBtn_JJ> grpBetButtons = new List<GroupBtn_JJ>();
    /// <summary>
    /// Holds the pending WaitForGameOver so that a newer lucky response can stop it, leaving only
    /// one result waiting at a time.
    /// </summary>
    IEnumerator waitForGame;
    [Space]
    private readonly object lock_ = new object();

    /// <summary>
    /// Keys are 0-based positions in the server's history list, with key 0 being the first entry
    /// sent.
    /// </summary>
    Dictionary<int, GameUtil.SpinHistory> spinHistoryDict = new Dictionary<int, GameUtil.SpinHistory>();

    /// <summary>
    /// Maps seat name to the total chips on that seat this round. Values are running totals, not
    /// per-click amounts, and SendAllBetRequest sends them as they stand.
    /// </summary>
    public Dictionary<string, int> seatBetDict = new Dictionary<string, int>();
    /// <summary>
    /// Snapshot of the previous round's seatBetDict. UpdateResetResponse copies it and
    /// SendRebetRequest replays it.
    /// </summary>
    public Dictionary<string, int> previousBetDict = new Dictionary<string, int>();
    /// <summary>
    /// Maps group button name to chips. SendAllBetRequest reads it and resolves each key with
    /// GameObject.Find.
    /// </summary>
    public Dictionary<string, int> groupBetDict = new Dictionary<string, int>();
    public Dictionary<string, int> previousGroupBet = new Dictionary<string, int>();

    /// <summary>
    /// Holds the StartCountdown enumerator so UpdateResetResponse can stop the running countdown
    /// before starting a new one.
    /// </summary>
    IEnumerator countdownTimerCo;

    /// <summary>
    /// gameState is assigned before the switch, so PlayMusic calls inside each case see the new
    /// state. STOP_COUNTDOWN, and any other value without a case, changes only gameState.
    /// </summary>
    void ChangeState(GameUtil.GameState gameS)
    {
        gameState = gameS;
        switch (gameS)
        {
            case GameUtil.GameState.INITIATED:
                // Audio is unmuted while the reset steps run and muted again as the last step of
                // this case.
                audioManager.Mute(false);
                audioManager.StopWheelSpin();
                infoPanel.EnablePanel(false);

                betButtons.Clear();
                grpBetButtons.Clear();

                // AddListener appends, so every pass through INITIATED adds one more handler to
                // each of the four buttons. CLEAR plays the UNDO sound and the other three play
                // BUTTON.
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

                // All four action buttons start disabled. COUNTDOWN re-enables only INFO, and
                // REPEAT is enabled by a reset or clear when a previous bet snapshot exists.
                EnableGameButtons(GameUtil.ButtonType.INFO, false); //initially
                EnableGameButtons(GameUtil.ButtonType.CLEAR, false); //initially
                EnableGameButtons(GameUtil.ButtonType.REPEAT, false); //initially
                EnableGameButtons(GameUtil.ButtonType.DOUBLE, false); //initially
                wheelController.Reset();
                InitButtonPanels();
                EnableBlocker(true);

                scoreCard.Reset();


                betChipsController.ResetChips();
                betChipsController.SelectChip(0);

                UpdateInPlayChips(0);
                UpdateWinChips(0);
                EnableWinLabel(false);
                winDialog.DisablePanel();
                UpdateBalance(balance);
                UpdateStatusMsg(string.Empty);
                audioManager.Mute(true);
                break;

            // SendClearRequest runs after gameState is already COUNTDOWN, so its guard passes. Any
            // inPlay is returned to balance and seatBetDict is emptied before betting opens.
            case GameUtil.GameState.COUNTDOWN:
                PlayMusic(GameUtil.Music.PLACE_BETS);
                SendClearRequest();
                infoPanel.EnablePanel(false);


                ResetBetButtons();
                EnableBlocker(false);
                EnableGameButtons(GameUtil.ButtonType.INFO, true);
                UpdateStatusMsg(Constants_JJ.PLACE_YOUR_CHIPS);
                break;
            // Betting closes: the blocker covers the table, play labels and input fields are
            // disabled, and all four action buttons go inactive.
            case GameUtil.GameState.STOP_BETTING:
                PlayMusic(GameUtil.Music.NO_MORE_BET);
                infoPanel.EnablePanel(false);
                EnableBlocker(true);
                DisablePlay(true);
                DisableInputFields();
                SwitchSpritePlayWin(false);
                EnableGameButtons(GameUtil.ButtonType.INFO, false);
                EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                EnableGameButtons(GameUtil.ButtonType.REPEAT, false);
                EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
                UpdateStatusMsg(Constants_JJ.NO_MORE_PLAY);
                break;
            case GameUtil.GameState.SPINNING:
                // Clears the previous result highlight before StartLuckyDraw calls StartSpin.
                wheelController.highlight.ResetResult();
                break;
            case GameUtil.GameState.SHOWING_RESULT:
                EnableWinLabel(true);
                scoreCard.ShowSpinHistory(spinHistoryDict);

                // winNumer must equal the name of a child of betBtnContainer; otherwise
                // Transform.Find returns null and reading gameObject throws. The winning button's
                // child at index 1 must carry BtnSpriteChange_JJ.
                GameObject winningButton = betBtnContainer.transform.Find(winNumer).gameObject;
                winningButton.transform.GetChild(1).GetComponent<BtnSpriteChange_JJ>().PlayAnimation();

                if (winTotal.singleWin > 0)
                {
                    string seatNo = winningButton.GetComponent<Button_JJ>().seat;
                    int seatTotalBet = seatBetDict[seatNo];
                }

                // The win sprite, sound and dialog appear only for a positive total. The
                // close-game button and INFO are enabled either way.
                if (totalWinAmount > 0)
                {
                    UpdateStatusMsg(Constants_JJ.YOU_WIN);
                    SwitchSpritePlayWin(true);
                    PlayMusic(GameUtil.Music.WIN);
                    winDialog.SetWinData(totalWinAmount, winTotal);
                }
                UIManager.Instance.header.EnableCloseGameBtn(true);
                EnableGameButtons(GameUtil.ButtonType.INFO, true);
                break;
        }
    }

    internal void DisableInputFields()
    {
        foreach (Button_JJ button_JJ in betButtons)
        {
            button_JJ.DisableInputField();
        }
    }

    void EnableBlocker(bool v)
    {
        buttonBlocker.SetActive(v);
    }

    /// <summary>
    /// Entry point: stores the id and runs the INITIATED setup, which must happen before
    /// UpdateInitResponse starts the countdown.
    /// </summary>
    public void InitGame(string gID)
    {
        gameID = gID;
        ChangeState(GameUtil.GameState.INITIATED);
    }

    void InitButtonPanels()
    {
        InitSingleButtons();
    }

    /// <summary>
    /// Gives each row, column and single bet button a hidden value chip from chipVPrefab, parented
    /// to the button at a fixed local offset for its kind. The prefab must have a Text at child 0
    /// for the amount and a Text at child 1 for the label, which starts as "Play". Single bet
    /// buttons are also reset and initialised, and their input field is disabled.
    /// </summary>
    void InitSingleButtons()
    {
        foreach (GroupBtn_JJ item in rowButton)
        {
            GameObject valueChip = Instantiate(chipVPrefab, item.transform);
            valueChip.transform.localPosition = new Vector3(28f, -10f);
            item.valueChipG = valueChip;

            valueChip.GetComponent<Image>().enabled = false;
            valueChip.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
            valueChip.transform.GetChild(1).GetComponent<Text>().text = "Play";
        }
        foreach (GroupBtn_JJ item in columnButton)
        {
            GameObject valueChip = Instantiate(chipVPrefab, item.transform);
            item.valueChipG = valueChip;
            valueChip.transform.localPosition = new Vector3(25f, -10f);
            valueChip.GetComponent<Image>().enabled = false;
            valueChip.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
            valueChip.transform.GetChild(1).GetComponent<Text>().text = "Play";
        }
        foreach (Button_JJ item in betButton)
        {
            GameObject valueChip = Instantiate(chipVPrefab, item.transform);
            valueChip.transform.localPosition = new Vector3(-4f, -24f);
            valueChip.GetComponent<Image>().enabled = false;
            valueChip.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
            valueChip.transform.GetChild(1).GetComponent<Text>().text = "Play";
            item.Reset();
            item.InitButton();
            item.valueChipG = valueChip;
            item.DisableInputField();
        }
    }

    //to update total balance on group button - after update result
    public void UpdateTotalBalanceGroup()
    {
        // FindObjectsOfType scans the scene on each call and returns only active GroupBtn_JJ
        // objects, so inactive groups are skipped.
        GroupBtn_JJ[] group = FindObjectsOfType<GroupBtn_JJ>();

        foreach (GroupBtn_JJ item in group)
        {
            item.UpdateTotalAmount();
        }
    }

    /// <summary>
    /// Seat numbers double as GameObject names. GameObject.Find returns null when no active object
    /// has that name.
    /// </summary>
    public GameObject GetSeatBySeatNo(string seatNo)
    {
        return GameObject.Find(seatNo);
    }

    /// <summary>
    /// MaxLimitReachedException maps to the limit message. Every other exception type, including
    /// ones unrelated to coins, is shown as not enough points, in both the status line and an alert
    /// popup.
    /// </summary>
    public void OnError(Exception e)
    {
        if (e is GameUtil.MaxLimitReachedException)
        {
            UpdateStatusMsg(Constants_JJ.MAX_LIMIT_REACHED);
            UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants_JJ.MAX_LIMIT_REACHED);
        }
        else
        {
            UpdateStatusMsg(Constants_JJ.NOT_ENOUGH_POINTS);
            UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants_JJ.NOT_ENOUGH_POINTS);
        }
    }

    /// <summary>
    /// Toggles interactable on one of the four action buttons; enum values without a case are
    /// ignored.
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
        }
    }

    void OnClearBtnClick()
    {
        SendClearRequest();
    }

    /// <summary>
    /// Double and repeat pass OnError so that validation exceptions surface as popups.
    /// </summary>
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
    /// Only true has an effect, activating winTxt's GameObject. False leaves it as it is, so the
    /// call with false in UpdateChipsOnSeat changes nothing here.
    /// </summary>
    public void SwitchSpritePlayWin(bool b)
    {
        if (b == true)
        {
            winTxt.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// balanceTxt may be left unassigned, so it is tested with Unity's object truthiness. The
    /// UIManager balance is updated regardless. Only the display changes, not GameController's
    /// stored balance.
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
    /// Inserts JJ at the string's midpoint, with the extra character of an odd length going to the
    /// right half: "12345" gives mid 2 and "12JJ345", and "1234" gives "12JJ34". A one-character id
    /// gets JJ appended ("7JJ"), and an empty one becomes "JJ".
    /// </summary>
    public void UpdateRoomID(string roomid)
    {
        if (roomid.Length >= 2)
        {
            int mid = roomid.Length / 2;
            string s1 = roomid.Substring(0, mid);
            string s2 = roomid.Substring(mid, roomid.Length - mid);
            roomid = s1 + "JJ" + s2;
        }
        else
        {
            roomid += "JJ";
        }

        if (roomIDTxt)
        {
            roomIDTxt.text = roomid;
        }
    }

    public void UpdateStatusMsg(string msg)
    {
        statusMsgTxt.text = msg;
    }

    /// <summary>
    /// Polls every frame until the countdown reaches zero, so a lucky response received early is
    /// held until betting time is over. It then shows the win amount or blanks the win text,
    /// records the winning seat name for SHOWING_RESULT and starts the spin.
    /// </summary>
    IEnumerator WaitForGameOver(string lucky, int winAmount, GameUtil.TotalWinAmount totalWin, bool hasWin, int balance)
    {
        while (gameTime > 0)
            yield return null;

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
    /// Stores the result before SPINNING and StartSpin, because SHOWING_RESULT reads winTotal and
    /// totalWinAmount once SpinComplete arrives.
    /// </summary>
    private void StartLuckyDraw(string winNum, int winAmount, GameUtil.TotalWinAmount totalW)
    {
        winTotal = totalW;
        totalWinAmount = winAmount;
        ChangeState(GameUtil.GameState.SPINNING);
        wheelController.StartSpin(winNum, bonusSpin, bonusValue);
    }

    /// <summary>
    /// Must follow StartLuckyDraw, since the SHOWING_RESULT case looks up winNumer and uses the
    /// stored totals.
    /// </summary>
    internal void SpinComplete()
    {
        ChangeState(GameUtil.GameState.SHOWING_RESULT);
    }

    /// <summary>
    /// Silent during INITIATED, so listener and reset calls made during setup play nothing.
    /// </summary>
    public void PlayMusic(GameUtil.Music music)
    {
        if (gameState == GameUtil.GameState.INITIATED)
        {
            return;
        }
        audioManager.PlayMusic(music);
    }

    #region API-Response Listener Handlers
    /// <summary>
    /// Three cases, traced. Balance 100 and data 40 give 60. With balance 30, inPlay 20 and data
    /// 40, the first test fails but 50 covers the amount: a popup shows, SendClearRequest (which
    /// acts only in COUNTDOWN) returns the 20 in play to make 50, and then 40 is taken, leaving 10.
    /// If balance plus inPlay is below data, balance is left unchanged. The status message is shown
    /// in all three cases.
    /// </summary>
    public void UpdateAdjustPointResponse(int data)
    {
        if (balance >= data)
        {
            balance -= data;
        }
        //After continue, player deduct equal to inplay amount (this extra point removed after continue api is processed (ie. result declares))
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
    /// Adds the transferred points to the shared balance and refreshes the display.
    /// </summary>
    public void UpdateTransferPointResponse(int data)
    {
        balance += data;
        UpdateBalance(balance);
        Debug.Log(data);
        UpdateStatusMsg("Rs." + data + " has been added to your balance.");
    }

    /// <summary>
    /// The balance parameter hides the property, so UpdateBalance here shows the server's figure
    /// without storing it in GameController. inplay is only displayed; the inPlay field is not
    /// assigned. History entry 0 sets the wheel's resting position. At gTime 5 or less the table
    /// opens in STOP_BETTING, otherwise in COUNTDOWN. StartCountdown keeps looping in either state,
    /// so gTime 4 ticks straight down to STOP_COUNTDOWN.
    /// </summary>
    public void UpdateInitResponse(int balance, int inplay, string roomID, int gTime, string rules, int singleBetL, int doubleBetL, int tripleBetL, bool powerSpinM, int powerSpinV, List<GameUtil.SpinHistory> spinHistory, bool gameStarted)
    {

        singleBetLimit = singleBetL;
        doubleBetLimit = doubleBetL;
        tripleBetLimit = tripleBetL;
        this.gameTime = gTime;
        int count = 0;
        spinHistoryDict.Clear();
        foreach (GameUtil.SpinHistory sp in spinHistory)
        {
            string ln = sp.luckyNo;
            spinHistoryDict.Add(count, sp);
            if (count == 0)
            {
                wheelController.SetWinPos(ln);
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
        // Without bonus mode the spin multiplier falls back to 1; powerSpinV is used only when
        // powerSpinM is true.
        bonusValue = bonusSpin ? powerSpinV : 1;
        UpdateBalance(balance);
        // Kept in countdownTimerCo so that UpdateResetResponse can stop it later.
        countdownTimerCo = StartCountdown();
        StartCoroutine(countdownTimerCo);
    }

    /// <summary>
    /// Unlike init, this stores powerSpinV even when bonus mode is off. A waiting WaitForGameOver
    /// from an earlier response is stopped, so only the newest result is spun.
    /// </summary>
    public void UpdateLuckyResponse(string luckyNumber, bool hasWin, int winAmount, GameUtil.TotalWinAmount totalWinValue, List<GameUtil.SpinHistory> spinHistory, int bal, string gID, bool powerSpinM, int powerSpinV)
    {
        bonusSpin = powerSpinM;
        bonusValue = powerSpinV;
        UpdateSpinHistory(spinHistory);
        if (waitForGame != null)
            StopCoroutine(waitForGame);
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
    /// Applies the server's balance and in-play figures to the display. ClearGame then empties spin
    /// history and seat bets and resets the chip selection.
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

    /// <summary>
    /// Stored only; it takes effect on the next StartSpin.
    /// </summary>
    public void UpdateBonusResponse(bool powerMode, int powerValue)
    {
        bonusSpin = powerMode;
        bonusValue = powerValue;
    }

    /// <summary>
    /// Order matters here. inPlay is zeroed before ChangeState(COUNTDOWN), whose SendClearRequest
    /// would otherwise add the finished round's stake back to balance. seatBetDict is copied into
    /// previousBetDict before that same call empties it. When the round had no bets, the older
    /// snapshot is kept, and SendClearRequest still enables REPEAT if that snapshot is non-empty.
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

        if (seatBetDict.Count > 0)
        {
            EnableGameButtons(GameUtil.ButtonType.REPEAT, true);
            previousBetDict.Clear();
            foreach (KeyValuePair<string, int> item in seatBetDict)
            {
                previousBetDict.Add(item.Key, item.Value);
            }
        }
        ResetBetButtons();
        UpdateRoomID(roomID);
        gameTime = gTime;
        UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);
        GameController.Instance.lagProcessed = false;

        ChangeState(GameUtil.GameState.COUNTDOWN);
        wheelController.ShowBonusOnReset();
        seatBetDict.Clear();
        UpdateInPlayChips(inPlay);

        // The fresh countdown starts only after gameState is COUNTDOWN. StartCoroutine runs
        // StartCountdown up to its first wait immediately, and its loop condition would end it in
        // any other state.
        StopCoroutine(countdownTimerCo);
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
    /// The server's seat totals overwrite local ones; Remove before Add keeps Add from throwing on
    /// a seat that is already present. Display figures come from the server, and the local inPlay
    /// and stored balance are left alone.
    /// </summary>
    public void UpdateRebetResponse(ISFSArray seatsChipsArr, int bal, int betInplay)
    {
        if (seatsChipsArr != null)
        {
            if (seatsChipsArr.Count > 0)
            {
                foreach (SFSObject data in seatsChipsArr)
                {
                    string seatNo = data.GetText("seat");
                    int chip = data.GetInt("bet");
                    UpdateChipsOnSeat(seatNo, chip);
                    seatBetDict.Remove(seatNo);
                    seatBetDict.Add(seatNo, chip);
                }
            }
        }
        UpdateBalance(bal);
        UpdateInPlayChips(betInplay);
    }

    public void UpdateClrSbResponse(int bal, string seatNo, int lastBet, int betInplay)
    {

    }
    public void UpdateBetArrResponse(ISFSArray bets, int betInplay, int bal)
    {
        if (bets != null)
        {
            if (bets.Count > 0)
            {
                foreach (SFSObject data in bets)
                {
                    int chip = data.GetInt("bet");
                    string seat = data.GetText("seat");
                    UpdateChipsOnSeat(seat, chip);
                    seatBetDict.Remove(seat);
                    seatBetDict.Add(seat, chip);
                }
            }
        }
        UpdateBalance(bal);
        UpdateInPlayChips(betInplay);

    }

    /// <summary>
    /// A returned bet of 0 drops the seat from seatBetDict instead of storing zero, so emptying
    /// every seat lets the Count test disable CLEAR and DOUBLE.
    /// </summary>
    public void UpdateClrMbResponse(ISFSArray undobets, int bal, int betInplay)
    {
        if (undobets != null)
        {
            if (undobets.Count > 0)
            {
                foreach (SFSObject data in undobets)
                {
                    int chip = data.GetInt("bet");
                    string seat = data.GetText("seat");
                    UpdateChipsOnSeat(seat, chip);
                    seatBetDict.Remove(seat);
                    if (chip > 0)
                    {
                        seatBetDict.Add(seat, chip);
                    }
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
    /// Same overwrite pattern as UpdateRebetResponse, applied to server-chosen random bets.
    /// </summary>
    public void UpdateRandomBetResponse(ISFSArray randomBets, int bal, int betInplay)
    {
        if (randomBets != null)
        {
            if (randomBets.Count > 0)
            {
                foreach (SFSObject data in randomBets)
                {
                    int chip = data.GetInt("bet");
                    string seat = data.GetText("seat");
                    UpdateChipsOnSeat(seat, chip);
                    seatBetDict.Remove(seat);
                    seatBetDict.Add(seat, chip);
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
    /// A zero or negative in-play total from the server triggers a local clear, which acts only
    /// while the state is COUNTDOWN.
    /// </summary>
    public void UpdateBetResponse(int bal, int betInplay)
    {
        if (betInplay > 0)
        {
        }
        else
        {
            SendClearRequest();
        }
    }

    public void UpdateBetNotSavedResponse(int bal)
    {
    }

    /// <summary>
    /// Blocks further input first, then sends the whole local bet state in one request.
    /// </summary>
    public void UpdateStopBettingResponse()
    {
        EnableBlocker(true);
        SendAllBetRequest();
    }

    /// <summary>
    /// Ticks once per second while the state is COUNTDOWN or STOP_BETTING. gTime is an int and each
    /// tick subtracts 1, so a start of 7 passes 6, then 5 (STOP_BETTING), then counts down to 0. At
    /// 0, STOP_COUNTDOWN ends the loop at its next check. A start of 5 or less never equals 5 after
    /// a tick; UpdateInitResponse already enters STOP_BETTING for those starts.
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

    /// <summary>
    /// Subtracts and clamps at zero, so 0.5 minus 1 stores 0. hide skips the text and colour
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
    /// MIN_SEC splits minutes and seconds: 125 gives 2 and 5, shown as "02:05". SEC pads to two
    /// digits, so 7 shows as "07" and 125 as "125". Colours: above 15 is normal, above 5 up to 15
    /// is last-chance, and 5 or less is no-bet. The fill is 1 - secs/90, so 90 gives 0, 45 gives
    /// 0.5 and 0 gives a full bar; Image clamps values outside 0 to 1.
    /// </summary>
    void UpdateTimer(float secs, GameUtil.TimeFormat timeFormat)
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

        timerBg.fillAmount = 1 - (secs / 90);
    }

    #endregion

    #region Send Requests

    /// <summary>
    /// Each seatBetDict entry becomes {group_id "GRP1", seats [{seat}], bet}. Each groupBetDict
    /// entry looks up its GroupBtn_JJ by name and becomes {group_id "GRP" plus the number of
    /// connected buttons, seats [one object per connected name], bet}, so three connected seats
    /// give "GRP3". All entries go into a "bets" array sent as the "bet" extension request. A group
    /// name with no active GameObject makes Find return null, and the lookup throws.
    /// </summary>
    public void SendAllBetRequest()
    {

        ISFSArray betsArr = new SFSArray();
        //individual bet array
        foreach (KeyValuePair<string, int> item in seatBetDict)
        {
            ISFSObject obj = new SFSObject();
            ISFSObject mObj = new SFSObject();
            ISFSArray bArr = new SFSArray();

            mObj.PutText("group_id", "GRP1");
            obj.PutText("seat", item.Key);
            bArr.AddSFSObject(obj);

            mObj.PutSFSArray("seats", bArr);
            mObj.PutInt("bet", item.Value);
            betsArr.AddSFSObject(mObj);
        }

        //group single bet array
        if (groupBetDict.Count > 0)
        {
            foreach (KeyValuePair<string, int> groupBet in groupBetDict)
            {
                string grpButtonName = groupBet.Key;
                GroupBtn_JJ grpBtn = GameObject.Find(grpButtonName).GetComponent<GroupBtn_JJ>();
                ISFSObject groupObj = new SFSObject();
                ISFSArray groupSeats = new SFSArray();

                groupObj.PutText("group_id", "GRP" + grpBtn.ConnectButtons.Length);

                //to update multiple single bet 
                foreach (string singleBetBtn in grpBtn.ConnectButtons)
                {
                    ISFSObject sobj = new SFSObject();
                    sobj.PutText("seat", singleBetBtn);
                    groupSeats.AddSFSObject(sobj);
                }
                groupObj.PutSFSArray("seats", groupSeats);
                groupObj.PutInt("bet", groupBet.Value);
                betsArr.AddSFSObject(groupObj);
            }
        }

        ISFSObject betArray = new SFSObject();
        betArray.PutSFSArray("bets", betsArr);
        betArray.PutUtfString("cmd", "bet");

        Aptitude.SFSConnect.Instance.SendExtensionRequest("bet", betArray);
    }

    /// <summary>
    /// Shows chip as the seat's total, not an increment. The name resolves to a Button_JJ if
    /// present, otherwise a GroupBtn_JJ, otherwise nothing changes; a name with no active
    /// GameObject throws on the first Find. Each call also hides the win label, clearing the last
    /// result's display once betting starts.
    /// </summary>
    void UpdateChipsOnSeat(string seatNo, int chip)
    {
        EnableWinLabel(false);
        Debug.Log(seatNo);
        SwitchSpritePlayWin(false);

        if (GameObject.Find(seatNo).GetComponent<Button_JJ>())
        {
            Button_JJ seat = GameObject.Find(seatNo).GetComponent<Button_JJ>();
            seat.ValueUpdates(chip, false);
        }
        else if (GameObject.Find(seatNo).GetComponent<GroupBtn_JJ>())
        {
            GroupBtn_JJ seat = GameObject.Find(seatNo).GetComponent<GroupBtn_JJ>();
            seat.ValueUpdates(chip, false);
        }

    }

    /// <summary>
    /// Adds the currently selected chip to one seat while the state is COUNTDOWN; in other states
    /// it does nothing. Validation runs before any change, so a rejected bet leaves balance, inPlay
    /// and seatBetDict untouched and goes to onError. Example: a seat holding 20 plus a chip of 10
    /// gives 30 stored and shown. Nothing goes to the server here; SendAllBetRequest sends the
    /// totals later.
    /// </summary>
    public void SendBetRequest(string seat, Action<Exception> onError)
    {

        if (gameState == GameUtil.GameState.COUNTDOWN)
        {
            try
            {
                int bet = betChipsController.curSelectedChip;
                ValidateSingleBet(bet, seat);

                inPlay = inPlay + bet;
                balance = balance - bet;
                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);
                int netChips;
                if (seatBetDict.ContainsKey(seat))
                {
                    netChips = seatBetDict[seat];
                }
                else
                {
                    netChips = 0;
                }
                netChips += bet;
                seatBetDict[seat] = netChips;
                UpdateChipsOnSeat(seat, netChips);

            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
                onError(e);
            }
        }
    }

    /// <summary>
    /// Sets a seat to an absolute amount. Only the difference is checked against balance, while
    /// ValidateSingleBet adds the old amount back for the limit check: a seat at 20 set to 50 tests
    /// 30 against balance and 50 against singleBetLimit. The old 20 is refunded and 50 charged, a
    /// net charge of 30. Lowering a seat gives a negative difference, which passes the balance
    /// test.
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

                    inPlay = inPlay - seatBetDict[seat];
                    balance = balance + seatBetDict[seat];
                }

                inPlay = inPlay + currentBet;
                balance = balance - currentBet;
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
    /// Replaces the previous random bets. If betArray has entries, the seats in prevBetSeatList are
    /// removed and repainted at 0; prevRandBets is returned to balance in either case. Each new bet
    /// is kept only if it is within the limit for its seat-name length. For example, seat "123"
    /// with 500 against a tripleBetLimit of 200 is skipped and flags the limit message. Names of
    /// other lengths are not checked. Only accepted chips are charged, and balance is not checked.
    /// </summary>
    public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList)
    {
        if (gameState == GameUtil.GameState.COUNTDOWN)
        {
            if (betArray.Count > 0)
            {
                foreach (string seat in prevBetSeatList)
                {
                    seatBetDict.Remove(seat);
                    UpdateChipsOnSeat(seat, 0);
                }
            }

            ISFSObject betSectionObj = new SFSObject();
            betSectionObj.PutSFSArray("bets", betArray);
            betSectionObj.PutInt("section", section);
            betSectionObj.PutInt("tab_index", tripleBetTabIndex);

            betSectionObj.PutUtfString("cmd", "randomBet");
            balance = balance + prevRandBets;
            inPlay = inPlay - prevRandBets;


            int randTotalBets = 0;
            bool hasCrossedLimit = false;

            if (betArray != null && betArray.Count > 0)
            {
                foreach (SFSObject data in betArray)
                {
                    bool failed = false;
                    int chip = data.GetInt("bet");
                    string seat = data.GetText("seat");
                    switch (seat.Length)
                    {
                        case 1:
                            if (chip > singleBetLimit)
                            {
                                failed = true;
                            }
                            break;

                        case 2:
                            if (chip > doubleBetLimit)
                            {
                                failed = true;
                            }
                            break;

                        case 3:
                            if (chip > tripleBetLimit)
                            {
                                failed = true;
                            }
                            break;
                    }


                    if (failed == false)
                    {
                        seatBetDict[seat] = chip;
                        UpdateChipsOnSeat(seat, chip);
                        randTotalBets = randTotalBets + chip;
                    }
                    else
                    {
                        hasCrossedLimit = failed;
                    }
                }
            }

            balance = balance - randTotalBets;
            inPlay = inPlay + randTotalBets;

            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);
            if (hasCrossedLimit)
            {
                UpdateStatusMsg(Constants_JJ.MAX_LIMIT_REACHED);
            }
        }
    }

    /// <summary>
    /// Doubles seats in dictionary enumeration order while the running sum of current bets stays
    /// within balance. With balance 50 and bets A 30 and B 30, the sum is 30 (A kept) and then 60
    /// (B dropped). Keys are collected first so the second loop can write seatBetDict. Each doubled
    /// seat is charged its previous amount and checked against the limit for its name length. When
    /// the full total exceeds balance the not-enough message shows, though earlier seats were still
    /// doubled; a limit failure then overwrites that message.
    /// </summary>
    public void SendDoubleRequest(Action<Exception> onError)
    {

        if (gameState == GameUtil.GameState.COUNTDOWN)
        {
            {
                try
                {
                    ValidateDoubleBet();
                    int chipsRequired = 0;
                    List<string> seatArray = new List<string>();
                    foreach (KeyValuePair<string, int> item in seatBetDict)
                    {
                        chipsRequired += item.Value;
                        if (chipsRequired <= balance)
                        {
                            seatArray.Add(item.Key);
                        }
                    }
                    Debug.Log("chipsRequired after: " + chipsRequired);
                    int totalDoubledBets = 0;
                    bool hasCrossedLimit = false;

                    foreach (string item in seatArray)
                    {

                        bool failed = false;

                        int prevChipValue = 0;
                        if (seatBetDict.ContainsKey(item))
                        {
                            prevChipValue = seatBetDict[item];
                        }
                        int doubledChips = prevChipValue * 2;

                        Debug.Log("doubledChips: " + doubledChips + ",tripleBetLimit: " + tripleBetLimit);
                        switch (item.Length)
                        {
                            case 1:
                                if (doubledChips > singleBetLimit)
                                {
                                    failed = true;
                                }
                                break;

                            case 2:
                                if (doubledChips > doubleBetLimit)
                                {
                                    failed = true;
                                }
                                break;

                            case 3:
                                if (doubledChips > tripleBetLimit)
                                {
                                    failed = true;
                                }
                                break;
                        }

                        if (failed == false)
                        {
                            UpdateChipsOnSeat(item, doubledChips);
                            seatBetDict[item] = doubledChips;
                            totalDoubledBets = totalDoubledBets + prevChipValue;
                        }
                        else
                        {
                            hasCrossedLimit = failed;
                        }
                    }

                    Debug.Log("chipsRequired: " + chipsRequired + ", balance: " + balance);
                    if (chipsRequired > balance)
                    {
                        UpdateStatusMsg(Constants_JJ.NOT_ENOUGH_POINTS);
                    }
                    if (hasCrossedLimit)
                    {
                        UpdateStatusMsg(Constants_JJ.MAX_LIMIT_REACHED);
                    }

                    balance = balance - totalDoubledBets;
                    inPlay = inPlay + totalDoubledBets;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                    UpdateTotalBalanceGroup();
                }
                catch (Exception e)
                {
                    onError(e);
                }
            }
        }
    }

    /// <summary>
    /// Refunds every current seat, empties seatBetDict, then places each previousBetDict entry and
    /// charges their sum. With current 30, previous 60 and balance 40, balance goes to 70 and then
    /// 10. Keys are gathered before zeroing, so the dictionary is not written while being
    /// enumerated. No per-seat limit is checked. REPEAT is disabled afterwards and re-enabled by a
    /// reset or clear when a snapshot exists.
    /// </summary>
    public void SendRebetRequest(Action<Exception> onError)
    {

        if (gameState == GameUtil.GameState.COUNTDOWN)
        {
            {
                try
                {
                    ValidateRebet();
                    int prevChipsValue = 0;
                    int totalRebetCoins = 0;
                    List<string> prevSeatArray = new List<string>();
                    foreach (KeyValuePair<string, int> item in seatBetDict)
                    {
                        prevChipsValue += item.Value;
                        prevSeatArray.Add(item.Key);
                    }

                    foreach (string item in prevSeatArray)
                    {
                        seatBetDict[item] = 0;
                        UpdateChipsOnSeat(item, 0);
                    }
                    balance = balance + prevChipsValue;
                    inPlay = inPlay - prevChipsValue;
                    seatBetDict.Clear();

                    foreach (KeyValuePair<string, int> item in previousBetDict)
                    {
                        int chipValue = item.Value;
                        string seatNo = item.Key;

                        UpdateChipsOnSeat(seatNo, chipValue);
                        seatBetDict[seatNo] = chipValue;

                        totalRebetCoins += chipValue;
                    }

                    balance = balance - totalRebetCoins;
                    inPlay = inPlay + totalRebetCoins;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);

                    EnableGameButtons(GameUtil.ButtonType.REPEAT, false); //player cannot re-bet again without playing the game once.
                }
                catch (Exception e)
                {
                    onError(e);
                }
            }
        }
    }

    /// <summary>
    /// Places the selected chip on every seat in the named group's ConnectButtons after
    /// ValidateMultiBet passes. Each seat's childBetValue slot in its latest parent group is picked
    /// from a digit of the seat name: the first character for a row bet, the second for a column
    /// bet. So seat "21" counts at index 2 in a row and index 1 in a column. Seat names must begin
    /// with digits for int.Parse. The charge is the chip times the connected count, so a chip of 10
    /// over three seats takes 30.
    /// </summary>
    public void SendBetArrayRequest(int section, bool row, int tab, string name, Action<Exception> onError)
    {
        if (gameState == GameUtil.GameState.COUNTDOWN)
        {
            {
                try
                {
                    int betValue = 0;
                    int netChips = betChipsController.curSelectedChip;

                    ValidateMultiBet(section, row, tab, name);
                    GroupBtn_JJ groupBtn = GameObject.Find(name).GetComponent<GroupBtn_JJ>();

                    groupBtn.GroupbetCount++;
                    groupBtn.chipValueHistory.Add(betChipsController.curSelectedChip);
                    foreach (string item in groupBtn.ConnectButtons)
                    {
                        Button_JJ singleBetButton = GameObject.Find(item).GetComponent<Button_JJ>();
                        singleBetButton.groupBetCount++;
                        singleBetButton.parentName.Add(name);
                        singleBetButton.lastbetGroup = row;

                        if (singleBetButton.lastbetGroup == true)
                        {
                            GameObject.Find(singleBetButton.parentName[(singleBetButton.parentName.Count) - 1]).GetComponent<GroupBtn_JJ>().childBetValue[int.Parse(singleBetButton.name.Substring(0, 1))]++;
                        }
                        else
                        {
                            GameObject.Find(singleBetButton.parentName[(singleBetButton.parentName.Count) - 1]).GetComponent<GroupBtn_JJ>().childBetValue[int.Parse(singleBetButton.name.Substring(1, 1))]++;
                        }

                        netChips = betChipsController.curSelectedChip;
                        if (seatBetDict.ContainsKey(item))
                        {
                            netChips += seatBetDict[item];
                        }

                        UpdateChipsOnSeat(item, netChips);
                        seatBetDict[item] = netChips;
                        betValue += betChipsController.curSelectedChip;
                    }

                    balance -= betValue;
                    inPlay += betValue;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);

                    UpdateTotalBalanceGroup();
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    onError(e);
                }
            }

        }
    }

    /// <summary>
    /// Checks the new chips alone against balance, then checks the seat's resulting total against
    /// singleBetLimit, whatever the seat-name length. With a limit of 100, a seat at 80 and a bet
    /// of 30, the total is 110 and MaxLimitReachedException is thrown. The balance test runs first,
    /// so a bet that is both unaffordable and over the limit reports not enough coins.
    /// </summary>
    void ValidateSingleBet(int bet, string seat)
    {
        int netValue = bet;
        if (netValue > balance)
        {
            throw new GameUtil.NotEnoughCoinsException();
        }
        if (seatBetDict.ContainsKey(seat))
        {
            netValue += seatBetDict[seat];
        }

        if (netValue > singleBetLimit)
        {
            throw new GameUtil.MaxLimitReachedException();
        }
    }

    /// <summary>
    /// Applies the same running-sum selection as SendDoubleRequest and throws when it selects no
    /// seat. With non-negative bets the sum only grows, so this happens when seatBetDict is empty
    /// or its first enumerated bet alone exceeds balance.
    /// </summary>
    public void ValidateDoubleBet()
    {

        int prevChipsValue = 0;
        List<string> seatArray = new List<string>();

        foreach (KeyValuePair<string, int> item in seatBetDict)
        {
            prevChipsValue += item.Value;
            if (prevChipsValue <= balance)
            {
                seatArray.Add(item.Key);
            }
        }

        if (seatArray.Count <= 0)
        {
            throw new GameUtil.NotEnoughCoinsException();
        }
    }

    /// <summary>
    /// Current bets are refunded before the replay, so the previous total only has to fit within
    /// balance plus the current stake. Balance 40, current 30 and previous 60 pass, since 60 is at
    /// most 70.
    /// </summary>
    public void ValidateRebet()
    {

        int currentTotalBet = 0;
        foreach (KeyValuePair<string, int> item in seatBetDict)
        {
            currentTotalBet += item.Value;
        }

        int previousTotalBet = 0;
        foreach (KeyValuePair<string, int> item in previousBetDict)
        {
            previousTotalBet += item.Value;
        }
        if (previousTotalBet > balance + currentTotalBet)
        {
            throw new GameUtil.NotEnoughCoinsException();
        }
    }

    /// <summary>
    /// Builds seat names from the tab and loop index rather than from the group's ConnectButtons.
    /// Row bets check seats index+tab for indices 0 to 2 (tab 1 gives "01", "11", "21") and need
    /// three chips of balance. Column bets check tab+index for indices 0 to 3 (tab 2 gives "20" to
    /// "23") and need four. Each seat then goes through ValidateSingleBet, and any exception is
    /// logged and rethrown.
    /// </summary>
    public void ValidateMultiBet(int section, bool row, int tab, string seatName)
    {
        int netValue = betChipsController.curSelectedChip * 10;
        string strSeat = null;

        if (row)
        {
            for (int i = 0; i < 3; i++)
            {
                netValue = betChipsController.curSelectedChip * 3;
                if (netValue > balance)
                {
                    throw new GameUtil.NotEnoughCoinsException();
                }

                strSeat = i.ToString() + string.Empty + tab.ToString();
                try
                {
                    ValidateSingleBet(betChipsController.curSelectedChip, strSeat);
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    throw e;
                }
            }
        }
        else
        {
            for (int i = 0; i < 4; i++)
            {
                netValue = betChipsController.curSelectedChip * 4;
                if (netValue > balance)
                {
                    throw new GameUtil.NotEnoughCoinsException();
                }

                strSeat = tab.ToString() + string.Empty + i.ToString();
                try
                {
                    ValidateSingleBet(betChipsController.curSelectedChip, strSeat);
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
    /// Returns all of inPlay to balance, empties seatBetDict, zeroes group values and clears the
    /// single buttons; outside COUNTDOWN nothing changes. REPEAT stays available whenever a
    /// previous-round snapshot exists.
    /// </summary>
    public void SendClearRequest()
    {

        if (gameState == GameUtil.GameState.COUNTDOWN)
        {
            balance += inPlay;
            inPlay = 0;

            UpdateInPlayChips(inPlay);
            UpdateBalance(balance);
            seatBetDict.Clear();

            ClearGroupButtonValue();
            foreach (Button_JJ item in betButtons)
            {
                item.Clear();
            }

            EnableGameButtons(GameUtil.ButtonType.CLEAR, false); //player cannot press clear since there is no bet
            EnableGameButtons(GameUtil.ButtonType.DOUBLE, false); //player cannot press double since there is no bet
            EnableGameButtons(GameUtil.ButtonType.REPEAT, previousBetDict.Count > 0); //Player can press repeat only if there are available previous bets
        }
    }

    /// <summary>
    /// Runs in any state. The refund applies even when lastBet is 0; only a positive lastBet
    /// touches seatBetDict, which must then contain seat. A seat at 30 with lastBet 10 stores 20
    /// and is repainted through OnUndo. The entry stays in the dictionary even at 0.
    /// </summary>
    public void SendClearSingleBetRequest(int lastBet, string seat)
    {
        balance += lastBet;
        inPlay -= lastBet;

        UpdateBalance(balance);
        UpdateInPlayChips(inPlay);
        Debug.Log(seat);
        if (lastBet > 0)
        {
            int netChip = seatBetDict[seat];
            netChip = netChip - lastBet;
            seatBetDict[seat] = netChip;
            OnUndo(seat, netChip);
        }
    }

    /// <summary>
    /// Repaints only single-seat Button_JJ objects; a group button name is ignored.
    /// </summary>
    private void OnUndo(string seat, int netChips)
    {
        if (GameObject.Find(seat).GetComponent<Button_JJ>())
        {
            Button_JJ singleBetButton = GameObject.Find(seat).GetComponent<Button_JJ>();
            singleBetButton.OnUndo(netChips);
        }
    }

    /// <summary>
    /// Takes seat-to-last-amount pairs, and every seat must already be in seatBetDict. Each seat is
    /// reduced and repainted, then the summed amounts return to balance and leave inPlay. CLEAR and
    /// DOUBLE are disabled only when seatBetDict has no entries at all.
    /// </summary>
    public void SendUndoGroupBetRequest(Dictionary<string, int> betArray)
    {

        int netChip;
        int totalLastBet = 0;
        if (betArray != null && betArray.Count > 0)
        {
            foreach (KeyValuePair<string, int> data in betArray)
            {
                int lastBet = data.Value;
                string seat = data.Key;

                totalLastBet = totalLastBet + lastBet;
                netChip = seatBetDict[seat];
                netChip = netChip - lastBet;
                seatBetDict[seat] = netChip;
                OnUndo(seat, netChip);
            }
        }
        balance += totalLastBet;
        inPlay -= totalLastBet;
        UpdateBalance(balance);
        UpdateInPlayChips(inPlay);

        UpdateTotalBalanceGroup();
        if (seatBetDict.Count <= 0)
        {
            EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
            EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
        }

    }

    /// <summary>
    /// Passes the flag to ClearPlay on every single and group button in the static lists.
    /// </summary>
    public void DisablePlay(bool enable)
    {
        foreach (Button_JJ item in betButtons)
        {
            item.ClearPlay(enable);
        }
        foreach (GroupBtn_JJ item in grpBetButtons)
        {
            item.ClearPlay(enable);
        }
    }

    /// <summary>
    /// Scans the scene like UpdateTotalBalanceGroup; only active GroupBtn_JJ objects are cleared.
    /// </summary>
    public void ClearGroupButtonValue()
    {
        GroupBtn_JJ[] group = FindObjectsOfType<GroupBtn_JJ>();

        foreach (GroupBtn_JJ item in group)
        {
            item.ClearValue();
        }
    }

    /// <summary>
    /// Re-keys the server list from 0 in order. The score card is repainted later, in
    /// SHOWING_RESULT.
    /// </summary>
    void UpdateSpinHistory(List<GameUtil.SpinHistory> dt)
    {
        spinHistoryDict.Clear();
        int count = 0;
        foreach (GameUtil.SpinHistory sp in dt)
        {
            spinHistoryDict.Add(count, sp);
            count++;
        }
    }

    /// <summary>
    /// Sets the state directly without ChangeState, so no UI changes run. StartCountdown leaves its
    /// loop at its next check, and the COUNTDOWN guards stop bet actions.
    /// </summary>
    public void StopGame()
    {
        gameState = GameUtil.GameState.STOP_COUNTDOWN;
    }

    /// <summary>
    /// Empties spin history and seat bets, clears the buttons and reselects the first chip. inPlay
    /// and balance are untouched.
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
    /// Clears every single button's visuals and sums the seatBetDict amounts for their seats. CLEAR
    /// and DOUBLE are disabled when that sum is 0 or less but never enabled here. INFO is always
    /// enabled, including when ClearGame calls this.
    /// </summary>
    public void ResetBetButtons()
    {
        int chipCount = 0;
        foreach (Button_JJ item in betButtons)
        {
            item.Clear();
            //To check if clear or double button should be enabled by default when reset is called.
            if (seatBetDict.ContainsKey(item.seat))
            {
                chipCount += seatBetDict[item.seat];
            }
        }
        if (chipCount <= 0)
        {
            EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
            EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
        }
        EnableGameButtons(GameUtil.ButtonType.INFO, true);
    }

    #endregion
}
