/*
 * Shows alert or message popups by type; an alert stays up until DisablePopups runs, while a
 * message schedules DisablePopups after 2 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupManager : MonoBehaviour
{

    [Header("Alert Popup")]
    public GameObject alertPopup;

    public Text alertTxt;

    public Button alertOk;

    [Space]

    [Header("Message Popup")]
    public GameObject messagePopup;

    public Text messageTxt;

    public enum PopupType
    {
        ALERT, MESSAGE
    }

    public void ShowPopup(PopupType popupType, string message)
    {

        switch (popupType)
        {
            case PopupType.ALERT:
                alertPopup.SetActive(true);
                alertTxt.text = message;
                break;
            case PopupType.MESSAGE:
                messagePopup.SetActive(true);
                messageTxt.text = message;
                Invoke("DisablePopups", 2);
                break;
        }

    }


    /// <summary>
    /// Hides both popups, so an alert opened during a message's 2-second timer closes along with
    /// it.
    /// </summary>
    internal void DisablePopups()
    {
        alertPopup.SetActive(false);
        messagePopup.SetActive(false);
    }
}
