/*
 * Animation event relay that asks the WheelController_STW above this object's parent to show the
 * spin bonus.
 */
using UnityEngine;

public class WheelCentre_STW : MonoBehaviour {

	public void OnAnimComplete()
    {
        transform.parent.GetComponentInParent<WheelController_STW>().ShowBonusOnSpin();
    }
}
