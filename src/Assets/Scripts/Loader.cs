/*
 * Shows a startup loader that asks the server for version details, then either opens the update
 * panel or downloads four asset bundles and loads scene index 1. Start launches the Downloading
 * coroutine, which parses the response into VersionObject and compares its D field with
 * Application.version. On a match it awaits each AssetBundleLoader download in turn, then
 * LoadLobby starts the async scene load, whose progress Update copies into the slider.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System;

public class Loader : MonoBehaviour {

  [Header("Loader 1")]
  public GameObject loader1;
  public Text loadingTxt;

  [Space]
  [Header("Loader 2")]
  public GameObject loader2;
  public Slider loadingSlider;

  private AsyncOperation asyncOperation;

  public UpdatePanel updatePanel;

  public GameObject alertPopup;

  void Start () {
    StartCoroutine(Downloading());
    alertPopup.SetActive(false);
    updatePanel.gameObject.SetActive(false);
  }

  /// <summary>
  /// Returns the body only once the request has finished; otherwise the caller gets the fixed
  /// placeholder text.
  /// </summary>
  string ResponseText(WWW www)
  {
    if(www.isDone)
    {
      return www.text;
    }
    //if url not loaded
    return "not loaded";
  }

  IEnumerator Downloading(){

    string data = string.Empty;

    string versionUrl = Aptitude.GameController.domainURL + "SS_API/index.php?api=game_details";
    WWW www = new WWW(versionUrl);

    while(!www.isDone)
    {
      yield return null;
    }
    // A transport error shows the alert popup and ends the coroutine before any parsing happens.
    if(!string.IsNullOrEmpty(www.error))
    {
      alertPopup.SetActive(true);
      www.Dispose();
      yield break;
    }
    if(www.isDone)
    {
      data = ResponseText(www);
      www.Dispose();
    }
    else
    {
      alertPopup.SetActive(true);
      Debug.Log("Error Connecting to server");
    }
    Debug.Log(data); 

    VersionObject info = SFSLitJson.JsonMapper.ToObject<VersionObject>(data);
    // A null parse result also shows the alert instead of continuing.
    if(info == null)
    {
      alertPopup.SetActive(true);
      yield break;
    }
    // Any mismatch, older or newer, routes to the update panel and skips every asset download.
    if(info.D != Application.version)
    {
      updatePanel.gameObject.SetActive(true);
      updatePanel.Upgrade();
    }
    else
    {
      //asset 1
      Debug.Log("downloading asset 1");
      // The percentage labels are fixed strings set before each download, not measured progress.
      loadingTxt.text = "Downloading Update : 0 %" ;
      yield return StartCoroutine(AssetBundleLoader.Instance.DownloadAsset("stw1","GameSTW", true));

      //asset 2
      Debug.Log("downloading asset 2");

      loadingTxt.text = "Downloading Update : 32 %" ;

      yield return StartCoroutine(AssetBundleLoader.Instance.DownloadAsset("tc1","GameTC", true));
      //asset 3
      Debug.Log("downloading asset 3");

      loadingTxt.text = "Downloading Update : 48 %" ;
      yield return StartCoroutine(AssetBundleLoader.Instance.DownloadAsset("dc_ab1","GameDC_AB", true));

      //asset 4
      Debug.Log("downloading asset 4");

      loadingTxt.text = "Downloading Update : 80 %" ;
      yield return StartCoroutine(AssetBundleLoader.Instance.DownloadAsset("jj1","GameJJ", true));

      loadingTxt.text = "Downloading Update : 100 %" ;
      Debug.Log("downloading complete");

      //Load Scene
      StartCoroutine(LoadLobby());
    }
    
  }

  IEnumerator LoadLobby()
  {

    loader1.SetActive(true);
    yield return new WaitForSeconds(1f);
    loader1.SetActive(false);
    // Assigning asyncOperation is what makes Update start driving the slider.
    asyncOperation = SceneManager.LoadSceneAsync(1,LoadSceneMode.Single);

    yield return asyncOperation;
  }

	public void Quit () {
    Application.Quit();
	}

  void Update()
  {
    if(asyncOperation != null )
    {
      // Scales the reported progress so 0.9 fills the bar; for example 0.45 becomes 0.5, and
      // anything past 0.9 clamps to 1.
      float progress = Mathf.Clamp(asyncOperation.progress / .9f, 0.0f, 1.0f);
      loadingSlider.value = progress;
    }
  }
}
