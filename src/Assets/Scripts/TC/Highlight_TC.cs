/*
 * Marks winning numbers on up to three rings of a result display. ShowResult activates this
 * object, then, for wheelIndex 0, 1 or 2, the outer, middle or inner highlight, writing winNum
 * into the Text on its first child; only the inner one also turns on highlightFrame. Any other
 * index just activates the object. ResetResult hides all three and the frame and empties their
 * texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class Highlight_TC : MonoBehaviour {

    public Transform outerHightlight;
    public Transform midHightlight;
    public Transform innerHightlight;

    [Space]
    public GameObject highlightFrame;

    public void ResetResult()
    {
        outerHightlight.gameObject.SetActive(false);
        midHightlight.gameObject.SetActive(false);
        innerHightlight.gameObject.SetActive(false);

        outerHightlight.GetChild(0).GetComponent<Text>().text = string.Empty;
        midHightlight.GetChild(0).GetComponent<Text>().text = string.Empty;
        innerHightlight.GetChild(0).GetComponent<Text>().text = string.Empty;

        highlightFrame.SetActive(false);
    }

    internal void ShowResult(int wheelIndex, string winNum)
    {
        gameObject.SetActive(true);
        switch(wheelIndex)
        {
            case 0:
                outerHightlight.gameObject.SetActive(true);
                outerHightlight.GetChild(0).GetComponent<Text>().text = winNum;
                break;

            case 1:
                midHightlight.gameObject.SetActive(true);
                midHightlight.GetChild(0).GetComponent<Text>().text = winNum;
                break;

            case 2:
                innerHightlight.gameObject.SetActive(true);
                innerHightlight.GetChild(0).GetComponent<Text>().text = winNum;
                highlightFrame.SetActive(true);
                break;
        }
    }
}
