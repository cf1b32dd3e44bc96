/*
 * Shows the win dialog with the chip count in both text fields and hides it again four seconds
 * later through a name-based Invoke of DisablePanel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SC1
{
    public class Windialog_SC : MonoBehaviour
    {
        public Text winTxt;
        public Text winSingleTxt;

        public void SetWinData(int winChips, GameUtil.TotalWinAmount totalWin)
        {
            gameObject.SetActive(true);

            winTxt.text = winChips.ToString();
            winSingleTxt.text = winChips.ToString();

            Invoke("DisablePanel", 4f);
        }

        internal void DisablePanel()
        {
            gameObject.SetActive(false);
        }
    }
}
