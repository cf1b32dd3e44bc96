/*
 * Offers two parameterless methods: one hides this object, and the other asks the
 * WheelController_FC above it to show the bonus for the spin.
 */
using UnityEngine;

namespace FC1
{
    public class InnerWheel_FC : MonoBehaviour
    {
        public void DisableObject()
        {
            gameObject.SetActive(false);
        }
        void OnXAnimComplete()
        {
            transform.GetComponentInParent<WheelController_FC>().ShowBonusOnSpin();
        }
    }
}
