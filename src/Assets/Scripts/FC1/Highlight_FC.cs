/*
 * Shows or hides a result frame and plays the highlight animations. ResetResult hides the frame,
 * ShowResult shows it, and PlayHighlightAnim starts the diamond animation and the frame's own
 * animation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FC1
{
    public class Highlight_FC : MonoBehaviour
    {
        public GameObject frame;
        public GameObject HighLightBG;
        public Animator diamondAnim;
        
        /// <summary>
        /// Fetched from the frame on every access, so the frame must carry an Animator.
        /// </summary>
        Animator animator { get { return frame.GetComponent<Animator>(); } }

        public void ResetResult()
        {
            frame.SetActive(false);
        }

        public void PlayHighlightAnim()
        {
            diamondAnim.Play("diamondAnim");

            animator.enabled = true;
            animator.speed = 1;
            // A transition time of zero switches to FrameAnim without blending.
            animator.CrossFade("FrameAnim", 0);
        }

        internal void ShowResult(int wheelIndex, string winNum)
        {
            frame.SetActive(true);
        }
    }
}
