/*
 * Shows recent spin results in a fixed row of slots, each with a number label as child 0 and a
 * bonus icon as child 1. Reset blanks every slot, and ShowSpinHistory fills them from a dictionary
 * keyed by slot index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameUtil;

public class ScoreCard_STW : MonoBehaviour
{
    public Transform[] gamehistoryObjs;

    [Space]
    public Sprite[] bonusImages;

    public Color[] numberColors;

    public void Reset()
    {
        foreach (Transform _child in gamehistoryObjs)
        {
            _child.GetComponent<Image>().color = Color.white;
            _child.GetChild(0).GetComponent<Text>().text = string.Empty;

            _child.GetChild(1).gameObject.SetActive(false);

        }
    }

    internal void ShowSpinHistory(Dictionary<int, SpinHistory> spinHistoryDict)
    {
        // Every index from 0 to gamehistoryObjs.Length − 1 must be a key in the dictionary.
        for (int i = 0; i < gamehistoryObjs.Length; i++)
        {
            gamehistoryObjs[i].GetChild(0).GetComponent<Text>().text = spinHistoryDict[i].luckyNo;
            // luckyNo must parse as an integer within the bounds of numberColors, which supplies
            // the slot tint.
            gamehistoryObjs[i].GetComponent<Image>().color = numberColors[int.Parse(spinHistoryDict[i].luckyNo)];

            // A bonusSpin above 1 shows bonusImages[bonusSpin − 1], so 3 picks index 2, and raises
            // the label's bottom edge by 20 units to make room.
            if (spinHistoryDict[i].bonusSpin > 1)
            {
                //Bonus and show special spin image
                gamehistoryObjs[i].GetChild(1).gameObject.SetActive(true);

                gamehistoryObjs[i].GetChild(0).GetComponent<RectTransform>().offsetMin = new Vector2(0, 20);
                gamehistoryObjs[i].GetChild(1).GetComponent<Image>().sprite = bonusImages[spinHistoryDict[i].bonusSpin - 1];
            }
            else
            {
                gamehistoryObjs[i].GetChild(1).gameObject.SetActive(false);

                gamehistoryObjs[i].GetChild(0).GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
            }
        }
    }


}
