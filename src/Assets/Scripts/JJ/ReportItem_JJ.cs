/*
 * Fills one report row from a ReportObject with two-decimal values and the user's name. It also
 * shows an end point of played minus claimed chips and a net percentage of ntp over played chips.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReportItem_JJ : MonoBehaviour
{
    public Text dateTxt, nameTxt, betTxt, wonTxt, claimTxt, unclaimTxt, endPointTxt, commTxt, ntpTxt, ntpPerTxt;

    internal void UpdateReport(GameUtil.ReportObject reportObj) {
        double endPoint = reportObj.playChips - reportObj.claimedChips;
        // This is 0 when nothing was played, which avoids dividing by zero; otherwise ntp 25 on
        // 200 played gives 12.5.
        double ntpPer = reportObj.playChips == 0 ? 0 : (reportObj.ntpPoint * 100) / reportObj.playChips;

        // A positive unclaimed amount is wrapped in a rich-text colour tag, while zero or negative
        // amounts are shown plain.
        if(reportObj.unclaimedChips > 0) {
            unclaimTxt.text = "<color=blue>" + reportObj.unclaimedChips.ToString("F") + "</color>";
        } else {
            unclaimTxt.text = reportObj.unclaimedChips.ToString("F");
        }

        // populate report data to prefabs section
        dateTxt.text = reportObj.date;

        nameTxt.text = Aptitude.GameController.Instance.userName;
        // total chips
        betTxt.text = reportObj.playChips.ToString("F");
        // won chips
        wonTxt.text = reportObj.wonChips.ToString("F");
        // claimed chips
        claimTxt.text = reportObj.claimedChips.ToString("F");
        // endpoint chips
        endPointTxt.text = endPoint.ToString("F");
        // commision chips
        commTxt.text = reportObj.stockezPoint.ToString("F");
        // ntp chips 
        ntpTxt.text = reportObj.ntpPoint.ToString("F");
        // ntp percrentage
        ntpPerTxt.text = ntpPer.ToString("F");
    }
}
