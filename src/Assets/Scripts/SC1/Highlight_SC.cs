/*
 * Shows and hides a wheel result highlight: ShowResult turns on the frame, adds the background
 * only for a positive win and plays the WheelHighlight animation, while ResetResult hides
 * everything.
 */
using UnityEngine;

namespace SC1 {
    public class Highlight_SC : MonoBehaviour {
        public GameObject highlightFrame;
        public GameObject HighLightBG;

        //Reset and disable
        public void ResetResult() {
            highlightFrame.SetActive(false);
            HighLightBG.SetActive(false);
            gameObject.SetActive(false);
        }

        internal void ShowResult(int wheelIndex, int winAmount) {
            gameObject.SetActive(true);
            highlightFrame.SetActive(true);

            // A zero or negative win leaves the background as it was, so ResetResult is what hides
            // it between results.
            if (winAmount > 0) {
                HighLightBG.SetActive(true);
            }

            highlightFrame.GetComponent<Animator>().Play("WheelHighlight");
        }

    }

    /// <summary>
    /// Disable highlight background object on complete animation
    /// </summary>
    public class HighLightBG_SC : MonoBehaviour {
        public void DisableObject() {
            gameObject.SetActive(false);
        }
    }
}
