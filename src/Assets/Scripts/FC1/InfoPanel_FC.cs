/*
 * Runs a tabbed info panel with history, result, rules and report tabs. Every tab switch goes
 * through EnablePanel(PanelState, bool), which hides all four panels and resets all four button
 * sprites before it shows one. The history and report tabs start a WWW request, then a coroutine
 * waits for it, parses the JSON with LitJson and clears and rebuilds the rows under the
 * container's first child's first child. History records go into the shared
 * GameController.Instance.gameHistory list; report rows go into this panel's reportHistory list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameUtil;
using SFSLitJson;

namespace FC1{
public class InfoPanel_FC : MonoBehaviour {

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

	/// <summary>
	/// Looked up among the parents on every access; calls such as PlayMusic need a GameFC on this
	/// object or above it.
	/// </summary>
	GameFC gameS{ get{return GetComponentInParent<GameFC> ();} }

    public List<ReportObject> reportHistory = new List<ReportObject>();

	/// <summary>
	/// RemoveAllListeners clears only listeners added from script, not persistent ones set in the
	/// Inspector.
	/// </summary>
	void Awake(){
		historyBtn.onClick.RemoveAllListeners ();
		resultBtn.onClick.RemoveAllListeners ();
		rulesBtn.onClick.RemoveAllListeners ();
        reportBtn.onClick.RemoveAllListeners();

		historyBtn.onClick.AddListener (()=> { OnHistoryClicked(false);});
		resultBtn.onClick.AddListener (OnResultClicked);
		rulesBtn.onClick.AddListener (OnRuleClicked);
        reportBtn.onClick.AddListener(OnReportClicked);

        reportViewBtn.onClick.AddListener(OnViewReportPressed);
        reportPrintBtn.onClick.AddListener(OnPrintReport);
		// Close goes through the bool overload, which deactivates the whole panel object.
		closeBtn.onClick.AddListener (()=> { EnablePanel (false);});
	}
		
	public void OnHistoryClicked (bool useDate) {
		gameS.PlayMusic (Music.CHIPS);
		EnablePanel (PanelState.HISTORY, true);
        historyloadingpanel.SetActive(true);
        // Both bounds become the milliseconds from 1970-01-01 to the start of today's local date,
        // so the request covers today only. For a date one day after the origin, TotalMilliseconds
        // is 86400000 and "####" formats it as "86400000". The subtraction ignores DateTimeKind,
        // so no time zone conversion happens.
        System.DateTime origin = new System.DateTime(1970, 1, 1);

        System.DateTime currentData = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);

        System.TimeSpan timeSpan = currentData - origin;

        string from = timeSpan.TotalMilliseconds.ToString("####");
        string to = timeSpan.TotalMilliseconds.ToString("####");
        Debug.Log(from + " " + to);

            historyloadingpanel.SetActive(true);
        // The query carries the user name, this game's gameID and the two date bounds.
        string url = Aptitude.GameController.baseURL + "gameHistory.php?username=" + Aptitude.GameController.Instance.userName + "&gameName=" + gameS.gameID + "&fromDate=" + from + "&toDate=" + to;

        Debug.Log(url);

        WWW www = new WWW(url);
        StartCoroutine(LoadData(www));
		gameObject.SetActive (true);
	}

	void OnResultClicked () {
		gameS.PlayMusic (Music.CHIPS);
		EnablePanel (PanelState.RESULT, true);
	}

    /// <summary>
    /// Polls once per frame until the request finishes. On an error it hides the loading panel and
    /// re-enables the view and print buttons, which OnViewReportPressed disabled.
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
        // LitJson's (int) cast throws if a field does not parse as a JSON integer; the coroutine
        // then stops, leaving the loading panel shown and the buttons disabled.
        JsonData Data = JsonMapper.ToObject(data);

        // The list is replaced by one summary entry. Its date is today's local date as dd-MM-yyyy,
        // not the range that was requested.
        reportHistory.Clear();
        {
            string date = System.DateTime.Now.ToString("dd-MM-yyyy");
            double playedChips = (int)Data["playedChips"];
            double winChips = (int)Data["winChips"];
            double claimedChips = (int)Data["claimedChips"];
            double unClaimedChips = (int)Data["unClaimedChips"];
            double stokezPoints = (int)Data["stokezPoints"];
            double ntp = (int)Data["ntp"];

            reportHistory.Add(new ReportObject(date, playedChips, winChips, claimedChips, unClaimedChips, stokezPoints, ntp));     
        }

        PrepareReport();

        // The buttons come back only after the rows are rebuilt, so a second request cannot start
        // while one is loading.
        reportViewBtn.interactable = true;
        reportPrintBtn.interactable = true;
    }

    void PrepareReport()
    {
        //Clear objects
        ClearReportObjects(reportCont);

        //add the history in the objects
        PopulateReport(reportHistory);
    }

    void ClearReportObjects(GameObject reportContainer)
    {
        // Destroy is deferred to the end of the frame, so removing children while this loop
        // iterates them is fine. The old rows still exist while PopulateReport adds the new ones
        // in the same frame.
        foreach (Transform child in reportContainer.transform.GetChild(0).GetChild(0))
        {
            Destroy(child.gameObject);
        }
    }

    void PopulateReport(List<ReportObject> reportList)
    {
        // Keeps the content's width and takes one row's height from the prefab.
        Vector2 size = new Vector2(reportCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta.x, reportPrefab.GetComponent<RectTransform>().sizeDelta.y);
        
        Debug.Log("count: " + reportList.Count);

        // Content height is (row height + 10) per row; for example, a 40-high prefab and 3 rows
        // give 150. Row positions are not set here.
        reportCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(size.x, (size.y+10) * reportList.Count);
        
        foreach (ReportObject history in reportList)
        {
            GameObject child = Instantiate(reportPrefab);
            // Passing false keeps the prefab's local position, rotation and scale under the new
            // parent.
            child.transform.SetParent(reportCont.transform.GetChild(0).GetChild(0), false);
            // The report prefab must carry a ReportItem_JJ component.
            child.GetComponent<ReportItem_JJ>().UpdateReport(history);
        }
        reportloadingpanel.SetActive(false);
    }

    /// <summary>
    /// Fetches a report for the date range picked in the two calendars. The date strings go into
    /// the URL exactly as the calendars hold them.
    /// </summary>
    public void OnViewReportPressed()
    {
        gameS.PlayMusic(Music.INFO_BTN);
        // Stays disabled until LoadReportData finishes, whether it succeeds or fails.
        reportViewBtn.interactable = false;
        reportPrintBtn.interactable = false;

        // Hides the first child of each calendar before the request starts.
        reportCalender0.transform.GetChild(0).gameObject.SetActive(false);
        reportCalender1.transform.GetChild(0).gameObject.SetActive(false);


        string fromDate = reportCalender0.date;

        string toDate = reportCalender1.date;

        string url = string.Empty;

        url = Aptitude.GameController.baseURL + "playerGames.php?username=" + Aptitude.GameController.Instance.userName + "&fromDate=" + fromDate + "&toDate=" + toDate;
        WWW www = new WWW(url);
        StartCoroutine(LoadReportData(www));
    }

    /// <summary>
    /// Opens the report tab and requests today's report, with both bounds computed the same way as
    /// in OnHistoryClicked.
    /// </summary>
    void OnReportClicked(){
		gameS.PlayMusic (Music.CHIPS);
		EnablePanel (PanelState.REPORT, true);
        reportloadingpanel.SetActive(true);

        System.DateTime origin = new System.DateTime(1970, 1, 1);

        System.DateTime currentData = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
        System.TimeSpan timeSpan = currentData - origin;

        string fromDate = timeSpan.TotalMilliseconds.ToString("####");
        string toDate = timeSpan.TotalMilliseconds.ToString("####");

        string url = Aptitude.GameController.baseURL + "playerGames.php?username=" + Aptitude.GameController.Instance.userName + "&fromDate=" + fromDate + "&toDate=" + toDate;

        WWW www = new WWW(url);
        StartCoroutine(LoadReportData(www));
        gameObject.SetActive(true);
    }

	void OnRuleClicked () {
		gameS.PlayMusic (Music.CHIPS);
		EnablePanel (PanelState.RULES, true);
	}

    void OnPrintReport()
	{

    }

	/// <summary>
	/// Returns "not loaded" while the request is still running. Both coroutines call this only
	/// after isDone, so they get the response text.
	/// </summary>
	string ResponseText(WWW url){
		return (url.isDone ? url.text : "not loaded" );
	}

	/// <summary>
	/// Waits for the history request, then rebuilds the shared history list and the rows in one go.
	/// On an error only the loading panel is hidden.
	/// </summary>
	IEnumerator LoadData(WWW url){
		while (!url.isDone) {
			yield return null;		// wait while the page is not totally loaded
		}
        
		if (!string.IsNullOrEmpty(url.error)) {
			historyloadingpanel.SetActive(false);
			url.Dispose();
			yield break;
		}
		string data = ResponseText (url);
		url.Dispose();
		JsonData Data = JsonMapper.ToObject (data);

		// Clears the shared list before refilling it. There is no yield until PrepareGameHistory,
		// so no other frame ever sees it half filled.
		Aptitude.GameController.Instance.gameHistory.Clear ();
		totalCurrentEntry = 0;
		JsonData list = Data ["data"];
		int totalEntrys = (int)Data ["totalCount"];
        totalPages = 0;

        Debug.Log(totalEntrys + " total entrys");

        // GET TOTAL PAGES BASED ON TOTAL ENTRYS
        while (totalEntrys > 200) {
			totalPages++;
			totalEntrys -= 200;
		}

        if (totalEntrys > 0){
			totalPages++;
		}
		for (int i = 0; i < list.Count; i++) {
			int playedChips = (int)list [i] ["playedChips"];
			int winChips = (int)list [i] ["winChips"];
			int gameNumber = (int)list [i] ["gameId"];
            // The (int) and (string) casts throw if a field has a different JSON type. This also
            // holds for the (double) prize casts below, which need a JSON double, not an integer
            // literal.
            int bonusSpinValue = (int)list[i]["bonusSpinVal"];
            string luckyNo = (string)list[i]["luckyNo"];
            List<Bets> singleBets = new List<Bets> ();
			List<Bets> doubleBets = new List<Bets> ();
			List<Bets> tripleBets = new List<Bets> ();
            
			// Splits the numeric ID in half and puts gameS.gameIDMark between the halves. 12345
			// has length 5 and leng 2, so it becomes "12" + mark + "345".
			string gameId = gameNumber.ToString ();
			int leng = gameId.Length / 2;
			string firstHalf = gameId.Substring (0, leng);
			string secondHalf = gameId.Substring (leng, gameId.Length - leng);
			gameId = firstHalf +gameS.gameIDMark+ secondHalf;
			for (int j = 0; j < list [i] ["bets"].Count; j++) {
				string betSeatNo = (string)list [i] ["bets"] [j] ["seatNo"];
				int chips = (int)list [i] ["bets"] [j] ["chips"];
				double prize = (double)list [i] ["bets"] [j] ["prize"];
				Bets bet = new Bets (betSeatNo, chips, prize);
				// Bets go into buckets by seatNo length: 1, 2 or 3 characters. A seatNo of any
				// other length is dropped.
				if (betSeatNo.Length == 1)
                {
					singleBets.Add (bet);
				} else if (betSeatNo.Length == 2){
					doubleBets.Add (bet);
				} else if (betSeatNo.Length == 3){
					tripleBets.Add (bet);
				}
            }

			// Each bucket holds seat numbers of one length, so string order matches numeric order
			// for digit-only seats.
			singleBets.Sort (delegate(Bets x, Bets y) {
				return x.seatNo.CompareTo (y.seatNo);
			});
			doubleBets.Sort (delegate(Bets x, Bets y) {
				return x.seatNo.CompareTo (y.seatNo);
			});
			tripleBets.Sort (delegate(Bets x, Bets y) {
				return x.seatNo.CompareTo (y.seatNo);
			});
			List<GroupBets> groupBets = new List<GroupBets> ();
			// Group bets keep the order of the response.
			for (int j = 0; j < list [i] ["groupBets"].Count; j++) {
				string group = (string)list [i] ["groupBets"] [j] ["group"];
				string groupBetSeatNo = (string)list [i] ["groupBets"] [j] ["seatNo"];
				int chips = (int)list [i] ["groupBets"] [j] ["chips"];
				double prize = (double)list [i] ["groupBets"] [j] ["prize"];
				GroupBets groupBet = new GroupBets (group, groupBetSeatNo, chips, prize);
				groupBets.Add (groupBet);
			}
			GameHistory history = new GameHistory (playedChips, winChips, gameId, bonusSpinValue, luckyNo, singleBets, doubleBets, tripleBets, groupBets);
			Aptitude.GameController.Instance.gameHistory.Add (history);
		}
		PrepareGameHistory ();


    }


	void PrepareGameHistory () {
		//Clear objects
		ClearGameHistory (gameHistoryCont);

		//add the history in the objects
		PopulateGameHistory (Aptitude.GameController.Instance.gameHistory);
    }

	/// <summary>
	/// Destroys every row under the container's first child's first child; Destroy takes effect at
	/// the end of the frame.
	/// </summary>
	void ClearGameHistory (GameObject gameHistoryContainer) {
		foreach (Transform child in gameHistoryContainer.transform.GetChild(0).GetChild(0)) {
			Destroy (child.gameObject);
		}
	}
    

	void PopulateGameHistory (List<GameHistory> gameHistoryList)
	{
		int sNo = 0;
		int totalPlayAmount = 0, totalWinAmount = 0, totalEndAmount = 0;
		// Row height is fixed at 50 here, not taken from the prefab, with 10 of spacing per row.
		Vector2 size = new Vector2(gameHistoryCont.transform.GetChild (0).GetChild (0).GetComponent<RectTransform> ().sizeDelta.x, 50);
		Debug.Log ("count: " + gameHistoryList.Count);
		// Content height is 60 per record; 4 records give 240.
		gameHistoryCont.transform.GetChild (0).GetChild (0).GetComponent<RectTransform> ().sizeDelta = new Vector2 (size.x, (size.y + 10) * gameHistoryList.Count);
		foreach (GameHistory gh in gameHistoryList) 
		{
			GameObject child = Instantiate (historyPrefab);
			child.transform.SetParent(gameHistoryCont.transform.GetChild(0).GetChild(0),false);
			// Serial numbers shown to the player start at 1, while sNo itself starts at 0.
			child.GetComponent<HistoryItem_FC> ().UpdateHistory (sNo + 1, gh);
			totalPlayAmount += gh.playedChips;
			totalWinAmount += gh.winChips;
			// endAmt is the played chips minus the won chips; for example, 100 played and 30 won
			// add 70 to the total.
			int endAmt = gh.playedChips - gh.winChips;
			totalEndAmount += endAmt;
			child.name = sNo+"H";
			child.GetComponent<RectTransform> ().localScale = new Vector3 (1, 1, 1);
			// Each row is placed by hand at x 50, stacked downward. With a 50-high row, the third
			// row (sNo 2) sits at y -120.
			child.transform.localPosition = new Vector3 (50, -(sNo * child.GetComponent<RectTransform> ().sizeDelta.y + sNo * 10), 0);
			sNo++;
		}
		// Each total is written only if its Text field is assigned; Unity's null check covers
		// unassigned fields.
		if(playTotalT)playTotalT.text = totalPlayAmount.ToString ();
		if(wonTotalT)wonTotalT.text = totalWinAmount.ToString ();
		if(endPTotalT)endPTotalT.text = totalEndAmount.ToString ();
            historyloadingpanel.SetActive(false);
    }

	/// <summary>
	/// With enable false, every panel stays hidden, yet the chosen tab's button still gets the
	/// enabled sprite.
	/// </summary>
	void EnablePanel (PanelState panelState, bool enable) {
		historyPanel.SetActive (false);
		resultPanel.SetActive (false);
		rulesPanel.SetActive (false);
        reportPanel.SetActive (false);
		historyBtn.image.sprite = disableBtnBg;
		resultBtn.image.sprite = disableBtnBg;
		rulesBtn.image.sprite = disableBtnBg;
        reportBtn.image.sprite = disableBtnBg;

		switch (panelState) {
		case PanelState.HISTORY:
			historyPanel.SetActive (enable);
			historyBtn.image.sprite = enableBtnBg;
			break;
		case PanelState.RESULT:
			resultPanel.SetActive (enable);
			resultBtn.image.sprite = enableBtnBg;
			break;
		case PanelState.RULES:
			rulesPanel.SetActive (enable);
			rulesBtn.image.sprite = enableBtnBg;
			break;
        case PanelState.REPORT:
            reportPanel.SetActive(enable);
            reportBtn.image.sprite = enableBtnBg;
            break;
		}
	}

	/// <summary>
	/// Opening the panel always lands on the rules tab, which also plays the chips sound.
	/// </summary>
	internal void EnablePanel (bool enable) {
		gameObject.SetActive (enable);
		if (enable) {
			OnRuleClicked ();
		}
	}

	enum PanelState {
		HISTORY, RESULT, RULES, REPORT
	}
    public Text playTotalT;
    public Text wonTotalT;
    public Text endPTotalT;
    /// <summary>
    /// Set by LoadData to the page count derived from totalCount.
    /// </summary>
    public int totalPages;
    public int currentpageNumber;
    public int totalCurrentEntry;
    public int currentOffset;
    public Button reportViewBtn;
    public Button reportPrintBtn;
    /// <summary>
    /// The two calendars supply the from and to date strings for OnViewReportPressed.
    /// </summary>
    public CalendarController reportCalender0;
    public CalendarController reportCalender1;
}
}
