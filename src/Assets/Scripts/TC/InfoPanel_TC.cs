/*
 * Drives a tabbed information window with five views (pay slip, history, result, rules and
 * report), where each tab button shows one panel and highlights its own button through
 * EnablePanel. The pay slip is built locally from the game's current seat bets. History and report
 * are fetched over HTTP with WWW requests that coroutines poll each frame, parse with LitJson and
 * turn into prefab rows inside scroll containers. History entries go first into
 * GameController.Instance.gameHistory, a list shared with the rest of the game, and report rows
 * into reportHistory, before either is laid out. Enabling the whole panel through
 * EnablePanel(bool) always opens the history view and starts its request.
 */
using Aptitude;
using SFSLitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manages various information and settings panel on the game
/// Remarks : should only be enabled via Game script
/// </summary>
public class InfoPanel_TC : MonoBehaviour
{
    /// <summary>
    /// Defines states of the panel
    /// </summary>
    private enum PanelState { PAYSLIP, HISTORY, RESULT, RULES, REPORT}

    [Space]
    /// <summary>
    /// The close button for this panel
    /// </summary>
    public Button closeBtn;
    /// <summary>
    /// All the panel
    /// </summary>
    [Header("Buttons")]
    public Button paySlipBtn;
    public Button historyBtn;
    public Button resultBtn;
    public Button rulesBtn;
    public Button reportBtn;
    /// <summary>
    /// Sprites to be used by panel options
    /// </summary>
    [Header("Sprite")]
    public Sprite enableBtnBg;
    public Sprite disableBtnBg;
    /// <summary>
    /// The different panels
    /// </summary>
    [Header("Panels")]
    public GameObject paySlipPanel;
    public GameObject historyPanel;
    public GameObject resultPanel;
    public GameObject rulesPanel;
    public GameObject reportPanel;
    /// <summary>
    /// Loading panels
    /// </summary>
    [Header("Loading panels")]
    public GameObject historyloadingpanel;
    public GameObject reportloadingpanel;
    /// <summary>
    /// The various prefabs
    /// </summary>
    [Header("Prefabs")]
    public GameObject paySlipPrefab;
    public GameObject historyPrefab;
    public GameObject resultPrefab;
    public GameObject reportPrefab;
    /// <summary>
    /// Container objects
    /// </summary>
    [Header("Constants")]
    public GameObject singlePaySlipCont;
    /// <summary>
    /// Like singlePaySlipCont, each of these containers is used through the first child of its
    /// first child: rows are parented to that object and its RectTransform is resized to fit them,
    /// so that two-level hierarchy must stay in place.
    /// </summary>
    public GameObject doublePaySlipCont;
    public GameObject triplePaySlipCont;
    public GameObject gameHistoryCont;
    public GameObject resultCont;
    public GameObject reportCont;

    /// <summary>
    /// Optional labels for the history totals; PopulateGameHistory skips any that are left
    /// unassigned.
    /// </summary>
    public Text playTotalT;
    public Text wonTotalT;
    public Text endPTotalT;

    /// <summary>
    /// LoadData recomputes totalPages from the server's totalCount in pages of 200 and resets
    /// totalCurrentEntry to 0.
    /// </summary>
    public int totalPages;
    public int currentpageNumber;
    public int totalCurrentEntry;
    public int currentOffset;

    public Button reportViewBtn;
    public Button reportPrintBtn;

    public CalendarController reportCalender0;
    public CalendarController reportCalender1;

    /// <summary>
    /// Rows for the report view; LoadReportData clears it and adds one summary row per successful
    /// response.
    /// </summary>
    public List<GameUtil.ReportObject> reportHistory = new List<GameUtil.ReportObject>();

    /// <summary>
    /// Gets reference to the game script
    /// </summary>
    GameTC gameS
    {
        get
        {
            // Searches this object and its ancestors on every access, so the panel must sit under
            // an object that has a GameTC.
            return GetComponentInParent<GameTC>();
        }
    }

    /// <summary>
    /// RemoveAllListeners drops only listeners added from script, so listeners set up in the
    /// Inspector on the tab buttons stay attached.
    /// </summary>
    private void Awake()
    {
        //Remove all listeners
        paySlipBtn.onClick.RemoveAllListeners();
        historyBtn.onClick.RemoveAllListeners();
        resultBtn.onClick.RemoveAllListeners();
        rulesBtn.onClick.RemoveAllListeners();
        reportBtn.onClick.RemoveAllListeners();

        //Add Listeners
        paySlipBtn.onClick.AddListener(OnPaySlipClicked);
        historyBtn.onClick.AddListener(OnHistoryClicked);
        resultBtn.onClick.AddListener(OnResultClicked);
        rulesBtn.onClick.AddListener(OnRuleClicked);
        reportBtn.onClick.AddListener(OnReportClicked);
        reportViewBtn.onClick.AddListener(OnViewReportPressed);
        reportPrintBtn.onClick.AddListener(OnPrintReport);

        // Closing only deactivates this object, which also stops any LoadData or LoadReportData
        // coroutine still waiting on its request.
        closeBtn.onClick.AddListener(() =>
        {
            EnablePanel(false);
        });
    }

    /// <summary>
    /// On pay slip button clicked
    /// </summary>
    void OnPaySlipClicked()
    {
        // The pay slip needs no request: it is rebuilt from the current bets on every click.
        gameS.PlayMusic(GameUtil.Music.CHIPS);
        EnablePanel(PanelState.PAYSLIP, true);
        PreparePayslip();
    }

    /// <summary>
    /// On history button clicked
    /// </summary>
    void OnHistoryClicked()
    {
        gameS.PlayMusic(GameUtil.Music.CHIPS);
        EnablePanel(PanelState.HISTORY, true);

        historyloadingpanel.SetActive(true);

        // Today's local midnight is measured from the start of 1970 with no time-zone shift, so a
        // day one day after that start would give 86400000; "####" writes the whole number without
        // separators or decimals.
        DateTime initialDate = new DateTime(1970, 1, 1);
        DateTime todayDate = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
        TimeSpan timeSpan = todayDate - initialDate;

        string fromDate = timeSpan.TotalMilliseconds.ToString("####");
        string toDate = timeSpan.TotalMilliseconds.ToString("####");
        Debug.Log(fromDate + " "+ toDate);

        historyloadingpanel.SetActive(true);
        // The request combines the shared server host, the logged-in user name and this game's id,
        // with the same value for both range ends; LoadData polls it to completion.
        string url = "http://" + Aptitude.GameController.serverHost + "/api/gameHistory.php?username=" + GameController.Instance.userName + "&gameName=" + gameS.gameID + "&fromDate=" + fromDate + "&toDate=" + toDate;
        Debug.Log(url);
        WWW www = new WWW(url);

        StartCoroutine(LoadData(www));
        gameObject.SetActive(true);       
    }
    
    /// <summary>
    /// Result and rules only switch panels; nothing in this class fills them.
    /// </summary>
    void OnResultClicked()
    {
        gameS.PlayMusic(GameUtil.Music.CHIPS);
        EnablePanel(PanelState.RESULT, true);
    }

    void OnRuleClicked()
    {
        gameS.PlayMusic(GameUtil.Music.CHIPS);
        EnablePanel(PanelState.RULES, true);
    }

    void OnReportClicked()
    {
        gameS.PlayMusic(GameUtil.Music.CHIPS);
        EnablePanel(PanelState.REPORT, true);

        reportloadingpanel.SetActive(true);

        DateTime initialDate = new DateTime(1970, 1, 1);
        DateTime todayDate = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
        TimeSpan timeSpan = todayDate - initialDate;

        string fromDate = timeSpan.TotalMilliseconds.ToString("####");
        string toDate = timeSpan.TotalMilliseconds.ToString("####");

        // Opening the report tab asks for today's summary without reading the calendars;
        // OnViewReportPressed sends their dates instead.
        string url = "http://" + Aptitude.GameController.serverHost + "/api/playerGames.php?username=" + GameController.Instance.userName + "&fromDate=" + fromDate + "&toDate=" + toDate;
        WWW www = new WWW(url);

        StartCoroutine(LoadReportData(www));
        gameObject.SetActive(true);
    }

    public void OnViewReportPressed()
    {
        gameS.PlayMusic(GameUtil.Music.INFO_BTN);

        // The view and print buttons stay disabled while the request is pending; LoadReportData
        // turns them back on in both its error and success paths.
        reportViewBtn.interactable = false;
        reportPrintBtn.interactable = false;

        reportCalender0.transform.GetChild(0).gameObject.SetActive(false);
        reportCalender1.transform.GetChild(0).gameObject.SetActive(false);

        var fromDate = reportCalender0.date;
        var toDate = reportCalender1.date;
        string url = string.Empty;

        url = "http://" + Aptitude.GameController.serverHost + "/api/playerGames.php?username=" + GameController.Instance.userName + "&fromDate=" + fromDate + "&toDate=" + toDate;
        WWW www = new WWW(url);

        StartCoroutine(LoadReportData(www));
    }

    void OnPrintReport()
    {

    }

    IEnumerator LoadReportData(WWW url)
    {
        // Polls once per frame; WWW also reports completion when a request fails, which the error
        // check below catches.
        while (!url.isDone)
        {
            yield return null;
        }

        // On failure the overlay is hidden and the buttons restored, leaving reportHistory and the
        // rows already shown unchanged.
        if (!string.IsNullOrEmpty(url.error))
        {
            reportloadingpanel.SetActive(false);
            reportViewBtn.interactable = true;
            reportPrintBtn.interactable = true;
            url.Dispose();
            yield break;
        }
        // The text is read before Dispose, since disposing releases the request and its downloaded
        // data.
        string data = ResponseText(url);
        url.Dispose();
        JsonData jsonObject = JsonMapper.ToObject(data);

        reportHistory.Clear();
        // The single row is labelled with the current local date in dd-MM-yyyy form.
        string date = System.DateTime.Now.ToString("dd-MM-yyyy");

        // Each field is read as an int and widened to double for ReportObject, so a playedChips of
        // 500 becomes 500.0.
        double pChips = (int)jsonObject["playedChips"];
        double wChips = (int)jsonObject["winChips"];
        double claim = (int)jsonObject["claimedChips"];
        double unclaim = (int)jsonObject["unClaimedChips"];
        double sPoints = (int)jsonObject["galrilixPoints"];
        double ntp = (int)jsonObject["ntp"];

        reportHistory.Add(new GameUtil.ReportObject(date, pChips, wChips, claim, unclaim, sPoints, ntp));
        // PrepareReport ends in PopulateReport, which hides the loading overlay once the rows
        // exist.
        PrepareReport();

        reportViewBtn.interactable = true;
        reportPrintBtn.interactable = true;
    }

    void PrepareReport()
    {
        ClearReportObjects(reportCont);
        PopulateReport(reportHistory);
    }

    void ClearReportObjects(GameObject reportContainer)
    {
        // Destroy is deferred to the end of the frame, so the old rows still exist while the new
        // ones are added in the same frame.
        foreach (Transform child in reportContainer.transform.GetChild(0).GetChild(0))
        {
            Destroy(child.gameObject);
        }
    }

    void PopulateReport(List<GameUtil.ReportObject> reportList)
    {
        // Keeps the content's current width and sets its height to (prefab height + 10) per row; a
        // 40-high prefab with one row gives 50. Unlike the pay slip and history rows, report rows
        // get no explicit position here.
        Vector2 reportSize = new Vector2(reportCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta.x, reportPrefab.GetComponent<RectTransform>().sizeDelta.y);
        Debug.Log("count: " + reportList.Count);
        reportCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(reportSize.x, ((reportSize.y + 10) * reportList.Count));

        foreach (GameUtil.ReportObject entry in reportList)
        {
            GameObject report = Instantiate(reportPrefab);
            report.transform.SetParent(reportCont.transform.GetChild(0).GetChild(0), false);

            report.GetComponent<ReportItem_TC>().UpdateReport(entry);
        }
        reportloadingpanel.SetActive(false);
    }

    /// <summary>
    /// Clears all three pay slip sections, sorts the current bets into them by seat length, and
    /// refills each with the same slot prefab.
    /// </summary>
    void PreparePayslip()
    {
        ClearPayslip(singlePaySlipCont);
        ClearPayslip(doublePaySlipCont);
        ClearPayslip(triplePaySlipCont);

        LinkedList<GameUtil.PayslipSlot> singleSlotList = new LinkedList<GameUtil.PayslipSlot>();
        LinkedList<GameUtil.PayslipSlot> doubleSlotList = new LinkedList<GameUtil.PayslipSlot>();
        LinkedList<GameUtil.PayslipSlot> tripleSlotList = new LinkedList<GameUtil.PayslipSlot>();

        // Keys are seat strings whose length picks the bet type and the price; values are the
        // chips placed on that seat.
        Dictionary<string, int> currentBets = gameS.seatBetDict;

        foreach (string key in currentBets.Keys)
        {
            int bets = currentBets[key];
            // The prize is chips times the price for that key length; for example, a two-character
            // seat with 5 chips and a price of 90 gives 450.
            int price = GameController.Instance.betPriceMap[key.Length];

            GameUtil.PayslipSlot slot = new GameUtil.PayslipSlot(key, bets, bets * price);

            // Keys whose length is not 1, 2 or 3 are priced but placed in no section.
            switch (key.Length)
            {
                case 1:
                    singleSlotList.AddLast(slot);
                    break;
                case 2:
                    doubleSlotList.AddLast(slot);
                    break;
                case 3:
                    tripleSlotList.AddLast(slot);
                    break;
            }
        }

        // Each section is ordered by the numeric value of its seat, ascending.
        var payslipSlots = singleSlotList.OrderBy(t => Convert.ToInt32(t.seat)).ToList();
        var paySlipS = doubleSlotList.OrderBy(t => Convert.ToInt32(t.seat)).ToList();
        var paySlipT = tripleSlotList.OrderBy(t => Convert.ToInt32(t.seat)).ToList();

        // The section number chooses which container PopulatePaySlip sizes and fills.
        PopulatePaySlip(payslipSlots, 1);
        PopulatePaySlip(paySlipS, 2);
        PopulatePaySlip(paySlipT, 3);
    }

    void ClearPayslip(GameObject payslipContainer)
    {
        // An unassigned container is skipped instead of cleared.
        if (payslipContainer != null)
        {
            foreach (Transform child in payslipContainer.transform.GetChild(0).GetChild(0))
            {
                Destroy(child.gameObject);
            }
        }
    }

    public void PopulatePaySlip(List<GameUtil.PayslipSlot> payslipSlots, int section)
    {
        int i = 0;
        // The content is sized at 89 wide per slot and a fixed 69 high, so three slots give a
        // width of 267.
        Vector2 slotSize = new Vector2(89, 69);

        switch (section)
        {
            case 1:
                singlePaySlipCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(slotSize.x * payslipSlots.Count, slotSize.y);
                break;
            case 2:
                doublePaySlipCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(slotSize.x * payslipSlots.Count, slotSize.y);
                break;
            case 3:
                triplePaySlipCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(slotSize.x * payslipSlots.Count, slotSize.y);
                break;
        }

        foreach (GameUtil.PayslipSlot slot in payslipSlots)
        {
            GameObject payslip = null;

            switch (section)
            {
                case 1:
                    payslip = Instantiate(paySlipPrefab);
                    payslip.transform.SetParent(singlePaySlipCont.transform.GetChild(0).GetChild(0), false);
                    break;
                case 2:
                    payslip = Instantiate(paySlipPrefab);
                    payslip.transform.SetParent(doublePaySlipCont.transform.GetChild(0).GetChild(0), false);
                    break;
                case 3:
                    payslip = Instantiate(paySlipPrefab);
                    payslip.transform.SetParent(triplePaySlipCont.transform.GetChild(0).GetChild(0), false);
                    break;
            }

            payslip.GetComponent<PaySlipItem_TC>().UpdatePaySlip(slot.seat, slot.chip, slot.winPrize);
            // Scale is reset after parenting and each slot is placed by hand at x = 20 + i *
            // (prefab width + 10), y = -50; with an 80-wide prefab the third slot (i = 2) lands at
            // x = 200.
            payslip.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            payslip.transform.localPosition = new Vector3(20 + i * payslip.GetComponent<RectTransform>().sizeDelta.x + i * 10, -50, 0);

            i++;
        }
    }

    #region Historypanel

    /// <summary>
    /// Waits for the history request, rebuilds GameController.Instance.gameHistory from the
    /// response's data array and then lays the rows out through PrepareGameHistory; on failure it
    /// only hides the loading overlay.
    /// </summary>
    IEnumerator LoadData(WWW url)
    {
        while (!url.isDone)
        {
            yield return null;
        }

        if (!string.IsNullOrEmpty(url.error))
        {
            historyloadingpanel.SetActive(false);
            url.Dispose();
            yield break;
        }
        string data = ResponseText(url);
        url.Dispose();
        JsonData jsonObject = JsonMapper.ToObject(data);
        // The shared list is cleared before parsing, so after a successful load it holds only this
        // response's entries.
        GameController.Instance.gameHistory.Clear();
        totalCurrentEntry = 0;

        JsonData entries = jsonObject["data"];

        // Pages hold 200 entries with a partial last page: 450 gives 3 pages, 400 gives 2, and 0
        // gives 0.
        int totalEntrys = (int)jsonObject["totalCount"];
        totalPages = 0;
        Debug.Log(totalEntrys+" total entrys");

        while (totalEntrys > 200)
        {
            totalPages += 1;
            totalEntrys = totalEntrys - 200;
        }
        if (totalEntrys > 0)
        {
            totalPages += 1;
        }

        for (int i = 0; i < entries.Count; i++)
        {
            int playedChips = (int)jsonObject["data"][i]["playedChips"];
            int winChips = (int)jsonObject["data"][i]["winChips"];
            int gameNumber = (int)jsonObject["data"][i]["gameId"];

            int bonusSpinValue = (int)jsonObject["data"][i]["bonusSpinVal"];
            string luckyNo = (string)jsonObject["data"][i]["luckyNo"];

            List<GameUtil.Bets> singleBetList = new List<GameUtil.Bets>();
            List<GameUtil.Bets> doubleBetList = new List<GameUtil.Bets>();
            List<GameUtil.Bets> tripleBetList = new List<GameUtil.Bets>();

            string gameId = gameNumber.ToString();

            // The numeric game id is split in half and TC is inserted between the halves: 12345
            // becomes "12TC345" and 1234 becomes "12TC34".
            int lenght = gameId.Length/2;
            string firstHalf = gameId.Substring(0, lenght);
            string secondHalf = gameId.Substring((lenght), (gameId.Length - lenght));

            gameId = firstHalf +"TC"+ secondHalf;

            for (int j = 0; j < jsonObject["data"][i]["bets"].Count; j++)
            {
                string seatNo = (string)jsonObject["data"][i]["bets"][j]["seatNo"];
                int pChips = (int)jsonObject["data"][i]["bets"][j]["chips"];
                double pPrize = (int)jsonObject["data"][i]["bets"][j]["prize"];
                GameUtil.Bets bet = new GameUtil.Bets(seatNo, pChips, pPrize);

                // Bets are grouped by seat length, matching the pay slip sections; seats of any
                // other length are left out of the history entry.
                if (seatNo.Length == 1)
                {
                    singleBetList.Add(bet);
                }
                else if (seatNo.Length == 2)
                {
                    doubleBetList.Add(bet);
                }
                else if (seatNo.Length == 3)
                {
                    tripleBetList.Add(bet);
                }
            }

            // Each list holds seats of one length and is sorted by string comparison of the seat.
            singleBetList.Sort((x, y) => x.seatNo.CompareTo(y.seatNo));
            doubleBetList.Sort((x, y) => x.seatNo.CompareTo(y.seatNo));
            tripleBetList.Sort((x, y) => x.seatNo.CompareTo(y.seatNo));

            List<GameUtil.GroupBets> groupBetList = new List<GameUtil.GroupBets>();
            // Group bets are kept in the order the server sent them.
            for (int j = 0; j < jsonObject["data"][i]["groupBets"].Count; j++)
            {
                string group = (string)jsonObject["data"][i]["groupBets"][j]["group"];
                string groupSeat = (string)jsonObject["data"][i]["groupBets"][j]["seatNo"];
                int groupChips = (int)jsonObject["data"][i]["groupBets"][j]["chips"];
                double groupPrize = (int)jsonObject["data"][i]["groupBets"][j]["prize"];
                GameUtil.GroupBets groupBet = new GameUtil.GroupBets(group, groupSeat, groupChips, groupPrize);
                groupBetList.Add(groupBet);
            }

            // Entries are appended in response order, which is the order in which
            // PopulateGameHistory numbers and stacks them.
            GameUtil.GameHistory history = new GameUtil.GameHistory(playedChips, winChips, gameId, bonusSpinValue, luckyNo, singleBetList, doubleBetList, tripleBetList, groupBetList);
            GameController.Instance.gameHistory.Add(history);
        }

        // The overlay is hidden at the end of PopulateGameHistory, after the rows are built.
        PrepareGameHistory();
    }

    void PrepareGameHistory()
    {
        ClearGameHistory(gameHistoryCont);
        PopulateGameHistory(GameController.Instance.gameHistory);
    }

    void ClearGameHistory(GameObject gameHistoryContainer)
    {
        foreach (Transform child in gameHistoryContainer.transform.GetChild(0).GetChild(0))
        {
            Destroy(child.gameObject);
        }
    }

    void PopulateGameHistory(List<GameUtil.GameHistory> gameHistoryList)
    {
        int i = 0;
        int playTotal = 0;
        int wonTotal = 0;
        int endPointTotal = 0;

        // Keeps the content's width and gives each row a height of 50 plus 10 spacing, so 20
        // entries make the content 1200 high.
        Vector2 historySize = new Vector2(gameHistoryCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta.x, 50);
        Debug.Log("count: " + gameHistoryList.Count);
        gameHistoryCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(historySize.x, (historySize.y + 10) * gameHistoryList.Count);

        foreach (GameUtil.GameHistory entry in gameHistoryList)
        {
            GameObject history = Instantiate(historyPrefab);
            history.transform.SetParent(gameHistoryCont.transform.GetChild(0).GetChild(0), false);

            // Rows are numbered from 1 in list order.
            history.GetComponent<HistoryItem_TC>().UpdateHistory(i + 1, entry);

            playTotal += entry.playedChips;
            wonTotal += entry.winChips;
            // End point is played minus won, so 100 played and 30 won gives 70; it goes negative
            // when winnings exceed the chips played.
            int endPoint = entry.playedChips - entry.winChips;
            endPointTotal += endPoint;

            // Rows are named by index, as in "0H", "1H".
            history.name = i + "H";
            history.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            // Rows are stacked downward at x = 50 with y = -(i * row height + i * 10); a 50-high
            // row at i = 3 sits at -180.
            history.transform.localPosition = new Vector3(50, -(i * history.GetComponent<RectTransform>().sizeDelta.y + i * 10), 0);

            i++;
        }

        if (playTotalT != null)
        {
            playTotalT.text = playTotal.ToString();
        }
        if (wonTotalT != null)
        {
            wonTotalT.text = wonTotal.ToString();
        }
        if (endPTotalT != null)
        {
            endPTotalT.text = endPointTotal.ToString();
        }

        historyloadingpanel.SetActive(false);
    }

    #endregion

    /// <summary>
    /// Returns the downloaded text, or a marker if loading has not finished
    /// </summary>
    string ResponseText(WWW url)
    {
        // Both coroutines call this only after polling isDone, so there it always returns the
        // downloaded text.
        if (url.isDone)
        {
            return url.text;
        }
        return "not loaded";
    }

    /// <summary>
    /// Shows the panel of the given state and highlights its button
    /// </summary>
    void EnablePanel(PanelState panelState, bool enable)
    {
        // Every panel is hidden and every button reset before one is chosen, so at most one panel
        // is visible afterwards.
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

        // With enable false no panel is shown, but the chosen tab's button still gets the enabled
        // sprite.
        switch (panelState)
        {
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
    /// Enables or disables this panel, opening the history when enabled
    /// </summary>
    internal void EnablePanel(bool enable)
    {
        // The object is activated before OnHistoryClicked because Unity cannot start a coroutine
        // on an inactive object.
        gameObject.SetActive(enable);
        if (enable)
        {
            OnHistoryClicked();
        }
    }
}
