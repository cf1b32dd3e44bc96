/*
 * Turns a highlight frame on when a result is shown and off when it is reset.
 */
using UnityEngine;
public class Highlight_JJ : MonoBehaviour {
    public GameObject highlightFrame;

    public void ResetResult() {
        highlightFrame.SetActive(false);
    }

    internal void ShowResult(int wheelIndex, string winNum) {
        highlightFrame.SetActive(true);
    }
}
