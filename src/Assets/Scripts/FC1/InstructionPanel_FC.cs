/*
 * Holds the Text that shows the instruction panel's message.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FC1{
public class InstructionPanel_FC : MonoBehaviour {
	public Text msgTxt;
}
}
