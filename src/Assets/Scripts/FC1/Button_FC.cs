/*
 * Drives one seat's bet button. It registers itself in the shared GameFC.betButtons list and sends
 * bet and undo requests to the parent GameFC. It redraws its chip once the game reports the seat's
 * new total through ValueUpdates or OnUndo. In mouse mode a left click bets and a right click
 * undoes; in keyboard mode a click opens the seat's input field, and the typed text is sent as the
 * bet amount. Each bet is kept as an increment in betHistory so that undo can remove the newest
 * one. Clear empties the seat and, once no seat holds a bet, disables the clear, double and bet
 * buttons.
 */
using Aptitude;
using GameUtil;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace FC1
{
    [RequireComponent(typeof(Button))]
    public class Button_FC : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        private enum ButtonState
        {
            NORMAL,
            BET,
            WIN
        }
        public List<string> parentName = new List<string>();
        public Text valueTxt;
        public Image suiteImg;

        [HideInInspector]
        public string seat;
        public int betButtonValue;
        public GameObject valueChipG;

        /// <summary>
        /// Running total last recorded in betHistory. Each new total is turned into an increment
        /// against it.
        /// </summary>
        private int lastBet;
        public int groupBetCount;
        public bool lastbetGroup;


        private GameFC gameS
        {
            get
            {
                return transform.GetComponentInParent<GameFC>();
            }
        }
        /// <summary>
        /// Increments of the seat's total, oldest first. For example, totals of 10 and then 30
        /// store 10 and then 20.
        /// </summary>
        public LinkedList<int> betHistory { get; set; }
        private InputField inputField
        {
            // Assumes the third child holds the InputField. The lookup runs on every access.
            get { return transform.GetChild(2).GetComponent<InputField>(); }
        }

        private void Awake()
        {
            // Added here and removed in OnDestroy, so destroyed buttons leave the shared list.
            GameFC.betButtons.Add(this);
            betHistory = new LinkedList<int>();
        }

        public void InitButton()
        {
            GetComponent<Button>().onClick.AddListener(ButtonClick);
        }

        private void OnEnable()
        {
            if (inputField != null)
            {
                // Listeners are cleared first so repeated enables do not stack duplicate handlers.
                // Typing is only listened to in keyboard mode.
                inputField.onValueChanged.RemoveAllListeners();
                if (Aptitude.UIManager.Instance.inputType == Aptitude.InputType.KEYBOARD)
                {
                    inputField.onValueChanged.AddListener((string data) =>
                    {
                        SendBetRequest(data);
                    });
                }
            }

            // Resetting to NORMAL calls Clear, so every enable starts the seat empty.
            UpdateState(ButtonState.NORMAL);
        }

        private void SendBetRequest(string chipData)
        {
            // Non-empty text must parse as an integer, or the change is ignored. Empty text
            // withdraws the seat's recorded bet, or simply clears the button when the game has no
            // bet for this seat.
            if (chipData.Length > 0)
            {
                int bet;
                if (!int.TryParse(chipData, out bet)) return;
                gameS.SendBetRequest(seat, bet, OnError);
            }
            else
            {
                if (gameS.seatBetDict.ContainsKey(seat))
                {
                    gameS.SendClearSingleBetRequest(gameS.seatBetDict[seat], seat);
                }
                else
                {
                    Clear();
                }

            }
        }

        public void DisableInputField()
        {
            inputField.gameObject.SetActive(false);
        }

        public void OnError(Exception e)
        {
            // Drops the last typed character when the rejected text is longer than one character,
            // so "505" becomes "50". A single character is left as it is.
            if (inputField != null && inputField.text.Length > 1)
            {
                inputField.text = inputField.text.Substring(0, inputField.text.Length - 1);
            }

            if (e is GameUtil.NotEnoughCoinsException)
            {
                gameS.UpdateStatusMsg(Constants_FC.NOT_ENOUGH_POINTS);
            }
            else if (e is GameUtil.MaxLimitReachedException)
            {
                gameS.UpdateStatusMsg(Constants_FC.MAX_LIMIT_REACHED);
            }
        }

        private void UpdateState(ButtonState buttonState)
        {
            switch (buttonState)
            {
                case ButtonState.NORMAL:
                    Clear();
                    break;
                case ButtonState.BET:
                    break;
                default:
                    break;
            }
        }

        internal void Reset()
        {
            DisableInputField();
        }

        public void ButtonClick()
        {
            // Mouse mode sends the bet at once and counts the click in groupBetCount and
            // parentName. Keyboard mode instead closes all input fields, opens this one and hides
            // the chip graphic while the player types.
            if (UIManager.Instance.inputType == InputType.MOUSE)
            {
                gameS.SendBetRequest(seat, OnError);
                gameS.PlayMusic(GameUtil.Music.BUTTON);
                groupBetCount++;
                parentName.Add("S");
            }
            else
            {
                gameS.DisableInputFields();
                inputField.gameObject.SetActive(true);
                inputField.Select();
                transform.GetChild(3).GetChild(1).GetComponent<Text>().text = string.Empty;
                valueChipG.GetComponent<Image>().enabled = false;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Right)
            {
                UndoBet();
                gameS.PlayMusic(GameUtil.Music.UNDO);
            }
        }

        internal void UndoBet()
        {
            int chip = 0;
            if (betHistory.Count > 0)
            {
                // Asks the game to remove only the newest increment. Local state changes later, in
                // OnUndo.
                chip = betHistory.LastOrDefault();
                gameS.SendClearSingleBetRequest(chip, seat);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {

        }

        public void OnPointerExit(PointerEventData eventData)
        {

        }

        public void OnUndo(int chip)
        {
            // Pops the newest increment and lowers lastBet by it. For example, history 10, 20 with
            // lastBet 30 becomes history 10 with lastBet 10. The given value is shown without
            // adding history, and an emptied history clears the seat.
            int lastChip = betHistory.LastOrDefault();
            betHistory.RemoveLast();

            lastBet -= lastChip;

            ValueUpdates(chip, true);

            if (betHistory.Count <= 0)
            {
                Clear();
                gameS.seatBetDict.Remove(seat);
            }
        }

        public void ValueUpdates(int chip, bool undo = false)
        {
            // Stores the seat's new total. A positive total shows a chip with the amount, records
            // the increment unless the call comes from an undo, and enables double, clear and bet.
            // Zero or less clears the seat.
            betButtonValue = chip;
            BetButtonChipUpdate();
            if (chip > 0)
            {
                valueChipG.SetActive(true);
                valueChipG.transform.GetChild(0).GetComponent<Text>().text = chip.ToString();
                valueChipG.GetComponent<Image>().enabled = true;
                inputField.text = chip.ToString();
                BetButtonChipUpdate();
                // In keyboard mode with the field open, the chip image and label are hidden so
                // only the field shows the amount.
                if (UIManager.Instance.inputType == InputType.KEYBOARD && inputField.gameObject.activeInHierarchy)
                {
                    valueChipG.GetComponent<Image>().enabled = false;
                    valueChipG.transform.GetChild(0).GetComponent<Text>().enabled = false;
                }
                if (!undo)
                {
                    int tempLastBet = chip - lastBet;
                    betHistory.AddLast(tempLastBet);
                    lastBet = chip;
                }

                gameS.EnableGameButtons(ButtonType.DOUBLE, true);
                gameS.EnableGameButtons(ButtonType.CLEAR, true);
                gameS.EnableGameButtons(ButtonType.BET, true);
                UpdateState(ButtonState.BET);
            }
            else
            {
                UpdateState(ButtonState.NORMAL);
            }
        }

        internal void Clear()
        {
            inputField.text = string.Empty;
            betButtonValue = 0;
            groupBetCount = 0;
            parentName.Clear();
            lastbetGroup = false;
            gameS.seatBetDict.Remove(seat);
            valueChipG.GetComponent<Image>().enabled = false;
            valueChipG.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
            betHistory.Clear();

            lastBet = 0;
            gameObject.GetComponent<Image>().sprite = gameS.normalButtonBg;

            // Checked after this seat is removed, so the game buttons only switch when no seat
            // still holds a bet.
            if (gameS.seatBetDict.Count <= 0)
            {

                gameS.EnableGameButtons(ButtonType.CLEAR, false);
                gameS.EnableGameButtons(ButtonType.DOUBLE, false);
                gameS.EnableGameButtons(ButtonType.EVEN, true);
                gameS.EnableGameButtons(ButtonType.ODD, true);
                gameS.EnableGameButtons(ButtonType.BET, false);
            }
        }
        private void BetButtonChipUpdate()
        {
            // Uses the sprite of the last chip, in array order, whose value does not exceed the
            // total. For example, chips 10, 50 and 100 with a total of 70 give the 50 chip. If no
            // chip fits, the sprite stays unchanged.
            int total = betButtonValue;
            for (int i = 0; i < gameS.betChipsController.betChips.Length; i++)
            {
                if (total >= gameS.betChipsController.betChips[i].chipValue)
                {
                    valueChipG.GetComponent<Image>().sprite = gameS.betChipsController.betChips[i].GetComponent<Image>().sprite;
                }
            }
        }

        private void OnDestroy()
        {
            if (betHistory != null)
            {
                betHistory.Clear();
            }
            GameFC.betButtons.Remove(this);
        }

        public void ClearPlay(bool enable)
        {

        }
    }
}
