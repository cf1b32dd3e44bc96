/*
 * Shows a win amount in two text fields, then hides the panel four seconds later; totalWin is not
 * read.
 */
using GameUtil;
using UnityEngine;
using UnityEngine.UI;

namespace FC1
{
	public class Windialog_FC : MonoBehaviour
	{
		public Text winTxt;
		public Text winSingleTxt;

        public void SetWinData(int winChips,TotalWinAmount totalWin)
        {
			gameObject.SetActive(true);
			winTxt.text = winChips.ToString();
			winSingleTxt.text = winChips.ToString();
			// Invoke finds the method by its name string, so renaming DisablePanel silently stops
			// the panel from hiding.
			Invoke("DisablePanel", 4f);
		}

		internal void DisablePanel()
        {
			gameObject.SetActive(false);
        }
    }
}
