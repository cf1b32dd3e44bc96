/*
 * Handles one betting spot in the Andar, Bahar or Double section. A click or a typed amount sends
 * a bet request through the parent GameDC_AB. ValueUpdates takes the seat's new total, redraws the
 * button and records the increase in betHistory. Right-click undoes the newest increase, and
 * hovering shows a popup with the amount played and its possible win. State is shared through
 * gameS.seatBetDict, the static GameDC_AB.betButtons list and GameController.Instance.betPriceMap.
 * InitButton must run before any pointer event or bet update, because it creates betHistory.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using System;
using Aptitude;

public class Button_DC_AB : MonoBehaviour, UnityEngine.EventSystems.IPointerClickHandler,UnityEngine.EventSystems.IPointerEnterHandler,UnityEngine.EventSystems.IPointerExitHandler,UnityEngine.EventSystems.IEventSystemHandler {

	public enum ButtonSection{
		ANDAR, BAHAR, DOUBLE
	}
	/// <summary>
	/// Selects which children and sprites the visual updates touch: Andar and Bahar use the overlay
	/// in child 0, while Double recolours its own image and label.
	/// </summary>
	public ButtonSection buttonSection;
	/// <summary>
	/// Chooses the red or green variant of the Double sprites and label colours.
	/// </summary>
	internal bool redBtn;

	private enum ButtonState{
		NORMAL, BET, WIN
	}	
	
	Animator animator;
	[HideInInspector]
	public string seat;
	public int betButtonValue;
	/// <summary>
	/// Running total at the last recorded bet, used to turn each new total into a per-bet step for
	/// betHistory.
	/// </summary>
	int lastBet;

	/// <summary>
	/// Each entry is one increase of this seat's total, with the newest last; right-click and
	/// OnUndo both work from the end.
	/// </summary>
	public LinkedList<int> betHistory{get;set;}
	
	private GameDC_AB gameS{
		get{
			return transform.GetComponentInParent<GameDC_AB>();
		}
	}

	/// <summary>
	/// Child 3 must hold an InputField, which is looked up again on every access.
	/// </summary>
	InputField inputField{get{return transform.GetChild (3).GetComponent<InputField> ();}}

	public void InitButton(){

		// Each call adds this button to the shared static list.
		GameDC_AB.betButtons.Add(this);
		betHistory = new LinkedList<int> ();
		animator = GetComponent<Animator> ();

		if (buttonSection == ButtonSection.DOUBLE) {
			if (!redBtn) {
				transform.GetChild (1).GetComponent<Text> ().color = new Color32 (50, 200, 50, 255);
			} else {
				transform.GetChild (1).GetComponent<Text> ().color = new Color32 (255, 0, 255, 255);
			}

		}
		GetComponent<Button>().onClick.AddListener(ButtonClick);

		// Listeners are cleared first so that each edit of the field sends one request.
		inputField.onValueChanged.RemoveAllListeners ();
		inputField.onValueChanged.AddListener (delegate(string data) {
			SendBetRequest(data);
		});
	
		UpdateState (ButtonState.NORMAL);
	} 
	
	/// <summary>
	/// Non-empty text must be an integer string or int.Parse throws, and it is sent under the
	/// object's name rather than seat. Empty text sends a clear request for the seat's stored
	/// amount if it has one; otherwise it only resets this button.
	/// </summary>
	private void SendBetRequest(string chipData){
		if(chipData.Length > 0) {
			int betNum = int.Parse(chipData);
			gameS.SendBetRequest(gameObject.name,betNum,OnError);
		}else {
			if(gameS.seatBetDict.ContainsKey(seat)) {
				gameS.SendClearSingleBetRequest(gameS.seatBetDict[seat],seat);
			}else {
				Clear ();
			}
		}
	}

	
	public void DisableInputField(){
		inputField.gameObject.SetActive (false);
	}

	void OnEnable(){
		// If InitButton has not run yet, the animator is taken from child 2; when the animator
		// sits on a child, that child is hidden whenever this button is enabled or disabled.
		if(animator == null) {
			animator = this.transform.GetChild(2).GetComponent<Animator>();
			}

		if (animator != null && animator.gameObject != gameObject) {
			animator.gameObject.SetActive (false);
		}

	}

	void OnDisable(){
		if(animator != null && animator.gameObject != gameObject) {
			this.animator.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Only the two known exception types produce a status message; any other error is ignored
	/// here.
	/// </summary>
	public void OnError(Exception e){
		if (e is GameUtil.NotEnoughCoinsException) {
			gameS.UpdateStatusMsg (Constants_DC_AB.NOT_ENOUGH_POINTS);
		} else if (e is GameUtil.MaxLimitReachedException) {
			gameS.UpdateStatusMsg (Constants_DC_AB.MAX_LIMIT_REACHED);
		}
	}
	

	
	/// <summary>
	/// Only NORMAL does work: it plays Idle and, for Double buttons, restores the resting label
	/// colour. BET and WIN leave the button as ValueUpdates drew it.
	/// </summary>
	private void UpdateState(ButtonState buttonState)
	{
		switch (buttonState) {
		case ButtonState.NORMAL:
			GetComponent<Animator> ().Play ("Idle");
			switch(buttonSection){
			case ButtonSection.DOUBLE:
				if (!redBtn) {
					transform.GetChild (1).GetComponent<Text> ().color = new Color32 (0, 153, 0, 255);
				} else {
					transform.GetChild (1).GetComponent<Text> ().color = new Color32 (176, 19, 176, 255);
				}
				break;
			}

			break;
		case ButtonState.BET:
			break;
		case ButtonState.WIN:
			break;
		}
	}

	internal void Reset(){
		transform.GetChild (1).GetComponent<Text> ().text = string.Empty;
		DisableInputField ();
	}

	/// <summary>
	/// Sends the request by seat, unlike the typed-amount path, which uses the object name.
	/// </summary>
	public void ButtonClick()
	{
		gameS.SendBetRequest (seat, OnError);
		gameS.PlayMusic(GameUtil.Music.BUTTON);
	}

	public void OnPointerClick (UnityEngine.EventSystems.PointerEventData eventData)
	{
		// Right-click sends a clear request for the newest betHistory step, so repeated clicks
		// undo bets one step at a time; nothing happens when the seat has no bets.
		if (eventData.button == UnityEngine.EventSystems.PointerEventData.InputButton.Right) {			
			if(betHistory.Count > 0) {
				gameS.SendClearSingleBetRequest(betHistory.LastOrDefault(),seat);
				gameS.PlayMusic(GameUtil.Music.UNDO);
			}
		}
	}

	public void OnPointerEnter (UnityEngine.EventSystems.PointerEventData eventData)
	{
		// The hover highlight only plays while the seat has no bets, because ValueUpdates disables
		// the animator once a bet is shown.
		if(betHistory.Count == 0){
			animator.enabled = true;
			animator.Play("HighLight");
		}
		Vector3 posDiff = new Vector3 (0.8f, 0.2f, 0);
		GameObject objToDisplay = gameS.betSlotInfoUI;
		if (seat.Length == 3){
			objToDisplay = gameS.betSlotInfoRUI;
			posDiff = new Vector3 (0.8f, 0.2f,0);
		}

		// While the insufficient-balance box is showing, the popup stays hidden.
		if (gameS.insuffBalanceBox.activeSelf) {
			objToDisplay.SetActive (false);
			return;
		}

		// Nothing is shown unless betPriceMap has an entry for this seat length.
		if (GameController.Instance.betPriceMap.ContainsKey(seat.Length)){
			int pricePerChip = GameController.Instance.betPriceMap [seat.Length];
			
			
			if (objToDisplay == null){
				return;
			}
			int playForAmt = 0;
			bool shown = false;
			if (gameS.seatBetDict.ContainsKey(seat)) {
				playForAmt = gameS.seatBetDict[seat];
				shown = true;
			}

			// Andar and Bahar always use the key-1 price whatever the seat length, so that key
			// must exist or the lookup throws.
			switch(buttonSection){
			case ButtonSection.ANDAR:
			case ButtonSection.BAHAR:
				pricePerChip = GameController.Instance.betPriceMap [1];
				break;
			}

			switch(buttonSection){
			case ButtonSection.ANDAR:
			case ButtonSection.BAHAR:
				objToDisplay.transform.Find("NumberTxt").GetComponent<Text>().text = seat.Substring(1, 1);
				break;
			case ButtonSection.DOUBLE:
				objToDisplay.transform.Find("NumberTxt").GetComponent<Text>().text = seat;
				break;
			}
			
			objToDisplay.transform.Find("PlayForTxt").GetComponent<Text>().text = playForAmt.ToString();
			// The possible win is the amount played times the price: 5 played at a price of 9
			// shows 45, and with no bet both values read 0.
			objToDisplay.transform.Find("WinTxt").GetComponent<Text>().text = (playForAmt * pricePerChip).ToString();
			// The popup only becomes visible for a seat with a bet, though its text and position
			// are updated either way.
			if (shown){
				objToDisplay.SetActive(true);
			}
			objToDisplay.transform.position = this.transform.position + posDiff;

		}
	}

	public void OnPointerExit (UnityEngine.EventSystems.PointerEventData eventData)
	{
		GameObject objToDisplay = null;

		// Mirrors OnPointerEnter: three-character seats use the R popup, and all others use the
		// standard one.
		if (seat.Length == 2){
			objToDisplay = gameS.betSlotInfoUI;
		}else if (seat.Length == 3){
			objToDisplay = gameS.betSlotInfoRUI;
		}else{
			objToDisplay = gameS.betSlotInfoUI;
		}

		if (objToDisplay == null){
			return;
		}
		objToDisplay.SetActive(false);

		GameObject noMoreCoinBox = gameS.insuffBalanceBox;
		if (seat.Length == 3){
			noMoreCoinBox = gameS.insuffBalanceBoxR;
		}
		noMoreCoinBox.transform.position = this.transform.position;

		noMoreCoinBox.SetActive(false);

		// Returns to the Normal animation only for seats without bets, leaving a bet seat's
		// selected look in place.
		if (betHistory.Count == 0) {
			animator.enabled = true;
			animator.Play ("Normal");
		}
	}

	/// <summary>
	/// betHistory must not be empty, since RemoveLast throws on an empty list. For example, steps
	/// [10, 20] with lastBet 30 become [10] with lastBet 10. chip, the new total, is displayed
	/// without being recorded again, and emptying the history clears the button and the seat.
	/// </summary>
	public void OnUndo(int chip){
		int chipBet = betHistory.LastOrDefault();
		betHistory.RemoveLast ();
		lastBet -= chipBet;
		ValueUpdates(chip,true);
		if (betHistory.Count <= 0) {
			Clear();
			gameS.seatBetDict.Remove(seat);
		}
			
	}

	/// <summary>
	/// chip is the seat's new total, not a single chip. A positive total shows the selected look
	/// and enables Clear, Double and Triple, while zero or less only returns the button to NORMAL.
	/// </summary>
	public void ValueUpdates(int chip,bool undo=false){
		betButtonValue = chip;

		switch(buttonSection){
		case ButtonSection.DOUBLE:
			transform.gameObject.transform.GetChild(1).GetComponent<Text> ().alignment = TextAnchor.MiddleLeft;
			break;
		}

		string chipString = chip.ToString ();
		transform.gameObject.transform.GetChild(2).GetComponent<Text> ().text = chipString;
		switch(buttonSection){
		case ButtonSection.ANDAR:
		case ButtonSection.BAHAR:
			transform.gameObject.transform.GetChild(1).GetComponent<Text> ().text = this.name.Substring(1, 1);
			break;
		case ButtonSection.DOUBLE:
			transform.gameObject.transform.GetChild(1).GetComponent<Text> ().text = this.name;
			break;
		}
		if (chip > 0) {
			animator.enabled = false;
			switch(buttonSection){
			case ButtonSection.DOUBLE:
				if (!redBtn) {
					GetComponent<Image> ().sprite = gameS.greenSelectedImg;
					transform.GetChild (1).GetComponent<Text> ().color = new Color32 (0, 153, 0, 255);
				} else {
					GetComponent<Image> ().sprite = gameS.redSelectedImg;
					transform.GetChild (1).GetComponent<Text> ().color = new Color32 (176, 19, 176, 255);
				}
				break;
			case ButtonSection.ANDAR:
				transform.GetChild(0).GetComponent<Animator> ().enabled=false;
				transform.GetChild (0).gameObject.SetActive (true);
				transform.GetChild(0).GetComponent<Image> ().sprite = gameS.andarSelectedImg;
				transform.GetChild (0).localScale = new Vector3 (1.1f, 1.1f, 1);
				break;
			case ButtonSection.BAHAR:
				transform.GetChild(0).GetComponent<Animator> ().enabled=false;
				transform.GetChild (0).gameObject.SetActive (true);
				transform.GetChild (0).GetComponent<Image> ().sprite = gameS.baharSelectedImg;
				transform.GetChild (0).localScale = new Vector3 (1.1f, 1.1f, 1);
				break;
			}

			gameS.EnableGameButtons(GameUtil.ButtonType.CLEAR,true);
			gameS.EnableGameButtons(GameUtil.ButtonType.DOUBLE,true);
			gameS.EnableGameButtons(GameUtil.ButtonType.TRIPLE,true);
			
			// Records the step from the previous total: totals of 10 then 30 add 10 and then 20,
			// leaving lastBet at 30. Undo skips this because OnUndo has already removed the step.
			if (!undo) {
				int calLastChip = chip - lastBet;
				betHistory.AddLast(calLastChip);
				lastBet = chip;
			}
			UpdateState (ButtonState.BET);

		} else {
				UpdateState (ButtonState.NORMAL);
		}
		
	}

	/// <summary>
	/// Restores the look of an empty seat, removes the seat from seatBetDict and forgets its
	/// history; when no seat has a bet left, Clear, Double and Triple are switched off again.
	/// </summary>
	internal void Clear(){
		animator.enabled = true;
		switch(buttonSection){
		case ButtonSection.DOUBLE:
			transform.gameObject.transform.GetChild(1).GetComponent<Text> ().alignment = TextAnchor.MiddleCenter;
			break;
		}

		switch(buttonSection){
		case ButtonSection.ANDAR:
		case ButtonSection.BAHAR:
			transform.GetChild(0).gameObject.SetActive(false);
			transform.GetChild (0).GetComponent<Animator> ().enabled=true;
			transform.GetChild(0).localScale = new Vector3 (1, 1, 1);
			transform.gameObject.transform.GetChild(1).GetComponent<Text> ().text = this.name.Substring(1, 1);
			break;
		case ButtonSection.DOUBLE:
			transform.gameObject.transform.GetChild(1).GetComponent<Text> ().text = this.name;
			break;
		}
		
		transform.gameObject.transform.GetChild(2).GetComponent<Text> ().text = string.Empty;
		switch(buttonSection){
		case ButtonSection.DOUBLE:
			if (!redBtn){
				GetComponent<Image> ().sprite = gameS.greenImg;
			}else{
				GetComponent<Image> ().sprite = gameS.redImg;
			}
			break;
		}
		betButtonValue = 0;
		
		gameS.seatBetDict.Remove (seat);
		betHistory.Clear ();
		lastBet = 0;
		UpdateState (ButtonState.NORMAL);
		
		if (gameS.seatBetDict.Count <= 0) {
			gameS.EnableGameButtons(GameUtil.ButtonType.CLEAR,false);
			gameS.EnableGameButtons(GameUtil.ButtonType.DOUBLE,false);
			gameS.EnableGameButtons(GameUtil.ButtonType.TRIPLE,false);
		}
	}
}
