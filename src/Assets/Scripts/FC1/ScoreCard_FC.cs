/*
 * Fills each past-spin slot with a card value label, a suit image and a bonus badge taken from
 * spin history. Reset blanks the value and suit in every slot. The card text and suit sprites come
 * from lookup arrays on the parent GameFC.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameUtil;

namespace FC1
{
    public class ScoreCard_FC : MonoBehaviour
    {
        public Transform[] gamehistoryObjs;

        [Space]
        public Sprite[] bonusImages;

        private GameFC gameS { get { return GetComponentInParent<GameFC>(); } }

        public void Reset()
        {
            foreach(Transform spinObj in gamehistoryObjs)
            {
                spinObj.GetChild(0).GetChild(0).GetComponent<Text>().text = null;
                spinObj.GetChild(0).GetChild(1).GetComponent<Image>().sprite = null;
            }
        }

        /// <summary>
        /// The dictionary needs every key from 0 to gamehistoryObjs.Length - 1; a missing key
        /// throws KeyNotFoundException.
        /// </summary>
        internal void ShowSpinHistory(Dictionary<int, SpinHistory> spinHistoryDict)
        {
            for(int i=0; i<gamehistoryObjs.Length; i++)
            {
                // luckyNo holds the suit index in its first character and the value index after
                // it. "25" gives suit 2 and value 5; a three-character "312" gives suit 3 and
                // value 12.
                string cardValue = spinHistoryDict[i].luckyNo.Substring(1, 1);

                string cardSuite = spinHistoryDict[i].luckyNo.Substring(0, 1);

                if (spinHistoryDict[i].luckyNo.Length == 3)
                {
                    cardValue = spinHistoryDict[i].luckyNo.Substring(1, 2);
                    
                }

                gamehistoryObjs[i].GetChild(0).GetChild(0).GetComponent<Text>().text = gameS.CardValueI[int.Parse(cardValue)];
                gamehistoryObjs[i].GetChild(0).GetChild(1).GetComponent<Image>().sprite = gameS.CardSuiteI[int.Parse(cardSuite)];

                // The third child of each slot is hidden on every update.
                gamehistoryObjs[i].GetChild(2).gameObject.SetActive(false);

                // A bonusSpin above 1 shows bonusImages[bonusSpin - 1]; for example, 3 picks index
                // 2. A value of 1 or less hides the badge, so bonusImages[0] is never used here.
                if (spinHistoryDict[i].bonusSpin > 1)
                {
                    gamehistoryObjs[i].GetChild(1).gameObject.SetActive(true);
                    gamehistoryObjs[i].GetChild(1).GetComponent<Image>().sprite = bonusImages[spinHistoryDict[i].bonusSpin - 1];
                }
                else {
                    gamehistoryObjs[i].GetChild(1).gameObject.SetActive(false);
                }

            }
        }
    }
}
