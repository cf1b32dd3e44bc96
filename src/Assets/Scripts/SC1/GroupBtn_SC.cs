/*
 * Handles an SC1 group bet button that spans several seat buttons. A click plays a sound and asks
 * the parent GameSC to place a bet array from this button's section, row flag, tab and object
 * name, reporting refusals through OnError. A right click reverses the latest group chip: it drops
 * this group's newest link on each connected Button_SC, lowers the matching per-digit counter, and
 * sends one undo entry per seat to the game. Instances register in the static GameSC.grpBetButtons
 * list on Start and unregister on OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SC1
{
    [RequireComponent(typeof(Button))]
    public class GroupBtn_SC : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// Each name must match a scene object carrying Button_SC, with a digit 0 to 3 at index 0
        /// when row is true or index 1 when it is false.
        /// </summary>
        public string[] ConnectButtons;
        public bool row;
        public int section;
        public int tab;

        public int GroupbetCount;
        /// <summary>
        /// Chip values of group bets in the order placed; undo always takes from the end.
        /// </summary>
        public List<int> chipValueHistory = new List<int>();
        /// <summary>
        /// Group chip counts per seat digit; the array has four slots, so digits above 3 would fall
        /// outside it.
        /// </summary>
        public int[] childBetValue = new int[4];
        public int ChipValue;

        public GameObject valueChipG { get; set; }

        private GameSC gameS
        {
            get
            {
                return transform.GetComponentInParent<GameSC>();
            }
        }

        void Awake()
        {
            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener(BtnClick);
        }

        void Start()
        {
            // Paired with the removal in OnDestroy, so a destroyed button leaves the shared list.
            GameSC.grpBetButtons.Add(this);
        }

        public void BtnClick()
        {
            gameS.PlayMusic(GameUtil.Music.BUTTON);
            gameS.SendBetArrayRequest(section, row, tab, name, OnError);
        }

        public void OnError(Exception e)
        {
            // Only these two exception types set a status message; others are ignored here.
            if (e is GameUtil.NotEnoughCoinsException)
            {
                gameS.UpdateStatusMsg(Constants_SC.NOT_ENOUGH_POINTS);
            }
            else if (e is GameUtil.MaxLimitReachedException)
            {
                gameS.UpdateStatusMsg(Constants_SC.MAX_LIMIT_REACHED);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Ignores anything but a right click, and does nothing when no group chip is recorded.
            if (eventData.button != PointerEventData.InputButton.Right || chipValueHistory.Count <= 0)
            {
                return;
            }
            // The newest chip is popped and applied to every connected seat; for example, history
            // [20, 100] undoes 100 on each seat and leaves [20].
            int chip = chipValueHistory[chipValueHistory.Count - 1];
            chipValueHistory.RemoveAt(chipValueHistory.Count - 1);
            GroupbetCount--;
            Dictionary<string, int> undoBets = new Dictionary<string, int>();
            foreach (string seat in ConnectButtons)
            {
                Button_SC singleBetButton = GameObject.Find(seat).GetComponent<Button_SC>();
                // Only the newest occurrence of this group's name is removed, so an earlier bet
                // from this group on the same seat stays linked.
                int index = singleBetButton.parentName.LastIndexOf(name);
                if (index >= 0)
                {
                    singleBetButton.parentName.RemoveAt(index);
                    singleBetButton.groupBetCount--;
                }
                // For seat "14", row true reads digit 1 and row false reads digit 4; the guard
                // keeps the counter at zero or above.
                int digit = int.Parse(row ? seat.Substring(0, 1) : seat.Substring(1, 1));
                if (childBetValue[digit] > 0)
                {
                    childBetValue[digit]--;
                }
                undoBets[seat] = chip;
            }
            gameS.PlayMusic(GameUtil.Music.UNDO);
            gameS.SendUndoGroupBetRequest(undoBets);
        }

        public void UpdateTotalAmount()
        {
            // The displayed total becomes the sum of what remains in the history.
            ChipValue = chipValueHistory.Sum();
            ValueUpdates(ChipValue, true);
        }

        public void ValueUpdates(int chip, bool undo = false)
        {
            ChipValue = chip;
            // The amount is kept even when no value chip object has been assigned yet.
            if (valueChipG == null)
            {
                return;
            }
            // Positive amounts show the chip image and number; zero hides the image and puts Play
            // in the second text.
            valueChipG.GetComponent<Image>().enabled = chip > 0;
            valueChipG.transform.GetChild(0).GetComponent<Text>().text = chip > 0 ? chip.ToString() : string.Empty;
            valueChipG.transform.GetChild(1).GetComponent<Text>().text = chip > 0 ? string.Empty : "Play";
        }

        public void ClearPlay(bool enable)
        {
            // Clears the Play hint only when asked and only if Play is what is shown.
            if (valueChipG != null && valueChipG.transform.GetChild(1).GetComponent<Text>().text == "Play" && enable)
            {
                valueChipG.transform.GetChild(1).GetComponent<Text>().text = string.Empty;
            }
        }

        public void ClearValue()
        {
            // Resets counters, history and digit counts, then shows the empty state.
            GroupbetCount = 0;
            chipValueHistory.Clear();
            Array.Clear(childBetValue, 0, childBetValue.Length);
            ValueUpdates(0);
        }

        void OnDestroy()
        {
            GameSC.grpBetButtons.Remove(this);
        }
    }
}
