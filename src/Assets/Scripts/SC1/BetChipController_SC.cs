/*
 * Keeps the SC1 chip buttons and the value of the chip selected last. Awake turns the shared
 * highlight marker on or off to match showHighlight. ResetChips sets each chip back to unselected
 * at normal scale, which BetChip_SC relies on before marking a new choice.
 */
using UnityEngine;

namespace SC1
{
    public class BetChipController_SC : MonoBehaviour {

        public BetChip_SC[] betChips;

        [Space]
        public int curSelectedChip;

        public Transform chipHighlight;

        [Space]
        public bool showHighlight;

        void Awake() {
            if (!showHighlight) {
                chipHighlight.gameObject.SetActive(false);
            }
            else {
                chipHighlight.gameObject.SetActive(true);
            }
        }

        public void SelectChip(int index) {
            betChips[index].SelectChip();
        }

        internal void ResetChips() {
            foreach (var chip in betChips) {
                chip.ResetChip();
            }
        }
    }
}
