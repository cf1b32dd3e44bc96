/*
 * Shows or hides a result highlight. When a result is shown the frame always appears, but the
 * background appears only when the win amount is positive.
 */
using UnityEngine;

namespace SYVOLOR
{
    public class Highlight_20C : MonoBehaviour
    {
        public GameObject highlightFrame;
        public GameObject HighLightBG;

        public void ResetResult()
        {
            highlightFrame.SetActive(false);
            HighLightBG.SetActive(false);
            this.gameObject.SetActive(false);
        }

        internal void ShowResult(int wheelIndex, float winAmount)
        {
            this.gameObject.SetActive(true);
            highlightFrame.SetActive(true);
            // A zero or negative win leaves the background in whatever state it already had.
            if(winAmount > 0)
            {
                HighLightBG.SetActive(true);
            }
        }
    }
}
