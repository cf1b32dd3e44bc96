/*
 * Toggles the highlightFrame object for a wheel result: ResetResult hides it and ShowResult makes
 * it visible again.
 */
using UnityEngine;
using UnityEngine.UI;
using SFSLitJson;

public class Highlight_STW : MonoBehaviour
{
    public GameObject highlightFrame;

    public void ResetResult()
    {
        //Reset the result
        highlightFrame.SetActive(false);
    }


    internal void ShowResult(int wheelIndex, string winNum)
    {
        highlightFrame.SetActive(true);
    }
}
