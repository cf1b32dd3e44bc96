/*
 * Formats one report row, showing every number to two decimals with the "F" format and the user
 * name from GameController.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReportObj_STW : MonoBehaviour
{
    public Text dateTxt, nameTxt, betTxt, wonTxt, claimTxt, unclaimTxt, endPointTxt, commTxt, ntpTxt, ntpPerTxt;

    internal void UpdateReport(GameUtil.ReportObject reportObj)
    {
        // End point is played minus claimed, so 500 played and 120 claimed gives 380.00.
        double endPTotal = reportObj.playChips - reportObj.claimedChips;
        // NTP as a percentage of played chips: 25 of 200 gives 12.50, and zero played yields 0
        // instead of a division by zero.
        double ntpper = reportObj.playChips == 0 ? 0 : (reportObj.ntpPoint * 100) / reportObj.playChips;

        // Positive unclaimed amounts are wrapped in rich-text blue.
        if (reportObj.unclaimedChips > 0)
        {
            unclaimTxt.text = "<color=blue>" + reportObj.unclaimedChips.ToString("F") +  "</color>";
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
        endPointTxt.text = (endPTotal).ToString("F");
        commTxt.text = reportObj.stockezPoint.ToString("F");

        ntpTxt.text = reportObj.ntpPoint.ToString("F");
        ntpPerTxt.text = ntpper.ToString("F");
    }

}
