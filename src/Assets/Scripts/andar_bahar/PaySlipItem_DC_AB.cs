/*
 * Writes one payslip's seat, bet and prize values into its three text labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class PaySlipItem_DC_AB : MonoBehaviour
{

    public Text seatTxt;

    public Text betTxt;

    public Text prizeTxt;

    public void UpdatePaySlip(string seat, int bet, int prize){
		seatTxt.text = seat.ToString();
		betTxt.text = bet.ToString();
        prizeTxt.text = prize.ToString();
    }

}
