/*
 * Drives the information popup of the andar bahar table: five tab buttons switch between payslip,
 * history, result, rules and report panels, and the history and report tabs fetch JSON from the
 * server with WWW requests polled in coroutines. The payslip tab builds slips from the parent
 * game's seat bets, split by the seat's first letter into three horizontal strips. Parsed history
 * rows are stored in the shared GameController game history list before rows are instantiated,
 * while report rows go into the local reportHistory list. Opening the panel through
 * EnablePanel(true) always lands on the history tab, so each opening sends a history request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Aptitude;
using GameUtil;
using SFSLitJson;
using UnityEngine;
using UnityEngine.UI;

public class InfoPanel_DC_AB : MonoBehaviour
{

    [Space]
    public Button closeBtn;
    [Header("Buttons")]
    public Button paySlipBtn;

    public Button historyBtn;

    public Button resultBtn;

    public Button rulesBtn;

    public Button reportBtn;

    [Header("Sprite")]
    public Sprite enableBtnBg;

    public Sprite disableBtnBg;

    [Header("Panels")]
    public GameObject paySlipPanel;

    public GameObject historyPanel;

    public GameObject resultPanel;

    public GameObject rulesPanel;

    public GameObject reportPanel;

    [Header("Loading panels")]
    public GameObject historyloadingpanel;

    public GameObject reportloadingpanel;

    [Header("Prefabs")]
    public GameObject paySlipPrefab;

    public GameObject historyPrefab;

    public GameObject resultPrefab;
    public GameObject reportPrefab;

    [Header("Constants")]
    public GameObject andarPaySlipCont;

    public GameObject baharPaySlipCont;

    public GameObject doublePaySlipCont;

    public GameObject gameHistoryCont;

    public GameObject resultCont;

    public GameObject reportCont;

    public Text playTotalT;

    public Text wonTotalT;

    public Text endPTotalT;

    /// <summary>
    /// Set by LoadData to the number of 200-entry pages in the last history response, rounded up.
    /// </summary>
    public int totalPages;
    public int currentpageNumber;
    public int totalCurrentEntry;
    public int currentOffset;
    /// <summary>
    /// Rows shown in the report tab; LoadReportData clears it and adds exactly one entry per
    /// successful response.
    /// </summary>
    public List<ReportObject> reportHistory = new List<ReportObject>();
    public Button reportViewBtn;
    public Button reportPrintBtn;
    public CalendarController reportCalender0;
    public CalendarController reportCalender1;

    /// <summary>
    /// Looked up through the parents on every access rather than cached, so the panel must stay
    /// under a GameDC_AB object.
    /// </summary>
    private GameDC_AB gameS { get { return GetComponentInParent<GameDC_AB>(); } }
    enum PanelState
    {
        PAYSLIP, HISTORY, RESULT, RULES, REPORT
    }

    void Awake()
    {
        // RemoveAllListeners drops only listeners added from script, so earlier script
        // registrations on the tab buttons are replaced; listeners assigned in the Inspector stay.
        paySlipBtn.onClick.RemoveAllListeners();
        historyBtn.onClick.RemoveAllListeners();
        resultBtn.onClick.RemoveAllListeners();
        rulesBtn.onClick.RemoveAllListeners();
        reportBtn.onClick.RemoveAllListeners();

        paySlipBtn.onClick.AddListener(OnPaySlipClicked);
        historyBtn.onClick.AddListener(OnHistoryClicked);
        resultBtn.onClick.AddListener(OnResultClicked);
        rulesBtn.onClick.AddListener(OnRuleClicked);
        reportBtn.onClick.AddListener(OnReportClicked);
        reportViewBtn.onClick.AddListener(OnViewReportPressed);
        reportPrintBtn.onClick.AddListener(OnPrintReport);
        // Closing goes through EnablePanel(bool), which deactivates the whole popup rather than a
        // single tab.
        closeBtn.onClick.AddListener(() => { EnablePanel(false); });
    }

    void OnPaySlipClicked() {
        gameS.PlayMusic(Music.INFO_BTN);


        EnablePanel(PanelState.PAYSLIP, true);
        // Slips are rebuilt after the panel is shown, from the seat bets as they stand when the
        // tab is pressed.
        PreparePayslip();
    }
    private void OnHistoryClicked() {
        gameS.PlayMusic(Music.INFO_BTN);


        EnablePanel(PanelState.HISTORY, true);
        historyloadingpanel.SetActive(true);
        // Both dates are today's local midnight as milliseconds since the Unix epoch, so the
        // request covers today only; the "####" format prints that whole number with no decimals
        // or group separators.
        DateTime start = new DateTime(1970, 1, 1);
        DateTime dateTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
        TimeSpan spanTime = dateTime - start;

        string tempFromDate = spanTime.TotalMilliseconds.ToString("####");

        string tempToDate = spanTime.TotalMilliseconds.ToString("####");
        Debug.Log(tempFromDate + " " + tempToDate);
        historyloadingpanel.SetActive(true);
        // The parent game's gameID selects which game's history is requested.
        string url = Aptitude.GameController.baseURL + "gameHistory.php?username=" + GameController.Instance.userName + "&gameName=" + gameS.gameID + "&fromDate=" + tempFromDate + "&toDate=" + tempToDate;
        Debug.Log(url);
        WWW www = new WWW(url);
        // The request is already running here; LoadData waits on it each frame and fills the
        // history tab when it completes.
        StartCoroutine(LoadData(www));
        gameObject.SetActive(true);
    }
    private void OnResultClicked() {
        gameS.PlayMusic(Music.INFO_BTN);


        EnablePanel(PanelState.RESULT, true);
    }
    private void OnRuleClicked() {
        gameS.PlayMusic(Music.INFO_BTN);


        EnablePanel(PanelState.RULES, true);

    }
    private void OnReportClicked() {
        gameS.PlayMusic(Music.INFO_BTN);

        EnablePanel(PanelState.REPORT, true);
        // The loading overlay stays up until PopulateReport finishes or the request fails.
        reportloadingpanel.SetActive(true);
        DateTime start = new DateTime(1970, 1, 1);
        DateTime dateTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
        TimeSpan spanTime = dateTime - start;
        string tempFromDate = spanTime.TotalMilliseconds.ToString("####");
        string tempToDate = spanTime.TotalMilliseconds.ToString("####");
        // Unlike the history request this URL carries no gameName parameter.
        string url = Aptitude.GameController.baseURL + "playerGames.php?username=" + GameController.Instance.userName + "&fromDate=" + tempFromDate + "&toDate=" + tempToDate;
        WWW www = new WWW(url);
        StartCoroutine(LoadReportData(www));
        gameObject.SetActive(true);
    }

    public void OnViewReportPressed() {
        gameS.PlayMusic(Music.INFO_BTN);

        // Both buttons stay disabled until LoadReportData ends, on success or on error, so this
        // button can't start overlapping report requests.
        reportViewBtn.interactable = false;
        reportPrintBtn.interactable = false;
        // Hides the first child of each calendar before its date is read.
        reportCalender0.transform.GetChild(0).gameObject.SetActive(false);
        reportCalender1.transform.GetChild(0).gameObject.SetActive(false);
        // The calendar date strings go into the URL unchanged, unlike the millisecond values the
        // tab buttons send.
        string fromDate = reportCalender0.date;
        string toDate = reportCalender1.date;
        string url = string.Empty;
        url = Aptitude.GameController.baseURL + "playerGames.php?username=" + GameController.Instance.userName + "&fromDate=" + fromDate + "&toDate=" + toDate;
        WWW www = new WWW(url);
        StartCoroutine(LoadReportData(www));
    }

    void OnPrintReport() {

    }

    #region Payslips
    /// <summary>
    /// Rebuilds all three payslip strips from scratch: old slips are destroyed, each seat in the
    /// game's seatBetDict becomes one slot, and the slot's prize is chips times the bet price
    /// looked up by the seat string's length. For example, seat "A3" with 5 chips uses
    /// betPriceMap[2]; a price of 10 there gives a prize of 50.
    /// </summary>
    void PreparePayslip() {
        ClearPayslip(andarPaySlipCont);
        ClearPayslip(baharPaySlipCont);
        ClearPayslip(doublePaySlipCont);
        LinkedList<PayslipSlot> andarSlots = new LinkedList<PayslipSlot>();
        LinkedList<PayslipSlot> baharSlots = new LinkedList<PayslipSlot>();
        LinkedList<PayslipSlot> doubleSlots = new LinkedList<PayslipSlot>();
        Dictionary<string, int> seatBetDict = gameS.seatBetDict;
        Debug.Log(seatBetDict.Count);
        foreach (string seat in seatBetDict.Keys) {

            int chips = seatBetDict[seat];
            int betPrice = GameController.Instance.betPriceMap[seat.Length];
            PayslipSlot slot = new PayslipSlot(seat, chips, chips * betPrice);
            // Seats starting with A go to the andar strip and B to the bahar strip; every other
            // seat lands in the third strip.
            if (seat.Substring(0, 1) == "A") {
                andarSlots.AddLast(slot);
            } else if (seat.Substring(0, 1) == "B") {
                baharSlots.AddLast(slot);
            } else
                doubleSlots.AddLast(slot);

        }
        // Andar and bahar slots are ordered by the single digit after the letter, e.g. "A2" before
        // "A7"; only that one character is read. Third-strip seats are parsed whole as integers,
        // and Convert.ToInt32 throws a FormatException on any that aren't numeric.
        List<PayslipSlot> sortedAndarSlots = andarSlots.OrderBy(t => Convert.ToInt32(t.seat.Substring(1, 1))).ToList();
        List<PayslipSlot> sortedBaharSlots = baharSlots.OrderBy(t => Convert.ToInt32(t.seat.Substring(1, 1))).ToList();
        List<PayslipSlot> sortedDoubleSlots = doubleSlots.OrderBy(t => Convert.ToInt32(t.seat)).ToList();
        // Sections 1, 2 and 3 map to the andar, bahar and third containers inside PopulatePaySlip.
        PopulatePaySlip(sortedAndarSlots, 1);
        PopulatePaySlip(sortedBaharSlots, 2);
        PopulatePaySlip(sortedDoubleSlots, 3);
    }

    void ClearPayslip(GameObject payslipContainer) {
        // A missing container is skipped; slips live under the container's child 0 of child 0, the
        // same object PopulatePaySlip sizes and fills. Destroy is deferred to the end of the
        // frame, so enumerating the children while destroying them doesn't change the set being
        // walked.
        if (payslipContainer) {
            foreach (Transform child in payslipContainer.transform.GetChild(0).GetChild(0)) {
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }
    }

    public void PopulatePaySlip(List<PayslipSlot> payslipSlots, int section) {
        int i = 0;
        // The content width grows by 89 units per slot, e.g. 4 slots give a strip 356 wide and 69
        // high.
        Vector2 paySlipSize = new Vector2(89, 69);
        switch (section) {
            case 1:
                andarPaySlipCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(paySlipSize.x * payslipSlots.Count, paySlipSize.y);
                break;
            case 2:
                baharPaySlipCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(paySlipSize.x * payslipSlots.Count, paySlipSize.y);
                break;
            case 3:
                doublePaySlipCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(paySlipSize.x * payslipSlots.Count, paySlipSize.y);
                break;
        }

        // Only section values 1 to 3 create an item; any other value leaves go null and the first
        // slot throws.
        foreach (PayslipSlot payslipSlot in payslipSlots) {
            GameObject go = null;
            switch (section) {
                case 1:
                    go = Instantiate(paySlipPrefab);
                    go.transform.SetParent(andarPaySlipCont.transform.GetChild(0).GetChild(0), false);
                    break;
                case 2:
                    go = Instantiate(paySlipPrefab);
                    go.transform.SetParent(baharPaySlipCont.transform.GetChild(0).GetChild(0), false);
                    break;
                case 3:
                    go = Instantiate(paySlipPrefab);
                    go.transform.SetParent(doublePaySlipCont.transform.GetChild(0).GetChild(0), false);
                    break;
            }
            go.GetComponent<PaySlipItem_DC_AB>().UpdatePaySlip(payslipSlot.seat, payslipSlot.chip, payslipSlot.winPrize);
            go.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
            // Slips run left to right with a 20 unit left margin and 10 units between them, using
            // the prefab's own width w: slot i sits at x = 20 + i*(w + 10), so with w = 80 the
            // third slot (i = 2) is at 200.
            go.transform.localPosition = new Vector3(20 + i * go.GetComponent<RectTransform>().sizeDelta.x + i * 10, -50, 0);
            i++;
        }
    }
    #endregion

    #region Payslip Details
    /// <summary>
    /// Waits frame by frame for the request, then turns the response into a single ReportObject
    /// dated with today's local date, whatever range was requested, and redraws the report list. On
    /// error only the overlay and the two report buttons are restored, and the old rows stay on
    /// screen. Each numeric field is read from the JSON as an int and widened to double.
    /// </summary>
    IEnumerator LoadReportData(WWW url) {
        Debug.Log(url.url);
        while (!url.isDone) { yield return null; }
        if (!string.IsNullOrEmpty(url.error)) {
            reportloadingpanel.SetActive(false);
            reportViewBtn.interactable = true;
            reportPrintBtn.interactable = true;
            url.Dispose();
            yield break;
        }
        string data = ResponseText(url);
        url.Dispose();
        JsonData jsonHistory = JsonMapper.ToObject(data);
        reportHistory.Clear();
        string date = DateTime.Now.ToString("dd-MM-yyyy");
        double pChips = (int)jsonHistory["playedChips"];
        double wChips = (int)jsonHistory["winChips"];
        double claim = (int)jsonHistory["claimedChips"];
        double unclaim = (int)jsonHistory["unClaimedChips"];
        double sPoints = (int)jsonHistory["stokezPoints"];
        double ntp = (int)jsonHistory["ntp"];
        reportHistory.Add(new ReportObject(date, pChips, wChips, claim, unclaim, sPoints, ntp));
        PrepareReport();
        // The buttons come back only after the list is rebuilt; if parsing throws, the coroutine
        // stops there and they stay disabled with the overlay shown.
        reportViewBtn.interactable = true;
        reportPrintBtn.interactable = true;
    }

    void PrepareReport() {
        ClearReportObjects(reportCont);
        PopulateReport(reportHistory);
    }

    void ClearReportObjects(GameObject reportContainer) {
        foreach (Transform child in reportContainer.transform.GetChild(0).GetChild(0)) {
            Destroy(child.gameObject);
        }
    }

    void PopulateReport(List<ReportObject> reportList) {
        // Keeps the content's current width and sets its height to the prefab height plus 10 per
        // row; with a 40 high prefab, the one row LoadReportData adds gives 50.
        Vector2 paySlipSize = new Vector2(reportCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta.x, reportPrefab.GetComponent<RectTransform>().sizeDelta.y);
        Debug.Log("count: " + reportList.Count);
        reportCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(paySlipSize.x, (paySlipSize.y + 10) * reportList.Count);
        foreach (ReportObject reportObj in reportList) {
            // Report rows are only parented here, not positioned, unlike the history and payslip
            // items.
            GameObject go = Instantiate(reportPrefab);
            go.transform.SetParent(reportCont.transform.GetChild(0).GetChild(0), false);
            go.GetComponent<ReportItem_DC_AB>().UpdateReport(reportObj);
        }
        reportloadingpanel.SetActive(false);
    }

    /// <summary>
    /// Parses a history response into GameHistory objects in the shared GameController list,
    /// replacing its previous contents, then redraws the history tab. On error only the overlay is
    /// hidden, and the old rows and list stay.
    /// </summary>
    IEnumerator LoadData(WWW url) {
        while (!url.isDone) { yield return null; }
        if (!string.IsNullOrEmpty(url.error)) {
            historyloadingpanel.SetActive(false);
            url.Dispose();
            yield break;
        }
        string data = ResponseText(url);
        url.Dispose();
        JsonData jsonHistory = JsonMapper.ToObject(data);
        GameController.Instance.gameHistory.Clear();
        totalCurrentEntry = 0;
        JsonData entries = jsonHistory["data"];
        int totalEntrys = (int)jsonHistory["totalCount"];
        totalPages = 0;
        Debug.Log(totalEntrys + " total entrys");
        // Counts pages of 200 entries, rounded up: 450 leaves 250 and then 50 after two passes,
        // and the remainder adds a third page; 400 gives 2 and 0 gives 0.
        while (totalEntrys > 200) {
            totalPages++;
            totalEntrys = totalEntrys - 200;
        }
        if (totalEntrys > 0)
            totalPages++;

        for (int j = 0; j < entries.Count; j++) {
            int playedChips = (int)entries[j]["playedChips"];
            int winChips = (int)entries[j]["winChips"];
            int gameNumber = (int)entries[j]["gameId"];
            int bonusSpinValue = (int)entries[j]["bonusSpinVal"];
            string luckyNo = (string)entries[j]["luckyNo"];

            List<Bets> singleBets = new List<Bets>();
            List<Bets> doubleBets = new List<Bets>();
            List<Bets> tripleBets = new List<Bets>();
            // The displayed game id splits the number's digits in half, shorter half first, and
            // inserts "AB" between them: 12345 becomes "12AB345".
            string gameId = gameNumber.ToString();
            int len = gameId.Length / 2;
            string first = gameId.Substring(0, len);
            string second = gameId.Substring(len, gameId.Length - len);
            gameId = first + "AB" + second;
            for (int i = 0; i < entries[j]["bets"].Count; i++) {
                string seatNo = (string)entries[j]["bets"][i]["seatNo"];

                int chips = (int)entries[j]["bets"][i]["chips"];
                double prize = (int)entries[j]["bets"][i]["prize"];
                Bets b = new Bets(seatNo, chips, prize);
                // Bets are bucketed by seat length 1, 2 or 3; a seat of any other length is
                // dropped.
                if (seatNo.Length == 1) {
                    singleBets.Add(b);

                } else if (seatNo.Length == 2) {
                    doubleBets.Add(b);

                } else if (seatNo.Length == 3) {
                    tripleBets.Add(b);

                }
            }
            // Each bucket is sorted by seat string, while group bets keep the order they arrive
            // in.
            singleBets.Sort((Bets x, Bets y) => x.seatNo.CompareTo(y.seatNo));
            doubleBets.Sort((Bets x, Bets y) => x.seatNo.CompareTo(y.seatNo));
            tripleBets.Sort((Bets x, Bets y) => x.seatNo.CompareTo(y.seatNo));
            List<GroupBets> groupbets = new List<GroupBets>();
            for (int i = 0; i < entries[j]["groupBets"].Count; i++) {
                string group = (string)entries[j]["groupBets"][i]["group"];
                string seatNo = (string)entries[j]["groupBets"][i]["seatNo"];
                int chips = (int)entries[j]["groupBets"][i]["chips"];
                double prize = (int)entries[j]["groupBets"][i]["prize"];
                GroupBets g = new GroupBets(group, seatNo, chips, prize);
                groupbets.Add(g);
            }
            GameHistory gameHistory = new GameHistory(playedChips, winChips, gameId, bonusSpinValue, luckyNo, singleBets, doubleBets, tripleBets, groupbets);
            GameController.Instance.gameHistory.Add(gameHistory);
        }

        PrepareGameHistory();
    }

    void PrepareGameHistory() {
        ClearGameHistory(gameHistoryCont);
        PopulateGameHistory(GameController.Instance.gameHistory);
    }

    void ClearGameHistory(GameObject gameHistoryContainer) {
        foreach (Transform child in gameHistoryContainer.transform.GetChild(0).GetChild(0)) {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Instantiates one row per game with a 1-based index and sums the totals shown below the list:
    /// played, won, and end points as played minus won over all games. For example, games of 100/30
    /// and 50/80 give totals of 150, 110 and 40.
    /// </summary>
    void PopulateGameHistory(List<GameHistory> gameHistoryList) {
        int i = 0;
        int playchips = 0;
        int wonchips = 0;
        int endpoint = 0;
        // Row height is taken as 50 when sizing, so the content grows 60 per row (3 games give
        // 180), while positions below use the prefab's real height.
        Vector2 paySlipSize = new Vector2(gameHistoryCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta.x, 50);
        Debug.Log("count: " + gameHistoryList.Count);
        gameHistoryCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(paySlipSize.x, (paySlipSize.y + 10) * gameHistoryList.Count);
        foreach (GameHistory gameHistory in gameHistoryList) {
            GameObject go = Instantiate(historyPrefab);
            go.transform.SetParent(gameHistoryCont.transform.GetChild(0).GetChild(0), false);
            go.GetComponent<HistoryItem_DC_AB>().UpdateHistory(i + 1, gameHistory);
            playchips += gameHistory.playedChips;
            wonchips += gameHistory.winChips;
            int play = gameHistory.playedChips - gameHistory.winChips;
            endpoint += play;
            // Rows are named by zero-based index, e.g. "0H", "1H".
            go.name = i + "H";
            go.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
            // Rows stack downward from the top at x = 50, each lower by its own height plus 10.
            go.transform.localPosition = new Vector3(50, -(i * go.GetComponent<RectTransform>().sizeDelta.y + i * 10), 0);
            i++;
        }
        // Each total label is optional; unassigned ones are skipped.
        if (playTotalT)
            playTotalT.text = playchips.ToString();
        if (wonTotalT)
            wonTotalT.text = wonchips.ToString();
        if (endPTotalT)
            endPTotalT.text = endpoint.ToString();
        historyloadingpanel.SetActive(false);
    }

    /// <summary>
    /// Both coroutines call this only after isDone, so they always get the response text back.
    /// </summary>
    string ResponseText(WWW url) {
        if (url.isDone) {
            return url.text;

        } else {
            return "not loaded";

        }
    }
    #endregion

    /// <summary>
    /// Hides all five panels and resets all five tab backgrounds before showing the requested one,
    /// so at most one panel is visible. With enable false every panel ends hidden, but the chosen
    /// tab still gets the highlighted sprite.
    /// </summary>
    void EnablePanel(PanelState panelState, bool enable) {
        paySlipPanel.SetActive(false);
        historyPanel.SetActive(false);
        resultPanel.SetActive(false);
        rulesPanel.SetActive(false);
        reportPanel.SetActive(false);

        paySlipBtn.image.sprite = disableBtnBg;
        historyBtn.image.sprite = disableBtnBg;
        resultBtn.image.sprite = disableBtnBg;
        rulesBtn.image.sprite = disableBtnBg;
        reportBtn.image.sprite = disableBtnBg;

        switch (panelState) {
            case PanelState.PAYSLIP:
                paySlipPanel.SetActive(enable);
                paySlipBtn.image.sprite = enableBtnBg;
                break;
            case PanelState.HISTORY:
                historyPanel.SetActive(enable);
                historyBtn.image.sprite = enableBtnBg;
                break;
            case PanelState.RESULT:
                resultPanel.SetActive(enable);
                resultBtn.image.sprite = enableBtnBg;
                break;
            case PanelState.RULES:
                rulesPanel.SetActive(enable);
                rulesBtn.image.sprite = enableBtnBg;
                break;
            case PanelState.REPORT:
                reportPanel.SetActive(enable);
                reportBtn.image.sprite = enableBtnBg;
                break;
        }
    }
    /// <summary>
    /// The popup is activated first because StartCoroutine fails on an inactive GameObject and
    /// OnHistoryClicked starts the history request; every opening lands on the history tab.
    /// </summary>
    internal void EnablePanel(bool enable) {
        gameObject.SetActive(enable);
        if (enable)
            OnHistoryClicked();
    }
}
