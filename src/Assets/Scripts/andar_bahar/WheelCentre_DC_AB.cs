/*
 * Animation event target that forwards to the parent controller's ShowBonusOnSpin.
 */
using UnityEngine;

public class WheelCentre_DC_AB : MonoBehaviour {

    public void OnAnimComplete()
    {
        transform.GetComponentInParent<WheelController_DC_AB>().ShowBonusOnSpin();
    }

}
