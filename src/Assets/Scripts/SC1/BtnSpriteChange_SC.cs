/*
 * Restores a bet button's background after a timed Animator effect. PlayAnimation runs the
 * Animator for five seconds, then SpriteChange turns it off and reapplies currentSprite in opaque
 * white. Button_SC keeps currentSprite set to the bet or normal sprite of the parent GameSC.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SC1
{
    public class BtnSpriteChange_SC : MonoBehaviour
    {
        public Sprite currentSprite;
        public bool glowPink;

        GameSC gameS
        {
            get
            {
                return GetComponentInParent<GameSC>();
            }
        }

        void Start()
        {
            GetComponent<Animator>().enabled = false;
            currentSprite = gameS.normalSprite;
            GetComponent<Image>().sprite = currentSprite;
            GetComponent<Image>().color = new Color32(255, 255, 255, 255);

        }

        public void SpriteChange()
        {
            GetComponent<Animator>().enabled = false;
            GetComponent<Image>().sprite = currentSprite;
            GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        }

        public void PlayAnimation()
        {
            GetComponent<Animator>().enabled = true;
            Invoke("SpriteChange", 5.0f);
        }
    }
}
