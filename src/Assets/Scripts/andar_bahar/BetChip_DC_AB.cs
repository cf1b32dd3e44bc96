/*
 * A chip button that, when clicked, resets every chip through the controller and stores its value
 * as the current chip. It then marks itself either by moving the shared highlight onto itself or
 * by scaling to 1.1.
 */
using UnityEngine;
using UnityEngine.UI;

public class BetChip_DC_AB : MonoBehaviour {

	public bool isSelected;
	public int chipValue;

	private GameDC_AB gameS{
		get{
			return transform.GetComponentInParent<GameDC_AB>();
		}
	}

	void Awake () {
		// Removing existing listeners first keeps SelectChip attached only once.
		GetComponent<Button>().onClick.RemoveAllListeners();
		GetComponent<Button>().onClick.AddListener(SelectChip);
	}

	public void SelectChip(){
		gameS.betChipsController.ResetChips();
		gameS.betChipsController.curSelectedChip = chipValue;
		gameS.PlayMusic(GameUtil.Music.CHIPS);
		if (gameS.betChipsController.showHighlight){
			gameS.betChipsController.chipHighlight.position = this.transform.position;
		}else{
			this.transform.localScale = new Vector3(1.1f,1.1f,1.1f);
		}

		isSelected = true;
	}

	internal void ResetChip(){
		isSelected = false;
		this.transform.localScale = new Vector3(1f,1f,1f);
	}

}
