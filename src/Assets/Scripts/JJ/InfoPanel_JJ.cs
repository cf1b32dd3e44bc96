/*
 * Drives a tabbed info panel for the JJ game with history, result, rules and report tabs. Showing
 * the panel through EnablePanel(true) always opens the history tab, which builds a gameHistory.php
 * query and starts LoadData; the report tab and the view button build playerGames.php queries that
 * LoadReportData handles. Each coroutine polls its WWW request, disposes it, parses the JSON with
 * SFSLitJson, and refills a shared list (the controller's gameHistory or reportHistory). It then
 * clears and rebuilds the rows under the container's content transform. Loading overlays and the
 * report buttons stay in their busy state until the matching coroutine finishes or hits a request
 * error.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class InfoPanel_JJ : MonoBehaviour
{
    [Space]
    public Button closeBtn;

    #region Button Panels
    [Header("Buttons")]
    public Button historyBtn;
    public Button resultBtn;
    public Button rulesBtn;
    public Button reportBtn;
    #endregion

    #region UI Sprite Changes

    /// <summary>
    /// EnablePanel puts enableBtnBg on the selected tab button and disableBtnBg on every other tab
    /// button.
    /// </summary>
    [Header("Sprite")]
    public Sprite enableBtnBg;
    public Sprite disableBtnBg;
    #endregion

    #region DATA VIEWS 
    [Header("Panels")]
    public GameObject historyPanel, resultPanel, rulesPanel, reportPanel;

    /// <summary>
    /// Each overlay is shown while a request runs and is hidden by the coroutine that handles that
    /// request, on success or on a request error.
    /// </summary>
    [Header("Loading panels")]
    public GameObject historyloadingpanel, reportloadingpanel;

    [Header("Prefabs")]
    public GameObject historyPrefab, resultPrefab, reportPrefab;
    #endregion

    #region DATA VARIABLES 
    // history section
    [Header("Constants")]
    public GameObject gameHistoryCont;
    public GameObject resultCont, reportCont;
    public Text playTotalT, wonTotalT, endPTotalT;
    /// <summary>
    /// LoadData sets totalPages from totalCount in pages of 200 entries, and resets
    /// totalCurrentEntry to 0 on each successful load.
    /// </summary>
    public int totalPages,
                currentpageNumber,
                totalCurrentEntry,
                currentOffset;

    public Button reportViewBtn, reportPrintBtn;
    // report section
    public CalendarController reportCalender0, reportCalender1;
    /// <summary>
    /// Cleared and refilled with a single summary entry on each successful report load.
    /// </summary>
    public System.Collections.Generic.List<GameUtil.ReportObject>
        reportHistory = new System.Collections.Generic.List<GameUtil.ReportObject>();
    #endregion

    /// <summary>
    /// GetComponentInParent runs on every access, so this resolves to the nearest GameJJ above this
    /// object at the moment of the call.
    /// </summary>
    private GameJJ gameS { get { return GetComponentInParent<GameJJ>(); } }

    /// <summary>
    /// The four tab buttons have their runtime listeners cleared first, so a handler is not added
    /// twice if code had already attached it; persistent listeners set in the inspector are not
    /// removed by this call.
    /// </summary>
    void Awake() {
        // remove all button listners
        historyBtn.onClick.RemoveAllListeners();
        resultBtn.onClick.RemoveAllListeners();
        rulesBtn.onClick.RemoveAllListeners();
        reportBtn.onClick.RemoveAllListeners();

        // assign button listners
        historyBtn.onClick.AddListener(OnHistoryClicked);
        resultBtn.onClick.AddListener(OnResultClicked);
        rulesBtn.onClick.AddListener(OnRuleClicked);
        reportBtn.onClick.AddListener(OnReportClicked);

        reportViewBtn.onClick.AddListener(OnViewReportPressed);
        reportPrintBtn.onClick.AddListener(OnPrintReport);

        // Closing goes through the bool overload, which hides the whole panel and only reloads
        // history when it is passed true.
        closeBtn.onClick.AddListener(() => { EnablePanel(false); });
    }

    /// <summary>
    /// Selects the history tab, shows its loading overlay and requests history for the current user
    /// and game; LoadData hides the overlay when the request ends.
    /// </summary>
    void OnHistoryClicked() {
        gameS.PlayMusic(GameUtil.Music.CHIPS);

        EnablePanel(PanelState.HISTORY, true);

        historyloadingpanel.SetActive(true);
 
        // Subtracting the epoch from local midnight today gives a whole number of days, e.g. 19000
        // days is 1641600000000 milliseconds.
        System.DateTime 
            oldDate = new System.DateTime(1970, 1, 1),
            newDate = new System.DateTime(
                System.DateTime.Now.Year,
                System.DateTime.Now.Month,
                System.DateTime.Now.Day);

        System.TimeSpan span = newDate - oldDate;

        // The "####" format prints the millisecond count with no decimals or group separators;
        // from and to are the same day stamp, so the query names a single day.
        string from = span.TotalMilliseconds.ToString("####"),
               to = span.TotalMilliseconds.ToString("####");

        Debug.Log(from + " " + to);
        historyloadingpanel.SetActive(true);

        string urlString =
            Aptitude.GameController.baseURL + "gameHistory.php?username=" +
            Aptitude.GameController.Instance.userName +
            "&gameName=" + gameS.gameID + "&fromDate=" +
            from + "&toDate=" + to;

        Debug.Log(urlString);

        // The request starts when the WWW object is constructed, and LoadData polls it once per
        // frame.
        WWW url = new WWW(urlString);

        StartCoroutine(LoadData(url));

        gameObject.SetActive(true);
    }

    void OnResultClicked() {
        gameS.PlayMusic(GameUtil.Music.CHIPS);
        EnablePanel(PanelState.RESULT, true);
    }

    void OnRuleClicked() {
        gameS.PlayMusic(GameUtil.Music.CHIPS);

        EnablePanel(PanelState.RULES, true);
    }

    /// <summary>
    /// Opens the report tab with its loading overlay and asks playerGames.php for the user's
    /// totals, using the same single-day stamp as the history query.
    /// </summary>
    void OnReportClicked() {

        gameS.PlayMusic(GameUtil.Music.INFO_BTN);

        EnablePanel(PanelState.REPORT, true);
        reportloadingpanel.SetActive(true);

        System.DateTime
            oldDate = new System.DateTime(1970, 1, 1),
            newDate = new System.DateTime(
                System.DateTime.Now.Year,
                System.DateTime.Now.Month,
                System.DateTime.Now.Day);

        System.TimeSpan span = newDate - oldDate;

        string from = span.TotalMilliseconds.ToString("####"),
               to = span.TotalMilliseconds.ToString("####");

        string urlString =
            Aptitude.GameController.baseURL + "playerGames.php?username=" +
            Aptitude.GameController.Instance.userName +
            "&fromDate=" + from + "&toDate=" + to;

        WWW url = new WWW(urlString);

        StartCoroutine(LoadReportData(url));

        gameObject.SetActive(true);
    }

    // Report View Function
    public void OnViewReportPressed() {
        // Reloads the report for the two picked calendar dates; the view and print buttons stay
        // locked until LoadReportData unlocks them after a success or a request error.
        gameS.PlayMusic(GameUtil.Music.INFO_BTN);

        // disable The Button Interaction
        reportViewBtn.interactable = false;
        reportPrintBtn.interactable = false;

        // disable Calendar
        reportCalender0.transform.GetChild(0).gameObject.SetActive(false);
        // The first child of each calendar is hidden before the calendar's date string is read.
        reportCalender1.transform.GetChild(0).gameObject.SetActive(false);

        /* --------------------------------------------------------------------------*/
        string start = reportCalender0.date,
               end = reportCalender1.date;

        // The calendar date strings go into the query as they are, unlike the millisecond stamps
        // that the tab handlers send.
        string urlTest = string.Empty;
        urlTest =
            Aptitude.GameController.baseURL + "playerGames.php?username=" +
            Aptitude.GameController.Instance.userName +
            "&fromDate=" + start + "&toDate=" + end;

        WWW url = new WWW(urlTest);

        StartCoroutine(LoadReportData(url));
    }

    void OnPrintReport() {
    }

    /// <summary>
    /// Polls the request once per frame until it is done. On a request error it only hides the
    /// overlay and unlocks the buttons, so the previous rows stay on screen; on success it builds
    /// one ReportObject dated today from the JSON totals and rebuilds the rows.
    /// </summary>
    IEnumerator LoadReportData(WWW url) {
        Debug.Log(url.url);
        while(!url.isDone) {
            yield return null;
        }

        if (!string.IsNullOrEmpty(url.error)) {
            reportloadingpanel.SetActive(false);
            reportViewBtn.interactable = true;
            reportPrintBtn.interactable = true;
            url.Dispose();
            yield break;
        }
        string data = ResponseText(url);
        url.Dispose();
        SFSLitJson.JsonData r_jsonData = SFSLitJson.JsonMapper.ToObject(data);

        reportHistory.Clear();

        string s_date = System.DateTime.Now.ToString("dd-MM-yyyy");
        // Each JSON value is cast to int before it is widened to double, so the stored totals are
        // whole numbers.
        double s_pChips = (int)r_jsonData["playedChips"],
               s_wChips = (int)r_jsonData["winChips"],
               s_claim = (int)r_jsonData["claimedChips"],
               s_unclaim = (int)r_jsonData["unClaimedChips"],
               s_sPoints = (int)r_jsonData["galrilixPoints"],
               s_ntp = (int)r_jsonData["ntp"];

        reportHistory.Add(new GameUtil.ReportObject(s_date, s_pChips, s_wChips, s_claim, s_unclaim, s_sPoints, s_ntp));

        PrepareReport();

        reportViewBtn.interactable = true;
        reportPrintBtn.interactable = true;
    }

    // report
    void PrepareReport() {
        // Old rows are removed before the new list is added, so the content holds only the current
        // entries.
        ClearReportObjects(reportCont);

        PopulateReport(reportHistory);
    }

    /// <summary>
    /// Removes every row under the content transform, which is the container's first child's first
    /// child; Destroy is deferred to the end of the frame, so the old children still exist while
    /// this loop and the following rebuild run.
    /// </summary>
    void ClearReportObjects(GameObject reportContainer) {
        foreach(Transform r_item in reportContainer.transform.GetChild(0).GetChild(0)) {
            Destroy(r_item.gameObject);
        }
    }

    void PopulateReport(System.Collections.Generic.List<GameUtil.ReportObject> reportList) {
        // Row width comes from the content and row height from the prefab, and the content height
        // becomes (height + 10) per entry, e.g. a 40-unit prefab with one entry gives 50.
        Vector2 prefabSize = new Vector2(reportCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta.x, reportPrefab.GetComponent<RectTransform>().sizeDelta.y);

        Debug.Log("count: " + reportList.Count);
        // Set size
        reportCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(prefabSize.x, (prefabSize.y + 10f) * reportList.Count);

        // set elements
        foreach(GameUtil.ReportObject reportObj in reportList) {
            // instantiate new prefab
            GameObject rPrefab = Instantiate(reportPrefab);
            // set its parent
            rPrefab.transform.SetParent(reportCont.transform.GetChild(0).GetChild(0), false);
            // update the report
            rPrefab.GetComponent<ReportItem_JJ>().UpdateReport(reportObj);
        }
        // disable loading panel
        reportloadingpanel.SetActive(false);
    }

    /// <summary>
    /// Polls the history request once per frame; on an error it hides the overlay and keeps the old
    /// rows. On success it replaces the controller's shared gameHistory list with one GameHistory
    /// for each element of data, then rebuilds the rows.
    /// </summary>
    IEnumerator LoadData(WWW url) {

        while(!url.isDone) {
            yield return null;
        }

        if (!string.IsNullOrEmpty(url.error)) {
            historyloadingpanel.SetActive(false);
            url.Dispose();
            yield break;
        }
        string data = ResponseText(url);
        url.Dispose();

        SFSLitJson.JsonData resJson = SFSLitJson.JsonMapper.ToObject(data);

        // The shared list is emptied before parsing, so it ends up holding only this response's
        // entries.
        Aptitude.GameController.Instance.gameHistory.Clear();
        totalCurrentEntry = 0;
        SFSLitJson.JsonData preData = resJson["data"];
        int totalEntrys = (int)resJson["totalCount"];
        totalPages = 0;
        Debug.Log(totalEntrys + " total entrys");

        // This is ceiling division by 200: 450 entries count two full pages with 50 left over,
        // giving 3; exactly 400 gives 2, and 0 gives 0.
        while(totalEntrys > 200) {
            totalPages++;
            totalEntrys -= 200;
        }

        if(totalEntrys > 0) {
            totalPages++;
        }

        for (int i = 0; i < preData.Count; i++) {
            int playedChips = (int)preData[i]["playedChips"], winChips = (int)preData[i]["winChips"];
            int gameNumber = (int)preData[i]["gameId"], bonusSpinValue = (int)preData[i]["bonusSpinVal"];
            string luckyNo = (string)preData[i]["luckyNo"];
            // set bets
            System.Collections.Generic.List<GameUtil.Bets>
                singleBets = new System.Collections.Generic.List<GameUtil.Bets>(),
                doubleBets = new System.Collections.Generic.List<GameUtil.Bets>(), tripleBets = new System.Collections.Generic.List<GameUtil.Bets>();

            // The numeric id is split with the shorter half first and "JJ" inserted, e.g. 12345
            // becomes 12JJ345 and 1234 becomes 12JJ34.
            string gameId = gameNumber.ToString();
            int length = gameId.Length / 2;
            string firstText = gameId.Substring(0, length);
            string secondText = gameId.Substring(length, gameId.Length - length);
            gameId = firstText + "JJ" + secondText;
        
            // set number bets 
            for (int j = 0; j < preData[i]["bets"].Count; j++)
            {
                string sNo = (string)preData[i]["bets"][j]["seatNo"];
                int c = (int)preData[i]["bets"][j]["chips"];
                double p = (int)preData[i]["bets"][j]["prize"];
                GameUtil.Bets _bets = new GameUtil.Bets(sNo, c, p);
                // Bets are sorted into lists by the length of the seat number; seat numbers of any
                // other length are not kept.
                if (sNo.Length == 1)
                {
                    singleBets.Add(_bets);
                }
                else if (sNo.Length == 2)
                {
                    doubleBets.Add(_bets);
                }
                else if (sNo.Length == 3)
                {
                    tripleBets.Add(_bets);
                }
            }
        
            // sort bets by number
            singleBets.Sort(delegate (GameUtil.Bets x, GameUtil.Bets y)
            {
                return x.seatNo.CompareTo(y.seatNo);
            });
        
            doubleBets.Sort(delegate (GameUtil.Bets x, GameUtil.Bets y)
            {
                return x.seatNo.CompareTo(y.seatNo);
            });
        
            tripleBets.Sort(delegate (GameUtil.Bets x, GameUtil.Bets y)
            {
                return x.seatNo.CompareTo(y.seatNo);
            });

            // group bets
            System.Collections.Generic.List<GameUtil.GroupBets> groupBets = new System.Collections.Generic.List<GameUtil.GroupBets>();

            // Group bets are kept in server order, with no sorting or filtering.
            for (int j = 0; j < preData[i]["groupBets"].Count; j++) {
                string grp = (string)preData[i]["groupBets"][j]["group"], sNo = (string)preData[i]["groupBets"][j]["seatNo"];
                int c = (int)preData[i]["groupBets"][j]["chips"];
                double p = (int)preData[i]["groupBets"][j]["prize"];
                GameUtil.GroupBets _gBet = new GameUtil.GroupBets(grp, sNo, c, p);
                groupBets.Add(_gBet);
            }
            // The history entry stores the reformatted id, not the raw game number.
            GameUtil.GameHistory game = new GameUtil.GameHistory(playedChips, winChips, gameId, bonusSpinValue, luckyNo, singleBets, doubleBets, tripleBets, groupBets);
            Aptitude.GameController.Instance.gameHistory.Add(game);
        }
        
        PrepareGameHistory();
    }

    void PrepareGameHistory() {
        ClearGameHistory(gameHistoryCont);

        Aptitude.GameController aptGame = Aptitude.GameController.Instance;
        PopulateGameHistory(aptGame.gameHistory);
    }

    void ClearGameHistory(GameObject gameHistoryContainer) {
        foreach (Transform history in gameHistoryContainer.transform.GetChild(0).GetChild(0)) {
            Destroy(history.gameObject);
        }
    }

    /// <summary>
    /// The content height assumes a fixed 50-unit row plus 10 spacing, so it is 60 per entry, e.g.
    /// 5 entries give 300. Each row is placed at x 50 and y -(i * its own height + i * 10). Totals
    /// are written only to the text fields that are assigned.
    /// </summary>
    void PopulateGameHistory(System.Collections.Generic.List<GameUtil.GameHistory> gameHistoryList) {
        int i = 0, playedC = 0, wonC = 0, netP = 0;
        Vector2 prefabSize = new Vector2(gameHistoryCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta.x, 50f);

        Debug.Log("count: " + gameHistoryList.Count);
        // Set size of History Scroller
        gameHistoryCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(prefabSize.x, (prefabSize.y + 10) * gameHistoryList.Count);

         // setup every member
        foreach(GameUtil.GameHistory gameHistory in gameHistoryList) {
            // instantiate new prefab
            GameObject hPrefab = Instantiate(historyPrefab);
            // set its parent
            hPrefab.transform.SetParent(gameHistoryCont.transform.GetChild(0).GetChild(0), false);

            // populate prefab with data
            hPrefab.GetComponent<HistoryItem_JJ>().UpdateHistory(i + 1, gameHistory);
            playedC += gameHistory.playedChips;
            wonC += gameHistory.winChips;
            // Net is played minus won, so it is positive when the player lost chips, e.g. 100
            // played and 30 won adds 70.
            int _netP = gameHistory.playedChips - gameHistory.winChips;
            netP += _netP;

            // Rows are named by a zero-based index with an H suffix, while the serial number shown
            // starts at 1.
            hPrefab.name = i + "H";
            hPrefab.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
            hPrefab.transform.localPosition = new Vector3(50f, -(i * hPrefab.GetComponent<RectTransform>().sizeDelta.y + i * 10), 0f);

            i++;
        }

        // Unity's implicit bool check on objects skips any total label that is left unassigned.
        if (playTotalT) playTotalT.text = playedC.ToString();
        if (wonTotalT) wonTotalT.text = wonC.ToString();
        if (endPTotalT) endPTotalT.text = netP.ToString();

        historyloadingpanel.SetActive(false);
    }

    // Others
    string ResponseText(WWW url) {
        // Both callers wait for isDone before calling this, so they get the response body.
        if (url.isDone) {
            return url.text;
        }
        return "not loaded";
    }

    /// <summary>
    /// Every tab is hidden and every tab button gets the disabled sprite before the chosen tab is
    /// set, so at most one tab is visible. With enable false, the chosen button still gets the
    /// enabled sprite but its panel stays hidden.
    /// </summary>
    void EnablePanel(PanelState panelState, bool enable) {
        // disable all panels
        historyPanel.SetActive(false);
        resultPanel.SetActive(false);
        rulesPanel.SetActive(false);
        reportPanel.SetActive(false);

        // disable all buttons
        historyBtn.image.sprite = disableBtnBg;
        resultBtn.image.sprite = disableBtnBg;
        rulesBtn.image.sprite = disableBtnBg;
        reportBtn.image.sprite = disableBtnBg;

        switch (panelState) {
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
            default: break;
        }
    }

    /// <summary>
    /// Shows or hides the whole info panel; showing it always lands on the history tab and sends a
    /// fresh history request.
    /// </summary>
    internal void EnablePanel(bool enable) {
        gameObject.SetActive(enable);
        if (enable) OnHistoryClicked();
    }

    /// <summary>
    /// Selects which tab and tab button EnablePanel turns on.
    /// </summary>
    enum PanelState {
        HISTORY,
        RESULT,
        RULES,
        REPORT
    }
}
