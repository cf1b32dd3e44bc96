/*
 * Holds a single button count set in the Inspector and has no behaviour of its own.
 */
using UnityEngine;

public class RandomButton_DC_AB : MonoBehaviour
{
    public int totalButtons;
}
