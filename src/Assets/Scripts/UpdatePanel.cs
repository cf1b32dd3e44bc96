/*
 * Downloads a new build from the server's Builds folder, saves it under the TEMP directory and
 * launches it. Loader calls Upgrade, which starts DownloadAndSave. That coroutine runs
 * ShowProgress alongside the request to drive the slider and text. WriteAllBytes then writes the
 * file in chunks, starts it as a process and quits the application.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using System.IO;


public class UpdatePanel : MonoBehaviour {

	public string appName;//demogame.apk

	public string url{
		get{
			return Aptitude.GameController.domainURL + "Builds/"+appName;
		}
	}
	
	string pathToDownload;

	public Text text;

	WWW www;

	public Slider slider;

	void Start()
	{
		slider.minValue = 0;
		slider.maxValue = 1;
	}

	public void Upgrade () {

		Debug.Log("" + Environment.GetEnvironmentVariable("TEMP"));
		// The target path is the TEMP folder joined with the product name and an .exe extension;
		// FileMode.Create overwrites any existing file there.
		pathToDownload = Environment.GetEnvironmentVariable("TEMP")+"\\"+Application.productName+".exe";
		StartCoroutine(DownloadAndSave());

		
	}

	public void Close()
	{
		StopCoroutine(DownloadAndSave());
		StopCoroutine(ShowProgress(www));

		// Disposes only an unfinished request, which aborts a download still in progress.
		if (www != null && !www.isDone)
			www.Dispose();

		gameObject.SetActive(false);
	}



	IEnumerator DownloadAndSave()
	{
		text.text = "Downloading...";
		www = new WWW(url);

		StartCoroutine(ShowProgress(www));

		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			text.text = "Download failed: " + www.error;
			yield break;
		}
		byte[] bytes = www.bytes;
		text.text = "Saving to disk...";
		WriteAllBytes(pathToDownload, bytes);
		
		
	}

	IEnumerator ShowProgress(WWW www)
	{
		while (!www.isDone)
		{
			// Rounds the progress to two decimals through the "F" format before assigning it to
			// the slider.
			slider.value = Convert.ToSingle(www.progress.ToString("F"));
			text.text = "Downloading...\n" + string.Format("{0:P1}", www.progress);
			yield return new WaitForSeconds(0.1f);
			
		}
	}

	void WriteAllBytes( string fileName, byte[] bytes, int chunkSizeDesired = 4096  )
	{
		FileStream stream = new FileStream( fileName, FileMode.Create );
		BinaryWriter writer = new BinaryWriter( stream );
		int bytesLeftToWrite = bytes.Length;
		int readStart = 0;
		while( bytesLeftToWrite > 0 )
		{
			// Example: 10000 bytes are written as 4096, 4096 and 1808, moving the slider to about
			// 0.41, 0.82 and 1.
			int chunkSize = Mathf.Min( chunkSizeDesired, bytesLeftToWrite );
			writer.Write( bytes, readStart, chunkSize );
			readStart += chunkSize;
			bytesLeftToWrite -= chunkSize;
			slider.value = (float)readStart/bytes.Length;
			text.text = "Saving to disk...\n" + string.Format("{0:P1}", (float)readStart/bytes.Length);
		}
		writer.Close();
		stream.Close();
		text.text = "Saved in disk";

		// Starts the saved file, then quits the running application.
		Process.Start(fileName);

		Application.Quit();
	}

	internal void EnablePanel( bool v )
	{
		gameObject.SetActive( v );
	}
}
