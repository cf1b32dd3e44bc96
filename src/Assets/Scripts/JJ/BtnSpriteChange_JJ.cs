/*
 * Controls a bet button's highlight layer. Start hides the glow image, the animator and the
 * outline on the parent's first child, and shows GameJJ's normal sprite on this object's first
 * child. PlayAnimation turns on the animator and outline. Five seconds later, SpriteChange
 * restores the static look from currentSprite and glowPink, which Button_JJ sets as bets change.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnSpriteChange_JJ : MonoBehaviour
{
    public Sprite currentSprite;
    /// <summary>
    /// When true, SpriteChange keeps the bet glow sprite visible after the animation ends.
    /// </summary>
    public bool glowPink;
    private GameJJ gameS
    {
        get
        {
            return GetComponentInParent<GameJJ>();
        }
    }

    private void Start()
    {
        GetComponent<Animator>().enabled = false;
        GetComponent<Image>().enabled = false;
        // Expects the first child of the parent to carry an Outline component.
        transform.parent.GetChild(0).GetComponent<Outline>().enabled = false;
        currentSprite = gameS.normalSprite;
        transform.GetChild(0).GetComponent<Image>().sprite = currentSprite;
        transform.GetChild(0).GetComponent<Image>().color = new Color32(255,255,255,255);
    }

    public void SpriteChange()
    {
        GetComponent<Animator>().enabled = false;
        if (glowPink)
        {
            GetComponent<Image>().enabled = true;
            GetComponent<Image>().sprite = gameS.betGlowSprite;
        }
        else
        {
            GetComponent<Image>().enabled = false;
        }
        transform.GetChild(0).GetComponent<Image>().sprite = currentSprite;
        transform.parent.GetChild(0).GetComponent<Outline>().enabled = false;
        GetComponent<Image>().color = new Color32(255, 255, 255, 255);
    }

    public void PlayAnimation()
    {
        GetComponent<Animator>().enabled = true;
        transform.parent.GetChild(0).GetComponent<Outline>().enabled = true;
        // Each call queues its own delayed SpriteChange, so calling again within five seconds
        // resets the look more than once.
        Invoke("SpriteChange", 5f);
    }
}
