/*
 * Shows a loading message and bar; Update copies progress to the slider every frame, so a new
 * value appears on the next frame.
 */
using UnityEngine.UI;
using UnityEngine;

public class LoaderPanel : MonoBehaviour {

	public Slider loadingSlider;

	public Text loaderTxt;

	public float progress;
	
	void Update () {

		loadingSlider.value = progress;
	}

	public void SetLoadingTxt(string text){

		loaderTxt.text = text;
	}

	public void SetProgress(float progress){

		this.progress = progress;
	}
}
