/*
 * Fills one history row with its serial number, game id, and the chips played and won for that
 * game.
 */
using UnityEngine;
using UnityEngine.UI;

public class HistoryItem_DC_AB : MonoBehaviour
{    
    public Text sNoTxt;
    public Text gameIDTxt;
    public Text playTxt;
    public Text winTxt;    
    
    public void UpdateHistory (int sNo, GameUtil.GameHistory gameHistroy)
    {
        sNoTxt.text = sNo.ToString();
        gameIDTxt.text = gameHistroy.gameId;
        playTxt.text = gameHistroy.playedChips.ToString();
        winTxt.text = gameHistroy.winChips.ToString();
    }
}
