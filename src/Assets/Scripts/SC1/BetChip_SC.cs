/*
 * Turns each SC1 chip button into a selector. On click it plays the chip sound, resets every chip
 * through the parent game's controller and stores its value as curSelectedChip. It then marks the
 * choice either by moving the shared highlight to its position or by scaling itself to 1.2 when no
 * highlight is used. Listeners are cleared in Awake before this one is added, so a click never
 * runs it twice.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SC1
{
    public class BetChip_SC : MonoBehaviour {
        GameSC gameS {
            get {
                return transform.GetComponentInParent<GameSC>();
            }
        }
        public bool isSelected;
        public int chipValue;

        void Awake() {
            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener(SelectChip);
        }

        public void SelectChip() {
            gameS.PlayMusic(GameUtil.Music.CHIPS);
            gameS.betChipsController.ResetChips();
            gameS.betChipsController.curSelectedChip = chipValue;
            if (gameS.betChipsController.showHighlight) {
                gameS.betChipsController.chipHighlight.position = transform.position;
            }
            else {
                transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            }
            isSelected = true;
        }

        internal void ResetChip() {
            isSelected = false;
            transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
    }
}
