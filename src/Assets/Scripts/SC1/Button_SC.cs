/*
 * Handles one betting seat button on the GameSC table. In mouse mode each click sends a bet
 * request; in keyboard mode each edit of the input field sends one. ValueUpdates takes the seat's
 * new total, updates the chip visuals, records the increment in betHistory and enables the game
 * buttons, and a total of zero or less runs Clear. Right-click undoes the newest bet, unwinding a
 * group counter when parentName says the bet came from a group. InitButton must run first, since
 * it creates betHistory and registers the button in the static GameSC.betButtons list.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using Aptitude;
using GameUtil;
using System.Linq;

namespace SC1
{
    [RequireComponent(typeof(Button))]
    public class Button_SC : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// Taken from the GameObject name in InitButton. It is a two-digit name: the first digit
        /// indexes a row group's childBetValue and the second a column group's.
        /// </summary>
        [HideInInspector]
        public string seat;
        public int betButtonValue;
       
        /// <summary>
        /// One entry per recorded click, newest last: "S" for a direct click, otherwise the name of
        /// a GameObject carrying a GroupBtn_SC. groupBetCount is the index just past the newest
        /// undoable entry.
        /// </summary>
        public List<string> parentName = new List<string>();
        /// <summary>
        /// The seat's total as of the last recorded bet, used to turn each new total into the
        /// increment stored in betHistory.
        /// </summary>
        private int lastBet;
        public int groupBetCount;
        public bool lastbetGroup;

        GameSC gameS
        {
            get
            {
                return transform.GetComponentInParent<GameSC>();
            }
        }

        /// <summary>
        /// Holds increments, not totals: raising the seat from 10 to 25 stores 10, then 15.
        /// </summary>
        public LinkedList<int> betHistory { get; set; }
        public GameObject valueChipG { get; set; }
        /// <summary>
        /// The first child of child 2. The code relies on this child order, together with child 0
        /// (background with BtnSpriteChange_SC) and child 3 (chip image with a label).
        /// </summary>
        UnityEngine.UI.InputField inputField
        {
            get
            {
                return transform.GetChild(2).GetChild(0).GetComponent<InputField>();
            }
        }

        void OnEnable()
        {
            // Removing first keeps listeners from stacking each time the object is enabled again.
            inputField.onValueChanged.RemoveAllListeners();
            if (UIManager.Instance.inputType == InputType.KEYBOARD)
            {
                inputField.onValueChanged.AddListener((data) =>
                {
                    SendBetRequest(data);
                });
            }
        }

        public void InitButton()
        {
            seat = name;
            GameSC.betButtons.Add(this);
            betHistory = new LinkedList<int>();
            GetComponent<Button>().onClick.AddListener(ButtonClick);
            UpdateState(ButtonState.NORMAL);
        }

        /// <summary>
        /// Empty text means the amount was erased: GameSC clears the seat's recorded bet if there
        /// is one, otherwise the seat is cleared only locally. Text that does not parse as an int
        /// is ignored.
        /// </summary>
        void SendBetRequest(string chipData)
        {
            if (chipData.Length > 0)
            {
                int chipValue;
                if (!int.TryParse(chipData, out chipValue)) return;
                gameS.SendBetRequest(seat, chipValue, OnError);
            }
            else
            {
                if (gameS.seatBetDict.ContainsKey(seat))
                    gameS.SendClearSingleBetRequest(gameS.seatBetDict[seat], seat);
                else
                    Clear();
            }
        }

        /// <summary>
        /// Closes keyboard entry and shows the chip display again; with no bet the chip label reads
        /// "Play".
        /// </summary>
        public void DisableInputField()
        {
            if (betButtonValue > 0)
            {
                transform.GetChild(3).GetComponent<Image>().enabled = true;
                valueChipG.transform.GetChild(0).GetComponent<Text>().enabled =true;
                  
            }
            else
            {
                valueChipG.transform.GetChild(0).GetComponent<Text>().enabled = true;
                transform.GetChild(3).GetChild(0).GetComponent<Text>().text = "Play";
            }
            if (inputField)
            {
                inputField.gameObject.SetActive(false);
            }
        }

       

        /// <summary>
        /// Drops the last typed character after a rejected bet, so "150" becomes "15". Setting the
        /// text fires onValueChanged, so in keyboard mode the shorter amount is sent again; a
        /// single character is left alone.
        /// </summary>
        public void OnError(System.Exception e)
        {
            if (inputField != null && inputField.text.Length > 1)
            {
                inputField.text = inputField.text.Substring(0, inputField.text.Length - 1);
            }
            if (e is NotEnoughCoinsException)
            {
                gameS.UpdateStatusMsg(Constants_SC.NOT_ENOUGH_POINTS);
            }
            else if (e is MaxLimitReachedException)
            {
                gameS.UpdateStatusMsg(Constants_SC.MAX_LIMIT_REACHED);
            }
        }

        enum ButtonState
        {
            NORMAL, BET, WIN
        }

        void UpdateState(ButtonState buttonState)
        {
            switch (buttonState)
            {
                case ButtonState.NORMAL:
                    break;
                case ButtonState.BET:
                    break;
            }
        }

        internal void Reset()
        {
            DisableInputField();
        }

        /// <summary>
        /// Mouse mode sends a bet request with no amount given here and logs the click as "S".
        /// Keyboard mode closes every other field, opens this one and hides the chip visuals while
        /// typing.
        /// </summary>
        public void ButtonClick()
        {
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
                valueChipG.transform.GetChild(0).GetComponent<Text>().enabled = false;
                transform.GetChild(3).GetComponent<Image>().enabled = false;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {


            // Undo needs a right-click and at least one recorded increment.
            if (eventData.button == PointerEventData.InputButton.Right && betHistory.Count > 0)
            {
                if (parentName.Count > 0 && groupBetCount > 0)
                {
                    // Decrementing first makes groupBetCount the index of the newest parentName
                    // entry.
                    groupBetCount--;
                    if (parentName[groupBetCount] != "S")
                    {
                        GroupBtn_SC group = GameObject.Find(parentName[groupBetCount]).GetComponent<GroupBtn_SC>();
                        // Row groups are keyed by the seat's first digit and column groups by its
                        // second. For seat "34", a row group undoes childBetValue[3] and a column
                        // group childBetValue[4].
                        if (group.row == true)
                        {
                            if (group.childBetValue[int.Parse(seat.Substring(0, 1))] > 0)
                            {
                                group.childBetValue[int.Parse(seat.Substring(0, 1))]--;
                                if (group.chipValueHistory.Count > 0)
                                {
                                    group.chipValueHistory.RemoveAt(group.chipValueHistory.Count - 1);
                                }
                            }
                            group.UpdateTotalAmount();
                        }
                        else
                        {
                            if (group.childBetValue[int.Parse(seat.Substring(1, 1))] > 0)
                            {
                                group.childBetValue[int.Parse(seat.Substring(1, 1))]--;
                                if (group.chipValueHistory.Count > 0)
                                {
                                    group.chipValueHistory.RemoveAt(group.chipValueHistory.Count - 1);
                                    
                                }
                            }

                            group.UpdateTotalAmount();
                        }
                        gameS.UpdateTotalBalanceGroup();
                    }
                    parentName.RemoveAt(groupBetCount);
                }
                gameS.PlayMusic(GameUtil.Music.UNDO);
                // Requests removal of the newest increment; betHistory itself is trimmed in
                // OnUndo, not here.
                gameS.SendClearSingleBetRequest(betHistory.LastOrDefault(), seat);
            }
        }
      
        public void OnPointerEnter(PointerEventData eventData)
        {
        }

        public void OnPointerExit(PointerEventData eventData)
        {
        }

        /// <summary>
        /// chip is the seat's total after the undo. With history [10, 15] and lastBet 25, popping
        /// 15 leaves lastBet at 10. The history needs at least one entry, since RemoveLast throws
        /// on an empty list, and an emptied history clears the seat.
        /// </summary>
        public void OnUndo(int chip)
        {
            int lastBet = betHistory.LastOrDefault();
            betHistory.RemoveLast();

            this.lastBet -= lastBet;

            ValueUpdates(chip, undo: true);

            if (betHistory.Count <= 0)
            {
                gameS.seatBetDict.Remove(seat);
                Clear();
            }
        }

        /// <summary>
        /// chip is the seat's new total. Unless undo is set, the increment over lastBet is
        /// appended; for example, lastBet 10 and chip 25 append 15.
        /// </summary>
        public void ValueUpdates(int chip, bool undo = false)
        {
            betButtonValue = chip;
            if (chip > 0)
            {
                inputField.text = chip.ToString();
                valueChipG.transform.GetChild(0).GetComponent<Text>().text = chip.ToString();
                valueChipG.GetComponent<Image>().enabled=true;
                transform.GetChild(3).GetComponent<Image>().enabled = true;
                transform.GetChild(3).GetChild(0).GetComponent<Text>().text = chip.ToString();
                BetButtonChipUpdate();
                transform.GetChild(0).GetComponent<Image>().sprite = gameS.betSprite;
                transform.GetChild(0).GetComponent<BtnSpriteChange_SC>().currentSprite = gameS.betSprite;


                // While typing in keyboard mode the input field shows the amount, so the chip
                // overlay is hidden.
                if (UIManager.Instance.inputType == InputType.KEYBOARD&&inputField.gameObject.activeInHierarchy)
                {
                    valueChipG.GetComponent<Image>().enabled = false;
                    valueChipG.transform.GetChild(0).GetComponent<Text>().enabled=false;
                }

                if (!undo)
                {
                    int diffChip = chip - lastBet;
                    betHistory.AddLast(diffChip);
                    this.lastBet = chip;
                }

                BetButtonChipUpdate();
                gameS.EnableGameButtons(ButtonType.DOUBLE, true);
                gameS.EnableGameButtons(ButtonType.BET, true);
                gameS.EnableGameButtons(ButtonType.CLEAR, true);
                
                UpdateState(ButtonState.BET);

            }
            else
            {
                // A total of zero or less resets the seat.
                Clear();
                UpdateState(ButtonState.NORMAL);

            }

            gameS.UpdateTotalBalanceGroup();
          
        }

        /// <summary>
        /// Resets this seat's value, history, group tracking and visuals. When no seat has a bet
        /// left, it disables Clear, Double and Bet and re-enables Even and Odd.
        /// </summary>
        internal void Clear()
        {
            betButtonValue = 0;
            groupBetCount = 0;
            parentName.Clear();

            lastbetGroup = false;
            gameS.seatBetDict.Remove(seat);



            transform.GetChild(3).GetComponent<Image>().enabled = false;
            transform.GetChild(3).GetChild(0).GetComponent<Text>().text = "Play";
            transform.GetChild(0).GetComponent<Image>().sprite = gameS.normalSprite;
            transform.GetChild(0).GetComponent<BtnSpriteChange_SC>().currentSprite = gameS.normalSprite;
            transform.GetChild(0).GetComponent<BtnSpriteChange_SC>().glowPink = false;
            betHistory.Clear();
            lastBet = 0;
            gameS.UpdateTotalBalanceGroup();
            UpdateState(ButtonState.NORMAL);

            if (gameS.seatBetDict.Count <= 0)
            {
                gameS.EnableGameButtons(ButtonType.CLEAR, false);
                gameS.EnableGameButtons(ButtonType.DOUBLE, false);
                gameS.EnableGameButtons(ButtonType.BET, false);
                gameS.EnableGameButtons(ButtonType.EVEN, true);
                gameS.EnableGameButtons(ButtonType.ODD, true);
            }
        }

        /// <summary>
        /// Keeps the sprite of the last chip in betChips whose value does not exceed the total.
        /// With chips ordered 1, 5, 10, 50, a bet of 25 picks the 10 chip; a total below every chip
        /// leaves the sprites unchanged.
        /// </summary>
        void BetButtonChipUpdate()
        {
            int chip = betButtonValue;
            for (int i = 0; i < gameS.betChipsController.betChips.Length; i++)
            {
                if (chip >= gameS.betChipsController.betChips[i].chipValue)
                {
                    valueChipG.GetComponent<Image>().sprite = gameS.betChipsController.betChips[i].GetComponent<Image>().sprite;
                    transform.GetChild(3).GetComponent<Image>().sprite = gameS.betChipsController.betChips[i].GetComponent<Image>().sprite;
                }
            }
        }

        /// <summary>
        /// Unregisters from the static list so GameSC.betButtons holds no destroyed buttons.
        /// </summary>
        void OnDestroy()
        {
            if (betHistory != null)
            {
                betHistory.Clear();
            }
            GameSC.betButtons.Remove(this);
        }


        /// <summary>
        /// Blanks the label only when it reads "Play" and enable is true; any other text is left as
        /// is.
        /// </summary>
        public void ClearPlay(bool enable)
        {
                if (gameObject.transform.GetChild(3).GetChild(0).GetComponent<Text>().text == "Play" && enable)
                {
                    transform.GetChild(3).GetChild(0).GetComponent<Text>().text = string.Empty;
                }
        }
    }
}
