/*
 * Stores one integer, totalButtons, set in the Inspector; it has no methods.
 */
using UnityEngine;
using UnityEngine.UI;

public class RandomButton_TC : MonoBehaviour {

    public int totalButtons;
}
