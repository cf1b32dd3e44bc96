/*
 * Fills one history row with a serial number and a GameHistory record's game ID, played and won
 * chips. The row reads WIN only when winChips is above zero, and LOSE for zero or less.
 */
using UnityEngine;
using UnityEngine.UI;
using GameUtil;

namespace FC1{
public class HistoryItem_FC : MonoBehaviour {
	public Text sNoTxt;
	public Text gameIDTxt;
	public Text playTxt;
	public Text winTxt;
	public Text resultTxt;

	public void UpdateHistory (int sNo, GameHistory gameHistroy) {
		sNoTxt.text = sNo.ToString ();
		gameIDTxt.text = gameHistroy.gameId;
		playTxt.text = gameHistroy.playedChips.ToString ();
		winTxt.text = gameHistroy.winChips.ToString ();
		resultTxt.text = (gameHistroy.winChips > 0) ? "WIN" : "LOSE";
	}
}
}
