/*
 * Declares a component with no fields or behavior of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class Settings : MonoBehaviour {

}
