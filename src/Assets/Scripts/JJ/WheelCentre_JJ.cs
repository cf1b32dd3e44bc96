/*
 * Passes the end of an animation on to the parent wheel controller's bonus display.
 */
using UnityEngine;

public class WheelCentre_JJ : MonoBehaviour
{
    public void OnAnimComplete() {
        transform.GetComponentInParent<WheelController_JJ>().ShowBonusOnSpin();
    }
}
