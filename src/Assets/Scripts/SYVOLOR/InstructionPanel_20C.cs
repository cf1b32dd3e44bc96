/*
 * Shows a status message by replacing the text of its one label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SYVOLOR
{
    public class InstructionPanel_20C : MonoBehaviour
    {

        public Text msgTxt;

        internal void UpdateStatusMsg(string msg)
        {
            msgTxt.text = msg;
        }
    }
}
