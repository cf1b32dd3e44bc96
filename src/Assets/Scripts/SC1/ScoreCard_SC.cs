/*
 * Fills a fixed row of score-card slots from spin history. Each slot shows a card value image, a
 * suit image and, for bonus spins above 1, a bonus image. Reset clears only the two card images.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace SC1 {
    /// <summary>
    /// Manage game all scorecards
    /// </summary>
  
    public class ScoreCard_SC : MonoBehaviour {
        public Transform[] gamehistoryObjs;

        [Space]
        public Sprite[] bonusImages;

        public Sprite[] cardValueI;
        public Sprite[] cardSuiteI;


        public void Reset() {
            foreach (var item in gamehistoryObjs) {
                item.GetChild(0).GetComponent<Image>().sprite = null;
                item.GetChild(1).GetComponent<Image>().sprite = null;
              

            }
        }

        /// <summary>
        /// The dictionary needs keys 0 to gamehistoryObjs.Length - 1. The first digit of luckyNo
        /// indexes cardValueI and the second indexes cardSuiteI, so "37" picks cardValueI[3] and
        /// cardSuiteI[7].
        /// </summary>
        internal void ShowSpinHistory(Dictionary<int, GameUtil.SpinHistory> spinHistoryDict) {
            for (int i = 0; i < gamehistoryObjs.Length; i++) {

                string sw =  spinHistoryDict[i].luckyNo.Substring(0, 1);
                string wh = spinHistoryDict[i].luckyNo.Substring(1, 1);

                gamehistoryObjs[i].GetChild(0).GetComponent<Image>().sprite = cardValueI[int.Parse(sw)];
                gamehistoryObjs[i].GetChild(1).GetComponent<Image>().sprite = cardSuiteI[int.Parse(wh)];
                gamehistoryObjs[i].GetChild(3).gameObject.SetActive(false);


                // A bonusSpin of 2 shows bonusImages[1]; a value of 1 or less hides the bonus
                // slot.
                if (spinHistoryDict[i].bonusSpin > 1) {
                    gamehistoryObjs[i].GetChild(2).gameObject.SetActive(true);
                    gamehistoryObjs[i].GetChild(2).GetComponent<Image>().sprite = bonusImages[spinHistoryDict[i].bonusSpin - 1];
                } else {
                    gamehistoryObjs[i].GetChild(2).gameObject.SetActive(false);
                }
            }
        }
    }
}
