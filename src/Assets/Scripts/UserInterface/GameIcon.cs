/*
 * Makes a game tile respond to the pointer: hovering swaps between the highlight and normal
 * sprites, and a left click asks SFSConnect to join the room named by gameName.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Aptitude;

public class GameIcon : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler,IPointerClickHandler {

  public string gameName;
  public Sprite highlightSprite;
  public Sprite normalSprite;

  void Awake()
  {
    transform.localScale = new Vector3(1,1,1);
    if (normalSprite != null)
    {
      GetComponent<Image>().sprite = normalSprite;
    }
  }

  public void OnPointerClick( PointerEventData eventData )
  {
    // Right and middle clicks are ignored.
    if( eventData.button == PointerEventData.InputButton.Left )
    {
      OnClickGame( gameName );
    }
  }

  public void OnPointerEnter(PointerEventData eventData)
  {
    if (highlightSprite != null)
    {
      GetComponent<Image>().sprite = highlightSprite;
    }
  }

  public void OnPointerExit(PointerEventData eventData)
  {
    if (normalSprite != null)
    {
      GetComponent<Image>().sprite = normalSprite;
    }
  }
  private void OnClickGame(string gameName)
  {
    // An empty name makes the icon join nothing.
    if (gameName != string.Empty)
    {
            SFSConnect.Instance.JoinRoom(gameName);
    }
  }
}
