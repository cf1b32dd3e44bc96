/*
 * Makes a button act as a selectable bet chip. A click first deselects every chip through the
 * controller, then stores this chip's value as the current selection and plays the chip sound. The
 * chip is marked either by moving the shared highlight onto it or by scaling it up. While it stays
 * selected, it moves the highlight to its own position every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace FC1 { 
    [RequireComponent(typeof(Button))]
    public class BetChip_FC : MonoBehaviour {

        public bool isSelected;
        public int chipValue;
        private GameFC gameS
        {
            get { return gameObject.transform.GetComponentInParent<GameFC>(); }
        }

        private void Awake()
        {
            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener(SelectChip);
        }

        public void SelectChip()
        {
            gameS.betChipsController.ResetChips();
            gameS.betChipsController.curSelectedChip = chipValue;
            gameS.PlayMusic(GameUtil.Music.CHIPS);

            if (gameS.betChipsController.showHighlight)
            {
                gameS.betChipsController.chipHighlight.position = gameObject.transform.position;
            }
            else
                transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
            isSelected = true;
        }

        private void Update()
        {
            if (isSelected && gameS.betChipsController.showHighlight)
            {
                gameS.betChipsController.chipHighlight.position = gameObject.transform.position;
            }

        }

        internal void ResetChip()
        {
            // Cancels tweens on the first child so an animation there cannot keep running after
            // deselection.
            LeanTween.cancel(transform.GetChild(0).gameObject);
            isSelected = false;
            transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }
}
