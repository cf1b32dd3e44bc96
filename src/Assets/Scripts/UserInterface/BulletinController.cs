using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using Aptitude;

public class BulletinController : MonoBehaviour {

  public Text text;

  [HideInInspector]
  public bool active = false;
  public string url {
    get {
      return Aptitude.GameController.baseURL + "message.php";
    }
  }

  IEnumerator Download()
  {
    //Request Message FROM API
    WWW www = new WWW(URLAntiCacheRandomizer(url));

    //WAIT for Response
    yield return www;

    //Check Response [ Handle Error Connection ]
    if (www.error == null)
    {
      //parse json string
      Processjson(www.text);
    }
    else
    {
       Debug.Log("ERROR: " + www.error);
    }
    www.Dispose();
  }

  void OnEnable()
  {
    // Any earlier scroll is cancelled before restarting, so re-enabling never stacks two tweens.
    LeanTween.cancel(text.gameObject);
    // Position text outside right of the screen
    Vector2 screenSize = new Vector2(Screen.width, Screen.height);
    // The text starts just past the right edge and scrolls until it clears the left edge, taking
    // 20 seconds per pass and looping. With a 1920-wide screen and 400-wide text, it moves from
    // 1160 to -1360.
    float posX = screenSize.x / 2f + text.GetComponent<RectTransform>().sizeDelta.x / 2;
    text.gameObject.transform.localPosition = new Vector3(posX, text.gameObject.transform.localPosition.y, text.gameObject.transform.localPosition.z);

    LeanTween.moveLocalX(text.gameObject, -screenSize.x / 2 - text.GetComponent<RectTransform>().sizeDelta.x, 20f)
    .setOnComplete(() =>
    {
    }).setLoopClamp(-1).setLoopCount(-1);

    // The message is fetched again every time the bulletin is enabled.
    StartCoroutine(Download());
  }
  void OnDisable()
  {
    LeanTween.cancel(text.gameObject);
  }
  /// <summary>
  /// Example JSON CALL
  /// </summary>
  /// <param name="jsonString"></param>
  void Processjson(string jsonString)
  {
    //PARSE json messsage
    Message msg = JsonUtility.FromJson<Message>(jsonString);

    string message = msg.message;
    active = msg.active;
    //UPDATE Message UI
    text.text = message;
    // The bulletin is hidden through CanvasGroup alpha rather than by deactivating it, so the
    // scroll and coroutine keep running. The object needs a CanvasGroup.
    if(!active)
      this.Enable(false);
    else
      this.Enable(true);
  }

  public void Enable(bool enable)
  {
    // Showing only works when the server last marked the message active, so Enable(true) cannot
    // override an inactive message.
    if (enable)
    {
      //if active
      if (active)
      {
        GetComponent<CanvasGroup>().alpha = 1;
      }
    }
    else
    {
      GetComponent<CanvasGroup>().alpha = 0;
    }
  }
  //CREATE RANDOM URL FOR EVERY REQUEST, PREVENT CACHING
  /// <summary>
  /// make sure to jump cache memory
  /// </summary>
  /// <param name="url"></param>
  /// <returns></returns>
  public string URLAntiCacheRandomizer (string url) {
		
    // Generate a random number to append to the url
    string randomInt = string.Empty;
    // Random.Range excludes the upper bound, so each part has seven digits and the result has
    // fourteen.
    randomInt += Random.Range(1000000, 8000000).ToString();
    randomInt += Random.Range(1000000, 8000000).ToString();
		
    //AFAIK All we're doing here is using a param that our server script doesn't care about.
    //It's just a way to avoid the cache be re-used if we request the same file twice
    string result = url + "?p=" + randomInt;
    return result;
  }
}

//CUSTOM FOR JSON FORMAT [ In string ]
[System.Serializable]
public class Message
{
  /// <summary>
  /// JsonUtility fills fields by name, so these field names must match the JSON keys exactly.
  /// </summary>
  public string message;
  public bool active;
}
