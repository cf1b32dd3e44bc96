/*
 * Fills one history row's text fields from a game record, and labels the round WIN when any chips
 * were won and LOSE otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class HistoryItem_JJ : MonoBehaviour
{
    public Text sNoTxt, gameIDTxt;
    public Text playTxt, winTxt, resultTxt;

    public void UpdateHistory(int sNo, GameUtil.GameHistory gameHistroy) {
        sNoTxt.text = sNo.ToString();
        gameIDTxt.text = gameHistroy.gameId;
        playTxt.text = gameHistroy.playedChips.ToString();
        winTxt.text = gameHistroy.winChips.ToString();
        resultTxt.text = gameHistroy.winChips > 0 ? "WIN" : "LOSE";
    }
}
