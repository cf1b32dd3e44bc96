/*
 * Holds the bet chips and the shared selection state they write to. Awake shows the highlight
 * marker only when showHighlight is set, and ResetChips returns every chip to its unselected
 * state.
 */
using UnityEngine;

public class BetChipController_DC_AB : MonoBehaviour {

	public BetChip_DC_AB[] betChips;
	[Space]
	public int curSelectedChip;
	public Transform chipHighlight;
	[Space]
	public bool showHighlight;

	void Awake () {
		if (!showHighlight){
			chipHighlight.gameObject.SetActive(false);
		}else{
			chipHighlight.gameObject.SetActive(true);
		}
	}

	public void SelectChip(int index){
		betChips[index].SelectChip();
	}

	internal void ResetChips()
	{
		foreach (BetChip_DC_AB chip in betChips)
		{
			chip.ResetChip();
		}
	}
}
