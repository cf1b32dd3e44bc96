/*
 * Shows recent spin results as card value and suit images, with a bonus badge in each history
 * slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoreCard_JJ : MonoBehaviour

{
    public Transform[] gamehistoryObjs;
    [Space]
    public Sprite[] bonusImages;
    public Sprite[] cardValueI;
    public Sprite[] cardSuiteI;

    /// <summary>
    /// Clears the value and suit sprites of every slot but leaves the bonus badge as it is.
    /// </summary>
    public void Reset()
    {
        foreach (Transform gameHisObj in gamehistoryObjs)
        {
            gameHisObj.GetChild(0).GetComponent<Image>().sprite = null;
            gameHisObj.GetChild(1).GetComponent<Image>().sprite = null;
        }   
    }
    /// <summary>
    /// Slot i reads dictionary key i, so keys 0 to slot count minus 1 must exist. The first two
    /// characters of luckyNo are digits that index the value and suit sprites, e.g. "31" picks
    /// cardValueI[3] and cardSuiteI[1]. The badge shows only when bonusSpin is above 1, and its
    /// sprite index is bonusSpin - 1, with 0 mapped to 0.
    /// </summary>
    internal void ShowSpinHistory(Dictionary<int, GameUtil.SpinHistory> spinHistoryDict) {
        for (int i = 0; i < gamehistoryObjs.Length; i++) {

            string cardValue = spinHistoryDict[i].luckyNo.Substring(0, 1);
            string cardSuit = spinHistoryDict[i].luckyNo.Substring(1, 1);
            gamehistoryObjs[i].GetChild(0).GetComponent<Image>().sprite = cardValueI[int.Parse(cardValue)];
            gamehistoryObjs[i].GetChild(1).GetComponent<Image>().sprite = cardSuiteI[int.Parse(cardSuit)];
            gamehistoryObjs[i].GetChild(2).gameObject.SetActive( spinHistoryDict[i].bonusSpin > 1);
            gamehistoryObjs[i].GetChild(2).GetComponent<Image>().sprite = bonusImages[(spinHistoryDict[i].bonusSpin == 0 ? 0 : spinHistoryDict[i].bonusSpin - 1)];
        }
    }
}
