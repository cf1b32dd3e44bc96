/*
 * Downloads asset bundles through one shared loader and records, in a static set, each bundle name
 * whose download gave no error and a bundle. The two-argument DownloadAsset runs the
 * three-argument one first and, only if the name is then in the set, loads the scene additively
 * and passes a root object to onDownloadSuccess. Names already in the set skip the download, and a
 * failed one stays out of the set, so the next call retries it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AssetBundleLoader : MonoBehaviour {

	private static AssetBundleLoader instance;
	private static HashSet<string> loadedBundles = new HashSet<string>();

	public Action<GameObject> onDownloadSuccess;

	public static AssetBundleLoader Instance {
		get {
			// Prefers a loader already in the scene; only if none exists is a new persistent one
			// created.
			if (instance == null) {
				instance = FindObjectOfType<AssetBundleLoader>();
			}
			if (instance == null) {
				GameObject loader = new GameObject("AssetBundleLoader");
				DontDestroyOnLoad(loader);
				instance = loader.AddComponent<AssetBundleLoader>();
			}
			return instance;
		}
	}

	public static string BundleURL(string bundleName) {
		return Aptitude.GameController.domainURL + "AssetBundles/" + bundleName;
	}

	// Fetches the bundle once, loads its scene and hands the scene's game root to onDownloadSuccess.
	public IEnumerator DownloadAsset(string bundleName, string sceneName) {
		yield return StartCoroutine(DownloadAsset(bundleName, sceneName, true));
		if (!loadedBundles.Contains(bundleName)) {
			yield break;
		}
		AsyncOperation load = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
		yield return load;
		GameObject gameRoot = null;
		// The first root is the default, but a root with a Canvas and children yields its first
		// child instead, and the last such root wins; for example, roots [A, UI] where UI holds
		// Panel give Panel.
		foreach (GameObject root in SceneManager.GetSceneByName(sceneName).GetRootGameObjects()) {
			if (gameRoot == null) {
				gameRoot = root;
			}
			if (root.GetComponent<Canvas>() != null && root.transform.childCount > 0) {
				gameRoot = root.transform.GetChild(0).gameObject;
			}
		}
		if (gameRoot != null && onDownloadSuccess != null) {
			onDownloadSuccess(gameRoot);
		}
	}

	// Only fetches the bundle (preload).
	public IEnumerator DownloadAsset(string bundleName, string sceneName, bool preloadOnly) {
		if (loadedBundles.Contains(bundleName)) {
			yield break;
		}
		using (WWW www = new WWW(BundleURL(bundleName))) {
			yield return www;
			if (string.IsNullOrEmpty(www.error) && www.assetBundle != null) {
				loadedBundles.Add(bundleName);
			} else {
				Debug.LogError("Bundle " + bundleName + " not loaded: " + www.error);
			}
		}
	}
}
