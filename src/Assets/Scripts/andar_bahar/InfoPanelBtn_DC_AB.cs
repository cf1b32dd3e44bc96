/*
 * Hover animation for an info tab button: pointer enter or PlayAnim switches the Animator on and
 * plays its "InfoBtn" state, pointer exit stops and disables it, and while selected is true all
 * three do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InfoPanelBtn_DC_AB : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{

    public bool selected;

    public void PlayAnim() {
        if (selected)
            return;
        GetComponent<Animator>().enabled = true;
        GetComponent<Animator>().Play("InfoBtn");
    }

    public void OnPointerEnter(PointerEventData eventData) {
        if (selected)
            return;
        GetComponent<Animator>().enabled = true;
        GetComponent<Animator>().Play("InfoBtn");
    }

    public void OnPointerExit(PointerEventData eventData) {
        if (selected)
            return;

        GetComponent<Animator>().StopPlayback();
        GetComponent<Animator>().enabled = false;


    }
}
