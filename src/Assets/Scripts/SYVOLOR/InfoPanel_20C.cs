/*
 * Runs an info panel with four tabs: history, result, rules and report. Each tab switches the
 * visible panel and the tab sprites. For history and report it also builds a server URL, downloads
 * JSON in a coroutine and rebuilds the list rows. History flows through LoadData into the shared
 * game history list on Aptitude.GameController.Instance, and PrepareGameHistory then rebuilds one
 * HistoryItem_20C row per record while it sums totals. Report data flows through LoadReportData
 * into reportHistory as a single summary, and PrepareReport then rebuilds the report rows. Rows
 * always live under the first grandchild of each container, and each loading panel stays up until
 * its populate step or an error hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using SFSLitJson;

namespace SYVOLOR
{
    public class InfoPanel_20C : MonoBehaviour
    {
        /// <summary>
        /// Looked up again on every access, so this panel must sit somewhere under a Game20C
        /// object.
        /// </summary>
        private Game20C gameS
        {
            get
            {
                return GetComponentInParent<Game20C>();
            }
        }

        [Space]
        public Button closeBtn;

		[Header("Buttons")]
		public Button historyBtn;
		public Button resultBtn;
		public Button rulesBtn;
        public Button reportBtn;

		[Header("Sprite")]
		public Sprite enableBtnBg;
		public Sprite disableBtnBg;

		[Header("Panels")]
		public GameObject historyPanel;
		public GameObject resultPanel;
		public GameObject rulesPanel;
        public GameObject reportPanel;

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
	    public Text playTotalT;
		public Text wonTotalT;
		public Text endPTotalT;

        /// <summary>
        /// Set by LoadData to the number of 200-entry pages in the server's totalCount.
        /// </summary>
        public int totalPages = 0;
        public int currentpageNumber = 0;
        public int totalCurrentEntry = 0;
        public int currentOffset = 0;
        public List<GameUtil.ReportObject> reportHistory = new List<GameUtil.ReportObject>();

        public Button reportViewBtn;
        public Button reportPrintBtn;
        public CalendarController reportCalender0;
        public CalendarController reportCalender1;

        /// <summary>
        /// Chooses which tab EnablePanel shows and highlights.
        /// </summary>
        private enum PanelState
        {
            HISTORY,
            RESULT,
            RULES,
            REPORT
        }

        /// <summary>
        /// Listeners on the four tab buttons are cleared before adding, so each click runs its
        /// handler once. The view, print and close buttons are added to without clearing.
        /// </summary>
        void Awake()
        {
			historyBtn.onClick.RemoveAllListeners ();
			resultBtn.onClick.RemoveAllListeners ();
			rulesBtn.onClick.RemoveAllListeners ();
			reportBtn.onClick.RemoveAllListeners ();
            historyBtn.onClick.AddListener(() => { OnHistoryClicked(false); });
            resultBtn.onClick.AddListener (OnResultClicked);
            rulesBtn.onClick.AddListener (OnRuleClicked);
            reportBtn.onClick.AddListener (OnReportClicked);
            reportViewBtn.onClick.AddListener (OnViewReportPressed);
            reportPrintBtn.onClick.AddListener(OnPrintReport);
            // Close goes through the bool overload, which only deactivates the whole panel.
            closeBtn.onClick.AddListener(()=>{ EnablePanel(false);});
        }

        /// <summary>
        /// Selects the history tab and shows its loading panel. It then starts a download of this
        /// game's history for today, and the panel object is activated as well.
        /// </summary>
        public void OnHistoryClicked(bool useDate)
        {
            gameS.PlayMusic(GameUtil.Music.CHIPS);

            EnablePanel ( InfoPanel_20C.PanelState.HISTORY, true);

            historyloadingpanel.SetActive (true);
            // Both bounds are today's local midnight, counted in milliseconds since the Unix
            // epoch. For example, two days after the epoch gives 172800000.
            DateTime d0 = new DateTime(1970, 1, 1);
            DateTime d1 = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
            TimeSpan ts = d1 - d0;
            // The "####" format prints the whole milliseconds with no separators or decimals.
            var fromTime = ts.TotalMilliseconds.ToString("####");
            var endAt = ts.TotalMilliseconds.ToString("####");
            Debug.Log(fromTime+" "+endAt);
            historyloadingpanel.SetActive(true);

            // The user name is URL-escaped, while the game ID and times are appended as they are.
            string url = Aptitude.GameController.baseURL + "gameHistory.php?username="
                        + WWW.EscapeURL(Aptitude.GameController.Instance.userName)
                        + "&gameName=" + gameS.gameID
                        + "&fromDate=" + fromTime
                        + "&toDate=" + endAt;

            Debug.Log (url);

            WWW my_url = new WWW(url);
            StartCoroutine (LoadData (my_url));
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Only switches tabs; no data is fetched for results.
        /// </summary>
        void OnResultClicked()
		{
            gameS.PlayMusic(GameUtil.Music.CHIPS);

            EnablePanel ( InfoPanel_20C.PanelState.RESULT, true);
        }

		/// <summary>
		/// Only switches tabs; no data is fetched for rules.
		/// </summary>
		void OnRuleClicked()
		{
            gameS.PlayMusic(GameUtil.Music.CHIPS);

            EnablePanel ( InfoPanel_20C.PanelState.RULES, true);
        }

		/// <summary>
		/// Works like the history request but asks for the player summary without a game name, and
		/// hands the response to LoadReportData.
		/// </summary>
		void OnReportClicked()
        {
            gameS.PlayMusic(GameUtil.Music.CHIPS);

			EnablePanel (InfoPanel_20C.PanelState.REPORT, true);
            
            reportloadingpanel.SetActive (true);
            DateTime d0 = new DateTime(1970, 1, 1);
            DateTime d1 = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
            TimeSpan ts = d1 - d0;
            var fromTime = ts.TotalMilliseconds.ToString("####");
            var endAt = ts.TotalMilliseconds.ToString("####");

            string url = Aptitude.GameController.baseURL + "playerGames.php?username="
                        + WWW.EscapeURL(Aptitude.GameController.Instance.userName)
                        + "&fromDate=" + fromTime
                        + "&toDate=" + endAt;
            
            WWW my_url = new WWW(url);
            StartCoroutine(LoadReportData (my_url));
            gameObject.SetActive(true);
		}

        /// <summary>
        /// Reloads the report for the range picked in the two calendars. View and print stay
        /// disabled until LoadReportData finishes or fails, so a second request can't be started
        /// meanwhile.
        /// </summary>
        public void OnViewReportPressed()
        {
            gameS.PlayMusic(GameUtil.Music.INFO_BTN);
            reportViewBtn.interactable = false;
            reportPrintBtn.interactable = false;

            // Hides the first child of each calendar before the request is sent.
            reportCalender0.transform.GetChild(0).gameObject.SetActive(false);
            reportCalender1.transform.GetChild(0).gameObject.SetActive(false);

            // The dates are sent in whatever string form the calendars hold, URL-escaped.
            string fromTime = reportCalender0.date;
            string endAt = reportCalender1.date;

            string url = string.Empty;

            url = Aptitude.GameController.baseURL + "playerGames.php?username="
                        + WWW.EscapeURL(Aptitude.GameController.Instance.userName)
                        + "&fromDate=" + WWW.EscapeURL(fromTime)
                        + "&toDate=" + WWW.EscapeURL(endAt);


            WWW my_url = new WWW(url);
            StartCoroutine(LoadReportData(my_url));
        }

        void OnPrintReport()
        {

        }

        /// <summary>
        /// Polls once per frame until the request is finished.
        /// </summary>
        IEnumerator LoadReportData(WWW url)
        {
			while (!url.isDone) {
				yield return null;
			}
            

			// On error the loading panel is hidden and both buttons are re-enabled, and the
			// previous report rows stay in place.
			if (!string.IsNullOrEmpty(url.error))
			{
				reportloadingpanel.SetActive(false);
				reportViewBtn.interactable = true;
				reportPrintBtn.interactable = true;
				url.Dispose();
				yield break;
			}
			string data = ResponseText (url);
			url.Dispose();
			JsonData itemData = JsonMapper.ToObject (data);

			// reportHistory only ever holds the single latest summary.
			reportHistory.Clear ();

            
            // The row is stamped with today's local date, not with the requested range.
            string date = System.DateTime.Now.ToString(@"dd-MM-yyyy");

            // These casts need integer JSON values. An exception here ends the coroutine before
            // the buttons are re-enabled and the loading panel is hidden.
            double pChips = (int)itemData["playedChips"];
            double wChips = (int)itemData["winChips"];
            double claim = (int)itemData["claimedChips"];
            double unclaim = (int)itemData["unClaimedChips"];
            double sPoints = (int)itemData["stokezPoints"];
            double ntp = (int)itemData["ntp"];

			reportHistory.Add (new GameUtil.ReportObject (date,pChips, wChips, claim, unclaim, sPoints, ntp));

            PrepareReport();

            reportViewBtn.interactable = true;
            reportPrintBtn.interactable = true;
        }

        void PrepareReport()
        {
		    ClearReportObjects (reportCont);
		    PopulateReport (reportHistory);
        }

        /// <summary>
        /// Destroy takes effect at the end of the frame, so old rows still exist while the next
        /// populate call runs.
        /// </summary>
        void ClearReportObjects(GameObject reportContainer)
        {
		    foreach (Transform child in reportContainer.transform.GetChild (0).GetChild (0)) {
			    Destroy (child.gameObject);
		    }
        }

        void PopulateReport(List<GameUtil.ReportObject> reportList)
		{
			// Width comes from the rows container and height from the report prefab.
			Vector2 gameHistorysize = new Vector2 (reportCont.transform.GetChild (0).GetChild (0).GetComponent<RectTransform> ().sizeDelta.x, reportPrefab.GetComponent<RectTransform> ().sizeDelta.y);
			
            Debug.Log ("count: " + reportList.Count);
            // Content height is (row height + 10) × rows; for example, a 40-pixel prefab with one
            // row gives 50.
            reportCont.transform.GetChild (0).GetChild (0).GetComponent<RectTransform> ().sizeDelta = new Vector2 (gameHistorysize.x, (gameHistorysize.y + 10) * reportList.Count);

			foreach (GameUtil.ReportObject history in reportList) {
				GameObject historyItem = Instantiate (reportPrefab);
				historyItem.transform.SetParent (reportCont.transform.GetChild (0).GetChild (0), false);
				// The report prefab must carry a ReportItem_JJ component.
				historyItem.GetComponent<ReportItem_JJ> ().UpdateReport (history);
			}
            reportloadingpanel.SetActive (false);
        }

        #region Game History
		IEnumerator LoadData(WWW url)
		{
			while (!url.isDone) {
				yield return null;
			}
            
			// On failure only the loading panel is hidden; the old rows and the shared history
			// list are left untouched.
			if (!string.IsNullOrEmpty(url.error))
			{
				historyloadingpanel.SetActive(false);
				url.Dispose();
				yield break;
			}
			string data = ResponseText (url);
			url.Dispose();
			JsonData itemData = JsonMapper.ToObject (data);

		   	// The shared history list is rebuilt from scratch on each successful load.
		   	Aptitude.GameController.Instance.gameHistory.Clear ();

            totalCurrentEntry = 0;
            JsonData entries = itemData["data"];
			int totalEntrys = (int)itemData["totalCount"];
            totalPages = 0;

            Debug.Log(totalEntrys+" total entrys");

            // Counts 200-entry pages, rounding up: 450 gives 3, 400 gives 2 and 0 gives 0.
            while (totalEntrys>200)
            {
				totalPages++;
                totalEntrys -= 200;
            }
            if (totalEntrys > 0)
                totalPages++;


            // Only the entries actually present in data are parsed, whatever totalCount says.
            for ( int i = 0; i < entries.Count; i ++)  
			{
				int playedChips = (int)entries[i]["playedChips"];
				int winChips = (int)entries[i]["winChips"];
				int gameNumber = (int)entries[i]["gameId"];
				int bonusSpinValue = (int)entries [i] ["bonusSpinVal"];
				string luckyNo = (string)entries [i] ["luckyNo"];
				
				List<GameUtil.Bets> singleBets = new List<GameUtil.Bets>();
				List<GameUtil.Bets> doubleBets = new List<GameUtil.Bets>();
				List<GameUtil.Bets> tripleBets = new List<GameUtil.Bets>();

				// Inserts gameIDMark in the middle of the number, with an odd extra digit going to
				// the second half. For example, 12345 becomes 12, then the mark, then 345.
				string gameId = gameNumber.ToString ();
				int length = gameId.Length / 2;
				string firstHalf = gameId.Substring (0, length);
				string secondHalf = gameId.Substring (length, gameId.Length - length);
				gameId = firstHalf + gameS.gameIDMark + secondHalf;

				for (int j = 0; j < entries [i] ["bets"].Count; j++) {
					string g = (string)entries [i] ["bets"] [j] ["seatNo"];
					int c = (int)entries [i] ["bets"] [j] ["chips"];
					double p = (double)entries [i] ["bets"] [j] ["prize"];

					GameUtil.Bets bets = new GameUtil.Bets (g, c, p);

					// Bets are grouped by the length of seatNo, and any other length is dropped.
					if (g.Length == 1) {
						singleBets.Add (bets);
					} else if (g.Length == 2) {
						doubleBets.Add (bets);
					} else if (g.Length == 3) {
						tripleBets.Add (bets);
					}
				}

				// Each group is sorted by seatNo, so the rows list seats in order.
				singleBets.Sort (delegate(GameUtil.Bets x, GameUtil.Bets y) {
					return x.seatNo.CompareTo (y.seatNo);
				});
				doubleBets.Sort (delegate(GameUtil.Bets x, GameUtil.Bets y) {
					return x.seatNo.CompareTo (y.seatNo);
				});
				tripleBets.Sort (delegate(GameUtil.Bets x, GameUtil.Bets y) {
					return x.seatNo.CompareTo (y.seatNo);
				});

				List<GameUtil.GroupBets>groupBets = new List<GameUtil.GroupBets>();

				for (int k = 0; k < entries[i]["groupBets"].Count; k++) 
				{
					string g = (string)entries[i]["groupBets"][k]["group"];
					string ss = (string)entries[i]["groupBets"][k]["seatNo"];
					int cc = (int)entries[i]["groupBets"][k]["chips"];

					// The group prize goes through an int cast, so it must be an integer in the
					// JSON, unlike the per-bet prize read as double.
					double pp = (int)entries[i]["groupBets"][k]["prize"];

					GameUtil.GroupBets groupBet = new GameUtil.GroupBets(g,ss,cc,pp);
					groupBets.Add (groupBet);
				}

				GameUtil.GameHistory history = new GameUtil.GameHistory(playedChips, winChips, gameId, bonusSpinValue, luckyNo, singleBets, doubleBets, tripleBets, groupBets);
				Aptitude.GameController.Instance.gameHistory.Add (history);
			}
            PrepareGameHistory();
		}

		void PrepareGameHistory()
		{
			ClearGameHistory (gameHistoryCont);
			PopulateGameHistory (Aptitude.GameController.Instance.gameHistory);
		}

		void ClearGameHistory(GameObject gameHistoryContainer)
		{
			foreach (Transform child in gameHistoryContainer.transform.GetChild (0).GetChild (0)) {
				Destroy (child.gameObject);
			}
		}

		/// <summary>
		/// Rows are numbered from 1. endP sums played minus won per game; for example, played 100
		/// won 30 plus played 50 won 80 gives 70 - 30 = 40.
		/// </summary>
		void PopulateGameHistory(List<GameUtil.GameHistory> gameHistoryList)
		{
			int count = 0;
			int playTotal = 0;
			int wonTotal = 0, endP = 0, total = 0;

			// Content sizing uses a fixed row height of 50 rather than the prefab's height.
			Vector2 gameHistorysize = new Vector2 (gameHistoryCont.transform.GetChild (0).GetChild (0).GetComponent<RectTransform> ().sizeDelta.x, 50);

			Debug.Log ("count: " + gameHistoryList.Count);

			gameHistoryCont.transform.GetChild (0).GetChild (0).GetComponent<RectTransform> ().sizeDelta = new Vector2 (gameHistorysize.x, (gameHistorysize.y + 10) * gameHistoryList.Count);

			foreach (GameUtil.GameHistory history in gameHistoryList) 
			{
				GameObject historyItem = Instantiate (historyPrefab);
				historyItem.transform.SetParent (gameHistoryCont.transform.GetChild (0).GetChild (0), false);
				historyItem.GetComponent<HistoryItem_20C> ().UpdateHistory (count+1, history);

				playTotal += history.playedChips;
				wonTotal += history.winChips;
				total = history.playedChips - history.winChips;
				endP += total;

				historyItem.name = count + "H";
				// Scale is reset, and each row is placed at x 50 and y -(index × row height +
				// index × 10). For example, index 2 with 50-pixel rows lands at -120.
				historyItem.transform.GetComponent<RectTransform>().localScale = new Vector3(1f,1f,1f);
				historyItem.transform.localPosition = new Vector3(50, -(count * historyItem.GetComponent<RectTransform> ().sizeDelta.y + (count * 10)), 0);
				count++;
			}
			// The total labels are optional, and unassigned ones are skipped.
			if (playTotalT)
				playTotalT.text = playTotal.ToString ();
			if (wonTotalT)
				wonTotalT.text = wonTotal.ToString ();
			if (endPTotalT)
				endPTotalT.text = endP.ToString ();
			historyloadingpanel.SetActive (false);
		}
        #endregion

        /// <summary>
        /// Returns a placeholder string while the request is unfinished; both callers wait for
        /// isDone first.
        /// </summary>
        string ResponseText(WWW url)
        {	
			if (url.isDone) {
				return url.text;
			} else {
				return "not loaded";
			}
		}

        /// <summary>
        /// Hides all four panels and dims all four tab sprites, then turns on only the chosen pair.
        /// With enable false the tab is still highlighted but its panel stays hidden.
        /// </summary>
        void EnablePanel(PanelState panelState, bool enable)
        {
			historyPanel.SetActive (false);
			resultPanel.SetActive (false);
			rulesPanel.SetActive (false);
            reportPanel.SetActive(false);

			historyBtn.image.sprite = disableBtnBg;
			resultBtn.image.sprite = disableBtnBg;
			rulesBtn.image.sprite = disableBtnBg;
			reportBtn.image.sprite = disableBtnBg;

            switch (panelState) {
			case InfoPanel_20C.PanelState.HISTORY:
                    historyPanel.SetActive(enable);
                    historyBtn.image.sprite = enableBtnBg;
                    break;
                case InfoPanel_20C.PanelState.RESULT:
                    resultPanel.SetActive(enable);
                    resultBtn.image.sprite = enableBtnBg;
                    break;
                case InfoPanel_20C.PanelState.RULES:
                    rulesPanel.SetActive(enable);
                    rulesBtn.image.sprite = enableBtnBg;
                    break;
                case InfoPanel_20C.PanelState.REPORT:
                    reportPanel.SetActive(enable);
                    reportBtn.image.sprite = enableBtnBg;
                    break;
            }
        }

        /// <summary>
        /// Opening always lands on the history tab and starts a history download, while closing
        /// only deactivates the panel.
        /// </summary>
        internal void EnablePanel(bool enable)
        {
            this.gameObject.SetActive(enable);
            if (enable)
            {
                OnHistoryClicked(true);
            }
        }
    }
}
