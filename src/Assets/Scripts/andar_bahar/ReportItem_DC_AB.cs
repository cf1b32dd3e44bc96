/*
 * Fills one report row from a ReportObject, deriving the end points and an ntp percentage and
 * formatting each number with the "F" fixed-point format.
 */
using Aptitude;
using GameUtil;
using UnityEngine;
using UnityEngine.UI;

public class ReportItem_DC_AB : MonoBehaviour
{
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

	internal void UpdateReport(ReportObject reportObj) {
		// End points are chips played minus chips claimed; the percentage is ntp times 100 over
		// chips played, forced to 0 when nothing was played so there is no division by zero. For
		// example, ntp 30 out of 200 played gives 15.
		var endpoint = reportObj.playChips - reportObj.claimedChips;
		var per = reportObj.playChips == 0 ? 0 : (reportObj.ntpPoint * 100) / reportObj.playChips;

		// A positive unclaimed amount is wrapped in a blue rich-text color tag.
		if(reportObj.unclaimedChips > 0) {
			unclaimTxt.text = "<color=blue>" + reportObj.unclaimedChips.ToString("F") + "</color>";
		}
		else {
			unclaimTxt.text = reportObj.unclaimedChips.ToString("F");
		}
		dateTxt.text = reportObj.date;
		nameTxt.text = GameController.Instance.userName;
		betTxt.text = reportObj.playChips.ToString("F");
		wonTxt.text = reportObj.wonChips.ToString("F");
		claimTxt.text = reportObj.claimedChips.ToString("F");
		endPointTxt.text = endpoint.ToString("F");
		commTxt.text = reportObj.stockezPoint.ToString("F");
		ntpTxt.text = reportObj.ntpPoint.ToString("F");
		ntpPerTxt.text = per.ToString("F");
	}
}
