/*
 * Holds the Text used to display a panel message.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SC1 {
	public class InstructionPanel_SC : MonoBehaviour {
        public Text msgTxt;
    }
}
