/*
 * Runs one seat button of the SYVOLOR board and tracks that seat's bet total. With mouse input a
 * click asks the parent Game20C for a bet on this seat; with keyboard input it opens an input
 * field whose every change is sent as a bet amount. The game reports each new total back through
 * ValueUpdates, which records the increase in betHistory. A right click undoes the newest bet,
 * first unwinding a group link if the bet came from a GroupBtn_20C. InitButton must run before the
 * undo or value methods, since it creates betHistory and sets seat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Aptitude;
using GameUtil;

namespace SYVOLOR
{
    [RequireComponent(typeof(Button))]
    public class Button_20C : MonoBehaviour, IPointerClickHandler
    {
        [HideInInspector]
        public string seat;
        /// <summary>
        /// Current bet total shown on this seat.
        /// </summary>
        public int betButtonValue;

        /// <summary>
        /// Stack of bet sources kept in step with groupBetCount: "S" marks a direct click, any
        /// other entry is the object name of the group that placed the bet.
        /// </summary>
        public List<string> parentName = new List<string>();
        /// <summary>
        /// Running total from the last recorded update, used to turn each new total into the
        /// increase stored in betHistory.
        /// </summary>
        private int lastBet;
        public int groupBetCount;
        public bool lastbetGroup;

        Game20C gameS
        {
            get
            {
                return transform.GetComponentInParent<Game20C>();
            }
        }

        /// <summary>
        /// Increases per bet in order, not totals; for example, totals 10 then 50 store [10, 40].
        /// </summary>
        public LinkedList<int> betHistory { get; set; }
        public GameObject valueChipG { get; set; }
        InputField inputField
        {
            get
            {
                // Expects the input field at child 2's first child; child 1 is the highlight and
                // child 3 the chip image with its text.
                return transform.GetChild(2).GetChild(0).GetComponent<InputField>();
            }
        }

        void OnEnable()
        {
            // Clearing first stops repeated enables from stacking listeners, and in mouse mode the
            // field is left with none.
            inputField.onValueChanged.RemoveAllListeners();
            if (UIManager.Instance.inputType == InputType.KEYBOARD)
            {
                inputField.onValueChanged.AddListener((data) =>
                {
                    // Fires on every keystroke, so typing "50" sends 5 and then 50.
                    SendBetRequest(data);
                });
            }
        }

        public void InitButton()
        {
            seat = name;
            Game20C.betButtons.Add(this);
            betHistory = new LinkedList<int>();
            GetComponent<Button>().onClick.AddListener(ButtonClick);
        }

        void SendBetRequest(string chipData)
        {
            // Non-empty text is read as the new amount; empty text clears a placed bet through the
            // game, or resets the seat locally if none is recorded.
            if (chipData.Length > 0)
            {
                gameS.SendBetRequest(seat, int.Parse(chipData), OnError);
            }
            else
            {
                if (gameS.seatBetDict.ContainsKey(seat))
                    gameS.SendClearSingleBetRequest(gameS.seatBetDict[seat], seat);
                else
                    Clear();
            }
        }

        public void DisableInputField()
        {
            // Shows the chip image only for a positive total and otherwise restores the Play text,
            // then hides the input field.
            transform.GetChild(3).GetComponent<Image>().enabled = betButtonValue > 0;
            if (betButtonValue <= 0)
            {
                transform.GetChild(3).GetChild(0).GetComponent<Text>().text = "Play";
            }
            if (inputField)
            {
                inputField.gameObject.SetActive(false);
            }
        }

        public void OnError(Exception e)
        {
            // Drops the last typed character after a refused bet, for example "505" becomes "50";
            // a single character is kept.
            if (inputField != null && inputField.text.Length > 1)
            {
                inputField.text = inputField.text.Substring(0, inputField.text.Length - 1);
            }
            if (e is NotEnoughCoinsException)
            {
                gameS.UpdateStatusMsg(Constants_20C.NOT_ENOUGH_POINTS);
            }
            else if (e is MaxLimitReachedException)
            {
                gameS.UpdateStatusMsg(Constants_20C.MAX_LIMIT_REACHED);
            }
        }

        internal void Reset()
        {
            DisableInputField();
        }

        public void ButtonClick()
        {
            if (UIManager.Instance.inputType == InputType.MOUSE)
            {
                // Pushes "S" with the count, so a later right click knows this bet was placed
                // directly.
                gameS.SendBetRequest(seat, OnError);
                gameS.PlayMusic(Music.BUTTON);
                groupBetCount++;
                parentName.Add("S");
            }
            else
            {
                // Keyboard mode closes other seats' fields through the game, then opens and
                // focuses this one and hides the chip image so it does not cover the field.
                gameS.DisableInputFields();
                inputField.gameObject.SetActive(true);
                inputField.Select();
                transform.GetChild(3).GetComponent<Image>().enabled = false;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Right || betHistory.Count <= 0)
            {
                return;
            }
            // groupBetCount is used as the stack size, so after the decrement it indexes the
            // newest parentName entry.
            if (parentName.Count > 0 && groupBetCount > 0)
            {
                groupBetCount--;
                if (parentName[groupBetCount] != "S")
                {
                    // The group is found by its object name; its digit counter and newest chip are
                    // removed only when the counter is positive, and its total is then recomputed.
                    GroupBtn_20C group = GameObject.Find(parentName[groupBetCount]).GetComponent<GroupBtn_20C>();
                    int digit = int.Parse(group.row ? seat.Substring(0, 1) : seat.Substring(1, 1));
                    if (group.childBetValue[digit] > 0)
                    {
                        group.childBetValue[digit]--;
                        if (group.chipValueHistory.Count > 0)
                        {
                            group.chipValueHistory.RemoveAt(group.chipValueHistory.Count - 1);
                        }
                    }
                    group.UpdateTotalAmount();
                    gameS.UpdateTotalBalanceGroup();
                }
                parentName.RemoveAt(groupBetCount);
            }
            gameS.PlayMusic(Music.UNDO);
            // The undo is sent as the newest recorded increase; the game is expected to answer
            // through OnUndo.
            gameS.SendClearSingleBetRequest(betHistory.LastOrDefault(), seat);
        }

        /// <summary>
        /// Pops the newest increase and shows the new total without recording it again; for
        /// example, history [10, 40] with lastBet 50 and OnUndo(10) leaves [10] and lastBet 10. It
        /// needs at least one entry in betHistory.
        /// </summary>
        public void OnUndo(int chip)
        {
            int last = betHistory.LastOrDefault();
            betHistory.RemoveLast();
            lastBet -= last;
            ValueUpdates(chip, true);
            // Once the history is empty, the seat is dropped from the game's bet map and reset.
            if (betHistory.Count <= 0)
            {
                gameS.seatBetDict.Remove(seat);
                Clear();
            }
        }

        public void ValueUpdates(int chip, bool undo = false)
        {
            betButtonValue = chip;
            // A positive total updates both chip displays and their sprite and enables Double and
            // Clear; zero or less resets the seat instead.
            if (chip > 0)
            {
                valueChipG.transform.GetChild(0).GetComponent<Text>().text = chip.ToString();
                valueChipG.GetComponent<Image>().enabled = true;
                transform.GetChild(3).GetComponent<Image>().enabled = true;
                transform.GetChild(3).GetChild(0).GetComponent<Text>().text = chip.ToString();
                BetButtonChipUpdate();
                // Undo callers pass true, so the history is not pushed again; otherwise, for
                // example, lastBet 10 and chip 50 record 40.
                if (!undo)
                {
                    betHistory.AddLast(chip - lastBet);
                    lastBet = chip;
                }
                gameS.EnableGameButtons(ButtonType.DOUBLE, true);
                gameS.EnableGameButtons(ButtonType.CLEAR, true);
            }
            else
            {
                Clear();
            }
            // The balance is refreshed in both branches, including after Clear.
            gameS.UpdateTotalBalanceGroup();
        }

        internal void Clear()
        {
            // Resets the counters, the source stack and the history together, so the right-click
            // logic starts from an empty state.
            betButtonValue = 0;
            groupBetCount = 0;
            parentName.Clear();
            lastbetGroup = false;
            gameS.seatBetDict.Remove(seat);
            transform.GetChild(1).gameObject.SetActive(false);
            transform.GetChild(3).GetComponent<Image>().enabled = false;
            transform.GetChild(3).GetChild(0).GetComponent<Text>().text = "Play";
            valueChipG.GetComponent<Image>().enabled = false;
            valueChipG.transform.GetChild(0).GetComponent<Text>().text = "Play";
            betHistory.Clear();
            lastBet = 0;
            // The seat was removed above, so an empty map means no seat holds a bet and Double and
            // Clear are disabled.
            if (gameS.seatBetDict.Count <= 0)
            {
                gameS.EnableGameButtons(ButtonType.CLEAR, false);
                gameS.EnableGameButtons(ButtonType.DOUBLE, false);
            }
        }

        public void ShowHighlight()
        {
            transform.GetChild(1).gameObject.SetActive(true);
            // HideHighlight is called by its method name after 5 seconds, so renaming it breaks
            // the timer.
            Invoke("HideHighlight", 5f);
        }

        void HideHighlight()
        {
            transform.GetChild(1).gameObject.SetActive(false);
        }

        void BetButtonChipUpdate()
        {
            // Each chip worth no more than the total overwrites the sprite, so the last qualifying
            // chip in array order wins; for example, chips [10, 50, 100] with total 70 use the 50
            // sprite. If none qualifies, the sprite is unchanged.
            for (int i = 0; i < gameS.betChipsController.betChips.Length; i++)
            {
                if (betButtonValue >= gameS.betChipsController.betChips[i].chipValue)
                {
                    valueChipG.GetComponent<Image>().sprite = gameS.betChipsController.betChips[i].GetComponent<Image>().sprite;
                    transform.GetChild(3).GetComponent<Image>().sprite = gameS.betChipsController.betChips[i].GetComponent<Image>().sprite;
                }
            }
        }

        void OnDestroy()
        {
            // betHistory is null if InitButton never ran.
            if (betHistory != null)
            {
                betHistory.Clear();
            }
            Game20C.betButtons.Remove(this);
        }

        public void ClearPlay(bool enable)
        {
            // Removes the Play hint only when enable is true and Play is currently shown.
            if (transform.GetChild(3).GetChild(0).GetComponent<Text>().text == "Play" && enable)
            {
                transform.GetChild(3).GetChild(0).GetComponent<Text>().text = string.Empty;
            }
        }
    }
}
