using UnityEngine;

namespace SC1 {
    /// <summary>
    /// Manages Inner wheel state
    /// </summary>
    public class InnerWheel_SC : MonoBehaviour {

        GameSC gameS {
            get {
                return GetComponentInParent<GameSC>();
            }
        }

        //Disable wheel
        public void DisableObject() {
            gameObject.SetActive(false);
        }

        //call wheelcontroller when wheelspin complete
        private void OnXAnimComplete() {

            // Throws if neither this object nor any parent has a WheelController_SC, since the
            // lookup then returns null.
            transform.GetComponentInParent<WheelController_SC>().ShowBonusOnSpin();

        }
    }
}
