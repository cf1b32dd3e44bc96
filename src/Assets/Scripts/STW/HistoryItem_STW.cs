/*
 * Fills one history row's four text labels from its serial number and a GameHistory record's game
 * id, played chips and won chips.
 */
using UnityEngine;
using UnityEngine.UI;
using GameUtil;
public class HistoryItem_STW : MonoBehaviour {

    public Text sNoTxt,gameIDTxt,playTxt, winTxt;

    public void UpdateHistory(int sNo, GameHistory gameHistroy) {
        sNoTxt.text = sNo.ToString();
        gameIDTxt.text = gameHistroy.gameId;
        playTxt.text = gameHistroy.playedChips.ToString();
        winTxt.text = gameHistroy.winChips.ToString();
    }

}
