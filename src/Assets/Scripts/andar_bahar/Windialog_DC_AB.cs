/*
 * Shows the win panel with the total win and the andar, bahar and double amounts from totalWin,
 * then hides it through DisablePanel after four seconds.
 */
using UnityEngine.UI;
using UnityEngine;

public class Windialog_DC_AB : MonoBehaviour {

    public Text winTxt;
    public Text winAndarTxt;
    public Text winBaharTxt;
    public Text winDoubleTxt;
    public void SetWinData(int winChips , GameUtil.TotalWinAmount totalWin)
    {
        this.gameObject.SetActive(true);
        winTxt.text = winChips.ToString();
        winAndarTxt.text = totalWin.andarWin.ToString();
        winBaharTxt.text = totalWin.baharWin.ToString();
        winDoubleTxt.text = totalWin.doubleWin.ToString();
        Invoke("DisablePanel", 4f);
    }

    internal void DisablePanel()
    {
        this.gameObject.SetActive(false);
    }
}
