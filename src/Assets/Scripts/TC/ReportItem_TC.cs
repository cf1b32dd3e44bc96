/*
 * Fills one report row from a ReportObject, deriving end points as played minus claimed chips and
 * the ntp share as a percentage of played chips, all shown with the "F" fixed-point format.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReportItem_TC : MonoBehaviour {

    public Text dateTxt;
    public Text nameTxt;
    public Text betTxt;
    public Text wonTxt;
    public Text claimTxt;
    public Text unclaimTxt;
    public Text endPointTxt;
    public Text commTxt;
    public Text ntpTxt;
    public Text ntpPerTxt;

    internal void UpdateReport(GameUtil.ReportObject reportObj)
    {
        double eChips = reportObj.playChips - reportObj.claimedChips;
        // The zero check avoids dividing by zero; for example, ntp 25 against 500 played gives 5,
        // shown as "5.00" in cultures with two default decimals.
        double percentCalc = reportObj.playChips == 0 ? 0 : reportObj.ntpPoint * 100 / reportObj.playChips;

        // A positive unclaimed amount is wrapped in a Unity rich-text color tag so it renders
        // blue.
        if (reportObj.unclaimedChips > 0)
        {
            unclaimTxt.text = "<color=blue>" + reportObj.unclaimedChips.ToString("F") + "</color>";
        }
        else
        {
            unclaimTxt.text = reportObj.unclaimedChips.ToString("F");
        }


        dateTxt.text = reportObj.date;
        nameTxt.text = Aptitude.GameController.Instance.userName;
        betTxt.text = reportObj.playChips.ToString("F");
        wonTxt.text = reportObj.wonChips.ToString("F");
        claimTxt.text = reportObj.claimedChips.ToString("F");
        endPointTxt.text = eChips.ToString("F");
        commTxt.text = reportObj.stockezPoint.ToString("F");
        ntpTxt.text = reportObj.ntpPoint.ToString("F");
        ntpPerTxt.text = percentCalc.ToString("F");
    }
}
