/*
 * Hides its own object on request. In OnXAnimComplete it asks the nearest parent
 * WheelController_20C to show the bonus on spin.
 */
using UnityEngine;

namespace SYVOLOR
{
    public class InnerWheel_20C : MonoBehaviour
    {
        private Game20C gameS { get { return GetComponentInParent<Game20C>(); } }

		public void DisableObject()
		{
			this.gameObject.SetActive (false);
		}
        private void OnXAnimComplete()
        {
            transform.GetComponentInParent<WheelController_20C>().ShowBonusOnSpin();
        }
    }
}
