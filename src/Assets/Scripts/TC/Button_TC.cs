/*
 * One bet slot on the table, identified by its seat string, with its children in a fixed order: 0
 * the seat label, 1 the bet value, 2 the hover animator, 3 the input field. A click or typed
 * amount sends a bet request to GameTC, and a right-click requests undo of the last increment. The
 * bet flow calls ValueUpdates with the new total, and the difference from the previous total is
 * pushed onto betHistory. OnUndo pops that increment off again. Hovering shows an info box with
 * the seat, its bet and bet times betPriceMap[seat.Length]. Three-character seats use the
 * betSlotInfoUI and insuffBalanceBoxR boxes offset to the right, while other seats use the
 * left-side boxes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Button_TC : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler {
    /// <summary>
    /// Resolved from the parents on every access.
    /// </summary>
    GameTC gameS {
        get {
            return transform.GetComponentInParent<GameTC>();
        }
    }
    enum ButtonState {
        NORMAL,
        BET,
        WIN
    }
    /// <summary>
    /// Picks red or green sprites in UpdateState.
    /// </summary>
    internal bool redBtn;
    /// <summary>
    /// Holds one entry per accepted increase, so its sum matches lastBet.
    /// </summary>
    public LinkedList<int> betHistory { get; set; }

    Animator animator;
    [HideInInspector]
    public string seat;
    public int betButtonValue;
    /// <summary>
    /// Previous total seen by ValueUpdates, used to derive each new increment.
    /// </summary>
    int lastBet;
    bool onMouseOver;

    InputField inputField {
        get {
            return transform.GetChild(3).GetComponent<InputField>();
        }
    }

    /// <summary>
    /// Must run before the slot is used, since it creates betHistory, finds the animator and adds
    /// this button to the static GameTC.betButtons list.
    /// </summary>
    public void InitButton() {
        GameTC.betButtons.Add(this);
        transform.GetChild(0).GetComponent<Text>().text = seat;
        betHistory = new LinkedList<int>();

        animator = transform.GetChild(2).GetComponent<Animator>();

        if (animator) {
            animator.gameObject.SetActive(false);
        }

        GetComponent<Button>().onClick.AddListener(ButtonClick);
        inputField.onValueChanged.RemoveAllListeners();
        inputField.onValueChanged.AddListener((data) => {
            SendBetRequest(data);
        });

        UpdateState(ButtonState.NORMAL);
    }

    /// <summary>
    /// Non-numeric text is ignored. Empty text clears the seat: if the game holds a bet for it, a
    /// clear request is sent for the whole stored amount, otherwise only local state is reset. This
    /// path identifies the slot by the GameObject name, while ButtonClick passes seat.
    /// </summary>
    void SendBetRequest(string chipData) {
        if (chipData.Length > 0) {
            int chip;
            if (!int.TryParse(chipData, out chip)) return;
            gameS.SendBetRequest(gameObject.name, chip, OnError);
        }
        else {
            if (gameS.seatBetDict.ContainsKey(seat)) {
                gameS.SendClearSingleBetRequest(gameS.seatBetDict[seat], seat);
            }
            else {
                Clear();
            }
        }
    }

    public void DisableInputField() {
        inputField.gameObject.SetActive(false);
    }

    /// <summary>
    /// The slot can be enabled before InitButton has run, so the animator is fetched here if it is
    /// still missing.
    /// </summary>
    void OnEnable() {
        if (animator == null) {
            animator = transform.GetChild(2).GetComponent<Animator>();
        }
        if (animator != null) {
            animator.gameObject.SetActive(false);
        }
    }

    void OnDisable() {
        if (animator != null) {
            animator.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Places the insufficient-balance box above the slot and hides the info box. Only the two
    /// listed exception types set a message, so any other exception shows the box with whatever
    /// text it already holds.
    /// </summary>
    public void OnError(System.Exception e) {
        GameObject betBox = gameS.betSlotInfoRUI;
        GameObject insuffBox = gameS.insuffBalanceBox;
        var offSet = new Vector3(-22, 50, 0);
        if (seat.Length == 3) {
            offSet = new Vector3(22, 50, 0);
            insuffBox = gameS.insuffBalanceBoxR;
            betBox = gameS.betSlotInfoUI;
        }
        insuffBox.transform.position = transform.position + offSet;
        insuffBox.SetActive(true);
        betBox.SetActive(false);


        if (e is GameUtil.NotEnoughCoinsException) {
            gameS.UpdateStatusMsg(Constants_TC.NOT_ENOUGH_POINTS);
            insuffBox.transform.GetChild(0).GetComponent<Text>().text = Constants_TC.NOT_ENOUGH_POINTS;
        }
        else if (e is GameUtil.MaxLimitReachedException) {
            gameS.UpdateStatusMsg(Constants_TC.MAX_LIMIT_REACHED);
            insuffBox.transform.GetChild(0).GetComponent<Text>().text = Constants_TC.MAX_LIMIT_REACHED;

        }
    }

    /// <summary>
    /// If the left insufficient-balance box is visible, the info box is hidden and nothing else
    /// happens. Otherwise the texts are filled even for seats without a bet, but the box appears
    /// only if seatBetDict has the seat. For example, a stored bet of 10 and a multiplier of 36
    /// show 360 as the win.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData) {
        onMouseOver = true;
        animator.gameObject.SetActive(true);
        animator.Play("betslot_in_anim");
        var offSet = new Vector3(-22, 50, 0);
        GameObject betBox = gameS.betSlotInfoRUI;
        if (seat.Length == 3) {
            betBox = gameS.betSlotInfoUI;
            offSet = new Vector3(22, 50, 0);
        }
        if (gameS.insuffBalanceBox.activeSelf) {
            betBox.SetActive(false);
            return;
        }
        if (Aptitude.GameController.Instance.betPriceMap.ContainsKey(seat.Length)) {
            int multiply = Aptitude.GameController.Instance.betPriceMap[seat.Length];

            if (betBox == null) {
                return;
            }
            int bet = 0;
            bool sendBox = false;
            if (gameS.seatBetDict.ContainsKey(seat)) {
                bet = gameS.seatBetDict[seat];
                sendBox = true;
            }
            betBox.transform.Find("NumberTxt").GetComponent<Text>().text = seat;
            betBox.transform.Find("PlayForTxt").GetComponent<Text>().text = bet.ToString();
            betBox.transform.Find("WinTxt").GetComponent<Text>().text = (bet * multiply).ToString();
            if (sendBox) {
                betBox.SetActive(true);
            }
            betBox.transform.position = transform.position + offSet;
        }
    }

    /// <summary>
    /// Repeats the hover fill after a value change, so an open box tracks the new total. It only
    /// shows the box when the bet is positive and the pointer is still over the slot.
    /// </summary>
    void RefreshSuggestionBox() {
        var offSet = new Vector3(-22, 50, 0);
        GameObject betBox = gameS.betSlotInfoRUI;
        if (seat.Length == 3) {
            offSet = new Vector3(22, 50, 0);
            betBox = gameS.betSlotInfoUI;
        }
        if (betBox != null) {
            int bet = 0;
            bool sendBox = false;
            if (gameS.seatBetDict.ContainsKey(seat)) {
                sendBox = true;
                bet = gameS.seatBetDict[seat];
            }

            if (Aptitude.GameController.Instance.betPriceMap.ContainsKey(seat.Length)) {
                int multiply = Aptitude.GameController.Instance.betPriceMap[seat.Length];
                betBox.transform.Find("NumberTxt").GetComponent<Text>().text = seat;
                betBox.transform.Find("PlayForTxt").GetComponent<Text>().text = bet.ToString();
                betBox.transform.Find("WinTxt").GetComponent<Text>().text = (bet * multiply).ToString();
                if (bet > 0 && sendBox && onMouseOver) {
                    betBox.SetActive(true);
                }
                betBox.transform.position = transform.position + offSet;
            }
        }
    }

    public void OnPointerExit(PointerEventData eventData) {
        onMouseOver = false;
        animator.Play("betslot_out_anim");

        GameObject betBox = null;
        // Two-character seats and any length other than three use the left info box.
        if (seat.Length == 2) {
            betBox = gameS.betSlotInfoRUI;
        }
        else if (seat.Length == 3) {
            betBox = gameS.betSlotInfoUI;
        }
        else {
            betBox = gameS.betSlotInfoRUI;
        }

        if (betBox == null) {
            return;
        }
        betBox.SetActive(false);

        GameObject insuffBox = gameS.insuffBalanceBox;
        if (seat.Length == 3) {
            insuffBox = gameS.insuffBalanceBoxR;
        }
        // The box is moved back onto the slot before being hidden.
        insuffBox.transform.position = transform.position;
        insuffBox.SetActive(false);
    }

    /// <summary>
    /// BET shrinks the seat label to the upper part of the button and shows the bet in child 1.
    /// NORMAL restores a full-size black label and clears the value. WIN has no case, so it changes
    /// nothing.
    /// </summary>
    void UpdateState(ButtonState buttonState) {
        switch (buttonState) {
            case ButtonState.NORMAL:
                if (redBtn) {
                    GetComponent<Image>().sprite = gameS.redImg;
                }
                else {
                    GetComponent<Image>().sprite = gameS.greenImg;
                }
                transform.GetChild(0).GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                transform.GetChild(0).GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
                transform.GetChild(0).GetComponent<Text>().color = Color.black;
                transform.GetChild(1).GetComponent<Text>().text = string.Empty;
                break;
            case ButtonState.BET:
                if (redBtn) {
                    GetComponent<Image>().sprite = gameS.redSelectedImg;
                }
                else {
                    GetComponent<Image>().sprite = gameS.greenSelectedImg;
                }
                transform.GetChild(0).GetComponent<RectTransform>().offsetMin = new Vector2(0, 19.25f);
                transform.GetChild(0).GetComponent<RectTransform>().offsetMax = new Vector2(0, -2.5f);
                transform.GetChild(0).GetComponent<Text>().color = Color.white;
                transform.GetChild(1).GetComponent<Text>().text = betButtonValue.ToString();
                break;
        }
    }

    /// <summary>
    /// Clears only the shown value and hides the input field, leaving betHistory, lastBet and
    /// betButtonValue as they were.
    /// </summary>
    internal void Reset() {
        transform.GetChild(1).GetComponent<Text>().text = string.Empty;
        DisableInputField();
    }

    public void ButtonClick() {
        gameS.SendBetRequest(seat, OnError);
        gameS.PlayMusic(GameUtil.Music.BUTTON);
    }

    public void OnPointerClick(PointerEventData eventData) {
        // Right-click undoes the most recent increment, never the whole bet, and only when there
        // is history.
        if (eventData.button == PointerEventData.InputButton.Right && betHistory.Count > 0) {
            gameS.PlayMusic(GameUtil.Music.UNDO);
            gameS.SendClearSingleBetRequest(betHistory.LastOrDefault(), seat);
        }
    }

    /// <summary>
    /// Requires a non-empty history, because RemoveLast throws on an empty list. With bets of 10
    /// and then a total of 30, history is [10, 20] and lastBet is 30. Undo removes 20, lowers
    /// lastBet to 10, and passes the undo flag so ValueUpdates does not record it again.
    /// </summary>
    public void OnUndo(int chip) {
        int lastVal = betHistory.LastOrDefault();
        betHistory.RemoveLast();
        lastBet -= lastVal;
        ValueUpdates(chip, true);
        if (betHistory.Count <= 0) {
            Clear();
            gameS.seatBetDict.Remove(seat);
        }
    }

    /// <summary>
    /// chip is the seat's new total, not the increment. A three-digit seat marks its tab as bet,
    /// with the tab id taken from the hundreds digit, so seat 345 gives tab 3. A total of zero or
    /// less only returns the look to NORMAL, leaving the history untouched.
    /// </summary>
    public void ValueUpdates(int chip, bool undo = false) {
        betButtonValue = chip;
        if (chip > 0) {
            if (seat.Length == 3) {
                var tabId = int.Parse(seat) / 100;
                var tabButton = gameS.tripleTabManager.GetTabButtonById(tabId);
                tabButton.ChangeState(TabButton_TC.TabState.BET);
            }
            gameS.EnableGameButtons(GameUtil.ButtonType.CLEAR, true);
            gameS.EnableGameButtons(GameUtil.ButtonType.DOUBLE, true);

            if (!undo) {
                // A previous total of 10 and a new total of 25 record an increment of 15.
                int newChip = (chip - lastBet);
                betHistory.AddLast(newChip);
                lastBet = chip;
            }
            UpdateState(ButtonState.BET);
        }
        else {
            UpdateState(ButtonState.NORMAL);
        }
        RefreshSuggestionBox();
    }

    /// <summary>
    /// Clear and Double are turned off only once no seat in the game still holds a bet.
    /// </summary>
    internal void Clear() {
        betButtonValue = 0;
        gameS.seatBetDict.Remove(seat);
        betHistory.Clear();
        lastBet = 0;
        UpdateState(ButtonState.NORMAL);
        if (gameS.seatBetDict.Count <= 0) {
            gameS.EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
            gameS.EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
        }
    }
}
