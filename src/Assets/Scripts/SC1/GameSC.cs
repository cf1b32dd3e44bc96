/*
 * Runs one round-based betting table in Unity. It keeps the player's per-seat stakes in
 * seatBetDict and the round's running stake in inPlay, and it moves chips to and from the balance
 * held on GameController.Instance. Control passes through ChangeState: INITIATED wires the buttons
 * and resets the board, and a countdown coroutine ticks gameTime down, switching to STOP_BETTING
 * at five seconds. Server responses then start the spin and, once SpinComplete runs, the result.
 * SHOWING_RESULT goes back to COUNTDOWN and reopens betting one second later. Bet actions are
 * checked and applied locally, and SendAllBetRequest and SendCurrentTimeRequest are the methods
 * here that send extension requests.
 */
using Aptitude;
using Sfs2X.Entities.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SC1
{
	[RequireComponent(typeof(AudioManager_SC))]
	public class GameSC : MonoBehaviour, GameUtil.GameCentre
	{

		/// <summary>
		/// The component is fetched with GetComponent on every access. The RequireComponent
		/// attribute above keeps an AudioManager_SC on the same GameObject for this lookup to find.
		/// </summary>
		internal AudioManager_SC audioManager { get { return GetComponent<AudioManager_SC>(); } }

		/// <summary>
		/// Read by the request methods, which act only in COUNTDOWN, by StartCountdown's loop
		/// condition, and by PlayMusic, which stays silent while INITIATED.
		/// </summary>
		GameUtil.GameState gameState;
		public GameUtil.GameDeviceType deviceType;
		/// <summary>
		/// Set to SESSION when betting opens or the game initialises, and to SPINNING once a lucky
		/// number arrives.
		/// </summary>
		GameUtil.GameSpinState gameSpinState;
		public GameUtil.InfoPanelType infoPanelType;

		[Header("Wheel Components")]
		public WheelController_SC wheelController;

		[Header("Button Components")]
		public Button_SC[] betButton;
		public GroupBtn_SC[] rowButton;
		public GroupBtn_SC[] columnButton;
		[Space]
		public GameObject chipVPrefab;
		[Space]
		public Transform betBtnContainer_L;
		public Transform betBtnContainer_R;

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
		public Button betBtn;

		[Space]
		public Sprite btnSprite;

		[Space]
		[Header("Bet Chips")]
		public BetChipController_SC betChipsController;

		[Space]
		[Header("Timer Components")]
		[Range(0, 180)]
		public float gameTime;

		/// <summary>
		/// Divisor for the timer fill in UpdateTimer. InitGame sets it to 90 regardless of the
		/// inspector value.
		/// </summary>
		public int totalGameTime;
		public string gameName;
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
		public Text winLabelTxt;
		public Text winTxt;
		public Text balanceTxt;
		public Text roomIDTxt;

		[Space]
		[Header("StatusMsg")]
		public InstructionPanel_SC instructionPanel;

		[Space]
		public ScoreCard_SC scoreCard;

		[Space]
		public GameObject buttonBlocker;

		[Space]
		[Header("Info Components")]
		public Transform infoLayer;
		public Windialog_SC winDialog;
		public InfoPanel_SC infoPanel;

		/// <summary>
		/// Chips staked this round and not yet settled. Most bet paths subtract an amount from
		/// balance and add the same amount here, so the two move together.
		/// </summary>
		int inPlay;

		public int gameTimeR { get { return (int)gameTime; } }
		public string gameNameR { get { return gameName; } }

		/// <summary>
		/// Inserted into the middle of the displayed room id by UpdateRoomID.
		/// </summary>
		public string gameIDMark;

		[HideInInspector]
		public string nextSpin, nextSpinHis, ticketID;

		public GameObject balanceAnim;

		public bool bonusSpin;
		public int bonusValue;

		/// <summary>
		/// winTotal, totalWinAmount and winNumer are stored before the spin starts and read later
		/// when SHOWING_RESULT runs.
		/// </summary>
		GameUtil.TotalWinAmount winTotal;
		int totalWinAmount;
		string winNumer;

		[Space]
		private readonly object lock_ = new object();
		/// <summary>
		/// Keyed by position in the server's history list, with 0 being the first entry received.
		/// </summary>
		Dictionary<int, GameUtil.SpinHistory> spinHistoryDict = new Dictionary<int, GameUtil.SpinHistory>();

		/// <summary>
		/// Filled by InitSec1BetSlots with two-digit seat names. It is the pool that random bets
		/// for section 1 draw from.
		/// </summary>
		public List<string> section1Slots = new List<string>();



		[Space]
		internal static List<Button_SC> betButtons = new List<Button_SC>();
		public static List<GroupBtn_SC> grpBetButtons = new List<GroupBtn_SC>();
		/// <summary>
		/// Seat name to the total chips on that seat this round. SendAllBetRequest builds the
		/// outgoing bets from this dictionary.
		/// </summary>
		public Dictionary<string, int> seatBetDict = new Dictionary<string, int>();
		/// <summary>
		/// Snapshot of an earlier round's seats. Repeat replays it through SendRebetRequest, and
		/// ValidateRebet checks its total.
		/// </summary>
		public Dictionary<string, int> previousBetDict = new Dictionary<string, int>();
		/// <summary>
		/// Keyed by the GameObject name of a group button. SendAllBetRequest looks each key up and
		/// expands it into that group's ConnectButtons.
		/// </summary>
		public Dictionary<string, int> groupBetDict = new Dictionary<string, int>();
		public Dictionary<string, int> previousGroupBet = new Dictionary<string, int>();
		public LinkedList<GameUtil.MultiBet> multiBetHistory = new LinkedList<GameUtil.MultiBet>();

		/// <summary>
		/// Per-seat caps chosen by seat-name length: one, two or three characters select the
		/// single, double and triple limit. Random and double bets use them; UpdateInitResponse
		/// sets them.
		/// </summary>
		int singleBetLimit;
		int doubleBetLimit;
		int tripleBetLimit;
		public Text currentTime;

		public Text gameVersion;

		public Button[] randButton;
		/// <summary>
		/// Number of seats picked by each random button, paired by index with randButton. It needs
		/// at least as many entries as there are buttons.
		/// </summary>
		private int[] randomBetValues = new int[] { 4, 6, 8, 10 };




		[Header("Printer Components")]
		public GameObject drawTimePanel;
		public Text drawTime;

		[Space]
		public Sprite rulesPage;

		/// <summary>
		/// When set and flagged hasData, WaitForGameOver applies it after the lucky draw starts.
		/// </summary>
		GameUtil.ResetData resetData;

		// Update is called once per frame
		void Update()
		{
			// Refreshes the clock text every frame. The "hh" and "tt" parts give a 12-hour time
			// with an AM/PM marker.
			currentTime.text = DateTime.Now.ToString("dd-MM-yyyy") + " " + DateTime.Now.ToString("hh:mm:ss tt");
		}

		/// <summary>
		/// Reads and writes pass straight through to GameController.Instance, so every balance
		/// change made here updates the shared value.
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

		public bool playerBonus
		{
			get
			{
				return GameController.Instance.playerBonus;
			}
			set
			{
				GameController.Instance.playerBonus = value;
			}
		}

		/// <summary>
		/// gameState is assigned before the switch, so methods called from inside a case already
		/// see the new state. SHOWING_RESULT relies on this when it nests a change to COUNTDOWN.
		/// </summary>
		void ChangeState(GameUtil.GameState gameS)
		{
			gameState = gameS;
			switch (gameS)
			{
				// PlayMusic is gated on gameState, so any sound requested while this case runs is
				// skipped.
				case GameUtil.GameState.INITIATED:
					gameSpinState = GameUtil.GameSpinState.SESSION;
					gameVersion.text = "V " + Application.version;

					switch (deviceType)
					{
						case GameUtil.GameDeviceType.NORMAL:
							betBtn.gameObject.SetActive(false);
							break;
						case GameUtil.GameDeviceType.PRINT:
							betBtn.gameObject.SetActive(true);
							break;
					}
					drawTimePanel.SetActive(false);

					audioManager.StopWheelSpin();

					infoPanel.EnablePanel(false);

					betButtons.Clear();
					grpBetButtons.Clear();
					balanceAnim.SetActive(false);
					// Each listener runs its handler and then plays a sound, so a click on Clear
					// both clears the board and plays the undo cue.
					clearBtn.onClick.AddListener(() => { OnClearBtnClick(); PlayMusic(GameUtil.Music.UNDO); });
					doubleBtn.onClick.AddListener(() => { OnDoubleBtnClick(); PlayMusic(GameUtil.Music.CHIPS); });
					repeatBtn.onClick.AddListener(() => { OnRepeatBtnClick(); PlayMusic(GameUtil.Music.CHIPS); });
					infoBtn.onClick.AddListener(() => { OnInfoBtnClick(); PlayMusic(GameUtil.Music.CHIPS); });
					betBtn.onClick.AddListener(() => { OnBetBtnClick(); PlayMusic(GameUtil.Music.CHIPS); });

					// Every action button starts disabled. EnableBettingState, the bet handlers
					// and ResetBetButtons re-enable them as bets appear.
					EnableGameButtons(GameUtil.ButtonType.INFO, false);
					EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
					EnableGameButtons(GameUtil.ButtonType.REPEAT, false);
					EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
					EnableGameButtons(GameUtil.ButtonType.BET, false);
					wheelController.Reset();

					InitButtonPanels();

					// The blocker covers the board until EnableBettingState removes it.
					EnableBlocker(true);

					InitSec1BetSlots();
					// Section 1 is passed, so every random button draws from section1Slots.
					InitRandomBetButton(randButton, randomBetValues, 1);

					scoreCard.Reset();
					betChipsController.ResetChips();
					betChipsController.SelectChip(0);
					UpdateInPlayChips(0);
					UpdateWinChips(0);
					EnableWinLabel(false);
					winDialog.DisablePanel();
					UpdateBalance(balance);
					UpdateStatusMsg(string.Empty);
					break;
				// Only the info panel and info button change here. The board is opened separately
				// by EnableBettingState, which reads the state this case sets.
				case GameUtil.GameState.COUNTDOWN:

					infoPanel.EnablePanel(false);
					EnableGameButtons(GameUtil.ButtonType.INFO, true);

					break;
				case GameUtil.GameState.STOP_BETTING:
					// In PRINT mode the whole stake goes back to balance and the seats are
					// cleared. In NORMAL mode the bets stay in place so UpdateStopBettingResponse
					// can still send them.
					switch (deviceType)
					{
						case GameUtil.GameDeviceType.NORMAL:
							break;
						case GameUtil.GameDeviceType.PRINT:
							balance += inPlay;
							seatBetDict.Clear();
							inPlay = 0;
							UpdateInPlayChips(inPlay);
							UpdateBalance(balance);
							Clear();
							break;
					}
					PlayMusic(GameUtil.Music.NO_MORE_BET);
					infoPanel.EnablePanel(false);
					EnableBlocker(true);
					// Passes true to every registered single and group button, then locks their
					// input fields.
					DisablePlay(true);
					DisableInputFields();
					SwitchSpritePlayWin(false);

					EnableGameButtons(GameUtil.ButtonType.INFO, false);
					EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
					EnableGameButtons(GameUtil.ButtonType.REPEAT, false);
					EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
					break;


				case GameUtil.GameState.SPINNING:
					wheelController.highlight.ResetResult();

					break;

				case GameUtil.GameState.SHOWING_RESULT:

					EnableWinLabel(true);

					scoreCard.ShowSpinHistory(spinHistoryDict);

					GameObject winningButton = null;

					// The winning seat is found by its name as a child of the left container
					// first, then of the right one.
					if (betBtnContainer_L.transform.Find(winNumer) != null)
					{

						winningButton = betBtnContainer_L.transform.Find(winNumer).gameObject;


					}
					else
					{

						winningButton = betBtnContainer_R.transform.Find(winNumer).gameObject;
					}

					winningButton.transform.GetChild(0).GetComponent<BtnSpriteChange_SC>().PlayAnimation();

					if (winTotal.singleWin > 0)
					{
					}



					wheelController.highlight.ShowResult(2, totalWinAmount);

					if (totalWinAmount > 0)
					{
						UpdateStatusMsg(Constants_SC.YOU_WIN);

						SwitchSpritePlayWin(true);
						PlayMusic(GameUtil.Music.WIN);
						winDialog.SetWinData(totalWinAmount, winTotal);
					}

					UpdateBalance(balance);
					UIManager.Instance.header.EnableCloseGameBtn(true);
					EnableGameButtons(GameUtil.ButtonType.INFO, true);
					// This nested call sets gameState to COUNTDOWN, so the SendClearRequest inside
					// EnableBettingState will act. Invoke finds that method by its string name one
					// second later, so a rename must update this string.
					ChangeState(GameUtil.GameState.COUNTDOWN);
					Invoke("EnableBettingState", 1);
					break;
			}
		}

		/// <summary>
		/// "D2" pads to two digits, so 3 becomes "03". The four loops give 16 names whose tens and
		/// units digits each run from 0 to 3.
		/// </summary>
		void InitSec1BetSlots()
		{
			for (int i = 0; i < 4; i++)
			{
				section1Slots.Add(i.ToString("D2"));
			}//00, 01, 02, 03

			for (int i = 10; i < 14; i++)
			{
				section1Slots.Add(i.ToString("D2"));
			}//10, 11, 12, 13

			for (int i = 20; i < 24; i++)
			{
				section1Slots.Add(i.ToString("D2"));
			}//20, 21, 22, 23

			for (int i = 30; i < 34; i++)
			{
				section1Slots.Add(i.ToString("D2"));
			}//30, 31, 32, 33
		}


		/// <summary>
		/// Runs over the static betButtons list, so only registered buttons are affected.
		/// </summary>
		internal void DisableInputFields()
		{
			foreach (Button_SC b in betButtons)
			{
				b.DisableInputField();
			}

		}

		void EnableBlocker(bool v)
		{
			buttonBlocker.SetActive(v);
		}

		/// <summary>
		/// Reopens betting. Current seats are copied into previousBetDict before seatBetDict is
		/// cleared, because clearing first would leave nothing to repeat. Example: seats
		/// {"01":10,"12":20} are copied and Repeat is enabled.
		/// </summary>
		void EnableBettingState()
		{
			UpdateBalance(balance);
			UpdateStatusMsg(Constants_SC.PLACE_YOUR_CHIPS);
			audioManager.PlayMusic(GameUtil.Music.PLACE_BETS);
			if (seatBetDict.Count > 0)
			{
				previousBetDict = new Dictionary<string, int>(seatBetDict);
			}
			if (previousBetDict.Count > 0)
			{
				EnableGameButtons(GameUtil.ButtonType.REPEAT, true);
			}

			// inPlay is zeroed without a refund. The following SendClearRequest therefore adds
			// nothing to balance, but it still clears the board when the state is COUNTDOWN.
			inPlay = 0;
			ResetBetButtons();
			seatBetDict.Clear();
			UpdateInPlayChips(inPlay);
			EnableBlocker(false);
			SendClearRequest(false);
			wheelController.ShowBonusOnReset();
			gameSpinState = GameUtil.GameSpinState.SESSION;
		}

		/// <summary>
		/// The device type is forced to NORMAL, which hides the bet button in INITIATED. Audio is
		/// unmuted for the state change and muted again afterwards.
		/// </summary>
		public void InitGame(string gID)
		{
			audioManager.Mute(false);
			deviceType = GameUtil.GameDeviceType.NORMAL;
			totalGameTime = 90;
			gameID = gID;

			ChangeState(GameUtil.GameState.INITIATED);
			audioManager.Mute(true);
		}

		#region BUTTON_PANEL

		void InitButtonPanels()
		{
			InitSingleButtons();
		}

		/// <summary>
		/// Row and column groups, and single seats, each get a chip display instantiated from
		/// chipVPrefab. The display starts with a hidden image and empty text and fills in only
		/// when a bet lands on that button.
		/// </summary>
		void InitSingleButtons()
		{

			foreach (GroupBtn_SC s in rowButton)
			{

				GameObject valueChip = Instantiate(chipVPrefab, s.transform);
				valueChip.transform.localPosition = new Vector3(0, -7.25f);
				valueChip.GetComponent<RectTransform>().sizeDelta = new Vector2(40, 40);
				s.valueChipG = valueChip;
				valueChip.GetComponent<Image>().enabled = false;
				valueChip.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
				valueChip.transform.GetChild(0).GetComponent<RectTransform>().offsetMin = new Vector2(5, -5);
				valueChip.transform.GetChild(0).GetComponent<RectTransform>().offsetMax = new Vector2(-5, 5);
				valueChip.transform.GetChild(0).GetComponent<Text>().color = Color.black;
			}
			foreach (GroupBtn_SC s in columnButton)
			{

				GameObject valueChip = Instantiate(chipVPrefab, s.transform);
				s.valueChipG = valueChip;
				valueChip.GetComponent<RectTransform>().sizeDelta = new Vector2(40, 40);
				valueChip.transform.localPosition = new Vector3(0, -7.25f);
				valueChip.GetComponent<Image>().enabled = false;
				valueChip.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
				valueChip.transform.GetChild(0).GetComponent<RectTransform>().offsetMin = new Vector2(5, -5);
				valueChip.transform.GetChild(0).GetComponent<RectTransform>().offsetMax = new Vector2(-5, 5);
				valueChip.transform.GetChild(0).GetComponent<Text>().color = Color.black;
			}

			// Single seats have their input field disabled, are reset and are then initialised.
			foreach (Button_SC s in betButton)
			{

				GameObject valueChip = Instantiate(chipVPrefab, s.transform);
				valueChip.transform.localPosition = new Vector3(0, -35);
				s.valueChipG = valueChip;
				s.DisableInputField();
				valueChip.GetComponent<RectTransform>().sizeDelta = new Vector2(40, 40);
				valueChip.GetComponent<Image>().enabled = false;
				valueChip.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
				s.Reset();
				s.InitButton();
			}
		}


		/// <summary>
		/// randomChip and randButton are copied into new locals on each pass, so each lambda keeps
		/// its own button's values instead of sharing the loop variable i.
		/// </summary>
		void InitRandomBetButton(Button[] randButtons, int[] secRandBetChips, int section)
		{
			for (int i = 0; i < randButtons.Length; i++)
			{
				int randomChip = secRandBetChips[i];
				Button randButton = randButtons[i];
				randButtons[i].onClick.AddListener(() => { RandBet(section, randomChip, randButton); });
			}
		}

		/// <summary>
		/// FULL passes silently. PARTIAL and NONE both show the not-enough-points message and alert
		/// popup.
		/// </summary>
		public void RandBet(int section, int randomChip, Button button)
		{
			Debug.Log("section: " + section + ", chip: " + randomChip);
			PlayMusic(GameUtil.Music.BUTTON);
			GameUtil.RandomBet randBet = GenRandomBet(section, randomChip, OnError);
			bool enable = false;
			bool partial = false;
			switch (randBet)
			{
				case GameUtil.RandomBet.FULL:
					enable = true;
					break;
				case GameUtil.RandomBet.PARTIAL:
					enable = true;
					partial = true;
					break;
				case GameUtil.RandomBet.NONE:
					enable = false;
					break;
			}

			if (!enable || partial)
			{
				UpdateStatusMsg(Constants_SC.NOT_ENOUGH_POINTS);
				UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT,
					"NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT OR CONTACT ADMINISTATOR");
			}
		}

		/// <summary>
		/// Picks chip distinct seats from the section and keeps only those the balance covers, then
		/// hands the batch to SendRandomBetRequest. Example: balance 25, 5 already on section
		/// seats, chip value 10, 4 picks. Running totals are 10, 20, 30 and 40 against a cap of 30,
		/// so three seats are kept. chipsRequired ends at 40, which is more than 30, so the result
		/// is PARTIAL.
		/// </summary>
		public GameUtil.RandomBet GenRandomBet(int section, int chip, Action<Exception> onError)
		{

			int chipsRequired = 0;
			ISFSArray betArray = new SFSArray();
			int prevRandBets = 0;
			// Captured before the bets are applied, because SendRandomBetRequest changes balance
			// and the final classification must use the starting figure.
			int startBalance = balance;


			try
			{
				// Throws when not even one pick is affordable. The catch below then reports
				// through onError.
				ValidateRandBet(section, chip);
				List<string> originalBetSlots = null;
				List<string> selectedNumbers = new List<string>();
				int tabIndex = 0;
				// Only section 1 has a slot list. For any other section, originalBetSlots stays
				// null and the validation above throws.
				if (section == 1)
				{
					tabIndex = section1Slots.Count;
					// A copy is taken so that removing picked seats leaves section1Slots intact.
					originalBetSlots = new List<string>(section1Slots);
				}


				List<string> prevBetSeatList = new List<string>();
				// Chips already on section seats count as spendable, because SendRandomBetRequest
				// refunds them before placing the new batch.
				foreach (string slot in originalBetSlots)
				{
					if (seatBetDict.ContainsKey(slot))
					{
						prevRandBets += seatBetDict[slot];
						prevBetSeatList.Add(slot);
					}
				}

				//generate random numbers from given Tab
				for (int i = 0; i < chip; i++)
				{
					int randIndex = UnityEngine.Random.Range(0, originalBetSlots.Count);
					string number = originalBetSlots[randIndex];
					selectedNumbers.Add(number);
					// Removing each pick keeps the chosen seats distinct.
					originalBetSlots.Remove(number);

				}

				foreach (string luckyNo in selectedNumbers)
				{
					// chipsRequired counts every pick, including those left out, which is why a
					// shortfall later reads as PARTIAL rather than FULL.
					chipsRequired += betChipsController.curSelectedChip;
					if (chipsRequired <= (balance + prevRandBets))
					{
						ISFSObject betData = new SFSObject();
						betData.PutText("seat", luckyNo);
						betData.PutInt("bet", betChipsController.curSelectedChip);
						betArray.AddSFSObject(betData);
					}
				}

				// Tab index 1 is passed, and prevRandBets fills both the refund argument and the
				// last argument.
				SendRandomBetRequest(section, betArray, 1, prevRandBets, prevBetSeatList, chipsRequired, prevRandBets);
			}
			catch (Exception e)
			{

				onError(e);
			}
			if (chipsRequired <= (startBalance + prevRandBets))
			{
				return GameUtil.RandomBet.FULL;
			}
			if (betArray.Count > 0)
			{
				return GameUtil.RandomBet.PARTIAL;
			}
			else
			{
				return GameUtil.RandomBet.NONE;
			}
		}






		public void UpdateTotalBalanceGroup()
		{
			// FindObjectsOfType returns only active objects, so inactive group buttons keep their
			// old totals.
			var result = FindObjectsOfType<GroupBtn_SC>();
			foreach (GroupBtn_SC r in result)
			{
				r.UpdateTotalAmount();
			}

		}

		public GameObject GetSeatBySeatNo(string seatNo)
		{
			// Seats are found by GameObject name, so each seat object must be named with its seat
			// number. The result is null when no active object has that name.
			return GameObject.Find(seatNo);
		}

		#endregion

		#region OnBetButtonClick, off, clear, double, repeat, info..

		/// <summary>
		/// MaxLimitReachedException gets its own message. Any other exception, including
		/// NotEnoughCoinsException, is shown as not enough points.
		/// </summary>
		public void OnError(Exception e)
		{

			if (e is GameUtil.MaxLimitReachedException)
			{
				UpdateStatusMsg(Constants_SC.MAX_LIMIT_REACHED);
				UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT,
				 Constants_SC.MAX_LIMIT_REACHED);
			}
			else
			{
				UpdateStatusMsg(Constants_SC.NOT_ENOUGH_POINTS);
				UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT,
				Constants_SC.NOT_ENOUGH_POINTS);
			}
		}

		/// <summary>
		/// Enabling a button also restores btnSprite, while disabling it keeps whatever sprite it
		/// had. INFO only toggles interactable.
		/// </summary>
		public void EnableGameButtons(GameUtil.ButtonType buttonType, bool enable)
		{
			switch (buttonType)
			{
				case GameUtil.ButtonType.CLEAR:
					clearBtn.interactable = enable;
					if (enable)
						clearBtn.image.sprite = btnSprite;
					break;
				case GameUtil.ButtonType.REPEAT:
					repeatBtn.interactable = enable;
					if (enable)
						repeatBtn.image.sprite = btnSprite;
					break;
				case GameUtil.ButtonType.DOUBLE:
					doubleBtn.interactable = enable;
					if (enable)
						doubleBtn.image.sprite = btnSprite;
					break;
				case GameUtil.ButtonType.INFO:
					infoBtn.interactable = enable;
					break;
				case GameUtil.ButtonType.BET:
					betBtn.interactable = enable;
					if (enable)
						betBtn.image.sprite = btnSprite;
					break;
			}
		}

		/// <summary>
		/// Sends every current bet, then SendClearRequest(false), which in COUNTDOWN adds inPlay
		/// back to balance and clears the board.
		/// </summary>
		public void OnBetBtnClick()
		{
			SendAllBetRequest();
			SendClearRequest(false);
		}

		void OnClearBtnClick()
		{
			// Called with no argument, so betClr is false and in COUNTDOWN both device types
			// refund the stake.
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

		#endregion


		#region INFO BAR:-------------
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

		public void SwitchSpritePlayWin(bool b)
		{
			if (b)
			{
				winTxt.gameObject.SetActive(true);
			}
			else
			{

			}
		}

		void UpdateBalance(int data)
		{
			// Unity's null check on the Text reference lets the header balance update even when no
			// local label is assigned.
			if (balanceTxt)
			{
				balanceTxt.text = data.ToString();
			}

			UIManager.Instance.UpdateBalance(data);
		}

		/// <summary>
		/// Example: "1234" with mark "X" gives half 2 and "12X34". "12345" gives "12X345". Ids
		/// shorter than two characters get the mark appended.
		/// </summary>
		public void UpdateRoomID(string roomid)
		{
			if (roomid.Length >= 2)
			{ //modify roomID to jackpot type
				int half = roomid.Length / 2;
				string first = roomid.Substring(0, half);
				string second = roomid.Substring(half, roomid.Length - half);
				roomid = first + gameIDMark + second;
			}
			else
			{
				roomid += gameIDMark;
			}
			if (roomIDTxt)
			{
				roomIDTxt.text = roomid;
			}
		}

		private void UpdateNextSpinTxt(string data)
		{
			drawTime.text = data;
		}

		public void UpdateStatusMsg(string msg)
		{
			instructionPanel.msgTxt.text = msg;
		}




		/// <summary>
		/// Polls once per frame until the countdown reaches zero, so a lucky response that arrives
		/// early waits for the timer. winNumer is stored before StartLuckyDraw because
		/// SHOWING_RESULT uses it to find the winning button.
		/// </summary>
		IEnumerator WaitForGameOver(string lucky, int winAmount, GameUtil.TotalWinAmount totalWin, bool hasWin, int balance)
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

				winTxt.text = string.Empty;
			}
			winNumer = lucky;

			StartLuckyDraw(lucky, winAmount, totalWin);

			// Pending reset data is applied only after the spin has started.
			if (resetData != null && resetData.hasData)
			{
				PopulateResetData();
			}
		}

		/// <summary>
		/// The win values are stored before the spin so that SHOWING_RESULT can read them once
		/// SpinComplete runs.
		/// </summary>
		void StartLuckyDraw(string winNum, int winAmount, GameUtil.TotalWinAmount totalW)
		{
			winTotal = totalW;
			totalWinAmount = winAmount;

			ChangeState(GameUtil.GameState.SPINNING);
			wheelController.StartSpin(winNum, bonusSpin, bonusValue);
		}


		internal void SpinComplete()
		{
			ChangeState(GameUtil.GameState.SHOWING_RESULT);
		}

		public void PlayMusic(GameUtil.Music music)
		{
			// Sounds requested during INITIATED, including those from button wiring and setup, are
			// dropped.
			if (gameState != GameUtil.GameState.INITIATED)
			{
				audioManager.PlayMusic(music);
			}
		}
		#endregion


		#region SERVER RESPONSE Action


		/// <summary>
		/// Kept so PopulateResetData and UpdateResetResponse can stop the running countdown before
		/// starting a new one. Two running loops would each take a second off per tick.
		/// </summary>
		IEnumerator countdownTimerCo;

		/// <summary>
		/// Starts a new round from resetData. The countdown iterator is created before gameTime and
		/// gameState are set, but its body does not run until StartCoroutine. By then the loop
		/// condition sees COUNTDOWN and the new time.
		/// </summary>
		public void PopulateResetData()
		{
			UpdateNextSpinTxt(resetData.nextSpin);

			if (countdownTimerCo != null)
			{
				StopCoroutine(countdownTimerCo);
			}

			countdownTimerCo = StartCountdown();

			// Current seats are copied to previousBetDict so Repeat can replay them in the new
			// round.
			if (seatBetDict.Count > 0)
			{
				previousBetDict.Clear();
				foreach (KeyValuePair<string, int> d in seatBetDict)
				{
					previousBetDict.Add(d.Key, d.Value);
				}
			}

			UpdateRoomID(resetData.spinNo);
			gameTime = resetData.gameTime;
			UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);
			GameController.Instance.lagProcessed = false;
			// The state is assigned directly rather than through ChangeState, so the COUNTDOWN
			// case's panel and button changes are skipped.
			gameState = GameUtil.GameState.COUNTDOWN;

			StopCoroutine(countdownTimerCo);
			StartCoroutine(countdownTimerCo);
			// Asks the server for the current time so gameTime can be resynced through
			// UpdateCurrentTimeResponse.
			SendCurrentTimeRequest();
			if (resetData != null)
			{
				resetData.hasData = false;
			}
		}

		/// <summary>
		/// Deducts data from balance. If balance alone falls short but balance plus inPlay covers
		/// it, the stake is cleared first. Example in COUNTDOWN: balance 50, inPlay 30, data 70;
		/// the clear brings balance to 80, leaving 10. If even the sum falls short, neither branch
		/// changes balance.
		/// </summary>
		public void UpdateAdjustPointResponse(int data)
		{


			if (balance >= data)
			{
				balance -= data;
			}
			else if (balance < data && balance + inPlay >= data)
			{

				UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT,"Insufficient Balance..\nContact admin.");

				SendClearRequest();

				balance -= data;
			}
			UpdateBalance(balance);
			Debug.Log(data);
			UpdateStatusMsg("Rs." + data + " has been deducted from your balance.");
		}

		public void UpdateTransferPointResponse(int data)
		{
			balance += data;
			UpdateBalance(balance);

			Debug.Log(data);
			UpdateStatusMsg("Rs." + data + " has been added to your balance.");
		}




		/// <summary>
		/// Applies the server's starting figures. The first history entry positions the wheel. With
		/// five seconds or fewer left the round goes straight to STOP_BETTING; otherwise betting
		/// opens. bonusValue falls back to 1 when no power spin is active.
		/// </summary>
		public void UpdateInitResponse(int bal, int inplay, string roomID, int gTime, string rules, int singleBetL,
				int doubleBetL, int tripleBetL, bool powerSpinM, int powerSpinV, List<GameUtil.SpinHistory> spinHistory, bool gameStarted)
		{
			UpdateNextSpinTxt(nextSpin);

			singleBetLimit = singleBetL;
			doubleBetLimit = doubleBetL;
			tripleBetLimit = tripleBetL;
			gameTime = gTime;

			int i = 0;

			// Keys restart at 0, matching UpdateSpinHistory's numbering.
			spinHistoryDict.Clear();
			foreach (GameUtil.SpinHistory sh in spinHistory)
			{
				string luckyNo = sh.luckyNo;
				spinHistoryDict.Add(i, sh);
				if (i == 0)
				{
					wheelController.SetWinPos(luckyNo);
				}
				i++;
			}

			scoreCard.ShowSpinHistory(spinHistoryDict);
			if (gameTime <= 5)
			{
				ChangeState(GameUtil.GameState.STOP_BETTING);
			}
			else
			{
				ChangeState(GameUtil.GameState.COUNTDOWN);
				EnableBettingState();
			}
			UpdateBalance(balance);
			UpdateRoomID(roomID);
			UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);
			UpdateInPlayChips(inplay);
			bonusSpin = powerSpinM;
			bonusValue = bonusSpin ? powerSpinV : 1;

			UpdateBalance(balance);
			// A new countdown is started from the time set above.
			countdownTimerCo = StartCountdown();
			StartCoroutine(countdownTimerCo);

			gameSpinState = GameUtil.GameSpinState.SESSION;
		}

		public void UpdateCurrentTimeResponse(int sec)
		{
			// The server's second count overwrites the local countdown, which keeps ticking from
			// the new value.
			gameTime = sec;
			UpdateTimer(sec, GameUtil.TimeFormat.SEC);
		}

		public void UpdateRoundTwoResponse(int sec)
		{
		}

		IEnumerator waitForGame;
		/// <summary>
		/// Any earlier WaitForGameOver is stopped before the new one starts, so only the latest
		/// lucky response drives the spin.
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
			gameSpinState = GameUtil.GameSpinState.SPINNING;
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
		/// Shows the server's balance and stake figures, then clears the board.
		/// </summary>
		public void UpdateClearResponse(int bal, int betInplay)
		{
			UpdateBalance(bal);
			UpdateInPlayChips(betInplay);

			Clear();
		}

		public void UpdateStopResponse(string cmd, SFSObject obj)
		{
		}



		/// <summary>
		/// Stored values are read when StartLuckyDraw starts the wheel.
		/// </summary>
		public void UpdateBonusResponse(bool powerMode, int powerValue)
		{
			bonusSpin = powerMode;
			bonusValue = powerValue;
		}



		/// <summary>
		/// Does the same restart steps as PopulateResetData with the server's room id and time,
		/// then opens betting. gameState is already COUNTDOWN when EnableBettingState runs its
		/// clear.
		/// </summary>
		public void UpdateResetResponse(string roomID, int gTime)
		{
			if (countdownTimerCo != null)
			{
				StopCoroutine(countdownTimerCo);
			}

			countdownTimerCo = StartCountdown();

			if (seatBetDict.Count > 0)
			{
				previousBetDict.Clear();
				foreach (KeyValuePair<string, int> d in seatBetDict)
				{
					previousBetDict.Add(d.Key, d.Value);
				}
			}
			UpdateRoomID(roomID);
			gameTime = gTime;
			UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);
			GameController.Instance.lagProcessed = false;
			gameState = GameUtil.GameState.COUNTDOWN;

			StopCoroutine(countdownTimerCo);
			StartCoroutine(countdownTimerCo);

			SendCurrentTimeRequest();
			if (resetData != null)
			{
				resetData.hasData = false;
			}
			EnableBettingState();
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
			if (autoC)
			{
				UpdateStatusMsg("AUTO CLAIM ENABLED");
			}
			else
			{
				UpdateStatusMsg("AUTO CLAIM DISABLED");
			}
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



		public void UpdateRebetResponse(ISFSArray seatsChipsArr, int bal, int betInplay)
		{
			// Each seat is removed and then re-added, because Dictionary.Add throws on a key that
			// is already present.
			if (seatsChipsArr != null && seatsChipsArr.Count > 0)
			{
				foreach (SFSObject s in seatsChipsArr)
				{
					string seat = s.GetText("seat");
					int bet = s.GetInt("bet");

					UpdateChipsOnSeat(seat, bet);

					seatBetDict.Remove(seat);
					seatBetDict.Add(seat, bet);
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

			// Server bets replace local seat totals by the same remove-then-add pattern.
			if (bets != null && bets.Count > 0)
			{
				foreach (SFSObject s in bets)
				{
					int bet = s.GetInt("bet");
					string seat = s.GetText("seat");

					UpdateChipsOnSeat(seat, bet);

					seatBetDict.Remove(seat);
					seatBetDict.Add(seat, bet);
				}
			}
			UpdateBalance(bal);
			UpdateInPlayChips(betInplay);
		}

		public void UpdateClrMbResponse(ISFSArray undobets, int bal, int betInplay)
		{
			// A bet of zero or less removes the seat entirely. Clear and Double are disabled once
			// no seat remains.
			if (undobets != null && undobets.Count > 0)
			{
				foreach (SFSObject s in undobets)
				{
					int bet = s.GetInt("bet");
					string seat = s.GetText("seat");

					UpdateChipsOnSeat(seat, bet);

					seatBetDict.Remove(seat);
					if (bet > 0)
					{
						seatBetDict.Add(seat, bet);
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

		public void UpdateRandomBetResponse(ISFSArray randomBets, int bal, int betInplay)
		{
			// Server-chosen random bets overwrite the local seat totals and the displayed figures.
			if (randomBets != null && randomBets.Count > 0)
			{
				foreach (SFSObject s in randomBets)
				{
					int bet = s.GetInt("bet");
					string seat = s.GetText("seat");

					UpdateChipsOnSeat(seat, bet);

					seatBetDict.Remove(seat);
					seatBetDict.Add(seat, bet);
				}

			}
			UpdateBalance(bal);
			UpdateInPlayChips(betInplay);
		}

		public void UpdatePaySlipResponse(string cmd, SFSObject obj)
		{

		}

		public void UpdateBetResponse(int bal, int betInplay)
		{
			// A positive server stake counts as acceptance. Zero clears the local board.
			if (betInplay > 0)
			{
				UpdateStatusMsg(Constants_SC.BET_ACCEPTED);
			}
			else
			{
				UpdateStatusMsg(Constants_SC.BET_NOT_ACCEPTED);
				SendClearRequest();
			}
		}

		public void UpdateBetErrorResponse()
		{
			UpdateStatusMsg(Constants_SC.BET_NOT_ACCEPTED);
		}

		public void UpdateBetNotSavedResponse(int bal)
		{
			UpdateStatusMsg(Constants_SC.BET_NOT_ACCEPTED);
			SendClearRequest();
			UpdateBalance(bal);
		}

		#endregion

		#region Requests




		/// <summary>
		/// NORMAL devices send their bets when betting stops. PRINT devices send only through the
		/// bet button.
		/// </summary>
		public void UpdateStopBettingResponse()
		{
			EnableBlocker(true);
			switch (deviceType)
			{
				case GameUtil.GameDeviceType.NORMAL:
					SendAllBetRequest();
					break;
				case GameUtil.GameDeviceType.PRINT:
					break;
			}
		}

		/// <summary>
		/// Each pass waits one second, then takes one second off. Whole-second decrements from
		/// integer starts land exactly on 15, 5 and 4. At 5 the state becomes STOP_BETTING, which
		/// still satisfies the loop condition. At 0, STOP_COUNTDOWN ends the loop.
		/// </summary>
		public IEnumerator StartCountdown()
		{
			while (gameTime > 0 && (gameState == GameUtil.GameState.COUNTDOWN
				|| gameState == GameUtil.GameState.STOP_BETTING))
			{
				yield return new WaitForSeconds(1);
				UpdateGameTimer(1, false);
				if (gameTime <= 15 && gameTime == 15)
				{
					PlayMusic(GameUtil.Music.FINAL_CHANCE);
					UpdateStatusMsg(Constants_SC.LAST_CHANCE);
				}

				if (gameTime <= 5 && gameTime == 5)
				{
					ChangeState(GameUtil.GameState.STOP_BETTING);
				}

				if (gameTime == 4)
				{
					UpdateStatusMsg(Constants_SC.NO_MORE_PLAY);
				}

				if (gameTime <= 0)
				{
					ChangeState(GameUtil.GameState.STOP_COUNTDOWN);

				}
			}
		}

		/// <summary>
		/// Clamps at zero so the timer never shows a negative value. hide skips only the display
		/// update.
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
		/// Example in MIN_SEC: 75 gives 1 and 15, shown as "01:15". Colour bands are above 15
		/// normal, 6 to 15 last chance, and 5 or below no bet. The fill is 1 - secs/totalGameTime,
		/// so 30 of 90 gives about 0.67.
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

			timerBg.fillAmount = 1 - secs / totalGameTime;
		}

		public void SendCurrentTimeRequest()
		{
			var sfsObject = new SFSObject();
			// The command is sent both as the extension name and inside the payload.
			sfsObject.PutUtfString("cmd", "current_time");
			SFSConnect.Instance.SendExtensionRequest("current_time", sfsObject);
		}


		#region SEND SERVER BET REQUEST

		/// <summary>
		/// Each single seat becomes {group_id "SC_GRP1", seats [one seat], bet}, so seat "12" with
		/// 20 gives one entry with bet 20. Each group key becomes "SC_GRP" plus its connected-seat
		/// count, such as "SC_GRP4", with all of its seats.
		/// </summary>
		public void SendAllBetRequest()
		{
			ISFSArray betArray = new SFSArray();
			foreach (KeyValuePair<string, int> entry in seatBetDict)
			{
				ISFSObject newData = new SFSObject();
				ISFSObject betData = new SFSObject();
				ISFSArray singleSeatArray = new SFSArray();
				newData.PutText("group_id", "SC_GRP1");

				betData.PutText("seat", entry.Key);

				singleSeatArray.AddSFSObject(betData);
				newData.PutSFSArray("seats", singleSeatArray);
				newData.PutInt("bet", entry.Value);
				betArray.AddSFSObject(newData);
			}
			if (groupBetDict.Count > 0)
			{
				foreach (KeyValuePair<string, int> d in groupBetDict)
				{
					GroupBtn_SC thisGroup = GameObject.Find(d.Key).GetComponent<GroupBtn_SC>();

					ISFSObject newData = new SFSObject();
					ISFSArray connectButtonsData = new SFSArray();
					newData.PutText("group_id", "SC_GRP" + thisGroup.ConnectButtons.Length);
					foreach (string c in thisGroup.ConnectButtons)
					{
						ISFSObject betData = new SFSObject();
						betData.PutText("seat", c);
						connectButtonsData.AddSFSObject(betData);

					}
					newData.PutSFSArray("seats", connectButtonsData);
					newData.PutInt("bet", d.Value);
					betArray.AddSFSObject(newData);
				}

			}
			var sfsObject = new SFSObject();

			sfsObject.PutSFSArray("bets", betArray);
			sfsObject.PutUtfString("cmd", "bet");

			switch (deviceType)
			{
				case GameUtil.GameDeviceType.NORMAL:
					SFSConnect.Instance.SendExtensionRequest("bet", sfsObject);
					break;
				case GameUtil.GameDeviceType.PRINT:
					// PRINT mode snapshots the current seats for Repeat before sending, because
					// its board is cleared at STOP_BETTING.
					if (seatBetDict.Count > 0)
					{
						EnableGameButtons(GameUtil.ButtonType.REPEAT, true);
						previousBetDict.Clear();
						foreach (KeyValuePair<string, int> d in seatBetDict)
						{
							previousBetDict.Add(d.Key, d.Value);
						}
					}



					SFSConnect.Instance.SendExtensionRequest("PRINTER_BET", sfsObject);
					break;
			}
		}
		/// <summary>
		/// Hides the win label, then shows the new total on whichever component the named object
		/// carries, trying Button_SC first and then GroupBtn_SC.
		/// </summary>
		void UpdateChipsOnSeat(string seatNo, int chip)
		{
			EnableWinLabel(false);
			SwitchSpritePlayWin(false);

			if (GameObject.Find(seatNo).GetComponent<Button_SC>())
			{
				Button_SC seat = GameObject.Find(seatNo).GetComponent<Button_SC>();
				seat.ValueUpdates(chip, false);
			}

			else if (GameObject.Find(seatNo).GetComponent<GroupBtn_SC>())
			{
				GroupBtn_SC seat = GameObject.Find(seatNo).GetComponent<GroupBtn_SC>();

				seat.ValueUpdates(chip, false);
			}


		}

		/// <summary>
		/// Adds the selected chip to a seat. Validation runs first, so a thrown limit or balance
		/// error leaves every figure unchanged. Example: a seat holding 30 with chip 10 becomes 40.
		/// </summary>
		public void SendBetRequest(string seat, Action<Exception> onError)
		{
			if (gameState == GameUtil.GameState.COUNTDOWN)
			{
				try
				{
					int addChips = betChipsController.curSelectedChip;

					ValidateSingleBet(addChips, seat);

					inPlay += addChips;
					balance -= addChips;

					UpdateBalance(balance);
					UpdateInPlayChips(inPlay);
					int prevBet = 0;
					if (seatBetDict.ContainsKey(seat))
					{
						prevBet = seatBetDict[seat];
					}

					prevBet += addChips;
					seatBetDict[seat] = prevBet;
					UpdateChipsOnSeat(seat, prevBet);
				}
				catch (Exception e)
				{
					Debug.Log(e.ToString());

					onError(e);
				}
			}
		}

		/// <summary>
		/// Sets a seat to an absolute amount. Only the difference is checked against balance, and
		/// ValidateSingleBet adds the existing amount back for the limit check. Example: seat at 30
		/// set to 50 checks 20 against balance and 50 against the limit, and balance falls by 20.
		/// </summary>
		public void SendBetRequest(string seat, int currentBet, Action<Exception> onError)
		{
			if (gameState == GameUtil.GameState.COUNTDOWN)
			{
				try
				{
					int addChips = currentBet;

					ValidateSingleBet(addChips - (seatBetDict.ContainsKey(seat) ? seatBetDict[seat] : 0), seat);
					if (seatBetDict.ContainsKey(seat))
					{
						inPlay -= seatBetDict[seat];
						balance += seatBetDict[seat];
					}
					inPlay += addChips;
					balance -= addChips;

					UpdateBalance(balance);
					UpdateInPlayChips(inPlay);

					seatBetDict[seat] = addChips;
					UpdateChipsOnSeat(seat, addChips);
				}
				catch (Exception e)
				{
					Debug.Log(e.ToString());

					onError(e);
				}
			}
		}

		/// <summary>
		/// Refunds the section's previous bets, then places each entry unless its amount exceeds
		/// the cap for its seat-name length. Names of any other length have no cap. Two-digit
		/// section names use doubleBetLimit.
		/// </summary>
		public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList)
		{
			if (gameState == GameUtil.GameState.COUNTDOWN)
			{
				if (betArray.Count > 0)
				{
					foreach (string s in prevBetSeatList)
					{
						seatBetDict.Remove(s);
						UpdateChipsOnSeat(s, 0);
					}
				}

				ISFSObject dt = new SFSObject();
				dt.PutSFSArray("bets", betArray);
				dt.PutInt("section", section);
				dt.PutInt("tab_index", tripleBetTabIndex);
				dt.PutUtfString("cmd", "randomBet");

				balance += prevRandBets;
				inPlay -= prevRandBets;
				int betAmount = 0;
				bool max = false;
				if (betArray != null && betArray.Count > 0)
				{
					foreach (SFSObject entry in betArray)
					{
						bool over = false;
						int bet = entry.GetInt("bet");
						string seat = entry.GetText("seat");
						switch (seat.Length)
						{
							case 1:
								if (bet > singleBetLimit)
								{
									over = true;
								}
								break;
							case 2:
								if (bet > doubleBetLimit)
								{
									over = true;
								}
								break;
							case 3:
								if (bet > tripleBetLimit)
								{
									over = true;
								}
								break;
						}
						if (!over)
						{
							seatBetDict[seat] = bet;
							UpdateChipsOnSeat(seat, bet);
							betAmount += bet;
						}
						else
						{
							max = over;
						}
					}
				}

				balance -= betAmount;
				inPlay += betAmount;

				UpdateBalance(balance);
				UpdateInPlayChips(inPlay);
				if (max)
				{
					UpdateStatusMsg(Constants_SC.MAX_LIMIT_REACHED);
				}
			}
		}

		/// <summary>
		/// Follows the same steps as the five-argument overload. GenRandomBet calls this one.
		/// </summary>
		public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex,
			int prevRandBets, List<string> prevBetSeatList, int reqChips, int prevBet)
		{
			if (gameState == GameUtil.GameState.COUNTDOWN)
			{
				if (betArray.Count > 0)
				{
					foreach (string s in prevBetSeatList)
					{
						seatBetDict.Remove(s);
						UpdateChipsOnSeat(s, 0);
					}
				}

				ISFSObject dt = new SFSObject();
				dt.PutSFSArray("bets", betArray);
				dt.PutInt("section", section);
				dt.PutInt("tab_index", tripleBetTabIndex);
				dt.PutUtfString("cmd", "randomBet");

				balance += prevRandBets;
				inPlay -= prevRandBets;
				int betAmount = 0;
				bool max = false;
				if (betArray != null && betArray.Count > 0)
				{
					foreach (SFSObject entry in betArray)
					{
						bool over = false;
						int bet = entry.GetInt("bet");
						string seat = entry.GetText("seat");
						switch (seat.Length)
						{
							case 1:
								if (bet > singleBetLimit)
								{
									over = true;
								}
								break;
							case 2:
								if (bet > doubleBetLimit)
								{
									over = true;
								}
								break;
							case 3:
								if (bet > tripleBetLimit)
								{
									over = true;
								}
								break;
						}
						if (!over)
						{
							seatBetDict[seat] = bet;
							UpdateChipsOnSeat(seat, bet);
							betAmount += bet;
						}
						else
						{
							max = over;
						}
					}
				}

				balance -= betAmount;
				inPlay += betAmount;

				UpdateBalance(balance);
				UpdateInPlayChips(inPlay);
				if (max)
				{
					UpdateStatusMsg(Constants_SC.MAX_LIMIT_REACHED);
				}
			}
		}

		/// <summary>
		/// Doubles seats whose added cost fits the balance. The running total only grows, so the
		/// chosen seats are the leading ones in the dictionary's enumeration order. Example:
		/// balance 25 with three seats of 10 gives totals 10, 20 and 30, so two seats are doubled
		/// and 20 is charged.
		/// </summary>
		public void SendDoubleRequest(Action<Exception> onError)
		{
			if (gameState == GameUtil.GameState.COUNTDOWN)
			{
				try
				{
					ValidateDoubleBet();

					int chipsRequired = 0;
					List<string> seatsToDouble = new List<string>();

					foreach (KeyValuePair<string, int> entry in seatBetDict)
					{
						chipsRequired += entry.Value;
						if (chipsRequired <= balance)
						{
							seatsToDouble.Add(entry.Key);
						}
					}

					Debug.Log("chipsRequired after: " + chipsRequired);

					int betAmount = 0;
					bool overMaxLimit = false;

					foreach (string str in seatsToDouble)
					{
						bool over = false;
						int bet = 0;
						if (seatBetDict.ContainsKey(str))
						{
							bet = seatBetDict[str];
						}

						int doubleBet = bet * 2;
						switch (str.Length)
						{
							case 1:
								if (doubleBet > singleBetLimit)
								{
									over = true;
								}
								break;
							case 2:
								if (doubleBet > doubleBetLimit)
								{
									over = true;
								}
								break;
							case 3:
								if (doubleBet > tripleBetLimit)
								{
									over = true;
								}
								break;
						}
						if (!over)
						{
							UpdateChipsOnSeat(str, doubleBet);
							seatBetDict[str] = doubleBet;
							// The charge is the original bet, since doubling adds exactly that
							// amount again.
							betAmount += bet;
						}
						else
						{
							overMaxLimit = over;
						}
					}

					Debug.Log("chipsRequired: " + chipsRequired + ", balance: " + balance);

					if (chipsRequired > balance)
					{
						UpdateStatusMsg(Constants_SC.NOT_ENOUGH_POINTS);
					}

					if (overMaxLimit)
					{
						UpdateStatusMsg(Constants_SC.MAX_LIMIT_REACHED);
					}

					balance -= betAmount;
					inPlay += betAmount;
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

		/// <summary>
		/// Refunds every current seat, clears them, then places previousBetDict. ValidateRebet has
		/// already checked that the refund plus balance covers the replay. Repeat is disabled
		/// afterwards.
		/// </summary>
		public void SendRebetRequest(Action<Exception> onError)
		{
			if (gameState == GameUtil.GameState.COUNTDOWN)
			{
				try
				{
					ValidateRebet();

					int clearInPlay = 0;
					int betAmount = 0;

					List<string> seats = new List<string>();
					foreach (KeyValuePair<string, int> entry in seatBetDict)
					{
						clearInPlay += entry.Value;
						seats.Add(entry.Key);
					}

					foreach (string str in seats)
					{
						seatBetDict[str] = 0;
						UpdateChipsOnSeat(str, 0);
					}
					balance += clearInPlay;
					inPlay -= clearInPlay;
					seatBetDict.Clear ();

					foreach (KeyValuePair<string, int> entry in previousBetDict)
					{
						int prevBet = entry.Value;
						string prevSeat = entry.Key;
						UpdateChipsOnSeat(prevSeat, prevBet);
						seatBetDict[prevSeat] = prevBet;
						betAmount += prevBet;
					}
					balance -= betAmount;
					inPlay += betAmount;
					UpdateBalance(balance);
					UpdateInPlayChips(inPlay);
					EnableGameButtons(GameUtil.ButtonType.REPEAT, false);
				}
				catch (Exception e)
				{
					onError(e);
				}
			}
		}

		/// <summary>
		/// Places the selected chip on every seat connected to the named row or column group and
		/// records the bet in the group and seat counters.
		/// </summary>
		public void SendBetArrayRequest(int section, bool row, int tab, string name, Action<Exception> onError)
		{
			if (gameState == GameUtil.GameState.COUNTDOWN)
			{
				try
				{
					int newBetValue = 0;
					int count = 0;
					count = betChipsController.curSelectedChip;
					ValidateMultiBet(section, row, tab, name);

					GroupBtn_SC thisGroup = GameObject.Find(name).GetComponent<GroupBtn_SC>();

					thisGroup.GroupbetCount++;
					thisGroup.chipValueHistory.Add(betChipsController.curSelectedChip);

					foreach (string button in thisGroup.ConnectButtons)
					{
						Button_SC thisButton = GameObject.Find(button).GetComponent<Button_SC>();
						thisButton.groupBetCount++;
						thisButton.parentName.Add(name);
						thisButton.lastbetGroup = row;



						if (thisButton.lastbetGroup)
						{
							// parentName's last entry is the group just added. Its childBetValue
							// is indexed by the seat name's first digit for a row and its second
							// digit for a column, so seat "21" gives 2 for a row and 1 for a
							// column.
							GameObject.Find(thisButton.parentName[thisButton.parentName.Count - 1]).GetComponent<GroupBtn_SC>().childBetValue[int.Parse(thisButton.name.Substring(0, 1))] += 1;
						}
						else
						{
							GameObject.Find(thisButton.parentName[thisButton.parentName.Count - 1]).GetComponent<GroupBtn_SC>().childBetValue[int.Parse(thisButton.name.Substring(1, 1))] += 1;
						}

						count = betChipsController.curSelectedChip;
						if (seatBetDict.ContainsKey(button))
						{
							count += seatBetDict[button];
						}

						UpdateChipsOnSeat(button, count);
						seatBetDict[button] = count;
						newBetValue += betChipsController.curSelectedChip;
					}

					// Example: chip 10 over four connected seats charges 40 in one step.
					balance -= newBetValue;
					inPlay += newBetValue;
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

		#endregion





		/// <summary>
		/// Balance is checked against the added amount only. The 10000 cap applies to the seat's
		/// new total, so a seat at 9995 with a bet of 10 reaches 10005 and throws
		/// MaxLimitReachedException.
		/// </summary>
		void ValidateSingleBet(int bet, string seat)
		{
			int requiredChips = bet;
			if (requiredChips > balance)
			{
				throw new GameUtil.NotEnoughCoinsException();
			}

			if (seatBetDict.ContainsKey(seat))
			{
				requiredChips += seatBetDict[seat];
			}
			if (requiredChips > 10000)
			{
				throw new GameUtil.MaxLimitReachedException();
			}
		}

		/// <summary>
		/// Repeats GenRandomBet's draw, though the picked seats do not affect the result. Every
		/// pick costs the same chip, so the affordable count depends only on the number of picks.
		/// It throws when even the first chip exceeds balance plus the section's existing bets.
		/// </summary>
		public void ValidateRandBet(int section, int randBetChip)
		{
			List<string> originalBetSlots = null;
			List<string> selectedNumbers = new List<string>();
			int tabIndex = 0;
			if (section == 1)
			{
				tabIndex = section1Slots.Count;
				originalBetSlots = new List<string>(section1Slots);
			}

			int prevRandBets = 0;
			foreach (string slot in originalBetSlots)
			{
				if (seatBetDict.ContainsKey(slot))
				{
					prevRandBets += seatBetDict[slot];
				}
			}

			//generate random numbers from given Tab
			for (int i = 0; i < randBetChip; i++)
			{
				int randIndex = UnityEngine.Random.Range(0, originalBetSlots.Count);
				string number = originalBetSlots[randIndex];
				selectedNumbers.Add(number);
				originalBetSlots.Remove(number);

			}

			int chipsRequired = 0;
			int count = 0;
			foreach (string luckyNo in selectedNumbers)
			{
				chipsRequired += betChipsController.curSelectedChip;
				if (chipsRequired <= (balance + prevRandBets))
				{
					count++;
				}
			}

			if (count <= 0)
			{
				throw new GameUtil.NotEnoughCoinsException();
			}
		}

		/// <summary>
		/// Throws when no seats are bet, or when the first seat in enumeration order already costs
		/// more than the balance.
		/// </summary>
		public void ValidateDoubleBet()
		{
			int chipsRequired = 0;
			List<string> seatsToDouble = new List<string>();

			foreach (KeyValuePair<string, int> entry in seatBetDict)
			{
				chipsRequired += entry.Value;
				if (chipsRequired <= balance)
				{
					seatsToDouble.Add(entry.Key);
				}
			}

			if (seatsToDouble.Count <= 0)
			{
				throw new GameUtil.NotEnoughCoinsException();
			}
		}

		/// <summary>
		/// This local inPlay is recomputed from the seats. Example: previous total 100 with balance
		/// 60 and 50 on seats passes, because 100 is no more than 110.
		/// </summary>
		public void ValidateRebet()
		{
			int inPlay = 0;
			foreach (KeyValuePair<string, int> entry in seatBetDict)
			{
				inPlay += entry.Value;
			}

			int chipsReq = 0;
			foreach (KeyValuePair<string, int> entry in previousBetDict)
			{
				chipsReq += entry.Value;
			}
			if ((chipsReq) > balance + inPlay)
			{
				throw new GameUtil.NotEnoughCoinsException();
			}
		}

		/// <summary>
		/// A row bet checks seats i+tab, so tab 2 gives "02", "12", "22" and "32". A column bet
		/// checks tab+i, giving "20" to "23". Each check needs four chips' worth of balance, then
		/// the per-seat cap through ValidateSingleBet.
		/// </summary>
		public void ValidateMultiBet(int section, bool row, int tab, string seatName)
		{

			int chipsRequired = (betChipsController.curSelectedChip) * 10;
			string luckyNo = null;


			if (row)
			{


				for (int i = 0; i < 4; i++)
				{
					chipsRequired = (betChipsController.curSelectedChip) * 4;
					if (chipsRequired > balance)
					{
						throw new GameUtil.NotEnoughCoinsException();
					}

					luckyNo = (i).ToString() + "" + tab;
					try
					{

						ValidateSingleBet(betChipsController.curSelectedChip, luckyNo);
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
					chipsRequired = (betChipsController.curSelectedChip) * 4;
					if (chipsRequired > balance)
					{
						throw new GameUtil.NotEnoughCoinsException();
					}

					luckyNo = tab + "" + i;
					try
					{

						ValidateSingleBet(betChipsController.curSelectedChip, luckyNo);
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
		/// Does nothing outside COUNTDOWN. PRINT mode with betClr zeroes inPlay without adding it
		/// to balance. Every other path refunds the stake, and all paths in COUNTDOWN then clear
		/// the board.
		/// </summary>
		public void SendClearRequest(bool betClr = false)
		{
			if (gameState == GameUtil.GameState.COUNTDOWN)
			{
				switch (deviceType)
				{
					case GameUtil.GameDeviceType.NORMAL:
						balance += inPlay;
						inPlay = 0;
						UpdateInPlayChips(inPlay);
						UpdateBalance(balance);
						break;
					case GameUtil.GameDeviceType.PRINT:
						if (betClr)
						{
							inPlay = 0;
							UpdateInPlayChips(inPlay);
							UpdateBalance(balance);
						}
						else
						{
							balance += inPlay;
							inPlay = 0;
							UpdateInPlayChips(inPlay);
							UpdateBalance(balance);
						}
						break;

				}
				Clear();
			}


		}

		/// <summary>
		/// When lastBet is positive, the seat must already be in seatBetDict, because the indexer
		/// read throws on a missing key.
		/// </summary>
		public void SendClearSingleBetRequest(int lastBet, string seat)
		{
			balance += lastBet;
			inPlay -= lastBet;
			UpdateBalance(balance);
			UpdateInPlayChips(inPlay);

			if (lastBet > 0)
			{
				int bet = seatBetDict[seat];
				bet -= lastBet;
				seatBetDict[seat] = bet;
				OnUndo(seat, bet);
			}
		}

		/// <summary>
		/// Only single seats are updated. Group buttons are skipped.
		/// </summary>
		void OnUndo(string seat, int netChips)
		{
			if (GameObject.Find(seat).GetComponent<Button_SC>())
			{
				Button_SC singleBetButton = GameObject.Find(seat).GetComponent<Button_SC>();
				singleBetButton.OnUndo(netChips);
			}

		}

		/// <summary>
		/// Each entry's amount is taken off its seat and refunded, and then the group totals are
		/// refreshed. Every seat in betArray must already be a key in seatBetDict.
		/// </summary>
		public void SendUndoGroupBetRequest(Dictionary<string, int> betArray)
		{
			int resetBet;
			int totalRefund = 0;
			if (betArray != null && betArray.Count > 0)
			{
				foreach (KeyValuePair<string, int> entry in betArray)
				{
					int bet = entry.Value;
					string seat = entry.Key;
					totalRefund += bet;
					resetBet = seatBetDict[seat];
					resetBet -= bet;
					seatBetDict[seat] = resetBet;
					OnUndo(seat, resetBet);
				}
			}
			balance += totalRefund;
			inPlay -= totalRefund;
			UpdateBalance(balance);
			UpdateInPlayChips(inPlay);

			UpdateTotalBalanceGroup();
			if (seatBetDict.Count <= 0)
			{
				EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
				EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
			}
		}

		public void DisablePlay(bool enable)
		{

			foreach (Button_SC a in betButtons)
			{
				a.ClearPlay(enable);
			}

			foreach (GroupBtn_SC b in grpBetButtons)
			{
				b.ClearPlay(enable);
			}
		}

		public void ClearGroupButtonValue()
		{
			var result = FindObjectsOfType<GroupBtn_SC>();
			foreach (GroupBtn_SC r in result)
			{
				r.ClearValue();
			}
		}
		#endregion

		/// <summary>
		/// Rebuilds the history with keys 0 to n-1 in list order.
		/// </summary>
		void UpdateSpinHistory(List<GameUtil.SpinHistory> dt)
		{
			spinHistoryDict.Clear();
			int i = 0;

			foreach (GameUtil.SpinHistory sh in dt)
			{
				spinHistoryDict.Add(i, sh);
				i++;
			}
		}

		/// <summary>
		/// Set directly, so StartCountdown exits at its next check and the request methods, which
		/// need COUNTDOWN, stop acting.
		/// </summary>
		public void StopGame()
		{
			gameState = GameUtil.GameState.STOP_COUNTDOWN;
		}

		public void ClearGame()
		{

			ClearSpinHistory();
			Clear();
			betChipsController.ResetChips();
			betChipsController.SelectChip(0);
		}

		void Clear()
		{
			// The dictionary is emptied before ResetBetButtons, so its sum is zero and Clear and
			// Double end up disabled.
			seatBetDict.Clear();
			ClearGroupButtonValue();
			ResetBetButtons();
		}

		public void ClearSpinHistory()
		{
			scoreCard.Reset();
			spinHistoryDict.Clear();
		}

		/// <summary>
		/// Clears each registered seat and sums any bets still recorded for it. Clear and Double
		/// are disabled when that sum is zero, and Info is enabled in every case.
		/// </summary>
		public void ResetBetButtons()
		{
			int count = 0;

			foreach (Button_SC b in betButtons)
			{
				b.Clear();

				if (seatBetDict.ContainsKey(b.seat))
				{
					count += seatBetDict[b.seat];
				}

			}
			if (count <= 0)
			{
				EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
				EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
			}
			EnableGameButtons(GameUtil.ButtonType.INFO, true);
		}

	}
}
