/*
 * Drives a tabbed info panel with history, result, rules and report tabs, where choosing a tab
 * hides the others and swaps the tab button sprites. Opening the panel through EnablePanel(true)
 * lands on the history tab, which downloads today's games for the current user and game, parses
 * them into GameHistory records in the shared GameController.Instance.gameHistory list, and
 * rebuilds the history rows and totals. The report tab and its view button download aggregate chip
 * figures into reportHistory and rebuild the report rows. Each download runs in a coroutine that
 * polls the WWW request every frame, then hides the matching loading panel and disposes the
 * request on both the error and the success path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using SFSLitJson;
using GameUtil;
using Aptitude;

public class InfoPanel_STW : MonoBehaviour
{
    [Space]// Needs to close infoPanel
    public Button closeBtn;
    [Header("Buttons")]
    public Button historyBtn;
    public Button resultBtn, rulesBtn, reportBtn;

    [Header("Sprite")]
    public Sprite enableBtnBg;
    public Sprite disableBtnBg;

    [Header("Panels")]
    public GameObject historyPanel;
    public GameObject resultPanel, rulesPanel, reportPanel;

    [Header("Loading panels")]
    public GameObject historyloadingpanel;
    public GameObject reportloadingpanel;

    [Header("Prefabs")]
    public GameObject historyPrefab;
    public GameObject resultPrefab;
    public GameObject reportPrefab;

    [Header("Constants")]
    public GameObject gameHistoryCont;
    public GameObject resultCont;
    public GameObject reportCont;

    /// <summary>
    /// Optional footer labels for the history totals; PopulateGameHistory checks each one before
    /// writing to it.
    /// </summary>
    public Text playTotalT, wonTotalT, endPTotalT;

    /// <summary>
    /// Number of 200-entry pages in the last history response, computed in LoadData as totalCount
    /// divided by 200 and rounded up.
    /// </summary>
    public int totalPages;
    public int currentpageNumber;
    public int totalCurrentEntry; // Displaying purpose
    public int currentOffset; // use for calling data

    public Button reportViewBtn, reportPrintBtn;
    public CalendarController reportCalender0, reportCalender1;
    /// <summary>
    /// Report rows to display; LoadReportData clears it and adds exactly one entry per successful
    /// download.
    /// </summary>
    public List<ReportObject> reportHistory = new List<ReportObject>();


    /// <summary>
    /// Selects which of the four tab panels EnablePanel(PanelState, bool) shows.
    /// </summary>
    private enum PanelState
    {
        HISTORY,
        RESULT,
        RULES,
        REPORT
    }

    /// <summary>
    /// Looked up again on every access by searching this object and its ancestors, so the panel
    /// must sit on or under a GameSTW.
    /// </summary>
    private GameSTW gameS
    {
        get { return GetComponentInParent<GameSTW>(); }
    }

    /// <summary>
    /// Tab buttons are cleared before wiring so each ends with a single handler added by this
    /// script; the view, print and close buttons are only added to.
    /// </summary>
    private void Awake()
    {
        historyBtn.onClick.RemoveAllListeners();
        resultBtn.onClick.RemoveAllListeners();
        rulesBtn.onClick.RemoveAllListeners();
        reportBtn.onClick.RemoveAllListeners();

        historyBtn.onClick.AddListener(OnHistoryClicked);
        resultBtn.onClick.AddListener(OnResultClicked);
        rulesBtn.onClick.AddListener(OnRuleClicked);
        reportBtn.onClick.AddListener(OnReportClicked);

        reportViewBtn.onClick.AddListener(OnViewReportPressed);
        reportPrintBtn.onClick.AddListener(OnPrintReport);

        // Deactivating the panel object also stops any download coroutine still running on it.
        closeBtn.onClick.AddListener(delegate {
            EnablePanel(false);
        });
    }

    /// <summary>
    /// Selects the history tab, shows its loading panel and starts a download that LoadData turns
    /// into rows.
    /// </summary>
    private void OnHistoryClicked()
    {
        gameS.PlayMusic(Music.CHIPS);
        EnablePanel(PanelState.HISTORY, true);

        historyloadingpanel.SetActive(true);

        System.DateTime epochStart = new System.DateTime(1970, 1, 1);

        // Local midnight today, measured from the 1970 epoch and written in whole milliseconds by
        // the "####" format, so fromDate and toDate carry the same value.
        var today = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
        var diff = today - epochStart;
        var fromDate = diff.TotalMilliseconds.ToString("####");
        var toDate = diff.TotalMilliseconds.ToString("####");
        Debug.Log(fromDate + " " + toDate);

        historyloadingpanel.SetActive(true);

        // Query carries the user name, this game's gameID and the two millisecond dates.
        var url = Aptitude.GameController.baseURL + "gameHistory.php?username=" + GameController.Instance.userName + "&gameName=" + gameS.gameID + "&fromDate=" + fromDate + "&toDate=" + toDate;
        Debug.Log(url);
        WWW localFile = new WWW(url);
        StartCoroutine(LoadData(localFile));

        gameObject.SetActive(true);
    }

    private void OnResultClicked()
    {
        gameS.PlayMusic(Music.CHIPS);
        EnablePanel(PanelState.RESULT, true);
    }

    private void OnRuleClicked()
    {
        gameS.PlayMusic(Music.CHIPS);
        EnablePanel(PanelState.RULES, true);
    }

    /// <summary>
    /// Uses the same single-day millisecond range as the history tab, but the playerGames request
    /// carries no gameName parameter.
    /// </summary>
    private void OnReportClicked()
    {
        gameS.PlayMusic(Music.CHIPS);
        EnablePanel(PanelState.REPORT, true);
        reportloadingpanel.SetActive(true);

        System.DateTime epochStart = new System.DateTime(1970, 1, 1);

        var today = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
        var diff = today - epochStart;
        var fromDate = diff.TotalMilliseconds.ToString("####");
        var toDate = diff.TotalMilliseconds.ToString("####");

        var fullpath = Aptitude.GameController.baseURL + "playerGames.php?username=" + GameController.Instance.userName + "&fromDate=" + fromDate + "&toDate=" + toDate;

        WWW localfile = new WWW(fullpath);
        StartCoroutine(LoadReportData(localfile));
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Requests the report for the range picked in the two calendars; view and print stay disabled
    /// until LoadReportData finishes, whether it succeeds or fails.
    /// </summary>
    public void OnViewReportPressed()
    {
        gameS.PlayMusic(Music.INFO_BTN);
        reportViewBtn.interactable = false;
        reportPrintBtn.interactable = false;
        reportCalender0.transform.GetChild(0).gameObject.SetActive(false);
        reportCalender1.transform.GetChild(0).gameObject.SetActive(false);

        // Calendar date strings go to the server as they are, unlike the millisecond values built
        // by the tab buttons.
        string fromDate = reportCalender0.date;
        string toDate = reportCalender1.date;

        string url = string.Empty;

        url = Aptitude.GameController.baseURL + "playerGames.php?username=" + GameController.Instance.userName + "&fromDate=" + fromDate + "&toDate=" + toDate;

        WWW localFile = new WWW(url);
        StartCoroutine(LoadReportData(localFile));

    }

    private void OnPrintReport()
    {
    }

    /// <summary>
    /// Waits one frame at a time until the request finishes, then builds a single ReportObject
    /// dated today from the response totals.
    /// </summary>
    IEnumerator LoadReportData(WWW url)
    {
        while (!url.isDone)
        {
            yield return null;
        }

        // On error the loading panel is hidden and the buttons are re-enabled so the user can
        // retry; existing report rows are left in place.
        if (!string.IsNullOrEmpty(url.error))
        {
            reportloadingpanel.SetActive(false);
            reportViewBtn.interactable = true;
            reportPrintBtn.interactable = true;
            url.Dispose();
            yield break;
        }
        string data = ResponseText(url);
        url.Dispose();
        JsonData _data = JsonMapper.ToObject(data);

        reportHistory.Clear();

        string date = System.DateTime.Now.ToString("dd-MM-yyyy");
        // Each total is read from the JSON as an int and widened to double for ReportObject.
        double pChips = (int)_data["playedChips"];
        double wChips = (int)_data["winChips"];

        double claim = (int)_data["claimedChips"];
        double unclaim = (int)_data["unClaimedChips"];
        double sPoints = (int)_data["stokezPoints"];
        double ntp = (int)_data["ntp"];

        reportHistory.Add(new ReportObject(date, pChips, wChips, claim, unclaim, sPoints, ntp));
        PrepareReport();

        reportViewBtn.interactable = true;
        reportPrintBtn.interactable = true;
    }

    private void PrepareReport()
    {
        ClearReportObjects(reportCont);
        PopulateReport(reportHistory);
    }

    /// <summary>
    /// Report rows live two levels down, under the first child of the container's first child;
    /// Destroy is deferred to the end of the frame, so removing children while enumerating them
    /// does not disturb the loop.
    /// </summary>
    private void ClearReportObjects(GameObject reportContainer)
    {
        foreach (Transform child in reportContainer.transform.GetChild(0).GetChild(0))
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Sizes the row parent to hold every entry, then instantiates one prefab per entry and hides
    /// the loading panel.
    /// </summary>
    private void PopulateReport(List<ReportObject> reportList)
    {
        var oldsize = new Vector2(reportCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta.x, reportPrefab.GetComponent<RectTransform>().sizeDelta.y);
        Debug.Log("count: " + reportList.Count);
        // Height is (prefab height + 10) × count, so a 40-unit prefab with one report gives 50;
        // the width is kept.
        reportCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(oldsize.x, (oldsize.y + 10) * (reportList.Count));
        foreach (ReportObject reportObj in reportList)
        {
            var obj = Instantiate(reportPrefab);
            // Passing false keeps the prefab's local layout values under its new parent.
            obj.transform.SetParent(reportCont.transform.GetChild(0).GetChild(0), false);
            obj.GetComponent<ReportObj_STW>().UpdateReport(reportObj);
        }

        reportloadingpanel.SetActive(false);
    }

    /// <summary>
    /// Waits for the history request, then converts each element of the response's data array into
    /// a GameHistory and rebuilds the rows.
    /// </summary>
    IEnumerator LoadData(WWW url)
    {
        while (!url.isDone)
        {
            yield return null;
        }

        // On error only the loading panel is hidden; the shared history list and the existing rows
        // stay unchanged.
        if (!string.IsNullOrEmpty(url.error))
        {
            historyloadingpanel.SetActive(false);
            url.Dispose();
            yield break;
        }
        string data = ResponseText(url);
        url.Dispose();
        JsonData _data = JsonMapper.ToObject(data);

        // The shared list is emptied only after a successful download, so the rows rebuilt below
        // reflect this response alone.
        GameController.Instance.gameHistory.Clear();

        totalCurrentEntry = 0;
        JsonData entries = _data["data"];
        // totalCount drives the page count only; the rows come from the entries in the data array.
        int totalEntrys = (int)_data["totalCount"];
        totalPages = 0;

        Debug.Log(totalEntrys + " total entrys");

        // Ceiling division by 200: 450 steps down to 250 and then 50 for two pages, and the
        // leftover 50 adds a third; 400 stops at 200 and gives 2; 0 gives 0.
        while (totalEntrys > 200)
        {
            totalPages++;
            totalEntrys -= 200;
        }

        if (totalEntrys > 0)
            totalPages++;

        for (int i = 0; i < entries.Count; i++)
        {
            int playedChips = (int)entries[i]["playedChips"];
            int winChips = (int)entries[i]["winChips"];
            int gameNumber = (int)entries[i]["gameId"];
            int bonusSpinValue = (int)entries[i]["bonusSpinVal"];
            string luckyNo = (string)entries[i]["luckyNo"];

            List<Bets> singleBets = new List<Bets>();
            List<Bets> doubleBets = new List<Bets>();
            List<Bets> tripleBets = new List<Bets>();

            // Inserts STW in the middle of the numeric id, with the odd digit going to the second
            // half: 12345 becomes 12STW345 and 7 becomes STW7.
            string gameId = gameNumber.ToString();
            int halfLenth = gameId.Length / 2;
            string firstHalf = gameId.Substring(0, halfLenth);
            string secondHalf = gameId.Substring(halfLenth, gameId.Length - halfLenth);
            gameId = firstHalf + "STW" + secondHalf;

            for (int j = 0; j < entries[i]["bets"].Count; j++)
            {
                string seatNo = (string)entries[i]["bets"][j]["seatNo"];
                int chips = (int)entries[i]["bets"][j]["chips"];
                double prize = (int)entries[i]["bets"][j]["prize"];

                Bets bet = new Bets(seatNo, chips, prize);

                // Bets are split by seatNo length into single, double and triple lists; a seatNo
                // of any other length is not kept.
                if (seatNo.Length == 1)
                {
                    singleBets.Add(bet);

                }
                else if (seatNo.Length == 2)
                {
                    doubleBets.Add(bet);
                }
                else if (seatNo.Length == 3)
                {

                    tripleBets.Add(bet);
                }
            }

            // THIS CODE IS FOR SORTING BETS indexWise
            singleBets.Sort(delegate (Bets x, Bets y)
            {
                // Plain string comparison; within one list every seatNo has the same length.
                return x.seatNo.CompareTo(y.seatNo);
            });

            doubleBets.Sort(delegate (Bets x, Bets y)
            {
                return x.seatNo.CompareTo(y.seatNo);
            });

            tripleBets.Sort(delegate (Bets x, Bets y)
            {
                return x.seatNo.CompareTo(y.seatNo);
            });

            List<GroupBets> groupBets = new List<GroupBets>();

            // Group bets are kept in response order and are not sorted.
            for (int j = 0; j < entries[i]["groupBets"].Count; j++)
            {
                string group = (string)entries[i]["groupBets"][j]["group"];
                string seatNo = (string)entries[i]["groupBets"][j]["seatNo"];
                int chips = (int)entries[i]["groupBets"][j]["chips"];
                double prize = (int)entries[i]["groupBets"][j]["prize"];

                GroupBets gBet = new GroupBets(group, seatNo, chips, prize);

                groupBets.Add(gBet);
            }

            // Stores the decorated id rather than the raw number, so HistoryItem_STW shows the STW
            // form.
            GameHistory history = new GameHistory(playedChips, winChips, gameId, bonusSpinValue, luckyNo, singleBets, doubleBets, tripleBets, groupBets);

            GameController.Instance.gameHistory.Add(history);
        }

        // PREPARE GAME HISTORY
        PrepareGameHistory();
    }

    /// <summary>
    /// Removes the old rows, then rebuilds them from the shared list.
    /// </summary>
    private void PrepareGameHistory()
    {
        ClearGameHistory(gameHistoryCont);

        PopulateGameHistory(GameController.Instance.gameHistory);
    }

    private void ClearGameHistory(GameObject gameHistoryContainer)
    {
        foreach (Transform child in gameHistoryContainer.transform.GetChild(0).GetChild(0))
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// i indexes the rows, while j, k and l sum played chips, won chips and played minus won for
    /// the totals labels.
    /// </summary>
    private void PopulateGameHistory(List<GameHistory> gameHistoryList)
    {
        var i = 0;
        var j = 0;
        var k = 0;
        var l = 0;
        // Row height is taken as 50 for sizing, so 3 entries make the content (50 + 10) × 3 = 180
        // high.
        var oldsize = new Vector2(gameHistoryCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta.x, 50);

        Debug.Log("count: " + gameHistoryList.Count);

        gameHistoryCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(oldsize.x, (oldsize.y + 10) * gameHistoryList.Count);
        foreach (GameHistory gameHistroy in gameHistoryList)
        {
            var obj = Instantiate(historyPrefab);
            obj.transform.SetParent(gameHistoryCont.transform.GetChild(0).GetChild(0), false);
            obj.GetComponent<HistoryItem_STW>().UpdateHistory(i + 1, gameHistroy);
            j += gameHistroy.playedChips;
            k += gameHistroy.winChips;

            // Per-game net: 100 played and 30 won adds 70 to the end-point total, while 100 played
            // and 150 won adds −50.
            var endp = gameHistroy.playedChips - gameHistroy.winChips;
            l += endp;

            obj.name = i + "H";
            obj.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            // Places each row at x 50 and y −(i × rowHeight + i × 10); with 50-unit rows the third
            // row (i = 2) sits at −120.
            obj.transform.localPosition = new Vector3(50, -(i * (obj.GetComponent<RectTransform>().sizeDelta.y) + (i * 10)), 0f);

            i++;
        }

        if (playTotalT) playTotalT.text = j.ToString();
        if (wonTotalT) wonTotalT.text = k.ToString();
        if (endPTotalT) endPTotalT.text = l.ToString();

        // Hiding the loading panel here ends the success path started in OnHistoryClicked.
        historyloadingpanel.SetActive(false);
    }

    /// <summary>
    /// Both callers reach this only after isDone, so on those paths the response text is returned.
    /// </summary>
    private string ResponseText(WWW url)
    {
        if (url.isDone)
        {
            return url.text;
        }
        return "not loaded";
    }

    /// <summary>
    /// Hides every panel and gives every tab button the disabled sprite, then shows the chosen
    /// panel and gives its button the enabled sprite; that button is highlighted even when enable
    /// is false.
    /// </summary>
    private void EnablePanel(PanelState panelState, bool enable)
    {
        historyPanel.SetActive(false);
        resultPanel.SetActive(false);
        rulesPanel.SetActive(false);
        reportPanel.SetActive(false);

        historyBtn.image.sprite = disableBtnBg;
        resultBtn.image.sprite = disableBtnBg;
        rulesBtn.image.sprite = disableBtnBg;
        reportBtn.image.sprite = disableBtnBg;

        switch (panelState)
        {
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
    /// Activation comes first because Unity can only start coroutines on an active object, and
    /// OnHistoryClicked starts one.
    /// </summary>
    internal void EnablePanel(bool enable)
    {
        gameObject.SetActive(enable);
        if (enable)
        {
            OnHistoryClicked();
        }
    }
}
