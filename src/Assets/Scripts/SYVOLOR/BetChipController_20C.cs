/*
 * Holds the SYVOLOR chip buttons and the value of the chip picked last, which Button_20C reads to
 * choose a sprite. Awake shows or hides the shared highlight marker to match showHighlight.
 * ResetChips puts every chip back to unselected at scale 1.
 */
using UnityEngine;

namespace SYVOLOR
{
    public class BetChipController_20C : MonoBehaviour {

        public BetChip_20C[] betChips;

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
