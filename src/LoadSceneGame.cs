/*
 * Starts an asynchronous level load as soon as the object starts and feeds its progress to the
 * loading screen each frame; an empty levelName loads nothing.
 */
using UnityEngine;
using System.Collections;

public class LoadSceneGame : MonoBehaviour{

	public string levelName;

	void Start()
	{
		OnClick();
	}

	void OnClick()
	{
		if (!string.IsNullOrEmpty(levelName)) {
			StartCoroutine (LoadNewLevel ());
		}
	}

	IEnumerator LoadNewLevel()
	{
		yield return new WaitForEndOfFrame();

		AsyncOperation async = Application.LoadLevelAsync(levelName);

		if (LoadingScreen.Instance) {
			StartCoroutine(LoadingScreen.Instance.LabelUpdate());    
			while (!async.isDone)
			{
				LoadingScreen.Instance.UpdateProgress(async.progress);
				yield return null;
			}    
			yield return async;
		}
	}
}
