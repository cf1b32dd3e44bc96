/*
 * Shows recent spin results in a fixed set of history slots. Each slot's second child holds a card
 * value text and a suit image. ShowSpinHistory reads each result's lucky number as two
 * single-digit indexes, one into the value table and one into the suit sprites. It then hides the
 * slot's first child and shows its third child with a bonus sprite. Reset blanks the value text
 * and suit image.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace SYVOLOR
{
    public class ScoreCard_20C : MonoBehaviour
    {

        public Transform[] gamehistoryObjs;
        [Space]
        public Sprite[] bonusImages;
        public Sprite[] cardSuiteI;

        /// <summary>
        /// Index 0 is A and index 5 is 9, so the first digit of a lucky number must be 0 to 5.
        /// </summary>
        private string[] cardValueI = { "A", "K", "Q", "J", "10", "9" };


        public void Reset ()
		{
			foreach ( Transform obj in gamehistoryObjs ) {
                obj.GetChild(1).GetChild(0).GetComponent<Text>().text = string.Empty;
                obj.GetChild(1).GetChild(1).GetComponent<Image>().sprite = null;
            }
		}

        internal void ShowSpinHistory(Dictionary<int, GameUtil.SpinHistory> spinHistoryDict)
        {
            for (int i = 0; i < gamehistoryObjs.Length; i ++)
            {
                // The dictionary needs keys 0 up to the slot count minus one. For example, lucky
                // number "23" shows Q with suit sprite 3.
                string cardValue = spinHistoryDict[i].luckyNo.Substring(0, 1);
                string cardSuit = spinHistoryDict[i].luckyNo.Substring(1, 1);

                gamehistoryObjs[i].GetChild(1).GetChild(0).GetComponent<Text>().text = cardValueI[int.Parse(cardValue)];
                gamehistoryObjs[i].GetChild(1).GetChild(1).GetComponent<Image>().sprite = cardSuiteI[int.Parse(cardSuit)];


                gamehistoryObjs[i].GetChild(0).gameObject.SetActive(false);
                if (Aptitude.GameController.Instance.playerBonus)
                {
                    // Bonus 0 and bonus 1 both use sprite 0, and any bonus n above 1 uses sprite
                    // n-1.
                    gamehistoryObjs[i].GetChild(2).GetComponent<Image>().sprite = bonusImages[(spinHistoryDict[i].bonusSpin == 0) ? 0 : spinHistoryDict[i].bonusSpin - 1];
                }
                else
                {
                    gamehistoryObjs[i].GetChild(2).GetComponent<Image>().sprite = bonusImages[0];
                }
                gamehistoryObjs[i].GetChild(2).gameObject.SetActive(true);
            }
        }
    }
}
