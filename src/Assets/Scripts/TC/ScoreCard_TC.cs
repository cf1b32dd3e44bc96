/*
 * Shows recent spins on a score card: each history slot has three text children that display a
 * lucky number and two substrings of it, and Reset blanks every draw-time and history text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoreCard_TC : MonoBehaviour {

    /// <summary>
    /// Draw time board
    /// </summary>
    public GameObject drawTimePanel;
    /// <summary>
    /// Show game selection selectd by player
    /// </summary>
    public Text [] drawTimeTxt;
    /// <summary>
    /// The bonus histroy objects
    /// </summary>
    public Transform [] gamehistoryObjs;

    /// <summary>
    /// Resets the scorecard
    /// </summary>
    public void Reset()
    {
        // Unity also calls a MonoBehaviour method named Reset in the Editor when the component is
        // added or reset, so this runs there as well.
        foreach(Text draw in drawTimeTxt)
        {
            draw.text = string.Empty;
        }

        foreach(Transform historyObjs in gamehistoryObjs)
        {
            historyObjs.GetChild(0).GetComponent<Text>().text = string.Empty;
            historyObjs.GetChild(1).GetComponent<Text>().text = string.Empty;
            historyObjs.GetChild(2).GetComponent<Text>().text = string.Empty;
        }
    }

    internal void ShowSpinHistory(Dictionary<int, GameUtil.SpinHistory> spinHistoryDict)
    {
        for(int i=0; i<gamehistoryObjs.Length; i++)
        {
            // The dictionary needs a key for every slot index from 0 and lucky numbers of at least
            // three characters: "123" shows as "123", "23" and "3".
            gamehistoryObjs[i].GetChild(0).GetComponent<Text>().text = spinHistoryDict[i].luckyNo;
            gamehistoryObjs[i].GetChild(1).GetComponent<Text>().text = spinHistoryDict[i].luckyNo.Substring(1, 2);
            gamehistoryObjs[i].GetChild(2).GetComponent<Text>().text = spinHistoryDict[i].luckyNo.Substring(2, 1);
        }
    }
}
