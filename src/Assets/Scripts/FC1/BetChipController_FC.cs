/*
 * Holds the bet chips, the value of the chosen chip and a shared highlight marker. The marker's
 * visibility is fixed once in Awake from showHighlight.
 */
using UnityEngine;

namespace FC1 {
    public class BetChipController_FC : MonoBehaviour {

        public BetChip_FC[] betChips;

        [Space]
        public int curSelectedChip;
        public Transform chipHighlight;

        [Space]
        public bool showHighlight;


        private void Awake()
        {
            if (!showHighlight)
            {
                chipHighlight.gameObject.SetActive(false);
            }
            else
            {
                chipHighlight.gameObject.SetActive(true);
            }
        }

        public void SelectChip(int index)
        {
            betChips[index].SelectChip();
        }

        internal void ResetChips()
        {
            foreach (BetChip_FC chip in betChips)
            {
                chip.ResetChip();
            }
        }
    }

}
