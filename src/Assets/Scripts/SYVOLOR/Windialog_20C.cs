/*
 * Shows the win amount in both text fields and hides the panel three seconds later; cancelling any
 * pending hide first means a repeated call restarts the timer.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SYVOLOR
{	
	public class Windialog_20C : MonoBehaviour
	{
		
		public Text winTxt;
		public Text winSingleTxt;
		
		public void SetWinData(float winChips,GameUtil.TotalWinAmount totalWin){			
			gameObject.SetActive(true);
			winTxt.text = winChips.ToString();
			winSingleTxt.text = winChips.ToString();
			CancelInvoke("DisablePanel");
			Invoke("DisablePanel",3f);
			
		}

		internal void DisablePanel(){
			gameObject.SetActive(false);
		}
		
		
	}
}
