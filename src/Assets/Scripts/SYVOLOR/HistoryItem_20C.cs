/*
 * Fills one history row from a game history record. The serial number, game ID, played chips and
 * won chips go into the labels, and the result reads WIN when any chips were won.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SYVOLOR
{
    public class HistoryItem_20C : MonoBehaviour
    {
        public Text sNoTxt;

		public Text gameIDTxt;

		public Text playTxt;

		public Text winTxt;

		public Text resultTxt;

		public void UpdateHistory(int sNo,GameUtil.GameHistory gameHistroy)
        {
			sNoTxt.text = sNo.ToString();
			gameIDTxt.text = gameHistroy.gameId;
			playTxt.text = gameHistroy.playedChips.ToString();
			winTxt.text = gameHistroy.winChips.ToString();
			// A win of exactly zero chips counts as LOSE.
			resultTxt.text = (gameHistroy.winChips > 0) ? "WIN" : "LOSE";
        }

    }
}
