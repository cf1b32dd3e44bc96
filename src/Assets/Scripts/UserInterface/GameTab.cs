/*
 * Lets callers set a single click action on the tab button, replacing any listeners added earlier.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameTab : MonoBehaviour {


  public Text titleTxt;
  public GameObject tab;
  public Button tabBtn;
  public void AddButtonListioner(UnityEngine.Events.UnityAction action)
  {
    tabBtn.onClick.RemoveAllListeners();
    tabBtn.onClick.AddListener(action);
  }
}
