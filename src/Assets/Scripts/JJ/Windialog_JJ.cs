/*
 * Shows the win panel with the chip count in both text fields and hides it four seconds later
 * through a name-based Invoke of DisablePanel.
 */
using UnityEngine;


using UnityEngine.UI;

public class Windialog_JJ : MonoBehaviour
{
    public Text winTxt;
    public Text winSingleTxt;
   
    public void SetWinData(int winChips, GameUtil.TotalWinAmount totalWin)
    {
        gameObject.SetActive(true);
        winTxt.text = winChips.ToString();
        winSingleTxt.text = winChips.ToString();
        Invoke("DisablePanel", 4.0f);
        
    }

    internal void DisablePanel()
    {
        gameObject.SetActive(false);
    }
}
