/*
 * Shows a win popup. SetWinData fills the texts and hides the panel at zero scale. One second
 * later the panel grows to 1.1 and settles back to 1, then after three more seconds it shrinks
 * away and deactivates.
 */
using UnityEngine;
using UnityEngine.UI;

public class Windialog_STW : MonoBehaviour {

    public Text winTxt;
    public Text winSingleTxt;

    public void SetWinData(int winChips, GameUtil.TotalWinAmount totalWin) {
        gameObject.SetActive(true);
        transform.localScale = new Vector3(0, 0, 0);
        winTxt.text = winChips.ToString();
        winSingleTxt.text = totalWin.singleWin.ToString();
        // Invoke finds methods by their string name, so renaming ShowPanel or DisablePanel stops
        // this delay chain from running.
        Invoke("ShowPanel", 1);
    }

    void ShowPanel() {
        LeanTween.scale(gameObject, new Vector3(1.1f, 1.1f, 1.1f), 0.65f).setOnComplete(() => {
            LeanTween.scale(gameObject, new Vector3(1.0f, 1.0f, 1.0f), 0.1f);
            Invoke("DisablePanel", 3);
        });
    }

    internal void DisablePanel() {
        LeanTween.scale(gameObject, new Vector3(0f, 0f, 0f), 0.5f).setOnComplete(() => {
            gameObject.SetActive(false);
        });
    }
}
