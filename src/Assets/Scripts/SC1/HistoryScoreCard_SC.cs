/*
 * Drives an information panel with history, result, rules and report tabs, plus two small helpers
 * for score-card animation and history rows. Tab buttons go through EnablePanel, which hides every
 * panel and then shows the chosen one. The history and report tabs also start a web request. A
 * coroutine waits for that request to finish, parses the JSON with LitJson and rebuilds the scroll
 * content. History rows are first stored in the shared GameController.Instance.gameHistory list,
 * while report rows live in the reportHistory field.
 */
using UnityEngine;
using System.Collections.Generic;
using GameUtil;
using UnityEngine.UI;
using Aptitude;
using System.Collections;
using System;
using SFSLitJson;

namespace SC1 {
    public class HistoryScoreCard_SC : MonoBehaviour {
        public Animator scoreCard1;

        //Disable objects on complete animation
        public void DisableObject() {
            // Turns the animator and its Image back on before deactivating, so both are already
            // enabled the next time this object is activated.
            scoreCard1.enabled = true;
            scoreCard1.GetComponent<Image>().enabled = true;
            gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Populate History list Item
    /// </summary>
  
    public class HistoryItem_SC : MonoBehaviour {
        public Text sNoTxt;
        public Text gameIDTxt;
        public Text playTxt;
        public Text winTxt;
        public Text resultTxt;
        /// <summary>
        /// sNo is the 1-based row number passed in by PopulateGameHistory.
        /// </summary>
        public void UpdateHistory(int sNo, GameHistory gameHistroy) {
            sNoTxt.text = sNo.ToString();
            gameIDTxt.text = gameHistroy.gameId;
            playTxt.text = gameHistroy.playedChips.ToString();
            winTxt.text = gameHistroy.winChips.ToString();
            // Any winChips of zero or below shows LOSE; only a positive win shows WIN.
            resultTxt.text = (gameHistroy.winChips > 0) ? "WIN" : "LOSE";
        }
    }


    /// <summary>
    /// Manages whole information panel
    /// </summary>
  
    public class InfoPanel_SC : MonoBehaviour {

        [Space]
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
        public GameObject resultPrefab, reportPrefab;


        [Header("Constants")]
        public GameObject gameHistoryCont;
        public GameObject resultCont, reportCont;
        public Text playTotalT, wonTotalT, endPTotalT;

        public int totalPages;
        public int currentpageNumber;
        public int totalCurrentEntry;
        public int currentOffset;

        //report panel

        public Button reportViewBtn;
        public Button reportPrintBtn;
        public CalendarController reportCalender0, reportCalender1;
        public List<ReportObject> reportHistory = new List<ReportObject>();

        /// <summary>
        /// Looks up GameSC on this object or an ancestor on every access, so the panel must sit
        /// under a GameSC.
        /// </summary>
        GameSC gameS {
            get {
                return GetComponentInParent<GameSC>();
            }
        }

        private void Awake() {


            // RemoveAllListeners clears only listeners added from script, not ones set in the
            // Inspector, so these four tabs keep any persistent callbacks.
            historyBtn.onClick.RemoveAllListeners();
            resultBtn.onClick.RemoveAllListeners();
            rulesBtn.onClick.RemoveAllListeners();
            reportBtn.onClick.RemoveAllListeners();
            historyBtn.onClick.AddListener(() => { OnHistoryClicked(false); });
            resultBtn.onClick.AddListener(OnResultClicked);
            rulesBtn.onClick.AddListener(OnRuleClicked);
            reportBtn.onClick.AddListener(OnReportClicked);


            reportViewBtn.onClick.AddListener(OnViewReportPressed);
            reportPrintBtn.onClick.AddListener(OnPrintReport);

            // The close button hides this whole object; EnablePanel(false) does not touch the
            // individual tab panels.
            closeBtn.onClick.AddListener(() => EnablePanel(false));
        }

        public void OnHistoryClicked(bool useDate) {

            
            gameS.PlayMusic(Music.CHIPS);
            EnablePanel(PanelState.HISTORY, true);
            historyloadingpanel.SetActive(true);
            // Both query bounds are today's local midnight, given as milliseconds since the
            // DateTime built here. For example, one day after it gives 86400000, and the "####"
            // format prints that value with no decimals.
            DateTime a1 = new DateTime(1970, 01, 01);
            DateTime b1 = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);

            TimeSpan diff = b1 - a1;
            String a = diff.TotalMilliseconds.ToString("####");
            String b = diff.TotalMilliseconds.ToString("####");
            Debug.Log(a + " " + b);
            historyloadingpanel.SetActive(true);

            // The URL combines the configured base address, the signed-in user name, this game's
            // gameID and the two millisecond bounds.
            string historyurl = Aptitude.GameController.baseURL + "gameHistory.php?username=" + GameController.Instance.userName + "&gameName=" + gameS.gameID + "&fromDate="+a + "&toDate="+ b;
            Debug.Log(historyurl);
            WWW resultwww = new WWW(historyurl);
                StartCoroutine(LoadData(resultwww));

            gameObject.SetActive(true);





        }
        /// <summary>
        /// The result and rules tabs only switch panels; they load no data.
        /// </summary>
        void OnResultClicked() {
            
            gameS.PlayMusic(Music.CHIPS);
            EnablePanel(PanelState.RESULT, true);
        }
        void OnRuleClicked() {
            
            gameS.PlayMusic(Music.CHIPS);
            EnablePanel(PanelState.RULES, true);
        }


        void OnReportClicked()
        {
            
            gameS.PlayMusic(Music.CHIPS);
            EnablePanel(PanelState.REPORT, true);
            // PopulateReport hides this loading panel on success, and LoadReportData hides it when
            // the request fails.
            reportloadingpanel.SetActive(true);
            DateTime a1 = new DateTime(1970, 01, 01);
            DateTime b1 = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);

            TimeSpan diff = b1 - a1;
            String a = diff.TotalMilliseconds.ToString("####");
            String b = diff.TotalMilliseconds.ToString("####");

            string reporturl = Aptitude.GameController.baseURL + "playerGames.php?username=" + GameController.Instance.userName + "&fromDate=" + a + "&toDate=" + b;

            WWW resultwww = new WWW(reporturl);
            StartCoroutine(LoadReportData(resultwww));

            gameObject.SetActive(true);

        }

        /// <summary>
        /// Polls the request once per frame until it is done. On error it hides the loading panel
        /// and returns, leaving the previous rows and the shared history list untouched.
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
            JsonData itemData = JsonMapper.ToObject(data);
            // The shared history list is emptied before parsing, so afterwards it holds only this
            // response's entries.
            GameController.Instance.gameHistory.Clear();
            totalCurrentEntry = 0;
            JsonData entries = itemData["data"];
           int totalEntrys = (int)itemData["totalCount"];
            totalPages = 0;
            Debug.Log(totalEntrys + " total entrys");
            // Pages of 200 are counted by repeated subtraction. 450 entries give two full pages
            // and a remainder of 50, so totalPages is 3; exactly 400 gives 2, and 0 gives 0.
            while (totalEntrys > 200)
            {
                totalPages++;
                totalEntrys -= 200;
            }
            if (totalEntrys > 0)
            {
                totalPages++;
            }
            for (int i = 0; i < entries.Count; i++) {
                // Each numeric field is cast straight from JsonData, so these values must be JSON
                // integers.
                int playedChips = (int)entries[i]["playedChips"];
                int winChips = (int)entries[i]["winChips"];

                int gameNumber = (int)entries[i]["gameId"];
                int bonusSpinVal = (int)entries[i]["bonusSpinVal"];
                string luckyNo= (string)entries[i]["luckyNo"];
                List<Bets> singleBets = new List<Bets>();
                List<Bets> doubleBets = new List<Bets>();
                List<Bets> tripleBets = new List<Bets>();
                

                string gameId = gameNumber.ToString();
                // The numeric game id is split at half its digit count, rounded down, and
                // gameIDMark is inserted there: 12345 becomes "12", then the mark, then "345".
                int length = gameId.Length / 2;
                string firstHalf = gameId.Substring(0, length);
                string secondHalf = gameId.Substring(length, gameId.Length - length);
                gameId = firstHalf + gameS.gameIDMark + secondHalf;



                // Bets are sorted into single, double and triple lists by the length of the seat
                // number; seats of any other length are dropped.
                for (int j = 0; j < entries[i]["bets"].Count; j++) {
                    string seatNo = (string)entries[i]["bets"][j]["seatNo"];
                    int chips = (int)entries[i]["bets"][j]["chips"];
                    // prize is read as an int and then widened to double, so the JSON prize must
                    // be an integer.
                    double prize = (int)entries[i]["bets"][j]["prize"];
                    Bets bets = new Bets(seatNo, chips, prize);

                    if (seatNo.Length == 1) {
                        singleBets.Add(bets);
                    } else if (seatNo.Length == 2) {
                        doubleBets.Add(bets);
                    } else if (seatNo.Length == 3) {
                        tripleBets.Add(bets);
                    }
                }

                //sort bets with seat number
                singleBets.Sort(delegate (Bets x, Bets y) {
                    // Within one list every seat number has the same length, so for digit-only
                    // seats this string comparison gives numeric order.
                    return x.seatNo.CompareTo(y.seatNo);
                });
                doubleBets.Sort(delegate (Bets x, Bets y) {
                    return x.seatNo.CompareTo(y.seatNo);
                });
                tripleBets.Sort(delegate (Bets x, Bets y) {
                    return x.seatNo.CompareTo(y.seatNo);
                });

                List<GroupBets> groupBets = new List<GroupBets>();
                // Group bets are kept in response order, without grouping or sorting.
                for (int j = 0; j < entries[i]["groupBets"].Count; j++) {
                    string group = (string)entries[i]["groupBets"][j]["group"];
                    string seatNo = (string)entries[i]["groupBets"][j]["seatNo"];
                    int chips = (int)entries[i]["groupBets"][j]["chips"];
                    double prize = (int)entries[i]["groupBets"][j]["prize"];

                    GroupBets gBets = new GroupBets(group, seatNo, chips, prize);
                    groupBets.Add(gBets);
                }
                GameHistory history = new GameHistory(playedChips, winChips, gameId,bonusSpinVal, luckyNo, singleBets, doubleBets, tripleBets, groupBets);

                GameController.Instance.gameHistory.Add(history);


            }


            PrepareGameHistory();




        }


        void PrepareGameHistory() {
            // Destroy takes effect at the end of the frame, so the old rows still exist alongside
            // the new ones until then.
            ClearGameHistory(gameHistoryCont);

            PopulateGameHistory(GameController.Instance.gameHistory);
        }

        void ClearGameHistory(GameObject gameHistoryContainer) {
            // Rows live two levels down, under the first child of the container's first child.
            // PopulateGameHistory sizes and parents into that same transform.
            foreach (Transform child in gameHistoryContainer.transform.GetChild(0).GetChild(0)) {
                GameObject.Destroy(child.gameObject);
            }
        }

        void PopulateGameHistory(List<GameHistory> gameHistoryList) {
            int i = 0;
            int playedTotal = 0, winTotal = 0;
            int endPoint = 0;
            Vector2 historySize = new Vector2(gameHistoryCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta.x, 50);
            Debug.Log("count: " + gameHistoryList.Count);
            // The content height is 60 per entry, the fixed 50 row height plus a 10 gap: 5 entries
            // give 300, and the width is kept.
            gameHistoryCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(historySize.x, (historySize.y + 10) * gameHistoryList.Count);

            foreach (GameHistory gameHistory in gameHistoryList) {
                GameObject obj = Instantiate(historyPrefab);
                obj.transform.SetParent(gameHistoryCont.transform.GetChild(0).GetChild(0), false);
                obj.GetComponent<HistoryItem_SC>().UpdateHistory(i + 1, gameHistory);


                playedTotal += gameHistory.playedChips;
                winTotal += gameHistory.winChips;

                // endPoint adds played minus won for each game. Played 100 and won 30 adds 70, and
                // a win larger than the stake makes the total go down.
                int tempPoint = (gameHistory.playedChips - gameHistory.winChips);
                endPoint += tempPoint;


                obj.name = i + "H";
                obj.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

                // Rows are placed by hand at x 50 and stepped down by the prefab height plus 10:
                // with a 50-high prefab, row index 2 sits at y -120.
                obj.transform.localPosition = new Vector3(50f, -(i * obj.GetComponent<RectTransform>().sizeDelta.y + (i * 10)), 0);

                i++;
            }

            // The total labels are optional, and any that are unassigned are skipped.
            if (playTotalT) {
                playTotalT.text = playedTotal.ToString(); 
            }

            if (wonTotalT) {
                wonTotalT.text = winTotal.ToString();
            }

            if (endPTotalT) {
                endPTotalT.text = endPoint.ToString();
            }
            

            historyloadingpanel.SetActive(false);
        }

        /// <summary>
        /// Returns the response text once the request has finished. Both coroutines call it only
        /// after isDone, so they never get the "not loaded" result.
        /// </summary>
        string ResponseText(WWW url)
        {
            if (url.isDone)
            {
                return url.text;
            }
            else
                return "not loaded";

        }



        /// <summary>
        /// Every panel is hidden and every tab sprite reset first, so only one tab appears
        /// selected. With enable false, the chosen tab's sprite still switches to enableBtnBg while
        /// its panel stays hidden.
        /// </summary>
        void EnablePanel(PanelState panelState, bool enable) {
            //disable everyPanel
            historyPanel.SetActive(false);
            resultPanel.SetActive(false);
            rulesPanel.SetActive(false);
            reportPanel.SetActive(false);

            //disable button Bg images
            historyBtn.image.sprite = disableBtnBg;
            resultBtn.image.sprite = disableBtnBg;
            rulesBtn.image.sprite = disableBtnBg;
            reportBtn.image.sprite = disableBtnBg;

            //change and enable selected button Bg image and panel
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
            }
        }

        /// <summary>
        /// Opening always lands on the history tab and reloads its data; closing only deactivates
        /// this object.
        /// </summary>
        internal void EnablePanel(bool enable) {
            gameObject.SetActive(enable);
            if (enable)
                OnHistoryClicked(false);

        }
        public void OnViewReportPressed()
        {
            
            gameS.PlayMusic(Music.INFO_BTN);
            // Both report buttons stay non-interactable until LoadReportData finishes, whether it
            // succeeds or fails.
            reportViewBtn.interactable = false;
            reportPrintBtn.interactable = false;
            // The first child of each calendar is hidden before its date string is read.
            reportCalender0.transform.GetChild(0).gameObject.SetActive(false);
            reportCalender1.transform.GetChild(0).gameObject.SetActive(false);
            string fromDate = reportCalender0.date;
            string toDate = reportCalender1.date;
            string reportUrl = string.Empty;
            // The two calendar date strings are passed unchanged as the from and to bounds.
            reportUrl = Aptitude.GameController.baseURL + "playerGames.php?username=" + GameController.Instance.userName + "&fromDate=" + fromDate + "&toDate=" + toDate;


            WWW www = new WWW(reportUrl);
            StartCoroutine(LoadReportData(www));
        }

        void OnPrintReport()
        {

        }
        /// <summary>
        /// Uses the same wait-then-check pattern as LoadData, but also re-enables the view and
        /// print buttons on both the error and success paths.
        /// </summary>
        IEnumerator LoadReportData(WWW url)
        {
            while (!url.isDone)
            {
                yield return null;
            }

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
            JsonData itemData = JsonMapper.ToObject(data);

            // The report always holds exactly one row, built from the response totals and stamped
            // with today's local date in dd-MM-yyyy form.
            reportHistory.Clear();
            string date = DateTime.Now.ToString("dd-MM-yyyy");
            // Each total is cast to int before being widened to double, so the JSON values must be
            // integers.
            double pChips =(int)itemData["playedChips"];
            double wChips =(int)itemData["winChips"];
            double claim = (int)itemData["claimedChips"];
            double unclaim = (int)itemData["unClaimedChips"];
            double sPoints = (int)itemData["galrilixPoints"];
            double ntp = (int)itemData["ntp"];

               
                reportHistory.Add(new ReportObject(date, pChips, wChips, claim, unclaim,sPoints,ntp));

            PrepareReport();

            reportViewBtn.interactable = true;
            reportPrintBtn.interactable = true;
        }

       

        void PrepareReport() {
            ClearReportObjects(reportCont);

            PopulateReport(reportHistory);
        }

        void ClearReportObjects(GameObject reportContainer) {
            foreach (Transform child in reportContainer.transform.GetChild(0).GetChild(0)) {
                GameObject.Destroy(child.gameObject);
            }
        }


        void PopulateReport(List<ReportObject> reportList)
        {
           
            // Row height here comes from the report prefab, not the fixed 50 used for history;
            // with the single report row, the content height is the prefab height plus 10.
            Vector2 reportSize = new Vector2(reportCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta.x, reportPrefab.GetComponent<RectTransform>().sizeDelta.y);
            Debug.Log("count: " + reportList.Count);
            reportCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(reportSize.x, (reportSize.y + 10) * (reportList.Count));

            foreach (ReportObject report in reportList)
            {
                GameObject obj = Instantiate(reportPrefab);
                obj.transform.SetParent(reportCont.transform.GetChild(0).GetChild(0), false);
                // Unlike history rows, no local position, scale or name is set on report rows.
                obj.GetComponent<ReportItem_JJ>().UpdateReport(report);

               

               
            }

            reportloadingpanel.SetActive(false);
        }

        /// <summary>
        /// Selects which tab panel and button EnablePanel highlights.
        /// </summary>
        private enum PanelState {
            HISTORY,
            RESULT,
            RULES,
            REPORT
        }
    }
}
