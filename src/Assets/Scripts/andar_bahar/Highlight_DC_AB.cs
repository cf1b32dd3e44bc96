/*
 * Marks the winning number for each of two wheels. ShowResult with index 0 fills the outer marker,
 * and index 1 fills the inner marker and also shows the frame. ResetResult hides and clears all
 * three before the next round.
 */
using UnityEngine;
using Aptitude;
using UnityEngine.UI;


public class Highlight_DC_AB : MonoBehaviour
{
    public Transform outerHightlight;
    public Transform innerHightlight;

    [Space]
    public GameObject highlightFrame;
    
    /// <summary>
    /// Reset the Result arrow
    /// </summary>
    public void ResetResult()
    {
        outerHightlight.gameObject.SetActive(false);
        innerHightlight.gameObject.SetActive(false);
        outerHightlight.GetChild(0).GetComponent<Text>().text = string.Empty;
        innerHightlight.GetChild(0).GetComponent<Text>().text = string.Empty;
        highlightFrame.SetActive(false);
    }



    /// <summary>
    /// Shows the result.
    /// </summary>
    internal void ShowResult(int wheelIndex,string winNum)
    {
        // Any index other than 0 or 1 is ignored and changes nothing.
        switch (wheelIndex)
        {
            case 0:
                outerHightlight.gameObject.SetActive(true);
                outerHightlight.GetChild(0).GetComponent<Text>().text = winNum;
                break;
            case 1:
                innerHightlight.gameObject.SetActive(true);
                innerHightlight.GetChild(0).GetComponent<Text>().text = winNum;
                highlightFrame.SetActive(true);
                break;
        }
        
    }
}
