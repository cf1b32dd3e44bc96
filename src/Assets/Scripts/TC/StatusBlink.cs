using UnityEngine;

public class StatusBlink : MonoBehaviour {

    /// <summary>
    /// Disable blink after all chips are moved
    /// </summary>
	public void DisableBlinker()
    {
        // The object stays hidden until something calls SetActive(true) on it.
        gameObject.SetActive(false);
    }
}
