/*
 * Shows recent spin results in a fixed row of slots, each holding four Text children: the lucky
 * number's first and second characters, the whole number, and a bonus label. Reset blanks all four
 * in every slot; Unity also calls a method named Reset in the editor when the component is added
 * or reset.
 */
using GameUtil;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoreCard_DC_AB : MonoBehaviour
{
    public Transform[] gamehistoryObjs;

    public void Reset() {
        foreach (Transform child in gamehistoryObjs) {
            child.GetChild(0).GetComponent<Text>().text = String.Empty;
            child.GetChild(1).GetComponent<Text>().text = String.Empty;
            child.GetChild(2).GetComponent<Text>().text = String.Empty;
            child.GetChild(3).GetComponent<Text>().text = String.Empty;
        }
    }

    /// <summary>
    /// Slot i reads spinHistoryDict[i], so the dictionary needs keys 0 to the slot count minus one,
    /// and each luckyNo needs at least two characters.
    /// </summary>
    internal void ShowSpinHistory(Dictionary<int, SpinHistory> spinHistoryDict) {
        for (int i = 0; i < gamehistoryObjs.Length; i++) {
            gamehistoryObjs[i].GetChild(0).GetComponent<Text>().text = spinHistoryDict[i].luckyNo.Substring(0, 1);
            gamehistoryObjs[i].GetChild(1).GetComponent<Text>().text = spinHistoryDict[i].luckyNo.Substring(1, 1);
            gamehistoryObjs[i].GetChild(2).GetComponent<Text>().text = spinHistoryDict[i].luckyNo;
            gamehistoryObjs[i].GetChild(3).GetComponent<Text>().text = bonusValue(spinHistoryDict[i].bonusSpin);
        }
    }

    /// <summary>
    /// A bonus of 0 or 1 shows "N"; any other value shows the multiplier, e.g. 3 gives "3X".
    /// </summary>
    private string bonusValue(int b) {
        String text = string.Empty;
        switch (b) {
            case 0:
            case 1:
                text = "N";
                break;
            default:
                text = b + "X";
                break;
        }
        return text;
    }
}
